/*
 * Runs the game-over screen. On Start it compares the finished run's score with the stored best
 * and running total, picks the header image from the game-over reason in the shared scene data,
 * sets up the music toggle and decides on ads. DealWithScores must run before LoadGameOverImage,
 * because a new best rewrites the reason that selects the image. Navigation buttons hide the panel
 * before opening a scene, and store purchase results arrive through OnAdPurchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverGui : MonoBehaviour
{
	string HI_SCORE_KEY = "hiScore";
	string TOTAL_SCORE_KEY = "totalScore";
	const string GameOverImageFolder = "__Textures/gameover_";
	/// <summary>
	/// Indexed by the numeric value of the game-over reason, so the entry order must follow that
	/// enum's values.
	/// </summary>
	string[] gameOverImagePaths = {"cop", "bullet", "man", "woman", "hiscore"};
	string MUSIC_PREFS_KEY = "playMusic";

	[SerializeField] GameObject gameOver;

	SceneManager sceneMgr;
	SocialManager social;
	StoreManager store;

	// score
	[SerializeField] Text scoreLabel;
	[SerializeField] Text hiScoreLabel;
	[SerializeField] Image gameOverImg;

	private AdsManager ads;

	[SerializeField] Text removeAdsTxt; 

	[SerializeField] Text musicLabel;
	[SerializeField] GameObject musicOffImg;
	AudioManager audioMgr;
	bool shouldPlayMusic;

	void Awake()
	{
		this.sceneMgr = SceneManager.Instance;
	}

	// Use this for initialization
	void Start () {
		this.social = SocialManager.Instance;
		this.store = StoreManager.Instance;
		this.store.SetPurchaseCallback(OnAdPurchase);

		var reference = FindObjectOfType<ReferenceResolution>();
		// Tall screens match by height (1), for example 9:16 gives 0.5625, which is below 0.7.
		// Wider screens match by width (0).
		reference.matchWidthOrHeight = Camera.main.aspect < 0.7 ? 1 : 0;

		this.DealWithScores();
		this.LoadGameOverImage();
		this.InitMusicButton();
		this.InitAds();
	}

	private void HideMe()
	{
		if (this.removeAdsTxt)
		{
			Destroy(this.removeAdsTxt);
		}

		this.gameOver.GetComponent<Animator>().SetBool("IsDisplayed", false);
	}

	public void OnPlayButton()
	{
		HideMe();
		sceneMgr.OpenScene("Game");
	}

	public void OnMenuButton()
	{
		HideMe();
		sceneMgr.OpenScene("Menu");
	}

	public void OnTutorialButton()
	{
		HideMe();
		sceneMgr.OpenScene("Tutorial");
	}

	private void DealWithScores()
	{
		int score = sceneMgr.globalData.score;
		int hiscore = PlayerPrefs.GetInt(HI_SCORE_KEY);
		int total = PlayerPrefs.GetInt(TOTAL_SCORE_KEY);

		// The comparison is strict, so equalling the stored best (120 against 120) is not a new
		// record. A missing key reads as 0, so any positive first score counts as new.
		bool isNew = score > hiscore;

		scoreLabel.text = score.ToString();

		if (isNew)
		{
			sceneMgr.globalData.gameOverReason = GameOverReason.HI_SCORE;

			PlayerPrefs.SetInt(HI_SCORE_KEY, score);
			this.social.SubmitHiScore(score);

			// Shows the previous best, which was read before the key was overwritten above.
			hiScoreLabel.text = "OLD HI SCORE: " + hiscore;
			scoreLabel.text += "!";

			//	Particles!
			Instantiate(Resources.Load("__Prefabs/HiScoreParticles", typeof(GameObject)));
		}
		else
		{
			hiScoreLabel.text = "HI SCORE: " + hiscore;
		}

		// The total grows by every run, record or not. Save then writes both keys.
		total += score;
		this.social.SubmitTotalScore(total);
		PlayerPrefs.SetInt(TOTAL_SCORE_KEY, total);
		PlayerPrefs.Save();
	}

	public void OnShowLeaderboards()
	{
		this.social.ShowLeaderboards();
	}

	private void LoadGameOverImage()
	{
		var path = GameOverImageFolder + gameOverImagePaths[(int) this.sceneMgr.globalData.gameOverReason];

		Texture2D tex = Resources.Load<Texture2D>(path);
		gameOverImg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}

	public void OnAdPurchase(bool success)
	{
		if (success && this.removeAdsTxt)
		{
			Destroy(this.removeAdsTxt.gameObject);
		}
	}

	public void InitAds()
	{
		this.ads = AdsManager.Instance;
		this.ads.RegisterAdMessage(removeAdsTxt);

		if(this.ads.shouldShowAds)
		{
			ads.ShowInterstitial();
			ads.ShowBanner();
		}
		else
		{
			// With ads off, this reuses the purchase-success path to remove the remove-ads text.
			OnAdPurchase(true);
		}
	}

	public void OnRemoveAdsButton()
	{
		this.store.PurchaseAdRemoval();
	}

	public void OnFacebookButton()
	{
		this.social.PostGameOverToFacebook();
	}

	public void OnTwitterButton()
	{
		this.social.PostGameOverToTwitter();
	}

	private void InitMusicButton()
	{
		// On first run, music defaults to on, stored as 1.
		if(!PlayerPrefs.HasKey(MUSIC_PREFS_KEY))
		{
			PlayerPrefs.SetInt(MUSIC_PREFS_KEY, 1);
		}

		this.shouldPlayMusic = PlayerPrefs.GetInt(MUSIC_PREFS_KEY) > 0;
		this.UpdateMusicButton();
	}

	private void UpdateMusicButton()
	{
		this.musicLabel.text = "MUSIC " + (this.shouldPlayMusic ? "ON" : "OFF");
		this.musicOffImg.SetActive(!this.shouldPlayMusic);
	}

	public void OnToggleMusic()
	{
		this.shouldPlayMusic = !this.shouldPlayMusic;
		// Stored as 1 or 0 and saved at once so the choice persists.
		PlayerPrefs.SetInt(MUSIC_PREFS_KEY, this.shouldPlayMusic ? 1 : 0);
		PlayerPrefs.Save();

		this.UpdateMusicButton();
	}
}
