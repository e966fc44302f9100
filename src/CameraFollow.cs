/*
 * Drives the camera from a cached position: while following, its height swings with the sine of
 * the bird's angle, and while zooming its depth eases toward a stored value. ZoomIn records the
 * depth that ZoomOut returns to. ZoomTo hands movement to iTween and then disables the component,
 * so Update stops writing the position.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public float centerY;
	public float minAmplitudeY;
	public float maxAmplitudeY;
	public float minAspect;
	public float maxAspect;
	
	[SerializeField] private BirdController birdController;
	
	[SerializeField] private float mShakeAmount;
	[SerializeField] private float mShakeTime;
	
	private Vector3 position;
	private Vector3 offsetPosition;
	
	private float amplitudeY;
	
	private float defaultZ;
	public bool isFollowing;
	private float targetZ;
	private bool isZooming;
	
	void Start(){
		position = transform.position;
		offsetPosition = new Vector3();
		
		// calculates the max amplitude
		float clampRatio = Mathf.Clamp( camera.aspect, minAspect, maxAspect);
		// Amplitude grows linearly with the clamped aspect; with aspects 0.5–0.75, amplitudes 1–3
		// and an aspect of 0.6, it is 1 + 2 × 0.4 = 1.8. maxAspect must differ from minAspect.
		amplitudeY = minAmplitudeY + ((maxAmplitudeY - minAmplitudeY) * (clampRatio - minAspect) / (maxAspect - minAspect));
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isFollowing){
			Follow();
		}
		
		if(isZooming){
			Zoom();
		}
		
		transform.position = position + offsetPosition;
	}
	
	#region ACTIONS
	
	private void Zoom(){
		if(Mathf.Abs(targetZ - transform.position.z) < .02f){
			isZooming = false;
		}
		
		// Each frame moves 2% of the remaining depth; Follow runs first and resets z from the
		// transform, so this nudge builds on the previous frame.
		position.z += .02f * (targetZ - position.z);
	}
	
	private void Follow(){
		position.Set(transform.position.x, (centerY + (amplitudeY * Mathf.Sin(Mathf.Deg2Rad * birdController.angle))), transform.position.z);		
	}
	
	#endregion
	
	#region PUBLIC INTERFACE
	
	public void ZoomIn(float zoom = .75f){
		defaultZ = transform.position.z;
		position.Set(transform.position.x, transform.position.y, zoom * defaultZ);
		transform.position = position + offsetPosition;		// otherwise zoom won't show until next frame
	}
	
	public void ZoomOut(float duration = 1f){
		targetZ = defaultZ;
		isZooming = true;
	}
	
	public void Shake( ){
		iTween.ShakePosition( gameObject, iTween.Hash("x", mShakeAmount, "y", mShakeAmount, "time", mShakeTime) );
	}
	
	public void ZoomTo(Vector3 pos, float zoomFactor = 1.5f){
		// A depth of -10 with factor 1.5 gives about -6.67, bringing the camera closer.
		float zoom = transform.position.z / zoomFactor;
		iTween.MoveTo( gameObject, iTween.Hash("y", pos.y , "x", pos.x, "z", zoom, "time", 1f, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "TempComplete") );
	}

	public void TempComplete(){
		enabled = false;
	}

	
	#endregion
}
