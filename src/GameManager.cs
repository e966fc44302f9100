/*
 * Runs a round: Awake collects scene components and restores the speed, Start launches the game,
 * and the public binding methods turn hits, misses, smacks and broken eggs into score, speed,
 * sound and game-over changes. Game speed is applied directly as Time.timeScale, so physics,
 * scaled timers and coroutine waits all run faster or slower with it. A game over saves
 * preferences, waits, then passes the reason and score to the GameOver scene.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	private const float SPEED_MULT_UP = 1.025f;		// 2.5%
	private const float SPEED_MULT_DOWN = 1.01f;	// 1%

	private bool DEBUG_FALSE_START = false;

	private float MIN_SPEED = .725f;
	private float MAX_SPEED = 1.1f;

	public bool dontDie;

	private string KEY_MAX_FORCE = "maxHitForce";
	private string KEY_LAST_SPEED = "lastGameSpeed";

	public float gameSpeed;	

	private int score;
	private int scoreThatStartsTheCop = 1;

	private float maxHitForce;

	private GameGui gui;
	private AudioManager sounds;
	private CameraFollow camera;
	private AdsManager ads;
	private SceneManager sceneMgr;
	private SceneColors colorsMgr;
	private BirdController player;
	private NestController nest;
	private CopController cop;
	private PeopleManager people;
	private ProjectileManager projectiles;

	public bool isPlaying;
	public bool isSlowPhone;

	private WaitForSeconds waitAtGameOver = new WaitForSeconds(1.5f);

	private bool firstTimeStarted;

	private float storeTimeScale;
	private bool isDebugPaused;

	void Awake(){

		Application.targetFrameRate = 60;

		ads = AdsManager.Instance;
		sceneMgr = SceneManager.Instance;

		gui = GameObject.FindObjectOfType<GameGui>();
		sounds = gameObject.GetComponent<AudioManager>();
		camera = Camera.main.GetComponent<CameraFollow>();

		player = GameObject.FindObjectOfType<BirdController>();
		nest = GameObject.FindObjectOfType<NestController>();
		cop = GameObject.FindObjectOfType<CopController>();
		people = GameObject.FindObjectOfType<PeopleManager>();
		projectiles = GameObject.FindObjectOfType<ProjectileManager>();
		colorsMgr = GameObject.FindObjectOfType<SceneColors>();
	
		maxHitForce = PlayerPrefs.GetFloat(KEY_MAX_FORCE);

		if(!PlayerPrefs.HasKey(KEY_LAST_SPEED)){
			gameSpeed = MIN_SPEED;
		} else {
			// A stored speed of 1.0 restarts at 0.9; a stored 0.7 would give 0.63 and is raised to
			// the 0.725 floor.
			gameSpeed = Mathf.Clamp(.9f * PlayerPrefs.GetFloat(KEY_LAST_SPEED), MIN_SPEED, MAX_SPEED);
		}

		gui.Init();
		CheckPhone();
	}

	// Use this for initialization
	void Start () {
		ads.HideBanner();
		if(ads.shouldShowAds) {
			ads.CacheInterstitial();
			ads.CacheBanner();
		}		

		StartGame();
	}

	void OnApplicationPause(bool status){
		// On suspension, preferences are written to storage and a running game is paused.
		if(status){		// apllication pausing
			PlayerPrefs.Save();

			if(isPlaying){
				PauseGame();
			}
		} else {	// application resuming
		}
	}


	private void FalseStart(){
		// Random.Range on ints excludes the upper bound, so the score is 10 to 19 and the cop
		// appears on the very next hit.
		score = Random.Range(10, 20);
		scoreThatStartsTheCop = score + 1;
		gameSpeed = .9f;
		UpdateSpeed(true);					// jacks our minimal speed
		people.spawnTime = 1.5f;
		// Integer division runs before rounding, so a score of 17 selects scheme 3.
		colorsMgr.TransitionToScheme(Mathf.CeilToInt(score/5));
		gui.UpdateScore(score);
	}

	private void StartGame(){
		player.Init();
		nest.Init();
		cop.Init();
		people.Init();
		projectiles.Init();
		System.GC.Collect();

		score = 0;
		gui.UpdateScore(score);
		camera.ZoomIn(.66f);

		sounds.PlayGong();

		firstTimeStarted = true;

		if(DEBUG_FALSE_START){
			FalseStart();
		}

		// firstTimeStarted is still true here, so ResumeGame skips the music; GameStarted starts
		// it later.
		ResumeGame();
	}
	
	public void PauseGame(){		// can be called from pause button or from OS
		
		if(isPlaying){
			// A time scale of zero freezes scaled time; ResumeGame restores it from gameSpeed.
			Time.timeScale = 0f;
			isPlaying = false;
			gui.ShowPaused();
			sounds.PauseMusic();
			isPlaying = false;
			camera.isFollowing = false;
		}
	}

	public void ResumeGame(){
		
		isPlaying = true;
		Time.timeScale = gameSpeed;
		gui.ShowGamePlay();

		if(!firstTimeStarted){
			sounds.PlayMusic(0);
		}

		firstTimeStarted = false;

		camera.isFollowing = true;
	}

	private void CheckPhone(){
		isSlowPhone = false;
	}
	
	private void UpdateSpeed(bool didHit){
		// A hit multiplies by 1.025 and a miss divides by 1.01, both clamped to 0.725–1.1; 0.9
		// becomes 0.9225 after a hit or about 0.891 after a miss.
		gameSpeed = Mathf.Clamp( didHit ? gameSpeed * SPEED_MULT_UP : gameSpeed / SPEED_MULT_DOWN, MIN_SPEED, MAX_SPEED);
		Time.timeScale = gameSpeed;

		sounds.SpeedMusic(gameSpeed);
	}
	
	private void GameOver(GameOverReason _reason = GameOverReason.COP){
		isPlaying = false;
		sounds.PauseMusic();

		PlayerPrefs.SetFloat(KEY_MAX_FORCE, maxHitForce);
		PlayerPrefs.SetFloat(KEY_LAST_SPEED, gameSpeed);

		StartCoroutine(FinishTheGame(_reason));
	}

	private IEnumerator FinishTheGame(GameOverReason _reason){
		// WaitForSeconds counts scaled time, so the real delay is 1.5 divided by the current game
		// speed.
		yield return waitAtGameOver;
		
		sceneMgr.globalData.gameOverReason = _reason;
		sceneMgr.globalData.score = score;
		sceneMgr.OpenScene("GameOver");

		gui.Hide();
	}

	public void OnDebugPause(){		// for debugging only
		if(isDebugPaused){
			Time.timeScale = storeTimeScale;
		} else {
			// The current scale is saved so unpausing restores it instead of gameSpeed.
			storeTimeScale = Time.timeScale;
			Time.timeScale = 0f;
		}

		isDebugPaused = !isDebugPaused;
	}

	#region GAME CONTROLLER bindings

	public void GameStarted(){
		camera.isFollowing = true;
		camera.ZoomOut();

		gui.ShowGamePlay();

		people.StartSpawning(true);

		sounds.PlayMusic(gameSpeed);

	}

	public void HitPlayer(Vector2 vel){
		if(!isPlaying || dontDie) return;

		camera.Shake();

		player.Die(vel);
		
		sounds.PlayPunch();
		
		people.Celebrate();
		
		GameOver(GameOverReason.PHONE);

		nest.StopSounds();
	}

	public void CopSmackPlayer(){
		if(!isPlaying || dontDie) return;

		camera.Shake();
		
		// The knock-back opposes the bird's spin: a negative angular velocity sends it right at 8.
		Vector2 vel = new Vector2(player.angularVelocity < 0f ? 8f : -8f, .5f);
		player.Die(vel);
		
		sounds.PlayPunch();
		
		people.Celebrate();
		
		GameOver(GameOverReason.COP);
	}

	public void BreakEgg(bool wasItAGirl){
		if(!isPlaying || dontDie) return;

		nest.Break();

		GameOver(wasItAGirl ? GameOverReason.GIRL : GameOverReason.NEST);

		sounds.PlayEggCrash();
		
		people.Stop();

		player.ChangeState(BirdController.States.CRUISE);
		camera.ZoomTo(nest.transform.position);
	}

	public void DropShit(){
		if(!isPlaying || !player.isAlive) return;

		projectiles.DropShit(player);

		// try to play sound
		sounds.PlayFart();

	}

	public void HitCop(){
		sounds.PlaySplat();

		cop.GetHit();

		people.ShootAt(player.position);
	}

	public void HitPerson(PeopleController person, Vector2 hitForce, Vector3 pos){
		score++;
		gui.UpdateScore(score);

		// Every fifth point advances the scene colours to the next palette entry.
		if(score % 5 == 0){
			colorsMgr.TransitionToScheme();
		}

		// scoreThatStartsTheCop defaults to 1, so the cop appears on the first hit unless
		// FalseStart moved it.
		if(isPlaying && score == scoreThatStartsTheCop){
			cop.Show();
		}

		float val = hitForce.magnitude;
		// The running maximum is raised before dividing, so perc never exceeds 1; with a max of
		// 10, a force of 5 gives 0.5, while a force of 12 becomes the new max with perc 1.
		if(val > maxHitForce){
			maxHitForce = val;
		}

		float perc = val/maxHitForce;

		person.Kill(hitForce, pos, perc);

		sounds.PlayHit(perc);

		UpdateSpeed(true);
	}

	public void ShitMissed(){
		if(!isPlaying || !player.isAlive) return;

		UpdateSpeed(false);
		sounds.PlaySplat();

		people.ShootAt(player.position);
	}
	#endregion
}
