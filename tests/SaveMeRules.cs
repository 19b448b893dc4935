/*
 * Checks save-me pricing and the bill pack. Each paid save-me doubles the price, run bills are
 * spent before saved ones, and a pack bought after the run has ended adds bills but revives
 * nothing.
 */
using Xunit;

public class SaveMeRules : SceneTest
{
	[Fact]
	public void CostDoublesPerPaidSaveMeTakingRunNutsFirstAndVideoOnlyBeforeAnyPaid()
	{
		Start(before: () => GameData.SaveBill(100));
		Race();
		Crash();
		GUICallbacks.instance.OnClickGPSaveMe();
		Assert.Equal(100, GameData.LoadBill());
		// With 3 run bills and 100 saved, the screen shows 103. Paying 5 takes the 3 first and 2
		// from the saved bills, leaving 98.
		Run.bill = 3;
		Crash();
		Assert.Equal("5", Gui.saveMeCostBills.text);
		Assert.Equal("103", Gui.saveMeTotalBills.text);
		Assert.True(Gui.saveMeVideo.gameObject.activeSelf);
		GUICallbacks.instance.OnClickGPSaveMe();
		Assert.False(Gui.IsSaveMeScreen());
		Assert.Equal(0, Run.bill);
		Assert.Equal(98, GameData.LoadBill());
		Assert.Equal("98", Gui.totalBills[0].text);
		Crash();
		// After a paid save-me the price doubles to 10, then to 20, and the video is no longer
		// offered.
		Assert.Equal("10", Gui.saveMeCostBills.text);
		Assert.False(Gui.saveMeVideo.gameObject.activeSelf);
		GUICallbacks.instance.OnClickGPSaveMe();
		Assert.Equal(88, GameData.LoadBill());
		Crash();
		Assert.Equal("20", Gui.saveMeCostBills.text);
		Assert.False(Gui.saveMeVideo.gameObject.activeSelf);
	}

	[Fact]
	public void ADeclinedPackEndsTheRunAndALaterPackRevivesNothing()
	{
		Start();
		Race();
		Crash();
		GUICallbacks.instance.OnClickGPSaveMe();
		Crash();
		GUICallbacks.instance.OnClickGPSaveMe();
		// Declining the pack ends the run.
		Assert.True(AndroidPopUp.AnswerLast("no"));
		Frames(310);
		Assert.True(Gui.panelScore.activeSelf);
		AndroidInAppPurchaseManager.instance.PayNextPurchase();
		// A purchase completed later still adds the 20 bills.
		AlleTro.Bridge.buyProduct("com.alletro.cartoondirtbikerunner.bunchofnuts");
		Frames(20);
		Assert.Equal(20, GameData.LoadBill());
		Assert.True(Gui.panelScore.activeSelf);
		Assert.Equal(0f, Run.life);
	}
}
