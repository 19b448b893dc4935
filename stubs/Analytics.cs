// Stand-in for the Android native plugin's Google Analytics: each call prints what it would send.
using UnityEngine;

public class AndroidGoogleAnalytics
{
	static AndroidGoogleAnalytics _instance;

	public static AndroidGoogleAnalytics instance
	{
		get
		{
			if (_instance == null)
				_instance = new AndroidGoogleAnalytics();
			return _instance;
		}
	}

	static AndroidGoogleAnalytics()
	{
		Engine.Resetting += () => _instance = null;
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
