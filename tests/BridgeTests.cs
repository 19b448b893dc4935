/*
 * Drives the Bridge through billing, Google Play Games, dialogs and notifications, analytics,
 * Heyzap ads and Playhaven. Each callback it raises is recorded in a list, and calls that only
 * print are checked against the text gathered in printed. Tests that replace static Bridge
 * callbacks keep the old ones and restore them in finally, and the event tests detach their
 * handlers, because this static state outlives a test. An event reaches its callback only after
 * addEventListener for its id, which several tests show by removing a listener and repeating a
 * call.
 */
using System;
using System.Collections.Generic;
using AlleTro;
using UnionAssets.FLE;
using Xunit;

public class BridgeTests : SceneTest
{
	const string Pack = "com.alletro.cartoondirtbikerunner.pileofcoins";

	[Fact]
	public void BillingLoadsPricesBuysConsumesAndMapsResponses()
	{
		var seen = new List<string>();
		var connected = Bridge.OnBillingConnected;
		var retrieved = Bridge.OnRetrieveProductFinished;
		var bought = Bridge.OnTransactionComplete;
		var consumed = Bridge.OnProductConsumed;
		Bridge.OnBillingConnected = ok => seen.Add("connected " + ok);
		Bridge.OnRetrieveProductFinished = ok => seen.Add("products " + ok);
		Bridge.OnTransactionComplete = (empty, sku, id, ok) => seen.Add("bought " + sku + " " + id + " " + ok);
		Bridge.OnProductConsumed = (ok, sku, id) => seen.Add("consumed " + sku + " " + id + " " + ok);
		try
		{
			Start(UnityEngine.RuntimePlatform.WindowsPlayer);
			foreach (string id in new[] { Bridge.BillingSetupFinished, Bridge.RetrieveProductFinished, Bridge.ProductPurchased, Bridge.ProductConsumed })
				Bridge.addEventListener(id);
			Bridge.addProduct(Pack);
			Bridge.addProduct("com.alletro.cartoondirtbikerunner.noads");
			// Before the store is loaded, a price reads BUY. After loading, an unknown product
			// still falls back to BUY.
			Assert.Equal("BUY", Bridge.getProductLocalizedPrice(Pack));
			Bridge.loadStore();
			Bridge.RetrieveProducDetails();
			Assert.True(Bridge.IsConnected && Bridge.IsStoreLoaded);
			Assert.Equal("€2.99", Bridge.getProductLocalizedPrice(Pack));
			Assert.Equal("€1.99", Bridge.getProductLocalizedPrice("com.alletro.cartoondirtbikerunner.noads"));
			Assert.Equal("BUY", Bridge.getProductLocalizedPrice("unknown"));
			// PayNextPurchase lets only the next purchase through. The second buyProduct fails
			// with BillingUnavailable, and the Consume after it then reports ItemNotOwned.
			AndroidInAppPurchaseManager.instance.PayNextPurchase();
			Bridge.buyProduct(Pack);
			Assert.True(Bridge.IsProductPurchased(Pack));
			Bridge.Consume(Pack);
			Assert.False(Bridge.IsProductPurchased(Pack));
			Bridge.buyProduct(Pack);
			Bridge.Consume(Pack);
			Bridge.removeEventListener(Bridge.ProductPurchased);
			// The ProductPurchased listener is gone, so this purchase adds nothing to seen.
			Bridge.buyProduct(Pack);
			// A successful purchase or consume passes an empty id, hence the two spaces before
			// True.
			Assert.Equal(new[] { "connected True", "products True", "bought " + Pack + "  True", "consumed " + Pack + "  True",
				"bought " + Pack + " " + Bridge.BillingResponseResultBillingUnavailable + " False",
				"consumed " + Pack + " " + Bridge.BillingResponseResultItemNotOwned + " False" }, seen);
		}
		finally
		{
			Bridge.OnBillingConnected = connected;
			Bridge.OnRetrieveProductFinished = retrieved;
			Bridge.OnTransactionComplete = bought;
			Bridge.OnProductConsumed = consumed;
		}
	}

