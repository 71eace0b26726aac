using System.IO;
using UnityEngine;

namespace StoryPlay
{
	/// <summary>
	/// Loads sound files that are not CRI cues from the config's download folder.
	/// </summary>
	public class AudioResource
	{
		private Config _Config;

		public void SetConfig(Config config) {
			_Config = config;
		}

		/// <summary>
		/// The clip streams in from the file. It is playable once isReadyToPlay is true. Returns
		/// null when the file is not there.
		/// </summary>
		public AudioClip Load(string name) {
			if (_Config == null || string.IsNullOrEmpty(_Config.TempDir) || string.IsNullOrEmpty(name)) return null;
			string path = System.IO.Path.Combine(_Config.TempDir, name);
			if (!File.Exists(path)) {
				Log.Singleton().Error = "AudioResource.Load(): not found " + path;
				return null;
			}
			var www = new WWW("file://" + path);
			return www.audioClip;
		}
	}
}
