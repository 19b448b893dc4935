// Stand-in for the Heyzap ads SDK: start, test suite, and interstitial / video / incentivized ads shown at once.
using System.Collections.Generic;
using UnityEngine;

public delegate void AdDisplayListener(string state, string tag);

public static class HeyzapAds
{
	public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;

	public static void start(string publisherId, int flags)
	{
		Debug.Log("[heyzap] started for publisher " + publisherId + " (flags " + flags + ")");
	}

	public static void showMediationTestSuite()
	{
		Debug.Log("[heyzap] mediation test suite shown");
	}
}

// One kind of ad: its listener and its fetched tags.
internal class HZAdKind
{
	static readonly List<HZAdKind> kinds = new List<HZAdKind>();

	static HZAdKind()
	{
		Engine.Resetting += () =>
		{
			foreach (HZAdKind kind in kinds)
			{
				kind.listener = null;
				kind.available.Clear();
			}
		};
	}

	readonly string name;
	readonly bool incentivized;
	AdDisplayListener listener;
	readonly HashSet<string> available = new HashSet<string>();

	internal HZAdKind(string name, bool incentivized)
	{
		this.name = name;
		this.incentivized = incentivized;
		kinds.Add(this);
	}

	internal void setDisplayListener(AdDisplayListener l)
	{
		listener = l;
	}

	internal void fetch(string tag)
	{
		// Makes the tag available at once, whereas the real SDK fetches ads over the network
		// asynchronously.
		available.Add(tag ?? string.Empty);
	}

	internal bool isAvailable(string tag)
	{
		return available.Contains(tag ?? string.Empty);
	}

	internal void show(string tag)
	{
		if (!available.Remove(tag ?? string.Empty))
		{
			Report("failed", tag);
			return;
		}
		Debug.Log("[heyzap] shows " + name + " ad '" + tag + "'");
		// Show, the incentive result and hide are all reported before show returns, while the real
		// SDK reports hide only after the user closes the ad.
		Report("show", tag);
		if (incentivized)
			Report("incentivized_result_complete", tag);
		Report("hide", tag);
	}

	void Report(string state, string tag)
	{
		if (listener != null)
			listener(state, tag);
	}
}

public static class HZInterstitialAd
{
	static readonly HZAdKind kind = new HZAdKind("interstitial", false);

	public static void setDisplayListener(AdDisplayListener listener) { kind.setDisplayListener(listener); }
	public static void fetch(string tag) { kind.fetch(tag); }
	public static void show(string tag) { kind.show(tag); }
}

public static class HZVideoAd
{
	static readonly HZAdKind kind = new HZAdKind("video", false);

	public static void setDisplayListener(AdDisplayListener listener) { kind.setDisplayListener(listener); }
	public static void fetch(string tag) { kind.fetch(tag); }
	public static void show(string tag) { kind.show(tag); }
}

public static class HZIncentivizedAd
{
	static readonly HZAdKind kind = new HZAdKind("incentivized", true);

	public static void setDisplayListener(AdDisplayListener listener) { kind.setDisplayListener(listener); }
	public static void fetch(string tag) { kind.fetch(tag); }
	public static bool isAvailable(string tag) { return kind.isAvailable(tag); }
	public static void show(string tag) { kind.show(tag); }
}
