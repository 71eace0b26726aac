// Stand-in for the Unity engine (namespace UnityEngine), which these machines lack: see README.
// The player loop: Unity's part of running the game. It wakes components (Awake/OnEnable), runs each frame
// (Start, Update, Invoke, coroutines, animations, LateUpdate, OnGUI, end of frame), carries out Destroy and the
// scene loads the game asks for, and logs an exception from any callback and plays on, as Unity does.
// The host program (stubs/UnityHost) and tests register the scenes and drive the frames through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>Engine components that advance on their own each frame (Animation, AudioSource ...).</summary>
	internal interface IEngineTick { void EngineTick(float deltaTime); }

	public static class PlayerLoop
	{
		// ---- folders ----
		static string s_dataFolder, s_resourcesFolder;
		/// <summary>The one folder under which Application's paths and PlayerPrefs live: $STORYPLAY_DATA, else UnityData next to the program.</summary>
		public static string dataFolder
		{
			get { return s_dataFolder ?? (s_dataFolder = Environment.GetEnvironmentVariable("STORYPLAY_DATA") ?? System.IO.Path.Combine(AppContext.BaseDirectory, "UnityData")); }
			set { s_dataFolder = value; }
		}
		/// <summary>The game's Resources folder (001_StoryPlay/Resources, copied next to the program as Resources/).</summary>
		public static string resourcesFolder
		{
			get { return s_resourcesFolder ?? (s_resourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources")); }
			set { s_resourcesFolder = value; }
		}

		// ---- scenes (build settings) ----
		sealed class SceneEntry { public string name; public Action build; }
		sealed class PendingLoad { public int index; public bool additive; public AsyncOperation op; }

		static readonly List<SceneEntry> s_scenes = new List<SceneEntry>();
		static readonly List<PendingLoad> s_pendingLoads = new List<PendingLoad>();
		static readonly List<string> s_requests = new List<string>();
		static int s_loadedIndex = -1;
		static string s_loadedName = "";
		static bool s_quit;

		/// <summary>Adds a scene to the build list (its index is its build index). <paramref name="build"/> creates its objects.</summary>
		public static void AddScene(string name, Action build)
		{
			s_scenes.RemoveAll(s => s.name == name);
			s_scenes.Add(new SceneEntry { name = name, build = build });
		}
		public static void ClearScenes() { s_scenes.Clear(); }
		public static int sceneCount { get { return s_scenes.Count; } }
		public static int SceneIndex(string name) { return s_scenes.FindIndex(s => s.name == name); }
		public static string SceneName(int index) { return index >= 0 && index < s_scenes.Count ? s_scenes[index].name : null; }

		/// <summary>Every scene load the game asked for, in order (names).</summary>
		public static IReadOnlyList<string> sceneRequests { get { return s_requests; } }
		public static int loadedSceneIndex { get { return s_loadedIndex; } }
		public static string loadedSceneName { get { return s_loadedName; } }
		public static bool isLoadingScene { get { return s_pendingLoads.Count > 0; } }
		/// <summary>Raised after a scene has been created (name).</summary>
		public static event Action<string> sceneLoaded;
		public static bool quitRequested { get { return s_quit; } }

		/// <summary>A scene load as the game asks for it: carried out at the end of the frame.</summary>
		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			s_requests.Add(name);
			int index = SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			return Queue(index, additive);
		}
		internal static AsyncOperation RequestLoad(int index, bool additive)
		{
			string name = SceneName(index);
			s_requests.Add(name ?? ("#" + index));
			if (name == null)
			{
				Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			return Queue(index, additive);
		}
		static AsyncOperation Queue(int index, bool additive)
		{
			PendingLoad p = new PendingLoad { index = index, additive = additive, op = new AsyncOperation() };
			s_pendingLoads.Add(p);
			return p.op;
		}

		/// <summary>Loads a scene at once (the host's first scene): destroys the scene's objects except DontDestroyOnLoad ones, then builds the new one.</summary>
		public static bool LoadScene(string name)
		{
			int index = SceneIndex(name);
			if (index < 0) { Debug.LogError("Scene '" + name + "' is not in the build list."); return false; }
			DoLoad(index, false);
			return true;
		}

		static void DoLoad(int index, bool additive)
		{
			SceneEntry entry = s_scenes[index];
			if (!additive)
			{
				foreach (GameObject go in GameObject.SceneObjects())
					if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroyOnLoad) go.DestroyNow();
				s_pendingDestroy.RemoveAll(d => !d.target);
				s_loadedIndex = index;
				s_loadedName = entry.name;
				Time.s_levelLoadTime = Time.time;
			}
			try { if (entry.build != null) entry.build(); }
			catch (Exception e) { Debug.LogException(e); }
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.m_awoken) CallLifecycle(mb, "OnLevelWasLoaded", index);
			UnityEngine.SceneManagement.SceneManager.RaiseLoaded(index, entry.name, additive);
			if (sceneLoaded != null) sceneLoaded(entry.name);
		}

		/// <summary>An asset GameObject outside the scene (what a prefab is), with the given components; they wake only in its clones.</summary>
		public static GameObject CreatePrefab(string name, params Type[] components)
		{
			GameObject prefab = new GameObject(name, false);
			foreach (Type t in components) prefab.AddComponent(t);
			return prefab;
		}

		// ---- time and frames ----
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		static double s_lastTick = -1;

		internal static float RealTime { get { return (float)s_clock.Elapsed.TotalSeconds; } }

		/// <summary>Runs one frame with the real time passed since the last one (capped at Time.maximumDeltaTime).</summary>
		public static void Tick()
		{
			double now = s_clock.Elapsed.TotalSeconds;
			float dt = s_lastTick < 0 ? 1f / 30f : (float)(now - s_lastTick);
			Tick(Math.Min(dt, Time.maximumDeltaTime));
		}

		/// <summary>Runs one frame of the given length.</summary>
		public static void Tick(float deltaTime)
		{
			s_lastTick = s_clock.Elapsed.TotalSeconds;
			Time.Advance(deltaTime);

			StartPhase();
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.m_started && mb.enabled && IsLive(mb)) CallLifecycle(mb, "FixedUpdate", null);
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.m_started && mb.enabled && IsLive(mb)) CallLifecycle(mb, "Update", null);
			RunInvokes();
			RunCoroutines(false);
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.ComponentsSnapshot())
				{
					IEngineTick t = c as IEngineTick;
					if (t != null && !c.m_destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled))
						Guard(() => t.EngineTick(Time.deltaTime), c);
				}
			}
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.m_started && mb.enabled && IsLive(mb)) CallLifecycle(mb, "LateUpdate", null);
			foreach (MonoBehaviour mb in ActiveBehaviours())
				if (mb.m_started && mb.enabled && IsLive(mb)) CallLifecycle(mb, "OnGUI", null);
			RunCoroutines(true);
			RunDestroys();
			RunLoads();
		}

		/// <summary>Runs up to <paramref name="frames"/> frames, holding Application.targetFrameRate in real time (30 if unset), until the game quits. Returns the frames run.</summary>
		public static int Run(int frames)
		{
			int n = 0;
			while (n < frames && !s_quit)
			{
				double start = s_clock.Elapsed.TotalSeconds;
				Tick();
				n++;
				int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
				double wait = 1.0 / rate - (s_clock.Elapsed.TotalSeconds - start);
				if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			return n;
		}

		internal static void Quit()
		{
			if (s_quit) return;
			s_quit = true;
			foreach (MonoBehaviour mb in ActiveBehaviours()) CallLifecycle(mb, "OnApplicationQuit", null);
			foreach (GameObject go in GameObject.SceneObjects())
				if (!go.m_destroyed && go.transform.parent == null) Guard(go.DestroyNow, go);
			PlayerPrefs.Save();
		}

		/// <summary>Destroys every object and forgets coroutines, invokes, pending loads and scene requests (for tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.SceneObjects())
				if (!go.m_destroyed && go.transform.parent == null) go.DestroyNow();
			s_coroutines.Clear(); s_invokes.Clear(); s_pendingDestroy.Clear(); s_pendingLoads.Clear(); s_requests.Clear();
			s_loadedIndex = -1; s_loadedName = ""; s_quit = false;
		}

		// ---- lifecycle ----
		static bool IsLive(MonoBehaviour mb) { return !mb.m_destroyed && mb.gameObject != null && mb.gameObject.activeInHierarchy; }

		static IEnumerable<MonoBehaviour> ActiveBehaviours()
		{
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.ComponentsSnapshot())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_destroyed) yield return mb;
				}
			}
		}

		static void StartPhase()
		{
			for (int round = 0; round < 16; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in ActiveBehaviours())
				{
					if (mb.m_started || !mb.m_awoken || !mb.enabled || !IsLive(mb)) continue;
					mb.m_started = true;
					any = true;
					IEnumerator routine = CallLifecycle(mb, "Start", null) as IEnumerator;
					if (routine != null && IsLive(mb)) StartCoroutine(mb, routine, null);
				}
				if (!any) break;
			}
		}

		/// <summary>Awake (once) and OnEnable for a component on an active GameObject of the scene.</summary>
		internal static void Wake(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null)
			{
				if (!c.m_engineAwoken && !c.m_destroyed) { c.m_engineAwoken = true; Guard(c.EngineAwake, c); }
				return;
			}
			if (mb.m_destroyed) return;
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				CallLifecycle(mb, "Awake", null);
			}
			if (mb.enabled && !mb.m_onEnableCalled && IsLive(mb)) CallEnable(mb);
		}

		internal static void CallEnable(MonoBehaviour mb) { mb.m_onEnableCalled = true; CallLifecycle(mb, "OnEnable", null); }
		internal static void CallDisable(MonoBehaviour mb) { mb.m_onEnableCalled = false; CallLifecycle(mb, "OnDisable", null); }
		internal static void CallDestroy(MonoBehaviour mb)
		{
			StopCoroutines(mb, co => true);
			CancelInvoke(mb, null);
			if (!mb.m_awoken || mb.m_destroyCalled) return;
			mb.m_destroyCalled = true;
			CallLifecycle(mb, "OnDestroy", null);
		}

		/// <summary>After <paramref name="root"/> became active in the hierarchy: wakes it and all active below it.</summary>
		internal static void Activate(GameObject root)
		{
			foreach (GameObject go in ActiveSubtree(root, true))
				foreach (Component c in go.ComponentsSnapshot())
					if (go.activeInHierarchy) Wake(c);
		}

		/// <summary>After <paramref name="root"/> became inactive in the hierarchy: OnDisable and stopped coroutines below it.</summary>
		internal static void Deactivate(GameObject root)
		{
			foreach (GameObject go in ActiveSubtree(root, true))
				foreach (Component c in go.ComponentsSnapshot())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.m_destroyed) continue;
					StopCoroutines(mb, co => true);
					if (mb.m_onEnableCalled) CallDisable(mb);
				}
		}

		static IEnumerable<GameObject> ActiveSubtree(GameObject go, bool isRoot)
		{
			if (!isRoot && !go.m_activeSelf) yield break;
			yield return go;
			foreach (Transform child in go.transform.m_children.ToArray())
				foreach (GameObject g in ActiveSubtree(child.gameObject, false)) yield return g;
		}

		// ---- reflection calls ----
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		/// <summary>A method by name declared on the type or a base class below MonoBehaviour, any access; with at most one parameter.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			lock (s_methods)
			{
				MethodInfo found;
				if (s_methods.TryGetValue(key, out found)) return found;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) { found = m; break; }
					if (found != null) break;
				}
				s_methods[key] = found;
				return found;
			}
		}

		static object CallLifecycle(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return null;
			return Invoke(mb, m, arg);
		}

		internal static object Invoke(Object target, MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
			catch (ArgumentException e) { Debug.LogException(e, target); }
			return null;
		}

		static void Guard(Action a, Object context)
		{
			try { a(); } catch (Exception e) { Debug.LogException(e, context); }
		}

		/// <summary>Calls a method by name on every MonoBehaviour of the GameObject (SendMessage). True if any had it.</summary>
		internal static bool Message(GameObject go, string methodName, object value)
		{
			bool found = false;
			foreach (Component c in go.ComponentsSnapshot())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), methodName);
				if (m == null) continue;
				found = true;
				Invoke(mb, m, value);
			}
			return found;
		}

		internal static object CallMethod(MonoBehaviour mb, string methodName, object value, bool log)
		{
			MethodInfo m = FindMethod(mb.GetType(), methodName);
			if (m == null) { if (log) Debug.LogError("Method '" + methodName + "' not found on " + mb.GetType().Name); return null; }
			return Invoke(mb, m, value);
		}

		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		/// <summary>A type by (full) name in the loaded assemblies, for the host's scene table and AddComponent(string).</summary>
		public static Type FindType(string name)
		{
			lock (s_types)
			{
				Type t;
				if (s_types.TryGetValue(name, out t)) return t;
				foreach (string candidate in new[] { name, "UnityEngine." + name })
				{
					foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					{
						t = a.GetType(candidate, false);
						if (t != null) break;
					}
					if (t != null) break;
				}
				s_types[name] = t;
				return t;
			}
		}

		// ---- Destroy ----
		struct PendingDestroy { public Object target; public float time; }
		static readonly List<PendingDestroy> s_pendingDestroy = new List<PendingDestroy>();

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_pendingDestroy.Add(new PendingDestroy { target = obj, time = Time.time + Math.Max(0f, delay) });
		}

		static void RunDestroys()
		{
			if (s_pendingDestroy.Count == 0) return;
			List<PendingDestroy> due = s_pendingDestroy.FindAll(d => d.time <= Time.time);
			s_pendingDestroy.RemoveAll(d => d.time <= Time.time);
			foreach (PendingDestroy d in due)
				if (d.target) Guard(d.target.DestroyNow, d.target);
		}

		static void RunLoads()
		{
			while (s_pendingLoads.Count > 0)
			{
				PendingLoad p = s_pendingLoads[0];
				if (!p.op.allowSceneActivation) return;
				s_pendingLoads.RemoveAt(0);
				DoLoad(p.index, p.additive);
				p.op.Complete();
			}
		}

		// ---- coroutines ----
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (owner.gameObject == null || !owner.gameObject.activeInHierarchy || owner.m_destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_root = routine, m_methodName = methodName };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner == (object)owner && !co.m_done && match(co)) Finish(co);
		}

		static void Finish(Coroutine co)
		{
			co.m_done = true;
			co.m_stack.Clear();
			s_coroutines.Remove(co);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done || co.m_endOfFrame != endOfFrame) continue;
				if (!endOfFrame && co.m_lastFrame == Time.frameCount) continue;
				if (!IsLive(co.m_owner)) { Finish(co); continue; }
				if (co.m_waitCoroutine != null && !co.m_waitCoroutine.m_done) continue;
				if (co.m_waitOperation != null && !co.m_waitOperation.isDone) continue;
				if (co.m_resumeTime > 0f && (co.m_realtime ? Time.realtimeSinceStartup : Time.time) < co.m_resumeTime) continue;
				Step(co);
			}
		}

		/// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
		static void Step(Coroutine co)
		{
			co.m_waitCoroutine = null; co.m_waitOperation = null; co.m_resumeTime = 0f; co.m_endOfFrame = false;
			co.m_lastFrame = Time.frameCount;
			while (!co.m_done && co.m_stack.Count > 0)
			{
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, co.m_owner); Finish(co); return; }
				if (co.m_done) return;
				if (!moved) { co.m_stack.Pop(); continue; }
				object y = top.Current;
				if (top is CustomYieldInstruction) return;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { co.m_stack.Push(nested); continue; }
				Coroutine other = y as Coroutine;
				if (other != null) { if (!other.m_done) co.m_waitCoroutine = other; return; }
				WaitForSeconds wfs = y as WaitForSeconds;
				if (wfs != null) { co.m_resumeTime = Time.time + wfs.m_Seconds; co.m_realtime = false; if (co.m_resumeTime <= 0f) co.m_resumeTime = float.Epsilon; return; }
				if (y is WaitForEndOfFrame) { co.m_endOfFrame = true; return; }
				AsyncOperation op = y as AsyncOperation;
				if (op != null) { co.m_waitOperation = op; return; }
				return;
			}
			if (!co.m_done) Finish(co);
		}

		// ---- Invoke ----
		sealed class InvokeEntry { public MonoBehaviour target; public string name; public float time; public float rate; }
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
		{
			s_invokes.Add(new InvokeEntry { target = mb, name = name, time = Time.time + delay, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			s_invokes.RemoveAll(e => e.target == (object)mb && (name == null || e.name == name));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			return s_invokes.Exists(e => e.target == (object)mb && (name == null || e.name == name));
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(e) || e.time > Time.time) continue;
				if (e.target.m_destroyed) { s_invokes.Remove(e); continue; }
				if (e.rate > 0f) e.time += e.rate; else s_invokes.Remove(e);
				if (e.target.isActiveAndEnabled || e.rate <= 0f) CallMethod(e.target, e.name, null, true);
			}
		}
	}
}
