// Stand-in for the Playhaven SDK: app-open, content badges and content placements, each placement with one new piece of content.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Playhaven
{
	static bool initialized;
	static readonly HashSet<string> seen = new HashSet<string>();

	static Playhaven()
	{
		Engine.Resetting += () => { initialized = false; seen.Clear(); };
	}

	public static void init(string token, string secret, object options)
	{
		initialized = true;
	}

	public static void requestAppOpen()
	{
		Debug.Log(initialized ? "[playhaven] app open reported" : "[playhaven] app open not reported: not initialized");
	}

	public static void getContentBadgeNumber(string placement)
	{
		if (!initialized)
			PlayhavenManager.RaiseBadgeCountFailed("not initialized");
		else
			PlayhavenManager.RaiseBadgeCountSucceeded(seen.Contains(placement) ? 0 : 1);
	}

	public static void sendContentRequest(string placement, bool showsOverlayImmediately, bool animated, object options)
	{
		if (!initialized)
		{
			PlayhavenManager.RaiseContentRequestFailed(placement, "not initialized");
			return;
		}
		Debug.Log("[playhaven] shows " + (seen.Contains(placement) ? "the seen" : "new") + " content of placement " + placement);
		seen.Add(placement);
		// The content is dismissed before sendContentRequest returns, while the real SDK raises
		// the dismissed event only when the user closes the shown content.
		PlayhavenManager.RaiseContentDismissed(placement, "closed");
	}
}

public static class PlayhavenManager
{
	public static event Action<int> badgeCountRequestSucceededEvent;
	public static event Action<string> badgeCountRequestFailedEvent;
	public static event Action<string, string> contentDismissedEvent;
	public static event Action<string, string> contentRequestFailedEvent;

	static PlayhavenManager()
	{
		Engine.Resetting += () =>
		{
			badgeCountRequestSucceededEvent = null;
			badgeCountRequestFailedEvent = null;
			contentDismissedEvent = null;
			contentRequestFailedEvent = null;
		};
	}

	internal static void RaiseBadgeCountSucceeded(int count)
	{
		if (badgeCountRequestSucceededEvent != null)
			badgeCountRequestSucceededEvent(count);
	}

	internal static void RaiseBadgeCountFailed(string reason)
	{
		if (badgeCountRequestFailedEvent != null)
			badgeCountRequestFailedEvent(reason);
	}

	internal static void RaiseContentDismissed(string placement, string reason)
	{
		if (contentDismissedEvent != null)
			contentDismissedEvent(placement, reason);
	}

	internal static void RaiseContentRequestFailed(string placement, string reason)
	{
		if (contentRequestFailedEvent != null)
			contentRequestFailedEvent(placement, reason);
	}
}
