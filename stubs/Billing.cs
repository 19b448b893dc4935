// Stand-in for the Android native plugin's Google Play billing (AndroidInAppPurchaseManager and its results).
// The store is not rebuilt: products get their prices from Billing/prices.tsv (sku<TAB>price) in the output folder.
// EVERY PURCHASE ANSWERS UNPAID: "on_product_purchased" carries a failed BillingResult (response 3, the sku) and
// nothing is marked purchased. Only a test may make the next purchase succeed, by calling PayNextPurchase() (the
// game never calls it): that one purchase succeeds (response 0) and its sku joins the purchased set; then unpaid again.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnionAssets.FLE;

public class GoogleProductTemplate
{
	public string SKU;
	public string price;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public bool isSuccess;
	public int response;
	public GooglePurchaseTemplate purchase;

	internal BillingResult(bool isSuccess, int response, string sku)
	{
		this.isSuccess = isSuccess;
		this.response = response;
		purchase = new GooglePurchaseTemplate { SKU = sku };
	}
}

public class AndroidInventory
{
	internal readonly Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();
	internal readonly HashSet<string> purchased = new HashSet<string>();

	public GoogleProductTemplate GetProductDetails(string sku)
	{
		GoogleProductTemplate product;
		return sku != null && products.TryGetValue(sku, out product) ? product : null;
	}

	public bool IsProductPurchased(string sku)
	{
		return sku != null && purchased.Contains(sku);
	}
}

public class AndroidInAppPurchaseManager : EventDispatcher
{
	public const string PriceFile = "Billing/prices.tsv";

	public static AndroidInAppPurchaseManager instance
	{
		get { return Singleton<AndroidInAppPurchaseManager>.instance; }
	}

	public bool IsConnectd;
	public bool IsInventoryLoaded;
	public AndroidInventory inventory = new AndroidInventory();

	readonly List<string> skus = new List<string>();
	bool payNext;

	public void addProduct(string sku)
	{
		if (!skus.Contains(sku))
			skus.Add(sku);
	}

	public void loadStore()
	{
		IsConnectd = true;
		dispatch("on_billing_setup_finished", new BillingResult(true, 0, string.Empty));
	}

	public void retrieveProducDetails()
	{
		var prices = new Dictionary<string, string>();
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, PriceFile)))
		{
			string[] cells = line.TrimEnd('\r').Split('\t');
			if (cells.Length >= 2)
				prices[cells[0].Trim()] = cells[1].Trim();
		}
		inventory.products.Clear();
		foreach (string sku in skus)
		{
			string price;
			if (prices.TryGetValue(sku, out price))
				inventory.products[sku] = new GoogleProductTemplate { SKU = sku, price = price };
		}
		IsInventoryLoaded = true;
		dispatch("on_retrieve_produc_finished", new BillingResult(true, 0, string.Empty));
	}

	public void purchase(string sku)
	{
		BillingResult result;
		if (payNext)
		{
			payNext = false;
			inventory.purchased.Add(sku);
			result = new BillingResult(true, 0, sku);
		}
		else
		{
			result = new BillingResult(false, 3, sku);
		}
		Debug.Log("[billing] purchase " + sku + (result.isSuccess ? ": paid" : ": unpaid"));
		dispatch("on_product_purchased", result);
	}

	public void consume(string sku)
	{
		bool owned = inventory.purchased.Remove(sku);
		dispatch("on_product_consumed", new BillingResult(owned, owned ? 0 : 8, sku));
	}

	// Test-only (the game never calls it): the next purchase is paid, then purchases answer unpaid again.
	public void PayNextPurchase()
	{
		payNext = true;
	}
}
