/*
 * Checks the rules of mission groups and of the daily reward streak through the saved data, the
 * Missions instance and the menu labels. Each fact seeds progress before the scene loads, then
 * restarts with new seeds to step across days.
 */
using System;
using Xunit;

public class MissionAndRewardRules : PlayerTest
{
	[Fact]
	public void MissionGroupsMoveOnAndEachFinishedGroupRaisesTheMultiplier()
	{
		Start(before: () =>
		{
			// Missions 0 to 2 finish the first group and mission 4 sits in the middle of the
			// second. So the group starts at 3 with 1 of 3 done (33%), and the current multiplier
			// is 2.
			foreach (int i in new[] { 0, 1, 2, 4 })
				GameData.SaveMissionDone(i, true);
			// 2400 coins pays exactly for the missions at 900 and 1500, the two bought below.
			GameData.SaveCoin(2400);
			GameData.SaveHighScore(1);
		});
		Missions missions = Missions.instance;
		Assert.Equal(3, missions.GetFirstMissionInGroup());
		Assert.Equal(2, missions.GetScoreMultiplyReward());
		Assert.True(missions.IsMissionKeyActive("USE_FULLMULTIPLY") && missions.IsMissionKeyActive("USE_MAGIC_BOX"));
		Assert.False(missions.IsMissionKeyActive("USE_IMPULSE") || missions.IsMissionKeyActive("USE_SHIELD"));
		Gui.OpenMissions();
		Assert.Equal(new[] { "900", "1200", "1500" }, Array.ConvertAll(Gui.buyMissionPrices, l => l.text));
		Assert.Equal(new[] { "33%", "X3" }, new[] { Gui.progressLbMissionsMM.text, Gui.rewardMissionsMM.text });
		Shop.BuyMission(0);
		Assert.False(missions.AllMissionsDone());
		Shop.BuyMission(2);
		Assert.True(missions.AllMissionsDone());
		// Finishing the second group moves the start to 6 and raises the multiplier from 2 to 3.
		Assert.Equal(6, missions.GetFirstMissionInGroup());
		Assert.Equal(3, missions.GetScoreMultiplyReward());
		Assert.False(missions.IsMissionKeyActive("USE_MAGIC_BOX"));
		Assert.Equal(new[] { "100%", "X3" }, new[] { Gui.progressLbMissionsMM.text, Gui.rewardMissionsMM.text });
		Assert.Equal("Use 3 impulses", Gui.buyMissionLabelsMM[1].text);
		Assert.False(Gui.buyMissionButtons[2].isEnabled);
		Gui.CloseMissions();
		Race();
		Assert.Equal("x3", Gui.x2score.text);
		Frames(60);
		Assert.InRange(GameAttribute.gameAttribute.distance, 58, 62);
	}

	[Fact]
	public void DailyRewardShowsWhenNeverClaimedNotWithinADayAndRepeatsTheLastDay()
	{
		Start();
		Assert.True(Gui.IsDailyRewardOpen());
		Assert.True(Gui.dailyRewardActiveIcon[0].gameObject.activeSelf);
		DailyReward.instance.ClaimReward();
		Start(before: () => GameData.SaveTimeDailyReward(DateTime.UtcNow.AddHours(-23).Ticks));
		Assert.False(Gui.IsDailyRewardOpen());
		Assert.Equal(1, GameData.LoadNumDailyReward());
		Start(before: () =>
		{
			GameData.SaveTimeDailyReward(DateTime.UtcNow.AddHours(-25).Ticks);
			GameData.SaveNumDailyReward(7);
		});
		Assert.True(Gui.IsDailyRewardOpen());
		// With a count of 7, the active icon stays on the fifth and last day. Its 1000 plus the
		// 100 from the first claim gives 1100.
		Assert.True(Gui.dailyRewardActiveIcon[4].gameObject.activeSelf);
		DailyReward.instance.ClaimReward();
		Assert.Equal(1100, GameData.LoadCoin());
		Assert.Equal(8, GameData.LoadNumDailyReward());
	}
}
