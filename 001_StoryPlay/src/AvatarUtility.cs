/*
 * Loads avatar images into NGUI UITexture widgets as coroutine steps, and keeps try-on state for
 * the player's own avatar. Each LoadImage overload first blanks and hides the target widgets. For
 * each item it then tries a cached .img file through LocalFile2.ReadTexture and falls back to a
 * Downloader fetch. Widgets are revealed only after the whole list has been attempted.
 * SelfAvatarTryOn keeps slot arrays: PutOn and PutOff edit a working copy, Decide diffs it against
 * a snapshot into added and removed ids, and UpdateImages turns those into widget textures.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AvatarUtility
{
    /// <summary>
    /// Pairs one source URL with the widget that receives it; texture must be set, because a
    /// successful load assigns to it without a null check.
    /// </summary>
    public struct LoadItem
    {
        /// <summary>ロードする画像の URL</summary>
        public string imageURL;

        /// <summary>画像をセットする UITexture</summary>
        public UITexture texture;
    }

    /// <summary>
    /// Delegates to the cache-aware overload with a null cache folder, so no cache path is built
    /// and nothing is read from disk before downloading.
    /// </summary>
    public static IEnumerator LoadImage(IEnumerable<LoadItem> list, UITexture[] items, UIPanel panel = null, bool fitTextureSize = true)
    {
        // Steps the inner enumerator by hand so each value it yields is yielded again from this
        // coroutine, letting a single StartCoroutine drive both.
        var it = LoadImage(null, list, items, panel, fitTextureSize);
        while (it.MoveNext()) yield return it.Current;
    }

    /// <summary>
    /// 画像を読み込んでセット.
    /// </summary>
    /// <returns>The image.</returns>
    /// <param name="cacheFolder">Cache folder.</param>
    /// <param name="list">List.</param>
    public static IEnumerator LoadImage(string cacheFolder, IEnumerable<LoadItem> list, UITexture[] items, UIPanel panel = null, bool fitTextureSize = true)
    {
        // Blanks and hides every widget up front, so a widget whose load fails stays hidden
        // instead of showing an earlier image; null entries are skipped.
        foreach(UITexture texture in items) {
            if(texture) {
                texture.mainTexture = null;
                texture.enabled = false;
            }
        }

        foreach (LoadItem item in list)
        {
            string imageURL = item.imageURL;
            UITexture texture = item.texture;

            string path = null;
            if(cacheFolder != null) {
                // The cache name is the URL's file name without its extension, cut at the first
                // '?', plus .img, so a URL ending in 105.png is cached as 105.img inside
                // cacheFolder.
                path = System.IO.Path.Combine(cacheFolder, System.IO.Path.GetFileNameWithoutExtension(imageURL).Split('?')[0] + ".img");
            }

            // A 2x2 placeholder; Texture2D.LoadImage resizes it to the decoded image, so the
            // starting size does not matter.
            Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            bool success = false;
            if(path != null && File.Exists(path)) {
                var load = LocalFile2.ReadTexture(path, tex);
                while (load.MoveNext()) yield return load.Current;

                // The cached read counts as a hit only when the reader's last yielded value is
                // non-null; otherwise the code falls through to a download.
                success = load.Current != null;
            }

            if(!success) {
                var dd = new Downloader();
                // Runs on a cache miss or a failed read; the cache path goes to the downloader
                // together with the URL.
                var it = dd.StartDownload(imageURL, path);
                while (it.MoveNext()) yield return it.Current;

                if(dd.bytes != null) {
                    // Texture2D.LoadImage returns false for bytes it cannot decode, and the widget
                    // is then left without a texture.
                    success = tex.LoadImage(dd.bytes);
                }
            }

            if(success) {
                texture.mainTexture = tex;
            }
        }
        
        // The panel is enabled only after every item has been attempted, so nothing shows while
        // loads are still running.
        if(panel) panel.enabled = true;

        // Reveals only the widgets that received a texture; with fitTextureSize a 128x256 image
        // makes the widget 128 wide and 256 high.
        foreach(UITexture texture in items) {
            if(texture && texture.mainTexture) {
                if(fitTextureSize) {
                    texture.width = texture.mainTexture.width;
                    texture.height = texture.mainTexture.height;
                }
                texture.enabled = true;
            }
        }
    }

    /// <summary>
    /// Variant with a resize flag per widget and a completion callback; cacheFolder is needed here
    /// because the cache path is built for every item, and fitTextureSize needs at least as many
    /// entries as items.
    /// </summary>
    public static IEnumerator LoadImage(string cacheFolder, IEnumerable<LoadItem> list, UITexture[] items, bool[] fitTextureSize, UIPanel panel = null, System.Action loadCallback = null)
    {
        foreach(UITexture texture in items) {
            if(texture) {
                texture.mainTexture = null;
                texture.enabled = false;
            }
        }

        foreach (LoadItem item in list)
        {
            string imageURL = item.imageURL;
            UITexture texture = item.texture;

            string path = System.IO.Path.Combine(cacheFolder, System.IO.Path.GetFileNameWithoutExtension(imageURL).Split('?')[0] + ".img");

            Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            bool success = false;
            if(File.Exists(path)) {
                var load = LocalFile2.ReadTexture(path, tex);
                while (load.MoveNext()) yield return load.Current;

                success = load.Current != null;
            }

            if(!success) {
                var dd = new Downloader();
                var it = dd.StartDownload(imageURL, path);
                while (it.MoveNext()) yield return it.Current;

                if(dd.bytes != null) {
                    success = tex.LoadImage(dd.bytes);
                }
            }

            if(success) {
                texture.mainTexture = tex;
            }
        }
        
        if(panel) panel.enabled = true;

        int count = items.Length;
        for(int i = 0; i < count; ++i) {
            var texture = items[i];
            if(texture && texture.mainTexture) {
                // The flag is matched to items[i] by position, not by the order of list.
                if(fitTextureSize[i]) {
                    texture.width = texture.mainTexture.width;
                    texture.height = texture.mainTexture.height;
                }
                texture.enabled = true;
            }
        }

        // Called once, after the widgets are revealed; a caller that stops the coroutine early
        // never receives it.
        if(loadCallback != null) loadCallback();
    }

    /// <summary>
    /// セルフ用着せ替えデータ.
    /// </summary>
    public class SelfAvatarTryOn
    {
        /// <summary>
        /// Working slot array being edited; it stays null until the first PutOn or PutOff copies
        /// item into it.
        /// </summary>
        private int[] tmp;
        /// <summary>
        /// Snapshot that Decide diffs against; it is replaced only by a Decide call with rewrite
        /// set.
        /// </summary>
        private int[] last;
        /// <summary>
        /// Ids present in the new state but not in last, as computed by the latest Decide; null
        /// when there was no earlier snapshot.
        /// </summary>
        private int[] puton;
        private int[] putoff;

        private int[] @default = new int[32];
        private bool[] replaced = new bool[32];
        /// <summary>
        /// Base slot array of 32 entries indexed by parts id, where 0 marks an empty slot.
        /// </summary>
        private int[] item = new int[32];

        /// <summary>
        /// Copies item only the first time, so later edits go to tmp and leave item untouched.
        /// </summary>
        private void makeTmp() {
            if(tmp == null) {
                tmp = item.Clone() as int[];
            }
        }

        /// <summary>
        /// Returns the non-zero ids in changed that occur nowhere in base, ignoring slot positions;
        /// base {3,5,0} and changed {5,7,0} give {7}, and a repeated id in changed is added once
        /// per occurrence.
        /// </summary>
        private static int[] makeDiff(int[] @base, int[] changed) {
            var list = new List<int>();
            foreach(var id in changed) {
                if(id == 0) continue;
                int index = Array.IndexOf(@base, id);
                if(index < 0) {
                    list.Add(id);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Takes tmp, or item when nothing was edited, as the new state: with last {3,5} and tmp
        /// {5,7}, PutOns becomes {7} and PutOffs becomes {3}. Unless rewrite is true, last is
        /// restored afterwards, so repeated calls keep diffing against the same base.
        /// </summary>
        public void Decide(bool rewrite = false)
        {
            int[] past = last;
            if(tmp != null) {
                last = tmp.Clone() as int[];
            } else {
                last = item.Clone() as int[];
            }

            if(past != null) {
                puton = makeDiff(past, last);
                putoff = makeDiff(last, past);
            } else {
                puton = putoff = null;
            }
            if(!rewrite) {
                last = past;
            }
        }

        public void PutOn(int partsId, int itemId)
        {
            makeTmp();
            // partsId must be within 0..31, the slot count; a new item overwrites whatever that
            // slot held.
            tmp[partsId] = itemId;
        }

        public void PutOff(int itemId)
        {
            makeTmp();
            // Clears only the first slot holding itemId; an id that is not worn is ignored.
            int index = Array.IndexOf(tmp, itemId);
            if(index >= 0) {
                tmp[index] = 0;
            }
        }

        public void SetDefault(int partsId, int itemId)
        {
            @default[partsId] = itemId;
        }

        public int[] PutOns {
            get {
                return puton;
            }
        }

        public int[] PutOffs {
            get {
                return putoff;
            }
        }

        /// <summary>
        /// Drops unsaved edits by copying the snapshot back into the working array; last must
        /// already be set by Decide with rewrite.
        /// </summary>
        public void PutDecided()
        {
            tmp = last.Clone() as int[];
        }

        /// <summary>
        /// Empties replaced and item and drops tmp, so the next edit starts from empty slots; last
        /// and the computed diffs are kept.
        /// </summary>
        public void Format()
        {
            Array.Clear(replaced, 0, replaced.Length);
            Array.Clear(item, 0, item.Length);
            tmp = null;
        }

        /// <summary>
        /// Collects the widgets for the layers of removed ids, then downloads an image for every
        /// layer of every worn slot in tmp. Each widget that loads is taken off the removal list.
        /// Textures are applied, and leftover widgets cleared, only after all downloads finish, so
        /// the widgets change together. PutOffs and tmp must both be non-null when this runs.
        /// </summary>
        public IEnumerator UpdateImages(Dictionary<AvatarLayerInfo.Layer, UITexture> widgets, string cacheFolder, Action endProc = null)
        {
            int[] putoffs = PutOffs;

            var load = new Dictionary<UITexture, Texture2D>();
            var removes = new List<UITexture>();

            int removeNum = putoffs.Length;
            for(int i = 0; i < removeNum; ++i) {
                // The putoff values are item ids, but they are used as parts ids here. Each layer
                // the part spans has its own widget.
                int partsId = putoffs[i];
                foreach(AvatarLayerInfo.Layer layer in AvatarLayerInfo.PartsIDtoLayers(partsId)) {
                    UITexture tmp;
                    if(widgets.TryGetValue(layer, out tmp)) {
                        removes.Add(tmp);
                    } else {
                        Debug.LogWarning(string.Format("avatarTryOn : {0}に対応したテクスチャがウィジェットに見つかりません", layer));
                    }
                }
            }

            // The slot index in tmp is the parts id. Every worn item is downloaded again, not
            // only the newly added ones.
            int putonNum = tmp.Length;
            for(int i = 0; i < putonNum; ++i) {
                int itemId = tmp[i];
                if(itemId == 0) continue;

                // Copied into a list so that its Count can pick the file name format below.
                var layers = new List<AvatarLayerInfo.Layer>(AvatarLayerInfo.PartsIDtoLayers(i));
                foreach(AvatarLayerInfo.Layer layer in layers) {
                    UITexture tmp;
                    if(widgets.TryGetValue(layer, out tmp)) {
                        // Multi-layer parts use an image named "{itemId}_A_{layer}.png", for
                        // example "105_A_cloth.png"; a single-layer part uses "{itemId}.png".
                        string imageFileName = layers.Count > 1 ?
                            string.Format("{0}_A_{1}.png", itemId, layer.ToString().ToLower()) : string.Format("{0}.png", itemId);
                        string url = string.Format("{0}image/avatar/{1}", GameConfig.APP_URL, imageFileName);
                        var dd = new Downloader();
                        // Escapes characters such as spaces in the URL; the cache path keeps the
                        // unescaped file name.
                        url = Uri.EscapeUriString(url);
                        var it = dd.StartDownload(url, Path.Combine(cacheFolder, imageFileName));
                        while (it.MoveNext()) yield return it.Current;

                        if(dd.bytes != null) {
                            var tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                            tex.LoadImage(dd.bytes);
                            // Each widget can receive one texture per run, because Dictionary.Add
                            // throws on a second entry for the same widget.
                            load.Add(tmp, tex);
                            // A widget that was both taken off and reloaded stays shown, because
                            // loading takes it out of removes.
                            removes.Remove(tmp);
                        }
                    } else {
                        Debug.LogWarning(string.Format("avatarTryOn : {0}に対応したテクスチャがウィジェットに見つかりません", layer));
                    }
                }
            }

            var it2 = load.GetEnumerator();
            while(it2.MoveNext()) {
                it2.Current.Key.mainTexture = it2.Current.Value;
                it2.Current.Key.enabled = true;
            }

            foreach(var texture in removes) {
                texture.mainTexture = null;
                texture.enabled = false;
            }

            Debug.Log("try on !!!");

            // Runs after every widget has been updated.
            if(endProc != null) endProc();
        }
    }
}
