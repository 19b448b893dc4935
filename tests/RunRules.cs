/*
 * Checks rules that must hold on a second run or across a pause: the five-second item offer, and
 * that a full multiply does not carry over to the next run.
 */
using Xunit;

public class RunRules : PlayerTest
{
	static void DieGoHomeAndPlayAgain()
	{
		// Zero life ends the run, and 330 frames let the score screen open before going home.
		GameAttribute.gameAttribute.life = 0;
		Frames(330);
		GUICallbacks.instance.OnClickHome();
		Race();
	}

	[Fact]
	public void ASecondRunOffersTheItemsForFiveSecondsToo()
	{
		Start(before: () =>
		{
			GameData.SaveImpulses(2);
			GameData.SaveHighScore(5);
		});
		Race();
		Frames(600);
		DieGoHomeAndPlayAgain();
		Assert.True(Gui.singleUseItem1.gameObject.activeSelf);
		Frames(310);
		Assert.False(Gui.singleUseItem1.gameObject.activeSelf);
	}

	[Fact]
	public void AFullMultiplyOfTheLastRunIsNotShownInTheNext()
	{
		Start(before: () =>
		{
			GameData.SaveFullMultiplys(1);
			GameData.SaveHighScore(5);
		});
		Race();
		GUICallbacks.instance.OnClickUseFullMultiply();
		Assert.Equal("x3", Gui.x2score.text);
		DieGoHomeAndPlayAgain();
		Assert.False(GameController.instace.GetPlayerController().IsFullMultiplyActive());
		Assert.False(Gui.x2score.gameObject.activeSelf);
	}

	[Fact]
	public void APauseDoesNotLengthenTheFiveSecondItemOffer()
	{
		Start(before: () => GameData.SaveImpulses(2));
		Race();
		Frames(60);
		Gui.Pause();
		Frames(120);
		Gui.Resume(3);
		// Had the 120 paused frames counted, 60 + 120 + 230 frames would outlast the roughly
		// 300-frame offer, and the item would already be gone.
		Frames(230);
		Assert.True(Gui.singleUseItem1.gameObject.activeSelf);
		Frames(260);
		Assert.False(Gui.singleUseItem1.gameObject.activeSelf);
	}
}
