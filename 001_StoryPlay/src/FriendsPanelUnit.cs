/*
 * Shows the player's friend list ten per page and handles removing a friend. PreRequest queues a
 * friend-list fetch that carries the mids from SOLBENEXDataManager.I.GetMyGameFriends, and it
 * keeps the ApiRequest for later. OnRequestCompleted then sizes the pager, sorts the
 * FriendDataManager.I data and fills the grid through loadPage. The sort menu and the pager both
 * end in loadPage, which reads the menu selection again to pick the source list and filter
 * entries. Removal takes three steps that share fields: onRemoveFriend stores the row and name,
 * onConfirm sends the request, and requestRemoveResult prunes the lists, redraws and shows the
 * completion popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LGUnity;

public class FriendsPanelUnit : UnitBehaviour
{
    /// <summary>
    /// Menu index 0 to 6 picks the sort order in onSortChange, and loadPage reads the same index to
    /// apply the greeting filters.
    /// </summary>
    public PullDownMenu friendSortOptions;
    public FriendListController friendList;
    public Popup3DAnimator confirmDeletePopup;
    public PagerController pager;

    /// <summary>
    /// Holds the last completion popup; CreatePopUp destroys it before showing another, so only one
    /// stays on screen.
    /// </summary>
    private GameObject popupInstance;

    /// <summary>
    /// Only onSortChange sets this; until the menu changes, it holds the enum's default value,
    /// which OnRequestCompleted passes to sortFriendList.
    /// </summary>
    private FriendDataManager.SortOrder order;
    /// <summary>
    /// Kept from PreRequest and reused by onConfirm, so a removal needs PreRequest to have run
    /// first.
    /// </summary>
    private ApiRequest request;
    /// <summary>
    /// Filled by onRemoveFriend and read later by CreatePopUp for the completion text.
    /// </summary>
    private string friendName = string.Empty;
    /// <summary>
    /// Row picked for removal; onConfirm and requestRemoveResult both read its Entry Id from it.
    /// </summary>
    private GameObject entry;
    private FriendController FriendCtrl;
    public delegate void OnEndDialogDelegate();
    /// <summary>
    /// onConfirm assigns CreatePopUp here, which replaces any other handler; requestRemoveResult
    /// calls it and clears it after a successful removal.
    /// </summary>
    public event OnEndDialogDelegate OnEndDialogEvent;

    private List<LGUnityFriendModel> lineFriendList = new List<LGUnityFriendModel>();

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        // Subscriptions happen here, so sort or page events raised before Start do not reach this
        // panel.
        friendSortOptions.onSelectEvent += onSortChange;
        pager.pageChanged += loadPage;
        // Found by object name; onSortChange and requestRemoveResult use it to show or hide the
        // empty-list texts.
        FriendCtrl = GameObject.Find("FriendController").GetComponent<FriendController>();
    }

    public override void PreRequest(ApiRequest request)
    {
        var param = new GetListParams();

        // LINEアプリインストール済みのフレンド一覧取得
        lineFriendList = SOLBENEXDataManager.I.GetMyGameFriends();
        // Holds one mid per installed friend, in list order; an empty friend list sends an empty
        // array.
        param.installedFriends = new string[lineFriendList.Count];
        for (int i = 0; i < lineFriendList.Count; ++i)
        {
            param.installedFriends[i] = lineFriendList[i].mid;
        }

        // Stored so that later removal requests go out on the same ApiRequest.
        this.request = request;
        request.AddPreRequest("/mate/friend/get_list", new Dictionary<string, object>
            {
                {"friend_mid", param.installedFriends}
            }
        );
    }

    public override void OnRequestCompleted()
    {
        friendList.setMaxFriendNumber(FriendDataManager.I.friendList.Count);

        // Ten friends per page, rounded up: 23 friends gives 23 / 10 = 2, plus 1 for the remainder
        // of 3, so 3 pages; 20 friends gives exactly 2.
        var pages = FriendDataManager.I.friendList.Count / 10;
        pages += FriendDataManager.I.friendList.Count % 10 <= 0 ? 0 : 1; // LIFE-98 末端ページに1人だけ表示される不具合

        // An empty list still gets one page, so the pager always has a range of at least 1.
        if (pages <= 0)
            pages = 1;

        pager.updateMaxPages(pages);
        FriendDataManager.I.sortFriendList(order);
        // While the invite panel flag is set, the grid is not redrawn, but the pager and the sort
        // are still updated.
        if(FriendDataManager.I.InvitePanelActiveFlag == false)
        {
            loadPage(pager.getCurrentPage());
        }
        FriendDataManager.I.IsChangeFriendData(true);
    }

    /**
     *  ページを遷移させる
     *  @param[in] page = ページ番号
     */
    private void loadPage(int page)
    {
        // Pager pages start at 1; after this step, page 2 covers indices 10 to 19.
        page -= 1;
        var selected = friendSortOptions.selected;

        friendList.emptyGrid();
        for (int i = 0; i < 10; i++)
        {
            var index = page * 10 + i;
            // Stops at the end of the list, so the last page shows only the remainder.
            if (index >= FriendDataManager.I.friendList.Count)
                break;

            FriendDataManager.FriendData friend;
            // Selections 1 and 2 read from lgFriendList; every other selection reads from
            // friendList.
            if (selected == 1 || selected == 2)
            {
                friend = FriendDataManager.I.lgFriendList[index];
            }
            else
            {
                friend = FriendDataManager.I.friendList[index];
            }

            // Filtered entries are skipped, not replaced, so such a page can show fewer than ten
            // rows.
            if (selected == 1 && !friend.isGreetingDone)
                continue;

            if (selected == 2 && friend.isGreetingDone)
                continue;

            // With the LG filter on, entries whose mid is null or the literal "UNKNOWN" are left
            // out.
            if(FriendDataManager.I.LGFilterFlag)
            {
                if(friend.mid == "UNKNOWN" || friend.mid == null)
                {
                    continue;
                }
            }

            // Each row gets a fresh EntryData with every display field copied from the friend.
            FriendListController.EntryData friendListEntryData = new FriendListController.EntryData();
            friendListEntryData.id = friend.snsid;
            friendListEntryData.name = friend.firstName;
            friendListEntryData.lastName = friend.lastName;
            friendListEntryData.friendNumber = friend.number;
            friendListEntryData.friendNumberMax = friend.max_number;
            friendListEntryData.charm = friend.charm;
            friendListEntryData.lastLogin = friend.lastLogin;
            friendListEntryData.greetingDone = friend.isGreetingDone;
            friendListEntryData.friendSince = friend.friendSince;
            friendListEntryData.charID = friend.charID;
            friendListEntryData.welcome_comment = friend.welcome_comment;
            friendListEntryData.battle_game_score = friend.battle_game_score;
            friendListEntryData.total_battle_game_score = friend.total_battle_game_score;
            friendListEntryData.rankName = friend.rankName;
            friendListEntryData.houseRankName = friend.houseRankName;
            friendListEntryData.mid = friend.mid;
            friendListEntryData.pictureUrl = friend.pictureUrl;
            friendListEntryData.displayName = friend.displayName;

            friendList.addEntry(friendListEntryData);
        }
    }

    /// <summary>
    /// ドロップダウンメニュー(選択した元気に答える, 元気に答える, 元気に答えて, 魅力A-Z, 友達になった順, 新着順
    /// がURLエンコードされていたためその対応によりこの部分に関しては直値でselectionを判定する方法に変更
    /// </summary>
    /// <param name="selection"></param>
    private void onSortChange(int selection)
    {
        // Any selection outside 0 to 6 keeps this Login order.
        order = FriendDataManager.SortOrder.Login;

        switch(selection)
        {
            // 最終ログイン順
            case 0:
                order = FriendDataManager.SortOrder.Login;
                break;

            // 元気に答える
            case 1:
                order = FriendDataManager.SortOrder.GreetingDone;
                break;

            // 元気に答えて
            case 2:
                order = FriendDataManager.SortOrder.GreetingNotDone;
                break;

            // 魅力Z-A
            case 3:
                order = FriendDataManager.SortOrder.Charm;
                break;

            // 友達になった順
            case 4:
                order = FriendDataManager.SortOrder.OldFriend;
                break;

            // 新着順
            case 5:
                order = FriendDataManager.SortOrder.NewFriend;
                break;

            // LINE仲間
            case 6:
                order = FriendDataManager.SortOrder.LGFriend;
                break;
        }
        
        // フレンドリスト表示許可フラグを立てる
        if(order == FriendDataManager.SortOrder.LGFriend)
        {
            // LINEフレンド表示なのでフラグを立てる
            FriendDataManager.I.LGFilterFlag = true;

            // The empty check uses tmp_lgFriendList, the same list that requestRemoveResult checks
            // for the LG view.
            if(FriendDataManager.I.tmp_lgFriendList.Count == 0)
            {
                FriendCtrl.noneLGFriendText(true);
            }
            else
            {
                FriendCtrl.setWarningTextActive(false);
            }

            // The LG view sorts with its own method and does not use order.
            FriendDataManager.I.sortLGFriendList();
        }
        else
        {
            FriendDataManager.I.LGFilterFlag = false;

            if(FriendDataManager.I.friendList.Count == 0)
            {
                FriendCtrl.noneFriendText(true);
            }
            else
            {
                FriendCtrl.setWarningTextActive(false);
            }
            FriendDataManager.I.sortFriendList(order);
        }

        // Redraws the page the pager is on now; the page number is not reset to the first page.
        loadPage(pager.getCurrentPage());
    }

    /**
     *  エントリーを選択した時のイベント
     *  @param[in] obj = 選択されたオブジェクト
     */
    public void onGoPlay(GameObject obj)
    {
        Debug.Log(obj.name);
        // Rows without an Entry component are ignored.
        var entry = obj.GetComponent<FriendListController.Entry>();
        if (entry != null)
        {
            // Hands the row to FriendMyPageStartManager before the scene fade starts.
            FriendMyPageStartManager.I.SetFriendEntry(entry, true);
            FadeController.loadFriendMyPageScene();
        }
    }

    /** 友達を削除する */
    public void onRemoveFriend(GameObject obj)
    {
        // {0} takes the friend's name; the bracketed hex tags colour the label text.
        var s = "[e10065]{0}さん[000000]を仲間解除します\n本当によろしいですか？";

        friendName = obj.GetComponent<FriendListController.Entry>().Name;
        s = string.Format(s, friendName);
        var body = confirmDeletePopup.transform.Find("BodyLabel").GetComponent<UILabel>();
        body.text = s;
        confirmDeletePopup.showPopup();

        // Kept for onConfirm; a second call before confirming replaces both the row and the name.
        entry = obj;
    }

    public void onConfirm()
    {
        var id = entry.GetComponent<FriendListController.Entry>().Id;
        // Queued on the ApiRequest kept from PreRequest, then sent by the coroutine.
        request.AddPreRequest("/mate/friend/remove", new RemoveParams(id));
        // The handler removes itself on its first result, so each confirm gets one callback.
        request.ResultReceived += requestRemoveResult;
        StartCoroutine(request.SendRequests());

        // Assigned rather than added, so repeated confirms leave a single handler.
        OnEndDialogEvent = CreatePopUp;
		
        confirmDeletePopup.hidePopup();
    }

    private IEnumerator requestRemoveResult(ApiRequest.ReceiveEvent evt)
    {
        // Unsubscribes before checking success, so a failed request also ends this handler's
        // subscription.
        request.ResultReceived -= requestRemoveResult;
        if (!evt.Success)
            yield break;

        // Reads the id from the stored row again; removing it from all three lists drops the
        // friend from every view.
        var snsID = entry.GetComponent<FriendListController.Entry>().Id;
        FriendDataManager.removeByID(FriendDataManager.I.friendList, snsID);

        FriendDataManager.removeByID(FriendDataManager.I.lgFriendList, snsID);
        FriendDataManager.removeByID(FriendDataManager.I.tmp_lgFriendList, snsID);

        // Reuses OnRequestCompleted to recount pages, re-sort and redraw: going from 11 friends to
        // 10 shrinks the pager from 2 pages to 1.
        OnRequestCompleted();

        // The empty text follows the active view: the LG list when the filter is on, otherwise the
        // full list.
        if(FriendDataManager.I.LGFilterFlag)
        {
            FriendCtrl.noneLGFriendText(FriendDataManager.I.tmp_lgFriendList.Count == 0);
        }
        else
        {
            FriendCtrl.noneFriendText(FriendDataManager.I.friendList.Count == 0);
        }

        // Cleared after use, so a later result does not show the popup twice.
        if (evt.Success && OnEndDialogEvent != null)
        {
            /** 通信OKであれば完了UIを表示する */
            OnEndDialogEvent();
            OnEndDialogEvent = null;    
        }
        yield break;
    }
	
    /// <summary>
    /// Body of the remove request; mate_sns_id carries the row's Id.
    /// </summary>
    public class RemoveParams : SnsId
    {
        public int mate_sns_id;
        public RemoveParams(int snsid) { mate_sns_id = snsid; }
    }
	
    public void CreatePopUp()
    {
        // Unity's null check also treats a destroyed popup as null, so a popup that already closed
        // is not destroyed again.
        if (popupInstance != null)
            Destroy(popupInstance);

        var str = string.Format("[E20065]{0}さん[-][000000]を仲間解除しました[-]", friendName);
        popupInstance = PopupUtility.ShowAutoPopup(" ", str);
    }
	
    /// <summary>
    /// PreRequest uses this only to build the mid array; the request body itself is a separate
    /// dictionary keyed friend_mid.
    /// </summary>
    public class GetListParams : SnsId
    {
        public string[] installedFriends;
        public GetListParams(string[] installedFriends = null) { this.installedFriends = installedFriends; }
    }
}
