/*
 * Singleton that turns the game-over data held in SceneManager's GlobalGameData into Twitter and
 * Facebook share links, and keeps scores in step with the platform Social leaderboards. The
 * constructor starts sign-in, then fetches the other two managers. After a successful sign-in, the
 * hi-score leaderboard is loaded for the local user only and compared with PlayerPrefs "hiScore".
 * A higher server value overwrites the local one, and a higher local value is reported. The
 * total-score leaderboard is then handled the same way against "totalScore".
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


public class SocialManager {



    private const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
    private const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";
    private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
    private const string TWEET_LANGUAGE = "en";



    // game center
    private SceneManager sceneMgr;
    private AdsManager ads;
    private LeaderboardCallback gcCallback;
    public bool isGameCenterActive;

    // leaderboard ids
    private ILeaderboard leaderboardHiScore;
    private ILeaderboard leaderboardTotalScore;

    private string[] filter_users;

    // twitter & FB
    private string[] titles = new string[] { "Kaka Ataka!", "Kaka Ataka!", "Kaka Ataka!", "Kaka Ataka!", "Kaka Ataka!" };
    /// <summary>
    /// The titles, descriptions, imageURLs and imageFilename arrays run in parallel. All four are
    /// indexed by the GameOverReason cast to int, and any "%" in a description is replaced by the
    /// score.
    /// </summary>
    private string[] descriptions = new string[] { "I fought the law and the law won! Play #KakaAtaka: ",
        "I scored % before a phone slammed into my face! Play #KakaAtaka:",
        "Failed to protect my nest, but not ashamed to say I tried! Play #KakaAtaka:",
        "Failed to protect my nest, but not ashamed to say I tried! Play #KakaAtaka:",
        "Just made a hi-score of %! Can you beat me at #KakaAtaka?"
    };

    private string[] imageURLs = new string[] {
        "http://goo.gl/Q6NeFs",
        "http://goo.gl/LcPkoH",
        "http://goo.gl/w4hE5b",
        "http://goo.gl/yvxe4v",
        "http://goo.gl/4IXGmh"
    };

    /// <summary>
    /// Path prefix that Resources.Load resolves under a Resources folder.
    /// </summary>
    private string GameOverImageFolder = "__Textures/gameover_";
    private string[] imageFilename = new string[] { "cop@web", "bullet@web", "man@web", "woman@web", "hiscore@web" };

    private string caption = "Play now at www.game.example";
    private string gameURL = "http://www.game.example";
    private string shortGameURL = "game.example";

    private string facebookRedirectURL = "http://facebook.com";
    /////////////////////////////////////////////////////////

    private string LEADERBOARD_HI_SCORE_ID = "com.zenvalin.kaka.hiscore";
    private string LEADERBOARD_TOTAL_SCORE_ID = "com.zenvalin.kaka.totalscore";

    /// <summary>
    /// Authenticate only starts sign-in. Its callbacks touch leaderboards and PlayerPrefs, not
    /// sceneMgr or ads.
    /// </summary>
    protected SocialManager() {

        InitGameCenter();

        sceneMgr = SceneManager.Instance;
        ads = AdsManager.Instance;

    }

    private static SocialManager _instance = null;

    public static SocialManager Instance {

        get {

            if ( _instance == null ) {
                _instance = new SocialManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// For example, index 4 loads "__Textures/gameover_hiscore@web".
    /// </summary>
    private Texture2D GetGameOverTexture(int messageIndex) {

        
        return Resources.Load<Texture2D>(GameOverImageFolder + imageFilename[messageIndex]);
        
    }

    public void PostGameOverToTwitter() {

        int index = (int)sceneMgr.globalData.gameOverReason;
        int score = sceneMgr.globalData.score;

        // Any reason whose int value is 5 or more returns without opening anything.
        if (index >= titles.Length) {
            // invalid reason for some reason, so ignore to be safe
            return;
        }

        string descr = descriptions[index].Replace("%", score.ToString() ) + " " + shortGameURL;

        // Only the tweet text is escaped for the query string.
        Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(descr));

    }

    public void PostGameOverToFacebook() {

        int index = (int)sceneMgr.globalData.gameOverReason;
        int score = sceneMgr.globalData.score;

        if ( index >= titles.Length) {

            // invalid reason for some reason, so ignore to be safe
            return;
        }
        
        // Unlike the tweet, this appends the full gameURL.
        string descr = descriptions[index].Replace("%", score.ToString() ) + " " + gameURL;

        // The title, caption and description are escaped; the link, picture and redirect values go
        // in as they are.
        Application.OpenURL("http://www.facebook.com/dialog/feed?app_id=" + FACEBOOK_APP_ID +
                			"&link=" + gameURL + 
                			"&name=" + WWW.EscapeURL(titles[index]) +
                			"&caption=" + WWW.EscapeURL(caption) +
                			"&description=" + WWW.EscapeURL(descr) +
                			"&picture=" + imageURLs[index] +
                			"&redirect_uri=" + facebookRedirectURL);

    }

    ////////////////////////////////////////////////////
    /// GAME CENTER
    ////////////////////////////////////////////////////

    public void InitGameCenter() {
        // Skipped once signed in, so calling it again does not start a second sign-in.
        if ( !isGameCenterActive ) {
            Social.localUser.Authenticate(ProcessAuthentication);        
        }
        
    }

    /// <summary>
    /// The flag follows the result, so after a failed sign-in submits and ShowLeaderboards are skipped.
    /// </summary>
    private void ProcessAuthentication (bool success) {

        isGameCenterActive = success;

        if (success) {

            // Filtering to the local user's id is what lets localUserScore be read after loading.
            filter_users = new string[1];
            filter_users[0] = Social.localUser.id;

            // check hiscors on server
            leaderboardHiScore = Social.CreateLeaderboard();
            
            leaderboardHiScore.id = LEADERBOARD_HI_SCORE_ID;
            leaderboardHiScore.SetUserFilter (filter_users);

            leaderboardHiScore.LoadScores(OnHiScoresLoaded);

        }
    }

    /// <summary>
    /// Reached only after a successful sign-in, so SubmitHiScore here passes its isGameCenterActive
    /// check. Equal scores leave both sides unchanged.
    /// </summary>
    private void OnHiScoresLoaded (bool success) {

        if ( success ) {

            // the server hi-score
            int serverHiScore = (int)leaderboardHiScore.localUserScore.value;

            // the local hi-score
            int gameHiScore = PlayerPrefs.GetInt("hiScore");

            // report new hi-scores
            if (serverHiScore > gameHiScore) {

                // local data is outdated
                PlayerPrefs.SetInt("hiScore", serverHiScore);
                PlayerPrefs.Save();

            } else if (serverHiScore < gameHiScore) {

                SubmitHiScore(gameHiScore);

            }

        } else {

        }

        // Runs whether or not the hi-score load succeeded, chaining the total-score sync after it.
        leaderboardTotalScore = Social.CreateLeaderboard();
        leaderboardTotalScore.id = LEADERBOARD_TOTAL_SCORE_ID;
        leaderboardTotalScore.SetUserFilter(filter_users);

        leaderboardTotalScore.LoadScores(OnTotalScoresLoaded);

    }

    private void OnTotalScoresLoaded(bool success) {

        if (success) {

            // the server total score
            int serverTotalScore = (int)leaderboardTotalScore.localUserScore.value;

            // the local total score
            int gameTotalScore = PlayerPrefs.GetInt("totalScore", 0 );

            // report new total scores
            if (serverTotalScore > gameTotalScore) {

                // local data is outdated
                PlayerPrefs.SetInt("totalScore", serverTotalScore);
                PlayerPrefs.Save();

            } else if (serverTotalScore < gameTotalScore) {

                SubmitTotalScore(gameTotalScore);

            }

        } else {

        }

    }


    private void ProcessHiScoreSubmission (bool success) {

    }

    private void ProcessTotalScoreSubmission(bool success) {

    }

    /// <summary>
    /// The banner is hidden before the leaderboard UI opens.
    /// </summary>
    public void ShowLeaderboards() {

        if ( isGameCenterActive) {
            
            // hide ad
            ads.HideBanner();

            Social.ShowLeaderboardUI();

        } else {

        }
        
    }

    /// <summary>
    /// Does nothing until sign-in has succeeded. The report result goes to a callback that ignores
    /// it.
    /// </summary>
    public void SubmitTotalScore(int score) {

        if ( !isGameCenterActive ) {
            return;
        }

        Social.ReportScore( score, LEADERBOARD_TOTAL_SCORE_ID, ProcessTotalScoreSubmission);

    }

    public void SubmitHiScore (int score) {

        if (!isGameCenterActive) {
            return;
        }

        Social.ReportScore(score, LEADERBOARD_HI_SCORE_ID, ProcessHiScoreSubmission );

    }


    /// <summary>
    /// Matches the bool-success signature that Authenticate, LoadScores and ReportScore call back
    /// with.
    /// </summary>
    public delegate void LeaderboardCallback(bool success);

}
