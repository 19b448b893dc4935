/*
 * Connects the in-app store, rewarded ads and the badge count on Android, and passes their results
 * to ShopCharacter, GameController and the GUI singletons. Start registers the static callbacks
 * and listeners, adds every product, then loads the store. Once billing connects, product details
 * are fetched and OnRetrieveProductFinished reconciles ownership with the saved data. One-off
 * products unlock as soon as the transaction completes, while coin and nut packs are consumed
 * first and credited in OnProductConsumed.
 */
using UnityEngine;
using AlleTro;

/// <summary>
/// Starts the store, the ads and Playhaven on Android, and hands their results on to the shop and
/// the menus.
/// </summary>
public class AppEventHandler : MonoBehaviour
{
	public static string gameName = "Endless Runner";

	private const string noAdsId = "com.alletro.cartoondirtbikerunner.noads";
	private const string coinsx2Id = "com.alletro.cartoondirtbikerunner.doublecoins";
	private const string badgePlacement = "more_games";

	/// <summary>
	/// Positions matter. Entries 0 and 1 are the no-ads and double-coins products, 2 and 3 are the
	/// characters GetPlayerId returns, and the last six are the packs that OnProductConsumed tells
	/// apart by suffix.
	/// </summary>
	private static readonly string[] productIds = new string[] { noAdsId, coinsx2Id,
		"com.alletro.cartoondirtbikerunner.thirdplayer", "com.alletro.cartoondirtbikerunner.fourthplayer",
		"com.alletro.cartoondirtbikerunner.stackofcoins", "com.alletro.cartoondirtbikerunner.pileofcoins", "com.alletro.cartoondirtbikerunner.vaultofcoins",
		"com.alletro.cartoondirtbikerunner.bunchofnuts", "com.alletro.cartoondirtbikerunner.heapofnuts", "com.alletro.cartoondirtbikerunner.crateofnuts" };

	public string heyzapId;
	public string playhavenToken;
	public string playhavenSecret;

	/// <summary>
	/// Set when the save-me ad completes, and cleared only by ResetSaveMeVideoComplete. It must be
	/// reset before each save-me video, or an earlier completion counts again.
	/// </summary>
	private static bool saveMeVideoComplete;

	/// <summary>
	/// The store product of a character sold for real money: characters 2 and 3.
	/// </summary>
	public static string GetPlayerId(int index)
	{
		return index == 2 || index == 3 ? productIds[index] : string.Empty;
	}

	public static void ResetSaveMeVideoComplete()
	{
		saveMeVideoComplete = false;
	}

	void Start()
	{
		// On any other platform nothing is registered, so none of the handlers below run.
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		// The callbacks are set before loadStore so that results coming from it are handled.
		Bridge.OnBillingConnected = OnBillingConnected;
		Bridge.OnRetrieveProductFinished = OnRetrieveProductFinished;
		Bridge.OnTransactionComplete = OnTransactionComplete;
		Bridge.OnProductConsumed = OnProductConsumed;
		Bridge.addEventListener(Bridge.BillingSetupFinished);
		Bridge.addEventListener(Bridge.ProductPurchased);
		Bridge.addEventListener(Bridge.ProductConsumed);
		foreach (string id in productIds)
		{
			Bridge.addProduct(id);
		}
		Bridge.loadStore();

		Bridge.startHeyzapAds(heyzapId, Bridge.FlagDisableAutomaticFetching);
		Bridge.setDisplayListenerHeyzapAds(Bridge.IncentivizedAdDisplayListenerHeyzap);
		Bridge.IncentivizedAdDisplayListenerDelegate += OnIncentivizedAd;

		Bridge.initPlayhaven(playhavenToken, playhavenSecret);
		// The Bridge hands its delegates to Playhaven as they are when subscribing, so the handler
		// is added first.
		Bridge.badgeCountRequestSucceededEventPlayhaven += OnBadgeCount;
		Bridge.SubscribeDelegatesPlayhaven();
		Bridge.getContentBadgeNumberPlayhaven(badgePlacement);
	}

