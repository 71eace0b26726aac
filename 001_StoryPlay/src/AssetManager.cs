/*
 * Singleton cache of AssetBundles, each stored under a string key and an optional search key. The
 * coroutine LoadAssetBundleFromLocal reads the bundle bytes from local storage and downloads them
 * if that read gives nothing. It then builds the bundle from memory and registers it. A
 * pending-key list shared by concurrent calls stops one key from loading twice. The other methods
 * look bundles up by key or search key, and unload them, which also drops their entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class AssetManager
{
	private class AssetData
	{
		public AssetBundle bundle;
		public string searchKey;
	};

	Dictionary<string, AssetData> assetList;
	/// <summary>
	/// Keys whose load has started but whose bundle is not yet in assetList.
	/// </summary>
	List<string> loadQueueKey;

	AssetManager()
	{ 
		assetList = new Dictionary<string, AssetData>();
		loadQueueKey = new List<string>();
	}

	private static AssetManager instance = new AssetManager();
	
	public static AssetManager GetInstance()
	{
	    return instance;
	}
	
	public static AssetManager I
	{
		get { return instance; }
	}


    /// <summary>
    /// For example, CreateKey("chara.unity3d", 3) gives "chara.unity3d_3".
    /// </summary>
    public static string CreateKey(string url, int version)
    {
        return url + "_" + version.ToString();
    }


	/// <summary>
	/// アセットバンドルのキャッシュからの読み込み
	/// </summary>
	/// <param name="localPath">Application.persistentDataPath以下のパス名</param>
	/// <param name="url">サーバのURL名</param>
	/// <param name="version">バージョンチェック番号</param>
	public IEnumerator LoadAssetBundleFromLocal(string localPath, string url, int version, string key, string searchKey = "none", DownloadErrorPopupManager.BootType popupType = DownloadErrorPopupManager.BootType.None)
    {
		// A key that is already stored or still loading ends the coroutine at once, so the second
		// caller gets no bundle from this call.
		if (assetList.ContainsKey(key) || loadQueueKey.Contains(key))
		{
			yield break;
		}
		loadQueueKey.Add(key);

        LocalFile2 localFileAccess2 = new LocalFile2();

        // キャッシュ読み込み
        byte[] tmpData = localFileAccess2.Read(localPath);

		// The downloader's enumerator is stepped by hand, so each of its yields passes through
		// this coroutine.
		if(tmpData==null)
        {
            Downloader downloader = new Downloader();
            downloader.downloadErrorBehaviour = popupType;
            IEnumerator e = downloader.StartDownload(url, localPath, 120f, 1);

            // ダウンロード待ち
            while (e.MoveNext()) {
                yield return e.Current;
            }

            tmpData = downloader.bytes;

            if(tmpData == null)
            {
                DebugLogManager.I.DebugErrorLog("LoadError: " + url + "\n" + downloader.Status);
                Debug.LogError("File is DownloadError: " + url + "\n" + downloader.Status);
                // Dropping the key from the queue lets a later call try again. The unset tmpData
                // skips registration below.
                loadQueueKey.Remove(key);
            }
		}

		if(tmpData != null)
		{
			AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(tmpData);
			
			yield return request;
			
			AssetData data = new AssetData();
			data.bundle = request.assetBundle;
			data.searchKey = searchKey;

			// The key is added to assetList before it leaves the queue, so at no point between the
			// two checks is it absent from both.
			assetList.Add(key, data);
			loadQueueKey.Remove(key);
		}
    }
	
	
	/// <summary>
	/// True only once the bundle is registered, not while it is queued.
	/// </summary>
	public bool IsDone(string key)
	{
		if( (this.assetList != null) && this.assetList.ContainsKey(key) )
		{
			return true;
		}
		
		return false;
	}
	
	
	public AssetBundle GetAssetBundle(string key)
	{
		AssetData bundleData = null;
        this.assetList.TryGetValue(key, out bundleData);
		
		return bundleData == null ? null : bundleData.bundle;
	}

	/// <summary>
	/// Returns the first match in dictionary enumeration order.
	/// </summary>
	public AssetBundle FindAssetBundle(string searchKey)
	{
		foreach (var assets in this.assetList)
		{
			var bundle = assets.Value;
			
			if (bundle.searchKey == searchKey)
			{
				return bundle.bundle;
			}
		}
		
		return null;
	}
	
	
	public void UnloadAssetBundle(string key, bool bAllObject = false)
	{
		// キーからバンドルを取得
		AssetBundle handle = this.GetAssetBundle(key);
		
		if(handle != null)
		{
			handle.Unload(bAllObject);
			this.assetList.Remove(key);
		}
	}


	public void FindUnloadAssetBundle(string searchKey, bool bAllObject = false)
	{
		foreach (var assets in this.assetList)
		{
			var bundle = assets.Value;
			
			if (bundle.searchKey == searchKey)
			{
				// Only the first match is unloaded. Breaking out straight after Remove keeps the
				// modified dictionary from being enumerated again.
				bundle.bundle.Unload(bAllObject);
				this.assetList.Remove(assets.Key);
				break;
			}
		}
	}



	public void UnloadAssetBundleAll(bool bAllObject = false)
	{
		Debug.Log("UnloadAssetBundleAll --------");


		foreach (var assets in assetList)
		{
			var bundle = assets.Value;
			
			bundle.bundle.Unload(bAllObject);
		}

		// Entries are cleared after the loop, because the dictionary cannot be changed while it is
		// being enumerated.
		assetList.Clear();
	}


	public static bool CleanCache()
	{
		return Caching.CleanCache();
	}
}
