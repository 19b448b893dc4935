/*
 * Each value sits under one fixed string key, or a key with a car or mission number appended,
 * through a typed Load/Save pair. Bools are stored as 0/1 ints and tick counts as decimal strings.
 * A key never written reads as 0, false or an empty string, unless a default is passed. Save calls
 * only change PlayerPrefs, so callers group several saves and finish with one SaveToDisk.
 */
using System;
using UnityEngine;

/// <summary>
/// The saved game: every value lives in PlayerPrefs and reaches the disk with SaveToDisk.
/// </summary>
public static class GameData
{
	static bool LoadBool(string key, bool defaultValue = false)
	{
		// The default is turned into 1 or 0 only for a missing key. A stored int other than 1
		// reads as false.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	static void SaveBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	static long LoadLong(string key)
	{
		// PlayerPrefs has no long type, so ticks travel as text. A missing key parses "0" to 0. A
		// stored text that is not an integer makes long.Parse throw.
		return long.Parse(PlayerPrefs.GetString(key, "0"));
	}

	public static void SaveToDisk()
	{
		PlayerPrefs.Save();
	}

	public static int LoadCoin()
	{
		// With no default given, GetInt returns 0 for a missing key, so a fresh save starts with
		// no coins.
		return PlayerPrefs.GetInt("Coin");
	}

	public static void SaveCoin(int coin)
	{
		PlayerPrefs.SetInt("Coin", coin);
	}

	public static int LoadBill()
	{
		return PlayerPrefs.GetInt("Bill");
	}

	public static void SaveBill(int bill)
	{
		PlayerPrefs.SetInt("Bill", bill);
	}

	public static bool LoadCoinsx2()
	{
		return LoadBool("Coinsx2");
	}

	public static void SaveCoinsx2(bool coinsx2)
	{
		SaveBool("Coinsx2", coinsx2);
	}

	public static bool LoadNoAds()
	{
		return LoadBool("NoAds");
	}

	public static void SaveNoAds(bool noAds)
	{
		SaveBool("NoAds", noAds);
	}

	public static int LoadHighScore()
	{
		return PlayerPrefs.GetInt("HighScore");
	}

	public static void SaveHighScore(int score)
	{
		PlayerPrefs.SetInt("HighScore", score);
	}

	public static bool LoadUnlockCar(int nplayer)
	{
		// Each car has its own key: car 3 uses "UnlockCar3".
		return LoadBool("UnlockCar" + nplayer);
	}

	public static void SaveUnlockCar(bool unlock, int nplayer)
	{
		SaveBool("UnlockCar" + nplayer, unlock);
	}

	public static int LoadNitroLevel(int nplayer)
	{
		// Upgrade levels are kept per car, so switching cars switches levels; an unknown car reads
		// level 0.
		return PlayerPrefs.GetInt("NitroLevel" + nplayer);
	}

	public static void SaveNitroLevel(int level, int nplayer)
	{
		PlayerPrefs.SetInt("NitroLevel" + nplayer, level);
	}

	public static int LoadMagnetLevel(int nplayer)
	{
		return PlayerPrefs.GetInt("MagnetLevel" + nplayer);
	}

	public static void SaveMagnetLevel(int level, int nplayer)
	{
		PlayerPrefs.SetInt("MagnetLevel" + nplayer, level);
	}

	public static int LoadMultScoreLevel(int nplayer)
	{
		return PlayerPrefs.GetInt("MultScoreLevel" + nplayer);
	}

	public static void SaveMultScoreLevel(int level, int nplayer)
	{
		PlayerPrefs.SetInt("MultScoreLevel" + nplayer, level);
	}

	public static int LoadImpulses()
	{
		return PlayerPrefs.GetInt("Impulses");
	}

	public static void SaveImpulses(int amount)
	{
		PlayerPrefs.SetInt("Impulses", amount);
	}

	public static int LoadShields()
	{
		return PlayerPrefs.GetInt("Shields");
	}

	public static void SaveShields(int amount)
	{
		PlayerPrefs.SetInt("Shields", amount);
	}

	public static int LoadFullMultiplys()
	{
		return PlayerPrefs.GetInt("FullMultiplys");
	}

	public static void SaveFullMultiplys(int amount)
	{
		PlayerPrefs.SetInt("FullMultiplys", amount);
	}

	public static bool LoadMissionDone(int mission)
	{
		// A missing key reads false, so on a fresh save Missions finds group 0 as the current
		// group.
		return LoadBool("MissionDone" + mission);
	}

	public static void SaveMissionDone(int mission, bool done)
	{
		SaveBool("MissionDone" + mission, done);
	}

	public static int LoadTotalMagicBoxes()
	{
		return PlayerPrefs.GetInt("TotalMagicBoxes");
	}

	public static void SaveTotalMagicBoxes(int amount)
	{
		PlayerPrefs.SetInt("TotalMagicBoxes", amount);
	}

	public static string LoadPackageToBuy()
	{
		return PlayerPrefs.GetString("PackageToBuy");
	}

	public static void SavePackageToBuy(string packId)
	{
		PlayerPrefs.SetString("PackageToBuy", packId);
	}

	public static bool LoadBuyingNutsFromSaveMe()
	{
		// OnClickGPSaveMe sets this to true before offering a nuts pack, and GameController's
		// EndRun clears it when the run ends.
		return LoadBool("BuyingNutsFromSaveMe");
	}

	public static void SaveBuyingNutsFromSaveMe(bool buying)
	{
		SaveBool("BuyingNutsFromSaveMe", buying);
	}

	public static bool LoadSound()
	{
		// The default is true, so sound plays until the player first turns it off; SoundManager
		// reads this before every sound.
		return LoadBool("Sound", true);
	}

	public static void SaveSound(bool sound)
	{
		SaveBool("Sound", sound);
	}

	public static int LoadBadgeNumber()
	{
		return PlayerPrefs.GetInt("BadgeNumber");
	}

	public static void SaveBadgeNumber(int badges)
	{
		PlayerPrefs.SetInt("BadgeNumber", badges);
	}

	/// <summary>UtcNow ticks of the last claimed daily reward, 0 when none was claimed.</summary>
	public static long LoadTimeDailyReward()
	{
		// A missing key gives 0, which DailyReward treats as never claimed, so the reward is due
		// at once.
		return LoadLong("TimeDailyReward");
	}

	public static void SaveTimeDailyReward(long time)
	{
		// DailyReward subtracts this from DateTime.UtcNow.Ticks; at 10,000,000 ticks a second, 24
		// hours is 864,000,000,000 ticks.
		PlayerPrefs.SetString("TimeDailyReward", time.ToString());
	}

	public static int LoadNumDailyReward()
	{
		// This counts consecutive claims, and ClaimReward adds one per claim. A count past the
		// rewards table still pays the table's last entry.
		return PlayerPrefs.GetInt("NumDailyReward");
	}

	public static void SaveNumDailyReward(int numReward)
	{
		PlayerPrefs.SetInt("NumDailyReward", numReward);
	}

	/// <summary>UtcNow ticks of the last cross-promotion download.</summary>
	public static long LoadTimeCrossPromotion()
	{
		return LoadLong("TimeCrossPromotion");
	}

	public static void SaveTimeCrossPromotion()
	{
		// Unlike the other savers, this one takes no argument and stores the current UTC time
		// itself.
		PlayerPrefs.SetString("TimeCrossPromotion", DateTime.UtcNow.Ticks.ToString());
	}

	/// <summary>Hours between two cross-promotion downloads.</summary>
	public static float LoadCheckTimeCrossPromotion()
	{
		// A missing key reads as 0 hours.
		return PlayerPrefs.GetFloat("CheckTimeCrossPromotion");
	}

	public static void SaveCheckTimeCrossPromotion(float hours)
	{
		PlayerPrefs.SetFloat("CheckTimeCrossPromotion", hours);
	}

	public static string LoadUrlIconUpCrossPromotion()
	{
		return PlayerPrefs.GetString("UrlIconUpCrossPromotion");
	}

	public static void SaveUrlIconUpCrossPromotion(string url)
	{
		PlayerPrefs.SetString("UrlIconUpCrossPromotion", url);
	}

	public static string LoadUrlIconDownCrossPromotion()
	{
		return PlayerPrefs.GetString("UrlIconDownCrossPromotion");
	}

	public static void SaveUrlIconDownCrossPromotion(string url)
	{
		PlayerPrefs.SetString("UrlIconDownCrossPromotion", url);
	}

	public static string LoadNameIconUpCrossPromotion()
	{
		// OnClickCrossPromotion sends this name as the analytics label before opening the matching
		// stored URL.
		return PlayerPrefs.GetString("NameIconUpCrossPromotion");
	}

	public static void SaveNameIconUpCrossPromotion(string name)
	{
		PlayerPrefs.SetString("NameIconUpCrossPromotion", name);
	}

	public static string LoadNameIconDownCrossPromotion()
	{
		return PlayerPrefs.GetString("NameIconDownCrossPromotion");
	}

	public static void SaveNameIconDownCrossPromotion(string name)
	{
		PlayerPrefs.SetString("NameIconDownCrossPromotion", name);
	}
}
