// Stand-in for the Android native plugin's Google Analytics: each call prints what it would send.
using UnityEngine;

public class AndroidGoogleAnalytics
{
	public static AndroidGoogleAnalytics instance
	{
		get { return Singleton<AndroidGoogleAnalytics>.instance; }
	}

	public void StartTracking()
	{
		Debug.Log("[analytics] tracking started");
	}

	public void EnableAdvertisingIdCollection(bool mode)
	{
		Debug.Log("[analytics] advertising id collection " + (mode ? "on" : "off"));
	}

	public void SendEvent(string category, string action, string label)
	{
		Debug.Log("[analytics] event " + category + " / " + action + " / " + label);
	}

	public void SendEvent(string category, string action, string label, long value)
	{
		Debug.Log("[analytics] event " + category + " / " + action + " / " + label + " = " + value);
	}

	public void SendView(string screen)
	{
		Debug.Log("[analytics] view " + screen);
	}
}
