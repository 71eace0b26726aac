/*
 * Decides which downloadable content entries a player still needs and fetches them into a local
 * cache. Count, Find and the two counting methods walk a DownloadItem's dlcItems list, and
 * IsDownLoadGroup filters those entries by download group, registration step and route. LoadItem
 * is a coroutine that downloads each pending entry in the group. Once an entry is on disk it sets
 * that entry's downloaded and version_match_flag, and DownloadedCount later counts those flags.
 * IsInsideFolder keeps every target path under the cache folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

/// <summary>
/// ダウンロードリストのユーティリティです
/// </summary>
public static class DownloadItemUtility
{
	/// <summary>
	/// True only when the local record says downloaded and its file still exists at
	/// persistentDataPath/dlc_path; a null on either side gives false.
	/// </summary>
	public static bool IsDownLoad(DlcItem dlcItem, DlcItem locItem)
	{
		if (dlcItem == null || locItem == null) {
			return false;
		}

		string folder = Application.persistentDataPath;
		string file = string.Format("{0}/{1}", folder, locItem.dlc_path);
		if (locItem != null && locItem.downloaded) {
			if (File.Exists(file)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Compares only the version fields; a missing local record counts as a mismatch.
	/// </summary>
	public static bool IsVersionMatch(DlcItem dlcItem, DlcItem locItem)
	{
		if (dlcItem == null || locItem == null) {
			return false;
		}

		string folder = Application.persistentDataPath;
		string file = string.Format("{0}/{1}", folder, locItem.dlc_path);
		if (locItem.version == dlcItem.version) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Group 0 matches every entry, and an entry whose download_group equals the group always
	/// matches. For group 1 the player's registration step widens the set: from step 6, groups 1
	/// and 2 match. From step 7, group 100 + routeId also matches, so with routeId 3 an entry in
	/// group 103 is included.
	/// </summary>
	public static bool IsDownLoadGroup(DlcItem dlcItem, int group, int routeId)
	{
		if (dlcItem == null) {
			return false;
		}

		if (dlcItem != null) {
			if (dlcItem.download_group == group || group == 0) {
				return true;
			}
		}

		if (group == 1) {
			UserStatus status = UserStatusManager.I.FindUserStatus(SaveData.I.UserID);
			int step = (int)status.reg_step;

			if (step >= 7) {
				if (dlcItem.download_group == 1 || dlcItem.download_group == 2 || dlcItem.download_group == 100 + routeId) {
					return true;
				}
			}
			else {
				if (step >= 6) {
					if (dlcItem.download_group == 1 || dlcItem.download_group == 2) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Linear search returning the first entry whose dlc_path equals filePath, or null when there
	/// is none or the item is invalid.
	/// </summary>
	public static DlcItem Find(DownloadItem item, string filePath)
	{
		if (IsValid(item)) {
			for (int i = DownloadItemUtility.Count(item), n = 0; n < i; ++n) {
				if (item.dlcItems[n].dlc_path == filePath) {
					return item.dlcItems[n];
				}
			}
		}
		return null;
	}

	public static int Count(DownloadItem item)
	{
		if (IsValid(item)) {
			return item.dlcItems.Count;
		}
		return 0;
	}

	/// <summary>
	/// Counts entries in the group still to fetch: either not downloaded, or downloaded with a
	/// different version.
	/// </summary>
	public static int DownloadCount(DownloadItem item, int group, int routeId)
	{
		int n = 0;
		if (IsValid(item)) {
			for (int i = Count(item), j = 0; j < i; ++j) {
				if (!item.dlcItems[j].downloaded || !item.dlcItems[j].version_match_flag) {
					if (IsDownLoadGroup(item.dlcItems[j], group, routeId)) {
						n++;
					}
				}
			}
		}

		return n;
	}

	/// <summary>
	/// Counts entries in the group that are both downloaded and version-matched, so within a group
	/// this and DownloadCount add up to the group's size.
	/// </summary>
	public static int DownloadedCount(DownloadItem item, int group, int routeId)
	{
		int n = 0;
		if (IsValid(item)) {
			for (int i = Count(item), j = 0; j < i; ++j) {
				if (item.dlcItems[j].downloaded && item.dlcItems[j].version_match_flag && IsDownLoadGroup(item.dlcItems[j], group, routeId)) {
					n++;
				}
			}
		}
		return n;
	}


	#region privateMethod
	/// <summary>
	/// Repeats full passes over the list until a pass ends without a failed download, so a failed
	/// entry is tried again on the next pass. Skipped and already finished entries never keep the
	/// loop running.
	/// </summary>
	public static IEnumerator LoadItem(string cacheFolder, IEnumerable<DlcItem> list, int group, int routeId)
	{
		PerformanceTimer.I.StartTime("Loading");

		StringBuilder relativePath = new StringBuilder();
		if (!cacheFolder.EndsWith("/")) { cacheFolder += "/"; }

		bool complete = false;
		while (!complete) {
			complete = true;
			foreach (DlcItem item in list) {
				if ((item.downloaded && item.version_match_flag) || !IsDownLoadGroup(item,group, routeId)) {
					continue;
				}
				// Resetting Length reuses one builder per entry. The local path is the cache
				// folder plus dlc_path with APP_URL removed, with doubled slashes collapsed.
				relativePath.Length = 0;
				relativePath.Append(item.dlc_path);
				relativePath.Replace(GameConfig.APP_URL, string.Empty);
				string path = cacheFolder + relativePath;
				path = path.Replace("//", "/");
				if (!IsInsideFolder(cacheFolder, path)) {
					Debug.LogError("File path is out of cache folder: " + item.dlc_path);
					continue;
				}
				bool success = false;
				// A file already present with a matching version is accepted without downloading.
				if (File.Exists(path) && item.version_match_flag) {
					Debug.Log("File is Local: " + path);
					success = true;
				}
				if (!success) {
					string url = GameConfig.APP_CDN_URL + relativePath;
					if (url.StartsWith("http://")) {
						url = "http://" + url.Substring(7).Replace("//","/");
					}

					Downloader dd = new Downloader();
					if (group == 1) {
						dd.bootType = StorageErrorPopupManager.BootType.RebootType;
					}
					// Group 1 entries use the reboot storage prompt and the RetryType error
					// behaviour; other groups use RetryTitle.
					dd.downloadErrorBehaviour = group == 1 ? DownloadErrorPopupManager.BootType.RetryType : DownloadErrorPopupManager.BootType.RetryTitle;

					IEnumerator it = dd.StartDownload(url, path,120f, 1);
					// Forwards every step of the downloader so the calling coroutine waits until
					// it finishes.
					while (it.MoveNext()) { yield return it.Current; }
					if (dd.Status == Downloader.Result.OK) {
						success = true;
					}
					else {
						
						DebugLogManager.I.DebugErrorLog ("LoadError: " + url + "\n" + dd.Status);
						Debug.LogError ("File is DownloadError: " + url + "\n" + dd.Status);
					}
				}
				// Setting both flags is what lets DownloadedCount, polled by callers, see
				// progress.
				if (success) {
					item.downloaded = true;
					item.version_match_flag = true;
				}
				else {
					complete = false;
				}
			}
		}

		string logText = PerformanceTimer.I.EndTime("Loading", true);
		DebugLogManager.I.DebugPerformanceLog(logText);
	}

	public static bool IsValid(DownloadItem item)
	{
		if (item == null || item.dlcItems == null)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Compares absolute paths. Adding a trailing separator to the root stops a sibling such as
	/// /cache2/x from matching /cache.
	/// </summary>
	private static bool IsInsideFolder(string folder, string path)
	{
		string root = Path.GetFullPath(folder);
		if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString())) {
			root += Path.DirectorySeparatorChar;
		}
		string full = Path.GetFullPath(path);
		return full.StartsWith(root, StringComparison.Ordinal);
	}
	#endregion privateMethod
}
