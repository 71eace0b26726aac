/*
 * Popup showing the player's room rank. Open shows it through the Popup3DAnimator, fills labels
 * and gauge in refresh from the current user and the rank tables, and loads the user's window
 * image into the thumbnail. OnWebView opens the house floor map web view and replaces any one
 * already open.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomStatusPopupController : MonoBehaviour {
	public string levelMessage;
	public int nowLevelCharm;
	public int toNextLevelCharm;
	public UITexture thumbNail;

	private WebViewController webViewCtrl;

	private Popup3DAnimator popupAnimator;
	/// <summary>
	/// Looks up the animator on first use and caches it.
	/// </summary>
	private Popup3DAnimator PopupAnimator { get { return this.popupAnimator ?? (this.popupAnimator = GetComponent<Popup3DAnimator>()); } }
	
	public void Awake() {
		// Cleared on Awake so the first OnLoadTexture call performs the load.
		thumbNail.mainTexture = null;
	}

	void OnValidate()
	{
	}

	public void refresh()
    {
		User user = UserManager.I.Me;
        // The rank is chosen from MaxRoomCharm, while the displayed and gauge values use the
        // current RoomCharm.
        RankData nowRank = RankManager.I.GetRank(user.MaxRoomCharm);
        RankData nextRank = RankManager.I.GetNextRank(user.MaxRoomCharm);
        
        this.levelMessage = nowRank.RankName;
        this.nowLevelCharm = user.RoomCharm;
		// Without a next rank the remainder is shown as 0.
		this.toNextLevelCharm = (nextRank != null) ? (nextRank.Charm-user.RoomCharm) : 0;
		
        UILabel label;
        UISprite gaugeSprite;
        
        float sum = (float)this.toNextLevelCharm + this.nowLevelCharm;
        
        // 称号
        label = transform.Find("Level/Label").gameObject.GetComponent<UILabel>();
		label.text = this.levelMessage;
		
		// 今の親密度
		label = transform.Find("RoomCharm/Label").gameObject.GetComponent<UILabel>();
		label.text = this.nowLevelCharm.ToString();
		
		// 次の称号までの親密度
		label = transform.Find("NextLevel").gameObject.GetComponent<UILabel>();
		label.text = "次の称号まであと"+this.toNextLevelCharm.ToString();
		
		// 部屋主の名前
		label = transform.Find("RoomMaster").gameObject.GetComponent<UILabel>();
		label.text = user.LastName+user.FirstName;
		
		// 今の親密度を元にしたゲージ
		gaugeSprite = transform.Find("RoomCharm/GaugeFront").gameObject.GetComponent<UISprite>();
		
		// The gauge fill equals RoomCharm divided by the next rank's charm. For example, 300 charm
		// with a next rank at 500 gives a remainder of 200, a sum of 500 and a fill of 0.6. At the
		// top rank the remainder is 0, so the fill is 1.
		gaugeSprite.fillAmount = (float)this.nowLevelCharm/sum;
	}
	
	public void Open() {
		PopupAnimator.showPopup(false, 0);
		refresh();
		OnLoadTexture();
	}


	public void Close() {
		PopupAnimator.hidePopup();
	}

	public void OnWebView() {
		// WebViewが既にあったら消す
		if(this.webViewCtrl != null){
			this.webViewCtrl.hide();
			DestroyImmediate(this.webViewCtrl);
		}
		
		this.webViewCtrl = PopupUtility.CreateWebViewPopup(WebViewConfig.WEBVIEW_HOUSE_FLOOR_MAP,true,"webview",null,true,false);
	}
	
	public void OnLoadTexture()
	{
		if(this.thumbNail.mainTexture != null)
		{
			// A thumbnail that is already loaded is kept, so reopening the popup does not reload
			// it.
			return;
		}
		
		List<AvatarUtility.LoadItem>	list =	new List<AvatarUtility.LoadItem>();
		string url = AvatarManager.GetSelfImageUrl(SaveData.I.UserID,AvatarManager.SelfImageType.window);
		
		list.Add(new AvatarUtility.LoadItem{imageURL = url,texture = this.thumbNail});
		UITexture[] texs = new UITexture[] { this.thumbNail };
		
		StartCoroutine(AvatarUtility.LoadImage(list,texs,null,false));
	}
}