	[Fact]
	public void GooglePlayGamesConnectsAndLoadsTheAskedBoardsScore()
	{
		var seen = new List<string>();
		var auth = Bridge.OnGameCenterAuth;
		var scored = Bridge.OnScoreLoaded;
		var gone = Bridge.OnPlayerDisconnected;
		Bridge.OnGameCenterAuth = ok => seen.Add("auth " + ok);
		Bridge.OnScoreLoaded = (ok, score) => seen.Add("score " + score);
		Bridge.OnPlayerDisconnected = () => seen.Add("gone");
		try
		{
			Start();
			foreach (string id in new[] { Bridge.GameCenterPlayerAuthenticated, Bridge.GameCenterLeaderboardScoreLoaded, Bridge.PlayerDisconnected })
				Bridge.addEventListener(id);
			// Connecting raises auth True once. The later initGameCenterManager, made after the
			// auth listener is removed, adds no entry.
			Bridge.initGameCenterManager();
			Assert.True(Bridge.IsPlayerConnected);
			Bridge.reportScore(500, "runs");
			Bridge.reportScore(900, "coins");
			// Each board keeps its own score: loading coins and then runs yields 900 and then 500.
			Bridge.loadCurrentPlayerScore("coins");
			Bridge.loadCurrentPlayerScore("runs");
			// Dispatching player_disconnected on the connection stands for a lost player and
			// yields gone.
			GooglePlayConnection.instance.dispatch("player_disconnected");
			Bridge.removeEventListener(Bridge.GameCenterPlayerAuthenticated);
			Bridge.initGameCenterManager();
			Bridge.showLeaderboard("runs");
			Bridge.UnlockAchievement("first-run");
			Assert.Equal(new[] { "auth True", "score 900", "score 500", "gone" }, seen);
			Assert.Contains("shows leaderboard runs", printed.ToString());
			Assert.Contains("achievement unlocked: first-run", printed.ToString());
		}
		finally
		{
			Bridge.OnGameCenterAuth = auth;
			Bridge.OnScoreLoaded = scored;
			Bridge.OnPlayerDisconnected = gone;
		}
	}

	[Fact]
	public void DeviceShowsSchedulesAndAnswersDialogsAndMessages()
	{
		Start();
		var answers = new List<string>();
		Bridge.showMessage("Hello", "world");
		Dialog.Create("Buy?", "a pack", "Yes", "No").OnComplete += yes => answers.Add("dialog " + yes);
		Dialog.Create("Again?", "a pack", "Yes", "No").OnComplete += yes => answers.Add("dialog " + yes);
		Message.Create("Note", "closed").OnComplete += () => answers.Add("message");
		// AnswerLast answers the newest open pop-up. So ok closes the Message, no closes the
		// Again? dialog and yes closes the Buy? dialog, hence the reversed order asserted below.
		Assert.True(AndroidPopUp.AnswerLast("ok"));
		Assert.True(AndroidPopUp.AnswerLast("no"));
		Assert.True(AndroidPopUp.AnswerLast("yes"));
		Bridge.ScheduleNotification(3600, "Come back", true, 1);
		Bridge.CancelAllLocalNotifications();
		Bridge.sendMail("Hi", "a@b.c");
		Bridge.viewStoreProduct("market://details?id=x");
		Bridge.EnableImmersiveMode();
		Assert.Equal(new[] { "message", "dialog False", "dialog True" }, answers);
		string log = printed.ToString();
		foreach (string line in new[] { "[message] Hello: world", "scheduled in 3600 s: Endless Runner - Come back", "all local notifications cancelled",
			"[mail] to a@b.c, subject 'Hi'", "[open url] market://details?id=x", "immersive mode enabled" })
			Assert.Contains(line, log);
	}

	[Fact]
	public void AnalyticsGetsEachCallAndTheUpgradedLevel()
	{
		// These values are saved before the scene loads: coins, Nitro at level 2 and MultScore at
		// level 1. Magnet is left unsaved.
		Start(before: () => { GameData.SaveCoin(10000); GameData.SaveNitroLevel(2, 0); GameData.SaveMultScoreLevel(1, 0); });
		Bridge bridge = GUICallbacks.instance.bridge;
		bridge.startSessionGoogleAnalytics();
		// Collection is turned off between the two sessions, so the second session prints off. The
		// on line therefore appears once, which the Split length of 2 checks.
		Bridge.EnableAdvertisingIdCollection(false);
		bridge.startSessionGoogleAnalytics();
		bridge.logEventGoogleAnalytics("A", "b");
		bridge.logEventGoogleAnalytics("A", "b", "c");
		bridge.logEventGoogleAnalytics("A", "b", "c", 7);
		bridge.logScreenGoogleAnalytics("Shop");
		foreach (string powerUp in new[] { "Nitro", "Magnet", "MultScore" })
			GUICallbacks.instance.OnClickUpgrade(powerUp);
		string log = printed.ToString();
		// A missing label prints as an empty field, ending the line after the last slash. Carriage
		// returns are stripped so the newline checks hold on any platform. Each upgrade logs one
		// level above the saved one: Nitro 2 to 3, the unsaved Magnet to 1, MultScore 1 to 2 under
		// the name ScoreX2.
		foreach (string line in new[] { "tracking started", "advertising id collection on", "advertising id collection off", "event A / b / \n",
			"event A / b / c\n", "event A / b / c = 7", "view Shop", "Nitro / Player: 01 - Level: 3", "Magnet / Player: 01 - Level: 1",
			"ScoreX2 / Player: 01 - Level: 2" })
			Assert.Contains(line, log.Replace("\r", ""));
		Assert.Equal(2, log.Split("advertising id collection on").Length);
	}

