/*
 * Puts a user's avatar into the UITexture on the same object in one of two ways. The first goes
 * through AvatarUtility, using a per-user path under the temporary cache folder. The second uses a
 * shared in-memory ObjectCache keyed by the ID string: it caches a blank texture at once and fills
 * it from a coroutine that runs on the cache object. loadCoroutine and loadingId track one pending
 * download per component, so it can be stopped when a new one starts or when the component is
 * destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarIconController : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance and created lazily by GetCache.
	/// </summary>
	private static ObjectCache cache; 
	private IEnumerator loadCoroutine = null;
	private string loadingId = null;

	private static ObjectCache GetCache()
	{
		if (cache == null) {
			cache = FindObjectOfType<ObjectCache>() ?? new GameObject("AvatarIconCache").AddComponent<ObjectCache>();
		}
		return cache;
	}

	public IEnumerator LoadCoroutine {
		get {
			return this.loadCoroutine;
		}
	}

	public void load()
	{
		load(SaveData.I.UserID);
	}

	public void load(int snsId)
	{
		UITexture texture = GetComponent<UITexture>();
		Utility.ASSERT_MESS(texture != null, "Make sure this script is attached to an UITexture");

		List<AvatarUtility.LoadItem> loadItems = new List<AvatarUtility.LoadItem>();
		string url = AvatarManager.GetSelfImageUrl (snsId, AvatarManager.SelfImageType.window);
		loadItems.Add (new AvatarUtility.LoadItem {
			imageURL = url,
			texture = texture
		});
		UITexture[] uis = {texture };
		StartCoroutine (
			AvatarUtility.LoadImage (
				Application.temporaryCachePath + "/avatar/" + snsId, 
				loadItems,
				uis
			));
	}

	public static void ClearCache(int snsId)
	{
		// Deletes the same per-user path that load passes to AvatarUtility.
		LocalFile2.Delete(Application.temporaryCachePath + "/avatar/" + snsId);
	}

	public void set(Texture2D texture)
	{
		UITexture images = GetComponent<UITexture>();
		Utility.ASSERT_MESS(images != null, "Make sure this script is attached to an UITexture");
		images.mainTexture = texture;
	}

	public void loadMemCache(int snsid)
	{
		loadMemCache(snsid.ToString());
	}

	public void loadMemCache(string snsid)
	{
		ObjectCache cache = GetCache();
		Texture2D texture = (Texture2D)cache.FindObject(snsid);
		// Unity's bool conversion treats a destroyed texture like null.
		if (texture) {
			this.set(texture);
		} else {
			// At 64 entries the whole cache is emptied, not just the oldest entry.
			if (cache.Count >= 64) {
				cache.Clear();
				Resources.UnloadUnusedAssets();
			}
			string url = AvatarManager.GetSelfImageUrl (snsid, AvatarManager.SelfImageType.window);
			Texture2D tex = new Texture2D(2,2, TextureFormat.ARGB32, false);
			// Later calls for this ID reuse this texture object, which LoadImage fills in place
			// when the download ends.
			cache.SetObject(snsid, tex);
			// The previous download is stopped, and its placeholder is removed from the cache
			// unless it is this same ID.
			if (loadCoroutine != null) {
				cache.StopCoroutine(loadCoroutine);
				if (loadingId != snsid) {
					cache.SetObject(loadingId, null);
				}
			}
			loadingId = snsid;
			cache.StartCoroutine(loadCoroutine = LoadTextureMemory(tex, url));
		}
	}

	IEnumerator LoadTextureMemory(Texture2D tex, string url)
	{
		Downloader dd = new Downloader();
		var it = dd.StartDownload(url, null, 1f, 1);
		while (it.MoveNext()) {
			yield return it.Current;
		}
		// ダウンロードが完了
		if ((dd.bytes != null) && tex.LoadImage(dd.bytes)) {
			// ImageBinaryをTexture2Dへ変換した場合
			UITexture images = GetComponent<UITexture>();
			Utility.ASSERT_MESS(images != null, "Make sure this script is attached to an UITexture");
			images.mainTexture = tex;
		} else {
			// A failed download removes the cache entry, so a later call downloads again.
			cache.SetObject(loadingId, null);
		}
		loadCoroutine = null;
	}

	void OnDestroy()
	{
		// Stops a pending download and removes its unfinished placeholder from the cache.
		if (loadCoroutine != null && cache != null)
		{
			cache.StopCoroutine(loadCoroutine);
			cache.SetObject(loadingId, null);
			loadCoroutine = null;
		}
	}
}
