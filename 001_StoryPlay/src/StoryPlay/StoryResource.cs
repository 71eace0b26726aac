/*
 * Manages cached story files by id and turns their bytes into StoryBody objects. SetConfig must be
 * called first, because it fetches the DownloadClient singleton that every cache method uses
 * through _Downloader. Each id maps to a cache entry named id + ".bytes". CopyStory stores a
 * file's bytes under that name, and LoadCurrentStory(id) reads them back only once the entry
 * reports Ready, then passes them to Loader.TryLoad. Delete and DeleteCaches remove entries, and
 * Status is a public field describing download progress.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace StoryPlay {
// StoryResource is to get Story-Data
public class StoryResource
{
	private const int RETRY_LIMIT = 3;  // download retry count
	private const int SLEEP_MSEC = 1000;
	public enum DownloadStatus {
		None,
		DoingCurrent,
		DoingPreload, // this is to preload when debug,
		DoingNext,
		Error
	}
	public DownloadStatus Status = DownloadStatus.None;

	private Config _Config = new Config();
	private Log _Log = Log.Singleton();
	private DownloadClient _Downloader = null;

	public delegate void DownloadedHandler(Config config);
	public event DownloadedHandler OnDownloadedCurrentStory;
	public event DownloadedHandler OnCheckedNextStory;
	public event Error.ReceiveErrorHandler OnError;


	public void SetConfig(Config config) {
		this._Config.Merge(config);
		this._Downloader = DownloadClient.Singleton();
	}

	public void ClearWork() {
		this.Status = StoryResource.DownloadStatus.None;
	}
	/// <summary>
	/// DoingPreload is not counted as working; only DoingCurrent and DoingNext are.
	/// </summary>
	public bool IsWorking() {
		return this.Status == StoryResource.DownloadStatus.DoingCurrent ||
			this.Status == StoryResource.DownloadStatus.DoingNext;
	}
	public bool IsError() {
		return this.Status == StoryResource.DownloadStatus.Error;
	}
	public bool IsCurrentRequesting(string id) {
		return this._Downloader.GetStatus(this.GetCurrentCacheName(id)) == DownloadClient.CacheStatus.Requesting;
	}
	public bool IsCurrentReady(string id) {
		return this._Downloader.GetStatus(this.GetCurrentCacheName(id)) == DownloadClient.CacheStatus.Ready;
	}
	/// <summary>
	/// The id is the file name without its extension, e.g. "/tmp/ch01.bytes" gives "ch01" and the
	/// cache entry "ch01.bytes". Returns null when Save reports false or when any exception is
	/// thrown; exceptions are logged to _Log.Error instead of propagating.
	/// </summary>
	public string CopyStory(string path) {
		try {
			System.IO.FileInfo info = new System.IO.FileInfo(path);
			string id = System.IO.Path.GetFileNameWithoutExtension( path);
			byte[] bytes;
			using (System.IO.BinaryReader re = new System.IO.BinaryReader( System.IO.File.Open(path, System.IO.FileMode.Open))) {
				// Reads the whole file in one call, sized by FileInfo.Length.
				bytes = re.ReadBytes((int)info.Length);
			}
			bool ret = this._Downloader.Save(GetCurrentCacheName(id), bytes);
			if (ret) {
				return id;
			}
		} catch (System.Exception ex) {
			this._Log.Error = "CopyStory(): " + ex.Message;
		}
		return null;
	}
	public StoryBody LoadCurrentStory(byte[] bytes) {
		var l = new Loader();
		StoryBody body = l.TryLoad(bytes);
		return body;
	}
	/// <summary>
	/// Returns null if the entry is not Ready or holds null or empty bytes; otherwise returns
	/// whatever TryLoad produces.
	/// </summary>
	public StoryBody LoadCurrentStory(string id) {
		string name = this.GetCurrentCacheName(id);
		if (this._Downloader.GetStatus(name) != DownloadClient.CacheStatus.Ready) return null;
		byte[] bytes = this._Downloader.LoadBytes(name);
		if (bytes == null || bytes.Length == 0) return null;
		return this.LoadCurrentStory( bytes);
	}
	public void DeleteCaches() {
		// Each listed path is reduced to its bare name before going to Delete, which appends
		// ".bytes" again, e.g. "dir/ch01.bytes" -> "ch01" -> "ch01.bytes".
		string[] caches = this._Downloader.ListupFiles( "bytes");
		if (caches != null && caches.Length > 0) {
			foreach (string path in caches) {
				this.Delete(System.IO.Path.GetFileNameWithoutExtension(path));
			}
		}
	}
	public void Delete(string id) {
		this._Downloader.Delete(GetCurrentCacheName(id));
	}
	/// <summary>
	/// The single naming rule shared by CopyStory, LoadCurrentStory, Delete and the status checks.
	/// </summary>
	private string GetCurrentCacheName(string id) { return id + ".bytes"; }

	public class RetryDownloadInfo {
		public string TypeId;
		public string ScenarioId;
	}
	public class RetryFollowInfo {
		public string TypeId;
		public string ScenarioId;
		public Dictionary<string, object> Choices;
	}
}
} // StoryPlay
