/*
 * Drives the shop through whole purchase flows: coin buys that fall short and get a pack offer,
 * euro buys through the store bridge, upgrades for the browsed rider and the mystery box
 * animation. Store purchases stay unpaid unless PayNextPurchase is called just before them, so
 * each paid step is preceded by that call.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : PlayerTest
{
	/// <summary>
	/// Store product ids in these tests are this prefix plus a product name.
	/// </summary>
	const string Id = "com.alletro.cartoondirtbikerunner.";

	[Fact]
	public void BuyCarShortGetsPackOfferThenPaysCoinsAndEurosGoToStore()
	{
		Start(before: () => GameData.SaveCoin(4000));
		// Dragging by 60 browses to the next rider, so the purchase targets players[1].
		Drag(60);
		Shop.BuyCar();
		// The car costs 5000 against 4000 saved, and the offered 5000-coin pack covers the 1000
		// gap.
		Assert.Contains("[dialog] Not enough coins: You need 1000 more coins. Buy 5000 coins for €0.99?", Said);
		Assert.False(Shop.players[1].isUnLock);
		// Marks the next store purchase paid, so accepting the offer credits 4000 + 5000 = 9000.
		AndroidInAppPurchaseManager.instance.PayNextPurchase();
		AndroidPopUp.AnswerLast("yes");
		Assert.Equal(9000, GameData.LoadCoin());
		Shop.BuyCar();
		Assert.Equal(4000, GameData.LoadCoin());
		Assert.Equal("4000", Gui.totalCoins[0].text);
		Assert.True(Shop.players[1].isUnLock);
		Assert.True(GameData.LoadUnlockCar(1));
		Assert.False(Gui.buyCar.gameObject.activeSelf);
		Drag(60);
		Shop.BuyCar();
		// The next rider is sold for euros through the store; left unpaid, it stays locked and
		// coins are untouched.
		Assert.Contains("[billing] purchase " + Id + "thirdplayer: unpaid", Said);
		Assert.False(Shop.players[2].isUnLock);
		Assert.Equal(4000, GameData.LoadCoin());
	}

	[Fact]
	public void PaidPurchasesCreditAfterConsumeAndStoreLoadRestoresAndRefunds()
	{
		Start(before: () =>
		{
			GameData.SaveUnlockCar(true, 3);
			GameData.SaveCoinsx2(true);
		});
		// Flags saved before Start read false once the game is up, so the saved values alone
		// unlock nothing.
		Assert.False(Shop.players[3].isUnLock);
		Assert.False(GameData.LoadUnlockCar(3));
		Assert.False(GameData.LoadCoinsx2());
		AndroidInAppPurchaseManager.instance.PayNextPurchase();
		AlleTro.Bridge.buyProduct(Id + "noads");
		AndroidInAppPurchaseManager.instance.PayNextPurchase();
		AlleTro.Bridge.buyProduct(Id + "doublecoins");
		// Both one-time purchases mark their labels on the shop and coin screens as done.
		foreach (UILabel label in new[] { Gui.noAdsShop, Gui.noAdsBuyCoins, Gui.coinsx2Shop, Gui.coinsx2BuyCoins })
		{
			Assert.Equal("DONE!", label.text);
			Assert.Equal(Color.gray, label.color);
		}
		Assert.False(Gui.noAdsBttShop.isEnabled || Gui.coinsx2BttBuyCoins.isEnabled);
		Assert.True(GameData.LoadNoAds() && GameController.instace.coinsx2);
		AndroidInAppPurchaseManager.instance.PayNextPurchase();
		AlleTro.Bridge.buyProduct(Id + "heapofnuts");
		// The nuts pack credits 60 and afterwards no longer counts as purchased.
		Assert.Equal(60, GameData.LoadBill());
		Assert.False(AlleTro.Bridge.IsProductPurchased(Id + "heapofnuts"));
		AndroidInAppPurchaseManager.instance.PayNextPurchase();
		AlleTro.Bridge.buyProduct(Id + "fourthplayer");
		Assert.True(Shop.players[3].isUnLock);
		// Clearing the local flags and then finishing store setup brings them back from the
		// store's purchase state.
		GameData.SaveNoAds(false);
		GameData.SaveUnlockCar(false, 3);
		AlleTro.Bridge.addEventListener(AlleTro.Bridge.BillingSetupFinished);
		AlleTro.Bridge.loadStore();
		Assert.True(GameData.LoadNoAds());
		Assert.True(GameData.LoadUnlockCar(3));
	}

	[Fact]
	public void UpgradesLevelUpTheBrowsedRiderAndShortOnesOfferAPack()
	{
		// With 2000 coins, one level of each upgrade costs 1500 in all, leaving 500.
		Start(before: () => GameData.SaveCoin(2000));
		Drag(60);
		Gui.ShopScreen();
		GUICallbacks.instance.OnClickUpgrade("Nitro");
		GUICallbacks.instance.OnClickUpgrade("Magnet");
		GUICallbacks.instance.OnClickUpgrade("MultScore");
		// Upgrades go to the browsed rider 1, and rider 0 stays at level 0.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { GameData.LoadNitroLevel(1), GameData.LoadMagnetLevel(1), GameData.LoadMultScoreLevel(1) });
		Assert.Equal(0, GameData.LoadNitroLevel(0));
		Assert.Equal(500, GameData.LoadCoin());
		Assert.Equal("500", Gui.totalCoins[1].text);
		Assert.Equal(new[] { "1000", "800", "1200" }, new[] { Gui.nitroPrice.text, Gui.magnetPrice.text, Gui.multScorePrice.text });
		foreach (GameObject item in new[] { Gui.nitroShop, Gui.magnetIni, Gui.multScoreShop })
		{
			Assert.True(item.transform.Find("Bars").Find("1").gameObject.activeSelf);
			Assert.False(item.transform.Find("Bars").Find("0").gameObject.activeSelf);
		}
		// Rider index 1 is reported as player 02.
		Assert.Contains("[analytics] event Item Upgraded / Magnet / Player: 02 - Level: 1", Said);
		// Level 2 of MultScore costs 1200 against 500, a 700 shortfall, so the level stays at 1.
		GUICallbacks.instance.OnClickUpgrade("MultScore");
		Assert.Equal(1, GameData.LoadMultScoreLevel(1));
		Assert.Contains("You need 700 more coins. Buy 5000 coins for €0.99?", Said);
	}

	[Fact]
	public void MysteryBoxIsPaidOpenedByATapAndGivesANamedReward()
	{
		Start(before: () => GameData.SaveCoin(1500));
		// The box costs 1000, taken at once from 1500.
		GUICallbacks.instance.OnClickBuyBox();
		Assert.Equal(500, GameData.LoadCoin());
		Assert.True(Gui.panelBox.activeSelf && Gui.cameraItemBox.activeSelf);
		Assert.Equal("Tap to open the box", Gui.textBoxTap.text);
		// Seeding Random before the tap fixes the reward to 3000 coins.
		UnityEngine.Random.InitState(21);
		Tap();
		// The opening sound plays within 30 frames, the reward appears and is credited by frame 61
		// (500 + 3000 = 3500), and the reward sound follows by frame 113.
		Frames(30);
		Assert.Contains("[audio] BoxOpen", Said);
		Assert.False(Gui.boxCoin.activeSelf);
		Frames(31);
		Assert.True(Gui.boxCoin.activeSelf);
		Assert.Equal("3000 coins", Gui.textBoxItem.text);
		Assert.Equal(3500, GameData.LoadCoin());
		Assert.DoesNotContain("[audio] BoxReward", Said);
		Frames(52);
		Assert.Contains("[audio] BoxReward", Said);
		Assert.Equal("Tap to continue", Gui.textBoxTap.text);
		Assert.True(Gui.textBoxItem.enabled);
		Tap();
		Assert.False(Gui.panelBox.activeSelf || Gui.cameraItemBox.activeSelf);
	}

	[Fact]
	public void ShopTabsShowPricesIconsAndStoreButtons()
	{
		Start();
		// Opens on the upgrades tab with default prices, and store items show their euro prices.
		Gui.ShopScreen();
		Assert.True(Gui.panelTienda.activeSelf && Gui.nitroShop.activeSelf);
		Assert.False(Gui.boxShop.activeSelf || Gui.panelInicio.activeSelf);
		Assert.Equal(Color.gray, Gui.showUpgradeItemsIcon.color);
		Assert.Equal("500", Gui.nitroPrice.text);
		Assert.True(Gui.nitroCoinPrice.gameObject.activeSelf);
		Assert.Equal(new[] { "€1.99", "€2.99" }, new[] { Gui.noAdsShop.text, Gui.coinsx2Shop.text });
		Assert.True(Gui.noAdsBttShop.isEnabled && Gui.coinsx2BttShop.isEnabled);
		Gui.ShowSingleUseItemsShop();
		Assert.True(Gui.boxShop.activeSelf && Gui.fullMultiplyShop.activeSelf);
		Assert.False(Gui.nitroShop.activeSelf);
		Assert.Equal(Color.gray, Gui.showSingleItemsIcon.color);
		Assert.Equal(new[] { "1000", "250", "300", "5" }, new[] { Gui.boxPrice, Gui.impulsePrice, Gui.shieldPrice, Gui.fullMultiplyPrice }.Select(l => l.text));
		Assert.True(Gui.impulseCoinPrice.gameObject.activeSelf && Gui.fullMultiplyBillPrice.gameObject.activeSelf);
		Assert.False(Gui.impulseBillPrice.gameObject.activeSelf || Gui.fullMultiplyCoinPrice.gameObject.activeSelf);
		// A second Start on WindowsPlayer with double coins saved: here the saved flag holds, and
		// no-ads reads BUY instead of a price.
		Start(RuntimePlatform.WindowsPlayer, () => GameData.SaveCoinsx2(true));
		Gui.ShopScreen();
		Assert.False(Gui.coinsx2BttShop.isEnabled);
		Assert.Equal("DONE!", Gui.coinsx2Shop.text);
		Assert.Equal(Color.gray, Gui.coinsx2Shop.color);
		Assert.Equal("BUY", Gui.noAdsShop.text);
		Assert.True(Gui.noAdsBttShop.isEnabled);
	}
}
