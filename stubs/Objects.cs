// Stand-in for the Unity engine's object model and player loop: plain C#, no rendering.
// Only the members that the game's code calls, in the old Unity 4 shapes it uses.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";
		internal bool destroyed;

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>
		/// Destruction takes effect at once here, not after the current frame's updates as in
		/// Unity. OnDestroy is never sent, and a single destroyed component gets no OnDisable
		/// either.
		/// </summary>
		public static void Destroy(Object o)
		{
			if (o is GameObject go) go.DestroyAll();
			else if (o is Component c && c) { c.gameObject.components.Remove(c); c.destroyed = true; }
		}
	}

	public enum Space { World, Self }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("GameObject") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Frames.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
			if (!value && parentActive) Notify(false);
			active = value;
			if (value && parentActive) Notify(true);
		}

		// Awake / OnEnable or OnDisable on this object and its active children, as the engine does.
		void Notify(bool on)
		{
			foreach (Component c in components.ToArray())
				if (c is Behaviour b && b.enabled) { if (on) b.Activate(); else b.Deactivate(); }
			foreach (Transform t in transform.children.ToArray())
				if (t.gameObject.active) t.gameObject.Notify(on);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			// The name is copied only once, here. In Unity a component's name is always its
			// GameObject's, so here a later rename of the object does not reach components added
			// before the rename.
			c.name = name;
			components.Add(c);
			if (c is Behaviour b && activeInHierarchy) b.Activate();
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && c) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (c is T t && c) list.Add(t);
			return list.ToArray();
		}

		/// <summary>
		/// A message that no component defines is silently ignored here, whereas Unity by default
		/// logs an error for a message without a receiver.
		/// </summary>
		public void SendMessage(string method)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour m) m.Invoke(method);
		}

		internal void DestroyAll()
		{
			if (destroyed) return;
			if (activeInHierarchy) Notify(false);
			foreach (Transform t in transform.children.ToArray()) t.gameObject.DestroyAll();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			Frames.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Camera camera { get { return gameObject.camera; } }
		public Animation animation { get { return gameObject.animation; } }
		public NetworkView networkView { get { return gameObject.networkView; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public void SendMessage(string method) { gameObject.SendMessage(method); }

		// Engine work done once a frame (animation time, physics); nothing by default.
		internal virtual void Tick() { }
	}

	public class Behaviour : Component
	{
		bool on = true;
		internal bool awoken, started, live;
		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				if (!gameObject.activeInHierarchy) return;
				if (value) Activate(); else Deactivate();
			}
		}
		internal virtual void Activate() { live = true; }
		internal virtual void Deactivate() { live = false; }
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();

		// Finds a message method by name, private ones of base classes included, as the engine does.
		internal bool Invoke(string method)
		{
			var key = (GetType(), method);
			if (!found.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				found[key] = m;
			}
			if (m == null) return false;
			try { m.Invoke(this, null); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}

		internal override void Activate()
		{
			base.Activate();
			if (!awoken) { awoken = true; Invoke("Awake"); }
			if (live && gameObject.activeInHierarchy && enabled) Invoke("OnEnable");
		}
		internal override void Deactivate() { base.Deactivate(); Invoke("OnDisable"); }
	}

	// Stand-in for the player loop: one call of Step is one frame.
	public static class Frames
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		public static int count;

		public static GameObject[] All { get { return objects.ToArray(); } }

		static List<Component> Live()
		{
			var list = new List<Component>();
			foreach (GameObject go in objects.ToArray())
				if (go && go.activeInHierarchy) list.AddRange(go.components);
			return list;
		}

		/// <summary>
		/// FixedUpdate is never sent in this stub, unlike Unity, which runs fixed steps. The engine
		/// work in Tick runs once per step, after Update.
		/// </summary>
		public static void Step(float dt)
		{
			Time.Advance(dt);
			foreach (Component c in Live())
				if (c is MonoBehaviour m && m && m.enabled && m.live && !m.started) { m.started = true; m.Invoke("Start"); }
			Run("Update");
			foreach (Component c in Live()) if (c && c.gameObject.activeInHierarchy) c.Tick();
			Run("LateUpdate");
			Renderer.CheckVisibility();
			Input.EndFrame();
			count++;
			Application.LoadPending();
		}

		static void Run(string method)
		{
			foreach (Component c in Live())
				if (c is MonoBehaviour m && m && m.live && m.started && m.gameObject.activeInHierarchy) m.Invoke(method);
		}

		internal static void Clear()
		{
			foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) go.DestroyAll();
			objects.Clear();
		}
	}
}
