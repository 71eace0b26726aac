/*
 * Fills one board message row from a MessageData and handles taps on it. setValues must run first:
 * it stores the message that deleteMessage and OnAvatarClick later read, writes a relative age
 * label, and shows either the stamp or the text balloon. It also enables the delete link and the
 * avatar tap depending on the current user. Tapping the avatar opens a yes/no popup. On Yes, a
 * poster found in the friend list has their details copied into FriendMyPageStartManager before
 * the friend page loads; any other poster gets a notice popup.
 */
using UnityEngine;
using System;

public class BoardMessageController : MonoBehaviour {

    public BoardController boardController;

    private BoardDataManager.MessageData sourceMessage;
    private GameObject popupInstance;
    
    public void setValues(BoardDataManager.MessageData msg) {
        // Delete is offered when the current user owns the board or wrote this message.
        bool ownerIsMe = (BoardController.boardOwnerID == SaveData.I.UserID || msg.posterID == SaveData.I.UserID);

        sourceMessage = msg;

        //日付
        TimeSpan ts = DateTime.Now.Subtract(msg.postedDate);
        // Stamp rows and text rows keep their labels under different parents, so the path follows
        // stampID, where 0 means a text message.
        string path = (msg.stampID == 0) ? "Balloon/TimeDate" : "Stamp/TimeDate";
        UILabel label = this.transform.Find(path).gameObject.GetComponent<UILabel>();
        // Only the largest nonzero unit is shown: an age of 1 day 3 hours reads 1日前, and an age of
        // 2 hours 40 minutes reads 2時間前.
        if (ts.Days > 0) {
            label.text = ts.Days.ToString() + "日前";
        } else if (ts.Hours > 0) {
            label.text = ts.Hours.ToString() + "時間前";
        } else if (ts.Minutes > 0) {
            label.text = ts.Minutes.ToString() + "分前";
        } else {
            label.text = ts.Seconds.ToString() + "秒前";
        }
        // The date label's collider is the tap target for deletion, so it is enabled only when the
        // delete suffix is appended.
        if (ownerIsMe) {
            label.text = label.text + "｜削除";
            label.collider.enabled = true;
        } else {
            label.collider.enabled = false;
        }

        // Stamp rows load the image into the Stamp child and hide the balloon; text rows keep the
        // balloon and write the body text.
        if (msg.stampID != 0) {
            GameObject obj = this.transform.Find("Stamp").gameObject;
            obj.gameObject.SetActive(true);
            obj.AddComponent<StampDownloader>().load(msg.stampID, ShopManager.I.GetStampTextureName(msg.stampID));
            this.transform.Find("Balloon").gameObject.SetActive(false);
        } else {
            label = this.transform.Find("Balloon/Message").gameObject.GetComponent<UILabel>();
            label.text = msg.text;
        }

        // The user's own posts get no name label.
        if (msg.posterID != SaveData.I.UserID) {
            path = (msg.stampID != 0) ? "Stamp/Name" : "Balloon/Name";
            label = this.transform.Find(path).gameObject.GetComponent<UILabel>();
            label.text = msg.name + "さん";        
        }
        

        //アイコン変更
		Transform avatarParentTransform = this.transform.Find("Balloon/AvatarIcon");
		// The avatar may sit inside Balloon or directly under the row; the nested location is
		// tried first.
		avatarParentTransform	= (avatarParentTransform == null) ? this.transform.Find("AvatarIcon") : avatarParentTransform;

        AvatarIconController icon = avatarParentTransform.GetComponent<AvatarIconController>();
		
        icon.loadMemCache(msg.posterID);

        // The avatar tap is disabled on the user's own posts, so OnAvatarClick opens only for
        // other posters, and only when a collider exists.
        Collider collider = avatarParentTransform.collider;
        if (collider) {
            collider.enabled = msg.posterID != SaveData.I.UserID;
        }
    }

    //メッセージの削除
    public void deleteMessage() {
        // Relies on sourceMessage set by setValues; passes this row's GameObject along with the
        // message ids.
        boardController.OnDeleteMessage(sourceMessage.msgID, sourceMessage.posterID, sourceMessage.stampID, gameObject);
    }
    
    /// <summary>
    /// マイページに移動
    /// </summary>
    public void OnAvatarClick() {
        CreatePopupParam param = new CreatePopupParam();
		param.body = sourceMessage.name + "さんのマイページに？\n移動しますか？";
        param.callback = OnConfirm;

        // Any earlier popup from this row is destroyed, so popupInstance tracks at most one.
        if (popupInstance != null) {
            Destroy(popupInstance);
        }
        popupInstance = PopupUtility.ShowSmallYesNoPopup(param);
    }
    private void OnConfirm(ScriptPopupButton btn) {
        if (btn == ScriptPopupButton.Yes) {
			// Only posters present in the friend list, matched by snsid, can be opened.
			FriendDataManager.FriendData friendData = FriendDataManager.I.friendList.Find(f => f.snsid == this.sourceMessage.posterID);
			if (friendData != null)
			{
				// Every page field is set before loadFriendMyPageScene is called; FriendEnable is
				// always true on this branch.
				FriendMyPageStartManager.I.GetViewSnsId		= sourceMessage.posterID;										//SnsID設定
				FriendMyPageStartManager.I.FriendEnable		= (friendData != null) ? true : false;							//フレンドかどうか
                FriendMyPageStartManager.I.Name             = sourceMessage.name;
				FriendMyPageStartManager.I.FullName			= string.Format("{0} {1}さん", friendData.lastName, friendData.firstName);
				FriendMyPageStartManager.I.Charam			= friendData.charm;												//魅力
				FriendMyPageStartManager.I.Loveness			= friendData.battle_game_score;									//XP
				FriendMyPageStartManager.I.TotalLoveness	= friendData.total_battle_game_score;							//今までの最高XP
				FriendMyPageStartManager.I.RankName			= friendData.rankName;											//ランクの称号
				FriendMyPageStartManager.I.HouseRankName	= friendData.houseRankName;										//ハウスのランク名
				FriendMyPageStartManager.I.Welcome_comment	= friendData.welcome_comment;									//ひとこと
				FadeController.loadFriendMyPageScene();	
			}
			else
			{
				// The yes/no popup is removed before the notice popup replaces it in
				// popupInstance.
				if (popupInstance != null) {
					Destroy(popupInstance);
				}

				CreatePopupParam param = new CreatePopupParam();
				param.title = "マイページに移動できませんでした";
				param.body = "[000000]選択したユーザーは友達ではない為\n移動が出来ませんでした[-]";

				param.showIcon = true;
				
				param.titleFontSize = 28;
				param.titleColor = ScriptPopupController.TextColor.Negative;
				param.titleFont = EScriptPopupFont.Yugasou;
				    
				param.bodySpaceY = 10;
				param.bodyFontSize = 21;
				param.bodyColor = ScriptPopupController.TextColor.White;
				param.showIcon = true;
				param.bottomAnchor = -224;
				
				param.topAnchorOffset = -195;
				if (popupInstance != null) {
					Destroy(popupInstance);
				}
				popupInstance = PopupUtility.ShowMiddleYesPopup(param);
			}
        }
    }
}
