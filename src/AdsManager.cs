/*
 * Lazily created singleton that decides whether ads may appear, based on a "no ads" flag kept in
 * PlayerPrefs, and spaces out interstitials with a countdown also kept in PlayerPrefs. The
 * constructor reads the flag once, so any later change has to go through RemoveAds to take effect.
 * ShowInterstitial lowers the counter on each call and only tries to show an ad once it reaches
 * zero or below.
 */
using UnityEngine;
using ChartboostSDK;
using UnityEngine.UI;

public class AdsManager  {

    public bool shouldShowAds;

    // banner
    private Text bannerMessage;

    // interstitial
    private string adCounterKey = "adCounter";

    private static string NO_ADS_KEY = "noAds";
    private static string CHARTBOOST_OBJECT_NAME = "ChartboostObject";

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so ads are shown until RemoveAds has stored
    /// 1.
    /// </summary>
    protected AdsManager() {

        // show unless ads were removed
        shouldShowAds = PlayerPrefs.GetInt(NO_ADS_KEY) == 0;

        // init
        InitChartboost();

    }

    private static AdsManager _instance;

    /// <summary>
    /// The first access builds the manager, and every later access returns that same object.
    /// </summary>
    public static AdsManager Instance {
        get {
            if (_instance == null) {
                _instance = new AdsManager();
            }
            return _instance;
        }
    }
    
    public void InitChartboost() {

        // chartboost object must be present in the scene
        GameObject.Find(CHARTBOOST_OBJECT_NAME);

        Debug.Log("Get chartboost script");

    }

    /// <summary>
    /// Saving right away makes the flag survive a restart, because the next constructor reads it.
    /// </summary>
    public void RemoveAds() {

        shouldShowAds = false;
        PlayerPrefs.SetInt(NO_ADS_KEY, 1);
        PlayerPrefs.Save();

        HideBanner();
        
    }

    ////////////////////////////////////////////////////////////////////////////
    /// BANNERS
    ////////////////////////////////////////////////////////////////////////////

    private bool isBannerLoaded;
    private bool isBannerVisible;

    private bool shouldBannerShowWhenLoaded;

    private void ToggleBannerAndroid(bool isVisible) {

    }

    public void CacheBanner(bool showWhenLoaded = false ) {

        if (!shouldShowAds) {
            return;
        }

    }

    public void RegisterAdMessage( Text obj ) {

        bannerMessage = obj;

    }

    /// <summary>
    /// HideBanner has no such gate, so RemoveAds can still hide a banner that is already up.
    /// </summary>
    public void ShowBanner() {

        if (!shouldShowAds) {
            return;
        }

        isBannerVisible = true;
        ToggleBannerAndroid(true);

    }

    public void HideBanner() {

        isBannerVisible = false;
        ToggleBannerAndroid(false);

    }

    ////////////////////////////////////////////////////////////////////////////
    /// INTERSTITIAL
    ////////////////////////////////////////////////////////////////////////////

    private bool shouldShowInterstitialAd;

    /// <summary>
    /// Same countdown as ShowInterstitial but without the reset. From a missing key it stores 2,
    /// then 1, then 0, which sets the flag. After that it keeps going negative, and the flag stays
    /// true.
    /// </summary>
    private void CountInterstitialAttempts() {
        
        // default is set to false
        shouldShowInterstitialAd = false;

        // 3 is default, because -1 is called on first node
        int counter;
        if (PlayerPrefs.HasKey(adCounterKey)) {
            counter = PlayerPrefs.GetInt(adCounterKey);
        } else {
            counter = 3;
        }

        counter -= 1;

        if (counter <= 0) {

            shouldShowInterstitialAd = true;
        }

        PlayerPrefs.SetInt(adCounterKey, counter);
        PlayerPrefs.Save();

    }

    /// <summary>
    /// The integer overload of Random.Range excludes its upper bound, so this returns 3 or 4.
    /// </summary>
    private int ResetAdCounter() {

        return Random.Range(3, 5);
    }

    public void CacheInterstitial() {

        if (!shouldShowAds) {
            return;
        }

        // Caching at the default location is what lets hasInterstitial in ShowInterstitial report
        // true later.
        Chartboost.cacheInterstitial(CBLocation.Default);

    }

    public void ShowInterstitial() {
        
        if (!shouldShowAds) {
            return;
        }

        // default at start it 3, then reset when call to show ad happens
        int counter = PlayerPrefs.HasKey(adCounterKey) ? PlayerPrefs.GetInt(adCounterKey) : 3;
        counter -= 1;

        Debug.Log ("Interstitial count: " + counter);

        // only if ad is loaded
        if (counter <= 0) {
            // With no key the stored counter goes 2, then 1, then 0, and the call that reaches 0
            // shows a cached ad and stores 5. If nothing is cached, the counter goes to 0, -1 and
            // lower, and every later call tries again.
            if ( Chartboost.hasInterstitial(CBLocation.Default) ) {
                Chartboost.showInterstitial(CBLocation.Default);
                counter = 5;
            }
            
        }

        PlayerPrefs.SetInt(adCounterKey, counter);
        PlayerPrefs.Save();
        
    }

    public bool IsAdVisible () {
        return Chartboost.isImpressionVisible();
    }

    
}
