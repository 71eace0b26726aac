/*
 * Loads textures from files under the persistent data path and keeps them in a static
 * weak-reference cache keyed by the platform-prefixed path. Each call first sweeps dead entries,
 * unloading unused assets only if some were removed. It then returns a live cached texture or
 * decodes the file into a new Texture2D. An empty path or a missing file yields null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// NGUI用共通テクスチャ読み込みクラス
/// </summary>
public static class TextureDownloaderNGUI
{
  // キャッシュテクスチャList [public Path, Weakリファレンス]
  private static Dictionary<string, System.WeakReference> textureCache = new Dictionary<string, System.WeakReference>();

  /// <summary>
  /// テクスチャの取得
  /// 
  /// パスで指定したテクスチャの取得を行います
  /// ※特別な処理を加え【キャッシュファイルのみ対応】
  /// </summary>
  public static Texture GetTexture(string path)
  {
    // Nullチェック
    if (string.IsNullOrEmpty(path))
    {
      return null;
    }

    // 先頭にプラットフォーム名を追加.
    string device = null;
    device = "android";

    // Example: "btn.png" becomes "android/btn.png", used both as the cache key and as the tail of
    // the file path.
    path = device + "/" + path;

    // 無効なキャッシュ削除 & Unload
    int preCacheCount = textureCache.Count;
    List<string> removeTargetList = new List<string>();
    foreach (KeyValuePair<string, System.WeakReference> pair in textureCache)
    {
      if (!pair.Value.IsAlive)
      {
        removeTargetList.Add(pair.Key);
      }
    }
    foreach (string key in removeTargetList)
    {
      textureCache.Remove(key);
    }
    if (preCacheCount != textureCache.Count)
    {
      Resources.UnloadUnusedAssets();
    }

    // キャッシュから検索
    System.WeakReference cachedRef;
    Texture tex = null;
    if (textureCache.TryGetValue(path, out cachedRef))
    {
      tex = cachedRef.Target as Texture;
    }

    // ターゲットのテクスチャがAlive、つまりキャッシュがあれば返却
    if (tex)
    {
      return tex;
    }

    // キャッシュがなければ、Cacheからファイルを取得する
    string cachePath = Application.persistentDataPath + "/assets/img/common/ui/" + path;
    if (File.Exists(cachePath))
    {
      try
      {
        // ファイルをCacheから探して Texture型で返します
        var cache = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        cache.LoadImage(File.ReadAllBytes(cachePath));
        // An entry can still exist here when it survived the sweep but gave no usable texture; the
        // new texture is then returned without replacing it.
        if (!textureCache.ContainsKey(path))
        {
          textureCache[path] = new System.WeakReference(cache);
        }
        else
        {
          Debug.LogError("Image reference is invalid!!  path:: " + path);
        }
        return cache;
      }
      finally
      {
      }
    }


    return null;
  }
}
