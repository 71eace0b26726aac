// Stand-in for the Unity engine (namespace UnityEngine), which these machines lack: see README.
// Object: Unity's base object with its "destroyed means null" test, Destroy, DontDestroyOnLoad,
// FindObject(s)OfType and Instantiate (a clone of a GameObject tree: scripts are constructed anew and get the
// serialized fields copied, references inside the tree point at the clones).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
		DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61,
	}

	public class Object
	{
		static int s_nextId;
		int m_id = Interlocked.Increment(ref s_nextId);
		internal bool m_destroyed;
		string m_name = "";

		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value ?? ""; }

		public int GetInstanceID() { return m_id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object)) return false;
			return Compare(this, o);
		}

		static bool Compare(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null), yNull = ReferenceEquals(y, null);
			if (xNull && yNull) return true;
			if (yNull) return x.m_destroyed;
			if (xNull) return y.m_destroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y) { return Compare(x, y); }
		public static bool operator !=(Object x, Object y) { return !Compare(x, y); }
		public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null) && !exists.m_destroyed; }

		// ---- destruction ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
			PlayerLoop.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// The allowDestroyingAssets flag is ignored in this stub, so an asset is destroyed like
		/// any other object, unlike Unity, which refuses to destroy an asset unless the flag is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed) return;
			obj.DestroyNow();
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		/// <summary>Engine part: really destroys the object (for GameObjects and Components, with OnDisable/OnDestroy).</summary>
		internal virtual void DestroyNow() { m_destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go == null) return;
			// A target below the root marks its whole root tree here without any message, unlike
			// Unity, which only honours root GameObjects (or components on them) and warns for any
			// other target.
			go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		// ---- finding ----
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EnumerateActive(type)) return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in EnumerateActive(typeof(T))) list.Add((T)o);
			return list.ToArray();
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(EnumerateActive(type)).ToArray();
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Resources.FindObjectsOfTypeAll<T>(); }
		public static Object[] FindObjectsOfTypeAll(Type type) { return Resources.FindObjectsOfTypeAll(type); }

		/// <summary>Objects of the scene (not assets) on active GameObjects, in creation order.</summary>
		internal static IEnumerable<Object> EnumerateActive(Type type)
		{
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.ComponentsSnapshot())
					if (type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- instantiation ----
		public static Object Instantiate(Object original) { return InstantiateCore(original, null, false, Vector3.zero, Quaternion.identity, true); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{ return InstantiateCore(original, null, true, position, rotation, true); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{ return InstantiateCore(original, parent, true, position, rotation, true); }
		public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
		{ return InstantiateCore(original, parent, false, Vector3.zero, Quaternion.identity, instantiateInWorldSpace); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{ return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{ return (T)Instantiate((Object)original, position, rotation, parent); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{ return (T)Instantiate((Object)original, parent, worldPositionStays); }

		static Object InstantiateCore(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation, bool worldStays)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				// An object that is neither a GameObject nor a Component is copied member by
				// member here, non-serialized fields included and references shared, unlike Unity,
				// which copies such objects through their serialized fields.
				Object copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(srcGo, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Value is Component) RemapFields(pair.Value, map);
			clone.name = srcGo.name + "(Clone)";
			// The worldStays argument is ignored in this stub: the clone always keeps its local
			// position, rotation and scale under the new parent, unlike Unity, where
			// instantiateInWorldSpace true keeps the world placement the original had.
			if (parent != null) clone.transform.SetParentRaw(parent, false);
			if (placed) { clone.transform.position = position; clone.transform.rotation = rotation; }
			clone.AttachToScene();
			return map[original];
		}

		/// <summary>Engine part: a shallow copy gets its own copies of mutable state here.</summary>
		internal virtual void OnCloned() { }

		internal Object CloneShallow()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_id = Interlocked.Increment(ref s_nextId);
			copy.m_destroyed = false;
			copy.OnCloned();
			return copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.m_activeSelf = src.m_activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
			map[st] = t;
			foreach (Component c in src.ComponentsSnapshot())
			{
				if (c is Transform) continue;
				Component copy = IsEngineType(c.GetType()) ? (Component)c.CloneShallow() : CloneScript(c, go);
				copy.ResetForClone(go);
				go.m_components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.m_children.ToArray())
			{
				GameObject cgo = CloneTree(child.gameObject, map);
				cgo.transform.SetParentRaw(t, false);
			}
			return go;
		}

		static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal); }

		/// <summary>As Unity does: a new instance (its constructor gives the fields their start values), then the
		/// serialized fields copied over: public or [SerializeField] fields of serializable types. Auto-property
		/// values are copied too, as the plain stand-ins keep their inspector values in auto-properties.</summary>
		static Component CloneScript(Component src, GameObject owner)
		{
			Type type = src.GetType();
			Component.s_constructingFor = owner;
			Component copy;
			try { copy = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { throw e.InnerException; }
			finally { Component.s_constructingFor = null; }
			foreach (FieldInfo f in SerializedFields(type)) f.SetValue(copy, f.GetValue(src));
			Behaviour b = src as Behaviour;
			if (b != null) ((Behaviour)copy).m_enabled = b.m_enabled;
			return copy;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_serialized = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] SerializedFields(Type type)
		{
			lock (s_serialized)
			{
				FieldInfo[] result;
				if (s_serialized.TryGetValue(type, out result)) return result;
				List<FieldInfo> list = new List<FieldInfo>();
				foreach (FieldInfo f in UserFields(type))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
					bool backing = f.Name.EndsWith("k__BackingField", StringComparison.Ordinal);
					if (!f.IsPublic && !backing && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (backing || IsSerializableType(f.FieldType)) list.Add(f);
				}
				result = list.ToArray();
				s_serialized[type] = result;
				return result;
			}
		}
		static bool IsSerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsGenericType || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] UserFields(Type type)
		{
			lock (s_fields)
			{
				FieldInfo[] result;
				if (s_fields.TryGetValue(type, out result)) return result;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && !IsEngineType(t); t = t.BaseType)
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
				result = list.ToArray();
				s_fields[type] = result;
				return result;
			}
		}

		/// <summary>Points references into the cloned tree at the clones, and copies arrays, lists and objects of plain
		/// serializable classes (Unity serializes them).</summary>
		static void RemapFields(object target, Dictionary<Object, Object> map)
		{
			// Components of UnityEngine types are left as they are, so their references to objects
			// inside the source tree still point at the originals, unlike Unity, which remaps
			// references in built-in components to the clones as well.
			if (IsEngineType(target.GetType())) return;
			FieldInfo[] serialized = SerializedFields(target.GetType());
			foreach (FieldInfo f in UserFields(target.GetType()))
			{
				object value = f.GetValue(target);
				if (value == null) continue;
				bool copyPlain = Array.IndexOf(serialized, f) >= 0;
				Object o = value as Object;
				Object mapped;
				if (o != null)
				{
					if (map.TryGetValue(o, out mapped)) f.SetValue(target, mapped);
				}
				else if (value is Array && f.FieldType.IsArray)
				{
					Array copy = (Array)((Array)value).Clone();
					if (copy.Rank == 1)
						for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapElement(copy.GetValue(i), map, copyPlain), i);
					f.SetValue(target, copy);
				}
				else if (value is IList && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
				{
					IList src = (IList)value;
					IList copy = (IList)Activator.CreateInstance(f.FieldType);
					foreach (object e in src) copy.Add(RemapElement(e, map, copyPlain));
					f.SetValue(target, copy);
				}
				else if (copyPlain) f.SetValue(target, RemapElement(value, map, true));
			}
		}

		static object RemapElement(object e, Dictionary<Object, Object> map, bool copyPlain)
		{
			Object eo = e as Object;
			Object mapped;
			if (eo != null) return map.TryGetValue(eo, out mapped) ? mapped : e;
			if (e == null || !copyPlain || !e.GetType().IsClass || e is string || !IsSerializableType(e.GetType())) return e;
			object copy = s_memberwiseClone.Invoke(e, null);
			RemapFields(copy, map);
			return copy;
		}
		static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
	}
}
