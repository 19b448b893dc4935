using UnityEngine;

/// <summary>The fixture with what a player does often: drag the carousel, start a run.</summary>
public abstract class PlayerTest : GameTest
{
	protected static GUIControllerGP Gui => GUIControllerGP.instance;
	protected static ShopCharacter Shop => ShopCharacter.instance;
	protected string Said => printed.ToString();

	protected void Forget() => printed.GetStringBuilder().Clear();

	/// <summary>A finger drags dx pixels on the menu, then the camera eases to the rider.</summary>
	protected static void Drag(float dx)
	{
		Input.Press(500, 500);
		Frames(1);
		Input.Move(500 + dx, 500);
		Frames(2);
		Input.Release();
		Frames(60);
	}

	/// <summary>Plays (unless the start is already on) and waits for the run to go live.</summary>
	protected static void Race(bool click = true)
	{
		if (click)
			GUICallbacks.instance.OnClickPlay();
		for (int i = 0; i < 900 && !GameController.instace.IsPlaying(); i++)
			Frames(1);
	}
}
