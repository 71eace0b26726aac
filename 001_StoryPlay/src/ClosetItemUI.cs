/*
 * One closet thumbnail cell: it shows a texture, a selection frame and a remaining-count label,
 * and passes taps to listeners along with its attached item info. Assigning AvatarInfo hooks
 * OnChangeUseNum into that info's callBackUseChange, so later use-count changes refresh the frame
 * and label without the owner touching the cell.
 */
using UnityEngine;

public class ClosetItemUI : MonoBehaviour
{
	// 状態フラグ
	public enum EItemStatus
	{
		None = 0,
		Press,              // 押されている状態
		Scroll,             // タッチ移動で移動中
		ShowItem,           // 装飾されてる状態
        ShowPopup,          // ポップアップが表示されてる状態
	}

	[SerializeField] private GameObject   frame;        // 枠
	[SerializeField] private UITexture    itemTexture;  // 表示テクスチャ
    [SerializeField] private UILabel      uiLabel;
    [SerializeField] private int          moveY;
    [SerializeField] private GameObject   uiNumIcon;

    private HouseAvatar.Closet closetItem;

    public delegate void OnClickAvatarInfoBtnDelegate(HouseAvataClosetItem closetItemUI);

    public event OnClickAvatarInfoBtnDelegate OnClickInfoEvent;

    private ClosetItemUI.EItemStatus eStatus;

    private UnityEngine.Vector2 move = UnityEngine.Vector2.zero;

    private HouseAvataClosetItem avatarInfo;

	public HouseAvataClosetItem AvatarInfo
	{
		get 
		{ 
			return avatarInfo;
		}
		set
		{
			avatarInfo = value;
            // The callback is registered on whichever info was assigned last; assigning null
            // throws here.
            avatarInfo.callBackUseChange = OnChangeUseNum;
		}
	}

	/// <summary>選択フラグ</summary>
	public bool Selected {
		// The frame object's active state is the selection itself; no separate flag is kept.
		get { return this.frame.activeSelf; }
		set { this.frame.SetActive(value); }
	}
	/// <summary>表示テクスチャ</summary>
	public UITexture Item {
		get { return this.itemTexture; }
		set { this.itemTexture = value; }
	}
	/// <summary>表示テクスチャ</summary>
	public Texture ItemTexture {
		get { return this.itemTexture.mainTexture; }
		set { this.itemTexture.mainTexture = value; }
	}

    public string NumText {
        set { uiLabel.text = value; }
    }

    public bool UiNumIcon{
        set{ uiNumIcon.SetActive(value); }
    }

    public HouseAvatar.Closet ClosetItem{
        get{ return closetItem; }
        set{ closetItem = value; }
    }

    public void OnClick () {
        // With no listeners subscribed the tap is ignored.
        if (OnClickInfoEvent != null)
        {
            OnClickInfoEvent (AvatarInfo);
        }
    }

    public void OnChangeUseNum(){
        Selected = AvatarInfo.SetFlag;

        // Example: TotalNum 3 and UseNum 1 shows "2"; a TotalNum of 1 or less clears the label
        // text.
        if(AvatarInfo.TotalNum > 1){
            NumText = (AvatarInfo.TotalNum - AvatarInfo.UseNum).ToString();
            uiNumIcon.SetActive(true);
        }
        else
        {
            NumText = "";
        }
    }
}
