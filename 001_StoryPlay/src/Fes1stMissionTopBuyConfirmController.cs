/*
 * Runs the avatar purchase popup. The show methods fill the labels and open it; the next Update
 * loads the avatar image once; onBuy and onClose report Yes or No to the stored callback. showEnd
 * reuses the same popup to report a finished change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fes1stMissionTopBuyConfirmController : UnitBehaviour
{
    private enum Subtask
    {
        Idle,            // 待機中
        ShowItem,
        LoadAvatar

    }

    public UILabel itemNameLabel;
    public UILabel actionLabel;
    public UILabel diamondLabel;

    public UITexture avatarTexture;

    public GameObject buyButtons;
    public GameObject startMissionButton;

    private ScriptPopupButtonHandler callback;
    private ApiRequest request;
    /// <summary>
    /// Left at LoadAvatar by updateContent. Update then loads the texture on the next frame and
    /// returns to Idle.
    /// </summary>
    private Subtask subtask;

    private int itemID;
    /// <summary>
    /// Computed in updateContent. showEnd does not reset it, so it keeps the value from the last
    /// buy popup.
    /// </summary>
    private bool enoughCurrency = false;

    public void showDiamondBuy(string itemName, int before, int cost, int itemID, ScriptPopupButtonHandler callback)
    {
        buyButtons.SetActive(true);
        startMissionButton.SetActive(false);

        this.itemID = itemID;
        subtask = Subtask.ShowItem;
        // updateContent stores the callback and switches subtask to LoadAvatar, replacing the
        // ShowItem set just above.
        updateContent(itemName, "を購入しますか？", "ダイヤ", before, cost, itemID, callback);

        GetComponent<Popup3DAnimator>().showPopup(false, 0);
    }

    public void showCoinBuy(string itemName, int before, int cost, int itemID, ScriptPopupButtonHandler callback)
    {
        buyButtons.SetActive(true);
        startMissionButton.SetActive(false);

        this.itemID = itemID;
        subtask = Subtask.ShowItem;
        updateContent(itemName, "を購入しますか？", "コイン", before, cost, itemID, callback);

        GetComponent<Popup3DAnimator>().showPopup(false, 0); 
    }

    /// <summary>
    /// Only the action text and callback change. The item name and currency lines keep whatever the
    /// last buy popup showed.
    /// </summary>
    public void showEnd(ScriptPopupButtonHandler callback)
    {
        buyButtons.SetActive(false);
        startMissionButton.SetActive(true);

        this.callback = callback;
        actionLabel.text = "に着替えました";

        GetComponent<Popup3DAnimator>().showPopup(false, 0);
    }

    private void updateContent(string itemName, string action, string currency, int before, int cost, int itemID, ScriptPopupButtonHandler callback)
    {
        this.callback = callback;
        this.itemNameLabel.text = itemName;
        this.actionLabel.text = action;
        // Example: holding 300 with a cost of 500 gives -200, so enoughCurrency is false and the
        // label reads 300⇒-200.
        int diaAfter = before - cost;
        enoughCurrency = diaAfter >= 0;
        this.diamondLabel.text = string.Format("[000000]所持{0}：[e10065]{1}⇒{2}", currency, before, diaAfter);
        subtask = Subtask.LoadAvatar;
    }

    IEnumerator request_ItemPuton(ApiRequest.ReceiveEvent evt)
    {
        if(evt.Success)
        {
            subtask = Subtask.LoadAvatar;
        }
        // The handler removes itself after the first result.
        request.ResultReceived -= request_ItemPuton;
        yield break;
    }

    public void OnLoadTexture()
    {
        List<AvatarUtility.LoadItem> datas = new List<AvatarUtility.LoadItem>();
        // The image URL is built from the saved user id and the single itemID set by the last show
        // call.
        string path = AvatarManager.GetSelfTmpImageUrl(SaveData.I.UserID, new int[] { itemID });
        datas.Add(new AvatarUtility.LoadItem { imageURL = path, texture = this.avatarTexture });

        UITexture[] texList = { this.avatarTexture };
        StartCoroutine(AvatarUtility.LoadImage(datas, texList, null, false));
    }

    public override void PreRequest(ApiRequest request)
    {
        // Stored for onClose, which sends its put-off request on it.
        this.request = request;

        base.PreRequest(request);
    }

    protected override void Update()
    {
        base.Update();

        switch (subtask)
        {
            case Subtask.LoadAvatar:
                OnLoadTexture();
                // Returning to Idle makes the load happen once per show call.
                subtask = Subtask.Idle;
                break;
        }
    }

    public void onBuy()
    {
        // When the currency is short, the callback is not called. A Yes in the shortage popup
        // opens the shop's diamond category and hides this popup.
        if (!enoughCurrency)
        {
            PopupUtility.ShowNegativeMiddleYesNoPopup("toShopPopup", "ダイヤが不足しています", "今すぐショップでダイヤを購入しますか？", delegate (ScriptPopupButton btn)
            {
                if (btn == ScriptPopupButton.Yes)
                {
                    // The footer is looked up by the object name "Footer".
                    GameObject footer = GameObject.Find("Footer");
                    Footer footerScript = footer.GetComponent<Footer>();
                    footerScript.OnShopButton(EShopCategory.Dia, null, null);

                    GetComponent<Popup3DAnimator>().hidePopup();
                }
            }
            );
        }
        else
        {
            // Reports Yes to the caller. For the mission screen, this moves it into the purchase
            // state.
            if (callback != null)
            {
                callback(ScriptPopupButton.Yes);
            }
            GetComponent<Popup3DAnimator>().hidePopup();
        }
    }

    public void onClose()
    {
        if (callback != null)
        {
            callback(ScriptPopupButton.No);
        }
        // Closing also sends a put-off request for the shown itemID, which needs request to have
        // been set by PreRequest.
        GetComponent<Popup3DAnimator>().hidePopup();

        AvatarManager.RequestItemPutoff(request, new int[] { this.itemID });
        StartCoroutine(request.SendRequests());
    }
}
