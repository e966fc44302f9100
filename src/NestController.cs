/*
 * Raises the nest alarm from people's distances. Other objects report distances through
 * RegisterDistance, and Update uses the smallest one since its last run. It then resets the
 * minimum to 100 so each frame starts fresh. From that distance it sets one alert level, which
 * drives the siren volume and the scene colours, and it triggers panic or a broken egg.
 */
using UnityEngine;


public class NestController : MonoBehaviour {
	
	private AudioSource mAudio;
	private AudioManager mSoundMgr;
	private Animator mAnimator;
	private SceneColors mSceneColors;
	private GameManager mGameMgr;

	private float minDistanceToNest = 100;
	private PeopleController closestPerson; 
	private float alertLevel;
	private float nestAlertDist = 1f;
	private float nestMinDist = 0.25f;

	void Awake()
	{
		mSoundMgr = GameObject.FindObjectOfType<AudioManager>();
		mAudio = gameObject.GetComponent<AudioSource>();
		mAnimator = gameObject.GetComponent<Animator>();
		mSceneColors = GameObject.FindObjectOfType<SceneColors>();
		mGameMgr = GameObject.FindObjectOfType<GameManager>();
		SetSirenVolume(0);
		
		print("NEst says:" + mGameMgr);
	}

	void SetSirenVolume(float v)
	{
		mAudio.volume = v*mSoundMgr.fxVolume;
	}
	
	void Update()
	{
	if (mGameMgr.isPlaying)
	{
		if (minDistanceToNest < nestAlertDist)
		{
			// Linear in distance: at 0.5 with an alert distance of 1, the alert level is 0.5; at 1
			// or more it is 0.
			alertLevel = (nestAlertDist - minDistanceToNest)/nestAlertDist;
			if (minDistanceToNest < nestMinDist)
			{
				// Under 0.25 the closest reported person's isFemale flag goes to BreakEgg.
				mGameMgr.BreakEgg(closestPerson.isFemale);
			}
		}
		else
		{
			alertLevel = 0;
		}
		// Panic starts below 0.75 units.
		mAnimator.SetBool("DoPanic", minDistanceToNest < 0.75*nestAlertDist);
		
		minDistanceToNest = 100;
		
		SetSirenVolume(alertLevel);
		mSceneColors.alertLevel = alertLevel;
	}
	}

	public void Init()
	{
		mAudio.Play();
	}
	
	public void Break()
	{
		gameObject.GetComponent<Animator>().SetBool("IsBroken", true);
		StopSounds();
	}

	public void Stop()
	{
		mAudio.Stop();
		mAnimator.speed = 0;
	}

	public void Resume()
	{
		mAnimator.speed = 1;
		mAudio.Play();
	}

	public void RegisterDistance(float dist, PeopleController person)
	{
		// The sign is dropped, so distances on either side count the same.
		dist = Mathf.Abs(dist);
		if (dist < minDistanceToNest)
		{
			minDistanceToNest = dist;
			closestPerson = person;
		}
	}

	public void StopSounds()
	{
		mAudio.Stop();
	}

}
