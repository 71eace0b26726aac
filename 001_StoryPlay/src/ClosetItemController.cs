/*
 * Shows one closet item as a grid cell whose thumbnail is loaded only while the cell is near the
 * screen horizontally and is dropped again once it scrolls away. Start picks the first camera;
 * Update then checks IsOutOfView each frame and either clears the texture or starts OnLoadTexture,
 * whose completion handler OnLoadTextureEnd sets the worn frame and the count badge. Assigning
 * ClosetItem hooks the item's use-count callback to OnChangeUseNum, so later count changes refresh
 * the label. OnSetBtn reports a click to the OnClickEvent subscriber, asking for the opposite of
 * the item's current worn state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClosetItemController : MonoBehaviour {
    public GameObject uiFrame;
    public UITexture itemTexture;
    public UILabel countLabel;
    public GameObject countSprite;
    private Avatar.Closet closetItem;
    
    private ClosetItem item;
    public delegate void OnClickDelegate(ClosetItemController ctrl, ClosetItem closetItem, bool putOn);
    public OnClickDelegate OnClickEvent;
    private Transform transform;
    private Camera curentCamera;

    /// <summary>
    /// True from the moment a load is started until the texture is cleared, so Update never starts
    /// a second download for the same cell.
    /// </summary>
    private bool loadTex;
    private bool LoadTexture
    {
        get
        {
            return loadTex;
        }
        set
        {
            loadTex = value;
        }
    }

    public ClosetItem ClosetItem
    {
        get
        {
            return item;
        }
        set
        {
            item = value;
            // Replaces any earlier callBackUseChange on the item, so only the controller assigned
            // most recently is notified.
            item.callBackUseChange = OnChangeUseNum;
        }
    }

	// Use this for initialization
	public void Start () {
        LoadTexture = false;
        itemTexture.gameObject.SetActive(true);		
        transform = this.gameObject.transform;
        BoxCollider boxCollider = this.GetComponent<BoxCollider>();

        Utility.ASSERT(Camera.allCamerasCount > 0);
        if( Camera.allCamerasCount > 0 )
        {
            // With no camera, curentCamera stays null and IsOutOfView always returns false, so the
            // texture loads regardless of position.
            curentCamera = Camera.allCameras[0];
        }
	}
	
	// Update is called once per frame
	public void Update () 
    {
        // Unloading happens only if a texture is actually present, and loading only if none is
        // present, so a thumbnail set elsewhere is left alone.
        if( IsOutOfView() )
        {
            if( LoadTexture )
            {
                if(itemTexture.mainTexture != null)
                {
                    itemTexture.mainTexture = null;
                    LoadTexture = false;
                }
            }
        }
        else
        {
            if(!LoadTexture)
		    {
                if(itemTexture.mainTexture == null){
                    LoadTexture = true;
			        OnLoadTexture();
                }
            }
        }
	}

    public bool IsOutOfView()
    {
        if( curentCamera != null )
        {
            //　Viewport座標に変換
            Vector3 objectTransform = transform.position;
            Vector3 view = curentCamera.WorldToViewportPoint(objectTransform);
            
            // Viewport x runs from 0 to 1 across the screen, and the 0.2 margin keeps nearby cells
            // loaded: x = 1.1 is still in view, x = 1.2 is out. Only the horizontal axis is
            // tested.
            if( view.x <= -0.2f || view.x >= 1.2f )
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public void SetItem(ClosetItem closetitem)
    {
        ClosetItem = closetitem;
        // Clearing the flag and texture lets the next Update load the thumbnail for the new item.
        itemTexture.mainTexture = null;
        LoadTexture = false;
    }

	// アイテム情報を設定
	public void SetItem (Avatar.Closet item, int num) {
        closetItem = item;
        LoadTexture = false;
	}

    public void OnLoadTexture()
    {
        List<AvatarUtility.LoadItem> list = new List<AvatarUtility.LoadItem>();
        string imageURL = AvatarManager.GetThumbnailImageUrl(item.ItemId);
        list.Add(new AvatarUtility.LoadItem() { imageURL = imageURL, texture = itemTexture });

        UITexture[] array = new UITexture[] { itemTexture };
        // Images are cached under persistentDataPath/avatar/, and OnLoadTextureEnd runs once the
        // coroutine has finished.
        StartCoroutine(AvatarUtility.LoadImage(Application.persistentDataPath + "/avatar/", list, array, new bool[1], null, OnLoadTextureEnd));
    }

    public void OnLoadTextureEnd()
    {
        uiFrame.SetActive(ClosetItem.SetFlag);
        // A total of 0 or 1 shows no number; a total of 3 shows "3", and the badge sprite follows
        // the same threshold.
        countLabel.text = ClosetItem.TotalNum <= 1 ? string.Empty : ClosetItem.TotalNum.ToString();
        countSprite.SetActive(ClosetItem.TotalNum > 1);
    }

    // アイテムのパーツIDを取得. SetItemで指定したものになる
	public int GetPartsId () {
		// Returns 0 when no item has been assigned yet.
		if(item == null)
			return 0;
		return item.PartsId;
	}

    private void SetFrame(bool enable)
    {
        uiFrame.SetActive(enable);
    }

    public void SetAvatar(bool enable)
    {
        SetFrame(enable);
    }

    /// <summary>
    /// 外から呼ぶ用
    /// </summary>
    public void OnSetBtn()
    {
        // putOn is the inverse of SetFlag, so clicking a worn item asks to take it off.
        bool isAttach = !item.SetFlag;

        if (OnClickEvent != null)
        {
            OnClickEvent(this, item, isAttach);
        }
    }

    public void OnChangeUseNum()
    {
        // The frame is refreshed only in the multi-copy branch; for a total of 1 or less only the
        // label is cleared.
        if (item.TotalNum > 1)
        {
            this.countLabel.text = item.TotalNum.ToString();
            this.uiFrame.SetActive(item.SetFlag);
        }
        else
        {
            this.countLabel.text = string.Empty;
        }
    }
}
