using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state (Unity's singletons): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's scene in a fresh data folder, as the example does, and keeps what it prints.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter printed = new StringWriter();
	protected readonly string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Console.SetOut(printed);
	}

	/// <summary>Loads the scene on the platform; saved values are set first by before; loading takes 61 frames.</summary>
	protected void Start(RuntimePlatform platform = RuntimePlatform.Android, Action before = null, int frames = 70)
	{
		Engine.Reset();
		Application.platform = platform;
		Application.persistentDataPath = data;
		UnityEngine.Random.InitState(7);
		before?.Invoke();
		GameData.SaveToDisk();
		Engine.Reset();
		Scene.Build();
		Frames(frames);
	}

	protected static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step();
		}
	}

	/// <summary>A tap: pressed for one frame, released on the next.</summary>
	protected static void Tap(float x = 10, float y = 10)
	{
		Input.Press(x, y);
		Frames(1);
		Input.Release();
		Frames(1);
	}

	public void Dispose()
	{
		Engine.Reset();
		Console.SetOut(console);
		Directory.Delete(data, true);
	}
}
