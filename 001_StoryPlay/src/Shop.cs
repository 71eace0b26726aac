/*
 * Runs the shop screen: it opens and closes the shop panel, switches category menus, loads item
 * lists through a shared ApiRequest, and turns buy, storage-extension, age-limit and real-money
 * purchase buttons into server requests and result popups. Start connects the child controllers'
 * button events to the handlers here, and PreRequest must run before OnShowPopup so that
 * apiRequest exists. Each buy path stores the item and pay type, shows the blocker and then sends.
 * It also sets enabled to false, and OnRequestCompleted sets it back to true while bootShop is
 * true. A full closet or interior store leads through a chain of popups, held together by
 * extendType and extendCount, before the extension-buy path is reused. Closing the shop fires
 * one-shot finish and bought-item events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//ショップの大元のコントローラー
public class Shop : UnitBehaviour
{
    //ショップの種類（値は生成時のパネル深度）
    public enum EShopType
    {
        LovePath = 50,                              //ラブパス購入（マイページ）
    }

    public UIStartEndAnimation uiAnime;             //ショップの表示を制御しているアニメーションコンポーネント

    public ShopCategory shopCategory;               //ショップのカテゴリ(左)のコントローラー
    /// <summary>
    /// Indexed by (int)EShopCategory in OnShowPopup and OnCategoryBtn, and Start asserts exactly
    /// five entries, so category values must stay within 0 to 4.
    /// </summary>
    public GameObject[] categoryMenu;               //ショップのカテゴリに対応したGameObject

    /// <summary>
    /// Also indexed by (int)EShopCategory. Null entries are skipped in Start and OnHideBtn, but
    /// InitItemList and OnCategoryBtn index the current non-Top category without a null check, so
    /// that slot must be filled.
    /// </summary>
    public ShopItemListBase[] shopItemListBase;     //アイテム購入(ページめくりリスト)のコントローラ
    public ShopStampTop shopStampTop;               //スタンプ購入のアイテムコントローラ

    public ShopTopCategory topCtrl;                 //超お得ボックスのコントローラ

    /// <summary>
    /// Set in PreRequest and reused for every later send, so PreRequest must have run before
    /// OnShowPopup or any buy handler.
    /// </summary>
    private ApiRequest apiRequest;                  //実行するリクエストクラス

    public ShopAgePopup agePopUp;                   //年齢別購入制限ポップアップのコントローラ

    /// <summary>
    /// The one popup the shop keeps track of. Most popup paths overwrite it, and CreateBuyPopUp,
    /// OnCallbackExtend and OnSelectDialog destroy the old one first.
    /// </summary>
    private GameObject popupInstance;
    public delegate void OnEndDialogDelegate();
    /// <summary>
    /// One-shot follow-up run after a buy response. It is set to CreateBuyPopUp or
    /// OnPurchaseSuccessDialog, and ResponseUseItem invokes it and then sets it to null.
    /// </summary>
    private event OnEndDialogDelegate OnEndDialogEvent;

    /// <summary>
    /// Both resultItem and resultType are stored before the request is sent, so the popup built
    /// after the response shows what was bought and how it was paid.
    /// </summary>
    private ShopItem resultItem;              //リスポンスの結果生成されたアイテム
    private EShopBuyType resultType;          //対応するショップ購買タイプ

    /// <summary>
    /// Set by OnShowPopup and cleared by OnHideBtn. OnRequestCompleted does nothing while it is
    /// false, so a response that arrives after closing neither rebuilds the list nor releases the
    /// blocker.
    /// </summary>
    private bool bootShop;                    //ショップが動いているか

    /// <summary>
    /// extendCount and extendType carry the chosen extension across ShowWarningPopup,
    /// OnCallbackPopupNoneStorage, OnCallbackExtend and OnSelectDialog, because each step is a
    /// separate popup callback.
    /// </summary>
    private int extendCount;                 //拡張する数
    private Item.EItem extendType;           //拡張するアイテムタイプ

    public ShopBlocker shopBlocker;          //タップ時の止める機能

    public delegate void OnPurchaseBtnDelegate(string result);      //購買系の支払いボタンDlgt
    public delegate void OnPurchaseResultDelegate(string result);   //購買系のレシートボタンDlgt

    /// <summary>
    /// Cleared on each OnShowPopup and replayed by NotifyShopBuyLog when the shop closes.
    /// </summary>
    private ShopBuyLog shopBuyLog = new ShopBuyLog();

    public delegate void OnShopFinishItemBuyDelegate(Item.EItem type);
    /// <summary>
    /// Subscribers are dropped after NotifyShopBuyLog replays the log, so listeners must subscribe
    /// again for each opening of the shop.
    /// </summary>
    public event OnShopFinishItemBuyDelegate OnShopFinishItemBuyEvent;

    public delegate void OnShopFinishDelegate();
    /// <summary>
    /// One-shot: OnHideEndAnime invokes it once and then sets it to null.
    /// </summary>
    public event OnShopFinishDelegate OnShopFinishEvent;
    
    protected override void Start()
    {
        Utility.ASSERT(categoryMenu.Length == 5);
        shopCategory.OnCategoryBtnEvent += OnCategoryBtn;
        agePopUp.OnBtnEvent += OnBtnDelegate;
        shopStampTop.OnBuyBtnEvent += OnBuyBtnDelegate;
        topCtrl.OnBuyBtnEvent += OnBuyBtnDelegate;
        topCtrl.OnPurchaseBtnEvent += OnPurchaseBtnCallBack;
        topCtrl.OnItemExtBtnEvent += OnItemExtBtnDelegate;
        // Every list controller reports to the same three handlers, so buying from any category
        // goes through the same checks.
        foreach (var item in shopItemListBase)
        {
            if (item != null)
            {
                item.OnPurchaseBtnEvent += OnPurchaseBtnCallBack;
                item.OnBuyBtnEvent += OnBuyBtnDelegate;
                item.OnItemExtBtnEvent += OnItemExtBtnDelegate;
            }
        }
    }

    //通信準備
    public override void PreRequest(ApiRequest request)
    {
        // Queues the fetch of the user's item list ahead of later requests and keeps the request
        // object; nothing is sent here.
        request.AddPreRequest("/item/self/get_list", null);
        apiRequest = request;
    }

    //通信終了通知
    public override void OnRequestCompleted()
    {
        // Ignoring completions while the shop is closed stops a late response from building the
        // list and hiding the blocker after OnHideBtn.
        if (!bootShop)
        {
            return;
        }

        InitItemList();
        // Re-enables the component that StartItemLoading and the buy paths disable while their
        // requests run.
        enabled = true;

        // Every completion stamps the current time and resets the stored age type to LARGE, which
        // overwrites a Small or Middle choice made in OnBtnDelegate.
        SaveData.I.ShopAgeDate = System.DateTime.Now.ToString();
        SaveData.I.ShopAgeType = (int)SaveData.AGE_PUCHASE.LARGE;

        // リクエスト終了をブロック解除
        shopBlocker.HideBlocker();
    }

    //ショップの表示ボタン送られてくるコールバック
    public void OnShowPopup(int sns_id)
    {
        // Must be set before the request goes out, so that OnRequestCompleted builds the list when
        // the response returns.
        bootShop = true;
        // Resets all category buttons, then lights only the category chosen earlier, for example
        // through SetOpenCategory.
        shopCategory.SetAllDeactiveBtn();
        shopCategory.SetBtnOn(shopCategory.CurrentCategory);
        shopBuyLog.Clear();
        foreach (var item in categoryMenu)
        {
            item.SetActive(false);
        }

        // 現在のカテゴリのメニューを表示しておく
        categoryMenu[(int)shopCategory.CurrentCategory].SetActive(true);

        // The blocker and loading icon stay up until OnRequestCompleted hides the blocker.
        shopBlocker.ShowBlocker(ScriptPopUI.DEPTH_SHOP_BLOCKER);
        LoadingIconManager.I.ShowLoadingIconAnime();
        ShopManager.I.RequestShopItems(apiRequest,shopCategory.CurrentCategory);
        StartCoroutine(apiRequest.SendRequests());

        GameUtility.PlayUIStartAnime(uiAnime);
        StartCoroutine(OnEndAnime());
    }

    //ショップ表示アニメーション終了検知
    public IEnumerator OnEndAnime()
    {
        // Polls once per frame until the open animation stops; nothing runs after it.
        while (GameUtility.IsPlayUIAnime(uiAnime))
        {
            yield return null;
        }
    }

    //閉じるボタンが押されたら
    public void OnHideBtn()
    {
        Resources.UnloadUnusedAssets();
        // Cleared first so that any response still in flight is ignored by OnRequestCompleted.
        bootShop = false;

        foreach (var item in shopItemListBase)
        {
            if (item != null)
            {
                item.ClearList();
            }
        }

        topCtrl.Clear();
        GameUtility.PlayUIEndAnime(uiAnime);
        StartCoroutine(OnHideEndAnime());
    }

    //ショップ終了アニメーション終了検知
    public IEnumerator OnHideEndAnime()
    {
        // The finish and buy-log events fire only after the close animation ends, and the blocker
        // stays up until then.
        while (GameUtility.IsPlayUIAnime(uiAnime))
        {
            yield return null;
        }

        //終了通知
        if(OnShopFinishEvent != null)
        {
            OnShopFinishEvent();
            OnShopFinishEvent = null;
        }

        NotifyShopBuyLog();

        // ブロック解除
        shopBlocker.HideBlocker();
    }

    //ショップで購入したアイテム情報を送る
    public void NotifyShopBuyLog()
    {
        // With no subscriber the log is left as it is, and OnShowPopup clears it on the next
        // opening.
        if (OnShopFinishItemBuyEvent == null)
        {
            return;
        }

        var LogCount = shopBuyLog.GetCount();
        // Sends each logged item type in log order, so a type that appears twice in the log is
        // sent twice.
        for (var i = 0; i < LogCount; i++)
        {
            OnShopFinishItemBuyEvent(shopBuyLog.Get(i));
        }

        OnShopFinishItemBuyEvent = null;
    }

    //どのカテゴリから開くかの設定
    public void SetOpenCategory(EShopCategory eCategory)
    {
        // Only records the category; it takes effect on the next OnShowPopup.
        shopCategory.CurrentCategory = eCategory;
    }

    //カテゴリボタンが押されたらメニューを変更
    public void OnCategoryBtn(EShopCategory category)
    {
        // Blocks taps before switching menus, and OnRequestCompleted releases the blocker once the
        // new list has loaded.
        shopBlocker.ShowBlocker(ScriptPopUI.DEPTH_SHOP_BLOCKER);
        foreach (var item in categoryMenu)
        {
            item.SetActive(false);
        }
        shopStampTop.OnStampList();
        categoryMenu[(int)category].SetActive(true);

        //リストをクリアする
        if (shopCategory.CurrentCategory == EShopCategory.Top)
        {
            topCtrl.Clear();
        }
        else
        {
            shopItemListBase[(int)shopCategory.CurrentCategory].ClearList();
        }

        //アイテムのロード開始
        StartItemLoading(category);
    }

    //アイテムリストの初期化触発
    private void InitItemList()
    {
        // Runs after each completed request. Top builds topCtrl, and any other category builds the
        // list controller at its enum index.
        if (shopCategory.CurrentCategory == EShopCategory.Top)
        {
            topCtrl.init();
        }
        else
        {
            shopItemListBase[(int)shopCategory.CurrentCategory].InitItemList();
        }
    }

    /// <summary>
    /// 子カテゴリからの要求でアイテムのデータとアイコンのロードを開始する
    /// </summary>
    /// <param name="category"></param>
    public void StartItemLoading(EShopCategory category)
    {
        // Queues this category's item request on the shared apiRequest and sends it. The component
        // stays disabled until OnRequestCompleted runs InitItemList and re-enables it.
        ShopManager.I.RequestShopItems(apiRequest,category);
        LoadingIconManager.I.ShowLoadingIconAnime();
        StartCoroutine(apiRequest.SendRequests());
        enabled = false;
    }

    //規制ボタンコールバック
    public void OnBtnDelegate(ShopAgePopup.EType type)
    {
        // When the age popup is not required the choice is ignored and nothing is saved.
        if (!ShopUtility.IsShowAgePopup())
        {
            return;
        }

        // Starts as true, so Small, Middle and any other value show the parental-permission
        // notice; only Large turns it off.
        bool isOpenPopup = true;
        if (type == ShopAgePopup.EType.Small)
        {
            SaveData.I.ShopAgeType = (int)SaveData.AGE_PUCHASE.SMALL;
        }
        else if (type == ShopAgePopup.EType.Middle)
        {
            SaveData.I.ShopAgeType = (int)SaveData.AGE_PUCHASE.MIDDLE;
        }
        else if (type == ShopAgePopup.EType.Large)
        {
            SaveData.I.ShopAgeType = (int)SaveData.AGE_PUCHASE.LARGE;
            isOpenPopup = false;
        }
        // The date is saved for every accepted choice, including a value that leaves the age type
        // unchanged.
        SaveData.I.ShopAgeDate = System.DateTime.Now.ToString();

        //小中の場合は注意ポップアップ
        if (isOpenPopup)
        {
            PopupUtility.ShowSmallOkPopup(string.Empty, string.Empty,
                "[000000]必ずお父さんやお母さんの" + "\n" + "おゆるしを貰ってから買ってください[-]"
                , ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, null, -1, 70);
        }
    }

    /// <summary>
    /// その購買タイプが現在保有している分で購入可能か調べる
    /// </summary>
    /// <param name="item">ショップアイテム</param>
    /// <param name="type">ショップ購買タイプ</param>
    /// <returns></returns>
    public bool IsForSaleItem(ShopItem item, EShopBuyType type)
    {
        // need and has stay at 0 for pay types other than Dia and Coin, so such items always pass.
        // Example: BuyDia 300 with Jewel 250 gives 300 <= 250, which is false.
        int need = 0;
        int has = 0;
        if (type == EShopBuyType.Dia)
        {
            need = item.ItemData.BuyDia;
            has = UserManager.I.Me.Jewel;
        }
        else if (type == EShopBuyType.Coin)
        {
            need = item.ItemData.BuyCoin;
            has = UserManager.I.Me.Coin;
        }

        return need <= has;
    }

    /// <summary>
    /// クローゼットが入れられるアイテムか判定する
    /// </summary>
    /// <param name="itemType"></param>
    /// <returns></returns>
    public bool IsStorageSpace(Item.EItem itemType)
    {
        // Only Avatar and Interior have a capacity, so every other type returns false. Example:
        // AvatarItemCount 100 with a max of 100 means the store is full, so the result is false.
        bool ret = false;

        if (itemType == Item.EItem.Avatar)
        {
            ret = UserManager.I.Me.AvatarItemCount < UserManager.I.Me.AvatarItemCountMax;
        }
        else if (itemType == Item.EItem.Interior)
        {
            ret = UserManager.I.Me.AvatarRoomItemCount < UserManager.I.Me.AvatarRoomItemCountMax;
        }

        return ret;
    }
    
    //購買処理に入る前の処理
    public void OnBuyBtnDelegate(ShopItem item, EShopBuyType type)
    {
        // Affordability is checked first. Storage space is checked only for Avatar and Interior,
        // and a full store turns into the extension flow without sending any request.
        if (IsForSaleItem(item, type))
        {
            if (item.ItemData.ItemType == Item.EItem.Avatar || item.ItemData.ItemType == Item.EItem.Interior)
            {
                if (IsStorageSpace(item.ItemData.ItemType))
                {
                    // Avatar is sent as 1 and Interior as 2; Dia payment is sent as 1 and anything
                    // else as 2.
                    int typeNumber = item.ItemData.ItemType == Item.EItem.Avatar ? 1:2;
                    int priceType = (type == EShopBuyType.Dia ? 1 : 2);
                    ShopManager.I.RequestAvatarItemBuy(apiRequest, item.ItemData.ShopId, typeNumber, priceType, 0);
                }
                else
                {
                    Utility.ASSERT(item.ItemData.ItemType == Item.EItem.Avatar || item.ItemData.ItemType == Item.EItem.Interior);
                    // Resets the extension amount and records which store is full, so that the
                    // popup chain that follows knows what to extend.
                    extendCount = 0;

                    if (item.ItemData.ItemType == Item.EItem.Avatar
                        || item.ItemData.ItemType == Item.EItem.Interior)
                    {
                        extendType = item.ItemData.ItemType;
                        ShowWarningPopup();
                    }
                    return;
                }
            }
            else if (item.ItemData.ItemType == Item.EItem.Stamp)
            {
                ShopManager.I.RequestStampItemBuy(apiRequest, item.ItemData.ItemId);
            }
            else
            {
                Utility.ASSERT(type == EShopBuyType.Coin || type == EShopBuyType.Dia);
                // For this request Coin maps to 2 and Dia to 1.
                int buyType = (type == EShopBuyType.Coin ? 2 : 1);
                ShopManager.I.RequestItemBuy(apiRequest, item.ItemData.ShopId, buyType);
            }
            
            // The follow-up popup, result item and pay type are stored before sending, because the
            // response handlers read them later.
            OnEndDialogEvent = CreateBuyPopUp;
            resultItem = item;
            resultType = type;
            LoadingIconManager.I.ShowLoadingIconAnime();
			shopBlocker.ShowBlocker(ScriptPopUI.DEPTH_SHOP_BLOCKER);
            // Adds RequestErrorCheck so that an error response from this send shows a popup.
            apiRequest.ResultReceived += RequestErrorCheck;
            StartCoroutine(apiRequest.SendRequests());
            enabled = false;
        }
        else
        {
            // Not enough currency: for Dia, the popup can jump to the Dia category through
            // OnCallbackPopupNoneDaia, while for Coin it only informs. Other pay types show
            // nothing.
            if (type == EShopBuyType.Dia)
            {
                popupInstance = LimitPopupUtility.ShowNoneDiaPopup(OnCallbackPopupNoneDaia, ScriptPopUI.DEPTH_SHOP_STORAGE_POPUP);
            }
            else if (type == EShopBuyType.Coin)
            {
                popupInstance = LimitPopupUtility.ShowNoneCoinPopup(ScriptPopUI.DEPTH_SHOP_STORAGE_POPUP);
            }
        }
    }

    /// <summary>
    /// 受け取った応答のエラーを確認してポップアップを表示する
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    IEnumerator RequestErrorCheck(ApiRequest.ReceiveEvent e)
    {
        // Handles only the first response that carries the popup result code. It hides the loading
        // icon, shows one popup chosen by the body's type and message, and ends; when no such
        // response exists it yields once.
        foreach (var response in e.Responses)
        {
            if (response.Code == ApiRequest.RESULT_POPUP_TYPE)
            {
                LoadingIconManager.I.HideLoadingIconAnime();

                if (response.Body["type"].ToString() == Consts.API_ERROR_NEED_ID_CONFIRMATION)
                {
                    // The ID-confirmation type is added to the popup controller's blacklist before
                    // its own popup is shown.
                    ScriptPopupController.AddBlacklist(response.Body["type"].ToString());
                    PopupUtility.ShowSmallOkPopup("確認", string.Empty,
                        "[000000]" + Consts.API_ERROR_NEED_ID_CONFIRMATION_DESCRIPTION + "[-]",
                        ScriptPopupController.TextColor.Black, ScriptPopupController.TextColor.Black,
                        delegate (ScriptPopupButton btn) { });
                }
                else
                {
                    var message = response.Body["message"].ToString();

                    if (Consts.API_ERROR_NEED_AVATAR_ITEM_REFLLECTION == message)
                    {
                        AlertUtility.ShowPopup("アイテムを反映できません", Consts.API_ERROR_NEED_AVATAR_ITEM_REFLLECTION_DESCRIPTION);
                    }
                    else
                    {
                        if (message == Consts.API_ERROR_NEED_ITEM_REFLLECTION)
                        {
                            PopupUtility.ShowSmallOkPopup("error", Consts.API_ERROR_NEED_ITEM_REFLLECTION, Consts.API_ERROR_NEED_ITEM_REFLLECTION_DESCRIPTION,
                            ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, delegate (ScriptPopupButton btn) { });
                        }
                        else
                        {
                            PopupUtility.ShowSmallOkPopup("error", Consts.API_RESULT_CODE_ERR, message,
                                ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, delegate (ScriptPopupButton btn) { });

                        }
                    }
                }

                yield break;
            }
        }
        yield return null;
    }

    //ダイヤが足りない場合見に来るポップアップ
    private void OnCallbackPopupNoneDaia(ScriptPopupButton button)
    {
        if (button == ScriptPopupButton.Yes)
        {
            shopCategory.OnCategoryDiaOnBtn();
        }
    }

    //クローゼットが足りない場合見に来るポップアップ
    public void OnCallbackPopupNoneStorage(ScriptPopupButton button)
    {
        if (button == ScriptPopupButton.Yes) {
            // Yes opens the extension-quantity popup for the stored extendType, and
            // OnCallbackExtend receives the chosen count.
            popupInstance = ShopPopupUtility.ExtBuyItem(extendType, OnCallbackExtend);
        }
    }

    // クローゼット拡張の確認
    public void OnCallbackExtend(ScriptPopupButton button, int count)
    {
        // Close, No, or a count of 0 ends the flow with nothing stored; only Yes goes on.
        if (button == ScriptPopupButton.Close || button == ScriptPopupButton.No)
        {
            return;
        }

        if (count == 0)
        {
            return;
        }

        if (button == ScriptPopupButton.Yes)
        {
            if (popupInstance != null)
            {
                // The quantity popup is destroyed before the confirm popup takes its place in
                // popupInstance.
                Destroy(popupInstance);
            }

            extendCount = count;
            popupInstance = ShopPopupUtility.OnStorageMaxUpConfirm(extendCount, extendType, OnSelectDialog);
        }
    }

    /// <summary>
    /// クローゼット購入を選択したイベント
    /// </summary>
    /// <param name="button"></param>
    public void OnSelectDialog(ScriptPopupButton button)
    {
        if (button == ScriptPopupButton.Close || button == ScriptPopupButton.No)
        {
            return;
        }

        if (button == ScriptPopupButton.Yes)
        {
            // The new maximum must not exceed 99999. Example: AvatarItemCountMax 99990 plus
            // extendCount 10 gives 100000, so the extension is refused and the failure popup is
            // shown.
            bool isExtend = false;
            // Any extendType other than Avatar is treated as the interior store.
            Item.EItem itemCode = Item.EItem.ClosetExt;
            if (extendType == Item.EItem.Avatar) {
                isExtend = UserManager.I.Me.AvatarItemCountMax + extendCount <= 99999;
                itemCode = Item.EItem.ClosetExt;
            } else {
                isExtend = UserManager.I.Me.AvatarRoomItemCountMax + extendCount <= 99999;
                itemCode = Item.EItem.InteriorExt;
            }

            if (isExtend) {
                // A bare ShopItem that carries only the extension type is passed to
                // OnItemExtBtnDelegate, which sends extendCount as the quantity, paid in Dia.
                ShopItem item = new ShopItem();
                item.ItemData = new Item();

                item.ItemData.ItemType = itemCode;
                OnItemExtBtnDelegate(item, EShopBuyType.Dia, extendCount);
            }
            else {
                if (popupInstance != null) {
                    Destroy(popupInstance);
                }
                popupInstance = PopupUtility.ShowNegativeMiddleYesPopup("Coin", "拡張できませんでした",
                    "[000000]クローゼットまたは\nインテリア倉庫は\n拡張できませんでした。[-]", ScriptPopupController.TextColor.Negative, ScriptPopupController.TextColor.Black, null);
            }
        }
    }

    // クローゼット不足で警告ポップアップ
    public void ShowWarningPopup()
    {
        CreatePopupParam param = new CreatePopupParam();
        param.name = "popup";
        // Avatar gets the closet text, and any other extendType gets the interior-storage text.
        // The Yes/No answer goes to OnCallbackPopupNoneStorage.
        if (extendType == Item.EItem.Avatar) {
            param.title = "[0044b4]クローゼット不足です[-]";
            param.body = "[000000]クローゼット不足のため\nアバターを購入することができません\nダイヤで拡張しますか？[-]";
        }
        else {
            param.title = "[0044b4]インテリア倉庫不足です[-]";
            param.body = "[000000]インテリア倉庫不足のため\nインテリアを購入することができません\nダイヤで拡張しますか？[-]";
        }
        param.titleFont = EScriptPopupFont.Yugasou;
        param.titleSpaceX = -3;
        param.titleFontSize = 28;
        param.bodyColor = ScriptPopupController.TextColor.White;
        param.bodyFontSize = 21;
        param.bodySpaceX = -1;
        param.bodySpaceY = 10;
        param.callback = OnCallbackPopupNoneStorage;
        param.titleColor = ScriptPopupController.TextColor.White;
        param.showIcon = true;
        param.panelDepth = 70;
        param.bodySpaceY = 10;
        param.topAnchorOffset = -175;
        param.bottomAnchor = -203;

        popupInstance = PopupUtility.ShowMiddleYesNoPopup(param);
    }

    /// <summary>
    /// ダイヤで空きを拡張するボタンが押された時
    /// </summary>
    /// <param name="item"></param>
    /// <param name="type"></param>
    /// <param name="itemNum"></param>
    public void OnItemExtBtnDelegate(ShopItem item ,EShopBuyType type, int itemNum)
    {
        // Uses the same affordability check as OnBuyBtnDelegate, then sends itemNum with code 3
        // for ClosetExt or 4 for InteriorExt. Other types queue nothing but still send.
        if (IsForSaleItem(item, type))
        {
            if (item.ItemData.ItemType == Item.EItem.ClosetExt)
            {
                ShopManager.I.RequestUseDiaItem(apiRequest, itemNum, 3);
            }else if(item.ItemData.ItemType == Item.EItem.InteriorExt)
            {
                ShopManager.I.RequestUseDiaItem(apiRequest, itemNum, 4);
            }

            // ResponseUseItem removes itself after one result, so it has to be added again for
            // each send.
            apiRequest.ResultReceived += ResponseUseItem;
            OnEndDialogEvent = CreateBuyPopUp;
            resultItem = item;
            resultType = type;
            LoadingIconManager.I.ShowLoadingIconAnime();
            shopBlocker.ShowBlocker(ScriptPopUI.DEPTH_SHOP_BLOCKER);
            StartCoroutine(apiRequest.SendRequests());
            enabled = false;
        }
        else
        {
            if (type == EShopBuyType.Dia)
            {
                popupInstance = LimitPopupUtility.ShowNoneDiaPopup(OnCallbackPopupNoneDaia, ScriptPopUI.DEPTH_SHOP_STORAGE_POPUP);
            }
            else if (type == EShopBuyType.Coin)
            {
                popupInstance = LimitPopupUtility.ShowNoneCoinPopup(ScriptPopUI.DEPTH_SHOP_STORAGE_POPUP);
            }
        }
    }

    /// <summary>
    /// Handles exactly one result. On success it first runs RequestErrorCheck, then refreshes the
    /// diamond balance and runs the stored OnEndDialogEvent once. It unsubscribes whether or not
    /// the call succeeded.
    /// </summary>
    IEnumerator ResponseUseItem(ApiRequest.ReceiveEvent evt)
    {
        if (evt.Success) {
            yield return RequestErrorCheck(evt);
            if (OnEndDialogEvent != null) {
                SOLBENEXBilling.I.GetCoinBalance(SOLBENEXConfig.COIN_TYPE.diamond);
                OnEndDialogEvent();
                OnEndDialogEvent = null;
            }
        }
        apiRequest.ResultReceived -= ResponseUseItem;
    }

    //アバターやインテリアを購入した際のポップアップ
    public void CreateBuyPopUp()
    {
        // Destroying the previous popup keeps only one shop popup on screen. resultItem must
        // already have been set by a buy path.
        if (popupInstance != null)
        {
            Destroy(popupInstance);
        }

        Utility.ASSERT(resultItem != null);
        popupInstance = ShopPopupUtility.CreateBuyPopup(resultItem, resultType);
    }

    //年齢規制チェック
    public void CheckCreateAgePopup()
    {
        if (ShopUtility.IsShowAgePopup())
        {
            agePopUp.Open();
        }
    }

    //課金ボタンのコールバックメソッド
    public void OnPurchaseBtnCallBack(ShopItem item)
    {
        // Real-money items skip the currency and storage checks and go straight to billing with
        // the item's purchase model.
        SOLBENEXBilling.I.PurchaseStart(item.PurchaseModel);
    }

    //年齢規制リクエストからの処理
    IEnumerator ResponseAgeConfirm(ApiRequest.ReceiveEvent evt)
    {
        // On success it runs the error check, blocks taps again and starts the store purchase for
        // resultItem's product code; the result arrives in OnPurchaseResultCallBack. It
        // unsubscribes itself either way.
        if (evt.Success) {
            yield return RequestErrorCheck(evt);
            shopBlocker.ShowBlocker(ScriptPopUI.DEPTH_SHOP_BLOCKER);
            PurchaseUtility.StartPurchase(resultItem.ItemData.ProductCode, OnPurchaseResultCallBack);
        }
        apiRequest.ResultReceived -= ResponseAgeConfirm;
    }

    public void OnPurchaseResultCallBack(string result)
    {
        DebugLogManager.I.DebugLog("OnPurchaseResultCallBack: " + result + "----------------");

        //課金情報から処理を分ける
        switch (result)
        {
            case "-1":
                shopBlocker.HideBlocker();
                break;
            case "0":
            case "1":
                OnPurchaseSuccess(result);
                break;
            default:
                Utility.ASSERT_MESS(false, result);
                shopBlocker.HideBlocker();
                break;
        }
    }

    //課金に成功した場合の処理
    private void OnPurchaseSuccess(string result)
    {
        // Calls AddPreRequest with no arguments on the shared request and sends it while the
        // blocker stays up. The component remains disabled until OnRequestCompleted.
        apiRequest.AddPreRequest();
        LoadingIconManager.I.ShowLoadingIconAnime();
        OnEndDialogEvent = OnPurchaseSuccessDialog;
        StartCoroutine(apiRequest.SendRequests());
        enabled = false;
    }

    //ポップアップ処理
    private void OnPurchaseSuccessDialog()
    {
        DebugLogManager.I.DebugLog("OnPurchaseSuccess ----------------");
        // Builds the result popup from the resultItem and resultType stored by the last buy path.
        popupInstance = ShopPopupUtility.CreateBuyPopup(resultItem, resultType);
    }
}
