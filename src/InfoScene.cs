/*
 * Runs a small dialog screen: a message and up to three buttons whose text, colours and actions
 * come from six SceneData pages built in Start. LoadScene copies a page's handlers into the active
 * array, and the UI calls OnButton with a slot index, so moving between pages happens when a
 * handler calls LoadScene again. Store results come back through OnAdPurchase, which shows a
 * thank-you or failure page. InitSceneData needs the store and ads singletons first, because it
 * reads the ad state and the item price.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one page: a message plus three parallel arrays indexed by button slot 0 to 2. Every slot
/// starts non-red, and a null handler later hides that slot's button.
/// </summary>
public class SceneData
{
	public string descriptionText;
	public string[] buttonTexts;
	public bool[] isRed;
	public InfoScene.ButtonHandler[] handlers;

	public SceneData(string txt, string b1, string b2, string b3,
		InfoScene.ButtonHandler h1, InfoScene.ButtonHandler h2, InfoScene.ButtonHandler h3)
	{
		this.descriptionText = txt;
		this.buttonTexts = new string[3];
		this.buttonTexts[0] = b1;
		this.buttonTexts[1] = b2;
		this.buttonTexts[2] = b3;

		this.handlers = new InfoScene.ButtonHandler[3];
		this.handlers[0] = h1;
		this.handlers[1] = h2;
		this.handlers[2] = h3;

		this.isRed = new bool[3];
		this.isRed[0] = false;
		this.isRed[1] = false;
		this.isRed[2] = false;
	}
}


public class InfoScene : MonoBehaviour
{
	public Text message;

	SceneData[] sceneData;
	StoreManager store;
	AdsManager ads;
	SceneManager sceneMgr;
	SceneData currData;

	public Animator headAnim;
	public Animator handsAnim;
	public Animator bubbleAnim;

	public Text[] buttonTexts = new Text[3];
	public GameObject[] buttons = new GameObject[3];
	public delegate void ButtonHandler();
	ButtonHandler[] handlers = new ButtonHandler[3];

	// Use this for initialization
	void Start () {
		
		this.store = StoreManager.Instance;
		this.store.SetPurchaseCallback(OnAdPurchase);

		this.ads = AdsManager.Instance;
		this.sceneMgr = SceneManager.Instance;
		InitSceneData();

		this.LoadScene(0);	// 0 = main
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void LoadScene(int ind)
	{
		
		this.currData = this.sceneData[ind];

		this.message.text = this.currData.descriptionText;
		
		// Fixed at three slots, so buttons and buttonTexts must each hold at least three entries.
		// A red slot gets a red button with white text, and any other slot gets a white button
		// with black text.
		for (int i = 0; i < 3; i++)
		{
			this.handlers[i] = currData.handlers[i];
			this.buttons[i].SetActive(this.handlers[i] != null);
			this.buttonTexts[i].text = currData.buttonTexts[i];
			this.buttons[i].GetComponent<Image>().color = currData.isRed[i] ? Color.red : Color.white;
			this.buttonTexts[i].color = currData.isRed[i] ? Color.white : Color.black;
		}
	}

	private void InitSceneData()
	{
		// Page indices used by the handlers below: 0 main, 1 remove ads, 2 rate, 3 contact, 4
		// purchase thanks, 5 purchase failure.
		this.sceneData = new SceneData[6];

		this.sceneData[0] = new SceneData(
			"Hi there!\nI’m Sam and I made this tiny game.\nI hope you’re having fun, right?\n\nIf so, here’s a few things you can do to support my work and help me make this game better:",
			"Remove Ads",
			"Rate The Game",
			"Contact Me",
			OpenPurchase,
			OpenRate,
			OpenContact);

		if (!this.ads.shouldShowAds)
		{
			this.sceneData[0].handlers[0] = null;
		}

		this.sceneData[0].handlers[0] = null;

		this.sceneData[1] = new SceneData(
			"I know, these ads are annoying, but they help me pay the bills.\nIf you’d like to support my work with only %, I’ll be glad to remove these ads for you.\nNo ads - FOREVER!",
			"Ok, Remove Ads!",
			"Restore Purchase",
			"[X] Not Now",
			PurchaseNow,
			RestorePurchase,
			OpenMain);

		// load the ad price from store
		string ad_price = this.store.GetItemPrice();
		this.sceneData[1].descriptionText = this.sceneData[1].descriptionText.Replace("%", ad_price);
		// Slot 2 is this page's dismiss button and is drawn red. Pages 2 and 3 do the same.
		this.sceneData[1].isRed[2] = true;

		// Slot 0 has no handler, so its button is hidden and its single-space text never shows.
		this.sceneData[2] = new SceneData(

			"Great idea!\nGiving a 5-star review on AppStore means more people will\nget to play the game, which helps keeping the game alive\nand updated!",
			" ",
			"Rate Now!",
			"[X] Not Now",
			null,
			GoToRate,
			OpenMain);	
		this.sceneData[2].isRed[2] = true;

		// HACKHACK for Android
		this.sceneData[2].descriptionText = this.sceneData[2].descriptionText.Replace("AppStore", "Google Play");

		this.sceneData[3] = new SceneData(
			"Yup, let’s keep in touch!\nIf you have ideas or suggestions,\nshoot me an email (I’m also open\nto freelance design/development).\nOr you can simply follow me on\nTwitter here.",
			"E-mail me!",
			"My Twitter",
			"[X] Not Now",
			SendMail,
			OpenTwitter,
			OpenMain);
		this.sceneData[3].isRed[2] = true;

		// Only slot 0 has a handler, so pages 4 and 5 each show one button that returns to the
		// main page.
		this.sceneData[4] = new SceneData(
			"Thanks for your support, really appreciated! You will never see ads in this game.\nScouts honor.",
			"Cool",
			" ",
			" ",
			OpenMain,
			null,
			null);


		this.sceneData[5] = new SceneData(
			"Sorry, there has been a problem with your purchase, you were not charged anything.\nLog into AppStore and maybe try again later.",
			"Ok",
			" ",
			" ",
			OpenMain,
			null,
			null);
	}

	public void OnButton(int ind)
	{
		// A slot with no handler is ignored, but an index outside 0 to 2 throws.
		if (handlers[ind] != null)
		{
			handlers[ind]();
		}
	}

	public void GoBack()
	{
		this.sceneMgr.OpenScene("Menu");
	}

	private void OpenMain()
	{
		AnimateBubble();
		this.LoadScene(0);
	}

	private void OpenPurchase()
	{
		AnimateBubble();
		GoToCoolAnimation();
		this.LoadScene(1);
	}

	private void OpenContact()
	{
		AnimateBubble();
		GoToCoolAnimation();
		this.LoadScene(3);
	}

	private void OpenRate()
	{
		AnimateBubble();
		GoToCoolAnimation();
		this.LoadScene(2);
	}

	private void SendMail()
	{
		Application.OpenURL("mailto:contact@gamestudio.example?subject=A%20Question%20About%20Kaka%20Ataka");
		OpenMain();
	}

	private void OpenTwitter()
	{
		Application.OpenURL("https://twitter.com/example_dev");
		OpenMain();
	}

	/// <summary>
	/// Leaves the page unchanged. The result arrives later through OnAdPurchase.
	/// </summary>
	private void PurchaseNow()
	{
		// trigger the purchase
		this.store.PurchaseAdRemoval();
	}

	private void RestorePurchase()
	{
		this.store.RestorePurchase();
	}

	private void GoToRate()
	{
		// Any platform not listed here opens nothing.
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
				//	itunes://itunes.apple.com/app -- 	> ITUNES
				Application.OpenURL("itms://itunes.apple.com/app/idAPP_STORE_ID");
				break;

			case RuntimePlatform.OSXEditor:
				//	http://itunes.apple.com/app-> SAFARI
				Application.OpenURL("https://itunes.apple.com/app/idAPP_STORE_ID");
				break;

			case RuntimePlatform.Android:
				//	https://play.google.com/store/apps/details?id=
				//	market://details?id=
				Application.OpenURL("market://details?id=com.zenvalin.kakad");
				break;

			default:
				break;
		}
	}

	// animation
	private void GoToCoolAnimation()
	{
		this.headAnim.SetTrigger("Cool");
		this.handsAnim.SetTrigger("Cool");
	}

	private void AnimateBubble()
	{
		this.bubbleAnim.SetTrigger("Bounce");
	}

	public void OnAdPurchase(bool success)
	{
		AnimateBubble();

		if (success)
		{
			GoToCoolAnimation();

			// remove the purchase button
			this.sceneData[0].handlers[0] = null;

			// OpenMain reloads page 0 from sceneData, so the nulled remove-ads slot stays hidden
			// after this page.
			this.LoadScene(4);
		}
		else
		{
			this.LoadScene(5);
		}
	}
}
