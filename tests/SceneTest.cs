using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>What the tests of the run's end, the props and the services share.</summary>
public abstract class SceneTest : GameTest
{
	protected static GUIControllerGP Gui => GUIControllerGP.instance;
	protected static GameAttribute Run => GameAttribute.gameAttribute;

	/// <summary>The play button, then the start animation: the run is live.</summary>
	protected static void Race()
	{
		GUICallbacks.instance.OnClickPlay();
		Frames(300);
	}

	/// <summary>No life left: the save-me screen opens on the next frame.</summary>
	protected static void Crash(int frames = 2)
	{
		Run.life = 0;
		Frames(frames);
	}

	protected static GameObject Find(string name) => Scene.objects.First(o => o.name == name);

	protected static PoliceSiren Siren(string holder) => Find(holder).transform.Find("Siren").GetComponent<PoliceSiren>();

	/// <summary>State a component keeps to itself (nothing outside shows it).</summary>
	protected static T Inner<T>(object owner, string field) =>
		(T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
}
