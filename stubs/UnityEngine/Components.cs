// Stand-in for Unity's built-in components (not rebuilt; nothing is drawn or heard): Camera, AudioSource,
// Animator, Animation, BoxCollider.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The camera of the first active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
						return go.GetComponent<Camera>();
				}
				return null;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public float pitch = 1;
		public float maxDistance = 500;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Debug.Log("[audio] " + name + (loop ? " (loop)" : string.Empty));
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class RuntimeAnimatorController
	{
		public string name;
	}

	/// <summary>Keeps the state parameters that the scripts set.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1;
		public RuntimeAnimatorController runtimeAnimatorController;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		T Get<T>(string name)
		{
			return parameters.TryGetValue(name, out object v) ? (T)v : default(T);
		}

		public bool GetBool(string name)
		{
			return Get<bool>(name);
		}

		public float GetFloat(string name)
		{
			return Get<float>(name);
		}

		public int GetInteger(string name)
		{
			return Get<int>(name);
		}

		public void SetBool(string name, bool value)
		{
			parameters[name] = value;
		}

		public void SetFloat(string name, float value)
		{
			parameters[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			parameters[name] = value;
		}
	}

	public class AnimationClip
	{
		public string name;
		public float length;
		public bool isLooping;
	}

	/// <summary>Plays one clip at a time: a clip plays until its length has passed, a looping one until another is played.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		AnimationClip current;
		float startTime;

		public void AddClip(AnimationClip clip, string newName)
		{
			clips[newName] = clip;
		}

		public AnimationClip GetClip(string name)
		{
			return clips.TryGetValue(name, out AnimationClip clip) ? clip : null;
		}

		public bool Play(string animation)
		{
			current = GetClip(animation);
			startTime = Time.time;
			return current != null;
		}

		public bool CrossFade(string animation)
		{
			return Play(animation);
		}

		public bool isPlaying
		{
			get { return current != null && (current.isLooping || Time.time - startTime < current.length); }
		}

		/// <summary>Sampling the current clip moves it to that time.</summary>
		internal void Sample(AnimationClip clip, float time)
		{
			if (clip == current)
				startTime = Time.time - time;
		}
	}

	public class BoxCollider : Component
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
	}
}
