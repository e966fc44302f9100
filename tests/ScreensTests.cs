using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Intro, Menu, Tutorial and Info, the store, the leaderboards and the scene transitions.
/// </summary>
public class ScreensTests
{
	private const string RemoveAdsId = "com.zenvalin.kakaataka.removeadsforever";

	[Fact]
	public void IntroPlaysItsSoundsShowsTheLogoAndOpensTheMenu()
	{
		Play.Start("Intro");
		AudioSource sound = GameObject.Find("Intro").audio;
		Play.Do("wait 1.6");
		Assert.Equal("bass", sound.lastClip.name);
		Assert.Equal(1.2f, sound.pitch);
		Assert.Equal(1, GameObject.Find("GUI").transform.childCount);
		Assert.NotNull(Play.Find<LogoAnimations>());

		Play.Do("wait 1.5");
		Assert.Equal("Menu", Host.loadedLevel);
	}

	[Fact]
	public void MenuAnimatesFitsTheCameraAndPlaysSuspense()
	{
		Play.Start("Menu");
		ModelSetUp model = Play.Find<ModelSetUp>();
		Transform wave = model.scrolls[0].GetChild(1);
		Play.Do("wait 1.5");

		Assert.Equal(-2.25f, GameObject.Find("Dude").transform.position.z, 2);
		Assert.Equal(180f, GameObject.Find("Bird").transform.rotation.eulerAngles.z, 1);
		Assert.Equal(45f, GameObject.Find("Rays").transform.rotation.eulerAngles.z, 1);
		Assert.NotEqual(0f, wave.localRotation.eulerAngles.x);
		// A 9:16 screen fits the width: 10 units at 60 degrees need the camera 15.4 away.
		Assert.Equal(-15.4f, Camera.main.transform.position.z, 1);
		Assert.Same(model.hiResTexture, model.mMaterial.mainTexture);
		Assert.Equal(model.rayColor.g, GameObject.Find("Rays").renderer.sharedMaterial.GetColor("_Color").g);
		Assert.Equal("suspense", GameObject.Find("Menu").audio.lastClip.name);
	}

	[Fact]
	public void PlayOpensTheTutorialUntilItIsSkippedAndTheNextRunKnows()
	{
		Play.Start("Menu");
		Play.Do("tap StartGame", "wait 1");
		Assert.Equal("Tutorial", Host.loadedLevel);
		TutorialAnimEvents tutorial = Play.Find<TutorialAnimEvents>();
		Assert.False(tutorial.skipButton.activeSelf);

		Play.Do("wait 2.6");
		Assert.Equal("TAP TO WAKE THE BIRD UP", tutorial.mText.text);
		Play.Do("wait 1");
		Assert.True(tutorial.skipButton.activeSelf);
		Play.Do("tap Skip", "wait 1.5");
		Assert.Equal("Game", Host.loadedLevel);

		Play.Start("Menu", true);
		Play.Do("tap StartGame", "wait 1");
		Assert.Equal("Game", Host.loadedLevel);
	}

	[Fact]
	public void TheTutorialsEndOpensTheGame()
	{
		Play.Start("Tutorial");
		Play.Do("wait 12");
		Assert.Equal("DON'T LET THEM REACH THE NEST", Play.Find<TutorialAnimEvents>().mText.text);
		Play.Do("wait 3.5");
		Assert.Equal("Game", Host.loadedLevel);
		Assert.Equal(0, PlayerPrefs.GetInt("doNotShowTutorial"));
	}

	[Fact]
	public void RemoveAdsUnpaidChangesNothingAndPaidRemovesThemForGood()
	{
		Play.Start("Menu");
		GameObject message = Play.Find<MenuNavigation>().adMessage.gameObject;
		Play.Do("tap RemoveAds");
		Assert.True(Play.Logged("purchase of " + RemoveAdsId + " failed"));
		Assert.True(message.activeSelf);
		Assert.True(AdsManager.Instance.shouldShowAds);

		Unibiller.takesPayment = true;
		Play.Do("tap RemoveAds");
		Assert.False(message.activeSelf);
		Assert.False(AdsManager.Instance.shouldShowAds);
		Assert.Equal(1, Unibiller.GetPurchaseCount(RemoveAdsId));

		// Owned already: no second purchase.
		Play.Do("tap RemoveAds");
		Assert.Equal(1, Unibiller.GetPurchaseCount(RemoveAdsId));

		Play.Start("Menu", true);
		Assert.False(AdsManager.Instance.shouldShowAds);
		Play.Do("wait 0.1");
		Assert.False(Play.Find<MenuNavigation>().adMessage.gameObject.activeSelf);
	}

