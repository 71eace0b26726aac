/*
 * Loads the two images for one stamp series button and shows one of them on the attached
 * UITexture. load starts one coroutine per image index. Each coroutine first tries the local cache
 * file and falls back to downloading from the CDN URL. Once both loads have counted, image 0 is
 * applied and onLoadEnd listeners are told the result; a failed download reports false right away
 * instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>シリーズボタン画像をダウンロードし、テクスチャを設定するスクリプト</summary>
public class SeriesButtonDownloader : UnitBehaviour {

	public delegate void EventHandler(bool success);

	#region GlobalValues
	/// <summary>
	/// Image 0 and image 1 are the two states that setTexture switches between;
	/// StampPanelController shows 1 for the selected series.
	/// </summary>
	public static readonly int USE_TEXTURE_NUM = 2;
	#endregion


	#region SelfValues
	private int SeriesID;
	private Texture2D[] texture = new Texture2D[USE_TEXTURE_NUM];
	private int loadedCount = 0;
	#endregion


	#region callback
	private EventHandler _onLoadEnd;

	public event EventHandler onLoadEnd {
		add { this._onLoadEnd += value; }
		remove { this._onLoadEnd -= value; }
	}
	#endregion

	#region Getter
	public int GetSeriesID() { return SeriesID; }
	#endregion



	#region 読み込み処理
	public void load(int seriesID) {
		loadedCount = 0;
		for (int i=0; i<USE_TEXTURE_NUM; i++) {
			// D4 pads the id, so series 7 with index 1 gives button_series_0007_1.png; the same
			// relative path is used under the cache directory and after the CDN base.
			string relativePath = string.Format("assets/img/common/stamp/button_series_{0:D4}_{1}.png", seriesID, i);
			string tmpPath = string.Format("{0}/{1}", UnityEngine.Application.temporaryCachePath, relativePath);
			string url = string.Format("{0}{1}", GameConfig.APP_CDN_URL, relativePath);
			StartCoroutine(loadTexture (i, tmpPath, url));
		}
		SeriesID = seriesID;
	}

	private IEnumerator loadTexture(int index, string tmpPath, string url) {
		Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);

		IEnumerator e = LocalFile2.ReadTexture(tmpPath, tex);
		while (e.MoveNext()) { yield return null; }

		// A cache hit stores the texture and counts toward completion.
		if (e.Current == LocalFile2.READ_SUCCESS_ID) {
			texture[index] = tex;
			// The load that completes last applies the texture and fires the callback.
			if (++loadedCount == texture.Length) {
				setTexture(0);
				if (this._onLoadEnd != null) { this._onLoadEnd(true); }
			}
		} else {
			Downloader d = new Downloader();

			// Downloads with a 30 second timeout, passing tmpPath as the second argument.
			e = d.StartDownload(url, tmpPath, 30f, 1);
			while (e.MoveNext()) { yield return null; }

			// A failed download reports false immediately and is not counted in loadedCount.
			if (d.Status != Downloader.Result.OK) {
				if (this._onLoadEnd != null) { this._onLoadEnd(false); }
			} else {
				// If the bytes fail to decode, the slot stays empty but still counts, and the
				// final callback reports the decode result of whichever load finished last.
				bool bTexture = tex.LoadImage(d.bytes);
				if (bTexture) {
					texture[index] = tex;
				} 
				if (++loadedCount == texture.Length) {
					setTexture(0);
					if (this._onLoadEnd != null) { this._onLoadEnd(bTexture); }
				}
			}
		}
	}
	#endregion


	#region experimental
	/// <summary>
	/// Index must be 0 or 1, and the slot is null if that image never loaded.
	/// </summary>
	public void setTexture(int index) {
		this.GetComponent<UITexture>().mainTexture = texture[index];
	}
	#endregion
}
