/*
 * Intro-scene helpers that spawn the logo prefab and give it the menu scene name, load the menu
 * directly after turning the camera background red, and play one-shot clips at a chosen pitch.
 */
using UnityEngine;

public class IntroAnimationScript : MonoBehaviour
{
	public LogoAnimations logoAnimator;

	public AudioClip sndFart;
	public AudioClip sndBass;


	public void AnimateLogo()
	{
		// instantiate
		GameObject animObj = (GameObject) Instantiate(Resources.Load("Prefabs/KakaAtaka"));
		LogoAnimations anim = animObj.GetComponent<LogoAnimations>();
		
		Debug.Log("IS script?" + anim.ToString());

		anim.MoveToScene("Menu");
	}

	public void OnAnimationFinished()
	{
		Camera.main.backgroundColor = new Color(0.80f, 0.00f, 0.00f);
		Application.LoadLevel("Menu");
	}

	public void PlayBass(float p = 1)
	{
		this.audio.pitch = p;
		this.audio.PlayOneShot(sndBass);
	}

	public void PlaySuspense(float p = 1)
	{
		// Stop cuts any clip already playing before this one starts, while PlayBass lets sounds
		// overlap.
		this.audio.Stop();
		this.audio.pitch = p;
		this.audio.PlayOneShot(sndFart);
	}
}
