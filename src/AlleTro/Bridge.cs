/*
 * Static facade that forwards game calls to Android plugin singletons for Google Play sign-in,
 * leaderboards and achievements, in-app billing, local notifications, analytics, and Heyzap and
 * Playhaven ads, and turns their CEvent callbacks into plain static Action delegates. A caller
 * first passes one of the id constants to addEventListener, which hooks the matching plugin event
 * to a handler here. That handler unpacks the event data and invokes the public delegate. Two
 * pieces of static state link separate calls: scoreLeaderboardId, written by
 * loadCurrentPlayerScore and read when the score arrives, and advertisingIdCollection, which
 * startSessionGoogleAnalytics reapplies.
 */
using System;

using UnityEngine;
using UnionAssets.FLE;

namespace AlleTro
{
	/// <summary>
	/// Derives from MonoBehaviour, but nearly every member is static; only the Google Analytics
	/// methods need an instance.
	/// </summary>
	public class Bridge : MonoBehaviour
	{	
		public const string ApplicationDidBecomeActive = "APPLICATION_DID_BECOME_ACTIVE";
		public const string PlayerDisconnected = "PLAYER_DISCONNECTED";
		public const string GameCenterPlayerAuthenticated = "GAME_CENTER_PLAYER_AUTHENTICATED";
		public const string GameCenterLeaderboardScoreLoaded = "GAME_CENTER_LEADERBOARD_SCORE_LOADED";
		public const string DeviceTokenRecieved = "DEVICE_TOKEN_RECEIVED";
		public const string RemoteNotificationReceived = "REMOTE_NOTIFICATION_RECEIVED";
		public const string Purchased = "Purchased";
		public const string Deferred = "Deferred";
		public const string Failed = "Failed";
		public const string Restored = "Restored";
		public const string SKErrorUnknown = "SKErrorUnknown";
		public const string SKErrorClientInvalid = "SKErrorClientInvalid";
		public const string SKErrorPaymentInvalid = "SKErrorPaymentInvalid";
		public const string SKErrorStoreProductNotAvailable = "SKErrorStoreProductNotAvailable";
		public const string SKErrorPaymentNotAllowed = "SKErrorPaymentNotAllowed";
		public const string SKErrorPaymentCancelled = "SKErrorPaymentCancelled";

		/// <summary>
		/// Ids accepted by addEventListener and removeEventListener; each one selects a single
		/// billing plugin event.
		/// </summary>
		public const string BillingSetupFinished = "ON_BILLING_SETUP_FINISHED";
		public const string RetrieveProductFinished = "ON_RETRIEVE_PRODUC_FINISHED";
		public const string ProductConsumed = "ON_PRODUCT_CONSUMED";
		public const string ProductPurchased = "ON_PRODUCT_PURCHASED";

		/// <summary>
		/// Result strings that the billing handlers pass to subscribers in place of numeric
		/// response codes.
		/// </summary>
		public const string BillingResponseResultUserCanceled = "BILLING_RESPONSE_RESULT_USER_CANCELED";
		public const string BillingHelperUserCancelled = "BILLINGHELPERR_USER_CANCELLED";
		public const string BillingResponseResultBillingUnavailable = "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE";
		public const string BillingResponseResultItemAlreadyOwned = "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED";
		public const string BillingResponseResultItemUnavailable = "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE";
		public const string BillingResponseResultDeveloperError = "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR";
		public const string BillingResponseResultError = "BILLING_RESPONSE_RESULT_ERROR";
		public const string BillingResponseResultItemNotOwned = "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED";

		/// <summary>
		/// Strings that startHeyzapAds and setDisplayListenerHeyzapAds match against to choose an
		/// SDK flag or an ad type.
		/// </summary>
		public const string FlagDisableAutomaticFetching = "FLAG_DISABLE_AUTOMATIC_FETCHING";
		public const string InterstitialAdDisplayListenerHeyzap = "InterstitialAdDisplayListener";
		public const string VideoAdDisplayListenerHeyzap = "VideoAdDisplayListener";
		public const string IncentivizedAdDisplayListenerHeyzap = "IncentivizedAdDisplayListener";

