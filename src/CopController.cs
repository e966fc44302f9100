/*
 * Controls a cop walking the CopPath route. Show picks a random direction and places the cop near
 * the end it walks away from. When the living bird enters its trigger during play, the bird's
 * orbit direction is compared with the way the cop faces. One match makes it smack the bird unless
 * it is already angry, and the other makes it stop and get angry. Stop and Resume freeze and
 * restart both the animator and the path following.
 */
using UnityEngine;

public class CopController : MonoBehaviour {
	
	[SerializeField] private AudioClip sndMamu;
	
	private GameManager mGameMgr;
	private Animator mAnimator;
	
	private PathFollowing mFollow;
	private BirdController mPlayer;
	private AudioSource mAudio;
	private AudioManager mSounds;

	private bool isAngry;

	void Awake ()
	{
		mGameMgr = GameObject.FindObjectOfType<GameManager>();
		mPlayer = GameObject.FindObjectOfType<BirdController>();
		mSounds = GameObject.FindObjectOfType<AudioManager>();
		
		
		mAnimator = gameObject.GetComponent<Animator> ();
		mFollow = gameObject.GetComponent<PathFollowing> ();
		mAudio = gameObject.GetComponent<AudioSource> ();
	}
	
	public void Init ()
	{
		mFollow.enabled = false;
		mAudio.volume = mSounds.fxVolume;
	}
	
	public void Show()
	{
		mFollow.speed = Random.Range(1, 100) > 50 ? -mFollow.speed : mFollow.speed;
		// Starts at 0.98 of the path for negative speed and 0.01 otherwise, so the cop walks the
		// full route.
		var f = mFollow.speed < 0 ? 0.98f : 0.01f;
		mFollow.PutOnPath(GameObject.Find ("CopPath").GetComponentsInChildren<Transform>(), f);
		mFollow.enabled = true;
	}

	public void Stop()
	{
		mAnimator.speed = 0;
		mFollow.enabled = false;
	}
	
	public void Resume()
	{
		mAnimator.speed = 1;
		mFollow.enabled = true;
	}
	
	public void GetAngry()
	{
		mFollow.isMoving = false;
		mAnimator.SetTrigger("GetAngry");
		mAudio.PlayOneShot(sndMamu);
		isAngry = true;
	}
	
	public void ContinueWalking()
	{
		mFollow.isMoving = true;
		isAngry = false;
	}
	
	public void DoSmack()
	{
		mFollow.isMoving = false;
		mAnimator.SetTrigger("DoSmack");
	}

	public void HitTheBird()
	{
		mGameMgr.CopSmackPlayer();
	}
	
	public void GetHit()
	{
		// The shake plays only while the cop is walking.
		if (mFollow.isMoving)
			mAnimator.SetTrigger("DoShake");
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (!mGameMgr.isPlaying)
		{
			return;
		}
		
		if (other.CompareTag("Player") && mPlayer.isAlive)
		{
			// This is the quaternion's y part, which is 0 when the cop is not turned around the y
			// axis.
			float turnRotation = transform.rotation.y;
			if (mPlayer.angularVelocity < 0 && turnRotation == 0
			    || mPlayer.angularVelocity > 0 && turnRotation != 0)
			{
				// A smack is skipped while the cop is angry; ContinueWalking clears that.
				if (!isAngry)
				DoSmack();
			}
			else
			{
				GetAngry();
			}
		}
	}
}
