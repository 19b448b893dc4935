/*
 * Checks shop edge cases against saved progress: maxed upgrades, shortfalls in nuts or coins,
 * unpaid store purchases and mystery-box draws. Each test seeds saves in Start's before callback,
 * drives GUICallbacks or Shop directly, then reads back saved values and the labels and popups the
 * player sees.
 */
using UnityEngine;
using Xunit;

public class ShopRules : PlayerTest
{
	[Fact]
	public void TopLevelUpgradeReadsDashesAndBuysNothing()
	{
		Start(before: () =>
		{
			GameData.SaveNitroLevel(5, 0);
			GameData.SaveMultScoreLevel(4, 0);
			GameData.SaveCoin(100000);
			GameData.SaveBill(90);
		});
		Gui.ShopScreen();
		// Nitro at level 5 is the top and reads dashes, while MultScore at level 4 still costs 40
		// nuts.
		Assert.Equal(new[] { "---", "40" }, new[] { Gui.nitroPrice.text, Gui.multScorePrice.text });
		Assert.False(Gui.nitroPrice.transform.parent.GetComponent<UIButton>().isEnabled);
		Assert.False(Gui.nitroCoinPrice.gameObject.activeSelf || Gui.nitroBillPrice.gameObject.activeSelf);
		Assert.True(Gui.multScoreBillPrice.gameObject.activeSelf);
		GUICallbacks.instance.OnClickUpgrade("Nitro");
		Assert.Equal(5, GameData.LoadNitroLevel(0));
		Assert.Equal(100000, GameData.LoadCoin());
		// The first click pays 40 and reaches level 5, so the second finds the top and charges
		// nothing, leaving 90 - 40 = 50 nuts.
		GUICallbacks.instance.OnClickUpgrade("MultScore");
		GUICallbacks.instance.OnClickUpgrade("MultScore");
		Assert.Equal(5, GameData.LoadMultScoreLevel(0));
		Assert.Equal(50, GameData.LoadBill());
		Assert.Equal("---", Gui.multScorePrice.text);
		Assert.True(Gui.multScoreShop.transform.Find("Bars").Find("5").gameObject.activeSelf);
		Assert.DoesNotContain("[dialog]", Said);
	}

	[Fact]
	public void ShortOfNutsOffersTheSmallestPackThatCoversOrNoneWhenNoneIsBigEnough()
	{
		Start(before: () =>
		{
			GameData.SaveMultScoreLevel(3, 0);
			GameData.SaveBill(5);
		});
		GUICallbacks.instance.OnClickUpgrade("MultScore");
		// The level-3 price is 30 nuts, so 5 saved leaves a shortfall of 25, and the 60-nut pack
		// is the one offered.
		Assert.Contains("[dialog] Not enough nuts: You need 25 more nuts. Buy 60 nuts for €2.99? [Yes = yes / No = no]", Said);
		Assert.Equal(3, GameData.LoadMultScoreLevel(0));
		Assert.True(AndroidPopUp.AnswerLast("no"));
		Assert.DoesNotContain("[billing]", Said);
		Forget();
		// Asking for 206 nuts shows nothing and leaves no popup to answer.
		Shop.AskForBillsPackage(206);
		Assert.Equal("", Said);
		Assert.False(AndroidPopUp.AnswerLast("no"));
	}

	[Fact]
	public void ShortWhileTheStoreIsNotReadyShowsAMessageInstead()
	{
		// On WindowsPlayer the 1000-coin box with 100 saved gives a plain message instead of a
		// pack offer, and the box panel stays closed.
		Start(RuntimePlatform.WindowsPlayer, () => GameData.SaveCoin(100));
		GUICallbacks.instance.OnClickBuyBox();
		Assert.Contains("[message] Not enough coins: You need 900 more coins. The store is not ready yet", Said);
		Assert.DoesNotContain("[dialog]", Said);
		Assert.False(Gui.panelBox.activeSelf);
		Assert.Equal(100, GameData.LoadCoin());
	}

	[Fact]
	public void UnpaidPackPurchaseCreditsNothingAndClearsBuying()
	{
		Start();
		GUICallbacks.instance.OnClickBuyBox();
		// Accepting the offer without PayNextPurchase makes the store report the purchase unpaid,
		// so no coins arrive.
		Assert.True(AndroidPopUp.AnswerLast("yes"));
		Assert.Contains("[billing] purchase com.alletro.cartoondirtbikerunner.stackofcoins: unpaid", Said);
		Assert.False(Shop.buying);
		Assert.Equal(0, GameData.LoadCoin());
		Assert.Equal("0", Gui.totalCoins[0].text);
		Assert.False(Gui.panelBox.activeSelf);
	}

	[Fact]
	public void BoxSkipsCappedItemsAndPaysByAmountTier()
	{
		// Shields and full multiplys are saved at 10 and impulses at 9; across the four draws only
		// impulses grow, 9 + 4 = 13.
		Start(before: () =>
		{
			GameData.SaveShields(10);
			GameData.SaveImpulses(9);
			GameData.SaveFullMultiplys(10);
		});
		(ShopCharacter.BoxItem, int) Open(int seed)
		{
			// Seeding Random fixes which item and amount each box gives.
			UnityEngine.Random.InitState(seed);
			ShopCharacter.BoxItemInfo info = Shop.UseBox();
			return (info.item, info.amount);
		}
		Assert.Equal((ShopCharacter.BoxItem.Impulse, 4), Open(14));
		Assert.Equal(13, GameData.LoadImpulses());
		Assert.Equal(10, GameData.LoadShields());
		Assert.Equal((ShopCharacter.BoxItem.Coin, 200), Open(43));
		Assert.Equal(200, GameData.LoadCoin());
		Assert.Equal((ShopCharacter.BoxItem.Bill, 1), Open(56));
		Assert.Equal((ShopCharacter.BoxItem.Bill, 7), Open(31));
		Assert.Equal(8, GameData.LoadBill());
		Assert.Equal(new[] { 10, 13, 10 }, new[] { GameData.LoadShields(), GameData.LoadImpulses(), GameData.LoadFullMultiplys() });
		Assert.Equal(4, GameData.LoadTotalMagicBoxes());
	}
}