		/// <summary>
		/// Every public delegate and event starts as an empty delegate, so the handlers here can
		/// invoke it with no subscribers and need no null check. The arguments are an empty string,
		/// the SKU, the mapped result string and the success flag.
		/// </summary>
		public static System.Action<string, string, string, bool> OnTransactionComplete = delegate{};

		public static System.Action<bool> OnRestoreComplete = delegate{};

		public static System.Action<bool> OnGameCenterAuth = delegate{};

		/// <summary>
		/// Holds the board id from the latest loadCurrentPlayerScore call. The reply is looked up
		/// under whatever id is stored when it arrives, so keep only one score request outstanding
		/// at a time.
		/// </summary>
		private static string scoreLeaderboardId;
		private static bool advertisingIdCollection = true;
		public static System.Action<bool, int> OnScoreLoaded = delegate{};

		public static System.Action OnApplicationDidBecomeActive = delegate{};

		public static System.Action OnPlayerDisconnected = delegate{};


		public static System.Action<bool> OnBillingConnected = delegate{};

		public static System.Action<bool> OnRetrieveProductFinished = delegate{};

		public static System.Action<bool, string, string> OnProductConsumed = delegate{};

		public static System.Action<byte[], string> OnTokenReceived = delegate{};

		/// <summary>
		/// Nothing here raises the Playhaven events; SubscribeDelegatesPlayhaven copies their
		/// current handler lists onto the PlayhavenManager events.
		/// </summary>
		public static event Action<int> badgeCountRequestSucceededEventPlayhaven = delegate{};

		public static event Action<string> badgeCountRequestFailedEventPlayhaven = delegate{};

		public static event Action<string, string> contentDismissedEventPlayhaven = delegate{};

		public static event Action<string, string> contentRequestFailedEventPlayhaven = delegate{};

		/// <summary>
		/// Raised by the three display-listener methods at the end of the class with the SDK's
		/// state and tag. Because the SDK holds those wrapper methods and not this list, handlers
		/// added at any time receive them.
		/// </summary>
		public static event Action<string, string> InterstitialAdDisplayListenerDelegate = delegate{};
		public static event Action<string, string> VideoAdDisplayListenerDelegate = delegate{};
		public static event Action<string, string> IncentivizedAdDisplayListenerDelegate = delegate{};

		/// <summary>
		/// Reports true for every player_connected event; no failure goes through this path.
		/// </summary>
		public static void OnGameCenterAuthDelegate()
		{
			OnGameCenterAuth(true);
		}

		/// <summary>
		/// Answers a score_request_received event by reading the current player's all-time global
		/// score from the board stored in scoreLeaderboardId. If the board or the score is missing,
		/// nothing is invoked, so subscribers get no call at all in that case. Otherwise the
		/// event's success flag and the score, cast to int, are passed on.
		/// </summary>
		public static void OnScoreLoadedDelegate(CEvent e)
		{
			GooglePlayResult googleEvent = e.data as GooglePlayResult;

			// Looks up the board that loadCurrentPlayerScore requested.
			GPLeaderBoard leaderBoard = GooglePlayManager.instance.GetLeaderBoard(scoreLeaderboardId);
			if (leaderBoard != null) {
				GPScore currentPlayerScore = leaderBoard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
				if (currentPlayerScore != null)
				{
					OnScoreLoaded(googleEvent.isSuccess, (int)currentPlayerScore.score);
				}
			}

		}

		public static void OnPlayerDisconnectedDelegate()
		{
			OnPlayerDisconnected();
		}