	[Fact]
	public void ARestoreAfterAPurchaseSucceeds()
	{
		Play.Start("Menu");
		StoreManager.Instance.RestorePurchase();
		Assert.True(AdsManager.Instance.shouldShowAds);

		Unibiller.takesPayment = true;
		StoreManager.Instance.RestorePurchase();
		Unibiller.takesPayment = false;
		Assert.False(AdsManager.Instance.shouldShowAds);
		StoreManager.Instance.RestorePurchase();
		Assert.Equal(1, Unibiller.GetPurchaseCount(RemoveAdsId));
	}

	[Fact]
	public void InfoPagesLeadToTheirLinksAndBack()
	{
		Play.Start("Info");
		Play.Do("wait 0.1");
		InfoScene info = Play.Find<InfoScene>();
		Assert.StartsWith("Hi there!", info.message.text);
		Assert.False(info.buttons[0].activeSelf);
		Play.Do("tap OnButton 0");
		Assert.StartsWith("Hi there!", info.message.text);

		Play.Do("tap OnButton 1");
		Assert.Contains("Google Play", info.message.text);
		Assert.Equal("[X] Not Now", info.buttonTexts[2].text);
		Assert.Equal(Color.red, info.buttons[2].GetComponent<Image>().color);
		Assert.False(info.buttons[0].activeSelf);
		Play.Do("tap OnButton 1");
		Assert.True(Play.Logged("URL: market://details?id=com.zenvalin.kakad"));
		Play.Do("tap OnButton 2");
		Assert.StartsWith("Hi there!", info.message.text);

		Play.Do("tap OnButton 2", "tap OnButton 0");
		Assert.True(Play.Logged("URL: mailto:contact@gamestudio.example"));
		Assert.StartsWith("Hi there!", info.message.text);
		Play.Do("tap OnButton 2", "tap OnButton 1");
		Assert.True(Play.Logged("URL: https://twitter.com/example_dev"));

		Play.Do("tap GoBack", "wait 1");
		Assert.Equal("Menu", Host.loadedLevel);
	}

	[Fact]
	public void InfoShowsAPurchasesResult()
	{
		Play.Start("Info");
		Play.Do("wait 0.1");
		InfoScene info = Play.Find<InfoScene>();
		StoreManager.Instance.PurchaseAdRemoval();
		Assert.StartsWith("Sorry", info.message.text);
		Play.Do("tap OnButton 0");
		Assert.StartsWith("Hi there!", info.message.text);

		Unibiller.takesPayment = true;
		StoreManager.Instance.PurchaseAdRemoval();
		Assert.StartsWith("Thanks", info.message.text);
		Assert.True(info.headAnim.GetBool("Cool"));
	}

	[Fact]
	public void MenuOpensInfoAndTheLeaderboards()
	{
		Play.Start("Menu");
		Play.Do("tap OpenLeaderboard");
		Assert.True(Play.Logged("leaderboards:"));
		Play.Do("tap OpenInfo", "wait 1");
		Assert.Equal("Info", Host.loadedLevel);
	}

	[Fact]
	public void LeaderboardSyncTakesTheLargerScoreBothWays()
	{
		Play.Start(null);
		PlayerPrefs.SetInt("hiScore", 120);
		PlayerPrefs.SetInt("totalScore", 40);
		Host.LoadScene("Menu");
		// The next run keeps the server's file and sets other scores in its prefs.
		Play.Start(null, keepPrefs: true);
		PlayerPrefs.SetInt("hiScore", 90);
		PlayerPrefs.SetInt("totalScore", 300);
		Host.LoadScene("Menu");

		Assert.Equal(120, PlayerPrefs.GetInt("hiScore"));
		Assert.Equal(300, PlayerPrefs.GetInt("totalScore"));
		Play.Do("tap OpenLeaderboard");
		Assert.True(Play.Logged("leaderboard com.zenvalin.kaka.hiscore: local 120"));
		Assert.True(Play.Logged("leaderboard com.zenvalin.kaka.totalscore: local 300"));
	}

	[Fact]
	public void ASecondSceneCallDuringATransitionIsDroppedAndTheNextOneGoes()
	{
		Play.Start("Menu");
		// The circle runs in real time, so even a stopped game changes scenes.
		Time.timeScale = 0;
		Play.Do("tap OpenInfo", "tap StartGame", "wait 0.2");
		FxCircle fx = Play.Find<FxCircle>();
		Assert.True(fx.radius < fx.maxRadius);
		Play.Do("wait 0.3");
		Assert.Equal("Info", Host.loadedLevel);
		Play.Do("tap GoBack");
		Play.Do("wait 0.3");
		Assert.Equal("Info", Host.loadedLevel);

		Play.Do("wait 1", "tap GoBack", "wait 1");
		Assert.Equal("Menu", Host.loadedLevel);
		Assert.False(fx.gameObject.activeSelf);
	}
}
