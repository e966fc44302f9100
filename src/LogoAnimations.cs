/*
 * A logo object that parents itself under the GUI object, stretches to fill it, and loads a named
 * scene one second after starting. MoveToScene must be called before that second elapses, as the
 * intro script does right after instantiating it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LogoAnimations : MonoBehaviour
{
	//	definitions
	public delegate void AnimCallbackDelegate();

	//	properties
	public float blinkDuration;

	//	attributes
	private Image[] myImages;
	private Animator myAnimator;
	private AudioSource mAudio;

	private AnimCallbackDelegate animCallback;
	private RectTransform tr;
	
	private string nextSceneName;

	//	methods
	void Awake()
	{
		// Requires an object named GUI in the scene, because Find returns null when it is absent
		// and this line then throws.
		this.transform.parent = GameObject.Find("GUI").transform; 
		this.tr = this.gameObject.GetComponent<RectTransform>();

		this.tr.anchoredPosition = Vector2.zero;
		this.tr.offsetMin = Vector2.zero;
		this.tr.offsetMax = Vector2.zero;

		// Anchors span the parent's whole rect and the zero offsets remove any inset, so the logo
		// fills the GUI.
		this.tr.anchorMin = Vector2.zero;
		this.tr.anchorMax = new Vector2(1.0f, 1.0f);
		
		this.myImages = this.transform.GetComponentsInChildren<Image>();
		this.myAnimator = this.gameObject.GetComponent<Animator>();
		this.mAudio = this.gameObject.audio;
	}

	// Use this for initialization
	void Start ()
	{
		print("WTF?");
		print("Time:" + Time.timeScale);		
		
		this.StartCoroutine("LoadNextScene");
	}

	private IEnumerator LoadNextScene()
	{
		// WaitForSeconds counts scaled time, so a timeScale of 0 would delay the load
		// indefinitely.
		yield return new WaitForSeconds(1);

		print ("Load next scene:" + this.nextSceneName);
		Application.LoadLevel(this.nextSceneName);
	}
	
	private void ToggleLogo(bool onOff)
	{
		foreach (Image logoPiece in this.myImages)
		{
			logoPiece.enabled = onOff;
		}
	}
	
	public void MoveToScene(string sname)
	{
		this.nextSceneName = sname;
	}
}
