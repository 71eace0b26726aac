/*
 * Caches textures by file name without extension in two lists. Dynamic textures are built from
 * story resource bytes and freed by Clear, while static ones come from StaticRegister and stay.
 * Build sets the story whose Resources are searched. Get checks both caches, then composes a name
 * containing '+' or '-' from two recursively fetched halves, and otherwise decodes the matching
 * resource bytes. Each non-null result is registered as dynamic.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

class TextureManager {
  static private TextureManager _Instance;
  /// <summary>
  /// Textures owned here are destroyed by Clear.
  /// </summary>
  private List<Texture2D> _DynamicTextures = new List<Texture2D>();
  /// <summary>
  /// Textures registered from outside are never destroyed here.
  /// </summary>
  private List<Texture2D> _StaticTextures = new List<Texture2D>();
  private StoryPlay.StoryBody _Story4;

  static public TextureManager Singleton() {
    if (_Instance == null) {
      _Instance = new TextureManager();
    }
    return _Instance;
  }

  public void Build(StoryPlay.StoryBody story) {
    _Story4 = story;
  }

  /// <summary>
  /// Only dynamic textures are destroyed; static ones survive across stories.
  /// </summary>
  public void Clear() {
    foreach (Texture2D texture in _DynamicTextures) {
      UnityEngine.Object.Destroy(texture);
    }
    _DynamicTextures.Clear();
    Resources.UnloadUnusedAssets();
    GC.Collect();
  }

  public Texture2D Get(string name) {
    // The extension is stripped so that "bg.png" and "bg" share one cache entry.
    name = Path.GetFileNameWithoutExtension(name);

    foreach (Texture2D texture in _DynamicTextures) {
      if (texture.name == name) {
        return texture;
      }
    }

    foreach (Texture2D texture in _StaticTextures) {
      if (texture.name == name) {
        return texture;
      }
    }

    Texture2D result = null;

    // For "face+a+b", kind is "face", and Get("facea") and Get("faceb") are stacked vertically,
    // each half also being cached. A leading '+' does not count, '+' is tested before '-', and
    // names with fewer than three parts fall through to Make.
    if (name.IndexOf("+") > 0) {
      string[] names = name.Split('+');
      string kind = names[0];
      if (names.Length > 2) {
        result = MakeByVertical(Get(kind+names[1]), Get(kind+names[2]));
      }
    }
    else if (name.IndexOf("-") > 0) {
      string[] names = name.Split('-');
      string kind = names[0];
      if (names.Length > 2) {
        result = MakeByHorizonal(Get(kind+names[1]), Get(kind+names[2]));
      }
    }

    // Decoding raw bytes is the fallback when there is no separator or when both halves were
    // missing.
    if (result == null) {
      result = Make(Search(name));
    }
    // Register ignores null, so a missing texture is not cached and every later Get searches
    // again.
    Register(result, name);
    return result;
  }

  /// <summary>
  /// Returns the bytes of the first resource whose stripped name matches, or null when no story is
  /// set.
  /// </summary>
  private byte[] Search(string name) {
    name = Path.GetFileNameWithoutExtension(name);
    if (_Story4 != null) {
      foreach (StoryPlay.Resource resource in _Story4.Resources.Values) {
        if (name == Path.GetFileNameWithoutExtension(resource.Name)) {
          return resource.Data;
        }
      }
    }
    return null;
  }

  /// <summary>
  /// The texture is renamed even when an entry with the same name already exists, and in that case
  /// the earlier entry is kept.
  /// </summary>
  public void StaticRegister(Texture2D texture, string name) {
    texture.name = Path.GetFileNameWithoutExtension(name);

    foreach (Texture2D t in _StaticTextures) {
      if (t.name == texture.name) {
        return;
      }
    }
    _StaticTextures.Add(texture);
  }

  private void Register(Texture2D texture, string name) {
    if (texture == null) { return; }
    texture.name = Path.GetFileNameWithoutExtension(name);
    _DynamicTextures.Add(texture);
  }

  private Texture2D Make(byte[] data) {
    if (data == null) { return null; }
    // LoadImage replaces the 2x2 placeholder size with the image's own size.
    Texture2D result = new Texture2D(2, 2, TextureFormat.ARGB32, false);
    result.LoadImage(data);
    result.wrapMode = TextureWrapMode.Clamp;
    return result;
  }

  private Texture2D MakeByVertical(Texture2D up, Texture2D down) {
    // The output is sized from the first non-null half; for example, a 64x32 up gives 64x64 with
    // up in rows 32 to 63.
    Texture2D source = (up != null) ? up : down;
    if (source == null) { return null; }
    Texture2D result = null;
    try {
      result = new Texture2D(source.width, source.height * 2, TextureFormat.ARGB32, false);
      if (up != null) {
        // Texture y grows upward, so the "up" image goes in the top half and "down" in the bottom.
        result.SetPixels(0, source.height, source.width, source.height, up.GetPixels());
      }
      if (down != null) {
        // The down half fills rows 0 up to source.height.
        result.SetPixels(0, 0, source.width, source.height, down.GetPixels());
      }
      result.Apply();
      StoryPlay.Log.Singleton().Info = "TextureManager.MakeByVertical(): " + ((up != null) ? up.name : "NULL") + "+" + ((down != null) ? down.name : "NULL");
    }
    catch (Exception e) {
      StoryPlay.Log.Singleton().Error = "TextureManager.MakeByVertical(): " + e.Message;
    }
    return result;
  }

  private Texture2D MakeByHorizonal(Texture2D left, Texture2D right) {
    // The output is twice the width of the first non-null half; for example, a 32x32 left gives
    // 64x32 with right starting at x 32.
    Texture2D source = (left != null) ? left : right;
    if (source == null) { return null; }
    Texture2D result = null;
    try {
      result = new Texture2D(source.width * 2, source.height, TextureFormat.ARGB32, false);
      if (left != null) {
        result.SetPixels(0, 0, source.width, source.height, left.GetPixels());
      }
      if (right != null) {
        result.SetPixels(source.width, 0, source.width, source.height, right.GetPixels());
      }
      result.Apply();
      StoryPlay.Log.Singleton().Info = "TextureManager.MakeByHorizonal(): " + ((left != null) ? left.name : "NULL") + "-" + ((right != null) ? right.name : "NULL");
    }
    catch (Exception e) {
      StoryPlay.Log.Singleton().Error = "TextureManager.MakeByHorizonal(): " + e.Message;
    }
    return result;
  }
}
