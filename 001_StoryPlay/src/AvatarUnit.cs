/*
 * Displays the user's avatar by mapping each non-base-body layer to a child UITexture and letting
 * a SelfAvatarTryOn drive those textures. PreRequest queues the data requests and builds the layer
 * map while the panel is hidden. OnRequestCompleted then seeds the try-on state from the default
 * items and the user's closets, and loads the textures once. Edits made through PutOn, PutOff or
 * ChangeCoordinate become visible only after UpdateTextures, whose completion shows the panel
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AvatarUnit : UnitBehaviour
{
    public bool autoLoad = true;
    /// <summary>
    /// Static, so every instance shares the cache folder set by the first Awake.
    /// </summary>
    public static string CacheFolder { get; private set; }

    UIPanel panel;

    Dictionary<AvatarLayerInfo.Layer, UITexture> textures = new Dictionary<AvatarLayerInfo.Layer, UITexture>();

    AvatarUtility.SelfAvatarTryOn tryOn;

#region UnitBehaviour
    protected override void Awake()
    {
        base.Awake();
        if (CacheFolder == null)
        {
            CacheFolder = UnityEngine.Application.persistentDataPath + "/avatar/";
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void PreRequest(ApiRequest request)
    {
        // Coordinate and item requests are queued only once the user's registration step has
        // reached avatar registration.
        if (UserStatusManager.I.GetUserStatus(SaveData.I.UserID).reg_step >= UserStatus.RegistryStep.REG_STEP_AVATAR_REGISTED)
        {
            AvatarManager.I.RequestCoordinateGet(request, 0);
            AvatarManager.RequestItems(request, SaveData.I.UserID);
        }
        request.AddPreRequest("/avatar/self/item_info_all", (object)null);

        panel = GetComponent<UIPanel>();
        panel.enabled = false;
        var layer = Utility.GetValues<AvatarLayerInfo.Layer>();
        UnityEngine.Transform t1 = transform;
        foreach (AvatarLayerInfo.Layer l in layer)
        {
            if (AvatarLayerInfo.IsBaseBody(l))
            {
                continue;
            }
            // The name parts are walked in reverse as a child path. For example, a layer named x_y
            // looks up child y, then y's child x. If any step is missing, that layer gets no
            // texture entry.
            string[] names = l.ToString().Split('_');
            UnityEngine.Transform t = t1;
            foreach (string n in names.Reverse())
            {
                t = t.FindChild(n);
                if (!t)
                {
                    break;
                }
            }
            if (t)
            {
                textures[l] = t.GetComponent<UITexture>();
            }
        }
    }

    public override void OnRequestCompleted()
    {
        // Try-on state is built only once. ResetTryOn clears it, so the next completed request
        // rebuilds it from current data.
        if (tryOn == null)
        {
            tryOn = new AvatarUtility.SelfAvatarTryOn();
            foreach (int item_id in AvatarLayerInfo.DefaultItems)
            {
                tryOn.SetDefault(AvatarManager.I.GetItemInfo(item_id).PARTS_ID, item_id);
            }
            tryOn.PutOn(0, 0);
            foreach (Avatar.Closet c in UserStatusManager.I.GetUserStatus(SaveData.I.UserID).avatar.closets)
            {
                if (c.SET_FLAG == 1)
                {
                    // PutOn is repeated once per layer of the part, with the same arguments each
                    // time.
                    foreach (AvatarLayerInfo.Layer layer in AvatarLayerInfo.PartsIDtoLayers(c.PARTS_ID))
                    {
                        tryOn.PutOn(c.PARTS_ID, c.ITEM_ID);
                    }
                }
            }
            tryOn.Decide(true);
            if (autoLoad)
            {
                UpdateTextures();
            }
        }
    }

    /// <summary>
    /// Runs after each UpdateTextures and makes the avatar visible again.
    /// </summary>
    void OnAvatarLoaded()
    {
        UnityEngine.Resources.UnloadUnusedAssets();
        panel.enabled = true;
    }
#endregion
    /// <summary>
    /// アバターの編集情報をリセットする
    /// </summary>
    public void ResetTryOn()
    {
        tryOn = null;
    }

    /// <summary>
    /// アバターの表示状態
    /// </summary>
    public bool Visible { get { return panel.enabled; } }

    /// <summary>
    /// 試着を行う
    /// </summary>
    /// <param name="partsId"></param>
    /// <param name="itemId"></param>
    public void PutOn(int partsId, int itemId)
    {
        tryOn.PutOn(partsId, itemId);
    }

    public void PutOff(int itemId)
    {
        tryOn.PutOff(itemId);
    }

    /// <summary>
    /// Requires tryOn, which exists only after OnRequestCompleted has run.
    /// </summary>
    public void UpdateTextures(Action endProc = null)
    {
        StartCoroutine(tryOn.UpdateImages(textures, CacheFolder, new Action(OnAvatarLoaded) + endProc));
    }

    /// <summary>
    /// 全てのアバターデータを外す
    /// </summary>
    public void AllPutOff()
    {
        // Sets item 0 for part ids 0 through 30.
        for (int i = 0; i < 31; i++)
        {
            tryOn.PutOn(i, 0);
        }
    }

    /// <summary>
    /// 確定していない編集を全てリセットする
    /// </summary>
    public void Reset()
    {
        tryOn.PutDecided();
    }

    /// <summary>
    /// コーディネートを適用する
    /// </summary>
    /// <param name="coordinates"></param>
    /// <param name="closets"></param>
    /// <param name="coordinateNumber"></param>
    public void ChangeCoordinate(List<AvatarCoordinate.Coordinate> coordinates, List<Avatar.Closet> closets, int coordinateNumber)
    {
        if (CoordinateUtility.IsCoordinateAvatar(coordinates, coordinateNumber))
        {
            panel.enabled = false;
            foreach (KeyValuePair<AvatarLayerInfo.Layer, UITexture> t in textures)
            {
                if (!t.Value.mainTexture)
                {
                    continue;
                }
                t.Value.mainTexture = null;
                t.Value.enabled = false;
            }
            UnityEngine.Resources.UnloadUnusedAssets();

            tryOn.Format();
            List<AvatarCoordinate.Coordinate> c = CoordinateUtility.GetCoordinateAvatar(coordinates, coordinateNumber);
            foreach (AvatarCoordinate.Coordinate co in c)
            {
                foreach (Avatar.Closet cl in closets)
                {
                    if (co.CLOSET_ID == cl.CLOSET_ID && co.ITEM_ID == cl.ITEM_ID)
                    {
                        PutOn(cl.PARTS_ID, cl.ITEM_ID);
                    }
                }
            }

            UpdateTextures();
        }
    }

    /// <summary>
    /// Decide(false) runs first so that PutOns and PutOffs reflect the current edits.
    /// </summary>
    public void GetEditData(out int[] puton, out int[] putoff)
    {
        tryOn.Decide(false);
        puton = tryOn.PutOns;
        putoff = tryOn.PutOffs;
    }
}
