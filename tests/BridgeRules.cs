/*
 * Checks that each billing response code gives the same id whether it comes with a purchase or
 * with a consume: every code is dispatched as both events, and the ids that reach the two Bridge
 * callbacks are collected in order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AlleTro;
using Xunit;

public class BridgeRules : SceneTest
{
	[Fact]
	public void ResponseCodesMapToTheSameIdsForPurchasesAndConsumes()
	{
		var ids = new List<string>();
		// The Bridge callbacks are static, so the originals are kept here and restored in finally
		// for later tests.
		var bought = Bridge.OnTransactionComplete;
		var consumed = Bridge.OnProductConsumed;
		Bridge.OnTransactionComplete = (empty, sku, id, ok) => ids.Add(id);
		Bridge.OnProductConsumed = (ok, sku, id) => ids.Add(id);
		try
		{
			Start(UnityEngine.RuntimePlatform.WindowsPlayer);
			Bridge.addEventListener(Bridge.ProductPurchased);
			Bridge.addEventListener(Bridge.ProductConsumed);
			var codes = new Dictionary<int, string> { { 0, "" }, { 1, Bridge.BillingResponseResultUserCanceled }, { -1005, Bridge.BillingHelperUserCancelled },
				{ 3, Bridge.BillingResponseResultBillingUnavailable }, { 4, Bridge.BillingResponseResultItemUnavailable }, { 5, Bridge.BillingResponseResultDeveloperError },
				{ 6, Bridge.BillingResponseResultError }, { 7, Bridge.BillingResponseResultItemAlreadyOwned }, { 8, Bridge.BillingResponseResultItemNotOwned }, { 42, "" } };
			foreach (int code in codes.Keys)
			{
				// GetUninitializedObject skips every constructor, so only response and purchase
				// are set.
				var result = (BillingResult)RuntimeHelpers.GetUninitializedObject(typeof(BillingResult));
				result.response = code;
				result.purchase = new GooglePurchaseTemplate { SKU = "pack" };
				AndroidInAppPurchaseManager.instance.dispatch("on_product_purchased", result);
				AndroidInAppPurchaseManager.instance.dispatch("on_product_consumed", result);
			}
			// Keys and Values enumerate in matching order, so each code's id is expected twice:
			// purchase, then consume.
			Assert.Equal(codes.Values.SelectMany(id => new[] { id, id }), ids);
		}
		finally
		{
			Bridge.OnTransactionComplete = bought;
			Bridge.OnProductConsumed = consumed;
		}
	}
}
