/*
 * Drives the GameOver scene through the Play and Host helpers and checks what GameOverGui shows by
 * reading its private fields by name. Each test calls Play.Start first. Show then writes the score
 * and the ending into SceneManager's global data and loads the scene. Other checks read the player
 * prefs, the host's loaded level and the lines the run logs, such as opened URLs, ads and
 * leaderboard output.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Game Over screen: scores and hi score, the image, the ads, the buttons, sharing and music.
/// </summary>
public class GameOverTests
{
	/// <summary>
	/// The score and reason are set before the load so the scene finds them when it opens, and the
	/// short wait lets the screen set itself up before any field is read.
	/// </summary>
	private static GameOverGui Show(int score, GameOverReason reason)
	{
		SceneManager.Instance.globalData.score = score;
		SceneManager.Instance.globalData.gameOverReason = reason;
		Host.LoadScene("GameOver");
		Play.Do("wait 0.1");
		return Play.Find<GameOverGui>();
	}

	private static string Label(GameOverGui gui, string field)
	{
		return Play.Get<Text>(gui, field).text;
	}

	private static string Image(GameOverGui gui)
	{
		return Play.Get<Image>(gui, "gameOverImg").sprite.name;
	}

	[Fact]
	public void OnlyAGreaterScoreIsANewHiScoreAndEveryScoreAddsToTheTotal()
	{
		Play.Start("Menu");
		GameOverGui gui = Show(7, GameOverReason.COP);
		// 7 beats the stored hi score of 0, so the label gets a "!", the old hi score is shown,
		// the hi score image is used and the particles appear.
		Assert.Equal("7!", Label(gui, "scoreLabel"));
		Assert.Equal("OLD HI SCORE: 0", Label(gui, "hiScoreLabel"));
		Assert.Equal("gameover_hiscore", Image(gui));
		Assert.NotNull(GameObject.Find("HiScoreParticles(Clone)"));

		// An equal 7 is not greater, so there is no "!", the hi score now reads 7, the ending's
		// own image shows and no particles appear.
		gui = Show(7, GameOverReason.GIRL);
		Assert.Equal("7", Label(gui, "scoreLabel"));
		Assert.Equal("HI SCORE: 7", Label(gui, "hiScoreLabel"));
		Assert.Equal("gameover_woman", Image(gui));
		Assert.Null(GameObject.Find("HiScoreParticles(Clone)"));

		// Every score adds to the total: 7 + 7 + 5 = 19. The hi score board keeps the best, 7.
		Show(5, GameOverReason.NEST);
		Assert.Equal(19, PlayerPrefs.GetInt("totalScore"));
		Play.Do("tap OnShowLeaderboards");
		Assert.True(Play.Logged("leaderboard com.zenvalin.kaka.hiscore: local 7"));
		Assert.True(Play.Logged("leaderboard com.zenvalin.kaka.totalscore: local 19"));
	}

	[Fact]
	public void AnInterstitialShowsOnTheThirdGameOverThenEveryFifthUntilAdsAreRemoved()
	{
		Play.Start(null);
		for (int game = 1; game <= 9; game++)
		{
			Host.LoadScene("Game");
			Host.Frame();
			// The log is cleared before each Game Over, so the check below sees only this game's
			// ad.
			Play.log.Clear();
			Host.LoadScene("GameOver");
			Host.Frame();
			// Counting games from 1, ads show on game 3 and on 3 + 5 = 8. Game 9 shows none.
			Assert.Equal(game == 3 || game == 8, Play.Logged("ad: interstitial"));
			Assert.True(Play.Get<Text>(Play.Find<GameOverGui>(), "removeAdsTxt") != null);
		}

		// After ads are removed, none of the next five games shows one, and removeAdsTxt reads
		// null.
		AdsManager.Instance.RemoveAds();
		for (int game = 1; game <= 5; game++)
		{
			Host.LoadScene("Game");
			Host.Frame();
			Host.LoadScene("GameOver");
			Host.Frame();
			Assert.False(Play.Logged("ad: interstitial"));
		}
		Assert.True(Play.Get<Text>(Play.Find<GameOverGui>(), "removeAdsTxt") == null);
	}

	[Fact]
	public void SharingPostsTheScoreAndTheMusicSwitchHoldsForTheNextGame()
	{
		Play.Start(null);
		PlayerPrefs.SetInt("hiScore", 100);
		GameOverGui gui = Show(12, GameOverReason.PHONE);
		// Both share buttons log the URL they open, with the score and the phone ending in the
		// text.
		Play.Do("tap OnTwitterButton", "tap OnFacebookButton");
		Assert.True(Play.Logged("URL: http://twitter.com/intent/tweet?text=I+scored+12+before+a+phone+slammed+into+my+face!+Play+%23KakaAtaka%3A+game.example"));
		Assert.True(Play.Logged("URL: http://www.facebook.com/dialog/feed?app_id="));
		Assert.True(Play.Logged("&description=I+scored+12+before+a+phone+slammed+into+my+face!+Play+%23KakaAtaka%3A+http%3A%2F%2Fwww.game.example&picture=http://goo.gl/LcPkoH"));

		Assert.Equal("MUSIC ON", Label(gui, "musicLabel"));
		// The music switch flips the label and shows the off image. The last lines check that the
		// choice still holds in the next game.
		Play.Do("tap OnToggleMusic");
		Assert.Equal("MUSIC OFF", Label(gui, "musicLabel"));
		Assert.True(Play.Get<GameObject>(gui, "musicOffImg").activeSelf);

		Play.Do("tap OnRemoveAdsButton");
		// A removal that is not paid for fails and leaves the remove-ads text in place.
		Assert.True(Play.Logged("failed, not paid"));
		Assert.True(Play.Get<Text>(gui, "removeAdsTxt") != null);

		Play.Do("tap OnPlayButton", "wait 1");
		Assert.Equal("Game", Host.loadedLevel);
		Play.Do("touch", "release");
		Assert.False(GameObject.Find("Music").audio.isPlaying);
	}

	[Theory]
	[InlineData("OnMenuButton", "Menu")]
	[InlineData("OnTutorialButton", "Tutorial")]
	public void TheButtonsHideTheScreenAndOpenTheirScene(string button, string scene)
	{
		Play.Start(null);
		GameOverGui gui = Show(3, GameOverReason.COP);
		Play.Do("tap " + button);
		// Either button clears IsDisplayed and the remove-ads text at once; the new scene is
		// loaded only after the wait.
		Assert.False(Play.Get<GameObject>(gui, "gameOver").GetComponent<Animator>().GetBool("IsDisplayed"));
		Assert.True(Play.Get<Text>(gui, "removeAdsTxt") == null);
		Play.Do("wait 1");
		Assert.Equal(scene, Host.loadedLevel);
	}
}
