// Stand-in for the Unity engine (namespace UnityEngine), which these machines lack: see README.
// Runtime services: Time, Debug (to the console), Application (paths under one data folder, scene loads),
// PlayerPrefs (kept in a file), Screen, SystemInfo, Input (no input), Caching, Handheld, Profiler.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Stands in for Unity's runtime services with fixed or local values in place of a real device,
	/// keeping a clock moved by Advance and paths, settings and a device id under
	/// PlayerLoop.dataFolder. Debug writes to the console and then passes each message to
	/// Application's log events. Scene loads are handed to PlayerLoop. PlayerPrefs rewrites a JSON
	/// file on every change. Input reports nothing pressed, and drawing, profiling, vibration and
	/// movie calls do nothing or only log.
	/// </summary>
	public static class Time
	{
		internal static float s_levelLoadTime;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; } = 1f / 30f;
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; } = 1f / 30f;
		/// <summary>
		/// Unity smooths this over recent frames, but this stub returns the plain deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float realtimeSinceStartup { get { return PlayerLoop.RealTime; } }
		public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }
		/// <summary>
		/// In Unity, fixedTime moves in fixedDeltaTime steps, but this stub returns the frame time.
		/// </summary>
		public static float fixedTime { get { return time; } }
		public static float fixedUnscaledTime { get { return unscaledTime; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; private set; }
		public static int renderedFrameCount { get { return frameCount; } }
		public static int captureFramerate { get; set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		static readonly object s_lock = new object();
		/// <summary>
		/// This stub is fixed to false, while Unity reports whether the build is a development
		/// build.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static bool developerConsoleVisible { get; set; }

		internal static void Write(LogType type, string message, string stackTrace)
		{
			lock (s_lock)
			{
				string prefix = type == LogType.Log ? "" : "[" + type + "] ";
				Console.Out.WriteLine(prefix + message);
				Console.Out.Flush();
			}
			Application.RaiseLog(message, stackTrace ?? "", type);
		}

		public static void Log(object message) { Write(LogType.Log, Str(message), null); }
		/// <summary>
		/// The context object is ignored here and in every other overload that takes one, whereas
		/// Unity links the message to that object in the Editor console.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message), null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, Str(message), null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			string trace = Trace(exception);
			Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message + (trace.Length > 0 ? "\n" + trace : ""), trace);
		}
		public static void LogAssertion(object message) { Write(LogType.Assert, Str(message), null); }
		public static void Assert(bool condition) { if (!condition) LogAssertion("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogAssertion(message); }
		public static void Assert(bool condition, string message) { if (!condition) LogAssertion(message); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) LogAssertion(message); }
		public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) LogAssertion(string.Format(format, args)); }
		/// <summary>
		/// Unity pauses the Editor here, but this stub does nothing.
		/// </summary>
		public static void Break() { }
		public static void ClearDeveloperConsole() { }
		/// <summary>
		/// Unity draws these lines and rays in the Scene view, but in this stub all six overloads
		/// do nothing.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		/// <summary>The exception's stack without the stand-in's reflection frames.</summary>
		static string Trace(Exception e)
		{
			if (e.StackTrace == null) return "";
			StringBuilder sb = new StringBuilder();
			foreach (string line in e.StackTrace.Split('\n'))
				if (!line.Contains(" System.Reflection.") && !line.Contains(" System.RuntimeMethodHandle.")) sb.Append(line.TrimEnd('\r')).Append('\n');
			return sb.ToString().TrimEnd('\n');
		}

		static string Str(object message) { return message == null ? "Null" : message.ToString(); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
	}
	public enum SystemLanguage { Japanese = 22, English = 10, Unknown = 43 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		static LogCallback s_legacyCallback;
		public static void RegisterLogCallback(LogCallback handler) { s_legacyCallback = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_legacyCallback = handler; }
		[ThreadStatic] static bool s_inLogCallback;
		internal static void RaiseLog(string message, string stackTrace, LogType type)
		{
			if (s_inLogCallback) return;
			s_inLogCallback = true;
			try
			{
				if (logMessageReceived != null) logMessageReceived(message, stackTrace, type);
				if (logMessageReceivedThreaded != null) logMessageReceivedThreaded(message, stackTrace, type);
				if (s_legacyCallback != null) s_legacyCallback(message, stackTrace, type);
			}
			catch (Exception e) { Console.Error.WriteLine("[Exception in log callback] " + e); }
			finally { s_inLogCallback = false; }
		}

		/// <summary>
		/// Every path property builds a subfolder of PlayerLoop.dataFolder, creates it on each read
		/// and gives it with forward slashes, where Unity returns device-specific locations.
		/// </summary>
		static string Dir(string sub)
		{
			string path = Path.Combine(PlayerLoop.dataFolder, sub);
			Directory.CreateDirectory(path);
			return path.Replace('\\', '/');
		}
		public static string dataPath { get { return Dir("Data"); } }
		public static string persistentDataPath { get { return Dir("persistent"); } }
		public static string temporaryCachePath { get { return Dir("cache"); } }
		public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }

		/// <summary>
		/// Platform, language and reachability are fixed values here, whereas Unity reports the
		/// device the player runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isFocused { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static string version { get { return "1.0"; } }
		public static string bundleIdentifier { get { return "jp.storyplay.standin"; } }
		public static string identifier { get { return bundleIdentifier; } }
		public static string productName { get { return "StoryPlay"; } }
		public static string companyName { get { return "StoryPlay"; } }
		public static string unityVersion { get { return "4.6.0f3"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		// ---- scenes ----
		public static int loadedLevel { get { return PlayerLoop.loadedSceneIndex; } }
		public static string loadedLevelName { get { return PlayerLoop.loadedSceneName; } }
		public static bool isLoadingLevel { get { return PlayerLoop.isLoadingScene; } }
		public static int levelCount { get { return PlayerLoop.sceneCount; } }
		public static void LoadLevel(string name) { PlayerLoop.RequestLoad(name, false); }
		public static void LoadLevel(int index) { PlayerLoop.RequestLoad(index, false); }
		public static void LoadLevelAdditive(string name) { PlayerLoop.RequestLoad(name, true); }
		public static void LoadLevelAdditive(int index) { PlayerLoop.RequestLoad(index, true); }
		public static AsyncOperation LoadLevelAsync(string name) { return PlayerLoop.RequestLoad(name, false) ?? Done(); }
		public static AsyncOperation LoadLevelAsync(int index) { return PlayerLoop.RequestLoad(index, false) ?? Done(); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return PlayerLoop.RequestLoad(name, true) ?? Done(); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return PlayerLoop.RequestLoad(index, true) ?? Done(); }
		static AsyncOperation Done() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
		public static bool CanStreamedLevelBeLoaded(string name) { return PlayerLoop.SceneIndex(name) >= 0; }
		public static bool CanStreamedLevelBeLoaded(int index) { return PlayerLoop.SceneName(index) != null; }

		/// <summary>
		/// Unity opens the link, but this stub only logs it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { PlayerLoop.Quit(); }
		/// <summary>
		/// Unity writes an image file here, but this stub writes nothing.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
		public static void ExternalCall(string functionName, params object[] args) { }
	}

	/// <summary>Key/value settings kept in PlayerPrefs.json under the data folder (written on every change).</summary>
	public static class PlayerPrefs
	{
		static readonly object s_lock = new object();
		static Dictionary<string, object> s_values;
		static string s_file;

		/// <summary>
		/// The cache is reloaded whenever PlayerLoop.dataFolder points somewhere new. An unreadable
		/// file only logs a warning, and any keys it read before failing are kept.
		/// </summary>
		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(PlayerLoop.dataFolder, "PlayerPrefs.json");
				if (s_values != null && s_file == file) return s_values;
				s_file = file;
				s_values = new Dictionary<string, object>();
				if (File.Exists(file))
				{
					try
					{
						using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
							foreach (JsonProperty p in doc.RootElement.EnumerateObject())
							{
								string type = p.Value.GetProperty("type").GetString();
								JsonElement v = p.Value.GetProperty("value");
								if (type == "int") s_values[p.Name] = v.GetInt32();
								else if (type == "float") s_values[p.Name] = v.GetSingle();
								else s_values[p.Name] = v.GetString();
							}
					}
					catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + file + ": " + e.Message); }
				}
				return s_values;
			}
		}

		/// <summary>
		/// Each change writes the whole file at once, unlike Unity, which writes on Save or on
		/// quit.
		/// </summary>
		static void Set(string key, object value) { lock (s_lock) { Values[key] = value; Save(); } }
		static T Get<T>(string key, T defaultValue)
		{
			lock (s_lock)
			{
				object v;
				return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
			}
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { lock (s_lock) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_lock) { Values.Remove(key); Save(); } }
		public static void DeleteAll() { lock (s_lock) { Values.Clear(); Save(); } }
		public static void Save()
		{
			lock (s_lock)
			{
				Dictionary<string, object> values = Values;
				Directory.CreateDirectory(Path.GetDirectoryName(s_file));
				using (MemoryStream ms = new MemoryStream())
				{
					using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					{
						w.WriteStartObject();
						foreach (KeyValuePair<string, object> kv in values)
						{
							w.WriteStartObject(kv.Key);
							if (kv.Value is int) { w.WriteString("type", "int"); w.WriteNumber("value", (int)kv.Value); }
							else if (kv.Value is float) { w.WriteString("type", "float"); w.WriteNumber("value", (float)kv.Value); }
							else { w.WriteString("type", "string"); w.WriteString("value", (string)kv.Value); }
							w.WriteEndObject();
						}
						w.WriteEndObject();
					}
					File.WriteAllBytes(s_file, ms.ToArray());
				}
			}
		}
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	/// <summary>A phone screen in portrait (640 x 1136) unless SetResolution changes it.</summary>
	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 1136;
		/// <summary>
		/// This DPI is fixed, and the size stays at 640 by 1136 until SetResolution changes it.
		/// </summary>
		public static float dpi { get { return 326f; } }
		public static bool fullScreen { get; set; } = true;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool showCursor { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		/// <summary>
		/// The preferred refresh rate is ignored, and currentResolution always reports 60.
		/// </summary>
		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
	}

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		/// <summary>A fixed id for this data folder (kept in a file there).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string file = Path.Combine(PlayerLoop.dataFolder, "device-id.txt");
				// This stub makes a random id on first use and keeps it in the data folder, unlike
				// Unity, which asks the device.
				if (!File.Exists(file)) { Directory.CreateDirectory(PlayerLoop.dataFolder); File.WriteAllText(file, Guid.NewGuid().ToString("N")); }
				return File.ReadAllText(file).Trim();
			}
		}
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// The memory sizes and texture limit are fixed numbers here, not values read from the
		/// device.
		/// </summary>
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "StandIn"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return "StandIn"; } }
		public static bool supportsVibration { get { return false; } }
		public static int maxTextureSize { get { return 4096; } }
		public static bool supportsRenderTextures { get { return true; } }
		/// <summary>
		/// Every format is reported as supported here.
		/// </summary>
		public static bool SupportsTextureFormat(TextureFormat format) { return true; }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>No keyboard, mouse or touch: nothing is ever pressed.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }
		public static string inputString { get { return ""; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static bool touchSupported { get { return true; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static void ResetInputAxes() { }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide,
		KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool enabled { get; set; } = true;
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		/// <summary>
		/// Space figures are fixed here, CleanCache reports success without deleting anything, and
		/// no version is ever reported as cached.
		/// </summary>
		public static long spaceFree { get { return 1L << 32; } }
		public static long spaceOccupied { get { return 0; } }
		public static int expirationDelay { get; set; } = 150 * 24 * 3600;
		public static bool CleanCache() { return true; }
		public static bool IsVersionCached(string url, int version) { return false; }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	/// <summary>Phone features: movies and vibration are only logged.</summary>
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
		public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit); }
		/// <summary>
		/// Unity plays the movie here, but this stub only logs the path and returns true. The
		/// colour, control mode and scaling mode are ignored.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
		/// <summary>
		/// Vibration and the activity indicator do nothing in this stub.
		/// </summary>
		public static void Vibrate() { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
		public static bool use32BitDisplayBuffer { get; set; }
	}

	public static class Profiler
	{
		public static bool enabled { get; set; }
		/// <summary>
		/// Samples are not recorded here. Memory figures come from the .NET garbage collector
		/// rather than Mono, and GetRuntimeMemorySize always gives 0.
		/// </summary>
		public static void BeginSample(string name) { }
		public static void BeginSample(string name, Object targetObject) { }
		public static void EndSample() { }
		public static uint GetMonoHeapSize() { return (uint)GC.GetGCMemoryInfo().HeapSizeBytes; }
		public static uint GetMonoUsedSize() { return (uint)GC.GetTotalMemory(false); }
		public static int GetRuntimeMemorySize(Object o) { return 0; }
		public static uint GetTotalAllocatedMemory() { return (uint)GC.GetTotalMemory(false); }
		public static uint GetTotalReservedMemory() { return (uint)GC.GetGCMemoryInfo().HeapSizeBytes; }
		public static uint GetTotalUnusedReservedMemory() { return 0; }
	}
}