	void OnDestroy()
	{
		Bridge.UnsubscribeDelegatesPlayhaven();
		Bridge.badgeCountRequestSucceededEventPlayhaven -= OnBadgeCount;
		Bridge.IncentivizedAdDisplayListenerDelegate -= OnIncentivizedAd;
	}

	private static void OnBillingConnected(bool success)
	{
		if (success)
		{
			// The product listener detaches itself after each retrieval.
			Bridge.addEventListener(Bridge.RetrieveProductFinished);
			Bridge.RetrieveProducDetails();
		}
	}

	/// <summary>
	/// Restores what the store says is owned, and takes back what only this device thinks it owns.
	/// </summary>
	private static void OnRetrieveProductFinished(bool success)
	{
		if (!success)
		{
			return;
		}
		if (Bridge.IsProductPurchased(noAdsId))
		{
			ShopCharacter.instance.BuyNoAds();
		}
		else if (GameData.LoadNoAds())
		{
			ShopCharacter.instance.RefundNoAds();
		}
		if (Bridge.IsProductPurchased(coinsx2Id))
		{
			ShopCharacter.instance.BuyCoinsx2();
		}
		else if (GameData.LoadCoinsx2())
		{
			ShopCharacter.instance.RefundCoinsx2();
		}
		// Only characters 2 and 3 are store products, so only they are restored or taken back.
		for (int i = 2; i <= 3; i++)
		{
			if (Bridge.IsProductPurchased(GetPlayerId(i)))
			{
				ShopCharacter.instance.RestoreCar(GetPlayerId(i));
			}
			else if (GameData.LoadUnlockCar(i))
			{
				ShopCharacter.instance.RefundCar(i);
			}
		}
	}

	private static void OnTransactionComplete(string empty, string packId, string result, bool success)
	{
		// Cleared before the success check, so a failed purchase also ends the buying state.
		ShopCharacter.instance.buying = false;
		if (!success)
		{
			return;
		}
		if (packId == noAdsId)
		{
			ShopCharacter.instance.BuyNoAds();
		}
		else if (packId == coinsx2Id)
		{
			ShopCharacter.instance.BuyCoinsx2();
		}
		else if (packId == GetPlayerId(2))
		{
			ShopCharacter.instance.UnlockCar(2);
		}
		else if (packId == GetPlayerId(3))
		{
			ShopCharacter.instance.UnlockCar(3);
		}
		else
		{
			// Coin and nut packs are credited once the store has consumed them.
			Bridge.Consume(packId);
		}
	}

	private static void OnProductConsumed(bool success, string packId, string result)
	{
		// Pack IDs end in ofcoins or ofnuts, and nut packs are credited as bills.
		if (success && packId.EndsWith("ofcoins"))
		{
			ShopCharacter.instance.BuyPackCoins(packId);
		}
		else if (success && packId.EndsWith("ofnuts"))
		{
			ShopCharacter.instance.BuyPackBills(packId);
		}
	}

	private static void OnIncentivizedAd(string state, string tag)
	{
		if (state == "incentivized_result_complete" && tag == "free-coins")
		{
			ShopCharacter.instance.AddCoins(ShopCharacter.instance.freeCoins);
		}
		else if (state == "incentivized_result_complete" && tag == "save-me")
		{
			saveMeVideoComplete = true;
		}
		else if (state == "hide" && tag == "save-me")
		{
			// When the save-me ad closes, a completed view calls the save-me handler. Otherwise
			// the save-me countdown resumes.
			if (saveMeVideoComplete)
			{
				GUICallbacks.instance.OnGPSaveMeVideoComplete();
			}
			else
			{
				GameController.instace.ResumeSaveMeCountDown();
			}
		}
	}

	private static void OnBadgeCount(int badges)
	{
		// The count is stored and written to disk, then the menu badge is refreshed.
		GameData.SaveBadgeNumber(badges);
		GameData.SaveToDisk();
		GUIControllerGP.instance.SetBadge();
	}
}
