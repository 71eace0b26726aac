// Stand-in for the Unity engine (namespace UnityEngine), which these machines lack: see README.
// UnityEngine.SceneManagement (scene loads go through the player loop, like Application.LoadLevel),
// and the UnityEngine.SocialPlatforms namespace the scripts import.
using System;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Stands in for Unity's scene API, where a Scene is a build index and a name, and all loads
	/// and lookups go to PlayerLoop.
	/// </summary>
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal int m_index;
		internal string m_name;
		public string name { get { return m_name; } }
		public int buildIndex { get { return m_index; } }
		public string path { get { return "Assets/Scenes/" + m_name + ".unity"; } }
		public bool isLoaded { get { return m_name != null; } }
		public bool IsValid() { return m_name != null; }
		public GameObject[] GetRootGameObjects()
		{
			System.Collections.Generic.List<GameObject> l = new System.Collections.Generic.List<GameObject>();
			foreach (GameObject go in GameObject.SceneObjects()) if (go.transform.parent == null && !go.m_dontDestroyOnLoad) l.Add(go);
			return l.ToArray();
		}
		public static bool operator ==(Scene a, Scene b) { return a.m_index == b.m_index && a.m_name == b.m_name; }
		public static bool operator !=(Scene a, Scene b) { return !(a == b); }
		public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
		public override int GetHashCode() { return m_index; }
	}

	public static class SceneManager
	{
		public static int sceneCountInBuildSettings { get { return PlayerLoop.sceneCount; } }
		/// <summary>
		/// This is fixed at 1, whereas Unity counts the scenes currently loaded.
		/// </summary>
		public static int sceneCount { get { return 1; } }
		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		internal static void RaiseLoaded(int index, string name, bool additive)
		{
			if (sceneLoaded != null) sceneLoaded(new Scene { m_index = index, m_name = name }, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
		}
		public static Scene GetActiveScene() { return new Scene { m_index = PlayerLoop.loadedSceneIndex, m_name = PlayerLoop.loadedSceneName }; }
		public static Scene GetSceneByName(string name) { int i = PlayerLoop.SceneIndex(name); return i < 0 ? new Scene { m_index = -1 } : new Scene { m_index = i, m_name = name }; }
		public static Scene GetSceneByBuildIndex(int index) { return new Scene { m_index = index, m_name = PlayerLoop.SceneName(index) }; }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { PlayerLoop.RequestLoad(sceneName, mode == LoadSceneMode.Additive); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { PlayerLoop.RequestLoad(sceneBuildIndex, mode == LoadSceneMode.Additive); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Application.LoadLevelAsync(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return mode == LoadSceneMode.Additive ? Application.LoadLevelAdditiveAsync(sceneName) : Application.LoadLevelAsync(sceneName); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Application.LoadLevelAsync(sceneBuildIndex); }
		/// <summary>
		/// Unity moves the object into the given scene, but this stub does nothing.
		/// </summary>
		public static void MoveGameObjectToScene(GameObject go, Scene scene) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { string userName { get; } string id { get; } bool authenticated { get; } }
	public interface ISocialPlatform { ILocalUser localUser { get; } }
}
