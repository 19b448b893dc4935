/*
 * Plays runs from the menu: choosing a rider, buying and using single-use items, the HUD during a
 * run, pausing with its resume countdown, and the missions panel. Race presses play and waits
 * until the GameController reports a live run. Rider reads the current player controller from it
 * at each use. Saved coins, bills, items and missions are seeded before the scene loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : PlayerTest
{
	static Controller Rider => GameController.instace.GetPlayerController();

	[Fact]
	public void PlayConfirmsAnUnlockedRiderRunsTheStartAndOffersItems()
	{
		Start(before: () =>
		{
			// Rider 1 is unlocked and rider 2 is left locked, so play is refused on rider 2.
			GameData.SaveUnlockCar(true, 1);
			GameData.SaveImpulses(2);
		});
		Drag(60);
		Drag(60);
		// Two drags put the carousel on locked rider 2. Play does nothing there and the selection
		// stays on 0.
		GUICallbacks.instance.OnClickPlay();
		Frames(5);
		Assert.True(Gui.IsInitialScreen());
		Assert.Equal(0, Shop.GetSelectedPlayer());
		Drag(-60);
		Vector3 cam = CameraFollow.instace.transform.position;
		GUICallbacks.instance.OnClickPlay();
		// Playing on rider 1 selects it and saves the choice under "SelectPlayer".
		Assert.Equal(1, Shop.GetSelectedPlayer());
		Assert.Equal(1, PlayerPrefs.GetInt("SelectPlayer"));
		Frames(30);
		// The start animation drives the other riders away: rider 0 beyond z 20 and rider 2 below
		// z 10.
		Assert.True(Shop.players[0].player.transform.position.z > 20);
		Assert.True(Shop.players[2].player.transform.position.z < 10);
		Assert.NotEqual(cam, CameraFollow.instace.transform.position);
		Race(false);
		Assert.True(GameController.instace.IsPlaying());
		Assert.Equal(new[] { false, true, false, false }, Shop.players.Select(p => p.player.activeSelf));
		Assert.InRange(Shop.players[1].player.transform.position.z - Shop.enemyFollow.transform.position.z, 0, 8);
		Assert.True(Gui.goAnim.activeSelf && Gui.panelPlay.activeSelf);
		Assert.Contains("[audio] Go", Said);
		// The item offer shows the owned count and lasts about 300 frames: it is visible at 290
		// and gone by 310.
		Assert.True(Gui.singleUseItem1.gameObject.activeSelf);
		Assert.Equal("2", Gui.singleUseItemNumber1.text);
		Frames(290);
		Assert.True(Gui.singleUseItem1.gameObject.activeSelf);
		Frames(20);
		Assert.False(Gui.singleUseItem1.gameObject.activeSelf);
	}

	[Fact]
	public void ItemsBoughtInShopAreUsedInARun()
	{
		Start(before: () =>
		{
			GameData.SaveCoin(1000);
			GameData.SaveBill(10);
		});
		Gui.ShopScreen();
		Gui.ShowSingleUseItemsShop();
		Assert.True(Shop.BuyImpulse() && Shop.BuyShield() && Shop.BuyFullMultiply());
		Assert.Equal(new[] { "1", "1", "1" }, new[] { Gui.impulseAmount.text, Gui.shieldAmount.text, Gui.fullMultiplyAmount.text });
		Assert.Equal(new[] { 1, 1, 1 }, new[] { GameData.LoadImpulses(), GameData.LoadShields(), GameData.LoadFullMultiplys() });
		// The three items cost 550 coins and 5 bills in all, out of 1000 coins and 10 bills.
		Assert.Equal(450, GameData.LoadCoin());
		Assert.Equal(5, GameData.LoadBill());
		Gui.InitialScreen();
		Race();
		// The first run after buying goes through the tutorial.
		Assert.True(GameController.instace.IsDoingTutorial());
		GUICallbacks.instance.OnClickUseShield();
		Assert.Equal(1, GameData.LoadShields());
		Assert.True(Rider.IsShieldActive());
		Frames(1);
		GUICallbacks.instance.OnClickUseImpulse();
		GUICallbacks.instance.OnClickUseFullMultiply();
		Assert.Equal(new[] { 0, 0 }, new[] { GameData.LoadImpulses(), GameData.LoadFullMultiplys() });
		Assert.True(Rider.IsImpulseActive() && Rider.IsFullMultiplyActive());
		Assert.Equal("x3", Gui.x2score.text);
		Assert.Equal(1, Missions.instance.totalImpulses);
		float distance = GameAttribute.gameAttribute.distance;
		Frames(60);
		// With the impulse on, the distance grows by about one per frame over these 60 frames.
		Assert.InRange(GameAttribute.gameAttribute.distance - distance, 59, 61);
		Assert.Equal(new[] { "icon_shield", "icon_impulse" }, new[] { Gui.itemIcon1.spriteName, Gui.itemIcon2.spriteName });
		// Using the impulse completes mission 0.
		Assert.True(GameData.LoadMissionDone(0));
	}

	[Fact]
	public void HudShowsTotalsBarsMultiplierHubAndScoreAdd()
	{
		Start(before: () => GameData.SaveImpulses(1));
		Race();
		GameAttribute.gameAttribute.coin = 42;
		GameAttribute.gameAttribute.bill = 3;
		Rider.timeMagnet = 2;
		Frames(1);
		Assert.Equal(new[] { "42", "3" }, new[] { Gui.coins.text, Gui.bills.text });
		Assert.Equal(((int)GameAttribute.gameAttribute.distance).ToString(), Gui.score.text);
		Rider.timeMultiply = 5;
		Frames(1);
		Assert.Equal(new[] { "icon_magnet", "icon_x2" }, new[] { Gui.itemIcon1.spriteName, Gui.itemIcon2.spriteName });
		Assert.True(Gui.x2score.gameObject.activeSelf);
		Assert.Equal("x2", Gui.x2score.text);
		Color before = Gui.x2score.color;
		// The x2 label blinks, so its color has changed 14 frames later.
		Frames(14);
		Assert.NotEqual(before, Gui.x2score.color);
		Frames(45);
		// A magnet time of 2 is about half drained after 60 frames.
		Assert.InRange(Gui.itemBar1.value, 0.4f, 0.6f);
		Frames(65);
		// When the magnet ends, the x2 slot moves into the first position.
		Assert.Equal("icon_x2", Gui.itemIcon1.spriteName);
		Assert.False(Gui.itemIcon2.enabled);
		GUICallbacks.instance.OnClickUseImpulse();
		Frames(1);
		// Using an impulse finishes a mission, which shows as a score message and on the mission
		// hub.
		Assert.True(Gui.scoreAdd.gameObject.activeSelf && Gui.missionRewardHub.gameObject.activeSelf);
		Assert.Equal("Use an impulse", Gui.scoreAdd.text);
		Frames(70);
		Assert.Equal(0, Gui.missionRewardHub.GetComponent<UIAnchor>().relativeOffset.x);
		Assert.True(Gui.scoreAdd.gradientTop.a < 1);
		Frames(60);
		Assert.False(Gui.scoreAdd.gameObject.activeSelf);
		Assert.True(Gui.missionRewardHub.gameObject.activeSelf);
		Frames(180);
		Assert.False(Gui.missionRewardHub.gameObject.activeSelf);
		Assert.False(Gui.x2score.gameObject.activeSelf);
	}

	[Fact]
	public void PauseShowsPanelAndResumeCountsDownUnlessPausedAgain()
	{
		// With mission 1 done, progress reads 33% and the first label is the undone mission 0.
		Start(before: () => GameData.SaveMissionDone(1, true));
		Race();
		Gui.Pause();
		Assert.True(Gui.panelPause.activeSelf && GameAttribute.gameAttribute.pause);
		Assert.False(Gui.panelPlay.activeSelf);
		Assert.True(Gui.soundBttGP.transform.Find("ON").gameObject.activeSelf);
		Assert.Equal("33%", Gui.progressLbMissionsGP.text);
		Assert.Equal("Use an impulse", Gui.missionLabelsGP[0].text);
		Gui.Resume(3);
		Assert.True(Gui.panelPlay.activeSelf && Gui.countDownAnim.activeSelf);
		Assert.Contains("[audio] CountDown", Said);
		// The three-count lasts between 216 and 226 frames, and the run stays paused until it
		// ends.
		Frames(216);
		Assert.True(GameAttribute.gameAttribute.pause);
		Frames(10);
		Assert.False(GameAttribute.gameAttribute.pause);
		Gui.Pause();
		Gui.Resume(3);
		Frames(60);
		// A pause during the countdown cancels it, and the run stays paused.
		Gui.Pause();
		Assert.False(Gui.countDownAnim.activeSelf);
		Frames(300);
		Assert.True(GameAttribute.gameAttribute.pause);
	}
}

public class MissionTests : PlayerTest
{
	[Fact]
	public void MissionsListBuyAndCountersFinishAGroup()
	{
		Start(before: () => GameData.SaveCoin(2000));
		Gui.OpenMissions();
		Assert.True(Gui.IsMissionsOpen());
		// The first group has two missions at 500 and one at 700.
		Assert.Equal(new[] { "500", "500", "700" }, Gui.buyMissionPrices.Select(l => l.text));
		Assert.Equal(new[] { "Use an impulse", "Use a shield", "Open a mystery box" }, Gui.buyMissionLabelsMM.Select(l => l.text));
		Assert.True(Gui.blueArrowMissionsMM.All(a => a.gameObject.activeSelf));
		Assert.Equal("3", Gui.numberArrowMissionsMM[2].text);
		Assert.Equal(new[] { "0%", "X2" }, new[] { Gui.progressLbMissionsMM.text, Gui.rewardMissionsMM.text });
		Shop.BuyMission(0);
		Shop.BuyMission(1);
		Assert.True(GameData.LoadMissionDone(0) && GameData.LoadMissionDone(1));
		// 2000 − 500 − 500 leaves 1000.
		Assert.Equal(1000, GameData.LoadCoin());
		Assert.True(Gui.greenArrowMissionsMM[1].gameObject.activeSelf);
		Assert.False(Gui.buyMissionButtons[1].isEnabled);
		Assert.Equal(Color.gray, Gui.buyMissionPrices[0].color);
		// Two of three done gives 0.667, shown as 66%.
		Assert.Equal(0.667f, Gui.progressBarMissionsMM.value, 3);
		Assert.Equal("66%", Gui.progressLbMissionsMM.text);
		// A bought box is opened with a tap. This completes mission 2, "Open a mystery box", and
		// with it the first group.
		GUICallbacks.instance.OnClickBuyBox();
		Tap();
		Frames(70);
		Assert.True(GameData.LoadMissionDone(2));
		// The multiplier becomes 2, and the label shows X3 for the next group, whose progress
		// starts at 0%.
		Assert.Equal(2, Missions.instance.GetScoreMultiplyReward());
		Assert.Equal(new[] { "0%", "X3" }, new[] { Gui.progressLbMissionsMM.text, Gui.rewardMissionsMM.text });
		Assert.Equal("Use a full multiply", Gui.buyMissionLabelsMM[0].text);
	}
}
