// Stand-in for Unity's object model (not rebuilt): GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject
	{
		public string name;
		public string tag = "Untagged";
		bool active = true;
		readonly List<Component> components = new List<Component>();

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get; }

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>Deactivating stops the coroutines of the object and its children.</summary>
		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (was && !activeInHierarchy)
			{
				foreach (MonoBehaviour b in Below<MonoBehaviour>(true))
					b.StopAllCoroutines();
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return Attach(new T());
		}

		T Attach<T>(T component) where T : Component
		{
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour b)
				Engine.Register(b);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
			{
				if (c is T t)
					return t;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			return components.OfType<T>().ToArray();
		}

		/// <summary>The components of this object and of its active children.</summary>
		public T[] GetComponentsInChildren<T>() where T : class
		{
			return Below<T>(false).ToArray();
		}

		internal List<T> Below<T>(bool includeInactive) where T : class
		{
			List<T> found = new List<T>();
			if (!includeInactive && !activeInHierarchy)
				return found;
			foreach (Component c in components)
			{
				if (c is T t)
					found.Add(t);
			}
			foreach (Transform child in transform)
			{
				if (includeInactive || child.gameObject.activeSelf)
					found.AddRange(child.gameObject.Below<T>(includeInactive));
			}
			return found;
		}

		/// <summary>Calls the named method on every MonoBehaviour of this object and its active children, enabled or not.</summary>
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			// The options argument is ignored here. Unity, given RequireReceiver, logs an error
			// when no component has the method.
			foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>())
				Engine.Call(b, methodName);
		}

		public void SampleAnimation(AnimationClip clip, float time)
		{
			animation.Sample(clip, time);
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInParent<T>() where T : class
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			gameObject.BroadcastMessage(methodName, options);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.Find(GetType(), methodName);
			return Engine.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.Stop(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Engine.Stop(this, null);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Later(this, methodName, time);
		}
	}

	/// <summary>Position and rotation relative to the parent (no scale). Setting parent keeps the local values.</summary>
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		/// <summary>
		/// The local values stay when the parent changes, so the object moves with its new parent.
		/// Unity's parent setter instead keeps the world position.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Transform Find(string childName)
		{
			// Only a direct child with exactly this name is found here. Unity's Find also takes a
			// slash-separated path to a deeper descendant.
			return children.Find(c => c.name == childName);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
