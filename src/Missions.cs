using System;
using UnityEngine;
using I2.Loc;

/// <summary>
/// The missions, played in groups: a group is current until all its missions are done, and each
/// finished group raises the score multiplier by one. The texts come from the LanguageSource on
/// this object.
/// </summary>
public class Missions : MonoBehaviour
{
	public static Missions instance;

	[Serializable]
	public class Mission
	{
		public string key;
		public int target;
		public string term;
	}

	public Mission[] missions;
	public int missionsInGroup;

	[HideInInspector]
	public int totalImpulses;
	[HideInInspector]
	public int totalShields;
	[HideInInspector]
	public int totalFullMultiplys;
	[HideInInspector]
	public int totalMagicBoxes;

	void Awake()
	{
		instance = this;
		totalMagicBoxes = GameData.LoadTotalMagicBoxes();
	}

	void Update()
	{
		int first = GetFirstMissionInGroup();
		for (int i = first; i < first + missionsInGroup && i < missions.Length; i++)
		{
			if (!GameData.LoadMissionDone(i) && GetTotal(missions[i].key) >= missions[i].target)
			{
				GameData.SaveMissionDone(i, true);
				GameData.SaveToDisk();
				if (GameController.instace.IsPlaying())
				{
					GUIControllerGP.instance.ScoreAdd(GetLanguageSource().GetTermTranslation(missions[i].term));
					GUIControllerGP.instance.ShowScoreRewardHub();
					GUIControllerGP.instance.ShowScoreReward();
				}
				GUIControllerGP.instance.UpdateMissions();
			}
		}
	}

	private int GetTotal(string key)
	{
		switch (key)
		{
		case "USE_IMPULSE":
			return totalImpulses;
		case "USE_SHIELD":
			return totalShields;
		case "USE_FULLMULTIPLY":
			return totalFullMultiplys;
		case "USE_MAGIC_BOX":
			return totalMagicBoxes;
		default:
			return 0;
		}
	}

	/// <summary>
	/// The first mission of the first group not all done; missions.Length once every mission is done.
	/// </summary>
	public int GetFirstMissionInGroup()
	{
		for (int group = 0; group < missions.Length; group += missionsInGroup)
		{
			for (int i = group; i < group + missionsInGroup; i++)
			{
				if (!GameData.LoadMissionDone(i))
				{
					return group;
				}
			}
		}
		return missions.Length;
	}

	public int GetNumMissionsInGroup()
	{
		return missionsInGroup;
	}

	public bool AllMissionsDone()
	{
		return GetFirstMissionInGroup() >= missions.Length;
	}

	public int GetScoreMultiplyReward()
	{
		return 1 + GetFirstMissionInGroup() / missionsInGroup;
	}

	/// <summary>
	/// The language term of mission i.
	/// </summary>
	public string GetKey(int i)
	{
		return missions[i].term;
	}

	public bool IsMissionKeyActive(string key)
	{
		int first = GetFirstMissionInGroup();
		for (int i = first; i < first + missionsInGroup && i < missions.Length; i++)
		{
			if (!GameData.LoadMissionDone(i) && missions[i].key == key)
			{
				return true;
			}
		}
		return false;
	}

	public LanguageSource GetLanguageSource()
	{
		return GetComponent<LanguageSource>();
	}
}
