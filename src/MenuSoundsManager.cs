/*
 * Plays the suspense clip once on the object's AudioSource as the menu starts.
 */
using UnityEngine;

public class MenuSoundsManager : MonoBehaviour
{
	//	Properties
	public AudioClip sndSuspense;
	private AudioSource myAudio;

	//	Methods
	private void Start()
	{
		this.myAudio = this.audio;
		this.PlaySuspense();
	}

	public void PlaySuspense()
	{
		this.myAudio.PlayOneShot(this.sndSuspense);
	}
}
