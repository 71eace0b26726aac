// Stand-in for the Unity engine (namespace UnityEngine), which these machines lack: see README.
// GameObject and Component: the object tree, components, activation (Awake/OnEnable/OnDisable through the
// player loop), messages (SendMessage/BroadcastMessage) and the old shortcut properties (animation, camera ...).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every scene GameObject in a static list and runs the component lifecycle through
	/// PlayerLoop. AddComponent and the constructor set the thread-static
	/// Component.s_constructingFor before building a component and clear it afterwards, so the
	/// Component constructor can pick up its owner. Activation changes, newly attached trees and
	/// added components call PlayerLoop to wake, enable or disable, and messages go through
	/// PlayerLoop.Message. Destroying a GameObject runs these steps in order: deactivate it,
	/// destroy its children, call OnDestroy on its MonoBehaviours, mark its components destroyed,
	/// detach it and drop it from the scene list.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		// Every live GameObject of the scene (not assets), in creation order.
		static readonly List<GameObject> s_scene = new List<GameObject>();

		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_inScene;
		internal bool m_dontDestroyOnLoad;
		readonly Transform m_transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}

		/// <summary>Engine part: a GameObject that is in the scene, or an asset (prefab) that is not.</summary>
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			Component.s_constructingFor = this;
			m_transform = new Transform();
			Component.s_constructingFor = null;
			m_components.Add(m_transform);
			if (inScene) { m_inScene = true; s_scene.Add(this); }
		}

		internal static GameObject[] SceneObjects() { return s_scene.ToArray(); }

		/// <summary>Engine part: puts a freshly built (cloned) tree into the scene and wakes it.</summary>
		internal void AttachToScene()
		{
			Transform p = transform.parent;
			if (p != null && !p.gameObject.m_inScene) return;
			foreach (GameObject go in transform.WalkTree()) if (!go.m_inScene) { go.m_inScene = true; s_scene.Add(go); }
			PlayerLoop.Activate(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here, while Unity logs an error when a layer outside 0 to 31 is set.
		/// </summary>
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool isStatic { get; set; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed) return false;
				for (Transform t = m_transform; t != null; t = t.m_parent) if (!t.gameObject.m_activeSelf) return false;
				return true;
			}
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			if (!m_inScene) return;
			bool after = activeInHierarchy;
			if (after && !before) PlayerLoop.Activate(this);
			else if (before && !after) PlayerLoop.Deactivate(this);
		}
		[Obsolete] public void SetActiveRecursively(bool state)
		{
			foreach (Transform c in transform) c.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		// ---- components ----
		internal Component[] ComponentsSnapshot() { return m_components.ToArray(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_transform;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			Component.s_constructingFor = this;
			Component c;
			try { c = (Component)Activator.CreateInstance(componentType, true); }
			catch (TargetInvocationException e) { throw e.InnerException; }
			finally { Component.s_constructingFor = null; }
			c.m_gameObject = this;
			m_components.Add(c);
			if (m_inScene && activeInHierarchy) PlayerLoop.Wake(c);
			return c;
		}
		public Component AddComponent(string className)
		{
			Type t = PlayerLoop.FindType(className);
			return t == null ? null : AddComponent(t);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

		public T[] GetComponents<T>() { List<T> l = new List<T>(); GetComponents(l); return l.ToArray(); }
		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in m_components) if (!c.m_destroyed && c is T) results.Add((T)(object)c);
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return InChildren(includeInactive).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray();
		}
		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (Component c in GetComponentsInChildren(typeof(T), includeInactive)) results.Add((T)(object)c);
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return InChildren(includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
		public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
		public Component GetComponentInParent(Type type, bool includeInactive)
		{
			return InParents(includeInactive).Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> l = new List<T>(); GetComponentsInParent(includeInactive, l); return l.ToArray();
		}
		public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (Component c in GetComponentsInParent(typeof(T), includeInactive)) results.Add((T)(object)c);
		}
		public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			return InParents(includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();
		}

		// This object and its descendants, and this object and its ancestors (active ones unless includeInactive).
		IEnumerable<GameObject> InChildren(bool includeInactive)
		{
			return transform.WalkTree().Where(go => includeInactive || go.activeInHierarchy);
		}
		IEnumerable<GameObject> InParents(bool includeInactive)
		{
			for (Transform t = transform; t != null; t = t.m_parent)
				if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
		}

		// ---- old shortcut properties ----
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = PlayerLoop.Message(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.m_parent) received |= PlayerLoop.Message(t.gameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in transform.WalkTree()) received |= PlayerLoop.Message(go, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// ---- finding ----
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split('/');
				foreach (GameObject go in s_scene)
				{
					if (go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy) continue;
					Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in s_scene) if (!go.m_destroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// Tags are only compared as strings here, so a tag that is not defined gives null in this
		/// stub, unlike Unity, which throws a UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in s_scene) if (!go.m_destroyed && go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
		/// a UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in s_scene) if (!go.m_destroyed && go.tag == tag && go.activeInHierarchy) l.Add(go);
			return l.ToArray();
		}
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			// Unity's CreatePrimitive also adds the matching collider and assigns the primitive's
			// mesh, while this stub adds only a MeshFilter with no mesh and a MeshRenderer.
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>(); go.AddComponent<MeshRenderer>();
			return go;
		}

		// ---- destruction ----
		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			if (m_inScene && activeInHierarchy) PlayerLoop.Deactivate(this);
			foreach (Transform child in transform.m_children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in ComponentsSnapshot())
				if (c is MonoBehaviour) PlayerLoop.CallDestroy((MonoBehaviour)c);
			foreach (Component c in ComponentsSnapshot()) c.m_destroyed = true;
			transform.SetParentRaw(null, false);
			m_destroyed = true;
			if (m_inScene) s_scene.Remove(this);
		}
	}

	public class Component : Object
	{
		[ThreadStatic] internal static GameObject s_constructingFor;
		internal GameObject m_gameObject;

		public Component() { m_gameObject = s_constructingFor; }

		internal bool m_engineAwoken;
		internal virtual void ResetForClone(GameObject owner) { m_gameObject = owner; m_engineAwoken = false; }
		/// <summary>Engine part: built-in components (not MonoBehaviours) get this once when first active in the scene.</summary>
		internal virtual void EngineAwake() { }
		internal override string GetName() { return m_gameObject != null ? m_gameObject.name : base.GetName(); }
		internal override void SetName(string value) { if (m_gameObject != null) m_gameObject.name = value; else base.SetName(value); }

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject != null ? m_gameObject.transform : null; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string tag) { return gameObject.tag == tag; }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public bool TryGetComponent<T>(out T component) { return gameObject.TryGetComponent(out component); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { gameObject.GetComponents(results); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type t) { return gameObject.GetComponentInChildren(t); }
		public Component GetComponentInChildren(Type t, bool includeInactive) { return gameObject.GetComponentInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(List<T> results) { gameObject.GetComponentsInChildren(results); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { gameObject.GetComponentsInChildren(includeInactive, results); }
		public Component[] GetComponentsInChildren(Type t) { return gameObject.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return gameObject.GetComponentsInChildren(t, includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T GetComponentInParent<T>(bool includeInactive) { return gameObject.GetComponentInParent<T>(includeInactive); }
		public Component GetComponentInParent(Type t) { return gameObject.GetComponentInParent(t); }
		public T[] GetComponentsInParent<T>() { return gameObject.GetComponentsInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return gameObject.GetComponentsInParent<T>(includeInactive); }
		public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { gameObject.GetComponentsInParent(includeInactive, results); }
		public Component[] GetComponentsInParent(Type t) { return gameObject.GetComponentsInParent(t); }
		public Component[] GetComponentsInParent(Type t, bool includeInactive) { return gameObject.GetComponentsInParent(t, includeInactive); }
		/// <summary>Old Unity had Component.AddComponent as a shortcut to the GameObject's.</summary>
		public T AddComponent<T>() where T : Component { return gameObject.AddComponent<T>(); }
		public Component AddComponent(Type t) { return gameObject.AddComponent(t); }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { gameObject.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { gameObject.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { gameObject.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }

		internal override void DestroyNow()
		{
			if (m_destroyed) return;
			if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			MonoBehaviour mb = this as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_onEnableCalled) PlayerLoop.CallDisable(mb);
				PlayerLoop.CallDestroy(mb);
			}
			m_destroyed = true;
			if (m_gameObject != null) m_gameObject.m_components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || m_destroyed || gameObject == null || !gameObject.m_inScene || !gameObject.activeInHierarchy || !mb.m_awoken) return;
				if (value) PlayerLoop.CallEnable(mb); else if (mb.m_onEnableCalled) PlayerLoop.CallDisable(mb);
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}
}
