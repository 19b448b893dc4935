/*
 * Runs every menu screen and the in-game HUD as one scene-wide MonoBehaviour that other scripts
 * reach through the static instance. It switches panels on and off, fills labels from GameData,
 * ShopCharacter, Missions and GameAttribute, and shows store prices read through the bridge's
 * static members. Start launches two coroutines: one waits for PatternSystem to finish loading and
 * then shows the main menu, the other fetches two cross-promotion icons with a Parse query or
 * reloads them from a disk cache. Play runs the intro camera and player animation and then hands
 * control to GameController. While a run is playing, Update refreshes score labels, power-up timer
 * bars, the multiplier text, the mission hub, single-use item buttons, the resume countdown and
 * the floating score text every frame; the box-opening screen is polled every frame whatever the
 * play state.
 */
using System;
using System.IO;
using System.Runtime;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Parse;


public class GUIControllerGP : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; WaitLoading and other scripts go through this reference, so only one
	/// instance should exist in a scene.
	/// </summary>
	public static GUIControllerGP instance;
	
	/// <summary>
	/// This instance is used only for the logScreenGoogleAnalytics calls; store checks, price
	/// lookups and loadStore go through the type's static members.
	/// </summary>
	public AlleTro.Bridge bridge;
	/// <summary>
	/// Placeholder text for purchase buttons. Localized store prices replace it on mobile when the
	/// store is loaded; textPurchased, shown in grey, marks a one-off purchase that GameData
	/// reports as already owned.
	/// </summary>
	public const string textBuy = "BUY";
	public const string textPurchased = "DONE!";
	/// <summary>
	/// Name of the Parse class queried in DownloadCrossPromotion.
	/// </summary>
	public const string crossParse = "CrossAndroid";

	public GameObject cameraScore;
	public GameObject cameraItemBox;
	public GameObject box;
	public GameObject boxParticles;
	public GameObject boxItemBack;
	public GameObject boxImpulse;
	public GameObject boxShield;
	public GameObject boxFullMultiply;
	public GameObject boxCoin;
	public GameObject boxBill;
	/// <summary>
	/// Time.time of the tap that opens the box. The waits below are measured from it: items are
	/// given after 1 s, the opening sound plays after 0.5 s and the reward sound after 1.85 s.
	/// </summary>
	private float boxOpenTime;
	private float boxOpenWaitItem = 1f;
	private float boxOpenWaitSound = 0.5f;
	private float boxOpenWaitSoundItem = 1.85f;
	/// <summary>
	/// Once-per-opening guards for the box screen; OpenBoxScreen resets all five so each step runs
	/// exactly once for each box.
	/// </summary>
	private bool boxOpenSoundDone = false;
	private bool boxOpenSoundItemDone = false;
	private bool boxOpened = false;
	private bool boxEnded = false;
	private bool boxItemsGiven = false;
	public UISlider loadingBar;
	public GameObject soundBttMM;
	public UILabel[] totalCoins;
	public UILabel[] totalBills;

	public UILabel titleIni;
	public UILabel titleShop;

	public GameObject nitroIni;
	public GameObject nitroShop;
	public GameObject magnetIni;
	public GameObject magnetShop;
	public GameObject multScoreIni;
	public GameObject multScoreShop;
	public GameObject impulseShop;
	public GameObject boxShop;
	public GameObject shieldShop;
	public GameObject fullMultiplyShop;

	public UILabel impulsePrice;
	public UILabel impulseAmount;
	public UISprite impulseCoinPrice;
	public UISprite impulseBillPrice;
	public UILabel shieldPrice;
	public UILabel shieldAmount;
	public UISprite shieldCoinPrice;
	public UISprite shieldBillPrice;
	public UILabel fullMultiplyPrice;
	public UILabel fullMultiplyAmount;
	public UISprite fullMultiplyCoinPrice;
	public UISprite fullMultiplyBillPrice;
	public UIButton showUpgradeItemsBtt;
	public UIButton showSingleItemsBtt;
	public UISprite showUpgradeItemsIcon;
	public UISprite showSingleItemsIcon;
	public UILabel showUpgradeItemsText;
	public UILabel showSingleItemsText;
	
	public UILabel nitroPrice;
	/// <summary>
	/// Start captures the anchor x offset and colour of each upgrade price label. SetNitroCost and
	/// its siblings restore them after a maxed-out upgrade has centred the label at x = 0 and
	/// greyed it.
	/// </summary>
	private float nitroPriceX;
	private Color nitroPriceColor;
	public UISprite nitroCoinPrice;
	public UISprite nitroBillPrice;
	
	public UILabel magnetPrice;
	private float magnetPriceX;
	private Color magnetPriceColor;
	public UISprite magnetCoinPrice;
	public UISprite magnetBillPrice;
	
	public UILabel multScorePrice;
	private float multScorePriceX;
	private Color multScorePriceColor;
	public UISprite multScoreCoinPrice;
	public UISprite multScoreBillPrice;

	public UILabel boxPrice;
	public UISprite boxCoinPrice;
	public UISprite boxBillPrice;
	
	public UIButton freeCoinsBtt;
	public UILabel freeCoins;

	public GameObject highScoreIniGO;
	public UILabel highScoreIni;
	
	public UISprite buyCar;
	public UILabel carPrice;
	public UILabel carRealPrice;
	public UISprite carCoinPrice;
	public UISprite carBillPrice;

	public GameObject panelLoad;
	public GameObject panelInicio;
	public GameObject panelTienda;
	public GameObject panelPlay;
	public GameObject panelSaveMe;
	public GameObject soundBttGP;
	public GameObject panelPause;
	public GameObject panelScore;
	public GameObject panelCoinsAndBills;
	public GameObject panelOptions;
	public GameObject panelMissions;
	public GameObject panelDailyReward;
	public GameObject panelBox;
	public UIButton pauseBtt;
	public UILabel textBoxItem;
	public UILabel textBoxTap;
	
	public UILabel x2score;
	public UILabel score;
	public UILabel coins;
	public UILabel bills;

	public UISlider itemBar1;
	public UISprite itemForeground1;
	public UISprite itemBackground1;
	public UISprite itemIcon1;
	public UILabel itemNumber1;
	public UISlider itemBar2;
	public UISprite itemForeground2;
	public UISprite itemBackground2;
	public UISprite itemIcon2;
	public UILabel itemNumber2;
	public UISlider itemBar3;
	public UISprite itemForeground3;
	public UISprite itemBackground3;
	public UISprite itemIcon3;
	public UILabel itemNumber3;
	public string nitroIconName;
	public string magnetIconName;
	public string multScoreIconName;
	public string impulseIconName;
	public string shieldIconName;
	public Color32 nitroColorFore;
	public Color32 nitroColorBack;
	public Color32 magnetColorFore;
	public Color32 magnetColorBack;
	public Color32 multScoreColorFore;
	public Color32 multScoreColorBack;
	public Color32 impulseColorFore;
	public Color32 impulseColorBack;
	public Color32 shieldColorFore;
	public Color32 shieldColorBack;

	/// <summary>
	/// Normal colour of the score-screen high score label, captured in Start; End switches between
	/// it and newHighScoreColor.
	/// </summary>
	private Color32 defHighScoreColor;
	public Color32 newHighScoreColor;
	/// <summary>
	/// raceTime when the single-use buttons were last shown. UpdateSingleUseItems hides them once
	/// raceTime passes this stamp plus singleUseItemsShowDuration (5 s by default).
	/// </summary>
	private float singleUseItemsShowTime;
	public float singleUseItemsShowDuration = 5f;
	public UIButton singleUseItem1;
	public UILabel singleUseItemNumber1;
	public UIButton singleUseItem2;
	public UILabel singleUseItemNumber2;
	public UIButton singleUseItem3;
	public UILabel singleUseItemNumber3;
	/// <summary>
	/// True while the single-use item buttons are on screen waiting to be tapped or to time out.
	/// </summary>
	private bool showingSingleUseItems;
	
	public UILabel finalScore;
	public UILabel highScore;
	public UILabel finalCoins;
	public UILabel finalBills;

	public UIButton coinsx2BttShop;
	public UIButton coinsx2BttBuyCoins;
	public UILabel coinsx2Shop;
	public UILabel coinsx2BuyCoins;
	public UIButton noAdsBttShop;
	public UIButton noAdsBttBuyCoins;
	public UILabel noAdsShop;
	public UILabel noAdsBuyCoins;
	public UILabel[] buyCoinsPrice;
	public UILabel[] buyCoinsAmount;
	public UILabel[] buyBillsPrice;
	public UILabel[] buyBillsAmount;
	public GameObject[] buyCoinsButtons;
	public GameObject[] buyBillsButtons;

	public UIButton changeLanguage;
	public UILabel language;

	public GameObject missionLanguage;
	public UIButton[] buyMissionButtons;
	public UISprite[] buyMissionIconsMM;
	public UILabel[] buyMissionPrices;
	public UILabel[] buyMissionLabelsMM;
	public UISlider progressBarMissionsMM;
	public UILabel progressLbMissionsMM;
	public UISprite[] greenArrowMissionsMM;
	public UISprite[] blueArrowMissionsMM;
	public UILabel[] numberArrowMissionsMM;
	public UISprite[] symbolArrowMissionsMM;
	public UILabel rewardMissionsMM;
	public UISprite backMissionMM;
	public UILabel[] missionLabelsGP;
	public UISlider progressBarMissionsGP;
	public UILabel progressLbMissionsGP;
	public UISprite[] greenArrowMissionsGP;
	public UISprite[] blueArrowMissionsGP;
	public UILabel[] numberArrowMissionsGP;
	public UISprite[] symbolArrowMissionsGP;
	public UILabel rewardMissionsGP;
	public UISprite backMissionGP;
	public UISprite missionRewardHub;
	/// <summary>
	/// The mission reward hub slides its anchor x between the min and max values, 0.015 per frame.
	/// From 1 it reaches 0 in about 67 frames, then slides back and is hidden at 1.
	/// </summary>
	private float rewardHubTime;
	private float rewardHubMinAnchor = 0f;
	private float rewardHubMaxAnchor = 1f;
	private float rewardHubDeltaAnchor = 0.015f;

	public UISprite[] dailyRewardActiveIcon;
	public UISprite[] dailyRewardInactiveIcon;
	public UILabel[] dailyRewardAmount;

	public UILabel scoreAdd;

	public List<GameObject> backgrounds = new List<GameObject>();
	public List<GameObject> fogsU = new List<GameObject>();
	public List<GameObject> fogsD = new List<GameObject>();

	/// <summary>
	/// Camera target for the last intro phase in Play. The position gets a z shift that depends on
	/// the selected player; the rotation is given as Euler angles.
	/// </summary>
	private Vector3 posCamAnimMid = new Vector3(0f,5f,-2f);
	private Vector3 rotCamAnimMid = new Vector3(30,360,0);
	/// <summary>
	/// Lerp speed factor for the final camera move. Play resets it to 0.1 and lowers it every frame
	/// until it drops to 0.001 or below.
	/// </summary>
	private float speedCamAnimMid;
	
	/// <summary>
	/// State for each timed power-up. The Enable flag is true while the item owns a HUD bar, the
	/// Time field keeps the duration read at activation to normalise the bar, and the widget
	/// references point to whichever of the three item slots the item currently uses. RellocateBar
	/// repoints them when bars shift.
	/// </summary>
	private bool nitroEnable;
	private float nitroTime;
	private bool magnetEnable;
	private float magnetTime;
	private bool multScoreEnable;
	private float multScoreTime;
	private bool impulseEnable;
	private float impulseTime;
	private bool shieldEnable;
	private float shieldTime;
	private UISlider nitroBar;
	private UISlider magnetBar;
	private UISlider multScoreBar;
	private UISlider impulseBar;
	private UISlider shieldBar;
	private UISprite nitroForeground;
	private UISprite magnetForeground;
	private UISprite multScoreForeground;
	private UISprite impulseForeground;
	private UISprite shieldForeground;
	private UISprite nitroBackground;
	private UISprite magnetBackground;
	private UISprite multScoreBackground;
	private UISprite impulseBackground;
	private UISprite shieldBackground;
	private UISprite nitroIcon;
	private UISprite magnetIcon;
	private UISprite multScoreIcon;
	private UISprite impulseIcon;
	private UISprite shieldIcon;
	private UILabel nitroNumber;
	private UILabel magnetNumber;
	private UILabel multScoreNumber;
	private UILabel impulseNumber;
	private UILabel shieldNumber;
	
	/// <summary>
	/// Resume countdown state: Resume stamps resumeTime and count, and WaitForResume unpauses after
	/// count + 0.7 seconds.
	/// </summary>
	private string resumeText;
	private float resumeTime;
	private bool resuming;
	private int countDown;
	
	/// <summary>
	/// Floating score text state. The next text is queued while one is showing, scoreAddTime and
	/// scCountDown set the lifetime, the initial Y and alphas are restored for each new popup, and
	/// incAlpha is the fade step per frame.
	/// </summary>
	private string scoreAddNextText = string.Empty;
	private float scoreAddTime;
	private float scoreAddIniY;
	private float scoreAddAlphaTop;
	private float scoreAddAlphaBottom;
	private float scCountDown;
	private float incAlpha;
	private float x2ColorTime;
	private bool scoreAdding;
	
	public UISprite saveMeCountDown;
	public UILabel saveMeCountDownText;
	public UILabel saveMeTotalBills;
	public UILabel saveMeCostBills;
	public UILabel saveMeHighscore;
	public UIButton saveMeVideo;

	public GameObject countDownAnim;
	public GameObject goAnim;

	public GameObject[] badgeSprite;
	public GameObject[] badgeLabel;

	public UISprite crossPromotion;
	public UITexture iconCrossPromotionUp;
	public UITexture iconCrossPromotionDown;
	/// <summary>
	/// Filled in parallel from the Parse query results, one entry for each row whose icon
	/// downloads.
	/// </summary>
	private List<Texture2D> iconsCrossPromotion = new List<Texture2D>();
	private List<string> urlsCrossPromotion = new List<string>();
	private List<string> namesCrossPromotion = new List<string>();

	public GameObject restoreButton;
	public GameObject rateUsButton;
	public GameObject leaderboardButton;
	public GameObject soundButton;

	public GameObject bgPanelMissions;
	public GameObject bgPanelRewards;
	public GameObject bgPanelPause;
	public GameObject coinBarDailyRewards;

	/// <summary>
	/// Panel hidden by OpenCoinsAndBills and shown again by CloseCoinsAndBills.
	/// </summary>
	private GameObject previousPanel;

	/// <summary>
	/// Selected player's object. It is set in Play or resolved on first need by the audio helpers,
	/// which take its Controller component.
	/// </summary>
	private GameObject currentPlayer;

	void Awake ()
	{
		// Set in Awake so the reference exists before any Start method in the scene reads it.
		instance = this;
		
		// Always applies the Android layout here; EnableiOSGUI is not called from this class.
		EnableAndroidGUI();
		
		missionLanguage.SetActive(false);
		
		// Every panel is switched on at load. WaitLoading later calls HideGui and ShowGuiMM, and
		// StartPlaying hides the menu panels when a run begins.
		panelLoad.SetActive(true);
		panelInicio.SetActive(true);
		highScoreIniGO.SetActive(true);
		panelTienda.SetActive(true);
		panelOptions.SetActive(true);
		panelMissions.SetActive(true);
		panelDailyReward.SetActive(true);
		panelCoinsAndBills.SetActive(true);
		panelSaveMe.SetActive(true);
		panelPause.SetActive(true);
		panelScore.SetActive(true);
		panelPlay.SetActive(true);
		panelBox.SetActive(true);

		// Keeps the countdown and "go" animations off so IsCountDownEnabled starts out false.
		countDownAnim.SetActive(false);
		goAnim.SetActive(false);
	}
		
	void Start ()
	{
		// Both extra cameras start off. cameraItemBox is the flag that gates every box-screen
		// check in UpdateBoxScreen, and cameraScore is toggled around the coins panel.
		cameraScore.SetActive(false);
		cameraItemBox.SetActive(false);

		// The top-bar totals start from the stored balances.
		SetTotalCoins(GameData.LoadCoin());
		SetTotalBills(GameData.LoadBill());

		defHighScoreColor = highScore.color;

		//Free Coins Bonus
		freeCoins.text = "" + ShopCharacter.instance.freeCoins;
		//Buy Coins bonuses
		for(int i = 0; i < buyCoinsAmount.Length; i++)
		{
			// Copies bonus amounts from ShopCharacter index by index, so ShopCharacter's arrays
			// must be at least as long as these label arrays.
			buyCoinsAmount[i].text = "" + ShopCharacter.instance.buyCoinsAmount[i];
		}
		for(int i = 0; i < buyBillsAmount.Length; i++)
		{
			buyBillsAmount[i].text = "" + ShopCharacter.instance.buyBillsAmount[i];
		}

		//Shop Buy labels
		if(GameData.LoadCoinsx2())
		{
			// The chained assignment gives both the shop label and the coins-panel label the same
			// text and grey colour when GameData reports the purchase.
			coinsx2BuyCoins.text = coinsx2Shop.text = textPurchased;
			coinsx2Shop.color = coinsx2BuyCoins.color = Color.gray;
		}
		else
		{
			coinsx2BuyCoins.text = coinsx2Shop.text = textBuy;
		}
		if(GameData.LoadNoAds())
		{
			noAdsBuyCoins.text = noAdsShop.text = textPurchased;
			noAdsShop.color = noAdsBuyCoins.color = Color.gray;
		}
		else
		{
			noAdsBuyCoins.text = noAdsShop.text = textBuy;
		}
		// Price labels show the placeholder until OpenCoinsAndBills fills them with store prices
		// on mobile.
		for(int i = 0; i < buyCoinsPrice.Length; i++)
		{
			buyCoinsPrice[i].text = textBuy;
		}
		for(int i = 0; i < buyBillsPrice.Length; i++)
		{
			buyBillsPrice[i].text = textBuy;
		}
		// Turns on every upgrade bar child; UpdateUpgradeBars later leaves only the child for the
		// current level.
		InitBars();
		// Captures the popup's starting offset and gradient alphas before any ScoreAdd changes
		// them; ScoreAdd and ResetScoreAdd restore these values.
		scoreAddIniY = scoreAdd.GetComponent<UIAnchor>().relativeOffset.y;
		scoreAddAlphaTop = scoreAdd.gradientTop.a;
		scoreAddAlphaBottom = scoreAdd.gradientBottom.a;
		nitroPriceX = nitroPrice.GetComponent<UIAnchor>().relativeOffset.x;
		magnetPriceX = magnetPrice.GetComponent<UIAnchor>().relativeOffset.x;
		multScorePriceX = multScorePrice.GetComponent<UIAnchor>().relativeOffset.x;
		nitroPriceColor = nitroPrice.color;
		magnetPriceColor = magnetPrice.color;
		multScorePriceColor = multScorePrice.color;
		//Hide GUI
		StartCoroutine(WaitLoading());
		//Start Parse
		StartCoroutine(DownloadCrossPromotion());
	}

	/// <summary>
	/// First step of Play. It resets the HUD for a new run: the pause button is disabled until the
	/// intro ends, the popup, single-use buttons and all three item bars are hidden, every menu
	/// panel is closed and the score labels are zeroed.
	/// </summary>
	public void StartPlaying()
	{
		//Show GUI
		panelPlay.SetActive(true);
		DisablePauseBtt();
		// Sets the multiplier label for the new run, then hides the mission reward hub.
		ShowScoreReward();
		HideScoreRewardHub();
		GameController.instace.TutorialHide();
		//Hide gui items
		scoreAdd.gameObject.SetActive(false);
		singleUseItem1.gameObject.SetActive(false);
		singleUseItem2.gameObject.SetActive(false);
		singleUseItem3.gameObject.SetActive(false);
		// HideItemBar acts only when the slot's icon is enabled, so calling it on slots that are
		// already hidden changes nothing.
		HideItemBar(itemBar1.transform, itemIcon1, itemNumber1);
		HideItemBar(itemBar2.transform, itemIcon2, itemNumber2);
		HideItemBar(itemBar3.transform, itemIcon3, itemNumber3);
		//Hide others
		panelLoad.SetActive(false);
		panelInicio.SetActive(false);
		panelTienda.SetActive(false);
		panelSaveMe.SetActive(false);
		panelPause.SetActive(false);
		panelScore.SetActive(false);
		panelCoinsAndBills.SetActive(false);
		panelOptions.SetActive(false);
		panelMissions.SetActive(false);
		panelBox.SetActive(false);
		panelDailyReward.SetActive(false);
		//set initial score
		score.text = "" + 0;
		coins.text = "" + 0;
		bills.text = "" + 0;
	}

	/// <summary>
	/// Applies the Android layout: the restore button and the panel backgrounds are hidden, the
	/// backgrounds and fog strips are stretched to 1.01 of the width, the fogs are nudged by ±0.01,
	/// and the three option buttons are spaced at 0.17.
	/// </summary>
	public void EnableAndroidGUI()
	{
		restoreButton.SetActive(false);
		bgPanelRewards.SetActive(false);
		bgPanelMissions.SetActive(false);
		bgPanelPause.SetActive(false);
		coinBarDailyRewards.SetActive(true);
		
		foreach(GameObject back in backgrounds)
		{
			// A new UIStretch is added on each call, so calling this method again stacks another
			// component on each background.
			UIStretch stretch = back.AddComponent<UIStretch>();
			stretch.style = UIStretch.Style.Both;
			stretch.relativeSize = new Vector2(1.01f,1);
			stretch.runOnlyOnce = false;
			back.GetComponent<UITexture>().alpha = 255;
		}
		
		foreach(GameObject back in fogsU)
		{
			UIStretch stretch = back.GetComponent<UIStretch>();
			stretch.relativeSize.x = 1.01f;
			UIAnchor anchor = back.GetComponent<UIAnchor>();
			anchor.relativeOffset.y = 0.01f;
		}
		
		foreach(GameObject back in fogsD)
		{
			UIStretch stretch = back.GetComponent<UIStretch>();
			stretch.relativeSize.x = 1.01f;
			UIAnchor anchor = back.GetComponent<UIAnchor>();
			anchor.relativeOffset.y = -0.01f;
		}
		soundButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0,0.17f);
		leaderboardButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0,0);
		rateUsButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0,-0.17f);
		
	}
	
	/// <summary>
	/// Sets the iOS layout back to exact fog sizes and offsets and the other button spacing. The
	/// UIStretch components added to the backgrounds by EnableAndroidGUI stay in place.
	/// </summary>
	public void EnableiOSGUI()
	{
		restoreButton.SetActive(true);
		bgPanelRewards.SetActive(true);
		bgPanelMissions.SetActive(true);
		bgPanelPause.SetActive(true);
		
		foreach(GameObject back in fogsU)
		{
			UIStretch stretch = back.GetComponent<UIStretch>();
			stretch.relativeSize.x = 1;
			UIAnchor anchor = back.GetComponent<UIAnchor>();
			anchor.relativeOffset.y = 0;
		}
		
		foreach(GameObject back in fogsD)
		{
			UIStretch stretch = back.GetComponent<UIStretch>();
			stretch.relativeSize.x = 1;
			UIAnchor anchor = back.GetComponent<UIAnchor>();
			anchor.relativeOffset.y = 0;
		}
		soundButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0,0.25f);
		leaderboardButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0,0.1f);
		rateUsButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0,-0.05f);
	}
	
	/// <summary>
	/// Besides enabling the button, tints every child sprite with the button's default colour;
	/// DisablePauseBtt does the same with the disabled colour.
	/// </summary>
	public void EnablePauseBtt()
	{
		pauseBtt.isEnabled = true;
		foreach(UISprite sp in pauseBtt.GetComponentsInChildren<UISprite>())
		{
			sp.color = pauseBtt.defaultColor;
		}
	}
	
	public void DisablePauseBtt()
	{
		pauseBtt.isEnabled = false;
		foreach(UISprite sp in pauseBtt.GetComponentsInChildren<UISprite>())
		{
			sp.color = pauseBtt.disabledColor;
		}
	}

	/// <summary>
	/// Ends the run's GUI side: a running resume countdown is aborted, the score-tally sound is
	/// stopped and ShopCharacter is re-initialised.
	/// </summary>
	public void StopPlaying()
	{
		if(IsCountDownEnabled())
		{
			AbortCountDown();
		}
		SoundManager.instance.StopScore();
		ShopCharacter.instance.Init();
	}
	
	/// <summary>
	/// The HUD refreshes run only while GameController reports play; the box screen is polled on
	/// every frame.
	/// </summary>
	void Update ()
	{
		if(GameController.instace.IsPlaying()) 
		{
			//COINS
			score.text = "" + ((int)GameAttribute.gameAttribute.distance);
			coins.text = "" + GameAttribute.gameAttribute.coin;
			bills.text = "" + GameAttribute.gameAttribute.bill;
			//UPDATE NITRO
			UpdateNitro();
			//UPDATE MAGNET
			UpdateMagnet();
			//UPDATE MULT SCORE
			UpdateMultScore();
			//UPDATE IMPULSE
			UpdateImpulse();
			//UPDATE SHIELD
			UpdateShield();
			//UPDATE SCORE X2
			UpdateScoreX2();
			//UPDATE MISSIONS HUB
			UpdateScoreRewardHub();
			//UPDATE SINGLE USE ITEMS
			UpdateSingleUseItems();
			//WAIT FOR RESUME
			WaitForResume();
			//WAIT FOR SCORE ADD
			WaitForScoreAdd();
			
			// While paused, the show stamp moves forward by each frame's time, which pushes
			// UpdateSingleUseItems' hide deadline back by the time spent paused.
			if(GameAttribute.gameAttribute.pause)
			{
				singleUseItemsShowTime += Time.deltaTime;
			}
		}

		//BOX SCREEN
		UpdateBoxScreen();
	}
	
	/// <summary>
	/// Fills the loading bar until PatternSystem reports completion, then shows the main menu.
	/// </summary>
	private IEnumerator WaitLoading()
	{
		// Waits a single frame if PatternSystem has not been created yet; the loop below then
		// reads its instance directly.
		if(PatternSystem.instance == null)
		{
			if(Time.timeScale == 0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		while(!PatternSystem.instance.GetLoadingComplete())
		{
			// The loading percent runs from 0 to 100 and the slider from 0 to 1, for example 45
			// becomes 0.45.
			loadingBar.value = PatternSystem.instance.GetLoadingPercent() / 100f;
			if(Time.timeScale == 0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		// Once loading is done, the options label shows the current localization language and the
		// stored high score is written before the menus switch.
		instance.language.text = I2.Loc.LocalizationManager.CurrentLanguage;
		SetHighScore(GameData.LoadHighScore());
		HideGui();
		ShowGuiMM();
	}
	
	/// <summary>
	/// Shows the two cross-promotion icons. It queries Parse when a cached icon is missing or the
	/// refresh interval has passed, and otherwise reads both PNGs from persistentDataPath. The
	/// promotion stays hidden unless exactly two icons are obtained.
	/// </summary>
	private IEnumerator DownloadCrossPromotion()
	{
		HideCrossPromotion();
		iconsCrossPromotion.Clear();
		urlsCrossPromotion.Clear();
		namesCrossPromotion.Clear();
		// A fetch happens when either cache file is missing or ValidTimeCrossPromotion reports
		// that more hours have passed than the stored check interval.
		if(!File.Exists(Path.Combine(Application.persistentDataPath, "iconUp.png")) 
		   || !File.Exists(Path.Combine(Application.persistentDataPath, "iconDown.png")) 
		   || ValidTimeCrossPromotion(GameData.LoadTimeCrossPromotion()))
		{
			// Selects rows of the crossParse class whose "show" column equals "yes", sorted by
			// their "order" column.
			var query = ParseObject.GetQuery(crossParse).WhereEqualTo("show", "yes").OrderBy("order");
			Task<IEnumerable<ParseObject>> task = query.FindAsync();
			// Polls the task once per frame so the coroutine never blocks the main thread.
			while(!task.IsCompleted)
			{
				yield return null;
			}
			// Offline or a failed query: the cached icons are shown when both are on disk.
			if(task.IsFaulted)
			{
				if(File.Exists(Path.Combine(Application.persistentDataPath, "iconUp.png")) 
				   && File.Exists(Path.Combine(Application.persistentDataPath, "iconDown.png")))
				{
					iconCrossPromotionUp.mainTexture = ReadTextureFromDisk(0);
					iconCrossPromotionDown.mainTexture = ReadTextureFromDisk(1);
					ShowCrossPromotion();
				}
				yield break;
			}
			IEnumerable<ParseObject> results = task.Result;
			// For each row, the url and title are stored and the row's "time" value is saved as
			// the check interval, so the last row's value wins. The icon is downloaded with WWW,
			// and the coroutine resumes once the download finishes.
			foreach(ParseObject obj in results)
			{
				urlsCrossPromotion.Add(obj.Get<string>("url"));
				namesCrossPromotion.Add(obj.Get<string>("title"));
				GameData.SaveCheckTimeCrossPromotion(obj.Get<float>("time"));
				ParseFile fileObject = obj.Get<ParseFile>("icon");
				var webResource = new WWW (fileObject.Url.ToString ());
				yield return webResource;
				// Only icons that produce a texture are kept, so the icon list can end up shorter
				// than the url and name lists.
				if (webResource.texture != null)
				{
					iconsCrossPromotion.Add(webResource.texture);
				}
			}
			// The promotion is shown and cached only when exactly two icons arrived. With one or
			// three, for example, nothing is shown and the earlier cache and timestamp stay as
			// they were.
			if(iconsCrossPromotion.Count == 2)
			{
				iconCrossPromotionUp.mainTexture = iconsCrossPromotion[0];
				iconCrossPromotionDown.mainTexture = iconsCrossPromotion[1];
				ShowCrossPromotion();
				//Save
				SaveTextureInDisk(iconsCrossPromotion[0], 0);
				SaveTextureInDisk(iconsCrossPromotion[1], 1);
				GameData.SaveUrlIconUpCrossPromotion(urlsCrossPromotion[0]);
				GameData.SaveUrlIconDownCrossPromotion(urlsCrossPromotion[1]);
				GameData.SaveNameIconUpCrossPromotion(namesCrossPromotion[0]);
				GameData.SaveNameIconDownCrossPromotion(namesCrossPromotion[1]);
				// Stamps the fetch time that ValidTimeCrossPromotion compares against on the next
				// launch.
				GameData.SaveTimeCrossPromotion();
			}
		}
		else
		{
			//Load
			iconCrossPromotionUp.mainTexture = ReadTextureFromDisk(0);
			iconCrossPromotionDown.mainTexture = ReadTextureFromDisk(1);
			// Cached branch: both files exist and the interval has not run out, so no network
			// request is made.
			ShowCrossPromotion();
		}
	}

	//MM, GAMEPLAY AND OTHER
	
	public void HideGui()
	{
		// Hides every menu and gameplay panel; panelLoad is left as it is and ShowGuiMM turns it
		// off.
		HideGuiMM();
		HideGuiGP();
	}
	public void HideGuiMM()
	{
		panelInicio.SetActive(false);
		panelTienda.SetActive(false);
		panelCoinsAndBills.SetActive(false);
		panelOptions.SetActive(false);
		panelMissions.SetActive(false);
		panelBox.SetActive(false);
		panelDailyReward.SetActive(false);
	}
	public void HideGuiGP()
	{
		panelPlay.SetActive(false);
		panelSaveMe.SetActive(false);
		panelPause.SetActive(false);
		panelScore.SetActive(false);
	}
	/// <summary>
	/// Disables the promotion sprite and both icon textures without deactivating their GameObjects.
	/// </summary>
	public void HideCrossPromotion()
	{
		crossPromotion.enabled = false;
		iconCrossPromotionUp.enabled = false;
		iconCrossPromotionDown.enabled = false;
	}
	public void ShowCrossPromotion()
	{
		crossPromotion.enabled = true;
		iconCrossPromotionUp.enabled = true;
		iconCrossPromotionDown.enabled = true;
	}
	public void ShowGui()
	{
		ShowGuiMM();
		ShowGuiGP();
	}
	/// <summary>
	/// Drops the loading panel and opens the main menu through InitialScreen.
	/// </summary>
	public void ShowGuiMM()
	{
		panelLoad.SetActive(false);
		InitialScreen();
	}
	/// <summary>
	/// Shows the play, pause and score panels together and hides the save-me panel.
	/// </summary>
	public void ShowGuiGP()
	{
		panelPlay.SetActive(true);
		panelSaveMe.SetActive(false);
		panelPause.SetActive(true);
		panelScore.SetActive(true);
	}

	public void EnableFreeCoinsBtt()
	{
		freeCoinsBtt.isEnabled = true;
	}
	public void DisableFreeCoinsBtt()
	{
		freeCoinsBtt.isEnabled = false;
	}
	
	/// <summary>
	/// Opens the shop on the upgrade tab with all other menu panels closed, and starts
	/// ShopCharacter's cost refresh. It greys out one-off purchases already owned and, on Android
	/// or iPhone, shows their store prices or asks the store to load.
	/// </summary>
	public void ShopScreen()
	{
		ShowUpgradeItemsShop();
		panelInicio.SetActive(false);
		panelTienda.SetActive(true);
		panelCoinsAndBills.SetActive(false);
		panelOptions.SetActive(false);
		panelMissions.SetActive(false);
		panelBox.SetActive(false);
		panelDailyReward.SetActive(false);
		// The coroutine is started on ShopCharacter's instance, so it runs under that component's
		// lifetime rather than this one's.
		ShopCharacter.instance.StartCoroutine(ShopCharacter.instance.SetItemsCost());
		if (GameController.instace.coinsx2)
		{
			coinsx2BttShop.isEnabled = false;
			coinsx2Shop.color = Color.gray;
		}
		if (GameController.instace.noAds)
		{
			noAdsBttShop.isEnabled = false;
			noAdsShop.color = Color.gray;
		}
		
		// On other platforms, including the editor, the labels keep whatever text Start gave them.
		if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer)) 
		{
			if(AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
			{
				if(!GameController.instace.coinsx2)
				{
					// The localized price replaces the label only for items not yet bought; bought
					// ones keep textPurchased.
					coinsx2Shop.text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.doublecoins");
				}
				if(!GameController.instace.noAds)
				{
					noAdsShop.text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.noads");
				}
			}
			else
			{
				AlleTro.Bridge.loadStore();
			}
		}
		bridge.logScreenGoogleAnalytics("Shop Menu");
	}

	/// <summary>
	/// Builds the main menu: fills player price texts, shows panelInicio, closes the other menu
	/// panels and opens the daily reward panel if it is due. It also refreshes the high score and
	/// badge before logging the screen.
	/// </summary>
	public void InitialScreen()
	{
		SetPlayerPrizes();
		panelInicio.SetActive(true);
		panelTienda.SetActive(false);
		panelCoinsAndBills.SetActive(false);
		panelOptions.SetActive(false);
		panelMissions.SetActive(false);
		OpenDailyReward();
		SetHighScore(GameData.LoadHighScore());

		SetBadge();

		bridge.logScreenGoogleAnalytics("Main Menu");
	}

	/// <summary>
	/// The screen queries report the activeSelf flag of their panel.
	/// </summary>
	public bool IsInitialScreen()
	{
		return panelInicio.activeSelf;
	}

	public bool IsShopScreen()
	{
		return panelTienda.activeSelf;
	}

	public bool IsSaveMeScreen()
	{
		return panelSaveMe.activeSelf;
	}

	public void SetCarTitle(string title)
	{
	}
	
	/// <summary>
	/// Shows the nitro upgrade price for the selected player, or a disabled "---" state once the
	/// stored level reaches the number of configured levels.
	/// </summary>
	public void SetNitroCost(int amount, ShopCharacter.PriceType priceType)
	{
		// For example, with 5 entries in nitroLevels, a stored level of 5 counts as maxed and
		// levels 0 to 4 show a price.
		if(GameData.LoadNitroLevel(ShopCharacter.instance.GetIndexSelect()) == ShopCharacter.instance.nitroLevels.Length)
		{
			nitroPrice.transform.parent.GetComponent<UIButton>().isEnabled = false;
			nitroPrice.text = "---";
			nitroPrice.GetComponent<UIAnchor>().relativeOffset.x = 0;
			nitroPrice.color = Color.grey;
			nitroCoinPrice.gameObject.SetActive(false);
			nitroBillPrice.gameObject.SetActive(false);
		}
		else
		{
			nitroPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
			nitroPrice.text = "" + amount;
			// Restores the offset and colour captured in Start, undoing the centred grey look of
			// the maxed state.
			nitroPrice.GetComponent<UIAnchor>().relativeOffset.x = nitroPriceX;
			nitroPrice.color = nitroPriceColor;
			// A price type other than Coin or Bill leaves both currency icons as they were.
			if(priceType == ShopCharacter.PriceType.Coin)
			{
				nitroCoinPrice.gameObject.SetActive(true);
				nitroBillPrice.gameObject.SetActive(false);
			}
			else if(priceType == ShopCharacter.PriceType.Bill)
			{
				nitroCoinPrice.gameObject.SetActive(false);
				nitroBillPrice.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Same flow as SetNitroCost, using magnetLevels and the magnet widgets.
	/// </summary>
	public void SetMagnetCost(int amount, ShopCharacter.PriceType priceType)
	{
		if(GameData.LoadMagnetLevel(ShopCharacter.instance.GetIndexSelect()) == ShopCharacter.instance.magnetLevels.Length)
		{
			magnetPrice.transform.parent.GetComponent<UIButton>().isEnabled = false;
			magnetPrice.text = "---";
			magnetPrice.GetComponent<UIAnchor>().relativeOffset.x = 0;
			magnetPrice.color = Color.grey;
			magnetCoinPrice.gameObject.SetActive(false);
			magnetBillPrice.gameObject.SetActive(false);
		}
		else
		{
			magnetPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
			magnetPrice.text = "" + amount;
			magnetPrice.GetComponent<UIAnchor>().relativeOffset.x = magnetPriceX;
			magnetPrice.color = magnetPriceColor;
			if(priceType == ShopCharacter.PriceType.Coin)
			{
				magnetCoinPrice.gameObject.SetActive(true);
				magnetBillPrice.gameObject.SetActive(false);
			}
			else if(priceType == ShopCharacter.PriceType.Bill)
			{
				magnetCoinPrice.gameObject.SetActive(false);
				magnetBillPrice.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Same flow as SetNitroCost, using multScoreLevels and the score-multiplier widgets.
	/// </summary>
	public void SetMultScoreCost(int amount, ShopCharacter.PriceType priceType)
	{
		if(GameData.LoadMultScoreLevel(ShopCharacter.instance.GetIndexSelect()) == ShopCharacter.instance.multScoreLevels.Length)
		{
			multScorePrice.transform.parent.GetComponent<UIButton>().isEnabled = false;
			multScorePrice.text = "---";
			multScorePrice.GetComponent<UIAnchor>().relativeOffset.x = 0;
			multScorePrice.color = Color.grey;
			multScoreCoinPrice.gameObject.SetActive(false);
			multScoreBillPrice.gameObject.SetActive(false);
		}
		else
		{
			multScorePrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
			multScorePrice.text = "" + amount;
			multScorePrice.GetComponent<UIAnchor>().relativeOffset.x = multScorePriceX;
			multScorePrice.color = multScorePriceColor;
			if(priceType == ShopCharacter.PriceType.Coin)
			{
				multScoreCoinPrice.gameObject.SetActive(true);
				multScoreBillPrice.gameObject.SetActive(false);
			}
			else if(priceType == ShopCharacter.PriceType.Bill)
			{
				multScoreCoinPrice.gameObject.SetActive(false);
				multScoreBillPrice.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Single-use items have no level cap here, so the button is always re-enabled with the given
	/// price and currency icon.
	/// </summary>
	public void SetBoxCost(int amount, ShopCharacter.PriceType priceType)
	{
		boxPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		boxPrice.text = "" + amount;
		if(priceType == ShopCharacter.PriceType.Coin)
		{
			boxCoinPrice.gameObject.SetActive(true);
			boxBillPrice.gameObject.SetActive(false);
		}
		else if(priceType == ShopCharacter.PriceType.Bill)
		{
			boxCoinPrice.gameObject.SetActive(false);
			boxBillPrice.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Same flow as SetBoxCost for impulse; the shield and full-multiply setters below follow it as
	/// well.
	/// </summary>
	public void SetImpulseCost(int amount, ShopCharacter.PriceType priceType)
	{
		impulsePrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		impulsePrice.text = "" + amount;
		if(priceType == ShopCharacter.PriceType.Coin)
		{
			impulseCoinPrice.gameObject.SetActive(true);
			impulseBillPrice.gameObject.SetActive(false);
		}
		else if(priceType == ShopCharacter.PriceType.Bill)
		{
			impulseCoinPrice.gameObject.SetActive(false);
			impulseBillPrice.gameObject.SetActive(true);
		}
	}
	
	public void SetShieldCost(int amount, ShopCharacter.PriceType priceType)
	{
		shieldPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		shieldPrice.text = "" + amount;
		if(priceType == ShopCharacter.PriceType.Coin)
		{
			shieldCoinPrice.gameObject.SetActive(true);
			shieldBillPrice.gameObject.SetActive(false);
		}
		else if(priceType == ShopCharacter.PriceType.Bill)
		{
			shieldCoinPrice.gameObject.SetActive(false);
			shieldBillPrice.gameObject.SetActive(true);
		}
	}
	
	public void SetFullMultiplyCost(int amount, ShopCharacter.PriceType priceType)
	{
		fullMultiplyPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		fullMultiplyPrice.text = "" + amount;
		if(priceType == ShopCharacter.PriceType.Coin)
		{
			fullMultiplyCoinPrice.gameObject.SetActive(true);
			fullMultiplyBillPrice.gameObject.SetActive(false);
		}
		else if(priceType == ShopCharacter.PriceType.Bill)
		{
			fullMultiplyCoinPrice.gameObject.SetActive(false);
			fullMultiplyBillPrice.gameObject.SetActive(true);
		}
	}
	

	/// <summary>
	/// Shows how many impulses are held; the two setters below do the same for shields and full
	/// multiplies.
	/// </summary>
	public void SetImpulseAmount(int amount)
	{
		impulseAmount.text = "" + amount;
	}
	public void SetShieldAmount(int amount)
	{
		shieldAmount.text = "" + amount;
	}
	public void SetFullMultiplyAmount(int amount)
	{
		fullMultiplyAmount.text = "" + amount;
	}
	
	/// <summary>
	/// Coin and Bill prices show carPrice with its currency icon. A Euros price shows only
	/// carRealPrice, the label meant for store prices. Both labels receive the same text.
	/// </summary>
	public void SetCarCost(string prize, ShopCharacter.PriceType priceType)
	{
		carRealPrice.text = prize;
		carPrice.text = prize;
		if(priceType == ShopCharacter.PriceType.Coin)
		{
			carPrice.gameObject.SetActive(true);
			carCoinPrice.gameObject.SetActive(true);
			carBillPrice.gameObject.SetActive(false);
			carRealPrice.gameObject.SetActive(false);
		}
		else if(priceType == ShopCharacter.PriceType.Bill)
		{
			carPrice.gameObject.SetActive(true);
			carCoinPrice.gameObject.SetActive(false);
			carBillPrice.gameObject.SetActive(true);
			carRealPrice.gameObject.SetActive(false);
		}
		else if(priceType == ShopCharacter.PriceType.Euros)
		{
			carCoinPrice.gameObject.SetActive(false);
			carBillPrice.gameObject.SetActive(false);
			carPrice.gameObject.SetActive(false);
			carRealPrice.gameObject.SetActive(true);
		}

	}

	//Function to set price of players
	private void SetPlayerPrizes()
	{
		// Indexes players 0 to 3 directly, so ShopCharacter must hold at least four players.
		ShopCharacter.instance.players[0].priceText = "" + ShopCharacter.instance.players[0].price;
		ShopCharacter.instance.players[1].priceText = "" + ShopCharacter.instance.players[1].price;
		ShopCharacter.instance.players[2].priceText = "" + ShopCharacter.instance.players[2].price;
		ShopCharacter.instance.players[3].priceText = "" + ShopCharacter.instance.players[3].price;
		if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
		{
			if(AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
			{
				// Players 2 and 3 are store purchases: with the store ready their text is the
				// localized store price.
				ShopCharacter.instance.players[2].priceText = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.thirdplayer");
				ShopCharacter.instance.players[3].priceText = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.fourthplayer");
			}
			else
			{
				// Without a loaded store, a load is requested and both players get price -1 and
				// the placeholder text until the next call.
				AlleTro.Bridge.loadStore();
				ShopCharacter.instance.players[2].price = ShopCharacter.instance.players[3].price = -1;
				ShopCharacter.instance.players[2].priceText = ShopCharacter.instance.players[3].priceText = textBuy;
			}
		}
		else
		{
			// On platforms other than Android or iPhone, players 2 and 3 always get price -1 and
			// the placeholder.
			ShopCharacter.instance.players[2].price = ShopCharacter.instance.players[3].price = -1;
			ShopCharacter.instance.players[2].priceText = ShopCharacter.instance.players[3].priceText = textBuy;
		}
	}
	
	/// <summary>
	/// Shows or hides the car purchase widget.
	/// </summary>
	public void ShowCarCost(bool show)
	{
		buyCar.gameObject.SetActive(show);
	}
	
	/// <summary>
	/// Switches the shop to the upgrade tab: nitro, magnet and score multiplier are shown and the
	/// single-use items hidden. The active tab's button, icon and text are greyed and the other
	/// tab's set to white; UpdateColor(true) applies the new button colour at once.
	/// </summary>
	public void ShowUpgradeItemsShop()
	{
		nitroShop.gameObject.SetActive(true);
		magnetShop.gameObject.SetActive(true);
		multScoreShop.gameObject.SetActive(true);
		boxShop.gameObject.SetActive(false);
		impulseShop.gameObject.SetActive(false);
		shieldShop.gameObject.SetActive(false);
		fullMultiplyShop.gameObject.SetActive(false);
		showUpgradeItemsBtt.defaultColor = Color.gray;
		showUpgradeItemsBtt.hover = Color.gray;
		showUpgradeItemsBtt.UpdateColor(true);
		showUpgradeItemsIcon.color = Color.gray;
		showUpgradeItemsText.color = Color.gray;
		showSingleItemsBtt.defaultColor = Color.white;
		showSingleItemsBtt.hover = Color.white;
		showSingleItemsBtt.UpdateColor(true);
		showSingleItemsIcon.color = Color.white;
		showSingleItemsText.color = Color.white;
	}
	
	/// <summary>
	/// Mirror of ShowUpgradeItemsShop for the single-use tab (box, impulse, shield, full multiply).
	/// </summary>
	public void ShowSingleUseItemsShop()
	{
		nitroShop.gameObject.SetActive(false);
		magnetShop.gameObject.SetActive(false);
		multScoreShop.gameObject.SetActive(false);
		boxShop.gameObject.SetActive(true);
		impulseShop.gameObject.SetActive(true);
		shieldShop.gameObject.SetActive(true);
		fullMultiplyShop.gameObject.SetActive(true);
		showUpgradeItemsBtt.defaultColor = Color.white;
		showUpgradeItemsBtt.hover = Color.white;
		showUpgradeItemsBtt.UpdateColor(true);
		showUpgradeItemsIcon.color = Color.white;
		showUpgradeItemsText.color = Color.white;
		showSingleItemsBtt.defaultColor = Color.gray;
		showSingleItemsBtt.hover = Color.gray;
		showSingleItemsBtt.UpdateColor(true);
		showSingleItemsIcon.color = Color.gray;
		showSingleItemsText.color = Color.gray;
	}

	//GAMEPLAY ITEMS

	public void InitBars()
	{
		// Each upgrade widget must have a child named "Bars"; all of its children are switched on
		// here for both the main menu and the shop copies.
		foreach(Transform child in nitroIni.transform.Find("Bars"))
		{
			child.gameObject.SetActive(true);
		}
		foreach(Transform child in nitroShop.transform.Find("Bars"))
		{
			child.gameObject.SetActive(true);
		}
		foreach(Transform child in magnetIni.transform.Find("Bars"))
		{
			child.gameObject.SetActive(true);
		}
		foreach(Transform child in magnetShop.transform.Find("Bars"))
		{
			child.gameObject.SetActive(true);
		}
		foreach(Transform child in multScoreIni.transform.Find("Bars"))
		{
			child.gameObject.SetActive(true);
		}
		foreach(Transform child in multScoreShop.transform.Find("Bars"))
		{
			child.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Refreshes the level display of all three upgrades for the selected player.
	/// </summary>
	public void UpdateUpgradeBars()
	{
		UpdateUpgradeBars("Nitro");
		UpdateUpgradeBars("Magnet");
		UpdateUpgradeBars("MultScore");
	}

	/// <summary>
	/// Accepts only "Nitro", "Magnet" or "MultScore". Any other string leaves itemIni null, and the
	/// Find call below then throws.
	/// </summary>
	public void UpdateUpgradeBars(string powerUp)
	{
		GameObject itemIni = null;
		GameObject itemShop = null;
		int level = 0;
		if(powerUp == "Nitro")
		{
			level = GameData.LoadNitroLevel(ShopCharacter.instance.GetIndexSelect());
			itemIni = nitroIni;
			itemShop = nitroShop;
		}
		else if(powerUp == "Magnet")
		{
			level = GameData.LoadMagnetLevel(ShopCharacter.instance.GetIndexSelect());
			itemIni = magnetIni;
			itemShop = magnetShop;
		}
		else if(powerUp == "MultScore")
		{
			level = GameData.LoadMultScoreLevel(ShopCharacter.instance.GetIndexSelect());
			itemIni = multScoreIni;
			itemShop = multScoreShop;
		}
		foreach(Transform child in itemIni.transform.Find("Bars"))
		{
			// Every child of "Bars" must be named by an integer, since int.Parse throws otherwise.
			// Only the child whose number equals the stored level stays active; for example, level
			// 2 shows child "2".
			int _name = int.Parse(child.name);
			if(_name == level)
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
		foreach(Transform child in itemShop.transform.Find("Bars"))
		{
			int _name = int.Parse(child.name);
			if(_name == level)
			{
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Outside the tutorial, shows a button for each single-use item the player owns whose effect
	/// is not already running, and starts the show timer if any button appeared.
	/// </summary>
	public void ShowSingleUseItems()
	{
		if(!GameController.instace.IsDoingTutorial())
		{
			bool show = false;
			if(ShopCharacter.instance.GetImpulsesOwned() > 0)
			{
				// A missing player controller counts as "not active", so the button still appears.
				if(GameController.instace.GetPlayerController() == null || !GameController.instace.GetPlayerController().IsImpulseActive())
				{
					singleUseItemNumber1.text = "" + ShopCharacter.instance.GetImpulsesOwned();
					if(ShopCharacter.instance.GetImpulsesOwned() > 0)
					{
						singleUseItem1.enabled = true;
						singleUseItem1.defaultColor = Color.white;
					}
					else
					{
						singleUseItem1.enabled = false;
						singleUseItem1.defaultColor = Color.gray;
					}
					singleUseItem1.gameObject.SetActive(true);
					show = true;
				}
			}
			
			if(ShopCharacter.instance.GetShieldsOwned() > 0)
			{
				if(GameController.instace.GetPlayerController() == null || !GameController.instace.GetPlayerController().IsShieldActive())
				{
					singleUseItemNumber2.text = "" + ShopCharacter.instance.GetShieldsOwned();
					if(ShopCharacter.instance.GetShieldsOwned() > 0)
					{
						singleUseItem2.enabled = true;
						singleUseItem2.defaultColor = Color.white;
					}
					else
					{
						singleUseItem2.enabled = false;
						singleUseItem2.defaultColor = Color.gray;
					}
					singleUseItem2.gameObject.SetActive(true);
					show = true;
				}
			}
			
			if(ShopCharacter.instance.GetFullMultiplysOwned() > 0)
			{
				if(GameController.instace.GetPlayerController() == null || !GameController.instace.GetPlayerController().IsFullMultiplyActive())
				{
					singleUseItemNumber3.text = "" + ShopCharacter.instance.GetFullMultiplysOwned();
					if(ShopCharacter.instance.GetFullMultiplysOwned() > 0)
					{
						singleUseItem3.enabled = true;
						singleUseItem3.defaultColor = Color.white;
					}
					else
					{
						singleUseItem3.enabled = false;
						singleUseItem3.defaultColor = Color.gray;
					}
					singleUseItem3.gameObject.SetActive(true);
					show = true;
				}
			}
			
			// The timer starts only if at least one button was shown; otherwise the flag stays off
			// and nothing times out.
			if(show)
			{
				showingSingleUseItems = true;
				singleUseItemsShowTime = GameController.instace.raceTime;
			}
		}
	}
	
	/// <summary>
	/// Hides the single-use buttons after the show window. A button whose effect is currently
	/// active is left as it is.
	/// </summary>
	private void HideSingleUseItems()
	{
		if(!GameController.instace.GetPlayerController().IsImpulseActive())
		{
			singleUseItem1.gameObject.SetActive(false);
		}
		if(!GameController.instace.GetPlayerController().IsShieldActive())
		{
			singleUseItem2.gameObject.SetActive(false);
		}
		if(!GameController.instace.GetPlayerController().IsFullMultiplyActive())
		{
			singleUseItem3.gameObject.SetActive(false);
		}
		showingSingleUseItems = false;
	}
	
	/// <summary>
	/// Hides the buttons once raceTime passes the stamp plus the duration, or once the player has
	/// no life left during play. For example, buttons shown at raceTime 3 with a duration of 5 are
	/// hidden after 8.
	/// </summary>
	private void UpdateSingleUseItems()
	{
		if(showingSingleUseItems)
		{
			if(GameController.instace.raceTime > singleUseItemsShowTime + singleUseItemsShowDuration || (GameController.instace.IsPlaying() && GameAttribute.gameAttribute.life <= 0))
			{
				HideSingleUseItems();
			}
		}
	}
	
	/// <summary>
	/// Called after impulse is used: refreshes its count, hides its own button and hides the others
	/// unless their effect is active, which ends the show window early.
	/// </summary>
	public void UseSingleUseItem1()
	{
		singleUseItemNumber1.text = "" + ShopCharacter.instance.GetImpulsesOwned();
		singleUseItem1.gameObject.SetActive(false);
		if(!GameController.instace.GetPlayerController().IsShieldActive())
		{
			singleUseItem2.gameObject.SetActive(false);
		}
		if(!GameController.instace.GetPlayerController().IsFullMultiplyActive())
		{
			singleUseItem3.gameObject.SetActive(false);
		}
		showingSingleUseItems = false;
	}
	
	/// <summary>
	/// Shield version of UseSingleUseItem1.
	/// </summary>
	public void UseSingleUseItem2()
	{
		singleUseItemNumber2.text = "" + ShopCharacter.instance.GetShieldsOwned();
		if(!GameController.instace.GetPlayerController().IsImpulseActive())
		{
			singleUseItem1.gameObject.SetActive(false);
		}
		singleUseItem2.gameObject.SetActive(false);
		if(!GameController.instace.GetPlayerController().IsFullMultiplyActive())
		{
			singleUseItem3.gameObject.SetActive(false);
		}
		showingSingleUseItems = false;
	}
	
	/// <summary>
	/// Full-multiply version of UseSingleUseItem1.
	/// </summary>
	public void UseSingleUseItem3()
	{
		singleUseItemNumber3.text = "" + ShopCharacter.instance.GetFullMultiplysOwned();
		if(!GameController.instace.GetPlayerController().IsImpulseActive())
		{
			singleUseItem1.gameObject.SetActive(false);
		}
		if(!GameController.instace.GetPlayerController().IsShieldActive())
		{
			singleUseItem2.gameObject.SetActive(false);
		}
		singleUseItem3.gameObject.SetActive(false);
		showingSingleUseItems = false;
	}

	/// <summary>
	/// Intro coroutine run before each race, in three phases. First the unselected players slide
	/// aside while the camera pushes forward. Then the follower closes to within 8 units of the
	/// player. Last, the player drives away while the camera settles on its race pose. It ends by
	/// enabling pause and handing control to GameController.
	/// </summary>
	public IEnumerator Play()
	{
		//Show gui inicio
		StartPlaying();
		ShopCharacter.instance.StartAnimation();

		ShopCharacter.CharacterData[] players = ShopCharacter.instance.players;
		// The per-frame step is fixed from the first frame's deltaTime, so the phase lasts a set
		// number of frames. For example, at deltaTime 0.02 dist is 0.2 and the loop runs 50 frames
		// to cover 10 units.
		float dist = Time.deltaTime * 10;
		float totalDist = 0;
		float camSpIni = 3.5f;
		
		while(totalDist < 10)
		{
			if(Time.timeScale == 0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
			
			totalDist += dist;
			for(int i = 0; i < players.Length; i++)
			{
				GameObject car = players[i].player;
				// Players before the selected index move forward in z and players after it move
				// back, opening the line around the selected one.
				if(i < ShopCharacter.instance.GetSelectedPlayer())
				{
					car.transform.position += new Vector3(0,0,dist);
				}
				else if(i > ShopCharacter.instance.GetSelectedPlayer())
				{
					car.transform.position -= new Vector3(0,0,dist);
				}
			}
			// The camera moves along its forward axis and yaws by the same amount, scaled by
			// camSpIni (3.5 at the start).
			CameraFollow.instace.transform.position += CameraFollow.instace.transform.forward * Time.deltaTime * camSpIni;
			CameraFollow.instace.transform.eulerAngles = new Vector3(CameraFollow.instace.transform.eulerAngles.x, 
			                                                         CameraFollow.instace.transform.eulerAngles.y + Time.deltaTime * camSpIni,
			                                                         CameraFollow.instace.transform.eulerAngles.z);
			// Over the second half of the distance the camera speed drops by 8.5 × deltaTime each
			// frame.
			if(totalDist > 5)
			{
				camSpIni -= Time.deltaTime * 8.5f;
			}
		}
		// Only the selected player stays active for the race.
		for(int i = 0; i < players.Length; i++)
		{
			GameObject car = players[i].player;
			if(i != ShopCharacter.instance.GetSelectedPlayer())
			{
				car.SetActive(false);
			}
		}

		ShopCharacter.instance.StartEnemyAnimation();
		currentPlayer = players[ShopCharacter.instance.GetSelectedPlayer()].player;
		GameObject en = ShopCharacter.instance.enemyFollow;
		// Step for the follower, fixed from this frame's deltaTime and GameAttribute's starter
		// speed.
		dist = Time.deltaTime * GameAttribute.gameAttribute.starterSpeed;
		float diffPos = 8;
		
		// Moves the follower until the z gap to the player is 8 or less; the camera keeps drifting
		// while its speed falls by 2 × deltaTime each frame.
		while(Mathf.Abs(currentPlayer.transform.position.z - en.transform.position.z) > diffPos)
		{
			if(Time.timeScale == 0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
			
			en.transform.position += new Vector3(0, 0, dist);
			CameraFollow.instace.transform.position += CameraFollow.instace.transform.forward * Time.deltaTime * camSpIni;
			CameraFollow.instace.transform.eulerAngles = new Vector3(CameraFollow.instace.transform.eulerAngles.x, 
			                                                         CameraFollow.instace.transform.eulerAngles.y + Time.deltaTime * camSpIni,
			                                                         CameraFollow.instace.transform.eulerAngles.z);
			camSpIni -= Time.deltaTime * 2;
		}
		float t = 0;
		totalDist = 0;
		ShopCharacter.instance.AnimatorRace(ShopCharacter.instance.GetSelectedPlayer(), 1f);

		// Shifts the camera target along z by the number of players after the selected one. With 4
		// players and player 1 selected, the offset is 2 × diffPosZ.
		Vector3 selecMov = new Vector3(0, 0, (ShopCharacter.instance.players.Length -1 - ShopCharacter.instance.GetSelectedPlayer()) * ShopCharacter.instance.diffPosZ);
		Vector3 midAnim = posCamAnimMid + selecMov;
		speedCamAnimMid = 0.1f;

		SoundManager.instance.PlayingSound("InicioDerrape",false,new Vector3());
		EnableCurrentPlayerAudioSourceComponent();
		currentPlayer.GetComponent<ParticlesSystem>().EnableDerrapeInicial();
		// Runs until the camera is within 0.5 units of the target; the follower advances by dist
		// every frame.
		while((CameraFollow.instace.transform.position - midAnim).magnitude > 0.5)
		{
			if(Time.timeScale == 0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
			
			totalDist += dist;
			// While the gap is still above half of 8, the player speeds up gradually and the
			// camera keeps drifting.
			if(Mathf.Abs(currentPlayer.transform.position.z - en.transform.position.z) > diffPos / 2)
			{
				// td rises from 0 toward 0.5 as the gap shrinks. For example, a gap of 6 gives (8
				// − 6) / 8 = 0.25, so the player moves a quarter of dist.
				float td = ((diffPos - Mathf.Abs(currentPlayer.transform.position.z - en.transform.position.z))) / diffPos;
				currentPlayer.transform.position += new Vector3(0, 0, Mathf.Lerp(0, dist, td));
				CameraFollow.instace.transform.position += CameraFollow.instace.transform.forward * Time.deltaTime * camSpIni;
				CameraFollow.instace.transform.eulerAngles = new Vector3(CameraFollow.instace.transform.eulerAngles.x, 
				                                                         CameraFollow.instace.transform.eulerAngles.y + Time.deltaTime * camSpIni,
				                                                         CameraFollow.instace.transform.eulerAngles.z);
				camSpIni -= Time.deltaTime * 1;
			}
			else
			{
				currentPlayer.transform.position += new Vector3(0, 0, dist);
				// Once the gap is 4 or less, the player moves at full step and the camera eases
				// toward its target. Position uses t and rotation uses 2t, so the rotation settles
				// first.
				CameraFollow.instace.transform.position = Vector3.Lerp(CameraFollow.instace.transform.position, midAnim, t);
				CameraFollow.instace.transform.rotation = Quaternion.Lerp(CameraFollow.instace.transform.rotation, Quaternion.Euler(rotCamAnimMid), t * 2);
				t += Time.deltaTime * speedCamAnimMid;
				// t grows by deltaTime × speed, and the speed itself decays from 0.1 by deltaTime
				// / 10 per frame until it reaches 0.001 or below.
				if(speedCamAnimMid > 0.001)
				{
					speedCamAnimMid -= Time.deltaTime / 10;
				}
			}
			en.transform.position += new Vector3(0, 0, dist);
		}
		// The intro is over: pause becomes available, the shop animations stop and the single-use
		// buttons are offered before the race starts.
		EnablePauseBtt();
		ShopCharacter.instance.EndEnemyAnimation();
		ShopCharacter.instance.EndAnimation();
		//Show single use items
		ShowSingleUseItems();
		//Start game
		GameController.instace.StartPlaying();
	}

	/// <summary>
	/// Hides the gameplay panels, ends the current run and waits one frame before starting a fresh
	/// Play, so EndPlaying takes effect before the intro resets the HUD.
	/// </summary>
	public IEnumerator Replay()
	{
		//Hide gui play
		HideGuiGP();
		GameController.instace.EndPlaying();
		if(Time.timeScale == 0)
			yield return new WaitForFixedUpdate();
		else
			yield return 0;
		StartCoroutine(Play());

		bridge.logScreenGoogleAnalytics("Gameplay");
	}

	/// <summary>
	/// Cancels a resume countdown already under way, refreshes the mission list shown on the pause
	/// panel, shows that panel and pauses the game.
	/// </summary>
	public void Pause()
	{
		if(resuming)
		{
			ResetResume();
		}
		//UPDATE MISSIONS
		UpdateMissions();

		panelPlay.SetActive(false);
		panelPause.SetActive(true);
		panelScore.SetActive(false);
		panelCoinsAndBills.SetActive(false);
		UpdateSoundBtt();
		GameAttribute.gameAttribute.Pause();

		bridge.logScreenGoogleAnalytics("Pause Menu");
	}
	
	/// <summary>
	/// Shows the HUD and starts a countdown of count seconds; WaitForResume unpauses the game once
	/// it has elapsed.
	/// </summary>
	public void Resume(int count)
	{
		panelPlay.SetActive(true);
		panelPause.SetActive(false);
		panelScore.SetActive(false);
		panelCoinsAndBills.SetActive(false);
		resuming = true;
		resumeTime = Time.time;
		countDown = count;
		EnableCountDown();

		bridge.logScreenGoogleAnalytics("Gameplay");
	}
	
	public bool IsResuming()
	{
		return resuming;
	}
	
	/// <summary>
	/// Unpauses once count + 0.7 seconds have passed since Resume. For example, count 3 resumes 3.7
	/// s later.
	/// </summary>
	private void WaitForResume()
	{
		if(resuming)
		{
			if(Time.time - resumeTime >= countDown + 0.7f)
			{
				GameAttribute.gameAttribute.Resume();
				ResetResume();
			}
		}
	}
	
	/// <summary>
	/// Clears the resume state and stops the countdown animation and sound.
	/// </summary>
	private void ResetResume()
	{
		resumeTime = 0;
		countDown = 0;
		resuming = false;
		AbortCountDown();
	}
	
	/// <summary>
	/// Shows a floating score text. If one is already visible, the new text is queued and the
	/// current one is cut short to end 0.2 s from now with a faster fade. Only the latest queued
	/// text is kept.
	/// </summary>
	public void ScoreAdd(string text)
	{
		if(scoreAdd.gameObject.activeInHierarchy)
		{
			scoreAddNextText = text;
			float outTime = 0.2f;
			// For example, a popup 0.5 s old gets scCountDown = 0.7, which ends it 0.2 s from now.
			// Its fade point of 0.7 / 2.5 = 0.28 s is already past, so it fades at 0.1 per frame.
			scCountDown = Time.time - scoreAddTime + outTime;
			incAlpha = 0.1f;
		}
		else
		{
			// A fresh popup lives 2 s, starts fading after 2 / 2.5 = 0.8 s at 0.03 alpha per
			// frame, and restarts from the captured position and alphas.
			scoreAdding = true;
			scoreAddTime = Time.time;
			scCountDown = 2f;
			incAlpha = 0.03f;
			scoreAdd.gameObject.SetActive(true);
			scoreAdd.text = text;
			scoreAdd.gradientTop = new Color(scoreAdd.gradientTop.r, scoreAdd.gradientTop.g, scoreAdd.gradientTop.b, scoreAddAlphaTop);
			scoreAdd.gradientBottom = new Color(scoreAdd.gradientBottom.r, scoreAdd.gradientBottom.g, scoreAdd.gradientBottom.b, scoreAddAlphaBottom);
			scoreAdd.GetComponent<UIAnchor>().relativeOffset.y = scoreAddIniY;
			// Calls Update on every component under panelPlay so the label and its anchor pick up
			// the changes in this frame.
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Each frame, raises the popup by 0.002 in anchor y and, past the fade point, lowers both
	/// gradient alphas, clamped at 0. Once the lifetime is over it starts ResetScoreAdd.
	/// </summary>
	private void WaitForScoreAdd()
	{
		if(scoreAdding)
		{
			scoreAdd.GetComponent<UIAnchor>().relativeOffset.y += 0.002f;
			if(Time.time - scoreAddTime > scCountDown / 2.5f)
			{
				if(scoreAdd.gradientTop.a - incAlpha > 0)
				{
					scoreAdd.gradientTop = new Color(scoreAdd.gradientTop.r, scoreAdd.gradientTop.g, scoreAdd.gradientTop.b, scoreAdd.gradientTop.a - incAlpha);
				}
				else
				{
					scoreAdd.gradientTop = new Color(scoreAdd.gradientTop.r, scoreAdd.gradientTop.g, scoreAdd.gradientTop.b, 0);
				}
				if(scoreAdd.gradientBottom.a - incAlpha > 0)
				{
					scoreAdd.gradientBottom = new Color(scoreAdd.gradientBottom.r, scoreAdd.gradientBottom.g, scoreAdd.gradientBottom.b, scoreAdd.gradientBottom.a - incAlpha);
				}
				else
				{
					scoreAdd.gradientBottom = new Color(scoreAdd.gradientBottom.r, scoreAdd.gradientBottom.g, scoreAdd.gradientBottom.b, 0);
				}
			}
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
			if(Time.time - scoreAddTime > scCountDown)
			{
				StartCoroutine(ResetScoreAdd());
			}
		}
	}
	
	/// <summary>
	/// Clears and repositions the popup, waits a frame and deactivates it. If a text was queued, it
	/// waits another frame and shows that text as a fresh popup.
	/// </summary>
	private IEnumerator ResetScoreAdd()
	{
		scoreAdd.text = string.Empty;
		scoreAddTime = 0;
		scCountDown = 0;
		scoreAdding = false;
		scoreAdd.GetComponent<UIAnchor>().relativeOffset.y = scoreAddIniY;
		panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		if(Time.timeScale == 0)
			yield return new WaitForFixedUpdate();
		else
			yield return 0;
		scoreAdd.gameObject.SetActive(false);
		// The queued text is taken only after the label is inactive, so ScoreAdd takes its
		// fresh-popup branch.
		if(scoreAddNextText != string.Empty)
		{
			if(Time.timeScale == 0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
			
			ScoreAdd(scoreAddNextText);
			scoreAddNextText = string.Empty;
		}
	}

	/// <summary>
	/// Opens the save-me panel, which offers to continue the run. On Android or iPhone it first
	/// requests a rewarded ad for the "save-me" slot if none is ready.
	/// </summary>
	public void SaveMeOn(float time)
	{
		if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer))
		{
			if(!AlleTro.Bridge.isAvailableHZIncentivizedAd("save-me"))
			{
				AlleTro.Bridge.fetchHZIncentivizedAd("save-me");
			}
		}
		
		// The total shown is the stored bill balance plus the bills collected in this run.
		saveMeTotalBills.text = "" + (GameData.LoadBill() + GameAttribute.gameAttribute.bill);
		// The first save in a run shows as free. Later ones show GameController's cost, and the
		// video button appears only while saveMeCount is 0.
		if(GameController.instace.saveMeUsed)
		{
			saveMeCostBills.text = "" + GameController.instace.GetSaveMeCost();
			if(GameAttribute.gameAttribute.saveMeCount == 0)
			{
				saveMeVideo.gameObject.SetActive(true);
			}
			else
			{
				saveMeVideo.gameObject.SetActive(false);
			}
		}
		else
		{
			saveMeCostBills.text = "FREE";
			saveMeVideo.gameObject.SetActive(false);
		}
		// When the run's distance beats the stored high score, a two-line localized notice is
		// shown. It sits lower (-0.37) when the video button is visible and higher (-0.25) when it
		// is not.
		if(GameData.LoadHighScore() < GameAttribute.gameAttribute.distance)
		{
			saveMeHighscore.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_52") + '\n' + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_53");
			saveMeHighscore.gameObject.SetActive(true);
			if(saveMeVideo.gameObject.activeSelf)
			{
				saveMeHighscore.GetComponent<UIAnchor>().relativeOffset.y = -0.37f;
			}
			else
			{
				saveMeHighscore.GetComponent<UIAnchor>().relativeOffset.y = -0.25f;
			}
			panelSaveMe.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			saveMeHighscore.gameObject.SetActive(false);
		}
		panelPlay.SetActive(false);
		panelSaveMe.SetActive(true);
		GameController.instace.TutorialHide();
		SoundManager.instance.PlaySaveMe();
	}
	
	/// <summary>
	/// Shows the whole seconds left, rounded up, and the fraction remaining. For example, time 2.3
	/// with saveMeTime 5 shows "3" and a fill of 0.46.
	/// </summary>
	public void SaveMeUpdate(float time)
	{
		int timeI = (int)Mathf.Ceil(time);
		saveMeCountDownText.text = "" + timeI;
		saveMeCountDown.fillAmount = time / GameController.instace.saveMeTime;
	}
	
	/// <summary>
	/// Returns to the HUD and stops the save-me sound.
	/// </summary>
	public void SaveMeOff()
	{
		panelPlay.SetActive(true);
		panelSaveMe.SetActive(false);
		SoundManager.instance.StopSaveMe();
	}
	
	private void ShowGUICar()
	{
		ShopCharacter.instance.ShowCarOnScore();
	}
	
	/// <summary>
	/// Shows the score screen, then counts score, coins and bills up from 0 once, while
	/// GameController still reports play. The coroutine stays alive until play ends.
	/// </summary>
	public IEnumerator End()
	{
		//activate shop car
		ShowGUICar();

		//SET BADGE
		SetBadge();

		panelPlay.SetActive(false);
		panelSaveMe.SetActive(false);
		panelPause.SetActive(false);
		panelScore.SetActive(true);
		panelCoinsAndBills.SetActive(false);
		int score = (int)GameAttribute.gameAttribute.distance;
		// The label takes the highlight colour when this run's integer distance equals the stored
		// high score.
		if(score == GameData.LoadHighScore())
		{
			highScore.color = newHighScoreColor;
		}
		else
		{
			highScore.color = defHighScoreColor;
		}
		SetHighScore(GameData.LoadHighScore());
		bool labelsUpdated = false;
		bridge.logScreenGoogleAnalytics("Score Menu");
		
		while(GameController.instace.IsPlaying())
		{
			if(!labelsUpdated)
			{
				int ncoin = 0;
				int nbill = 0;
				int nscore = 0;
				// The stored balances already include this run's pickups, so subtracting them
				// gives the totals before the run, and the top bars count up from there.
				int prevTotalCoins = GameData.LoadCoin() - GameAttribute.gameAttribute.coin;
				int prevTotalBills = GameData.LoadBill() - GameAttribute.gameAttribute.bill;
				// Each counter steps by its total / 100, rounded up, so it finishes in about 100
				// frames. For example, distance 1234 steps by 13, and 7 coins step by 1.
				int incScore = (int)Mathf.Ceil(GameAttribute.gameAttribute.distance / 100);
				int incCoin = (int)Mathf.Ceil((float)GameAttribute.gameAttribute.coin / 100);
				int incBill = (int)Mathf.Ceil((float)GameAttribute.gameAttribute.bill / 100);
				SoundManager.instance.PlayScore();
				// Stops early if play ends during the count; the exact values are written after
				// the loop either way.
				while((ncoin < GameAttribute.gameAttribute.coin || nbill < GameAttribute.gameAttribute.bill || nscore < GameAttribute.gameAttribute.distance) && GameController.instace.IsPlaying())
				{
					finalScore.text = "" + nscore;
					finalCoins.text = "" + ncoin;
					finalBills.text = "" + nbill;
					SetTotalCoins(prevTotalCoins + ncoin);
					SetTotalBills(prevTotalBills + nbill);
					// A counter can overshoot by less than one step, for example 13 × 95 = 1235
					// against 1234. The else branch snaps it back to the exact value on the next
					// pass.
					if(nscore < GameAttribute.gameAttribute.distance)
					{
						nscore += incScore;
					}
					else
					{
						nscore = (int)GameAttribute.gameAttribute.distance;
					}
					if(ncoin < GameAttribute.gameAttribute.coin)
					{
						ncoin += incCoin;
					}
					else
					{
						ncoin = GameAttribute.gameAttribute.coin;
					}
					if(nbill < GameAttribute.gameAttribute.bill)
					{
						nbill += incBill;
					}
					else
					{
						nbill = GameAttribute.gameAttribute.bill;
					}
					
					if(Time.timeScale == 0)
						yield return new WaitForFixedUpdate();
					else
						yield return 0;
				}
				// Writes the exact final values and reloads the stored balances.
				SoundManager.instance.StopScore();
				finalScore.text = "" + (int)GameAttribute.gameAttribute.distance;
				finalCoins.text = "" + GameAttribute.gameAttribute.coin;
				finalBills.text = "" + GameAttribute.gameAttribute.bill;
				SetTotalCoins(GameData.LoadCoin());
				SetTotalBills(GameData.LoadBill());
				labelsUpdated = true;
			}
			
			if(Time.timeScale == 0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
	}
	
	/// <summary>
	/// Writes the same number into every coin total label; SetTotalBills does the same for bills.
	/// </summary>
	public void SetTotalCoins(int amount)
	{
		foreach(UILabel coin in totalCoins)
		{
			coin.text = "" + amount;
		}
	}
	
	public void SetTotalBills(int amount)
	{
		foreach(UILabel bill in totalBills)
		{
			bill.text = "" + amount;
		}
	}

	/// <summary>
	/// Visibility depends on the stored high score being above 0, not on amount. Both labels show
	/// the given amount.
	/// </summary>
	public void SetHighScore(int amount)
	{
		if(GameData.LoadHighScore() > 0)
		{
			highScoreIniGO.SetActive(true);
		}
		else
		{
			highScoreIniGO.SetActive(false);
		}
		highScoreIni.text = "" + amount;
		highScore.text = "" + amount;
	}
	
	/// <summary>
	/// Opens the coins and bills shop over whichever of the main menu, shop or score screen is
	/// active, and remembers that panel for CloseCoinsAndBills. On mobile it fills store prices or
	/// asks the store to load.
	/// </summary>
	public void OpenCoinsAndBills()
	{
		panelCoinsAndBills.SetActive(true);
		if (GameController.instace.coinsx2)
		{
			coinsx2BttBuyCoins.isEnabled = false;
			coinsx2BuyCoins.color = Color.gray;
		}
		if (GameController.instace.noAds)
		{
			noAdsBttBuyCoins.isEnabled = false;
			noAdsBuyCoins.color = Color.gray;
		}
		
		if ((Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer)) 
		{
			if(AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
			{
				if(!GameController.instace.coinsx2)
				{
					coinsx2BuyCoins.text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.doublecoins");
				}
				if(!GameController.instace.noAds)
				{
					noAdsBuyCoins.text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.noads");
				}
				// Assumes three coin and three bill price labels, filled from fixed product IDs in
				// order.
				buyCoinsPrice[0].text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.stackofcoins");
				buyCoinsPrice[1].text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.pileofcoins");
				buyCoinsPrice[2].text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.vaultofcoins");
				buyBillsPrice[0].text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.bunchofnuts");
				buyBillsPrice[1].text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.heapofnuts");
				buyBillsPrice[2].text = AlleTro.Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.crateofnuts");
			}
			else
			{
				AlleTro.Bridge.loadStore();
			}
		}
		// Checked in this order, so the main menu wins if several are active; the score screen
		// also hides its camera.
		if(panelInicio.activeSelf)
		{
			previousPanel = panelInicio;
		}
		else if(panelTienda.activeSelf)
		{
			previousPanel = panelTienda;
		}
		else if(panelScore.activeSelf)
		{
			previousPanel = panelScore;
			cameraScore.SetActive(false);
		}
		previousPanel.SetActive(false);

		bridge.logScreenGoogleAnalytics("Coins and Bills Menu");
	}
	
	/// <summary>
	/// Restores the remembered panel, turns the score camera back on when the remembered panel is
	/// the score screen, and logs the screen returned to.
	/// </summary>
	public void CloseCoinsAndBills()
	{
		panelCoinsAndBills.SetActive(false);
		previousPanel.SetActive(true);

		if(previousPanel == panelScore)
		{
			cameraScore.SetActive(true);
			bridge.logScreenGoogleAnalytics("Score Menu");
		}
		else if(previousPanel == panelInicio)
		{
			bridge.logScreenGoogleAnalytics("Main Menu");
		}
		else if(previousPanel == panelTienda)
		{
			bridge.logScreenGoogleAnalytics("Shop Menu");
		}
	}
	
	/// <summary>
	/// Options replace the main menu; the sound button shows the stored setting.
	/// </summary>
	public void OpenOptions()
	{
		panelOptions.SetActive(true);
		UpdateSoundBtt();
		panelInicio.SetActive(false);

		bridge.logScreenGoogleAnalytics("Options Menu");
	}
	
	public void CloseOptions()
	{
		panelOptions.SetActive(false);
		panelInicio.SetActive(true);

		bridge.logScreenGoogleAnalytics("Main Menu");
	}

	//DAILY REWARD
	public void OpenDailyReward()
	{
		// Opens the daily reward panel when DailyReward says a reward is due. Otherwise it resets
		// the reward streak if DailyReward reports that too much time has passed.
		long time = GameData.LoadTimeDailyReward();
		// Show daily reward if is valid
		if(DailyReward.instance.ValidTimeDailyReward(time))
		{
			//initialize reward labels
			for(int i = 0; i < DailyReward.instance.rewards.Length; i++)
			{
				// Fills one amount label for each configured reward, so dailyRewardAmount needs at
				// least as many entries.
				dailyRewardAmount[i].text = "" + DailyReward.instance.rewards[i].amount;
			}

			//initialize reward icons
			int numReward = DailyReward.instance.GetNumReward();
			// Reward numbers past the last icon highlight the last one. For example, with 7 icons,
			// reward 9 shows icon 6.
			if(numReward >= dailyRewardActiveIcon.Length)
			{
				numReward = dailyRewardActiveIcon.Length - 1;
			}
			for(int i = 0; i < dailyRewardActiveIcon.Length; i++)
			{
				if(i == numReward)
				{
					dailyRewardActiveIcon[i].gameObject.SetActive(true);
					dailyRewardInactiveIcon[i].gameObject.SetActive(false);
				}
				else
				{
					dailyRewardActiveIcon[i].gameObject.SetActive(false);
					dailyRewardInactiveIcon[i].gameObject.SetActive(true);
				}
			}
			panelDailyReward.SetActive(true);
		}
		// Reset daily reward if too much time passed since last reward
		else if(DailyReward.instance.ExeededTimeDailyReward(time))
		{
			// Neither due nor expired: the panel stays closed and the streak is kept.
			DailyReward.instance.Reset();
		}
	}
	
	public void CloseDailyReward()
	{
		panelDailyReward.SetActive(false);
	}

	public bool IsDailyRewardOpen()
	{
		return panelDailyReward.activeInHierarchy;
	}

	//BOX

	public void OpenBoxScreen()
	{
		// Opens the box screen and resets its state: the tap prompt, the box back at the start of
		// its animations with Idle playing, and every reward model hidden.
		panelBox.SetActive(true);
		textBoxTap.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_62");
		textBoxTap.enabled = true;
		textBoxItem.enabled = false;
		cameraItemBox.SetActive(true);
		boxOpened = false;
		boxEnded = false;
		boxItemsGiven = false;
		boxOpenSoundDone = false;
		boxOpenSoundItemDone = false;
		box.SetActive(true);
		// Sampling both clips at time 0 puts the box back in its closed pose after a previous
		// opening.
		box.SampleAnimation(box.animation.GetClip("Idle"), 0);
		box.SampleAnimation(box.animation.GetClip("Open"), 0);
		box.animation.Play("Idle");
		boxParticles.SetActive(false);
		boxItemBack.SetActive(false);
		boxImpulse.SetActive(false);
		boxShield.SetActive(false);
		boxFullMultiply.SetActive(false);
		boxCoin.SetActive(false);
		boxBill.SetActive(false);
	}

	/// <summary>
	/// Box steps in order: wait for the opening tap, detect the end of the animation and play the
	/// timed sounds, give the item once, then wait for the closing tap.
	/// </summary>
	public void UpdateBoxScreen()
	{
		CheckOpenBox();
		CheckBoxAnimationEnded();
		CheckGiveItems();
		CheckCloseBoxScreen();
	}

	/// <summary>
	/// While the box camera is on and the box is still closed, a new touch or a left click starts
	/// the Open animation and stamps boxOpenTime.
	/// </summary>
	private void CheckOpenBox()
	{
		if(cameraItemBox.activeSelf)
		{
			if(!boxOpened)
			{
				if(((Input.touchCount>0 && Input.GetTouch(0).phase== TouchPhase.Began) || Input.GetMouseButtonDown(0)))
				{
					textBoxTap.enabled = false;
					box.animation.CrossFade("Open");
					boxOpenTime = Time.time;
					boxOpened = true;
				}
			}
		}
	}

	/// <summary>
	/// When the Open animation stops, the box is hidden and the closing prompt and item text are
	/// shown. The sounds are timed from boxOpenTime.
	/// </summary>
	private void CheckBoxAnimationEnded()
	{
		if(cameraItemBox.activeSelf && boxOpened && !boxEnded && !box.animation.isPlaying)
		{
			box.SetActive(false);
			textBoxTap.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_63");
			textBoxTap.enabled = true;
			textBoxItem.enabled = true;
			boxEnded = true;
		}
		//Sounds
		if(cameraItemBox.activeSelf && boxOpened)
		{
			// else-if keeps the two sounds on separate frames: the reward sound can only start on
			// a later frame than the opening sound.
			if(Time.time - boxOpenTime > boxOpenWaitSound && !boxOpenSoundDone)
			{
				//initialize sound box
				SoundManager.instance.PlayingSound("BoxOpen",false, new Vector3());
				boxOpenSoundDone = true;
			}
			else if(Time.time - boxOpenTime > boxOpenWaitSoundItem && !boxOpenSoundItemDone)
			{
				//initialize sound item
				SoundManager.instance.PlayingSound("BoxReward",false, new Vector3());
				boxOpenSoundItemDone = true;
			}
		}
	}

	/// <summary>
	/// One second after opening, takes one box from ShopCharacter and shows the matching model with
	/// a localized line built from the amount.
	/// </summary>
	private void CheckGiveItems()
	{
		if(cameraItemBox.activeSelf && boxOpened)
		{
			if(!boxItemsGiven && Time.time - boxOpenTime > boxOpenWaitItem)
			{
				ShopCharacter.BoxItemInfo info = ShopCharacter.instance.UseBox();
				switch(info.item)
				{
				case ShopCharacter.BoxItem.Impulse:
					boxImpulse.SetActive(true);
					// Impulse, shield and bill choose a singular term for an amount of exactly 1
					// and a plural term otherwise; full multiply and coin use a single term.
					if(info.amount == 1)
					{
						textBoxItem.text = info.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_54");
					}
					else
					{
						textBoxItem.text = info.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_55");
					}
					break;
				case ShopCharacter.BoxItem.Shield:
					boxShield.SetActive(true);
					if(info.amount == 1)
					{
						textBoxItem.text = info.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_56");
					}
					else
					{
						textBoxItem.text = info.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_57");
					}
					break;
				case ShopCharacter.BoxItem.FullMultiply:
					boxFullMultiply.SetActive(true);
					textBoxItem.text = info.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_58");
					break;
				case ShopCharacter.BoxItem.Coin:
					boxCoin.SetActive(true);
					textBoxItem.text = info.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_59");
					break;
				case ShopCharacter.BoxItem.Bill:
					boxBill.SetActive(true);
					if(info.amount == 1)
					{
						textBoxItem.text = info.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_60");
					}
					else
					{
						textBoxItem.text = info.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_61");
					}
					break;
				default:
					break;
				}
				// Set whatever the item type, including types the switch does not handle.
				boxItemBack.SetActive(true);
				boxParticles.SetActive(true);
				boxItemsGiven = true;
			}
		}
	}

	/// <summary>
	/// The closing tap counts only after the item has been given and the prompt is enabled again by
	/// CheckBoxAnimationEnded. The tap that opened the box cannot close it, because the prompt is
	/// disabled on that tap.
	/// </summary>
	private void CheckCloseBoxScreen()
	{
		if(boxItemsGiven)
		{
			if(textBoxTap.enabled)
			{
				if(((Input.touchCount>0 && Input.GetTouch(0).phase== TouchPhase.Began) || Input.GetMouseButtonDown(0)))
				{
					CloseBoxScreen();
				}
			}
		}
	}

	/// <summary>
	/// Hides the box screen and clears its flags; OpenBoxScreen clears them again anyway.
	/// </summary>
	public void CloseBoxScreen()
	{
		panelBox.SetActive(false);
		cameraItemBox.SetActive(false);
		boxOpened = false;
		boxEnded = false;
		boxItemsGiven = false;
	}


	//MISSIONS
	
	public void OpenMissions()
	{
		// Opens the mission list and fills it before logging the screen.
		panelMissions.SetActive(true);
		UpdateMissions();

		bridge.logScreenGoogleAnalytics("Missions Menu");
	}
	/// <summary>
	/// Fills the mission rows on both the main menu and the gameplay mission lists, the reward
	/// multiplier text and the progress bars and percentages.
	/// </summary>
	public void UpdateMissions()
	{
		float count = 0f;
		// When every mission is done, the rows show the group just finished as all complete, and
		// the reward shows the current multiplier.
		if(Missions.instance.AllMissionsDone())
		{
			rewardMissionsMM.text = "X" + Missions.instance.GetScoreMultiplyReward();
			rewardMissionsGP.text = "X" + Missions.instance.GetScoreMultiplyReward();
			for(int i = 0; i < Missions.instance.GetNumMissionsInGroup(); i++)
			{
				// Steps back one group from GetFirstMissionInGroup. For example, a first mission
				// of 6 in groups of 3 lists missions 3, 4 and 5.
				int missionNum = Missions.instance.GetFirstMissionInGroup() - Missions.instance.GetNumMissionsInGroup() + i;
				buyMissionPrices[i].text = "" + ShopCharacter.instance.missionPrice[missionNum];
				buyMissionPrices[i].color = Color.gray;
				buyMissionLabelsMM[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(missionNum), string.Empty);
				buyMissionLabelsMM[i].width = backMissionMM.width/2;
				buyMissionLabelsMM[i].height = backMissionMM.height;
				buyMissionLabelsMM[i].color = Color.gray;
				buyMissionButtons[i].isEnabled = false;
				buyMissionIconsMM[i].color = Color.gray;
				greenArrowMissionsMM[i].gameObject.SetActive(true);
				blueArrowMissionsMM[i].gameObject.SetActive(false);
				numberArrowMissionsMM[i].gameObject.SetActive(false);
				symbolArrowMissionsMM[i].gameObject.SetActive(true);
				missionLabelsGP[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(missionNum), string.Empty);
				missionLabelsGP[i].width = (int)(backMissionGP.width/1.5f);
				missionLabelsGP[i].height = backMissionGP.height;
				missionLabelsGP[i].color = Color.gray;
				greenArrowMissionsGP[i].gameObject.SetActive(true);
				blueArrowMissionsGP[i].gameObject.SetActive(false);
				numberArrowMissionsGP[i].gameObject.SetActive(false);
				symbolArrowMissionsGP[i].gameObject.SetActive(true);
			}
			// A finished group counts as full, so both bars read 100%.
			count = Missions.instance.GetNumMissionsInGroup();

		}
		else
		{
			// While the group is unfinished, the reward text shows the multiplier the group will
			// give, one above the current one.
			rewardMissionsMM.text = "X" + (Missions.instance.GetScoreMultiplyReward() + 1);
			rewardMissionsGP.text = "X" + (Missions.instance.GetScoreMultiplyReward() + 1);
			for(int i = 0; i < Missions.instance.GetNumMissionsInGroup(); i++)
			{
				int missionNum = Missions.instance.GetFirstMissionInGroup() + i;
				// Done missions are greyed, their buy button is disabled and a green check arrow
				// is shown; open missions stay white, buyable and numbered.
				if(GameData.LoadMissionDone(missionNum))
				{
					buyMissionPrices[i].text = "" + ShopCharacter.instance.missionPrice[missionNum];
					buyMissionPrices[i].color = Color.gray;
					buyMissionLabelsMM[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(missionNum), string.Empty);
					buyMissionLabelsMM[i].width = backMissionMM.width/2;
					buyMissionLabelsMM[i].height = backMissionMM.height;
					buyMissionLabelsMM[i].color = Color.gray;
					buyMissionButtons[i].isEnabled = false;
					buyMissionIconsMM[i].color = Color.gray;
					greenArrowMissionsMM[i].gameObject.SetActive(true);
					blueArrowMissionsMM[i].gameObject.SetActive(false);
					numberArrowMissionsMM[i].gameObject.SetActive(false);
					symbolArrowMissionsMM[i].gameObject.SetActive(true);
					missionLabelsGP[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(missionNum), string.Empty);
					missionLabelsGP[i].width = (int)(backMissionGP.width/1.5f);
					missionLabelsGP[i].height = backMissionGP.height;
					missionLabelsGP[i].color = Color.gray;
					greenArrowMissionsGP[i].gameObject.SetActive(true);
					blueArrowMissionsGP[i].gameObject.SetActive(false);
					numberArrowMissionsGP[i].gameObject.SetActive(false);
					symbolArrowMissionsGP[i].gameObject.SetActive(true);
					count++;
				}
				else
				{
					buyMissionPrices[i].text = "" + ShopCharacter.instance.missionPrice[missionNum];
					buyMissionPrices[i].color = Color.white;
					buyMissionLabelsMM[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(missionNum), string.Empty);
					buyMissionLabelsMM[i].width = backMissionMM.width/2;
					buyMissionLabelsMM[i].height = backMissionMM.height;
					buyMissionLabelsMM[i].color = Color.white;
					buyMissionButtons[i].isEnabled = true;
					buyMissionIconsMM[i].color = Color.white;
					greenArrowMissionsMM[i].gameObject.SetActive(false);
					blueArrowMissionsMM[i].gameObject.SetActive(true);
					numberArrowMissionsMM[i].gameObject.SetActive(true);
					// Open missions show their position in the group, starting at 1.
					numberArrowMissionsMM[i].text = "" + (i + 1);
					symbolArrowMissionsMM[i].gameObject.SetActive(false);
					missionLabelsGP[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(missionNum), string.Empty);
					missionLabelsGP[i].width = (int)(backMissionGP.width/1.5f);
					missionLabelsGP[i].height = backMissionGP.height;
					missionLabelsGP[i].color = Color.white;
					greenArrowMissionsGP[i].gameObject.SetActive(false);
					blueArrowMissionsGP[i].gameObject.SetActive(true);
					numberArrowMissionsGP[i].gameObject.SetActive(true);
					numberArrowMissionsGP[i].text = "" + (i + 1);
					symbolArrowMissionsGP[i].gameObject.SetActive(false);
				}
			}
		}
		// The percentage is truncated. For example, 2 of 3 done shows a bar at 0.667 and "66%".
		progressBarMissionsMM.value = count / Missions.instance.GetNumMissionsInGroup();
		progressLbMissionsMM.text = (int)(count / Missions.instance.GetNumMissionsInGroup() * 100) + "%";
		progressBarMissionsGP.value = count / Missions.instance.GetNumMissionsInGroup();
		progressLbMissionsGP.text = (int)(count / Missions.instance.GetNumMissionsInGroup() * 100) + "%";
	}
	public void CloseMissions()
	{
		panelMissions.SetActive(false);

		bridge.logScreenGoogleAnalytics("Main Menu");
	}

	public bool IsMissionsOpen()
	{
		return panelMissions.activeInHierarchy;
	}

	//UPDATE FUNCTIONS
	
	private void UpdateNitro()
	{
		// Assigns nitro a HUD bar when sprint starts, drains it with the remaining sprint time,
		// and frees and compacts the bars when sprint ends.
		if(GameController.instace.GetPlayerController() != null && GameController.instace.GetPlayerController().IsSprintActive())
		{
			//reset nitro
			if(!nitroEnable)
			{
				nitroTime = GameController.instace.GetPlayerController().timeSprint;
				// Slot choice uses the player's count of items with an active time bar: above 2
				// picks the third slot, exactly 2 the second, and anything else the first.
				nitroEnable = true;
				//Verify what bars are active
				if(GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() > 2)
				{
					nitroIcon = itemIcon3;
					nitroBar = itemBar3;
					nitroForeground = itemForeground3;
					nitroBackground = itemBackground3;
					nitroNumber = itemNumber3;
				}
				else if(GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() == 2)
				{
					nitroIcon = itemIcon2;
					nitroBar = itemBar2;
					nitroForeground = itemForeground2;
					nitroBackground = itemBackground2;
					nitroNumber = itemNumber2;
				}
				else
				{
					nitroIcon = itemIcon1;
					nitroBar = itemBar1;
					nitroForeground = itemForeground1;
					nitroBackground = itemBackground1;
					nitroNumber = itemNumber1;
				}
				nitroIcon.spriteName = nitroIconName;
				nitroBar.value = 1;
				nitroBackground.color = nitroColorBack;
				nitroForeground.color = nitroColorFore;
				nitroNumber.text = string.Empty;
				ShowItemBar(nitroBar.transform, nitroIcon, nitroNumber);
			}
			else
			{
				// Remaining over initial time. For example, 1.5 s left of 6 gives a bar value of
				// 0.25.
				nitroBar.value = GameController.instace.GetPlayerController().timeSprint / nitroTime;
			}
			// Applies the bar changes to the widgets under panelPlay in this frame.
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
		else if(nitroEnable)
		{
			// On the frame the item ends, the bar is cleared and UpdateBars shifts the other items
			// down into the freed slot.
			nitroTime = 0;
			nitroBar.value = 0;
			nitroEnable = false;
			//Rellocate bars
			UpdateBars(itemBar1, itemBackground1, itemForeground1, itemIcon1, itemNumber1, itemBar2, itemBackground2, itemForeground2, itemIcon2, itemNumber2, 
				           itemBar3, itemBackground3, itemForeground3, itemIcon3, itemNumber3, ref nitroBar, ref nitroBackground, ref nitroForeground, ref nitroIcon, ref nitroNumber);
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UpdateMagnet()
	{
		// Same flow as UpdateNitro, except that the magnet counts as active while its remaining
		// time is above 0.
		if(GameController.instace.GetPlayerController() != null && GameController.instace.GetPlayerController().timeMagnet > 0)
		{
			//reset magnet
			if(!magnetEnable)
			{
				magnetTime = GameController.instace.GetPlayerController().timeMagnet;
				magnetEnable = true;
				//Verify what bars are active
				if(GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() > 2)
				{
					magnetIcon = itemIcon3;
					magnetBar = itemBar3;
					magnetForeground = itemForeground3;
					magnetBackground = itemBackground3;
					magnetNumber = itemNumber3;
				}
				else if(GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() == 2)
				{
					magnetIcon = itemIcon2;
					magnetBar = itemBar2;
					magnetForeground = itemForeground2;
					magnetBackground = itemBackground2;
					magnetNumber = itemNumber2;
				}
				else
				{
					magnetIcon = itemIcon1;
					magnetBar = itemBar1;
					magnetForeground = itemForeground1;
					magnetBackground = itemBackground1;
					magnetNumber = itemNumber1;
				}
				magnetIcon.spriteName = magnetIconName;
				magnetBar.value = 1;
				magnetBackground.color = magnetColorBack;
				magnetForeground.color = magnetColorFore;
				magnetNumber.text = string.Empty;
				ShowItemBar(magnetBar.transform, magnetIcon, magnetNumber);
			}
			else
			{
				magnetBar.value = GameController.instace.GetPlayerController().timeMagnet / magnetTime;
			}
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
		else if(magnetEnable)
		{
			magnetTime = 0;
			magnetBar.value = 0;
			magnetEnable = false;
			//Rellocate bars
			UpdateBars(itemBar1, itemBackground1, itemForeground1, itemIcon1, itemNumber1, itemBar2, itemBackground2, itemForeground2, itemIcon2, itemNumber2, 
			           itemBar3, itemBackground3, itemForeground3, itemIcon3, itemNumber3, ref magnetBar, ref magnetBackground, ref magnetForeground, ref magnetIcon, ref magnetNumber);
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UpdateMultScore()
	{
		// Same flow as UpdateNitro for the score multiplier, draining with timeMultiply.
		if(GameController.instace.GetPlayerController() != null && GameController.instace.GetPlayerController().IsMultiplyActive())
		{
			//reset mult score
			if(!multScoreEnable)
			{
				multScoreTime = GameController.instace.GetPlayerController().timeMultiply;
				multScoreEnable = true;
				//Verify what bars are active
				if(GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() > 2)
				{
					multScoreIcon = itemIcon3;
					multScoreBar = itemBar3;
					multScoreForeground = itemForeground3;
					multScoreBackground = itemBackground3;
					multScoreNumber = itemNumber3;
				}
				else if(GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() == 2)
				{
					multScoreIcon = itemIcon2;
					multScoreBar = itemBar2;
					multScoreForeground = itemForeground2;
					multScoreBackground = itemBackground2;
					multScoreNumber = itemNumber2;
				}
				else
				{
					multScoreIcon = itemIcon1;
					multScoreBar = itemBar1;
					multScoreForeground = itemForeground1;
					multScoreBackground = itemBackground1;
					multScoreNumber = itemNumber1;
				}
				multScoreIcon.spriteName = multScoreIconName;
				multScoreBar.value = 1;
				multScoreBackground.color = multScoreColorBack;
				multScoreForeground.color = multScoreColorFore;
				multScoreNumber.text = string.Empty;
				ShowItemBar(multScoreBar.transform, multScoreIcon, multScoreNumber);
			}
			else
			{
				multScoreBar.value = GameController.instace.GetPlayerController().timeMultiply / multScoreTime;
			}
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
		else if(multScoreEnable)
		{
			multScoreTime = 0;
			multScoreBar.value = 0;
			multScoreEnable = false;
			//Rellocate bars
			UpdateBars(itemBar1, itemBackground1, itemForeground1, itemIcon1, itemNumber1, itemBar2, itemBackground2, itemForeground2, itemIcon2, itemNumber2, 
			           itemBar3, itemBackground3, itemForeground3, itemIcon3, itemNumber3, ref multScoreBar, ref multScoreBackground, ref multScoreForeground, ref multScoreIcon, ref multScoreNumber);
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}

	private void UpdateImpulse()
	{
		// Same flow as UpdateNitro for impulse, except that the slot's number label shows the
		// count of impulses still owned.
		if(GameController.instace.GetPlayerController() != null && GameController.instace.GetPlayerController().IsImpulseActive())
		{
			//reset impulse
			if(!impulseEnable)
			{
				impulseTime = GameController.instace.GetPlayerController().timeImpulse;
				impulseEnable = true;
				//Verify what bars are active
				if(GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() > 2)
				{
					impulseIcon = itemIcon3;
					impulseBar = itemBar3;
					impulseForeground = itemForeground3;
					impulseBackground = itemBackground3;
					impulseNumber = itemNumber3;
				}
				else if(GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() == 2)
				{
					impulseIcon = itemIcon2;
					impulseBar = itemBar2;
					impulseForeground = itemForeground2;
					impulseBackground = itemBackground2;
					impulseNumber = itemNumber2;
				}
				else
				{
					impulseIcon = itemIcon1;
					impulseBar = itemBar1;
					impulseForeground = itemForeground1;
					impulseBackground = itemBackground1;
					impulseNumber = itemNumber1;
				}
				impulseIcon.spriteName = impulseIconName;
				impulseBar.value = 1;
				impulseBackground.color = impulseColorBack;
				impulseForeground.color = impulseColorFore;
				// With none left, the number is left blank instead of showing 0.
				if(ShopCharacter.instance.GetImpulsesOwned() > 0)
				{
					impulseNumber.text = "" + ShopCharacter.instance.GetImpulsesOwned();
				}
				else
				{
					impulseNumber.text = string.Empty;
				}
				ShowItemBar(impulseBar.transform, impulseIcon, impulseNumber);
			}
			else
			{
				impulseBar.value = GameController.instace.GetPlayerController().timeImpulse / impulseTime;
			}
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
		else if(impulseEnable)
		{
			impulseTime = 0;
			impulseBar.value = 0;
			impulseEnable = false;
			//Rellocate bars
			UpdateBars(itemBar1, itemBackground1, itemForeground1, itemIcon1, itemNumber1, itemBar2, itemBackground2, itemForeground2, itemIcon2, itemNumber2, 
			           itemBar3, itemBackground3, itemForeground3, itemIcon3, itemNumber3, ref impulseBar, ref impulseBackground, ref impulseForeground, ref impulseIcon, ref impulseNumber);
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private void UpdateShield()
	{
		// Same flow as UpdateImpulse for the shield, showing the count of shields still owned.
		if(GameController.instace.GetPlayerController() != null && GameController.instace.GetPlayerController().IsShieldActive())
		{
			//reset shield
			if(!shieldEnable)
			{
				shieldTime = GameController.instace.GetPlayerController().timeShield;
				shieldEnable = true;
				//Verify what bars are active
				if(GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() > 2)
				{
					shieldIcon = itemIcon3;
					shieldBar = itemBar3;
					shieldForeground = itemForeground3;
					shieldBackground = itemBackground3;
					shieldNumber = itemNumber3;
				}
				else if(GameController.instace.GetPlayerController().NumItemsWithTimeBarActive() == 2)
				{
					shieldIcon = itemIcon2;
					shieldBar = itemBar2;
					shieldForeground = itemForeground2;
					shieldBackground = itemBackground2;
					shieldNumber = itemNumber2;
				}
				else
				{
					shieldIcon = itemIcon1;
					shieldBar = itemBar1;
					shieldForeground = itemForeground1;
					shieldBackground = itemBackground1;
					shieldNumber = itemNumber1;
				}
				shieldIcon.spriteName = shieldIconName;
				shieldBar.value = 1;
				shieldBackground.color = shieldColorBack;
				shieldForeground.color = shieldColorFore;
				if(ShopCharacter.instance.GetShieldsOwned() > 0)
				{
					shieldNumber.text = "" + ShopCharacter.instance.GetShieldsOwned();
				}
				else
				{
					shieldNumber.text = string.Empty;
				}
				ShowItemBar(shieldBar.transform, shieldIcon, shieldNumber);
			}
			else
			{
				shieldBar.value = GameController.instace.GetPlayerController().timeShield / shieldTime;
			}
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
		else if(shieldEnable)
		{
			shieldTime = 0;
			shieldBar.value = 0;
			shieldEnable = false;
			//Rellocate bars
			UpdateBars(itemBar1, itemBackground1, itemForeground1, itemIcon1, itemNumber1, itemBar2, itemBackground2, itemForeground2, itemIcon2, itemNumber2, 
			           itemBar3, itemBackground3, itemForeground3, itemIcon3, itemNumber3, ref shieldBar, ref shieldBackground, ref shieldForeground, ref shieldIcon, ref shieldNumber);
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}

	//Func for replace bars
	private void UpdateBars(UISlider bar1, UISprite back1, UISprite fore1, UISprite icon1, UILabel number1, UISlider bar2, UISprite back2, UISprite fore2, UISprite icon2, UILabel number2, 
		                    UISlider bar3, UISprite back3, UISprite fore3, UISprite icon3, UILabel number3, 
		                    ref UISlider barEnding, ref UISprite backEnding, ref UISprite foreEnding, ref UISprite iconEnding, ref UILabel numberEnding)
	{
		// A slot must shift into the freed one when it is another slot, its background is enabled
		// and its anchor y is above the freed slot's.
		bool swap1 = (bar1 != barEnding && back1.enabled && (bar1.GetComponent<UIAnchor>().relativeOffset.y > barEnding.GetComponent<UIAnchor>().relativeOffset.y));
		bool swap2 = (bar2 != barEnding && back2.enabled && (bar2.GetComponent<UIAnchor>().relativeOffset.y > barEnding.GetComponent<UIAnchor>().relativeOffset.y));
		bool swap3 = (bar3 != barEnding && back3.enabled && (bar3.GetComponent<UIAnchor>().relativeOffset.y > barEnding.GetComponent<UIAnchor>().relativeOffset.y));
		// Two slots above the freed one both shift down, one step each, through OrderBars.
		if(swap1 && swap2)
		{
			OrderBars(bar1, back1, fore1, icon1, number1, bar2, back2, fore2, icon2, number2, 
			          ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
		}
		else if(swap1 && swap3)
		{
			OrderBars(bar1, back1, fore1, icon1, number1, bar3, back3, fore3, icon3, number3, 
			          ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
		}
		else if(swap2 && swap3)
		{
			OrderBars(bar2, back2, fore2, icon2, number2, bar3, back3, fore3, icon3, number3, 
			          ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
		}
		else if(swap1)
		{
			// One slot above: its contents move down and its old place becomes the slot that is
			// hidden.
			RellocateBar(bar1, back1, fore1, icon1, number1, 
			             ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		}
		else if(swap2)
		{
			RellocateBar(bar2, back2, fore2, icon2, number2, 
			             ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		}
		else if(swap3)
		{
			RellocateBar(bar3, back3, fore3, icon3, number3, 
			             ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		}
		else
		{	
			// Nothing above the freed slot, so only that slot is hidden.
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		}
	}

	//Func for replacing two bars
	private void OrderBars(UISlider bar1, UISprite back1, UISprite fore1, UISprite icon1, UILabel number1, UISlider bar2, UISprite back2, UISprite fore2, UISprite icon2, UILabel number2, 
		                    ref UISlider barEnding, ref UISprite backEnding, ref UISprite foreEnding, ref UISprite iconEnding, ref UILabel numberEnding)
	{
		// The lower slot, the one with the smaller anchor y, is moved first so each item drops one
		// place. For example, with the freed slot at 0.1 and others at 0.2 and 0.3, 0.2 moves to
		// 0.1, then 0.3 moves to 0.2, and 0.3 is hidden.
		if(bar1.GetComponent<UIAnchor>().relativeOffset.y < bar2.GetComponent<UIAnchor>().relativeOffset.y)
		{
			RellocateBar(bar1, back1, fore1, icon1, number1, 
			             ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			RellocateBar(bar2, back2, fore2, icon2, number2, 
			             ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		}
		else
		{
			RellocateBar(bar2, back2, fore2, icon2, number2, 
			             ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			RellocateBar(bar1, back1, fore1, icon1, number1, 
			             ref barEnding, ref backEnding, ref foreEnding, ref iconEnding, ref numberEnding);
			HideItemBar(barEnding.transform, iconEnding, numberEnding);
		}
	}

	//Func for changing values
	private void RellocateBar(UISlider barStaying, UISprite backStaying, UISprite foreStaying, UISprite iconStaying, UILabel numberStaying,
		                    ref UISlider barEnding, ref UISprite backEnding, ref UISprite foreEnding, ref UISprite iconEnding, ref UILabel numberEnding)
	{
		//copy the staying bar into the ending bar
		barEnding.value = barStaying.value;
		// Copies the value, colours, icon and number of the staying bar into the freed slot's
		// widgets.
		backEnding.color = backStaying.color;
		foreEnding.color = foreStaying.color;
		iconEnding.spriteName = iconStaying.spriteName;
		numberEnding.text = numberStaying.text;
		//point the item that stays to its new components
		UISlider barTemp = barStaying;
		UISprite backTemp = backStaying;
		UISprite foreTemp = foreStaying;
		UISprite iconTemp = iconStaying;
		UILabel numberTemp = numberStaying;
		// Only the item that owns the staying bar, and is enabled, is repointed to the freed
		// widgets, so its Update method keeps draining the bar in its new place.
		if(barStaying == nitroBar && nitroEnable)
		{
			nitroBar = barEnding;
			nitroBackground = backEnding;
			nitroForeground = foreEnding;
			nitroIcon = iconEnding;
			nitroNumber = numberEnding;
		}
		else if(barStaying == magnetBar && magnetEnable)
		{
			magnetBar = barEnding;
			magnetBackground = backEnding;
			magnetForeground = foreEnding;
			magnetIcon = iconEnding;
			magnetNumber = numberEnding;
		}
		else if(barStaying == multScoreBar && multScoreEnable)
		{
			multScoreBar = barEnding;
			multScoreBackground = backEnding;
			multScoreForeground = foreEnding;
			multScoreIcon = iconEnding;
			multScoreNumber = numberEnding;
		}
		else if(barStaying == impulseBar && impulseEnable)
		{
			impulseBar = barEnding;
			impulseBackground = backEnding;
			impulseForeground = foreEnding;
			impulseIcon = iconEnding;
			impulseNumber = numberEnding;
		}
		else if(barStaying == shieldBar && shieldEnable)
		{
			shieldBar = barEnding;
			shieldBackground = backEnding;
			shieldForeground = foreEnding;
			shieldIcon = iconEnding;
			shieldNumber = numberEnding;
		}
		//set remainder object
		barEnding = barTemp;
		// The ref parameters now name the staying bar's old widgets, which become the freed slot
		// for the next move or for the final HideItemBar.
		backEnding = backTemp;
		foreEnding = foreTemp;
		iconEnding = iconTemp;
		numberEnding = numberTemp;
	}

	//Func for visualize bar
	private void ShowItemBar(Transform item, UISprite itemIcon, UILabel itemLabel)
	{
		// Does nothing if the icon is already enabled. Otherwise it enables the UISprite of each
		// direct child of the bar, which every child must have, plus the icon and the label.
		if(!itemIcon.enabled)
		{
			foreach(Transform son in item.transform)
			{
				son.gameObject.GetComponent<UISprite>().enabled = true;
			}
			itemIcon.enabled = true;
			itemLabel.enabled = true;
		}
	}
	
	//Func for hide bar
	private void HideItemBar(Transform item, UISprite itemIcon, UILabel itemLabel)
	{
		// Reverse of ShowItemBar: acts only when the icon is enabled and disables the child
		// sprites, the icon and the label.
		if(itemIcon.enabled)
		{
			foreach(Transform son in item.transform)
			{
				son.gameObject.GetComponent<UISprite>().enabled = false;
			}
			itemIcon.enabled = false;
			itemLabel.enabled = false;
		}
	}

	//OPTIONS

	public void UpdateSoundBtt()
	{
		// Both sound buttons need "ON" and "OFF" children; the one that matches the stored sound
		// setting is shown.
		GameObject soundON = soundBttMM.transform.Find("ON").gameObject;
		GameObject soundOFF = soundBttMM.transform.Find("OFF").gameObject;
		if(GameData.LoadSound())
		{
			soundON.SetActive(true);
			soundOFF.SetActive(false);
		}
		else
		{
			soundON.SetActive(false);
			soundOFF.SetActive(true);
		}
		soundON = soundBttGP.transform.Find("ON").gameObject;
		soundOFF = soundBttGP.transform.Find("OFF").gameObject;
		if(GameData.LoadSound())
		{
			soundON.SetActive(true);
			soundOFF.SetActive(false);
		}
		else
		{
			soundON.SetActive(false);
			soundOFF.SetActive(true);
		}
	}

	/// <summary>
	/// Restarts the countdown: aborts any running one, mutes the player's audio, plays the
	/// countdown sound and animation, and schedules the hide.
	/// </summary>
	public void EnableCountDown()
	{
		//Abort current countdown if active
		if(IsCountDownEnabled())
		{
			AbortCountDown();
		}

		DisableCurrentPlayerAudioSourceComponent();
		SoundManager.instance.PlayCountDown();
		countDownAnim.SetActive(true);
		// Started by name so that AbortCountDown can stop it with
		// StopCoroutine("DisableCountDown"); Unity stops a coroutine by name only if it was
		// started by name.
		StartCoroutine("DisableCountDown");
	}
	
	/// <summary>
	/// Hides the countdown animation after 4 seconds of scaled time and turns the player's audio
	/// back on.
	/// </summary>
	public IEnumerator DisableCountDown()
	{
		if(Time.timeScale == 0)
			yield return new WaitForFixedUpdate();
		yield return new WaitForSeconds(4);
		if(Time.timeScale == 0)
			yield return new WaitForFixedUpdate();
		countDownAnim.SetActive(false);
		
		EnableCurrentPlayerAudioSourceComponent();
	}

	/// <summary>
	/// Stops the sound and the pending hide and turns the player's audio back on, even if no
	/// countdown was running.
	/// </summary>
	public void AbortCountDown()
	{
		SoundManager.instance.StopCountDown();
		StopCoroutine("DisableCountDown");
		countDownAnim.SetActive(false);
		
		EnableCurrentPlayerAudioSourceComponent();
	}

	/// <summary>
	/// The countdown counts as running while its animation object is active in the hierarchy.
	/// </summary>
	public bool IsCountDownEnabled()
	{
		return countDownAnim.activeInHierarchy;
	}

	/// <summary>
	/// Plays the "go" sound and shows its animation for 2 seconds of scaled time.
	/// </summary>
	public void EnableGo()
	{
		SoundManager.instance.PlayingSound("Go",false, new Vector3());
		goAnim.SetActive(true);
		StartCoroutine(DisableGo());
	}
	
	public IEnumerator DisableGo()
	{
		if(Time.timeScale == 0)
			yield return new WaitForFixedUpdate();
		yield return new WaitForSeconds(2);
		if(Time.timeScale == 0)
			yield return new WaitForFixedUpdate();
		goAnim.SetActive(false);
	}
	
	/// <summary>
	/// Starts the hub at the right edge (max anchor) and stamps the time that UpdateScoreRewardHub
	/// measures from.
	/// </summary>
	public void ShowScoreRewardHub()
	{
		missionRewardHub.GetComponent<UIAnchor>().relativeOffset.x = rewardHubMaxAnchor;
		missionRewardHub.gameObject.SetActive(true);
		rewardHubTime = Time.time;
	}
	
	/// <summary>
	/// For the first 4 seconds the hub slides in toward the min anchor and stops exactly on it;
	/// after that it slides back and is hidden once it reaches the max anchor.
	/// </summary>
	public void UpdateScoreRewardHub()
	{
		if(missionRewardHub.gameObject.activeInHierarchy)
		{
			if(Time.time - rewardHubTime > 4)
			{
				if(missionRewardHub.GetComponent<UIAnchor>().relativeOffset.x < rewardHubMaxAnchor)
				{
					missionRewardHub.GetComponent<UIAnchor>().relativeOffset.x += rewardHubDeltaAnchor;
				}
				else
				{
					HideScoreRewardHub();
				}
			}
			else
			{
				// Clamps to the min anchor instead of stepping past it. For example, at 0.01 a
				// step of 0.015 would go below 0, so the value is set to 0.
				if(missionRewardHub.GetComponent<UIAnchor>().relativeOffset.x - rewardHubDeltaAnchor > rewardHubMinAnchor)
				{
					missionRewardHub.GetComponent<UIAnchor>().relativeOffset.x -= rewardHubDeltaAnchor;
				}
				else
				{
					missionRewardHub.GetComponent<UIAnchor>().relativeOffset.x = rewardHubMinAnchor;
				}
			}
			panelPlay.BroadcastMessage("Update", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void HideScoreRewardHub()
	{
		missionRewardHub.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the run's score multiplier and hides the label when it would only read x1. The mission
	/// reward is doubled by an active multiplier power-up and scaled by fullMultiplyValue while
	/// full multiply runs.
	/// </summary>
	public void ShowScoreReward()
	{
		if(Missions.instance.GetScoreMultiplyReward() <= 1)
		{
			if(GameController.instace.GetPlayerController() == null || !GameController.instace.GetPlayerController().IsFullMultiplyActive())
			{
				x2score.gameObject.SetActive(false);
				return;
			}
		}
		x2score.gameObject.SetActive(true);
		// For example, a mission reward of 3 with the multiplier active and a fullMultiplyValue of
		// 2 shows "x12".
		int reward = Missions.instance.GetScoreMultiplyReward();
		if(GameController.instace.GetPlayerController() != null && GameController.instace.GetPlayerController().IsMultiplyActive())
		{
			reward *= 2;
		}
		if(GameController.instace.GetPlayerController() != null && GameController.instace.GetPlayerController().IsFullMultiplyActive())
		{
			reward *= GameController.instace.fullMultiplyValue;
		}
		x2score.text = "x" + reward;
		x2score.color = Color.white;
	}
	
	/// <summary>
	/// Called when the multiplier power-up starts: forces the label on and shows twice the mission
	/// reward, scaled again if full multiply is active, and starts the flash timer.
	/// </summary>
	public void StartScoreX2()
	{
		if(Missions.instance.GetScoreMultiplyReward() <= 1)
		{
			if(GameController.instace.GetPlayerController() == null || !GameController.instace.GetPlayerController().IsFullMultiplyActive())
			{
				x2score.gameObject.SetActive(true);
			}
		}
		int reward = Missions.instance.GetScoreMultiplyReward() * 2;
		if(GameController.instace.GetPlayerController() != null && GameController.instace.GetPlayerController().IsFullMultiplyActive())
		{
			reward *= GameController.instace.fullMultiplyValue;
		}
		x2score.text = "x" + reward;
		x2score.color = Color.white;
		x2ColorTime = Time.time;
	}

	/// <summary>
	/// While the multiplier is active, the label flips between white and yellow every 0.2 s,
	/// measured from x2ColorTime.
	/// </summary>
	public void UpdateScoreX2()
	{
		//If mult score is active
		if(GameController.instace.GetPlayerController().IsMultiplyActive() && (Time.time - x2ColorTime > 0.2f))
		{
			if(x2score.color == Color.white)
			{
				x2score.color = Color.yellow;
			}
			else
			{
				x2score.color = Color.white;
			}
			x2ColorTime = Time.time;
		}
	}
	
	/// <summary>
	/// Called when the multiplier ends: drops the doubling and hides the label again if the
	/// remaining multiplier is 1 or less without full multiply.
	/// </summary>
	public void EndScoreX2()
	{
		if(Missions.instance.GetScoreMultiplyReward() <= 1)
		{
			if(GameController.instace.GetPlayerController() == null || !GameController.instace.GetPlayerController().IsFullMultiplyActive())
			{
				x2score.gameObject.SetActive(false);
				return;
			}
		}
		int reward = Missions.instance.GetScoreMultiplyReward();
		if(GameController.instace.GetPlayerController() != null && GameController.instace.GetPlayerController().IsFullMultiplyActive())
		{
			reward *= GameController.instace.fullMultiplyValue;
		}
		x2score.text = "x" + reward;
		x2score.color = Color.white;
	}

	//BADGE
	public void SetBadge()
	{
		// Every badge shows the stored badge number when it is above 0 and is hidden otherwise.
		for(int i = 0; i < badgeSprite.Length; i++)
		{
			if(GameData.LoadBadgeNumber() > 0)
			{
				badgeSprite[i].SetActive(true);
				badgeLabel[i].SetActive(true);
				badgeLabel[i].GetComponent<UILabel>().text = GameData.LoadBadgeNumber().ToString();
			}
			else
			{
				badgeSprite[i].SetActive(false);
				badgeLabel[i].SetActive(false);
			}
		}
	}

	//SOUNDS
	//Disable/enable of car sounds
	public void EnableCurrentPlayerAudioSourceComponent()
	{
		// Resolves the selected player's object when none is cached, then enables audio on its
		// Controller.
		if(currentPlayer == null)
		{
			//get selected player
			ShopCharacter.CharacterData[] players = ShopCharacter.instance.players;
			currentPlayer = players[ShopCharacter.instance.GetSelectedPlayer()].player;
		}
		Controller control = currentPlayer.GetComponent<Controller>();
		control.EnableAudioSourceComponent();
	}

	public void DisableCurrentPlayerAudioSourceComponent()
	{
		// Same lookup as the enable method, then mutes the Controller's audio.
		if(currentPlayer == null)
		{
			//get selected player
			ShopCharacter.CharacterData[] players = ShopCharacter.instance.players;
			currentPlayer = players[ShopCharacter.instance.GetSelectedPlayer()].player;
		}
		Controller control = currentPlayer.GetComponent<Controller>();
		control.DisableAudioSourceComponent();
	}

	/// <summary>
	/// Encodes the texture as PNG into the cache: index 0 writes iconUp.png, index 1 writes
	/// iconDown.png, and any other index writes nothing.
	/// </summary>
	public void SaveTextureInDisk(Texture2D texture, int index)
	{
		byte[] bytes = texture.EncodeToPNG();
		if(index == 0)
		{
			System.IO.File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "iconUp.png"), bytes);
		}
		else if(index == 1)
		{
			System.IO.File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "iconDown.png"), bytes);
		}
	}
	
	public Texture2D ReadTextureFromDisk(int index)
	{
		// The 192×192 size is only a starting value; LoadImage replaces the size with the PNG's
		// own. For an index other than 0 or 1, this blank texture is returned.
		Texture2D t2d = new Texture2D(192, 192, TextureFormat.RGB24, false);
		if(index == 0)
		{
			byte[] bytes  = System.IO.File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "iconUp.png"));
			t2d.LoadImage(bytes);
			return t2d;
		}
		else if(index == 1)
		{
			byte[] bytes  = System.IO.File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "iconDown.png"));
			t2d.LoadImage(bytes);
			return t2d;
		}
		return t2d;
	}

	/// <summary>
	/// Tells whether the cross-promotion cache has expired. time is a UTC tick count saved by
	/// GameData.
	/// </summary>
	public bool ValidTimeCrossPromotion(long time)
	{
		// Compares elapsed hours with the stored interval. For example, an interval of 24 and an
		// icon saved 30 hours ago returns true, which triggers a new fetch.
		return (new TimeSpan(DateTime.UtcNow.Ticks - time).TotalHours > GameData.LoadCheckTimeCrossPromotion());
	}
}
