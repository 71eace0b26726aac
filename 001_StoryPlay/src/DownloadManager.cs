/*
 * Holds the content list the server returns in one shared instance and saves it as a local file
 * list. RegistDownloadFileVersion fills the list from the version response. WriteLocalFileList
 * saves it after downloads finish, and LoadLocalFileList reads the previous copy back so it can be
 * compared with a fresh one.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;

public class DownloadManager
{
	#region singleton

	private static DownloadManager instance = new DownloadManager();

	public static DownloadManager GetInstance()
	{
		return instance;
	}

	public static DownloadManager I {
		get { return instance; }
	}

	#endregion singleton

	private DownloadItem downloadItem;

	private DownloadManager() { }

	public DownloadItem GetDownloadItem {
		get { return downloadItem; }
	}

	public int assetbundleVersion;
	#region API


	public static void RequestVersion(ApiRequest request)
	{
		request.AddPreRequest("/dlc/version/get_list", null);
	}

	public void RegistDownloadFileVersion(JsonData data)
	{
		// Any non-zero result aborts with an exception before the stored list is touched.
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("download file request is failed.");
		}

		if (this.downloadItem == null) {
			this.downloadItem = new DownloadItem();
		}
		else {
			// Clearing keeps the same DownloadItem object, so earlier references from
			// GetDownloadItem see the new entries.
			this.downloadItem.dlcItems.Clear();
		}

		Utility.JsonToList(downloadItem.dlcItems, data["dlc_data"]);
		assetbundleVersion = int.Parse(data["assetbundle_version"].ToString());
	}
	#endregion API

	#region Cache

	public static string GetFileListPath()
	{
		return string.Format("{0}{1}", Application.persistentDataPath, DownloadConfig.GetFileListPath);
	}

	private bool writeLocalFileListIsDone;

	// 取得したDownloadItemを保存する
	public IEnumerator WriteLocalFileList(DownloadItem item)
	{
		string json = JsonMapper.ToJson(item);
		// Encoded as UTF-16; LoadLocalFileList reads with the same Encoding.Unicode, so the two
		// must stay in step.
		byte[] data = Encoding.Unicode.GetBytes(json);
		if (!Utility.VERIFY(data != null)) {
			yield break;
		}

		string writePath = GetFileListPath();

		LocalFile2 localFile = new LocalFile2();
		localFile.Write(writePath, data);
		// Polls once per frame until the write finishes; the done flag stays true once set.
		while (!localFile.WriteIsDone()) { yield return null; }
		writeLocalFileListIsDone = true;
	}

	public bool WriteLocalFileListIsDone()
	{
		return writeLocalFileListIsDone;
	}

	/// <summary>
	/// Returns null when no saved list exists, or when reading or parsing throws.
	/// </summary>
	public static DownloadItem LoadLocalFileList()
	{
		string readPath = GetFileListPath();
		try {
			if (File.Exists(readPath)) {
				string json = File.ReadAllText(readPath, Encoding.Unicode);
				return JsonMapper.ToObject<DownloadItem>(json);
			}
		}
		catch (Exception e) {
			Utility.ASSERT_EXCEPTION(e);
		}
		return null;
	}
	#endregion Cache
}
