using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 読み込んだ画像を各パーツに反映させる
/// </summary>
public class AvatarChibiImgSetter : MonoBehaviour {

  private AvatarChibiConfig _avatarConfig;               // Rectを設定
  public Dictionary<AvatarChibiConfig.E_EXPRESSION_VARIETY, Sprite> _expressionSprites;

  /// <summary>
  /// One cache shared by all avatars, keyed by image path.
  /// </summary>
  private static ObjectCache cache;

  public bool SpriteLoadStatus { get; private set; }

  private static ObjectCache GetCache()
  {
    if (cache == null) {
      cache = FindObjectOfType<ObjectCache>() ?? new GameObject("AvatarIconCache").AddComponent<ObjectCache>();
    }
    return cache;
  }

  void Awake() {
    _expressionSprites = new Dictionary<AvatarChibiConfig.E_EXPRESSION_VARIETY, Sprite>();

    // Rectを設定
    _avatarConfig = FindObjectOfType<AvatarChibiConfig>();
  }
  
  //画像取得
  public IEnumerator SetSprites(Dictionary<AvatarChibiConfig.E_BONES, UI2DSprite> bones, string img_path) {
    ObjectCache cache = GetCache();

    // A hit returns the same texture object, already fully loaded.
    Texture2D texture = (Texture2D)cache.FindObject(img_path);

    if ( texture ) {
      SpriteLoadStatus = true;
      SetSprites(bones, texture);
    }
    else {
      // At ten entries the whole cache is dropped rather than one entry evicted.
      if ( cache.Count >= 10 ) {
        cache.Clear();
        Resources.UnloadUnusedAssets();
      }
      Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
      Downloader d = new Downloader();
      IEnumerator download = d.StartDownload(img_path, null, 120f, 1);
      while (download.MoveNext()) {
        yield return download.Current;
      }

      // With no bytes or a failed decode tex is nulled; only a loaded texture is cached
      // so later requests for this path reuse it.
      if ( d.bytes == null || ! tex.LoadImage( d.bytes ) ) {
        tex = null;
      }
      else {
        cache.SetObject(img_path, tex);
      }
      // Set on a cache miss; a hit sets it to true.
      SpriteLoadStatus = ( tex != null );
      SetSprites(bones, tex);
    }
  }

  //画像をチップに反映させる
  private void SetSprites(Dictionary<AvatarChibiConfig.E_BONES, UI2DSprite> bones, Texture2D tex) {
    foreach (KeyValuePair<AvatarChibiConfig.E_BONES, UI2DSprite> pair in bones) {
      // With no texture every part's sprite is cleared to null.
      Sprite sp = tex == null ? null : Sprite.Create(tex, _avatarConfig._spriteRects[pair.Key], new Vector2(0.5f, 0.5f));
      pair.Value.sprite2D = sp;
    }

    // 表情
    _expressionSprites.Clear();
    if (tex) {
      foreach (KeyValuePair<AvatarChibiConfig.E_EXPRESSION_VARIETY, Rect> pair in _avatarConfig._expressionRects) {
        Sprite sp = Sprite.Create(tex, pair.Value, new Vector2(0.5f, 0.5f));
        _expressionSprites.Add(pair.Key, sp);
      }
    }
  }
}