		/// <summary>
		/// Unhooks itself before invoking, so each addEventListener(BillingSetupFinished) yields
		/// one callback; register again before any later setup that should report.
		/// </summary>
		public static void OnBillingConnectedDelegate(CEvent e)
		{
			BillingResult r = e.data as BillingResult;
			
			AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished",  OnBillingConnectedDelegate);

			OnBillingConnected(r.isSuccess);
		}
		/// <summary>
		/// Uses the same one-shot pattern: register RetrieveProductFinished again before each
		/// RetrieveProducDetails call that should report back.
		/// </summary>
		public static void OnRetriveProductsFinishedDelegate (CEvent e)
		{
			BillingResult r = e.data as BillingResult;
			
			
			AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished",  OnRetriveProductsFinishedDelegate);
			OnRetrieveProductFinished(r.isSuccess);
			    
		}
		/// <summary>
		/// Turns a purchase result into OnTransactionComplete. The numeric response code becomes
		/// one of the BillingResponse strings: for example, 7 gives
		/// BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED and -1005 gives the helper's user-cancelled
		/// string. Any code not listed, including 0, gives an empty string.
		/// </summary>
		public static void OnTransactionCompleteDelegate (CEvent e)
		{
			BillingResult r = e.data as BillingResult;

			String result = null;
			switch (r.response) {
				case 1:
					result = BillingResponseResultUserCanceled;
					break;
				case -1005:
					result = BillingHelperUserCancelled;
					break;
				case 3:
					result = BillingResponseResultBillingUnavailable;
					break;
				case 7:
					result = BillingResponseResultItemAlreadyOwned;
					break;
				case 4:
					result = BillingResponseResultItemUnavailable;
					break;
				case 5:
					result = BillingResponseResultDeveloperError;
					break;
				case 6:
					result = BillingResponseResultError;
					break;
				case 8:
					result = BillingResponseResultItemNotOwned;
					break;
				default:
					result = string.Empty;
					break;
			}

			OnTransactionComplete(string.Empty, r.purchase.SKU, result, r.isSuccess);
		}
		/// <summary>
		/// Uses the same code-to-string table as OnTransactionCompleteDelegate, so the two must
		/// change together. Note the argument order here differs: (isSuccess, SKU, result).
		/// </summary>
		public static void OnProductConsumedDelegate (CEvent e)
		{
			BillingResult r = e.data as BillingResult;

			String result = null;
			switch (r.response) {
				case 1:
					result = BillingResponseResultUserCanceled;
					break;
				case -1005:
					result = BillingHelperUserCancelled;
					break;
				case 3:
					result = BillingResponseResultBillingUnavailable;
					break;
				case 7:
					result = BillingResponseResultItemAlreadyOwned;
					break;
				case 4:
					result = BillingResponseResultItemUnavailable;
					break;
				case 5:
					result = BillingResponseResultDeveloperError;
					break;
				case 6:
					result = BillingResponseResultError;
					break;
				case 8:
					result = BillingResponseResultItemNotOwned;
					break;
				default:
					result = string.Empty;
					break;
			}

			OnProductConsumed(r.isSuccess, r.purchase.SKU, result);
		}

		public static void SubscribeInAppPurchases()
		{
	    }

		/// <summary>
		/// Appends each Bridge event's current handler list to the matching PlayhavenManager event.
		/// Delegates are immutable, so handlers added to a Bridge event after this call are never
		/// reached; attach the game's handlers first.
		/// </summary>
		public static void SubscribeDelegatesPlayhaven()
		{
			PlayhavenManager.badgeCountRequestSucceededEvent += badgeCountRequestSucceededEventPlayhaven;

			PlayhavenManager.badgeCountRequestFailedEvent += badgeCountRequestFailedEventPlayhaven;

			PlayhavenManager.contentRequestFailedEvent += contentRequestFailedEventPlayhaven;

			PlayhavenManager.contentDismissedEvent += contentDismissedEventPlayhaven;
		}

		/// <summary>
		/// Removal matches by invocation list. It detaches what SubscribeDelegatesPlayhaven added
		/// only if the Bridge events have not changed in between.
		/// </summary>
		public static void UnsubscribeDelegatesPlayhaven()
		{
			PlayhavenManager.badgeCountRequestSucceededEvent -= badgeCountRequestSucceededEventPlayhaven;

			PlayhavenManager.badgeCountRequestFailedEvent -= badgeCountRequestFailedEventPlayhaven;

			PlayhavenManager.contentRequestFailedEvent -= contentRequestFailedEventPlayhaven;

			PlayhavenManager.contentDismissedEvent -= contentDismissedEventPlayhaven;
		}

