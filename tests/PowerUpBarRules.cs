/*
 * Checks how timed power-up slots stack on the run HUD. When the first slot's timer runs out, the
 * items behind it move down one slot and keep draining from where they were.
 */
using Xunit;

public class PowerUpBarRules : SceneTest
{
	[Fact]
	public void WhenTheLowestOfThreeEndsTheOthersMoveDownAndKeepDraining()
	{
		Start();
		Race();
		Controller rider = GameController.instace.GetPlayerController();
		// Setting the timers one frame apart fills the slots in that order: nitro, magnet, x2.
		rider.timeSprint = 1;
		Frames(1);
		rider.timeMagnet = 5;
		Frames(1);
		rider.timeMultiply = 5;
		Frames(1);
		Assert.Equal(new[] { "icon_nitro", "icon_magnet", "icon_x2" }, new[] { Gui.itemIcon1.spriteName, Gui.itemIcon2.spriteName, Gui.itemIcon3.spriteName });
		Frames(65);
		Assert.Equal("icon_magnet", Gui.itemIcon1.spriteName);
		Assert.True(Gui.itemBackground1.color == Gui.magnetColorBack);
		Assert.Equal("icon_x2", Gui.itemIcon2.spriteName);
		Assert.True(Gui.itemIcon2.enabled);
		Assert.False(Gui.itemIcon3.enabled || Gui.itemBackground3.enabled);
		Frames(60);
		Assert.InRange(Gui.itemBar1.value, 0.55f, 0.65f);
		Assert.InRange(Gui.itemBar2.value, 0.55f, 0.65f);
		// A magnet time of 0.05 runs out within the next five frames.
		rider.timeMagnet = 0.05f;
		Frames(5);
		Assert.Equal("icon_x2", Gui.itemIcon1.spriteName);
		Assert.True(Gui.itemForeground1.color == Gui.multScoreColorFore);
		Assert.False(Gui.itemIcon2.enabled);
		Frames(60);
		Assert.InRange(Gui.itemBar1.value, 0.35f, 0.45f);
	}
}
