/*
 * Loads a stamp image into the attached UITexture through TextureDownLoader.LoadTexture, using a
 * cache path and a CDN URL built from the given path. Coroutines run on one hidden host object
 * shared by all instances rather than on this component. Each instance keeps a handle to its own
 * running coroutine, so a new load or OnDestroy can stop it. When the load finishes, onLoadEnd
 * listeners receive the success flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>スタンプ画像をダウンロードし、テクスチャを設定するスクリプト</summary>
public class StampDownloader : UnitBehaviour {

	public delegate void EventHandler(bool success);

	#region SelfValues
	private int stampID;
	/// <summary>
	/// Shared by every instance and created on first use by GetCache.
	/// </summary>
	private static MonoBehaviour cache;
	/// <summary>
	/// The running load for this instance; the completion callback clears it.
	/// </summary>
	private IEnumerator loadCoroutine = null;
	#endregion


	#region callback
	private EventHandler _onLoadEnd;

	public event EventHandler onLoadEnd {
		add { this._onLoadEnd += value; }
		remove { this._onLoadEnd -= value; }
	}
	#endregion

	public int StampID { get { return stampID; } }
	public Texture MainTexture {

		get { return this.GetComponent<UITexture>().mainTexture; }
	}


	#region 読み込み処理
	public void load(int stampID, string path) {
		this.stampID = stampID;
		UITexture uiTexture = GetComponent<UITexture>();
		// Without a UITexture nothing is loaded and no callback fires.
		if (uiTexture == null) { return; }

		// Strips the app base URL to leave a relative path, so APP_URL followed by /img/s.png
		// becomes /img/s.png, which is then appended to both the CDN base and the cache directory.
		path = path.Replace(GameConfig.APP_URL, string.Empty);

		string url = string.Format("{1}{0}", path, GameConfig.APP_CDN_URL);
		string tmpPath = UnityEngine.Application.temporaryCachePath + path;

		MonoBehaviour m = GetCache ();
		// A second load on the same instance stops the first, so an older image cannot land after
		// the newer one.
		if (loadCoroutine != null) { m.StopCoroutine (loadCoroutine); }
		m.StartCoroutine (loadCoroutine = loadTexture (uiTexture, tmpPath, url));
	}

	public void load(string path) {
		// -1 marks a load made by path only.
		this.stampID = -1;
		UITexture uiTexture = GetComponent<UITexture>();
		if (uiTexture == null) { return; }

		path = path.Replace(GameConfig.APP_URL, string.Empty);

		string url = string.Format("{1}{0}", path, GameConfig.APP_CDN_URL);
		string tmpPath = UnityEngine.Application.temporaryCachePath + path;

		MonoBehaviour m = GetCache ();
		if (loadCoroutine != null) { m.StopCoroutine (loadCoroutine); }
		m.StartCoroutine (loadCoroutine = loadTexture (uiTexture, tmpPath, url));
	}

	private IEnumerator loadTexture(UITexture uiTexture, string tmpPath, string url) {
		// Clearing loadCoroutine on completion keeps OnDestroy from stopping a coroutine that has
		// already finished.
		return TextureDownLoader.LoadTexture (uiTexture, tmpPath, url, null, delegate(GameObject go, bool success, bool textureOk) {
			if (_onLoadEnd != null) { _onLoadEnd(success); }
			loadCoroutine = null;
		});
	}
		
		
	protected override void OnDestroy() {
		base.OnDestroy ();
		// The host outlives this component, so the coroutine is stopped here; otherwise it would
		// keep running after this object is gone.
		if (loadCoroutine != null && cache != null) {
			cache.StopCoroutine (loadCoroutine);
			loadCoroutine = null;
		}
	}
	#endregion

	private static MonoBehaviour GetCache() {
		// Unity's null check also treats a destroyed host as null, so a new host is created in
		// that case.
		if (cache == null) { cache = new GameObject().AddComponent<CoroutineHost>(); }
		return cache;
	}

	private class CoroutineHost : MonoBehaviour {
	}
}
