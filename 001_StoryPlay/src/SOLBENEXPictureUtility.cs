/*
 * Loads a picture for a URL as a coroutine. It first tries a texture file in the app's temporary
 * cache and, when that read fails, downloads from the URL with "/small" appended, passing the
 * cache path to the downloader. The callback, if given, runs once at the end with the texture, or
 * with null when the URL is empty or the download fails.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 画像管理クラス
/// </summary>
public class SOLBENEXPictureUtility
{
    /// <summary>
    /// 画像の取得
    /// キャッシュになければダウンロードする
    /// </summary>
    /// <param name="pictureUrl">画像パス</param>
    /// <param name="action">取得した画像を受け取る処理 失敗時はnull</param>
    public static IEnumerator GetPicture(string pictureUrl, Action<Texture2D> action)
    {
        // A 2×2 placeholder that ReadTexture or LoadImage fills; LoadImage resizes it to match the
        // image.
        Texture2D icon = new Texture2D(2, 2, TextureFormat.ARGB32, false);

        if (!string.IsNullOrEmpty(pictureUrl))
        {
            //cacheに保存する時のファイル名になる
            int findIndex = pictureUrl.LastIndexOf('/');
            // The slice keeps the leading slash, so ".../img/abc" gives "/abc" and the cache file
            // sits under "lgicon/".
            string tempDir = pictureUrl.Substring(findIndex);

            if (tempDir == null)
            {
                tempDir = string.Empty;
            }

            tempDir = string.Format("{0}/{1}", Application.temporaryCachePath, "lgicon/" + tempDir);
            //cacheからの読み出し
            IEnumerator subTask = LocalFile2.ReadTexture(tempDir, icon);
            // Steps the reader by hand, one frame per step; its last yielded value tells whether
            // the read worked.
            while (subTask.MoveNext())
            {
                yield return null;
            }

            
            if (subTask.Current != LocalFile2.READ_SUCCESS_ID)
            {
                //cacheにファイルが存在しないのでDLしにいく
                Downloader downloader = new Downloader();
                subTask = downloader.StartDownload((pictureUrl + "/small"), tempDir, 15f,
                                                            1);
                while (subTask.MoveNext())
                {
                    yield return null;
                }
                if (downloader.Status != Downloader.Result.OK)
                {
                    //画像DL失敗
                    Debug.Log("GetPicture : Download Status : " + downloader.Status);
                    // The placeholder is destroyed so that a failed load passes null, not an empty
                    // texture, to the callback.
                    UnityEngine.GameObject.Destroy(icon);
                    icon = null;
                }
                else
                {
                    //データからテクスチャ化します
                    icon.LoadImage(downloader.bytes);
                }
            }
        }
        else
        {
            UnityEngine.Object.Destroy(icon);
            icon = null;
        }
        if (action != null)
        {
            action.Invoke(icon);
        }
    }
}
