/*
 * Drives the main menu as a player would, in xUnit facts built on PlayerTest: the loading screen,
 * the rider carousel, store prices, the daily reward, the coins store and the sound option. Each
 * fact starts the game, sometimes seeding saved data in the before callback so it is in place when
 * the scene loads. It then steps frames and reads the GUI and save state. Facts that change the
 * static Screen size put it back in a finally block, so later facts see the original size.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : PlayerTest
{
	[Fact]
	public void LoadingBarFollowsPatternsRefreshesMenuPastHalfThenShowsMenu()
	{
		// Screen size is static and shared by every fact, so the original is kept for the finally
		// block.
		int width = Screen.width, height = Screen.height;
		try
		{
			Start(before: () => GameData.SaveHighScore(1234), frames: 20);
			UIAnchor fog = Gui.fogsU[0].GetComponent<UIAnchor>();
			// With the screen 2000 wide, a relative offset of 0.5 places the fog at 0.5 × 2000 =
			// 1000 once the anchor is applied.
			Screen.width = 2000;
			fog.relativeOffset.x = 0.5f;
			Frames(10);
			Assert.True(Gui.panelLoad.activeSelf);
			Assert.Equal(PatternSystem.instance.GetLoadingPercent() / 100f, Gui.loadingBar.value, 3);
			// Ten frames in, loading is still under way and the anchor has not yet moved the fog.
			Assert.Equal(0, fog.transform.localPosition.x);
			Frames(5);
			Assert.Equal(1000, fog.transform.localPosition.x);
			// The offset changes after the fog has reached 1000. The position staying at 1000, not
			// 500, shows the anchor is not applied again later.
			fog.relativeOffset.x = 0.25f;
			Frames(40);
			Assert.Equal(1000, fog.transform.localPosition.x);
			Assert.False(Gui.panelLoad.activeSelf);
			Assert.True(Gui.IsInitialScreen());
			Assert.Equal("1234", Gui.highScoreIni.text);
			Assert.True(Gui.highScoreIniGO.activeSelf);
			Assert.Equal("English", Gui.language.text);
		}
		finally
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	[Fact]
	public void MenuShowsStorePricesHighScoreAndBadge()
	{
		Start(before: () => GameData.SaveHighScore(77));
		GameData.SaveBadgeNumber(3);
		Gui.InitialScreen();
		// Before the platform is switched, real-money riders show euro prices next to the coin
		// prices.
		Assert.Equal(new[] { "0", "5000", "€0.99", "€1.99" }, Shop.players.Select(p => p.priceText));
		Assert.Equal("77", Gui.highScoreIni.text);
		Assert.True(Gui.badgeSprite[1].activeSelf);
		Assert.Equal("3", Gui.badgeLabel[1].GetComponent<UILabel>().text);
		// On a Windows player the real-money riders show "BUY" and carry a price of -1, while coin
		// prices are unchanged.
		Start(RuntimePlatform.WindowsPlayer);
		Gui.InitialScreen();
		Assert.Equal(new[] { "0", "5000", "BUY", "BUY" }, Shop.players.Select(p => p.priceText));
		Assert.Equal(new[] { 0, 5000, -1, -1 }, Shop.players.Select(p => p.price));
	}

	[Fact]
	public void DragBrowsesRidersWithCameraSoundsCostBarsAndSpring()
	{
		Start(before: () => GameData.SaveNitroLevel(2, 1));
		Transform cam = CameraFollow.instace.transform;
		float z = cam.position.z;
		// Each rider carries its own idle sound, and only the selected rider's should be enabled.
		AudioSource idle0 = Shop.players[0].player.GetComponent<AudioSource>(), idle1 = Shop.players[1].player.GetComponent<AudioSource>();
		Frames(30);
		Assert.Equal(0.6f, idle0.volume, 3);
		Assert.False(Gui.buyCar.gameObject.activeSelf);
		// Drag(30) and Drag(-60) leave the carousel on rider 0, since there is no rider to its
		// left.
		Drag(30);
		Drag(-60);
		Assert.Equal(0, Shop.GetIndexSelect());
		Drag(60);
		Assert.Equal(1, Shop.GetIndexSelect());
		// Moving one rider to the right pulls the camera back by about 5 along z.
		Assert.InRange(cam.position.z, z - 5.3f, z - 4.7f);
		Assert.False(idle0.enabled);
		Assert.True(idle1.enabled);
		Assert.Equal(0.6f, idle1.volume, 3);
		Assert.True(Gui.buyCar.gameObject.activeSelf && Gui.carCoinPrice.gameObject.activeSelf);
		Assert.Equal("5000", Gui.carPrice.text);
		Assert.True(Gui.nitroIni.transform.Find("Bars").Find("2").gameObject.activeSelf);
		Assert.False(Gui.nitroIni.transform.Find("Bars").Find("0").gameObject.activeSelf);
		// Thirty frames later the camera is still moving, from the spring after the drag.
		Vector3 still = cam.position;
		Frames(30);
		Assert.NotEqual(still, cam.position);
		Drag(60);
		Assert.True(Gui.carRealPrice.gameObject.activeSelf);
		Assert.False(Gui.carPrice.gameObject.activeSelf);
		Assert.Equal("€0.99", Gui.carRealPrice.text);
		Drag(60);
		Drag(60);
		Assert.Equal(3, Shop.GetIndexSelect());
		// Only drags that change the selection play Swap. That happens for 0→1, 1→2 and 2→3, so
		// three of the six drags.
		Assert.Equal(3, Said.Split("[audio] Swap").Length - 1);
	}

	[Fact]
	public void DailyRewardAfterADayIsClaimedAndResetsAfterTwo()
	{
		Start(before: () =>
		{
			// A claim 30 hours ago with a count of 2 offers the next day, so the third icon, worth
			// 300, is active.
			GameData.SaveTimeDailyReward(DateTime.UtcNow.AddHours(-30).Ticks);
			GameData.SaveNumDailyReward(2);
		});
		Assert.True(Gui.IsDailyRewardOpen());
		Assert.Equal(new[] { "100", "200", "300", "500", "1000" }, Gui.dailyRewardAmount.Select(l => l.text));
		Assert.Equal(new[] { false, false, true, false, false }, Gui.dailyRewardActiveIcon.Select(i => i.gameObject.activeSelf));
		Assert.False(Gui.dailyRewardInactiveIcon[2].gameObject.activeSelf);
		DailyReward.instance.ClaimReward();
		// Starting from no coins, claiming the third day leaves exactly 300.
		Assert.Equal(300, GameData.LoadCoin());
		Assert.Equal("300", Gui.totalCoins[0].text);
		Assert.False(Gui.IsDailyRewardOpen());
		Assert.Equal(3, GameData.LoadNumDailyReward());
		// After 50 hours the count drops back to 0 and the panel is not open right after start.
		// Opening the menu then shows it from the first day.
		Start(before: () => GameData.SaveTimeDailyReward(DateTime.UtcNow.AddHours(-50).Ticks));
		Assert.False(Gui.IsDailyRewardOpen());
		Assert.Equal(0, GameData.LoadNumDailyReward());
		Gui.InitialScreen();
		Assert.True(Gui.IsDailyRewardOpen());
		Assert.True(Gui.dailyRewardActiveIcon[0].gameObject.activeSelf);
	}

	[Fact]
	public void CoinsStoreOpensOverMenuShopAndScoreAndClosesBack()
	{
		Start();
		// The store hides whichever of the menu, shop or score panel was open, and closing it
		// shows that same panel again.
		Gui.OpenCoinsAndBills();
		Assert.False(Gui.panelInicio.activeSelf);
		Assert.True(Gui.panelCoinsAndBills.activeSelf);
		Assert.Equal(new[] { "€0.99", "€2.99", "€4.99" }, Gui.buyCoinsPrice.Select(l => l.text));
		Assert.Equal(new[] { "€0.99", "€2.99", "€4.99" }, Gui.buyBillsPrice.Select(l => l.text));
		Assert.Equal(new[] { "5000", "15000", "50000" }, Gui.buyCoinsAmount.Select(l => l.text));
		Assert.Equal("€1.99", Gui.noAdsBuyCoins.text);
		Gui.CloseCoinsAndBills();
		Assert.True(Gui.panelInicio.activeSelf);
		Assert.False(Gui.panelCoinsAndBills.activeSelf);
		Gui.ShopScreen();
		Gui.OpenCoinsAndBills();
		Assert.False(Gui.panelTienda.activeSelf);
		Gui.CloseCoinsAndBills();
		Assert.True(Gui.panelTienda.activeSelf);
		Gui.InitialScreen();
		Race();
		// Zero life ends the run, and 320 frames leave time for the score panel to appear.
		GameAttribute.gameAttribute.life = 0;
		Frames(320);
		Assert.True(Gui.panelScore.activeSelf);
		Gui.OpenCoinsAndBills();
		Assert.False(Gui.panelScore.activeSelf);
		Assert.False(Gui.cameraScore.activeSelf);
		Gui.CloseCoinsAndBills();
		Assert.True(Gui.panelScore.activeSelf);
		Assert.True(Gui.cameraScore.activeSelf);
	}

	[Fact]
	public void SoundButtonFollowsSettingSavesItAndSilencesSounds()
	{
		Start();
		Drag(60);
		Assert.Contains("[audio] Swap", Said);
		Gui.OpenOptions();
		Assert.True(Gui.panelOptions.activeSelf);
		Assert.False(Gui.panelInicio.activeSelf);
		Assert.True(Gui.soundBttMM.transform.Find("ON").gameObject.activeSelf);
		GUICallbacks.instance.OnClickSound();
		Assert.True(Gui.soundBttMM.transform.Find("OFF").gameObject.activeSelf);
		Assert.False(Gui.soundBttMM.transform.Find("ON").gameObject.activeSelf);
		Gui.CloseOptions();
		Assert.True(Gui.panelInicio.activeSelf);
		Assert.False(Gui.panelOptions.activeSelf);
		// Clearing the captured output lets the next assertion see only what the following drag
		// printed.
		Forget();
		Drag(60);
		Assert.Equal(2, Shop.GetIndexSelect());
		Assert.DoesNotContain("[audio] Swap", Said);
		// A fresh start still shows OFF, so the sound setting is saved between starts.
		Start();
		Gui.OpenOptions();
		Assert.True(Gui.soundBttMM.transform.Find("OFF").gameObject.activeSelf);
		Assert.False(Gui.soundBttMM.transform.Find("ON").gameObject.activeSelf);
	}
}
