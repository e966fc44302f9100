/*
 * Moves the player bird around a pivot and runs its behaviour as a small state machine.
 * ChangeState swaps three delegates: one run by Update each frame while alive, and one each for
 * touch begin and end, which the touch dispatcher reaches through TouchBegan and TouchEnded. Awake
 * finds the shared managers and child parts, and Init must follow it to register for touches,
 * reset BirdMotion and enter SLEEP. Releasing the first touch starts play and FLY. FLY and DIVE
 * switch between each other from the motion data. Stop and Resume pause and restore the state, and
 * Die hands the body to physics.
 */
using System;
using UnityEngine;


public class BirdController : MonoBehaviour, TouchTargetedDelegate {
	
	public bool isAlive = false;
	
	public enum States {INACTIVE, SLEEP, FLY, DIVE, DIE, CRUISE};

	private GameManager 	mGameMgr;
	private TouchDispatcher mTouchDispatcher;
	private AudioManager 	mAudioMgr;
	private Animator 		mAnimator;
	private Transform 		mBird;
	
	public	BirdParams		parameters;
	public	BirdMotion 		movement;
	
	public delegate void StateHandlers();
	[SerializeField] private States state;
	StateHandlers touchBeganHandler;
	StateHandlers touchEndedHandler;
	StateHandlers updateHandler;
	
	[SerializeField] private Transform minBirdHeight;
	private float minBirdY;
	
	bool 	_isTouching;
	Vector2 _velocity;
	
	[SerializeField] private GameObject birdBlood;
	
	private CircleCollider2D 	mShape;
	private Rigidbody2D 		mBody;
	// слои тушки и крови
	private int mPlayerLayer;
	private int mInactiveLayer;
	
	private float MaxForce = 5.0f;
	private float timeToFly = 2.0f;
	
	
	public AudioSource		sound;
	
	/// <summary>
	/// The bird child's local x is its distance from the pivot, so it serves as the orbit radius.
	/// </summary>
	public float flightRadius { get {return mBird.localPosition.x;} }
	public float zenithY { get { return transform.position.y + mBird.localPosition.x;} }
	public float angle {get {return movement.angle;}}
	public float angularVelocity { get {return movement.speed;} }
	
	//not really... needed for tangent vector
	public Vector2 velocity { get {_velocity.Set(-Mathf.Sin(movement.angle*Mathf.Deg2Rad), Mathf.Cos(movement.angle*Mathf.Deg2Rad)); _velocity.Normalize(); _velocity = _velocity*movement.speed*parameters.TangentToSpeed; return _velocity; } }
	public Vector3 position { get { return mBird.transform.position;} }



	
	/// <summary>
	/// Holds the state saved by Stop for Resume; a second Stop before Resume would save INACTIVE.
	/// </summary>
	private States lastState;

	void Awake ()
	{
		mGameMgr = GameObject.FindObjectOfType<GameManager>();
		mTouchDispatcher = GameObject.FindObjectOfType<TouchDispatcher>();
		mAudioMgr = GameObject.FindObjectOfType<AudioManager>();

		movement = gameObject.GetComponent<BirdMotion>();
		mBody = transform.GetComponentInChildren<Rigidbody2D>();
		mShape = transform.GetComponentInChildren<CircleCollider2D>();
		// Child order matters: the first child is the orbiting bird, and its first child carries
		// the Animator.
		mBird = transform.GetChild(0);
		mAnimator = mBird.GetChild(0).gameObject.GetComponent<Animator>();

		mPlayerLayer = LayerMask.NameToLayer("Player");
		mInactiveLayer = LayerMask.NameToLayer("World");
		sound = gameObject.GetComponent<AudioSource>();
	}

	public void Init()
	{
		// Init must run after Awake, since it uses the dispatcher, body and motion found there.
		mTouchDispatcher.addTargetedDelegate(this, 1, false);
		
		transform.position = new Vector3(0, transform.position.y, transform.position.z);
		// Puts the body back on the Player layer and keeps it kinematic, undoing what Die sets.
		mBody.gameObject.layer = mPlayerLayer;
		minBirdY = minBirdHeight.position.y;
		isAlive = true;
		
		mBody.isKinematic = true;
		_isTouching = false;

		updateHandler = DoNothing;
		
		movement.Reset(parameters);
		
		ChangeState(States.SLEEP);
		sound.Play();

	}

	void Update ()
	{
		if (isAlive && updateHandler != null)
		{
			updateHandler();
		}
	}
	
	void SetSound(float v)
	{
		sound.volume = 0.75f*v;
	}

	void UpdateSound()
	{
		// Maps the orbit angle to 0..1: 90° gives 0 (silent), 0° gives 0.5, 270° gives 1.
		float soundControlParam = 1.0f - 0.5f*(Mathf.Sin(Mathf.Deg2Rad*movement.angle)+1);
		SetSound(soundControlParam*mAudioMgr.fxVolume);
	}
	
	public void Stop()
	{
		// Saved before ChangeState overwrites state with INACTIVE.
		lastState = state;
		ChangeState(States.INACTIVE);
		mAnimator.speed = 0;
	}
	
	public void Resume()
	{
		ChangeState(lastState);
		mAnimator.speed = 1;
	}
	
