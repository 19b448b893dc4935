// Stand-in for Unity's runtime services (not rebuilt): Time, Input, Application, Screen, PlayerPrefs, Debug, Shader.
// Input.Press/Move/Release and the setters of Screen and Application are this stand-in's own API for the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, IPhonePlayer, Android }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public readonly string componentMenu;

		public AddComponentMenu(string menuName)
		{
			componentMenu = menuName;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>Every frame lasts 1/60 s of real time, scaled by timeScale.</summary>
	public static class Time
	{
		const float frameTime = 1f / 60f;
		public static float timeScale = 1;

		public static float deltaTime { get; private set; }

		public static float time { get; private set; }

		internal static void Advance()
		{
			deltaTime = frameTime * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			timeScale = 1;
			deltaTime = 0;
			time = 0;
		}
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>One pointer, seen both as mouse button 0 and as touch 0; the edges last one frame.</summary>
	public static class Input
	{
		static bool held;
		static bool down;
		static bool up;
		static TouchPhase phase;

		public static Vector3 mousePosition { get; private set; }

		public static int touchCount
		{
			get { return held || up ? 1 : 0; }
		}

		public static Touch GetTouch(int index)
		{
			// The index is ignored here, so any index returns the single pointer. Unity throws for
			// an index outside the current touches.
			return new Touch { phase = phase, position = new Vector2(mousePosition.x, mousePosition.y) };
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && up;
		}

		public static void Press(float x, float y)
		{
			mousePosition = new Vector3(x, y, 0);
			held = down = true;
			phase = TouchPhase.Began;
		}

		public static void Move(float x, float y)
		{
			mousePosition = new Vector3(x, y, 0);
			if (held)
				phase = TouchPhase.Moved;
		}

		public static void Release()
		{
			held = false;
			up = true;
			phase = TouchPhase.Ended;
		}

		internal static void EndFrame()
		{
			down = up = false;
			if (held)
				phase = TouchPhase.Stationary;
		}

		internal static void Reset()
		{
			held = down = up = false;
			mousePosition = new Vector3();
		}
	}

	public static class Application
	{
		static string dataPath = Path.Combine(Environment.CurrentDirectory, "persistent");

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = Path.GetFullPath(value); }
		}

		public static void OpenURL(string url)
		{
			// This stub only logs the URL, where Unity passes it to the system to open.
			Debug.Log("[open url] " + url);
		}
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	/// <summary>Kept in memory and in a file under persistentDataPath, written by Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							// Each saved line holds key, type and value separated by tabs, with
							// strings URL-escaped. Unity instead keeps prefs in the platform's own
							// store, such as the registry on Windows.
							string[] part = line.Split('\t', 3);
							values[part[0]] = part[1] == "int" ? int.Parse(part[2]) : part[1] == "float" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)Uri.UnescapeDataString(part[2]);
						}
					}
				}
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue)
		{
			return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Get(key, defaultValue);
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			return Get(key, defaultValue);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value is int i ? i.ToString() : Uri.EscapeDataString((string)kv.Value);
				lines.Add(kv.Key + "\t" + type + "\t" + text);
			}
			File.WriteAllLines(FilePath, lines);
		}

		/// <summary>The prefs are written when the application quits, as Unity does.</summary>
		internal static void Reset()
		{
			if (values != null)
				Save();
			values = null;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	/// <summary>Keeps the global shader values; nothing is drawn.</summary>
	public static class Shader
	{
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

		public static void SetGlobalFloat(string name, float value)
		{
			globals[name] = value;
		}

		public static void SetGlobalVector(string name, Vector4 value)
		{
			globals[name] = value;
		}
	}
}
