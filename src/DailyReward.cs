using System;
using UnityEngine;

/// <summary>
/// A reward of coins once a day. Claiming on consecutive days walks the rewards table; two days
/// without a claim start it again.
/// </summary>
public class DailyReward : MonoBehaviour
{
	public static DailyReward instance;

	[Serializable]
	public class Reward
	{
		public int amount;
	}

	public Reward[] rewards;

	void Awake()
	{
		instance = this;
	}

	private double HoursSince(long time)
	{
		return new TimeSpan(DateTime.UtcNow.Ticks - time).TotalHours;
	}

	/// <summary>
	/// A reward is due a day after the last claim, or when none was ever claimed.
	/// </summary>
	public bool ValidTimeDailyReward(long time)
	{
		return time == 0 || (HoursSince(time) >= 24 && !ExeededTimeDailyReward(time));
	}

	public bool ExeededTimeDailyReward(long time)
	{
		return time != 0 && HoursSince(time) >= 48;
	}

	public int GetNumReward()
	{
		return GameData.LoadNumDailyReward();
	}

	public void Reset()
	{
		GameData.SaveNumDailyReward(0);
		GameData.SaveTimeDailyReward(0);
		GameData.SaveToDisk();
	}

	/// <summary>
	/// The claim button of the daily reward panel. Past the last day the last reward repeats.
	/// </summary>
	public void ClaimReward()
	{
		int numReward = GetNumReward() < rewards.Length ? GetNumReward() : rewards.Length - 1;
		ShopCharacter.instance.AddCoins(rewards[numReward].amount);
		GameData.SaveTimeDailyReward(DateTime.UtcNow.Ticks);
		GameData.SaveNumDailyReward(GetNumReward() + 1);
		GameData.SaveToDisk();
		GUIControllerGP.instance.CloseDailyReward();
	}
}
