/*
 * Runs the friend-invite screen: it shows the player's own invite number and invited count, takes
 * another player's number, and shows the rewards one popup at a time. PreRequest queues
 * get_invite_info, and RequestInviteInfo fills the labels once the related responses have arrived.
 * onGetPrivilege sends input_invite_code with the parsed number. RequestResult then either queues
 * the returned bonus items in aBonusItem and sets eState to PlayPopup, or shows an error popup for
 * four known error codes. Update drains the queue, and each popup's OK callback decides whether
 * another one follows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InvitePanelUnit : UnitBehaviour
{
    /// <summary>
    /// Update acts only in PlayPopup; Done means no reward popup is waiting to be shown.
    /// </summary>
    private enum EState
    {
        PlayPopup,
        Done,
    }

    public UIInput friendID;
    public UILabel idLabel;
    public UILabel friendCount;
    public UILabel inviteDate;
    public GameObject inviteTab;
    public UILabel inviteNo;
    public Popup3DAnimator privilegeGet;

    private WebViewController webViewCtrl;
    private ApiRequest apiRequest;
	
    /// <summary>
    /// Current reward popup; Update waits as long as it is still live.
    /// </summary>
    private GameObject itemPopup;
    /// <summary>
    /// Shared by the four error branches, so only one error popup is open at a time.
    /// </summary>
    private GameObject errorPopup;
	
    private EState eState = EState.Done;

    private class CodeParam : SnsId
    {
        public int m_invite_fever_id;
        public int invite_code;

        public CodeParam(int inviteFeverId, int code)
        {
            m_invite_fever_id = inviteFeverId;
            invite_code = code;
        }
    }

    /// <summary>
    /// Static, so the last fetched code stays readable through SelfInviteCode after this panel is
    /// gone; it stays "0" until get_invite_info succeeds.
    /// </summary>
    private static string selfInviteCode = "0";

    public static string SelfInviteCode { get { return selfInviteCode; } }

    /// <summary>
    /// Terms link from get_invite_info; it is null until then, which makes onDetailInfo do nothing.
    /// </summary>
    private string webURL;
    private int inviteFeverId;

    private class ItemData
    {
        public int m_item_id;
        public int item_category_type;
        public int m_avatar_item_id;
        public int m_avatar_room_item_id;
        public int appli_point;
        public string name;

        /// <summary>
        /// Resets every field; RequestResult calls it on each new item before parsing.
        /// </summary>
        public void clear()
        {
            m_item_id = 0;
            item_category_type = 0;
            m_avatar_item_id = 0;
            m_avatar_room_item_id = 0;
            appli_point = 0;
            name = null;
        }
    }
    /// <summary>
    /// Reward queue: RequestResult appends to it, and Update shows and removes items from the
    /// front.
    /// </summary>
    private List<ItemData> aBonusItem = new List<ItemData>();

    // get_invite_info のレスポンス
    private class InviteInfo
    {
        public int invite_code;
        public int registed_total_num;
        public int appli_status_invite;
        public long appli_limit_time;
        public string terms_url;
    }

    // input_invite_code で受け取った交換通貨
    private uint exchangeCurrency;

    // Use this for initialization
    protected override void Start()
    {
        // Cleared before base.Start so the number input starts empty.
        inviteNo.text = string.Empty;
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        switch (eState)
        {
            case EState.PlayPopup:
                {
                    string message;

                    // Waits while a popup is still open, since Unity's null check treats a
                    // destroyed popup as null; the early return also skips base.Update for that
                    // frame.
                    if (null != itemPopup)
                    {
                        return;
                    }

                    // An empty queue ends playback.
                    if (0 >= aBonusItem.Count)
                    {
                        eState = EState.Done;
                        break;
                    }

                    // Coin rewards, with appli_point above 0, show the amount; other rewards show
                    // the item name.
                    if (0 < aBonusItem[0].appli_point)
                    {
                        message = string.Format("[E20065]「{0}コイン」[-]\n[000000]を獲得しました！[-]", aBonusItem[0].appli_point);
                    }
                    else
                    {
                        message = string.Format("[E20065]「{0}」[-]\n[000000]を獲得しました！[-]", aBonusItem[0].name);
                    }

                    // Removed before the popup opens, so the callback's count already excludes
                    // this item: with 3 queued, the first callback sees 2 and sets PlayPopup
                    // again, and the last sees 0 and sets Done.
                    aBonusItem.RemoveAt(0);

                    itemPopup = PopupUtility.ShowSmallOkPopup("GetPopup", "友達招待特典",
                        message,

                        ScriptPopupController.TextColor.Black,

                        ScriptPopupController.TextColor.White,
                        (btn) =>
                        {
                            if (0 < aBonusItem.Count)
                            {
                                eState = EState.PlayPopup;
                            }
                            else
                            {
                                eState = EState.Done;
                            }
                        });

                    // Pauses playback until the OK callback sets the state again.
                    eState = EState.Done;
                }
                break;
            case EState.Done:
                break;
        }

        base.Update();
    }

    protected override void OnDisable()
    {
        // Resetting on both enable and disable stops a queued popup from appearing on re-entry;
        // items left in aBonusItem stay there until the next successful result sets PlayPopup.
        eState = EState.Done;
        base.OnDisable();
    }

    protected override void OnEnable()
    {
        eState = EState.Done;
        base.OnEnable();
    }

    /**
     * オープン時
     */
    public override void PreRequest(ApiRequest request)
    {
        apiRequest = request;
        // Both handlers read responses from this same apiRequest, which onGetPrivilege later
        // reuses for the invite-code request.
        apiRequest.AddPreRequest("/user/social/get_invite_info", null);
        apiRequest.ResultReceived += RequestInviteInfo;
        base.PreRequest(request);
    }

    /** 特典受け取り */
    public void onGetPrivilege()
    {
        int inviteCode;
        // Input that is not a number fails the parse, and the tap does nothing.
        bool parseSuccess = int.TryParse(inviteNo.text, out inviteCode);

        if (parseSuccess)
        {
            //通信を追加する
            apiRequest.AddPreRequest("/user/social/input_invite_code", new CodeParam(inviteFeverId, inviteCode));
            // RequestResult unsubscribes itself at its end, so each tap adds one handler for one
            // send.
            apiRequest.ResultReceived += RequestResult;

            StartCoroutine(apiRequest.SendRequests());
            // Stops any popup playback while the request is in flight.
            eState = EState.Done;
            // Blocks input until RequestResult removes the blocker.
            UIUtility.ShowBlocker(5000);
        }
    }

    private IEnumerator RequestInviteInfo(ApiRequest.ReceiveEvent e)
    {
        if (e.Success)
        {
            // 自分以外の通信が終わったらデータの受け取りとUI表示を行う
            for (; !apiRequest.IsAllResponsesOfPathReceived("/user/social/input_invite_code"); )
            {
                yield return null;
            }

            for (; !apiRequest.IsAllResponsesOfPathReceived("/user/occurrence/index"); )
            {
                yield return null;
            }

            // 正しいレスポンスがあったらレスポンスを取得
            foreach (ApiRequest.Response res in apiRequest.GetResponsesForPath("/user/social/get_invite_info"))
            {
                var p = new InviteInfo();
                Utility.JsonToObject(p, res.JsonData);
                privilegeGet.showPopup();
                inviteDate.enabled = false;
                // Pads the code to four digits, so 42 becomes "0000-0000-0042".
                idLabel.text = string.Format("0000-0000-{0:D4}", p.invite_code);
                friendCount.text = p.registed_total_num.ToString();

                // The expiry date shows only when appli_status_invite is 1; otherwise the label
                // stays disabled.
                if (p.appli_status_invite == 1)
                {
                    inviteDate.enabled = true;
                    // appli_limit_time is taken as DateTime ticks, and the year shown is that year
                    // plus 2000.
                    DateTime a = new DateTime(p.appli_limit_time);
                    inviteDate.text = (a.Year + 2000).ToString("0000") + "/" + a.Month.ToString("00") + "/" + a.Day.ToString("00");
                }
                webURL = p.terms_url;
                // Updates the static code that SelfInviteCode returns.
                selfInviteCode = p.invite_code.ToString();
                // Which label is pushed depends on whether a TutorialEngine instance exists.
                if (TutorialEngine.I != null)
                {
                    NetworkUtil.pushViaDefaultNetworkContext(AdMobTracker.AdMobLabel.AD_MOB_REQUEST_48);
                }
                else
                {
                    NetworkUtil.pushViaDefaultNetworkContext(AdMobTracker.AdMobLabel.AD_MOB_REQUEST_44);
                }
            }
        }
        yield break;
    }

    private IEnumerator RequestResult(ApiRequest.ReceiveEvent e)
    {
        if (e.Success)
        {
            // レスポンスを取得
            foreach (ApiRequest.Response res in apiRequest.GetResponsesForPath("/user/social/input_invite_code"))
            {
                // Each numeric field is read through ToString and TryParse; a value that fails to
                // parse becomes 0.
                if (!uint.TryParse(res.JsonData["exchange"].ToString(), out exchangeCurrency))
                {
                    exchangeCurrency = 0;
                }
                LitJson.JsonData bonus_item = res.JsonData["bonus_item"];
                for (int i = 0; i < bonus_item.Count; i++)
                {
                    ItemData addBonusItem = new ItemData();

                    addBonusItem.clear();

                    if (!int.TryParse(bonus_item[i]["m_item_id"].ToString(), out addBonusItem.m_item_id))
                    {
                        addBonusItem.m_item_id = 0;
                    }
                    if (!int.TryParse(bonus_item[i]["item_category_type"].ToString(), out addBonusItem.item_category_type))
                    {
                        addBonusItem.item_category_type = 0;
                    }
                    if (!int.TryParse(bonus_item[i]["m_avatar_item_id"].ToString(), out addBonusItem.m_avatar_item_id))
                    {
                        addBonusItem.m_avatar_item_id = 0;
                    }
                    if (!int.TryParse(bonus_item[i]["m_avatar_room_item_id"].ToString(), out addBonusItem.m_avatar_room_item_id))
                    {
                        addBonusItem.m_avatar_room_item_id = 0;
                    }
                    if (!int.TryParse(bonus_item[i]["appli_point"].ToString(), out addBonusItem.appli_point))
                    {
                        addBonusItem.appli_point = 0;
                    }
                    // name is optional: a missing key gives null, and a present value is trimmed.
                    addBonusItem.name = bonus_item[i].ContainsKey("name") ? ((string)bonus_item[i]["name"]).Trim() : null;
                    aBonusItem.Add(addBonusItem);
                }
                NetworkUtil.pushViaDefaultNetworkContext(AdMobTracker.AdMobLabel.AD_MOB_REQUEST_45);
            }
            // On success the queued rewards are shown one by one from Update.
            eState = EState.PlayPopup;
        }
        else if (e.ErrorCode == "E0300105")
        {
            // Each known error code shows its own message; the errorPopup check stops a second one
            // from stacking, and the OK callback destroys it.
            if (errorPopup == null)
            {
                errorPopup = PopupUtility.ShowSmallOkPopup("Popup", "エラー",
                    "入力されたナンバーは登録できません。\n\nナンバーが正しいか確認してから\nもう一度登録を試みて下さい。",

                    ScriptPopupController.TextColor.Black,

                    ScriptPopupController.TextColor.White,
                    (btn) =>
                    {
                        Destroy(errorPopup);
                        eState = EState.Done;
                    });
            }
        }
        else if (e.ErrorCode == "E0300106")
        {
            if (errorPopup == null)
            {
                errorPopup = PopupUtility.ShowSmallOkPopup("Popup", "エラー",
                    "入力されたナンバーは無かった事にされているか、特典が受け取り済みです。",

                    ScriptPopupController.TextColor.Black,

                    ScriptPopupController.TextColor.White,
                    (btn) =>
                    {
                        Destroy(errorPopup);
                        eState = EState.Done;
                    });
            }
        }
        else if (e.ErrorCode == "E0300108")
        {
            if (errorPopup == null)
            {
                errorPopup = PopupUtility.ShowSmallOkPopup("Popup", "エラー",
                    "未登録画像のため登録できません。",

                    ScriptPopupController.TextColor.Black,

                    ScriptPopupController.TextColor.White,
                    (btn) =>
                    {
                        Destroy(errorPopup);
                        eState = EState.Done;
                    });
            }
        }
        else if (e.ErrorCode == "E0300110")
        {
            if (errorPopup == null)
            {
                errorPopup = PopupUtility.ShowSmallOkPopup("Popup", "エラー",
                    "フレンド1人につき、1回のみ申請が有効です。",

                    ScriptPopupController.TextColor.Black,

                    ScriptPopupController.TextColor.White,
                    (btn) =>
                    {
                        Destroy(errorPopup);
                        eState = EState.Done;
                    });
            }
        }
        // Reached on every outcome, including error codes not listed above that show no popup, so
        // the blocker comes down and the handler is removed each time.
        UIUtility.RemoveBlocker();
        apiRequest.ResultReceived -= RequestResult;
        yield break;
    }

    /** 詳しく見る */
    public void onDetailInfo(GameObject obj)
    {
        // Does nothing until get_invite_info has supplied a terms URL.
        if (null == webURL)
        {
            return;
        }

        // Hides and destroys the previous web view, so only one is open.
        if (null != webViewCtrl)
        {
            webViewCtrl.hide();
            DestroyImmediate(webViewCtrl);
        }

        webViewCtrl = PopupUtility.CreateWebViewPopup(webURL, true);
    }
}
