/*
 * Animates a menu scene: Awake picks a texture by screen height, and Start finds the Bird, Rays
 * and Dude objects, slides Dude by an aspect-based distance, pins each scroll to a screen edge and
 * caches their children for the wave. Update then rotates the bird and rays and ripples the
 * scrolls' children by fixed steps per frame, not per second.
 */
using UnityEngine;
public class ModelSetUp : MonoBehaviour {
	public Material mMaterial;
	public Texture lowResTexture;
	public Texture hiResTexture;

	public Transform[] scrolls;
	public float waveSpeed;
	public float waveAmplitude;
	public float waveLength;

	public float birdSpeed;
	public float raysSpeed;
	public Color rayColor;
	private Material rayMaterial;

	// for wave effect
	private Transform[][] childrenTransforms;
	private float[] wavePhase;

	private Transform bird;
	private Transform rays;
	private Transform dude;

	void Awake(){
		Application.targetFrameRate = 60;

		if (Screen.height > 1150) {
			mMaterial.mainTexture = hiResTexture;
		} else {
			mMaterial.mainTexture = lowResTexture;
		}
	}

	// Use this for initialization
	void Start () {
		bird = GameObject.Find("Bird").GetComponent<Transform>();
		rays = GameObject.Find("Rays").GetComponent<Transform>();
		dude = GameObject.Find("Dude").GetComponent<Transform>();

		// For example, an aspect of 0.5625 gives -(0.1875) × 12 = -2.25 on z.
		float val = -(0.75f - Camera.main.aspect) * 12;
		iTween.MoveAdd(dude.gameObject, iTween.Hash("z", val, "easetype", iTween.EaseType.spring, "time", 1f, "delay", .1f));

		OffsetScrolls();
		WaveCacheChildren();

		rayMaterial = GameObject.Find("Rays").renderer.sharedMaterial;
		rayMaterial.SetColor("_Color", rayColor);
	}
	
	// Update is called once per frame
	void Update () {
		WaveScrolls();
		bird.Rotate(0,0,birdSpeed);
		rays.Rotate(0,0,raysSpeed);
	}

	private void OffsetScrolls(){
		float offset = .5f * Camera.main.GetComponent<CameraFitter>().GetVisibleWidth();

		Transform scroll;
		Bounds bounds;
		Vector3 newPos = new Vector3(0,0,0);
		for(int i = 0; i < scrolls.Length; i++){
			scroll = scrolls[i];
			bounds = scroll.renderer.bounds;

			// A scroll left of centre has its left edge moved to -offset, otherwise its right edge
			// to +offset; with offset 5 and min.x -3, it moves 2 units left.
			if(bounds.min.x < 0){
				newPos.x = -offset - bounds.min.x;
			} else {
				newPos.x = offset - bounds.max.x;
			}

			scroll.Translate(newPos, Space.World);
		}
	}

	private void WaveCacheChildren(){
		childrenTransforms = new Transform[scrolls.Length][];
		wavePhase = new float[scrolls.Length];
		
		Transform scroll;
		for(int i = 0; i < scrolls.Length; i++){
			scroll = scrolls[i];
			childrenTransforms[i] = scroll.GetComponentsInChildren<Transform>();
			// A random starting phase keeps the scrolls from waving in step.
			wavePhase[i] = Random.Range(0f,90f);
		}
	}
	
	private void WaveScrolls(){
		Transform child;
		float phase;
		float val;
		Vector3 rot = new Vector3(0,0,0);
		for(int i = 0; i < childrenTransforms.Length; i++){
			phase = wavePhase[i];

			for(int j = 1; j < childrenTransforms[i].Length; j++){		// begins at 1 to skip parent
				child = childrenTransforms[i][j];
				val =  Mathf.Sin(Mathf.Deg2Rad * phase);
				rot.x = val * waveAmplitude;

				child.localRotation = Quaternion.Euler(rot);
				
				// Each child lags the previous one by waveLength degrees, so the rotations form a
				// travelling wave along the chain.
				phase += waveLength;
			}

			wavePhase[i] += waveSpeed;
		}
	}

	public void OnPlayButton(){
		print("######## PLAY! ######## ");
	}
}
