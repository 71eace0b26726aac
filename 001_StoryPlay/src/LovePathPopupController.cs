/*
 * Runs the dialog that charges owned love passes into the current love pass count.
 * ShowChargeLovePath resets the counter and pre-fills it up to the limit; OnAdd and OnSub adjust
 * it; OnYes queues a charge_ticket request with that count and sends it. When the request
 * completes, OnRequestCompleted refreshes the owned count and, if this dialog sent the request,
 * fires lovePathCallBack and closes. Two more popups offer a trip to the shop when passes run
 * short and confirm how many were added.
 */
using System.Collections.Generic;
using UnityEngine;

public class LovePathPopupController : UnitBehaviour 
{
    /// <summary>
    /// Cap on current plus added passes; OnAdd stops at it.
    /// </summary>
    private const int MAX_LOVE_PATH_NUM = 5;

    // 追加ラブパス
    private int addCount;

    // 最後に追加した数　( 追加するBUTTONのアクティブ判断用 )
    private int addLovePath;

    public UILabel label;
    public UILabel nowlabel;
    
    private ApiRequest apiRequest;

    /// <summary>
    /// Set only by OnYes and cleared on completion, so only this dialog's own request triggers the
    /// callback and the close; it also blocks a second send.
    /// </summary>
    private bool sendFlag;

    public System.Action lovePathCallBack;

	public ScriptPopupButtonHandler ChargeTicketEndCallBack;
    private GameObject ticketEndInstance;

    private UIStartEndAnimation lovePathPopupAnime;
	
    protected override void Awake()
    {
        // Cached before base.Awake for use by ShowChargeLovePath.
        lovePathPopupAnime	= base.gameObject.GetComponent<UIStartEndAnimation>();    
        base.Awake();
    }

    public override void PreRequest(ApiRequest request)
    {
        apiRequest = request;
        sendFlag = false;
    }

    public override void OnRequestCompleted()
    {
        UserStatus us = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);

        // Without nowlabel nothing below runs, the callback included.
        if(nowlabel != null)
        {
            nowlabel.text = us.storyStatus.ChargeTicketCount.ToString();

            if(sendFlag == true)
            {
                // ふぁんくしょん
                sendFlag = false;

                if(lovePathCallBack != null)
                {
                    lovePathCallBack();
                }
                CloseLovePathDialog();
            }
        }
    }

    //////////////////////////////////////////////////
    // ダイアログ初期化
	private void Init()
    {
		UserStatus me = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);

		int nowTicket = me.storyStatus.TicketCount;		                        // 現在ラブパス数
		int chargeTicket = me.storyStatus.ChargeTicketCount;                    // 所持ラブパス数


        // 追加するラブパスをリセット
        addLovePath = 0;
        addCount = 0;
        this.SetText(addCount);
        if (nowlabel != null)
        {
            nowlabel.text = chargeTicket.ToString();
        }

        // 上限まで足す
        for (int i = 0; i < MAX_LOVE_PATH_NUM; i++)
        {
            // Five OnAdd calls fill the counter to the most allowed, e.g. current 2 with 10 owned
            // gives 3, and 1 owned gives 1.
            OnAdd();
        }
    }

    public void OnAdd()
    {
        UserStatus me = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);

        int nowTicket = me.storyStatus.TicketCount;		                        // 現在のラブパス数
        int chargeTicket = me.storyStatus.ChargeTicketCount;                    // 所持ラブパス数

        // Two bounds: current plus added stays under 5, and added stays under owned. With
        // nowTicket 4, only addCount 0 passes, so at most 1 can be added.
        if (addCount + nowTicket < MAX_LOVE_PATH_NUM && addCount < chargeTicket)
        {
            addCount++;
            this.SetText(addCount);
        }
    }

    public void OnSub()
    {
        if (addCount > 0)
        {
            addCount--;
            this.SetText(addCount);
        }
    }

    ////////////////
    // 所持分を消費するテキストを表示
    private void SetText(int count)
    {
        if (label != null)
        {
            label.text = count.ToString();
        }
    }

    public void OnYes()
    {
        // With nothing selected, no request is sent.
        if(addCount < 1)
        {
            return;
        }

        if (sendFlag == false)
        {
            base.enabled = false;
            sendFlag = true;

            apiRequest.AddPreRequest(
                "/item/self/charge_ticket",
                new Dictionary<object, object>() { { "count", addCount } });

            // Kept for the message in ShowChargeTicketEndPopup, since addCount is reset on the
            // next line.
            addLovePath = addCount;
            addCount = 0;

            // Relies on PreRequest having stored apiRequest first.
            StartCoroutine(apiRequest.SendRequests());
        }
    }


    public void CloseLovePathDialog()
    {
        UIStartEndAnimation lovePathPopupAnime	= base.gameObject.GetComponent<UIStartEndAnimation>();    
        lovePathPopupAnime.EndAnime();
    }

    //////////////////////////////////////////////////
    // ダイアログ表示
    public void ShowChargeLovePath()
    {
        // ダイアログ初期化
        Init();

        lovePathPopupAnime.StartAnime();
    }

    public void ShowBuyChargeLovePath()
    {
        // タイトル
        string str = "[0044b4]ラブパスが不足しています[-]";
        // 内容
        string str2 = "[000000]今すぐショップでラブパスを\n購入しますか？[-]";

        GameObject popup = PopupUtility.CreateMailPopup();
        // Yes opens the item tab of the shop through the Footer if one is found; either button
        // hides the popup.
        PopupUtility.ShowMailPopup(popup, str, str2, (btn) =>
        {
            if (btn == ScriptPopupButton.Yes)
            {
                GameObject findObj = GameObject.Find("Footer");
                if (findObj != null)
                {
                    Footer foot = findObj.GetComponent<Footer>();
                    if (foot != null)
                    {
                        foot.OnShopButton(EShopCategory.Item);
                    }
                }
            }

            popup.GetComponent<Popup3DAnimator>().hidePopup();
        });
    }

    public void ShowChargeTicketEndPopup()
    {
        // Destroys any earlier end popup so only one exists at a time.
        Destroy(ticketEndInstance);

        CreatePopupParam popup = new CreatePopupParam();
        popup.title = " ";
        popup.bodyFontSize = 21;
        popup.bodyColor = ScriptPopupController.TextColor.White;
        popup.body = "[000000]ラブパスを[e20065]" + addLovePath.ToString() + "枚[-]補充しました\nすぐにストーリーを読みますか？[-]";
        popup.bodySpaceX = 1;
        popup.bodySpaceY = 10;
        popup.bodyTopAnchorOffset = 20;
        popup.callback = ChargeTicketEndCallBack;

        ticketEndInstance = PopupUtility.ShowSmallYesNoPopup(popup);
    }
}
