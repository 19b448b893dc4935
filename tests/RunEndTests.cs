/*
 * Covers the end of a run: the save-me offer and its prices, the score tally, the replay and home
 * buttons, free coins and cross promotion. Crash and Run come from SceneTest. Purchases are paid
 * with PayNextPurchase and pop-ups are answered with AnswerLast. Seeded coins and bills set the
 * starting balances that the totals are checked against.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class RunEndTests : SceneTest
{
	[Fact]
	public void SaveMeCountsDownIsFreeThenOffersVideoOnceAndABoughtPackRevives()
	{
		Start(before: () => GameData.SaveBill(2));
		Race();
		// Crash(91) stops partway into the save-me countdown, where it shows 4 with the ring at
		// 0.7.
		Crash(91);
		Assert.True(Gui.IsSaveMeScreen());
		Assert.Equal("4", Gui.saveMeCountDownText.text);
		Assert.Equal(0.7f, Gui.saveMeCountDown.fillAmount, 2);
		Assert.Equal("FREE", Gui.saveMeCostBills.text);
		Assert.False(Gui.saveMeVideo.gameObject.activeSelf);
		Assert.True(Gui.saveMeHighscore.gameObject.activeSelf);
		GUICallbacks.instance.OnClickGPSaveMe();
		Assert.False(Gui.IsSaveMeScreen());
		Assert.True(Gui.IsCountDownEnabled());
		Frames(225);
		Assert.False(Run.pause);
		// The second save-me costs 5 bills, and a video is offered as another way to pay.
		Crash();
		Assert.Equal("5", Gui.saveMeCostBills.text);
		Assert.True(Gui.saveMeVideo.gameObject.activeSelf);
		ShopCharacter.instance.FreeSaveMe();
		Assert.False(Gui.IsSaveMeScreen());
		Assert.Equal(1, Run.saveMeCount);
		Crash();
		Assert.False(Gui.saveMeVideo.gameObject.activeSelf);
		// With 2 bills the price cannot be paid, so pressing save me opens the bill pack purchase.
		// The screen stays open until the payment is confirmed.
		int cost = int.Parse(Gui.saveMeCostBills.text);
		GUICallbacks.instance.OnClickGPSaveMe();
		Assert.True(Gui.IsSaveMeScreen());
		AndroidInAppPurchaseManager.instance.PayNextPurchase();
		Assert.True(AndroidPopUp.AnswerLast("yes"));
		Frames(10);
		Assert.False(Gui.IsSaveMeScreen());
		Assert.Equal(1f, Run.life);
		// The pack adds 20 bills and then the save-me price is taken: 2 + 20 − cost.
		Assert.Equal(2 + 20 - cost, GameData.LoadBill());
		Assert.Equal(2, Run.saveMeCount);
	}

	[Fact]
	public void ScoreScreenTalliesSavesTotalsThenReplayAndHome()
	{
		Start(before: () => { GameData.SaveCoin(100); GameData.SaveBill(10); });
		Race();
		Run.coin = 40;
		Run.bill = 3;
		Crash(310);
		int distance = (int)Run.distance;
		Assert.True(Gui.panelScore.activeSelf);
		// The score counts up, so right after the panel opens it is still below the distance.
		Assert.InRange(int.Parse(Gui.finalScore.text), 1, distance - 1);
		Frames(120);
		Assert.Equal(distance.ToString(), Gui.finalScore.text);
		Assert.Equal("40", Gui.finalCoins.text);
		Assert.Equal("3", Gui.finalBills.text);
		// The totals add the run to the saved balances: 100 + 40 = 140 coins and 10 + 3 = 13
		// bills.
		Assert.Equal("140", Gui.totalCoins[0].text);
		Assert.Equal(140, GameData.LoadCoin());
		Assert.Equal(13, GameData.LoadBill());
		Assert.Equal(distance, GameData.LoadHighScore());
		Assert.True(Gui.highScore.color == Gui.newHighScoreColor);
		Assert.True(Gui.cameraScore.activeSelf);
		Assert.Equal(20f, ShopCharacter.instance.GetPlayer().transform.localPosition.z, 3);
		Gui.StartCoroutine(Gui.Replay());
		Frames(300);
		Assert.True(GameController.instace.IsPlaying());
		Assert.InRange(GameController.instace.raceTime, 0.5f, 4f);
		Assert.False(Gui.panelScore.activeSelf);
		Crash(310);
		GUICallbacks.instance.OnClickHome();
		Assert.True(Gui.IsInitialScreen());
		Assert.False(GameController.instace.IsPlaying());
		Assert.False(Gui.cameraScore.activeSelf);
	}

	[Fact]
	public void FreeCoinsComeFromAVideoOnAndroidAndAtOnceElsewhere()
	{
		Start();
		ShopCharacter.instance.FreeCoins();
		// On Android the first call only shows a message, and the 150 coins come with the second
		// call.
		Assert.Contains("[message]", printed.ToString());
		Assert.Equal(0, GameData.LoadCoin());
		ShopCharacter.instance.FreeCoins();
		Assert.Equal(150, GameData.LoadCoin());
		Assert.Equal("150", Gui.totalCoins[0].text);
		Start(RuntimePlatform.WindowsPlayer);
		ShopCharacter.instance.FreeCoins();
		Assert.Equal(300, GameData.LoadCoin());
		// Windows grants the coins at once without a message. So the output holds a single
		// "[message]" and splits into two parts.
		Assert.Equal(2, printed.ToString().Split("[message]").Length);
	}

	[Fact]
	public void CrossPromotionShowsTwoAppsSavesThemAndOpensTheirUrls()
	{
		Start();
		Assert.True(Gui.crossPromotion.enabled);
		Assert.Equal(192, Gui.iconCrossPromotionUp.mainTexture.width);
		Assert.True(File.Exists(Path.Combine(data, "iconUp.png")));
		Assert.True(File.Exists(Path.Combine(data, "iconDown.png")));
		GUICallbacks.instance.OnClickCrossPromotion(0);
		GUICallbacks.instance.OnClickCrossPromotion(1);
		Assert.Contains("event Cross Promotion / Promoted Game One", printed.ToString());
		Assert.Contains("[open url] https://play.google.com/store/apps/details?id=com.example.promotedone", printed.ToString());
		Assert.Contains("[open url] https://play.google.com/store/apps/details?id=com.example.promotedtwo", printed.ToString());
		Start(frames: 0);
		// After the client is initialized with the offline folder, the promotion still shows after
		// 70 frames, with its down icon 192 pixels wide.
		Parse.ParseClient.Initialize(Path.Combine(data, "offline"));
		Frames(70);
		Assert.True(Gui.crossPromotion.enabled);
		Assert.Equal(192, Gui.iconCrossPromotionDown.mainTexture.width);
	}
}
