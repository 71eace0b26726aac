using System.IO;
using UnityEngine;

namespace StoryPlay
{
	/// <summary>
	/// Where movies are found: full-screen movies in the config's download folder, background
	/// motions (CRI movies) under persistentDataPath and on the CDN.
	/// </summary>
	public class MovieResource
	{
		private const string CRI_DIR = "assets/movie/";
		private const string CRI_EXT = ".usm";

		private Config _Config;

		public void SetConfig(Config config) {
			_Config = config;
		}

		/// <summary>
		/// The movie's file in the download folder, or null when it is not there.
		/// </summary>
		public string GetPath(string name) {
			if (_Config == null || string.IsNullOrEmpty(_Config.TempDir) || string.IsNullOrEmpty(name)) return null;
			string path = System.IO.Path.Combine(_Config.TempDir, name);
			return File.Exists(path) ? path : null;
		}

		public static string GetCriLocalPath(string name) {
			return Application.persistentDataPath + "/" + CRI_DIR + name + CRI_EXT;
		}

		public static string GetCriURL(string name) {
			return GameConfig.APP_CDN_URL + CRI_DIR + name + CRI_EXT;
		}
	}
}
