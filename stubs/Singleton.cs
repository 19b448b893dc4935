// Shared by the stand-ins for the Android plugins: their singletons, made anew after Engine.Reset.
using UnityEngine;

internal static class Singleton<T> where T : class, new()
{
	static T value;

	static Singleton()
	{
		Engine.Resetting += () => value = null;
	}

	internal static T instance
	{
		get { return value ?? (value = new T()); }
	}
}
