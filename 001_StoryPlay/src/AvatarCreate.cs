/*
 * Drives the starter avatar editor. starterSet lists the item choices for each row, partsID gives
 * each row's part id, and putIndex holds the chosen position in that row. SetAvatar puts on every
 * row's current choice and starts a texture load. LoadImages downloads thumbnails for all starter
 * items into itemTexture, and SetBtnOn rebuilds the item grid for the selected menu from these
 * tables. Tapping an item puts it on the avatar, moves the selection frame and updates putIndex
 * before reloading textures.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class AvatarCreate : UnitBehaviour
{
    private enum EBtnType
    {
        off,
        on,
    }

    public enum ESelectMenu
    {
        HairMake,   // 髪、メイク
        EyeBrow,    // 眉毛
        Make,       // 顔
        Mouth,      // 口
    }

    /// <summary>
    /// Rows line up by index with partsID and putIndex. Only the first four rows have a menu
    /// button; the remaining rows are put on in SetAvatar with their single choice.
    /// </summary>
    private readonly int[][] starterSet =
    {
        new int[] {  1,  2,  3,  },
        new int[] {  4,  5,  },
        new int[] {  6,  7,  },
        new int[] {  8,  9,  },
        new int[] { 10,  },
        new int[] { 11,  },
        new int[] { 12,  },
    };

    // どの♯番号のアイテムをつけているのか保持する
    private readonly int[] partsID = { 10, 23, 25, 24, 8, 9, 16 };
    /// <summary>
    /// Position, within each starterSet row, of the item currently worn. The initial 1 in row 0
    /// means item 2 is worn there at start.
    /// </summary>
    private int[] putIndex = { 1, 0, 0, 0, 0, 0, 0 };
    /// <summary>
    /// Thumbnails keyed by item id. An id is absent until its download succeeds.
    /// </summary>
    private Dictionary<int, Texture2D> itemTexture = new Dictionary<int, Texture2D>();

    [SerializeField]
    private UIButtonSelector[] btn;

    [SerializeField]
    private UIGrid selectPanel;                 // アイテムを入れる親Object

    private ESelectMenu eCurrent = ESelectMenu.HairMake;

    private AvatarUnit avatar;

    #region Override

    protected override void Start()
    {
        // SetBtnOn indexes btn by the enum value, so there must be exactly one button per
        // ESelectMenu value.
        Utility.ASSERT_MESS(btn.Length == Utility.GetValues<ESelectMenu>().Count(), "InValid Param");
        foreach (UIButtonSelector b in btn)
        {
            b.SetAllDeActive();
            b.SetActive(EBtnType.off.ToString());
        }
        eCurrent = ESelectMenu.HairMake;
        SetBtnOn(eCurrent);
        base.Start();
    }

    #endregion

    public override void PreRequest(ApiRequest request)
    {
        base.PreRequest(request);
        request.AddPreRequest("/avatar/self/item_info_all", null);
    }

    public void StartLoadThumbnailImages(System.Action<bool> endProc)
    {
        StartCoroutine(LoadImages(endProc));
    }

    /// <summary>
    /// If avatar is null the method returns early, and endProc is never called.
    /// </summary>
    public void SetAvatar(AvatarUnit avatar, System.Action endProc)
    {
        this.avatar = avatar;

        for (int i = 0; i < putIndex.Length; i++)
        {
            if (!avatar) return;

            avatar.PutOn(partsID[i], starterSet[i][putIndex[i]]);
        }

        StartLoadAvatar(endProc);
    }

    /// <summary>
    /// Guards against overlapping loads. A call made while a load is running is ignored, and so is
    /// its endProc.
    /// </summary>
    bool avatarLoading = false;
    private void StartLoadAvatar(System.Action endProc = null)
    {
        if (avatar && !avatarLoading)
        {
            UIUtility.ShowBlocker(5000);
            avatarLoading = true;
            // The combined delegate runs OnAvatarLoaded first, then endProc. A null endProc leaves
            // only OnAvatarLoaded.
            avatar.UpdateTextures(new System.Action(OnAvatarLoaded) + endProc);
        }
    }

    void OnAvatarLoaded()
    {
        avatarLoading = false;
        UIUtility.HideBlocker();
    }

    /// <summary>
    /// Returns the put-on list from the avatar's edit data and discards the put-off list.
    /// </summary>
    public int[] GetItems()
    {
        int[] p,p2;
        avatar.GetEditData(out p, out p2);
        return p;
    }

    /// <summary>
    /// Each pass skips ids that are already loaded, so retries fetch only the failed ones. The test
    /// count++ &lt; 5 allows at most six passes, because the check fails once count is 5. endProc
    /// receives true only if the last pass had no failure.
    /// </summary>
    IEnumerator LoadImages(System.Action<bool> endProc)
    {
        int count = 0;
        bool failed;
        do
        {
            failed = false;
            foreach (int[] items in starterSet)
            {
                foreach (int id in items)
                {
                    if (itemTexture.ContainsKey(id))
                    {
                        continue;
                    }
                    Downloader down = new Downloader();
                    IEnumerator download = down.StartDownload(AvatarManager.GetThumbnailImageUrl(id), null, 180f, 1);
                    while (download.MoveNext()) yield return download.Current;
                    if (down.Status == Downloader.Result.OK)
                    {
                        var tex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                        tex.LoadImage(down.bytes);
                        itemTexture[id] = tex;
                    }
                    else
                    {
                        failed = true;
                    }
                }
            }
            if (!failed)
            {
                break;
            }
        }
        while (count++ < 5);
        // Rebuilds the current grid so the newly loaded thumbnails appear.
        SetBtnOn(eCurrent);          
        endProc(!failed);
        yield break;
    }

    #region Button
    public void OnSelectHairMake()
    {
        SetBtnOn(ESelectMenu.HairMake);
    }

    public void OnSelectEyeBrow()
    {
        SetBtnOn(ESelectMenu.EyeBrow);
    }

    public void OnSelectMake()
    {
        SetBtnOn(ESelectMenu.Make);
    }

    public void OnSelectMouth()
    {
        SetBtnOn(ESelectMenu.Mouth);
    }
    #endregion

    /// <summary>
    /// Indices not covered by btn are ignored. Old children are destroyed with DestroyImmediate so
    /// that Reposition, called in the same frame, lays out only the new panels. Destroy would leave
    /// the old ones in place until the frame ends.
    /// </summary>
    public void SetBtnOn(ESelectMenu eBtnId)
    {
        int nID = (int)eBtnId;
        if (nID < btn.Length)
        {
            SetBtnOff(eCurrent);
            eCurrent = eBtnId;
            btn[nID].SetDeActive(EBtnType.off.ToString());
            btn[nID].SetActive(EBtnType.on.ToString());

            AvatarItemPanel scpt;
            GameObject o = Resources.Load("AvatarCreatePanel") as GameObject;
            Transform parent = selectPanel.transform;

            selectPanel.GetChildList().ForEach((t) =>
            {
                Object.DestroyImmediate(t.gameObject);
            });

            int index = 0;
            foreach (int itemID in starterSet[nID])
            {
                GameObject obj = GameUtility.GameInstantiate(o, "Item" + itemID, parent, Vector3.zero, Vector3.one);
                scpt = obj.GetComponent<AvatarItemPanel>();
                if (scpt)
                {
                    Texture2D tex = null;
                    // If a thumbnail is still missing, tex stays null and the panel shows no
                    // image.
                    itemTexture.TryGetValue(itemID, out tex);
                    scpt.Texture = tex;
                    var itemInfo = AvatarManager.I.GetItemInfo(itemID);
                    scpt.Name = itemInfo != null ? itemInfo.NAME : string.Empty;
                    scpt.PartsId = partsID[nID];
                    scpt.ItemId = itemID;
                    scpt.Selected = (putIndex[nID] == index);
                    scpt.OnTap += OnItemSelected;
                }
                index++;
            }
            selectPanel.Reposition();
        }
    }

    /// <summary>
    /// Tapping the already selected panel does nothing. The previous panel is found by its child
    /// position, which relies on the grid children being in starterSet order, as SetBtnOn created
    /// them.
    /// </summary>
    void OnItemSelected(AvatarItemPanel item)
    {
        if (item.Selected)
        {
            return;
        }

        int nID = (int)eCurrent;

        AvatarItemPanel before = selectPanel.GetChild(putIndex[nID]).GetComponent<AvatarItemPanel>();

        before.Selected = false;
        item.Selected = true;

        avatar.PutOn(item.PartsId, item.ItemId);
        // Example: in row 2, which holds {6, 7}, tapping item 7 sets putIndex[2] to 1.
        for (int i = 0, e = starterSet[nID].Length; i < e; i++)
        {
            if (starterSet[nID][i] == item.ItemId)
            {
                putIndex[nID] = i;
                break;
            }
        }
        StartLoadAvatar();
    }

    private void SetBtnOff(ESelectMenu eBtnId)
    {
        int nID = (int)eBtnId;
        if (nID < btn.Length)
        {
            btn[nID].SetDeActive(EBtnType.on.ToString());
            btn[nID].SetActive(EBtnType.off.ToString());
        }
    }
}