	[Fact]
	public void HeyzapStatesReachTheListenerDelegates()
	{
		Start();
		var states = new List<string>();
		Action<string, string> listen = (state, tag) => states.Add(tag + " " + state);
		Bridge.InterstitialAdDisplayListenerDelegate += listen;
		Bridge.VideoAdDisplayListenerDelegate += listen;
		Bridge.IncentivizedAdDisplayListenerDelegate += listen;
		try
		{
			Bridge.startHeyzapAds("pub", "other");
			Bridge.startHeyzapAds("pub", Bridge.FlagDisableAutomaticFetching);
			foreach (string kind in new[] { Bridge.InterstitialAdDisplayListenerHeyzap, Bridge.VideoAdDisplayListenerHeyzap, Bridge.IncentivizedAdDisplayListenerHeyzap })
				Bridge.setDisplayListenerHeyzapAds(kind);
			Bridge.fetchHZInterstitialAd("i");
			Bridge.showHZInterstitialAd("i");
			// Showing a video before any fetch reports failed. After fetchHZVideoAd, the same call
			// reports show and then hide.
			Bridge.showHZVideoAd("v");
			Bridge.fetchHZVideoAd("v");
			Bridge.showHZVideoAd("v");
			Bridge.fetchHZIncentivizedAd("r");
			// A fetched incentivized ad is available until it is shown. Showing it reports
			// incentivized_result_complete between show and hide.
			Assert.True(Bridge.isAvailableHZIncentivizedAd("r"));
			Bridge.showHZIncentivizedAd("r");
			Assert.False(Bridge.isAvailableHZIncentivizedAd("r"));
			Bridge.showMediationTestSuiteHeyzapAds();
			Assert.Equal(new[] { "i show", "i hide", "v failed", "v show", "v hide", "r show", "r incentivized_result_complete", "r hide" }, states);
			// Split gives one more part than there are matches, so this counts both startHeyzapAds
			// calls, whatever flag each one passed.
			Assert.Equal(2, printed.ToString().Split("[heyzap] started").Length - 1);
			Assert.Contains("mediation test suite shown", printed.ToString());
		}
		finally
		{
			Bridge.InterstitialAdDisplayListenerDelegate -= listen;
			Bridge.VideoAdDisplayListenerDelegate -= listen;
			Bridge.IncentivizedAdDisplayListenerDelegate -= listen;
		}
	}

	[Fact]
	public void PlayhavenEventsReachTheBridgeAndTheBadgeTheMenu()
	{
		Start();
		// The menu badge already shows 1 after loading, before any Playhaven call.
		Assert.True(Gui.badgeSprite[0].activeSelf);
		Assert.Equal("1", Gui.badgeLabel[0].GetComponent<UILabel>().text);
		var seen = new List<string>();
		Action<int> count = n => seen.Add("badge " + n);
		Action<string, string> dismissed = (placement, reason) => seen.Add("dismissed " + placement);
		Bridge.badgeCountRequestSucceededEventPlayhaven += count;
		Bridge.contentDismissedEventPlayhaven += dismissed;
		Bridge.SubscribeDelegatesPlayhaven();
		Bridge.requestAppOpenPlayhaven();
		Bridge.sendContentRequestPlayhaven("more_games", true);
		// The badge count of 0 reaches the handler, hides the menu badge and is saved, as the last
		// asserts check.
		Bridge.getContentBadgeNumberPlayhaven("more_games");
		Bridge.UnsubscribeDelegatesPlayhaven();
		Bridge.badgeCountRequestSucceededEventPlayhaven -= count;
		Bridge.contentDismissedEventPlayhaven -= dismissed;
		// After unsubscribing, this request reaches neither handler.
		Bridge.sendContentRequestPlayhaven("store", true);
		Assert.Equal(new[] { "dismissed more_games", "badge 0" }, seen);
		Assert.Contains("[playhaven] app open reported", printed.ToString());
		Assert.False(Gui.badgeSprite[0].activeSelf);
		Assert.Equal(0, GameData.LoadBadgeNumber());
	}
}
