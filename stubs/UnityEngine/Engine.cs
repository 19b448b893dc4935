// Stand-in for the Unity engine's player loop (not rebuilt): runs a scene's components frame by frame.
// Engine.Reset and Engine.Step are this stand-in's own API for the host program and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Raised by Reset so that the other stand-ins clear their static state.</summary>
		public static event Action Resetting;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Routine> routines = new List<Routine>();
		static List<Timer> timers = new List<Timer>();
		static int frame;

		/// <summary>Quits: unloads the scene (OnDestroy on each awoken component), writes the prefs and resets time and input.</summary>
		public static void Reset()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.awoken)
					Call(b, "OnDestroy");
			}
			objects.Clear();
			behaviours.Clear();
			routines.Clear();
			timers.Clear();
			frame = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resetting?.Invoke();
		}

		/// <summary>One frame: Awake, Start, Update, coroutines, Invoke timers, LateUpdate.</summary>
		public static void Step()
		{
			frame++;
			Time.Advance();
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (!b.awoken && b.gameObject.activeInHierarchy)
				{
					b.awoken = true;
					// OnEnable is never sent here, while Unity sends it right after Awake to each
					// enabled component.
					Call(b, "Awake");
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.awoken && !b.started && Runs(b))
				{
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && Runs(b))
					Call(b, "Update");
			}
			foreach (Routine r in routines.ToArray())
			{
				// Coroutines advance here even when their owner's object is inactive, while Unity
				// stops a GameObject's coroutines when it is deactivated.
				if (!r.done && r.Ready(frame))
					Advance(r);
			}
			routines.RemoveAll(r => r.done);
			foreach (Timer t in timers.ToArray())
			{
				if (Time.time >= t.due)
				{
					timers.Remove(t);
					Call(t.owner, t.method);
				}
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started && Runs(b))
					Call(b, "LateUpdate");
			}
			Input.EndFrame();
		}

		static bool Runs(MonoBehaviour b)
		{
			return b.enabled && b.gameObject.activeInHierarchy;
		}

		internal static void Register(MonoBehaviour b)
		{
			behaviours.Add(b);
		}

		internal static MethodInfo Find(Type type, string name)
		{
			for (; type != null; type = type.BaseType)
			{
				MethodInfo m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
					return m;
			}
			return null;
		}

		/// <summary>Calls a method with no parameters by name, as Unity's messages do; a returned IEnumerator runs as a coroutine.</summary>
		internal static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = Find(b.GetType(), name);
			if (m == null)
				return;
			try
			{
				object result = m.Invoke(m.IsStatic ? null : b, null);
				if (result is IEnumerator routine)
					b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("[exception] " + b.GetType().Name + "." + name + ": " + e.InnerException);
			}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator body, string name)
		{
			Routine r = new Routine { owner = owner, body = body, name = name };
			routines.Add(r);
			Advance(r);
			return new Coroutine();
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (Routine r in routines)
			{
				if (r.owner == owner && (name == null || r.name == name))
					r.done = true;
			}
		}

		internal static void Later(MonoBehaviour owner, string method, float seconds)
		{
			timers.Add(new Timer { owner = owner, method = method, due = Time.time + seconds });
		}

		static void Advance(Routine r)
		{
			bool more;
			try
			{
				more = r.body.MoveNext();
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[exception] coroutine of " + r.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more)
			{
				r.done = true;
				return;
			}
			r.wait = r.body.Current;
			r.yieldFrame = frame;
			if (r.wait is WaitForSeconds seconds)
				r.resumeAt = Time.time + seconds.seconds;
		}

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string name;
			public object wait;
			public int yieldFrame;
			public float resumeAt;
			public bool done;

			public bool Ready(int frame)
			{
				if (frame <= yieldFrame)
					return false;
				if (wait is WaitForSeconds)
					return Time.time >= resumeAt;
				if (wait is WWW www)
					return www.isDone;
				// Any other yielded value, such as WaitForFixedUpdate or a nested Coroutine or
				// IEnumerator, resumes on the next frame here, while Unity waits for a fixed
				// update or for the nested coroutine to finish.
				return true;
			}
		}

		class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}
	}

	public class Coroutine
	{
	}

	public sealed class WaitForFixedUpdate
	{
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
