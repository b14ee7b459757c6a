// Stand-in for the Unity engine: plain replacements of UnityEngine's objects, game objects, components and
// transforms. Not Unity's code; the work behind them (messages, cloning, destruction) is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objectName = "";
		[NonSerialized] internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		/// <summary>As in Unity, a destroyed object compares equal to null and is false as a bool.</summary>
		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Clone(original, parent);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T clone = Host.Clone(original, null);
			Transform t = clone is GameObject g ? g.transform : (clone as Component).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		/// <summary>Done at the end of the frame.</summary>
		public static void Destroy(Object obj) { Host.pendingDestroy.Add(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			go.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true, prefab, keep;
		[NonSerialized] string objectTag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			// Every game object gets a RectTransform here, unlike Unity, where a plain game object
			// gets a Transform.
			Attach(new RectTransform());
			Host.world.Add(this);
		}

		internal T Attach<T>(T component) where T : Component
		{
			component.owner = this;
			components.Add(component);
			Host.FillSerialized(component, 0);
			return component;
		}

		public Transform transform => (Transform)components[0];
		public string tag { get => objectTag; set => objectTag = value; }
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			Host.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			T component = Attach((T)Activator.CreateInstance(typeof(T)));
			if (component is MonoBehaviour mb && activeInHierarchy && Host.Live(this))
			{
				Host.Wake(mb);
			}
			return component;
		}

		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

		/// <summary>This object and its children depth first, in hierarchy order.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Host.Tree(this).Where(g => includeInactive || g.activeInHierarchy)
				.SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
		}

		/// <summary>The first active object of the loaded scene with that name.</summary>
		public static GameObject Find(string name) => Host.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag { get => owner.tag; set => owner.tag = value; }
		public override string name { get => owner.name; set => owner.name = value; }
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
				{
					Host.Send(mb, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Host.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.stopped = true;
		}

		/// <summary>Stops only the coroutine that was started with this same enumerator object.</summary>
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Host.coroutines.Where(c => c.owner == this && c.routine == routine)) c.stopped = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Host.coroutines.Where(c => c.owner == this)) c.stopped = true;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Coroutine waiter;
		internal bool done, stopped, waiting;
		internal double resumeAt;
		internal int lastFrame;
	}

	/// <summary>A position is its parent's plus its local one; no rotation or scale maths.</summary>
	public class Transform : Component
	{
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[SerializeField] Vector3 local;
		[SerializeField] Quaternion localRotation = Quaternion.identity;

		public Transform parent { get => parentTransform; set => SetParent(value); }

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays) position = world;
			Host.ActivationChanged(gameObject, was);
		}

		public Vector3 localPosition { get => local; set => local = value; }

		public Vector3 position
		{
			get => parentTransform == null ? local : parentTransform.position + local;
			set => local = parentTransform == null ? value : value - parentTransform.position;
		}

		public Quaternion rotation { get => localRotation; set => localRotation = value; }

		public void SetAsFirstSibling()
		{
			// A root object keeps its place in this stub, unlike Unity, which moves it to the
			// front of the scene's root objects.
			if (parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(0, this);
		}
	}

	/// <summary>anchoredPosition is the local position's x and y; anchors, offsets and size are plain values.</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin, anchorMax, offsetMin, offsetMax, sizeDelta;

		public Vector2 anchoredPosition
		{
			get => localPosition;
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T instance = (T)Activator.CreateInstance(typeof(T));
			Host.FillSerialized(instance, 0);
			return instance;
		}
	}

	public sealed class Sprite : Object { }

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] float level = 1;
		public float volume { get => level; set => level = Mathf.Clamp01(value); }
	}

	/// <summary>Triggers are kept set until the animation states would use them; GetBool reads them.</summary>
	public sealed class Animator : Behaviour
	{
		[NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
		public void SetTrigger(string name) { triggers.Add(name); }
		public bool GetBool(string name) => triggers.Contains(name);
	}

	/// <summary>A circle of the stand-in's own radius; triggers compare the world x and y.</summary>
	public sealed class Collider2D : Behaviour
	{
		public float radius = 10;
	}
}
