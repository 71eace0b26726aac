/*
 * Drives a panel that lists pending incoming friend requests ten per page, with a sort menu and
 * accept and deny actions. PreRequest queues the fetch of the waiting list on a shared ApiRequest
 * and keeps that request, so it must run before any accept or deny. OnRequestCompleted then sets
 * the page count and redraws. Accept and deny first store the clicked row in entry and friendName
 * and ask for confirmation. A one-shot result handler then updates the FriendDataManager lists,
 * refreshes the panel and fires rq, which holds the result popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitingPanelUnit : UnitBehaviour
{
	/// <summary>
	/// Only the installedFriends array of this type is used, copied into the request dictionary
	/// sent by PreRequest.
	/// </summary>
	public class GetListParams : SnsId
	{
		public string[] installedFriends;

		public GetListParams(string[] installedFriends = null)
		{
			this.installedFriends = installedFriends;
		}
	}

	/// <summary>
	/// Serves both the accept and the deny calls, carrying the row's Id as send_request_sns_id.
	/// </summary>
	public class AcceptParams : SnsId
	{
		public int send_request_sns_id;

		public AcceptParams(int requestID)
		{
			send_request_sns_id = requestID;
		}
	}

	public delegate void OnEndDialogDelegate();

	public PullDownMenu waitingSortOptions;

	public FriendListController waitingList;

	public FriendsPanelUnit friendPanel;

	public PagerController pager;

	private GameObject popupInstance;

	private ApiRequest request;

	private GameObject entry;

	private string friendName = string.Empty;

	private List<LGUnity.LGUnityFriendModel> lineFriendList = new List<LGUnity.LGUnityFriendModel>();

	public bool is_not_lgfriend_flag;

	/// <summary>
	/// Backing delegate for OnEndDialogEvent; acceptRequest and onRefuse assign it directly,
	/// replacing any subscribers, and the result handlers clear it after one call.
	/// </summary>
	private OnEndDialogDelegate rq;

	public event OnEndDialogDelegate OnEndDialogEvent
	{
		add
		{
			rq = (OnEndDialogDelegate)Delegate.Combine(rq, value);
		}
		remove
		{
			rq = (OnEndDialogDelegate)Delegate.Remove(rq, value);
		}
	}

	protected override void Start()
	{
		base.Start();
		waitingSortOptions.onSelectEvent += onSortChange;
        // The pager passes a 1-based page number to loadPage.
        pager.pageChanged += new PageControllerEventHandler(loadPage);
	}

	public override void PreRequest(ApiRequest request)
	{
		GetListParams getListParams = new GetListParams();
		// Gathers the mid of every game friend so the server call receives them under
		// "friend_mid".
		lineFriendList = SOLBENEXDataManager.I.GetMyGameFriends();
		getListParams.installedFriends = new string[lineFriendList.Count];
		for (int i = 0; i < lineFriendList.Count; i++)
		{
			getListParams.installedFriends[i] = lineFriendList[i].mid;
		}
		// Stored so later accept and deny calls queue onto this same request.
		this.request = request;
		request.AddPreRequest("/mate/request/get_wait_accept_list", new Dictionary<string, object>
		{
			{
				"friend_mid",
				getListParams.installedFriends
			}
		});
	}

	public override void OnRequestCompleted()
	{
		waitingList.setMaxFriendNumber(FriendDataManager.I.waitingList.Count);
		// Rounds the page count up. For example, 23 entries give 2 + 1 = 3 pages, and 0 entries
		// give 0, which is raised to 1.
		var maxPages = FriendDataManager.I.waitingList.Count / 10;
		maxPages += FriendDataManager.I.waitingList.Count % 10 <= 0 ? 0 : 1;
		if (maxPages <= 0)
		{
			maxPages = 1;
		}
		pager.updateMaxPages(maxPages);
		// The redraw is skipped while the invite panel is active, but the page count is still
		// updated.
		if (!FriendDataManager.I.InvitePanelActiveFlag)
		{
			loadPage(pager.getCurrentPage());
		}
		FriendDataManager.I.IsChangeFriendData(true);
	}

	private void loadPage(int page)
	{
		// Converts to a 0-based page, so page 2 shows indices 10 to 19.
		page--;
		int flag = 0;
		waitingList.emptyGrid();
		int i = 0;
		while (true)
		{
			if (i < 10)
			{
				int num = page * 10 + i;
				if (FriendDataManager.I.waitingList.Count == 0)
				{
					is_not_lgfriend_flag = true;
				}
				if (num >= FriendDataManager.I.waitingList.Count)
				{
					break;
				}
				FriendDataManager.FriendData friendData = FriendDataManager.I.waitingList[num];
				// With the filter on, entries whose mid is "UNKNOWN" or null are skipped. The skip
				// still uses up one of the ten slots, so a page can show fewer rows. flag counts
				// skips on this page only, and the "none" text is shown only when that count
				// equals the whole list's size.
				if (FriendDataManager.I.LGFilterFlagForWaiting)
				{
					if (friendData.mid == "UNKNOWN" || friendData.mid == null)
					{
						flag++;
						if (flag == FriendDataManager.I.waitingList.Count)
						{
							is_not_lgfriend_flag = true;
							GameObject.Find("FriendController").GetComponent<FriendController>().noneSearchText(is_not_lgfriend_flag);
						}
						else
						{
							is_not_lgfriend_flag = false;
						}
						i++;
						// continue bypasses the i++ at the loop's end, so i is advanced here
						// instead.
						continue;
					}
					is_not_lgfriend_flag = false;
				}

				// Copies the stored friend record into a row entry for the list controller.
				FriendListController.EntryData item = new FriendListController.EntryData();
				item.id = friendData.snsid;
				item.requestID = friendData.requestID;
				item.name = friendData.firstName;
				item.lastName = friendData.lastName;
				item.friendNumber = friendData.number;
				item.friendNumberMax = friendData.max_number;
				item.charm = friendData.charm;
				item.lastLogin = friendData.lastLogin;
				item.requested = friendData.requested;
				item.charID = friendData.charID;
				item.welcome_comment = friendData.welcome_comment;
				item.battle_game_score = friendData.battle_game_score;
				item.total_battle_game_score = friendData.total_battle_game_score;
				item.rankName = friendData.rankName;
				item.houseRankName = friendData.houseRankName;
				item.mid = friendData.mid;
				item.pictureUrl = friendData.pictureUrl;
				item.displayName = friendData.displayName;
				waitingList.addEntry(item);
			}
			else
			{
				return;
			}
			i++;
		}
	}

	private void onSortChange(int selection)
	{
		// A selection outside 0 to 4 keeps the Login default.
		FriendDataManager.SortOrder sortOrder = FriendDataManager.SortOrder.Login;
		int num = selection;
		switch (num)
		{
		case 0:
			sortOrder = FriendDataManager.SortOrder.Login;
			break;
		case 1:
			sortOrder = FriendDataManager.SortOrder.Charm;
			break;
		case 2:
			sortOrder = FriendDataManager.SortOrder.OldRequest;
			break;
		case 3:
			sortOrder = FriendDataManager.SortOrder.NewRequest;
			break;
		case 4:
			sortOrder = FriendDataManager.SortOrder.LGFriend;
			break;
		}
		// The LGFriend choice turns on the mid filter and uses its own sort. Any other choice
		// clears the filter and the flag, sets the "none" text from whether the list is empty, and
		// then sorts the waiting list.
		if (sortOrder == FriendDataManager.SortOrder.LGFriend)
		{
			FriendDataManager.I.LGFilterFlagForWaiting = true;
			FriendDataManager.I.sortLGFriendList();
		}
		else
		{
			FriendDataManager.I.LGFilterFlagForWaiting = false;
			is_not_lgfriend_flag = false;
			GameObject.Find("FriendController").GetComponent<FriendController>().noneSearchText(FriendDataManager.I.waitingList.Count == 0);
			FriendDataManager.I.sortWaitingList(sortOrder);
		}
		loadPage(pager.getCurrentPage());
	}

	public void onAcceptRequest(GameObject obj)
	{
		entry = obj;
		// The clicked row and its name are kept so the Yes answer, routed through onRequestYesNo,
		// knows which request to accept.
		string text = "[e10065]{0}[000000]さんからの\n仲間申請を承認しますか？";
		friendName = obj.GetComponent<FriendListController.Entry>().Name;
		text = string.Format(text, friendName);
		PopupUtility.ShowSmallYesNoPopup("WaitPopup", string.Empty, text, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, onRequestYesNo);
	}

	public void acceptRequest()
	{
		int maxFriendCount = UserManager.I.Me.MaxFriendCount;
		int count = FriendDataManager.I.friendList.Count;
		// Accepts only while below the friend cap. For example, 49 friends of a maximum of 50
		// proceeds, while 50 shows the error popup.
		if (count < maxFriendCount)
		{
			int id = entry.GetComponent<FriendListController.Entry>().Id;
			request.AddPreRequest("/mate/request/accept", new AcceptParams(id));
			// Subscribed before sending; the handler removes itself on its first result.
			request.ResultReceived += requestAcceptResult;
			StartCoroutine(request.SendRequests());
			friendName = entry.GetComponent<FriendListController.Entry>().Name;
			rq = CreateYesPopUp;
		}
		else
		{
			if (popupInstance != null)
			{
				UnityEngine.Object.Destroy(popupInstance);
			}
			popupInstance = FriendDataManager.ShowFriendRequestErrorPopup();
		}
	}

	private IEnumerator requestAcceptResult(ApiRequest.ReceiveEvent evt)
	{
		// Removed first so later calls on the shared request don't trigger this handler again.
		request.ResultReceived -= requestAcceptResult;
		int snsID = entry.GetComponent<FriendListController.Entry>().Id;
		string request_user_mid = entry.GetComponent<FriendListController.Entry>().mid;
		// A row with a mid is recorded in tmp_lgFriendList and inserted at the front of
		// lgFriendList. A row without one is appended to the end. Both lookups search waitingList,
		// so they run before moveFriend.
		if (request_user_mid != null)
		{
			FriendDataManager.FriendData lg_request_user = FriendDataManager.findByID(FriendDataManager.I.waitingList, snsID);
			FriendDataManager.I.tmp_lgFriendList.Add(lg_request_user);
			FriendDataManager.I.lgFriendList.Insert(0, lg_request_user);
		}
		else
		{
			FriendDataManager.FriendData request_user = FriendDataManager.findByID(FriendDataManager.I.waitingList, snsID);
			FriendDataManager.I.lgFriendList.Add(request_user);
		}
		FriendDataManager.moveFriend(FriendDataManager.I.waitingList, FriendDataManager.I.friendList, snsID);
		// Refreshes both the friends panel and this panel, so each recomputes its paging from the
		// updated lists.
		friendPanel.OnRequestCompleted();
		OnRequestCompleted();
		if (FriendDataManager.I.waitingList.Count == 0)
		{
			GameObject.Find("FriendController").GetComponent<FriendController>().noneSearchText(true);
		}
		// The lists above are updated whatever the outcome, but the result popup shows only on
		// success, and only once.
		if (evt.Success && rq != null)
		{
			rq();
			rq = null;
		}
		yield break;
	}

	public CreatePopupParam SettingRefuseParam(ScriptPopupButtonHandler callback, int panelDepth = 50)
	{
		// The panelDepth argument is not passed on; 50 is always used. The body text reads
		// friendName, so callers set it first. A null from the common builder is returned
		// unchanged.
		CreatePopupParam createPopupParam = FriendDataManager.SettingPopupParamCommon(callback, 50);
		if (createPopupParam != null)
		{
			createPopupParam.name = "ConfirmDelete";
			createPopupParam.title = "仲間申請拒否の確認";
			string text = "[e20065]{0}[000000]さん";
			text = string.Format(text, friendName);
			createPopupParam.body = text + "[000000]からの仲間申請を\n本当に拒否しますか？[-]";
		}
		return createPopupParam;
	}

	public void onRefuseRequest(GameObject obj)
	{
		entry = obj;
		friendName = obj.GetComponent<FriendListController.Entry>().Name;
		CreatePopupParam item = SettingRefuseParam(onRefuse);
		// Kept so that the No branch of onRefuse can destroy this popup.
		popupInstance = PopupUtility.ShowMiddleYesNoPopup(item);
	}

	public void onRefuse(ScriptPopupButton btn)
	{
		if (btn == ScriptPopupButton.Yes)
		{
			int id = entry.GetComponent<FriendListController.Entry>().Id;
			request.AddPreRequest("/mate/request/deny", new AcceptParams(id));
			request.ResultReceived += requestDenyResult;
			StartCoroutine(request.SendRequests());
			friendName = entry.GetComponent<FriendListController.Entry>().Name;
			rq = CreateNoPopUp;
		}
		else
		{
			UnityEngine.Object.Destroy(popupInstance);
		}
	}

	private IEnumerator requestDenyResult(ApiRequest.ReceiveEvent evt)
	{
		request.ResultReceived -= requestDenyResult;
		int snsID = entry.GetComponent<FriendListController.Entry>().Id;
		// Drops the denied row from waitingList before the redraw, so the page count shrinks with
		// it.
		FriendDataManager.removeByID(FriendDataManager.I.waitingList, snsID);
		OnRequestCompleted();
		if (FriendDataManager.I.waitingList.Count == 0)
		{
			GameObject.Find("FriendController").GetComponent<FriendController>().noneSearchText(true);
		}
		if (evt.Success && rq != null)
		{
			rq();
			rq = null;
		}
		yield break;
	}

	private void onRequestYesNo(ScriptPopupButton btn)
	{
		switch (btn)
		{
		// Only Yes acts; No leaves the lists and popups untouched.
		case ScriptPopupButton.Yes:
			acceptRequest();
			break;
		case ScriptPopupButton.No:
			break;
		}
	}

	public void CreateYesPopUp()
	{
		// Replaces any existing popup with a self-closing notice naming the new friend.
		if (popupInstance != null)
		{
			UnityEngine.Object.Destroy(popupInstance);
		}
		string text = string.Format("[E20065]{0}さん[-][000000]と仲間になりました[-]", friendName);
		popupInstance = PopupUtility.ShowAutoPopup(" ", text, 18, 70);
	}

	public void CreateNoPopUp()
	{
		// Same pattern as CreateYesPopUp, but reports the denial.
		if (popupInstance != null)
		{
			UnityEngine.Object.Destroy(popupInstance);
		}
		string text = string.Format("[E20065]{0}さん[-][000000]からの申請を拒否しました[-]", friendName);
		popupInstance = PopupUtility.ShowAutoPopup(" ", text, 18, 70);
	}
}