	public void Die(Vector2 force)
	{
		mBird.localRotation = Quaternion.Euler(movement.speed > 0 ? 180 : 0, 0, 0);
		
		// Caps the impulse at MaxForce while keeping its direction, e.g. (6, 8) has magnitude 10
		// and becomes (3, 4).
		float mg = force.magnitude;
		if (mg > MaxForce)
		{
			force = force*MaxForce/mg;
		}
		
		mBody.gameObject.layer = mInactiveLayer;
		mBody.isKinematic = false;
		// With isAlive false, Update stops calling any handler.
		isAlive = false;
		mBody.AddForce(force, ForceMode2D.Impulse);
		ChangeState(States.INACTIVE);
		var o = Instantiate(birdBlood, mBird.position, Quaternion.identity) as GameObject;
		GameObject.Destroy(o, 1);
		sound.Stop();
	}
	
	public void ChangeState(States newState)
	{
		// Only DIVE and FLY run an enter step; a state with no case here, such as DIE, changes
		// only the field and keeps the old handlers.
		state = newState;
		switch (state)
		{
		case States.SLEEP:
			SetSound(0);
			updateHandler = DoNothing;
			touchBeganHandler = DoNothing;
			touchEndedHandler = SleepTouchEnded;
			break;
		case States.DIVE:
			updateHandler = DiveUpdate;
			touchBeganHandler = DiveTouchBegan;
			touchEndedHandler = DiveTouchEnded;
			DiveEnter();
			break;
		case States.FLY:
			updateHandler = FlyUpdate;
			touchBeganHandler = FlyTouchBegan;
			touchEndedHandler = FlyTouchEnded;
			FlyEnter();
			break;
		case States.INACTIVE:
			updateHandler = DoNothing;
			touchBeganHandler = DoNothing;
			touchEndedHandler = DoNothing;
			break;
		case States.CRUISE:
			// CRUISE keeps the bird orbiting but ignores touches.
			sound.Stop();
			updateHandler = CruiseUpdate;
			touchBeganHandler = DoNothing;
			touchEndedHandler = DoNothing;
			break;
		}
	}
	void DoNothing() {}

	
	//first touch
	void SleepTouchEnded()
	{
		// Tweens the bird out to a local x radius of 2.7 over timeToFly seconds while the orbit
		// starts.
		iTween.MoveTo(mBird.gameObject, iTween.Hash("x", 2.7f, "time", timeToFly, "islocal", true));
		ChangeState(States.FLY);
		mGameMgr.GameStarted();
		mAnimator.SetTrigger("WakeUp");
	}

	void FlyEnter()
	{
		movement.diveSpeedMult = 1.0f;
		mAnimator.SetBool("IsDiving", false);
	}
	
	void FlyUpdate()
	{
		movement.UpdateMotion(parameters, _isTouching, transform, mBird);
		if (_isTouching)
		{
			// oldDirection holds the speed from when the touch began, so a negative product means
			// deceleration reversed direction, e.g. 3 * -0.1 < 0, which starts a dive.
			if (movement.oldDirection*movement.speed < 0)
			{
				ChangeState(States.DIVE);
			}
		}
		else if (movement.IsInDiveZone())
		{
			ChangeState(States.DIVE);
		}
		
		UpdateSound();
	}
	
	void FlyTouchBegan()
	{
		// Records direction before decelerating so FlyUpdate can spot a reversal.
		movement.oldDirection = movement.speed;
		movement.Decelerate(parameters.AccelFactor);
	}
	
	void FlyTouchEnded()
	{
		movement.accel = 0;
		mGameMgr.DropShit();
	}
	
	void DiveEnter()
	{
		// A dive scales the untouched target speed by DiveToFlyMult; FlyEnter restores 1.
		movement.diveSpeedMult = parameters.DiveToFlyMult;
		mAnimator.SetBool("IsDiving", true);
	}
	
	void DiveUpdate()
	{
		movement.UpdateMotion(parameters, _isTouching, transform, mBird);
		// A dive lasts while the finger is down or the bird is still in the dive zone.
		if (!_isTouching && !movement.IsInDiveZone())
		{
			ChangeState(States.FLY);
		}
		UpdateSound();
	}
	
	void DiveTouchBegan()
	{
		movement.Accelerate(parameters.AccelFactor);
	}
	
	void DiveTouchEnded()
	{
		movement.accel = 0;
		mGameMgr.DropShit();
	}
	
	void CruiseUpdate()
	{
		movement.UpdateMotion(parameters, _isTouching, transform, mBird);
	}
	
	public bool TouchBegan(Vector2 position, int fingerId)
	{
		if (mGameMgr.isPlaying)
		{
			_isTouching = true;
			// Handlers run only while the game is playing, but the touch is claimed with true
			// either way.
			touchBeganHandler();
		}

		return true;
	}
	
	public void TouchMoved(Vector2 position, int fingerId)
	{
	}
	
	public void TouchEnded(Vector2 position, int fingerId)
	{
		if (mGameMgr.isPlaying)
		{
			_isTouching = false;
			touchEndedHandler();
		}
	}
	
	public void TouchCanceled(Vector2 position, int fingerId)
	{
		if (mGameMgr.isPlaying)
		{
			// A cancel clears the touch flag without running the state's touch-ended handler.
			_isTouching = false;
		}
	}

}
