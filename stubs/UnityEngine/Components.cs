// Stand-in for the Unity engine (namespace UnityEngine), which these machines lack: see README.
// Built-in components: Animation (plays clips in time and fires their events), Animator (keeps its parameters),
// Camera (screen/world conversion), AudioSource (plays for the clip's length, silently), renderers, colliders,
// rigidbodies, ParticleSystem, GUIText/GUITexture, Light, and Physics (which hits nothing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// ---------------- Animation ----------------
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public sealed class AnimationEvent
	{
		public AnimationEvent() { }
		public string functionName { get; set; } = "";
		public float time { get; set; }
		public string stringParameter { get; set; } = "";
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; }
		public AnimationState animationState { get; internal set; }
	}

	/// <summary>A clip: its length is the end of its curves (or set by the stand-in's frame data); its events fire as it plays.</summary>
	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
		float m_curveLength;
		public float length { get { return m_curveLength; } }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
		public bool empty { get { return m_curveLength <= 0f; } }
		public Bounds localBounds { get; set; }
		public AnimationEvent[] events
		{
			get { return m_events.ToArray(); }
			set { m_events.Clear(); if (value != null) m_events.AddRange(value); m_events.Sort((a, b) => a.time.CompareTo(b.time)); }
		}
		public void AddEvent(AnimationEvent evt) { m_events.Add(evt); m_events.Sort((a, b) => a.time.CompareTo(b.time)); }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (curve != null && curve.length > 0) m_curveLength = Mathf.Max(m_curveLength, curve[curve.length - 1].time);
		}
		public void ClearCurves() { m_curveLength = 0f; }
		public void EnsureQuaternionContinuity() { }
		public void SampleAnimation(GameObject go, float time) { }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal bool m_fresh;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
		public void AddMixingTransform(Transform mix) { }
		public void AddMixingTransform(Transform mix, bool recursive) { }
		public void RemoveMixingTransform(Transform mix) { }
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return exists != null; }
	}

	public sealed class Animation : Behaviour, IEnumerable, IEngineTick
	{
		List<AnimationState> m_states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public Bounds localBounds { get; set; }

		internal override void ResetForClone(GameObject owner)
		{
			base.ResetForClone(owner);
			List<AnimationState> states = new List<AnimationState>();
			foreach (AnimationState s in m_states)
				states.Add(new AnimationState { clip = s.clip, name = s.name, speed = s.speed, wrapMode = s.wrapMode, layer = s.layer, weight = s.weight });
			m_states = states;
		}
		internal override void EngineAwake() { if (playAutomatically && clip != null) Play(); }

		public AnimationState this[string name] { get { return State(name); } }
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
		public int GetClipCount() { return m_states.Count; }

		AnimationState State(string name)
		{
			foreach (AnimationState s in m_states) if (s.name == name) return s;
			if (clip != null && clip.name == name)
			{
				AnimationState s = new AnimationState { clip = clip, name = name, wrapMode = clip.wrapMode };
				m_states.Add(s);
				return s;
			}
			return null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			m_states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
		}
		/// <summary>
		/// The frame range is ignored in this stub, so the whole clip is added, unlike Unity, which
		/// adds only the frames from firstFrame to lastFrame as the new state.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }
		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }
		public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }
		public void RemoveClip(string clipName) { m_states.RemoveAll(s => s.name == clipName); }
		public AnimationClip GetClip(string name) { AnimationState s = State(name); return s != null ? s.clip : null; }

		public bool isPlaying { get { foreach (AnimationState s in m_states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = State(name); return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(clip.name, PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = State(animation);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState o in m_states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.enabled = false;
			if (!s.enabled) { s.time = 0f; s.m_fresh = true; }
			s.enabled = true;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// The fade length is ignored in this stub: the state starts at once at full weight and the
		/// other states on its layer stop at once, unlike Unity, which blends between them over
		/// fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
		/// <summary>
		/// The animation starts immediately in this stub, stopping others on its layer, unlike
		/// Unity, which queues a copy of the state to start after the current animations finish.
		/// </summary>
		public AnimationState PlayQueued(string animation) { Play(animation); return State(animation); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return State(animation); }
		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode) { Play(animation, mode); return State(animation); }
		public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation); }
		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }
		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }
		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = State(animation);
			if (s == null) return;
			if (!s.enabled) { s.time = 0f; s.m_fresh = true; }
			s.enabled = true; s.weight = targetWeight;
		}
		public void Stop() { foreach (AnimationState s in m_states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = State(name); if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in m_states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = State(name); if (s != null) s.time = 0f; }
		public void Sample() { }
		public void SyncLayer(int layer) { }

		void IEngineTick.EngineTick(float dt)
		{
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.enabled) continue;
				float prev = s.time, len = s.length;
				bool fresh = s.m_fresh;
				s.m_fresh = false;
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode == WrapMode.Loop && len > 0f)
				{
					float t = s.time;
					while (t >= len && s.enabled)
					{
						Fire(s, prev, len, fresh);
						t -= len; prev = 0f; fresh = true;
					}
					s.time = t;
					Fire(s, prev, t, fresh);
					continue;
				}
				Fire(s, prev, Mathf.Min(s.time, len), fresh);
				if (s.time >= len && mode != WrapMode.ClampForever && mode != WrapMode.PingPong)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
		}

		void Fire(AnimationState s, float from, float to, bool includeFrom)
		{
			if (s.clip == null) return;
			foreach (AnimationEvent e in s.clip.events)
			{
				bool inRange = (e.time > from || (includeFrom && e.time >= from)) && e.time <= to;
				if (!inRange) continue;
				e.animationState = s;
				SendEvent(e);
			}
		}

		void SendEvent(AnimationEvent e)
		{
			bool found = false;
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = PlayerLoop.FindMethod(mb.GetType(), e.functionName);
				if (m == null) continue;
				found = true;
				ParameterInfo[] ps = m.GetParameters();
				object arg = null;
				if (ps.Length == 1)
				{
					Type t = ps[0].ParameterType;
					if (t == typeof(string)) arg = e.stringParameter;
					else if (t == typeof(float)) arg = e.floatParameter;
					else if (t == typeof(int) || t.IsEnum) arg = t.IsEnum ? Enum.ToObject(t, e.intParameter) : (object)e.intParameter;
					else if (t == typeof(AnimationEvent)) arg = e;
					else arg = e.objectReferenceParameter;
				}
				PlayerLoop.Invoke(mb, m, arg);
			}
			if (!found && e.messageOptions == SendMessageOptions.RequireReceiver)
				Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!");
		}
	}

	// ---------------- Animator ----------------
	public struct AnimatorStateInfo
	{
		internal int m_hash;
		internal string m_name;
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }
		public float speed { get { return 1f; } }
		public float speedMultiplier { get { return 1f; } }
		public bool loop { get; internal set; }
		public int fullPathHash { get { return m_hash; } }
		public int nameHash { get { return m_hash; } }
		public int shortNameHash { get { return m_hash; } }
		public int tagHash { get { return 0; } }
		public bool IsName(string name) { return m_name != null && (name == m_name || name.EndsWith("." + m_name)); }
		public bool IsTag(string tag) { return false; }
	}
	public struct AnimatorClipInfo { public AnimationClip clip { get; internal set; } public float weight { get; internal set; } }
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get { return new AnimationClip[0]; } } }

	/// <summary>An Animator without a state machine: it keeps parameters, layer weights and the state last played.</summary>
	public class Animator : Behaviour, IEngineTick
	{
		Dictionary<string, object> m_params = new Dictionary<string, object>();
		Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();
		string m_state;
		float m_stateTime;
		internal override void ResetForClone(GameObject owner)
		{
			base.ResetForClone(owner);
			m_params = new Dictionary<string, object>(m_params); m_layerWeights = new Dictionary<int, float>(m_layerWeights);
		}
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		/// <summary>
		/// This stub always reports one layer, unlike Unity, which reports the number of layers in
		/// the assigned controller.
		/// </summary>
		public int layerCount { get { return 1; } }
		public bool isInitialized { get { return true; } }
		public bool hasBoundPlayables { get { return false; } }

		/// <summary>
		/// This stub hashes with string.GetHashCode, which .NET can randomize per process, so ids
		/// can differ between runs, unlike Unity, whose StringToHash gives the same id for a name
		/// on every run.
		/// </summary>
		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }
		string Key(int id) { foreach (string k in m_params.Keys) if (StringToHash(k) == id) return k; return "#" + id; }
		T Get<T>(string name) { object v; return m_params.TryGetValue(name, out v) && v is T ? (T)v : default(T); }

		public void SetBool(string name, bool value) { m_params[name] = value; }
		public void SetBool(int id, bool value) { m_params[Key(id)] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public bool GetBool(int id) { return Get<bool>(Key(id)); }
		public void SetFloat(string name, float value) { m_params[name] = value; }
		/// <summary>
		/// The damping is ignored in this stub, so the value is set at once, unlike Unity, which
		/// moves the parameter toward the value over dampTime using deltaTime.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_params[name] = value; }
		public void SetFloat(int id, float value) { m_params[Key(id)] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public float GetFloat(int id) { return Get<float>(Key(id)); }
		public void SetInteger(string name, int value) { m_params[name] = value; }
		public void SetInteger(int id, int value) { m_params[Key(id)] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public int GetInteger(int id) { return Get<int>(Key(id)); }
		public void SetTrigger(string name) { m_params[name] = true; }
		public void SetTrigger(int id) { m_params[Key(id)] = true; }
		public void ResetTrigger(string name) { m_params[name] = false; }
		public void ResetTrigger(int id) { m_params[Key(id)] = false; }
		public float GetLayerWeight(int layerIndex) { float w; return m_layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f); }
		public void SetLayerWeight(int layerIndex, float weight) { m_layerWeights[layerIndex] = weight; }
		public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }
		public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }

		/// <summary>
		/// The returned length is always 0 in this stub, and normalizedTime grows by elapsed
		/// seconds rather than clip cycles, unlike Unity, which reports the state's real length and
		/// its progress through it.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_name = m_state, m_hash = StringToHash(m_state), normalizedTime = m_stateTime, length = 0f };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
		/// <summary>
		/// Always false in this stub, since it has no transitions, unlike Unity, which reports true
		/// while a transition on the layer is running.
		/// </summary>
		public bool IsInTransition(int layerIndex) { return false; }
		public bool HasState(int layerIndex, int stateID) { return true; }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { m_state = stateName; m_stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime; }
		public void Play(int stateNameHash, int layer, float normalizedTime) { m_state = Key(stateNameHash); m_stateTime = normalizedTime; }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
		public void Rebind() { }
		public void Update(float deltaTime) { m_stateTime += deltaTime * speed; }
		void IEngineTick.EngineTick(float dt) { if (m_state != null) m_stateTime += dt * speed; }
	}

	// ---------------- Camera ----------------
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
	public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }

	/// <summary>A camera whose conversions follow its transform, projection and viewport rect on the Screen.</summary>
	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Object o in EnumerateActive(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}
		public static Camera current { get { return main ?? (allCamerasCount > 0 ? allCameras[0] : null); } }
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> l = new List<Camera>();
				foreach (Object o in EnumerateActive(typeof(Camera))) if (((Camera)o).enabled) l.Add((Camera)o);
				l.Sort((a, b) => a.depth.CompareTo(b.depth));
				return l.ToArray();
			}
		}
		public static int allCamerasCount { get { return allCameras.Length; } }
		public static int GetAllCameras(Camera[] cameras) { Camera[] all = allCameras; int n = Math.Min(all.Length, cameras.Length); Array.Copy(all, cameras, n); return n; }

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public int eventMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		public RenderingPath renderingPath { get; set; }
		public TransparencySortMode transparencySortMode { get; set; }
		public bool useOcclusionCulling { get; set; } = true;
		public bool hdr { get; set; }
		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		float m_aspect = -1f;
		public float aspect { get { return m_aspect > 0f ? m_aspect : (pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f); } set { m_aspect = value; } }
		public void ResetAspect() { m_aspect = -1f; }
		public Matrix4x4 projectionMatrix
		{
			get
			{
				return orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
					: Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			// The assigned matrix is discarded in this stub, so the getter keeps returning the
			// matrix built from the camera's own settings, unlike Unity, which uses the assigned
			// matrix until ResetProjectionMatrix is called.
			set { }
		}
		public Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; } set { } }
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }
		public void Render() { }
		public void ResetProjectionMatrix() { }
		public void ResetWorldToCameraMatrix() { }
		public void CopyFrom(Camera other) { orthographic = other.orthographic; orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView; rect = other.rect; depth = other.depth; }

		// camera space: x right, y up, z forward (distance)
		Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromCamera(Vector3 cam) { return transform.rotation * cam + transform.position; }
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = ToCamera(position);
			float hh = HalfHeight(c.z), hw = hh * aspect;
			if (hh == 0f) return new Vector3(0.5f, 0.5f, c.z);
			return new Vector3(c.x / hw * 0.5f + 0.5f, c.y / hh * 0.5f + 0.5f, c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeight(position.z), hw = hh * aspect;
			return FromCamera(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.x + p.x * r.width, r.y + p.y * r.height, p.z); }
		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			Rect r = pixelRect;
			return new Vector3(r.width == 0 ? 0 : (p.x - r.x) / r.width, r.height == 0 ? 0 : (p.y - r.y) / r.height, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, orthographic ? transform.forward : far - near);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	// ---------------- Audio ----------------
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
	public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }

	/// <summary>Plays silently: isPlaying stays true for the clip's length (for ever when looping).</summary>
	public sealed class AudioSource : Behaviour, IEngineTick
	{
		bool m_playing, m_paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool bypassEffects { get; set; }
		public bool bypassListenerEffects { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public int priority { get; set; } = 128;
		public float panStereo { get; set; }
		public float pan { get; set; }
		public float spatialBlend { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
		public float time { get; set; }
		public int timeSamples { get { return clip != null ? (int)(time * clip.frequency) : 0; } set { time = clip != null && clip.frequency > 0 ? (float)value / clip.frequency : 0f; } }
		public bool isPlaying { get { return m_playing && !m_paused; } }
		internal override void EngineAwake() { if (playOnAwake && clip != null) Play(); }
		public void Play() { if (clip == null) return; m_playing = true; m_paused = false; time = 0f; }
		public void Play(ulong delay) { Play(); }
		/// <summary>
		/// The delay is ignored in this stub, so playback starts at once, unlike Unity, which
		/// starts the clip after delay seconds.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void PlayScheduled(double time) { Play(); }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which plays the clip once alongside whatever
		/// the source is already playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_playing = false; m_paused = false; time = 0f; }
		public void Pause() { m_paused = true; }
		public void UnPause() { m_paused = false; }
		/// <summary>
		/// This stub fills the buffer with zeros, unlike Unity, which copies in the samples
		/// currently being output.
		/// </summary>
		public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
		void IEngineTick.EngineTick(float dt)
		{
			if (!isPlaying) return;
			time += dt * Mathf.Abs(pitch);
			float len = clip != null ? clip.length : 0f;
			if (time >= len) { if (loop && len > 0f) time = Mathf.Repeat(time, len); else if (!loop) Stop(); }
		}
	}
	public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	// ---------------- Rendering ----------------
	public class Renderer : Component
	{
		Material[] m_materials = new Material[0];
		internal override void ResetForClone(GameObject owner) { base.ResetForClone(owner); m_materials = (Material[])m_materials.Clone(); }
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { m_materials = value == null ? new Material[0] : new[] { value }; } }
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public Material[] sharedMaterials { get { return (Material[])m_materials.Clone(); } set { m_materials = value ?? new Material[0]; } }
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
		/// <summary>
		/// A zero-size box at the transform position in this stub, unlike Unity, which gives the
		/// world-space box enclosing what the renderer draws.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public bool useLightProbes { get; set; }
		public int lightmapIndex { get; set; } = -1;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } public Transform[] bones { get; set; } = new Transform[0]; }
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}
	public sealed class LineRenderer : Renderer
	{
		public bool useWorldSpace { get; set; } = true;
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}
	public sealed class TrailRenderer : Renderer { public float time { get; set; } = 5f; public float startWidth { get; set; } public float endWidth { get; set; } }
	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public int cullingMask { get; set; } = -1;
	}

	// ---------------- GUIText / GUITexture (old on-screen elements) ----------------
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
	public class GUIElement : Behaviour
	{
		/// <summary>
		/// Always false in this stub, unlike Unity, which tests the point against the element's
		/// screen rectangle.
		/// </summary>
		public bool HitTest(Vector3 screenPosition) { return false; }
		public bool HitTest(Vector3 screenPosition, Camera camera) { return false; }
		public Rect GetScreenRect() { return new Rect(); }
		public Rect GetScreenRect(Camera camera) { return new Rect(); }
	}
	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Vector2 pixelOffset { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public float tabSize { get; set; } = 4f;
		public bool richText { get; set; } = true;
	}
	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = Color.gray;
		public Rect pixelInset { get; set; }
		public RectOffset border { get; set; } = new RectOffset();
	}

	// ---------------- Physics ----------------
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		/// <summary>
		/// A zero-size box at the transform position in this stub, unlike Unity, which gives the
		/// world-space box enclosing the collider's shape.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// Always misses in this stub, unlike Unity, which tests the ray against this collider's
		/// shape.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public Vector3 ClosestPointOnBounds(Vector3 position) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, position)); }
	}
	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				Vector3 e = size * 0.5f;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}
	public sealed class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public sealed class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; public int direction { get; set; } = 1; }
	public sealed class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }
	public sealed class PhysicMaterial : Object { }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public sealed class Rigidbody : Component
	{
		/// <summary>
		/// This stub stores velocity without ever moving the body, unlike Unity, which moves the
		/// body by its velocity on each physics step.
		/// </summary>
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// Ignored in this stub, unlike Unity, which changes the body's velocity on the next
		/// physics step.
		/// </summary>
		public void AddForce(Vector3 force) { }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddTorque(Vector3 torque) { }
		/// <summary>
		/// This stub moves the transform immediately, unlike Unity, which moves the body during the
		/// next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { }
		public void WakeUp() { }
	}
	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
	}
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Vector2 textureCoord { get; set; }
	}
	/// <summary>No physics scene: rays hit nothing.</summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public const int IgnoreRaycastLayer = 4;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		/// <summary>
		/// Every overload here reports no hit and leaves the hit info at its default, unlike Unity,
		/// which casts against the colliders in the scene.
		/// </summary>
		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, float maxDistance) { return false; }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
		/// <summary>
		/// Always empty in this stub, unlike Unity, which returns the colliders that touch the
		/// sphere.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
	}

	// ---------------- ParticleSystem ----------------
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }
	public sealed class ParticleSystemRenderer : Renderer { }

	/// <summary>Emits nothing visible; isPlaying follows Play/Stop and the duration (for ever when looping).</summary>
	public sealed class ParticleSystem : Component, IEngineTick
	{
		bool m_playing, m_paused;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public float time { get; set; }
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float gravityModifier { get; set; }
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		/// <summary>
		/// Always 0 in this stub, unlike Unity, which counts the particles currently alive.
		/// </summary>
		public int particleCount { get { return 0; } }
		public uint randomSeed { get; set; }
		public ParticleSystemSimulationSpace simulationSpace { get; set; }
		public bool isPlaying { get { return m_playing && !m_paused; } }
		public bool isPaused { get { return m_paused; } }
		public bool isStopped { get { return !m_playing; } }
		public bool IsAlive() { return m_playing; }
		public bool IsAlive(bool withChildren) { return m_playing; }
		internal override void EngineAwake() { if (playOnAwake) Play(false); }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			m_playing = true; m_paused = false; time = 0f;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			m_playing = false;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(false);
		}
		public void Pause() { m_paused = true; }
		/// <summary>
		/// withChildren is ignored in this stub, so child systems keep playing, unlike Unity, which
		/// also pauses child systems when it is true.
		/// </summary>
		public void Pause(bool withChildren) { m_paused = true; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { time += t; }
		public void Simulate(float t, bool withChildren) { Simulate(t); }
		public void Simulate(float t, bool withChildren, bool restart) { if (restart) time = 0f; Simulate(t); }
		public void Emit(int count) { }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public struct EmissionModule
		{
			readonly ParticleSystem m_ps;
			internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
			public bool enabled { get { return m_ps.enableEmission; } set { m_ps.enableEmission = value; } }
		}
		void IEngineTick.EngineTick(float dt)
		{
			if (!isPlaying) return;
			time += dt * playbackSpeed;
			if (!loop && time >= duration + startLifetime) m_playing = false;
		}
	}
}
