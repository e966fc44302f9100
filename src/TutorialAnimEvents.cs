/*
 * Waits two seconds, then fires the PlayTutorial trigger; the tutorial animation calls the other
 * public methods as events to set text, reveal the skip button and open the Game scene. Skip fires
 * HideTutorial and stores a preference flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorialAnimEvents : MonoBehaviour {
	public Text mText;
	public GameObject skipButton;

	private SceneManager sceneMgr;
	private Animator myAnim;

	private WaitForSeconds waitToStart = new WaitForSeconds(2f);

	void Start(){
		sceneMgr = SceneManager.Instance;
		myAnim = gameObject.GetComponent<Animator>();
		skipButton.SetActive(false);

		StartCoroutine("StartAnimation");
	}

	#region COROUTINES

	private IEnumerator StartAnimation(){
		yield return waitToStart;

		myAnim.SetTrigger("PlayTutorial");
	}

	#endregion

	#region ANIM EVENTS

	public void SetTutorialText(string s){
		mText.text = s;
	}

	public void ShowSkipButton(){
		skipButton.SetActive(true);
	}

	public void Skip(){
		myAnim.SetTrigger("HideTutorial");

		PlayerPrefs.SetInt("doNotShowTutorial", 1);
		PlayerPrefs.Save();
	}

	public void StartGame(){
		sceneMgr.OpenScene("Game");
	}

	#endregion
}
