using UnityEngine;
using Xunit;

public class LoadingTests : GameTest
{
	[Fact]
	public void LoadingBarFollowsPatternsThenMenuShowsHighScoreAndLanguage()
	{
		Start(before: () => GameData.SaveHighScore(1234), frames: 31);
		GUIControllerGP gui = GUIControllerGP.instance;
		Assert.True(gui.panelLoad.activeSelf);
		Assert.Equal(PatternSystem.instance.GetLoadingPercent() / 100f, gui.loadingBar.value, 2);
		Assert.InRange(gui.loadingBar.value, 0.4f, 0.6f);
		Frames(40);
		Assert.False(gui.panelLoad.activeSelf);
		Assert.True(gui.IsInitialScreen());
		Assert.Equal("1234", gui.highScoreIni.text);
		Assert.True(gui.highScoreIniGO.activeSelf);
		Assert.Equal("English", gui.language.text);
	}
}
