/*
 * Main-menu controller. Awake resets the time scale to 1, fetches the ad, store, social and scene
 * singletons, and registers OnAdPurchase as the store's purchase callback. Start either caches a
 * banner or, with ads off, hides the ad message through the success path. The buttons route to the
 * game or tutorial, leaderboards, purchase and info.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuNavigation : MonoBehaviour
{
	//	Attributes
	private AdsManager ads;
	private StoreManager store;
	private SocialManager social;
	public Text adMessage;
	private SceneManager sceneMgr;

	//	Methods
	private void Awake()
	{
		Time.timeScale = 1;
		this.ads = AdsManager.Instance;
		this.store = StoreManager.Instance;
		this.social = SocialManager.Instance;
		this.sceneMgr = SceneManager.Instance;

		this.store.SetPurchaseCallback(OnAdPurchase);

	}

	private void Start()
	{
		this.ads.RegisterAdMessage(adMessage);

		if(this.ads.shouldShowAds)
		{
			this.ads.CacheBanner(true);
		}

		else
		{
			this.OnAdPurchase(true);
		}
	}

	public void StartGame()
	{
		this.ads.HideBanner();
		
		// The tutorial is shown until the doNotShowTutorial pref equals 1. A missing key reads as
		// 0.
		string sceneName = PlayerPrefs.GetInt("doNotShowTutorial") == 1 ? "Game" : "Tutorial";
		this.sceneMgr.OpenScene(sceneName, 0, -0.2f);
	}

	public void OpenLeaderboard()
	{
		this.social.ShowLeaderboards();
	}

	public void RemoveAds()
	{
		this.store.PurchaseAdRemoval();
	}

	public void OpenInfo()
	{
		this.ads.HideBanner();
		this.sceneMgr.OpenScene("Info");
	}

	public void OnAdPurchase(bool success)
	{
		if (success && this.adMessage != null)
		{
			this.adMessage.gameObject.SetActive(false);
		}
	}
}
