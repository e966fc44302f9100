/*
 * Drives the in-game HUD: a score label with an animated shadow copy, a background overlay and a
 * pause panel. Init must run before OnPausedTouch, because it looks up the GameManager that
 * handler reads. Init also hides the overlay and score. ShowPaused and ShowGamePlay swap between
 * the two states.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameGui : MonoBehaviour
{
	//	Properties
	[SerializeField]
	private Text scoreLbl;

	[SerializeField]
	private Text scoreShadow;

	[SerializeField]
	private GameObject bg;

	[SerializeField]
	private GameObject paused;


	//	Attributes
	private Animator scoreAnim;

	private GameManager mGameMgr;

	private string scoreText;


	//	Methods
	private void Awake()
	{
		// The shadow label must carry an Animator, since UpdateScore fires its AddScore trigger on
		// every score change.
		this.scoreAnim = this.scoreShadow.GetComponent<Animator>();
	}

	private void ShowBg(bool onoff = true)
	{
		this.bg.SetActive(onoff);
	}

	private void ShowScore(bool onoff = true)
	{
		this.scoreShadow.gameObject.SetActive(onoff);
	}

	public void Init()
	{
		this.mGameMgr = FindObjectOfType<GameManager>();

		this.ShowBg(false);
		this.ShowScore(false);
	}

	public void ShowPaused()
	{
		// Once the panel is active, repeated pause calls return without touching the overlay or
		// score again.
		if (!this.paused.activeSelf)
		{
			this.ShowBg();
			this.ShowScore(false);
			this.paused.SetActive(true);
		}
	}

	public void ShowGamePlay()
	{
		this.ShowBg(false);
		this.paused.SetActive(false);
		this.ShowScore();
	}

	public void UpdateScore(int score)
	{
		this.scoreText = score.ToString();
		this.scoreLbl.text = this.scoreText;
		this.scoreShadow.text = this.scoreText;
		this.scoreAnim.SetTrigger("AddScore");
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void OnPausedTouch()
	{
		// Resumes only when the manager reports it is not playing, so taps during play do nothing.
		if (!this.mGameMgr.isPlaying)
	  	{
			this.mGameMgr.ResumeGame();
		}
	}
}