		/// <summary>
		/// Hooks the plugin event named by one of the id constants and ignores unknown ids. The
		/// Google Play connection ids use parameterless handlers wrapped in EventHandlerFunction;
		/// the score and billing ids use handlers that take the CEvent.
		/// </summary>
		public static void addEventListener (string id)
		{
			switch (id) {
			case GameCenterPlayerAuthenticated:
				GooglePlayConnection.instance.addEventListener("player_connected", new EventHandlerFunction(OnGameCenterAuthDelegate)); 
				break;
			case GameCenterLeaderboardScoreLoaded:
				GooglePlayManager.instance.addEventListener("score_request_received", OnScoreLoadedDelegate);
				break;
			case PlayerDisconnected:
				GooglePlayConnection.instance.addEventListener("player_disconnected", new EventHandlerFunction(OnPlayerDisconnectedDelegate)); 
				break;

			case BillingSetupFinished:
				AndroidInAppPurchaseManager.instance.addEventListener("on_billing_setup_finished", OnBillingConnectedDelegate);
				break;
			case RetrieveProductFinished:
				AndroidInAppPurchaseManager.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinishedDelegate);
				break;
			case ProductConsumed:
				AndroidInAppPurchaseManager.instance.addEventListener("on_product_consumed", OnProductConsumedDelegate);
				break;
			case ProductPurchased:
				AndroidInAppPurchaseManager.instance.addEventListener("on_product_purchased", OnTransactionCompleteDelegate);
				break;
			default:
				break;
			}
		}


