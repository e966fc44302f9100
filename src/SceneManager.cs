using UnityEngine;
using System;

/// <summary>
/// Lazily created plain class, so globalData outlives scene loads without any scene object.
/// </summary>
public class SceneManager  {

    private string resourcePath = "__Prefabs/Camera Effect";

    // transit FX object
    private GameObject fx;
    private FxCircle fxScript;

    // global data
    public GlobalGameData globalData;

    private string nextSceneName;

    private bool isTransitionActive;
    
	protected SceneManager () {
        Debug.Log("-------- SCENE MANAGER INIT --------");

        globalData = new GlobalGameData();
        globalData.score = 25;
        globalData.gameOverReason = GameOverReason.PHONE;
    }

    private static SceneManager _instance = null;
	
    public static SceneManager Instance {

        get {
			
            if( _instance == null ) {
                _instance = new SceneManager();
            }

            return _instance;
        }
    }

    private void InitFx() {

        // add transition effect prefab
        fx = UnityEngine.Object.Instantiate(Resources.Load(resourcePath, typeof(GameObject))) as GameObject;
        // The scene switches partway through the effect, so the effect has to survive LoadLevel.
        UnityEngine.Object.DontDestroyOnLoad(fx);

        // ref to the script
        fxScript = fx.GetComponent<FxCircle>();

        // add a call back to tell us when to switch levels
        fxScript.Init(OnTransitionMid, OnTransitionFinish);

    }

	/// <summary>
	/// Calls made while a transition runs are dropped, not queued.
	/// </summary>
	public void OpenScene( string sceneName, float _x = 0, float _y = 0 ) {


        // don't accept calls untill the previous transislt is complete
        if (isTransitionActive) {

            return;
        }

        // if previous instience doesn't exist
        if ( !fx ) {
            InitFx();

        }
        
        // init the fx and stuff
        fxScript.SetLoc( _x, _y );

        // give it the next scene callback
        nextSceneName = sceneName;
        

        // start the fx
        fx.SetActive(true);
        fxScript.StartFx();

        // Cleared only in OnTransitionFinish; until the effect calls it, every OpenScene is
        // ignored.
        isTransitionActive = true;


    }

    public TransitionFX GetEffect() {

        return fxScript;
    }

    /// <summary>
    /// Called by the effect halfway through, so the load happens while the transition is still
    /// running.
    /// </summary>
    private void OnTransitionMid() {

        Application.LoadLevel(nextSceneName);
    }

    private void OnTransitionFinish() {

        fx.SetActive(false);
        isTransitionActive = false;

    }

}
