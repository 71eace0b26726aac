/*
 * Static helpers shared by the story UI. One input blocker is kept in a static field: ShowBlocker
 * creates it on first use, and Hide, Is and Remove act on that same object. Image loading is built
 * from nested coroutines that the callers step through by hand. LoadImage tries two local paths
 * and then a download, and reports success by yielding a texture as its last value. LoadImageCb
 * and LoadItemImage watch for that non-null value. Item types map to fixed icon sprite names, and
 * the NGUI panel depths under a root can be numbered by nesting level.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

public static class UIUtility
{
    /// <summary>
    /// The single shared blocker. It is null until the first ShowBlocker and again after
    /// RemoveBlocker.
    /// </summary>
    private static GameObject blocker;

    public static GameObject CreateBlocker()
    {
        GameObject bkground = GameObject.Find("UI Root");
        // The local variable shadows the static field, so only ShowBlocker stores the result.
        GameObject blocker = new GameObject("UiUtilltyBlocker");
        blocker.transform.parent = bkground.transform;
        blocker.transform.localScale = Vector3.one;
        blocker.gameObject.layer = bkground.gameObject.layer;

        UIPanel panel = blocker.AddComponent<UIPanel>();
        // Depth 5000 puts the panel above panels with lower depths. ShowBlocker overwrites the
        // depth on every call.
        panel.depth = 5000;

        GameObject collider = new GameObject("UiUtilityCollider");
        collider.transform.parent = blocker.transform;
        collider.transform.localScale = Vector3.one;

        BoxCollider box = collider.AddComponent<BoxCollider>();
        box.size = new Vector3(512, 1024, 0);

        UIWidget widget = collider.AddComponent<UIWidget>();
        widget.width = 512;
        widget.height = 1024;
        // A 512 by 1024 widget with a matching collider catches presses. Because the collider
        // resizes with the widget, it tracks later size changes.
        widget.autoResizeBoxCollider = true;

        return blocker;
    }

    public static void ShowBlocker(int depth = 5000)
    {
        if (blocker == null)
        {
            // The blocker is created on first use. After RemoveBlocker, the next call builds a new
            // one.
            blocker = CreateBlocker();
        }
        blocker.GetComponent<UIPanel>().depth = depth;

        blocker.SetActive(true);
    }
    public static void HideBlocker()
    {
        if (blocker == null)
        {
            return;
        }
        blocker.SetActive(false);
    }

    // ブロッカーを破棄する(次のShowBlockerで作り直す).
    public static void RemoveBlocker()
    {
        if (blocker != null)
        {
            GameObject.Destroy(blocker);
            blocker = null;
        }
    }

    // parent以下のnameの子(パス可)のTを返す. parentや子が無ければnull.
    public static T findChild<T>(GameObject parent, string name) where T : Component
    {
        if (parent == null)
        {
            return null;
        }
        Transform child = parent.transform.Find(name);
        return child != null ? child.GetComponent<T>() : null;
    }

    public static bool IsBlocker()
    {
        if (blocker == null)
        {
            return false;
        }

        // Reports the blocker's own active flag, not whether its parents are active.
        return blocker.activeSelf;
    }

    public static void LockStoryGoToMyPageButton()
    {
        // false locks the MyPage button's tutorial state and true unlocks it, both under the same
        // key.
        TutorialLock.SetState("StoryMenuMyPageButton", false);
    }
    public static void UnLockStoryGoToMyPageButton()
    {
        TutorialLock.SetState("StoryMenuMyPageButton", true);
    }

    /// <summary>
    /// Numbers panel depths by nesting level, with layer as the step size: 100 for top-level
    /// panels, 10 below them and 1 below those. Two root children panels get 100 and 200, and a
    /// panel inside the first gets 110. Non-panel children pass the running depth through and back,
    /// so panels under them continue the same count. A panel's own subtree result is dropped.
    /// </summary>
    private static int OrderSettingRecursive(Transform t, int depth, int layer)
    {
        foreach (Transform child in t)
        {
            if (child == null)
            {
                continue;
            }
            UIPanel panel = child.GetComponent<UIPanel>();
            if (panel)
            {
                if (layer == 0)
                {
                    // layer reaches 0 at the fourth nested panel level, which is refused.
                    throw new Exception("UIPanel layers must be less than 4");
                }
                // The check runs before adding, so each level holds at most 9 panels. At 900 with
                // layer 100, 900/100 = 9, and adding a tenth would carry into the next digit.
                if (((depth / layer) % 10) == 9)
                {
                    throw new Exception("UIPanel must be less than 10 or equal,in same layer.");
                }
                depth += layer;
                panel.depth = depth;
                OrderSettingRecursive(child, depth, layer/10);
            }
            else
            {
                depth = OrderSettingRecursive(child, depth, layer);
            }
        }
        return depth;
    }

    public static void OrderSetting(UIPanel rootPanel)
    {
        rootPanel.depth = 0;
        OrderSettingRecursive(rootPanel.transform, 0, 100);
    }

    public static int GetMaxPanelDepth()
    {
        // Starts at int.MinValue, which is also the result when no panel is in UIPanel.list.
        int maxDepth = int.MinValue;
        foreach (UIPanel panel in UIPanel.list)
        {
            if (maxDepth < panel.depth)
            {
                maxDepth = panel.depth;
            }
        }

        return maxDepth;
    }

    /// <summary>
    /// The flag is passed as includeInactive, so false returns only active descendants. The target
    /// itself is always left out.
    /// </summary>
    public static GameObject[] GetAllChildrenGameObject(GameObject targetGameObject, bool active = false) {
        return targetGameObject
            .GetComponentsInChildren<Transform>(active)
            .Where(t => t != targetGameObject.transform)
            .Select(t => t.gameObject)
            .ToArray();
    }

    public static ItemIconLoader GetItemIconLoader() 
    {
        ItemIconLoader iconLoader = GameObject.FindObjectOfType<ItemIconLoader>();
        if (iconLoader == null)
        {
            // When no loader exists in the scene, one is created from the ItemIconLoader resource.
            GameObject prefab = GameObject.Instantiate(Resources.Load("ItemIconLoader", typeof(GameObject))) as GameObject;
            iconLoader = prefab.GetComponent<ItemIconLoader>();
        }
        return iconLoader ;
    }

    /// <summary>
    /// Steps LoadImage itself and hands the first non-null value to cb with key, then stops. If
    /// loading fails, cb is never called. Each inner step waits one frame.
    /// </summary>
    public static IEnumerator LoadImageCb(string fileName, Action<Texture2D, int> cb, int key = 0)
    {
        IEnumerator ie = LoadImage(fileName);
        while (ie.MoveNext()) {
            if (ie.Current != null) {
                cb(ie.Current as Texture2D, key);
                yield break;
            }
            yield return null;
        }
    }

    public static IEnumerator LoadImage(string filePath)
    {
        // The texture starts at 0x0; ReadTexture or LoadImage fills it with the image's real size.
        Texture2D tex2D = new Texture2D(0, 0, TextureFormat.ARGB32, false);
        bool success = false;

        string notDomainFilePath;
        var url = GameUtility.CreateFilePath(filePath, out notDomainFilePath);

        string localPath = Application.persistentDataPath + "/" + notDomainFilePath;
        string cachePath = Application.temporaryCachePath + "/" + notDomainFilePath;


        // The persistent path is tried first and the temporary cache second. If a file exists but
        // reading does not end with READ_SUCCESS_ID, the code falls back to downloading.
        if (File.Exists(localPath)) {
            IEnumerator load = LocalFile2.ReadTexture(localPath, tex2D);
            while (load.MoveNext()) {
                yield return null;
            }
            success = (load.Current == LocalFile2.READ_SUCCESS_ID);
        }
        else if (File.Exists(cachePath)) {
            IEnumerator load = LocalFile2.ReadTexture(cachePath, tex2D);
            while (load.MoveNext()) {
                yield return null;
            }
            success = (load.Current == LocalFile2.READ_SUCCESS_ID);
        }

        if (!success) {
            Downloader dd = new Downloader();
            // The download is saved to the cache path, so a later call can find it on the second
            // local check.
            IEnumerator it = dd.StartDownload(url, cachePath, 30f);
            while (it.MoveNext()) {
                yield return null;
            }
            if (dd.bytes != null) {

                // success depends only on decoding the downloaded bytes. With no bytes, it stays
                // false.
                success = tex2D.LoadImage(dd.bytes);
            }
        }

        if (success) {
            // The texture is yielded only on success, as the last value. On failure the last
            // yielded value is null, which callers treat as failure.
            yield return tex2D;
        }
    }


    /// <summary>
    /// For the first arrayNum entries, each slot is filled by the first matching rule. A named
    /// image file is loaded and shown as a texture. Otherwise a fixed type icon is shown as a
    /// sprite. Avatars and interiors are queued for batch loading. Characters get a face icon. A
    /// failed file load leaves that slot unchanged.
    /// </summary>
    public static IEnumerator LoadItemImage(int arrayNum, GachaManager.ItemData[] itemData, UITexture[] aTexture, UISprite[] aSprite, ItemIconLoader iconData, Action endCb = null)
    {
        List<AvatarUtility.LoadItem> avatarRequests = null;
        List<AvatarUtility.LoadItem> roomAvatarRequests = null;
        List<UITexture> avatarTex = null;
        List<UITexture> roomAvatarTex = null;
        bool isAvatar = false;
        
        int id = 0;
        Item.EItem itemType = Item.EItem.NotType;
        for (int i = 0; i < arrayNum; ++i)
        {
            itemData[i].GetData(out itemType, out id);
            bool success = false;

            //まずは画像のチェック
            if (!string.IsNullOrEmpty(itemData[i].image_file_name) && itemData[i].image_file_name != "UNKNOWN")
            {
                IEnumerator ie = LoadImage(itemData[i].image_file_name);
                while (ie.MoveNext()) {
                    // Nulls are only frame waits; the first non-null value is the loaded texture.
                    success = !(ie.Current == null);
                    if (success) {
                        aTexture[i].mainTexture = (ie.Current as Texture2D);
                        aSprite[i].enabled = false;
                        aTexture[i].enabled = true;
                        break;
                    }
                    yield return null;
                }
            }
            else if (SetItemIcon(itemType, aSprite[i])) //固定アイコン
            {
                aSprite[i].atlas = iconData.GetItemUIAtlas();
                aSprite[i].enabled = true;
                aTexture[i].enabled = false;
            }
            else if (itemType == Item.EItem.Avatar || itemType == Item.EItem.Interior) //アバタ
            {
                UITexture tmpTex = aTexture[i];
                aSprite[i].enabled = false;
                aTexture[i].enabled = true;
                // The slot switches to texture display even when no UITexture is present, but only
                // a present one is queued.
                if (tmpTex) {
                    string url;
                    if (itemType == Item.EItem.Interior) {
                        url = HouseAvatarManager.GetLayerImageUrl(id, HouseAvatarManager.ImageType.Thumb);
                        if(roomAvatarRequests == null) {
                            roomAvatarRequests = new List<AvatarUtility.LoadItem>();
                        }
                        if(roomAvatarTex == null) {
                            roomAvatarTex = new List<UITexture>();
                        }
                        roomAvatarRequests.Add(new AvatarUtility.LoadItem { imageURL = url, texture = tmpTex });
                        roomAvatarTex.Add(tmpTex);
                    } else {
                        url = AvatarManager.GetThumbnailImageUrl(id);
                        if(avatarRequests == null) {
                            avatarRequests = new List<AvatarUtility.LoadItem>();
                        }
                        if(avatarTex == null){
                            avatarTex = new List<UITexture>();
                        }
                        avatarRequests.Add(new AvatarUtility.LoadItem { imageURL = url, texture = tmpTex });
                        avatarTex.Add(tmpTex);
                    }
                    isAvatar = true;
                }
            }
            else if (itemData[i].m_chara_id != 0) //キャラクタ
            {
                aTexture[i].mainTexture = iconData.GetCharacterFaceIcon(itemData[i].m_chara_id);
                aSprite[i].enabled = false;
                aTexture[i].enabled = true;
                aTexture[i].MakePixelPerfect();
            }
        }

        //アバタは纏めて取る
        if (isAvatar) {
            if (avatarRequests != null) {
                // Avatars and interiors load in separate batches under different local folders.
                // The inner values are yielded through unchanged.
                IEnumerator ie = AvatarUtility.LoadImage(Application.persistentDataPath + "/avatar/", avatarRequests, avatarTex.ToArray(), null, false);
                while (ie.MoveNext()) {
                    yield return ie.Current;
                }
            }

            if (roomAvatarRequests != null) {
                IEnumerator ie = AvatarUtility.LoadImage(Application.persistentDataPath + "/house/", roomAvatarRequests, roomAvatarTex.ToArray(), null, false);
                while (ie.MoveNext()) {
                    yield return ie.Current;
                }
            }
        }

        // endCb runs once, after every file load and both avatar batches have finished.
        if (endCb != null) {
            endCb();
        }
    }

    public static bool SetItemIcon(Item.EItem i_itemType, UISprite o_sprite)
    {
        string atlasName = string.Empty;
        string spriteName = string.Empty;

        bool retStatus = GetItemIconAtlasName(i_itemType, out atlasName, out spriteName);

        // The sprite name is assigned whether or not a fixed icon exists, so a type with no fixed
        // icon clears the name. The return value tells the two cases apart.
        if (o_sprite != null)
        {
            //現状アトラスは動的に変更しないのでspriteNameのみ変更する
            o_sprite.spriteName = spriteName;
        }

        return retStatus;
    }

    private static bool GetItemIconAtlasName(Item.EItem i_itemType, out string o_atrasFilePass, out string o_spriteName)
    {
        o_spriteName = string.Empty;
        // Every type gets the same atlas path; only the sprite name depends on the type.
        o_atrasFilePass = "image/Common/Atlas_Icon";

        switch( i_itemType )
        {
            case Item.EItem.Dia:
                o_spriteName = "AkumaIconDia";
                break;

            case Item.EItem.LovePath:
                o_spriteName = "AkumaIconLovepass";
                break;

            case Item.EItem.BattlePoint:
                o_spriteName = "AkumaIconBattle";
                break;

            case Item.EItem.ChatPoint:
                o_spriteName = "AkumaIconChat";
                break;

            case Item.EItem.GachaPoint:
                o_spriteName = "AkumaIconGacha";
                break;

            case Item.EItem.Coin:
                o_spriteName = "AkumaIconCoin";
                break;

			case Item.EItem.ClosetExt:
				o_spriteName = "AkumaIconCloset";
				break;

			case Item.EItem.InteriorExt:
				o_spriteName = "AkumaIconInterior";
				break;
        }

        // The 8 listed types return true. Any other type leaves the name empty and returns false.
        return o_spriteName.Length > 0;
    }

    public static IEnumerator LoadCharacterFaseIconImage(int characterId, Action<Texture2D, int> endCb)
    {
        // D3 pads the id to three digits, so id 7 gives character007_ui_faceIcon.png. The id is
        // also passed as the callback key.
        string filePath = string.Format("assets/img/common/characterIcon/character{0:D3}_ui_faceIcon.png", characterId);
        IEnumerator ie = LoadImageCb(filePath, endCb, characterId);
        while (ie.MoveNext()) {
            yield return null;
        }
    }
}