		/// <summary>
		/// Mirror of addEventListener, with the same ids and plugin event names; an unknown id does
		/// nothing.
		/// </summary>
		public static void removeEventListener (string eventID)
		{
			switch (eventID) {
			case GameCenterPlayerAuthenticated:
				GooglePlayConnection.instance.removeEventListener("player_connected", new EventHandlerFunction(OnGameCenterAuthDelegate)); 
				break;
			case GameCenterLeaderboardScoreLoaded:
				GooglePlayManager.instance.removeEventListener("score_request_received", OnScoreLoadedDelegate);
				break;
			case PlayerDisconnected:
				GooglePlayConnection.instance.removeEventListener("player_disconnected", new EventHandlerFunction(OnPlayerDisconnectedDelegate)); 
				break;

			case BillingSetupFinished:
				AndroidInAppPurchaseManager.instance.removeEventListener("on_billing_setup_finished", OnBillingConnectedDelegate);
				break;
			case RetrieveProductFinished:
				AndroidInAppPurchaseManager.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinishedDelegate);
				break;
			case ProductConsumed:
				AndroidInAppPurchaseManager.instance.removeEventListener("on_product_consumed", OnProductConsumedDelegate);
				break;
			case ProductPurchased:
				AndroidInAppPurchaseManager.instance.removeEventListener("on_product_purchased", OnTransactionCompleteDelegate);
				break;
			default:
				break;
			}
		}

		public static bool IsStoreLoaded
		{
			get 
			{ 
				return AndroidInAppPurchaseManager.instance.IsInventoryLoaded;
				
			}
		}

		/// <summary>
		/// Starts a Google Play sign-in. The outcome arrives via player_connected, so register
		/// GameCenterPlayerAuthenticated first to receive OnGameCenterAuth.
		/// </summary>
		public static void initGameCenterManager()
		{
			GooglePlayConnection.instance.connect();
		}

		/// <summary>
		/// Reads true only in STATE_CONNECTED; any other state reads false.
		/// </summary>
		public static bool IsPlayerConnected
		{
			get 
			{
				return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
			}
		}

		/// <summary>
		/// Starts billing setup; the result reaches OnBillingConnected only if BillingSetupFinished
		/// was registered beforehand.
		/// </summary>
		public static void loadStore()
		{
			AndroidInAppPurchaseManager.instance.loadStore();
		}

		public static void addProduct(string packId){
			AndroidInAppPurchaseManager.instance.addProduct(packId);
		}

	    public static void buyProduct (string productId)
		{
			AndroidInAppPurchaseManager.instance.purchase(productId);
		}

		public static void restorePurchases ()
		{
		}

		/// <summary>
		/// Falls back to the label "BUY" when the inventory holds no details for the id, so the
		/// return value can go straight onto a button.
		/// </summary>
		public static string getProductLocalizedPrice(string productId){
			GoogleProductTemplate product = AndroidInAppPurchaseManager.instance.inventory.GetProductDetails(productId);
			if (product != null) {
				return product.price;
			}
			return "BUY";
		}

		public static void RetrieveProducDetails()
		{
		    AndroidInAppPurchaseManager.instance.retrieveProducDetails();
		}

		public static bool IsProductPurchased(string packId){
			return AndroidInAppPurchaseManager.instance.inventory.IsProductPurchased(packId);
		}

		public static void Consume(string packId){
			
			AndroidInAppPurchaseManager.instance.consume(packId);
		}

		public static bool IsConnected
		{
			get {
				return AndroidInAppPurchaseManager.instance.IsConnectd;
			}
		}

		public static void RequestNotificationPermissions () {
			
		}

		public static void CancelAllLocalNotifications () {
			AndroidNotificationManager.instance.CancelAllLocalNotifications ();
		}

		public static void ApplicationIconBadgeNumber (int badges) {
		}

		/// <summary>
		/// The notification title is always AppEventHandler.gameName.
		/// </summary>
		public static void ScheduleNotification (int time, string message, bool sound, int badges) {
			AndroidNotificationManager.instance.ScheduleLocalNotification(AppEventHandler.gameName, message, time);
		}

		public static void RegisterForRemoteNotifications () {
			
		}

		public static void showMessage (string title, string message)
		{
			AndroidMessage.Create(title, message);
		}

		/// <summary>
		/// Stores the id before requesting, so OnScoreLoadedDelegate can find the board. It asks
		/// for one player-centred, all-time, global score, which arrives via score_request_received
		/// when GameCenterLeaderboardScoreLoaded is registered.
		/// </summary>
		public static void loadCurrentPlayerScore(String leaderboardId) {
			scoreLeaderboardId = leaderboardId;
			GooglePlayManager.instance.LoadPlayerCenteredScores(leaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		}

		public static void reportScore (long score, string leaderboardId)
		{
			GooglePlayManager.instance.SubmitScoreById(leaderboardId, score);
		}

		public static void showLeaderboard (string leaderboardId)
		{
			GooglePlayManager.instance.ShowLeaderBoardById(leaderboardId);
		}

		public static void openUrl (string url)
		{
		}

		public static void sendMail (string subject, string email)
		{
			AndroidSocialGate.SendMail(string.Empty, string.Empty, subject, email, null);
		}

		/// <summary>
		/// The id goes straight to Application.OpenURL, so it must be a complete URL.
		/// </summary>
		public static void viewStoreProduct(String id)
		{
			Application.OpenURL(id);
		}

		public static void EnableImmersiveMode () {
			ImmersiveMode.instance.EnableImmersiveMode();
		}

		public static void UnlockAchievement (string id)
		{
	        GooglePlayManager.instance.UnlockAchievement(id);
		}

		public void startSessionGoogleAnalytics () {
			AndroidGoogleAnalytics.instance.StartTracking();
			// Advertising-id collection is switched on at session start, unless an earlier
			// EnableAdvertisingIdCollection(false) switched it off.
			AndroidGoogleAnalytics.instance.EnableAdvertisingIdCollection(advertisingIdCollection);

		}

		/// <summary>
		/// Applies the choice at once and also stores it, so the next startSessionGoogleAnalytics
		/// repeats it.
		/// </summary>
		public static void EnableAdvertisingIdCollection (bool mode) {
			advertisingIdCollection = mode;
			AndroidGoogleAnalytics.instance.EnableAdvertisingIdCollection(mode);
		}

		public void stopSessionGoogleAnalytics (){
			
		}

		/// <summary>
		/// This two-argument overload sends an empty label.
		/// </summary>
		public void logEventGoogleAnalytics (string eventCategory, string eventAction) {
			AndroidGoogleAnalytics.instance.SendEvent(eventCategory, eventAction, string.Empty);
		}

		public void logEventGoogleAnalytics (string eventCategory, string eventAction, string eventLabel) {
			AndroidGoogleAnalytics.instance.SendEvent(eventCategory, eventAction, eventLabel);
		}

		public void logEventGoogleAnalytics (string eventCategory, string eventAction, string eventLabel, int eventValue) {
			AndroidGoogleAnalytics.instance.SendEvent(eventCategory, eventAction, eventLabel, eventValue);
		}

		public void logScreenGoogleAnalytics (string title){
			AndroidGoogleAnalytics.instance.SendView(title);
		}

		/// <summary>
		/// Only FlagDisableAutomaticFetching starts the SDK, and it starts with automatic fetching
		/// off, so ads are then loaded through the fetch methods below. Any other flag string
		/// returns without starting anything.
		/// </summary>
		public static void startHeyzapAds (string ID, string flag) {
			switch (flag) {
				case FlagDisableAutomaticFetching:
					HeyzapAds.start(ID, HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
				break;
			}
		}

		/// <summary>
		/// Routes the SDK's display callbacks for one ad type to the wrapper methods at the end of
		/// the class; unknown tags register nothing.
		/// </summary>
		public static void setDisplayListenerHeyzapAds (string tag) {
			switch (tag) {
				case InterstitialAdDisplayListenerHeyzap:
					HZInterstitialAd.setDisplayListener(InterstitialAdDisplayListener);
				break;
				case VideoAdDisplayListenerHeyzap:
					HZVideoAd.setDisplayListener(VideoAdDisplayListener);
				break;
				case IncentivizedAdDisplayListenerHeyzap:
					HZIncentivizedAd.setDisplayListener(IncentivizedAdDisplayListener);
				break;
			}
		}
		
		public static void showMediationTestSuiteHeyzapAds () {
			HeyzapAds.showMediationTestSuite();
		}

		public static void showHZInterstitialAd (string tag) {
			HZInterstitialAd.show(tag);
		}
		public static void showHZIncentivizedAd (string tag) {
			HZIncentivizedAd.show(tag);
		}

		public static void showHZVideoAd (string tag) {
			HZVideoAd.show(tag);
		}

		public static void fetchHZInterstitialAd (string adID) {
			HZInterstitialAd.fetch(adID);
		}

		public static void fetchHZIncentivizedAd (string tag) {
			HZIncentivizedAd.fetch(tag);
		}

		public static void fetchHZVideoAd (string tag) {
			HZVideoAd.fetch(tag);
		}

		public static bool isAvailableHZIncentivizedAd (string tag) {
			return HZIncentivizedAd.isAvailable(tag);
		}

		public static void initPlayhaven (string token, string secret)
		{
			Playhaven.init(token, secret, null);
		}

		public static void requestAppOpenPlayhaven ()
		{
			Playhaven.requestAppOpen();
		}

		public static void getContentBadgeNumberPlayhaven (string badge)
		{
			Playhaven.getContentBadgeNumber(badge);
		}

		public static void sendContentRequestPlayhaven (string placement, bool showsOverlayImmediately)
		{
			Playhaven.sendContentRequest(placement, showsOverlayImmediately, true, null);
		}

		// Handla status of HeyZap video, interstitial and incentivized advertisements
		public static void InterstitialAdDisplayListener (string state, string tag)
		{
			InterstitialAdDisplayListenerDelegate(state, tag);
		}
		public static void VideoAdDisplayListener (string state, string tag)
		{
			VideoAdDisplayListenerDelegate(state, tag);
		}
		public static void IncentivizedAdDisplayListener (string state, string tag)
		{
			IncentivizedAdDisplayListenerDelegate(state, tag);
		}
	}
}
