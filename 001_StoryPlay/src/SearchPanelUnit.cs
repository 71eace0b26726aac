/*
 * Searches for users to send friend requests to, either as a candidate list (recommended,
 * newcomers or game friends) or as a single user found by numeric id. The pulldown drives
 * onSearchModeChange, which sets the shared searchParams and queues get_candidate_list on the
 * ApiRequest kept from PreRequest. request_ResultReceived then either fills the single
 * idSearchResult row, when the id panel is active, or redraws from
 * FriendDataManager.I.candidateList. Sending a request runs onRequestFriend (duplicate checks and
 * confirmation), then onConfirm (friend cap and the apply call), then requestApplyResult, which
 * moves the user into requestList and refreshes requestPanel. onGoPlay opens a user's page and
 * takes the friend path when the user is already a friend.
 */
using UnityEngine;
using System.Collections;
using LGUnity;
using System.Collections.Generic;
using System;

/// <summary>
/// 仲間検索パネルユニット
/// </summary>
public class SearchPanelUnit : UnitBehaviour
{
	/// <summary>
	/// Equals the value of SearchType.LGSearch, so this pulldown index is handled before the switch
	/// on SearchType.
	/// </summary>
	private const int LG_FRIEND_SEARCH_SELECTION = 3;	// LGフレンド検索の表現モード

	public class SearchParams : SnsId
	{
		/// <summary>
		/// 0:おすすめの方, 1:新規の方, 2:LGフレンド
		/// </summary>
		public int cond;
		/// <summary>
		/// Defaults to 20 and is not changed anywhere in this class.
		/// </summary>
		public int limit;
		/// <summary>
		/// LGサービス認証会員IDリスト
		/// </summary>
		public string[] lg_user_mid = null;

		public SearchParams(int cond = 0, int limit = 20, string[] lg_user_mid = null)
		{
			this.cond = cond;
			this.limit = limit;
			this.lg_user_mid = lg_user_mid;
		}
	}

	public class SearchIDParams : SnsId
	{
		/// <summary>
		/// Numeric user id parsed from the text typed into searchID.
		/// </summary>
		public int search_sns_id;

		public SearchIDParams(int id)
		{
			this.search_sns_id = id;
		}
	}

	public class RequestParams : SnsId
	{
		/// <summary>
		/// Id of the user to send the request to, taken from the row stored in requestEntry.
		/// </summary>
		public int request_sns_id;

		public RequestParams(int id)
		{
			this.request_sns_id = id;
		}
	}

	/// <summary>
	/// Pulldown indices are cast straight to this enum. LGSearch is handled before the switch, and
	/// SearchTypeMax or any other value falls through the switch with no case.
	/// </summary>
	public enum SearchType
	{
		Recommendation = 0,
		NewComer,
		IDSearch,
		LGSearch,
		SearchTypeMax
	}

	#region member variables

	public PullDownMenu			searchSortOptions;
	public FriendListController	searchList;
	public RequestPanelUnit		requestPanel;
	public GameObject			listSearch;
	public GameObject			idSearch;
	public UILabel				selfID;
	public UIInput				searchID;
	public GameObject			idSearchResult;
	public Popup3DAnimator		confirmRequest;
	public Popup3DAnimator		idError;
	public Popup3DAnimator		requestError;

	/// <summary>
	/// Optional button; OtherSearchButtonActive skips it when it is not assigned.
	/// </summary>
	[SerializeField]
	private GameObject otherSearch;

	private GameObject popupInstance;

	private FriendController friendCtrl;
	private ApiRequest request;
	private GameObject requestEntry;

	/// <summary>
	/// A single instance shared by every list search, so cond and lg_user_mid carry over between
	/// calls; onSearchAgain repeats whichever cond was set last.
	/// </summary>
	private SearchParams searchParams = new SearchParams();
	private string friendName = string.Empty;

	#endregion

	#region delegate
	public delegate void OnEndDialogDelegate();

	public event OnEndDialogDelegate OnEndDialogEvent;
	#endregion

	private void OtherSearchButtonActive(bool active){
		if(otherSearch != null){
			otherSearch.SetActive(active);
		}
	}

	private void Start()
	{
		searchSortOptions.onSelectEvent += onSearchModeChange;

		// searchParams にLGフレンドのLG service API ユーザーIDを設定
		IList<LGUnityFriendModel> lgFriendList = SOLBENEXDataManager.I.GetMyGameFriends();
		searchParams.lg_user_mid = new string[lgFriendList.Count];
		for (int i = 0; i < lgFriendList.Count; i++)
		{
			searchParams.lg_user_mid[i] = lgFriendList[i].mid;
		}
	}

	public override void PreRequest(ApiRequest request)
	{
		this.request = request;
		// Keeps the request so that later searches and applications can queue calls on it.
		request.AddPreRequest("/mate/friend/get_candidate_list", searchParams);
	}
	
	public override void OnRequestCompleted()
	{
		// friendCtrl is set only here, and the result handlers and IDSearch mode use it, so they
		// depend on this method having run first.
		friendCtrl = GameObject.Find("FriendController").GetComponent<FriendController>();

		searchList.setMaxFriendNumber(FriendDataManager.I.candidateList.Count);
		if (FriendDataManager.I.InvitePanelActiveFlag == false)
		{
			loadPage();
		}

		// 自分のIDをセットする
		selfID.text = LGInvitePanelUnit.SelfInviteCode;
	}
	
	/// <summary>
	/// Draws every candidate without paging, then repositions the grid after the rows are added.
	/// </summary>
	private void loadPage()
	{
		//紹介を空にする
		searchList.emptyGrid();

		//紹介の取得開始
		for (int i = 0; i < FriendDataManager.I.candidateList.Count; i++)
		{
			// 友達リストから、指定INDEXの友達データを取得する
			FriendDataManager.FriendData friend = FriendDataManager.I.candidateList[i];

			FriendListController.EntryData req = new FriendListController.EntryData();
			req.id = friend.snsid;				// 相手のユーザーID
			req.name = friend.firstName;		// 名前
			req.lastName = friend.lastName;		// 苗字
			req.friendNumber = friend.number;	// （友達の場合は友達の総数）
			req.friendNumberMax = friend.max_number;// （ログインユーザーの友達状況）自分の最大仲間数
			req.charm = friend.charm;			// charmパラメータ（＝メンバー管理ランキング）
			req.lastLogin = friend.lastLogin;	// 最終ログイン
			req.charID = friend.charID;			// 選択しているキャラクターのID
			req.welcome_comment = friend.welcome_comment;// 自己紹介部分
			req.battle_game_score = friend.battle_game_score;	// 仲良し度
			req.total_battle_game_score = friend.total_battle_game_score;// 仲良し累計値
			req.rankName = friend.rankName;		// ランキング（charm）上、現在何とかっていうタイトルか＝メンバー管理ランク名
			req.houseRankName = friend.houseRankName;// 仲良し度の進捗上、現在何とかっていうタイトルか＝仲良しランク名
			req.mid = friend.mid;				// LG serviceAPIで使用しているユーザーID
			req.pictureUrl = friend.pictureUrl;	// LINEのプロフィール画像URL
			req.displayName = friend.displayName;// LINEの名前
			searchList.addEntry(req);
		}
		searchList.Reposition();
	}

	/// <summary>
	/// 検索モードを変更する
	/// </summary>
	/// <param name="selection">セレクション</param>
	private void onSearchModeChange(int selection)
	{
		// Both panels are hidden first, and the chosen mode then turns one of them back on.
		idSearch.SetActive(false);
		listSearch.SetActive(false);
		SearchType type = (SearchType)selection;
		if(selection == LG_FRIEND_SEARCH_SELECTION)
		{// LGフレンド検索モード
			LoadingIconManager.I.ShowLoadingIconAnime();
			UIUtility.ShowBlocker(5000);
			// LGサービスの友達全員を取得し直す
			StartCoroutine(SOLBENEXDataManager.I.GetMyGameFriends_All((obj) => {
				searchParams.cond = 2;
				// LGフレンドリストIDをセットする
				IList<LGUnityFriendModel> lgFriendCount = SOLBENEXDataManager.I.GetMyGameFriends();
				searchParams.lg_user_mid = new string[lgFriendCount.Count];
				for (int i = 0; i < lgFriendCount.Count; i++)
				{
					searchParams.lg_user_mid[i] = lgFriendCount[i].mid;
				}
				// Read by request_ResultReceived and requestApplyResult to choose the empty-result
				// text specific to game friends.
				FriendDataManager.I.LGFilterFlagForSearch = true;

				this.request.AddPreRequest("/mate/friend/get_candidate_list", searchParams);
				this.request.ResultReceived += request_ResultReceived;
				StartCoroutine(this.request.SendRequests());
				listSearch.SetActive(true);
				OtherSearchButtonActive(true);
				return;
			}, true));
		}
		else
		{
			switch (type)
			{
			case SearchType.Recommendation:
				{
					LoadingIconManager.I.ShowLoadingIconAnime();
					UIUtility.ShowBlocker(5000);
					FriendDataManager.I.LGFilterFlagForSearch = false;
					listSearch.SetActive(true);
					searchParams.cond = 0;
					this.request.AddPreRequest("/mate/friend/get_candidate_list", searchParams);
					this.request.ResultReceived += request_ResultReceived;
					StartCoroutine(this.request.SendRequests());
					OtherSearchButtonActive(true);
				}
				break;
			case SearchType.NewComer:
				{
					LoadingIconManager.I.ShowLoadingIconAnime();
					UIUtility.ShowBlocker(5000);
					FriendDataManager.I.LGFilterFlagForSearch = false;
					searchParams.cond = 1;
					this.request.AddPreRequest("/mate/friend/get_candidate_list", searchParams);
					this.request.ResultReceived += request_ResultReceived;
					StartCoroutine(this.request.SendRequests());
					listSearch.SetActive(true);
					OtherSearchButtonActive(true);
				}
				break;
			// Only shows the id panel; no call is sent until onSearchById.
			case SearchType.IDSearch:
				{
					friendCtrl.setWarningTextActive(false);
					FriendDataManager.I.LGFilterFlagForSearch = false;
					OtherSearchButtonActive(false);
					idSearch.SetActive(true);
				}
				break;
			}
		}			
	}

	private IEnumerator request_ResultReceived(ApiRequest.ReceiveEvent arg)
	{
		// The id panel being active is what tells an id search apart from a list search.
		if (idSearch.activeInHierarchy == true)
		{
			friendCtrl.setWarningTextActive(false);
			idSearchResult.SetActive(true);

			FriendListController.Entry entry = idSearchResult.GetComponent<FriendListController.Entry>();
			if(entry == null)
			{
				// Adds the row component when the result object does not have one yet.
				entry = idSearchResult.AddComponent<FriendListController.Entry>();
			}

			// 検索した相手のデータ
			FriendDataManager.FriendData data = FriendDataManager.I.searchResult;

			// A missing searchResult means no user has the typed id, so the row is hidden and a
			// not-found popup is shown.
			if (data == null) // IDがデタラメ
			{
				idSearchResult.SetActive(false);
				PopupUtility.ShowSmallOkPopup("NotFoundPopup", "", "該当のユーザーデータが存在しません\n入力したユーザーIDをよくご確認下さい");
			}
			else // 1人ヒット
			{
				entry.Id = data.snsid;
				entry.Name = data.firstName;
				entry.LastName = data.lastName;
				entry.Charm = data.charm;
				entry.LastLogin = data.lastLogin;
				entry.CharID = data.charID;
				entry.FriendNumber = data.number;
				entry.BattleGameScore = data.battle_game_score;
				entry.TotalBattleGameScore = data.total_battle_game_score;
				entry.RankName = data.rankName;
				entry.HouseRankName = data.houseRankName;
				entry.WelcomeComment = data.welcome_comment;
				// The row refreshes its display using the user's maximum friend count.
				entry.UpdateValues(data.max_number);
			}
		}
		else
		{	// 検索モードのとき
			// An empty list shows the game-friend message when that filter is on, and the general
			// message otherwise.
			if(FriendDataManager.I.candidateList.Count == 0){
				// LG仲間検索モードのとき
				if(FriendDataManager.I.LGFilterFlagForSearch == true){
					friendCtrl.noneLGSearchText(true);
				}
				// LG仲間検索モードではないとき
				else{
					friendCtrl.noneSearchText(true);
				}
			} else {
				friendCtrl.setWarningTextActive(false);
			}
			loadPage();
		}

		// Unsubscribes so that each send triggers this handler once, and hides the blocker shown
		// by the caller.
		this.request.ResultReceived -= request_ResultReceived;
		UIUtility.HideBlocker();

		yield break;
	}
	public void onSearchAgain()
	{
		// LGフレンド検索の際は、フレンドリストの再取得とモード切替を行う
		if (searchParams.cond == 2){
			LoadingIconManager.I.ShowLoadingIconAnime();
			UIUtility.ShowBlocker(5000);
			// LGサービスの全員を取得し直す
			StartCoroutine(SOLBENEXDataManager.I.GetMyGameFriends_All((obj) => {
				// LGフレンドIDをセットする
				IList<LGUnityFriendModel> lgFriendCount = SOLBENEXDataManager.I.GetMyGameFriends();
				searchParams.lg_user_mid = new string[lgFriendCount.Count];
				for (int i = 0; i < lgFriendCount.Count; i++){
					searchParams.lg_user_mid[i] = lgFriendCount[i].mid;
				}
				this.request.AddPreRequest("/mate/friend/get_candidate_list", searchParams);
				this.request.ResultReceived += request_ResultReceived;
				StartCoroutine(this.request.SendRequests());
				return;
			}, true));
		}else{
			// LGフレンドリストIDを空にする
			searchParams.lg_user_mid = null;
			this.request.AddPreRequest("/mate/friend/get_candidate_list", searchParams);
			this.request.ResultReceived += request_ResultReceived;
			LoadingIconManager.I.ShowLoadingIconAnime();
			UIUtility.ShowBlocker(5000);
			StartCoroutine(this.request.SendRequests());
		}
	}

	public void onGoPlay(GameObject obj)
	{
		Debug.Log(obj.name);
		FriendListController.Entry req = obj.GetComponent<FriendListController.Entry>();
		if(req != null)
		{
			// If the user is already a friend, the row takes their greeting state and the friend
			// page opens through SetFriendEntry; the method then returns early.
			foreach(FriendDataManager.FriendData data in FriendDataManager.I.friendList){
				if(data.snsid == req.Id){
					req.GreetingDone = data.isGreetingDone;
					FriendMyPageStartManager.I.SetFriendEntry(req,true);
					FadeController.loadFriendMyPageScene();
					return;
				}
			}
			// 選択したエントリからIDを取得する
			FriendMyPageStartManager.I.GetViewSnsId = req.Id;
			FriendMyPageStartManager.I.FriendEnable = false;
			FriendMyPageStartManager.I.AlreadyFriendFlag = false;
			// Marks the page as having a pending request when this user's id is in requestList.
			foreach(FriendDataManager.FriendData data in FriendDataManager.I.requestList){
				if(data.snsid == req.Id){
					FriendMyPageStartManager.I.AlreadyFriendFlag = true;
				}
			}
			FriendMyPageStartManager.I.Name = req.Name;
			FriendMyPageStartManager.I.FullName = req.LastName + " " + req.Name + "さん";
			FriendMyPageStartManager.I.Charam = req.Charm;
			FriendMyPageStartManager.I.Loveness = req.BattleGameScore;
			FriendMyPageStartManager.I.TotalLoveness = req.TotalBattleGameScore;
			FriendMyPageStartManager.I.RankName = req.RankName;
			FriendMyPageStartManager.I.HouseRankName = req.HouseRankName;
			FriendMyPageStartManager.I.Welcome_comment = req.WelcomeComment;                     // コメント
			FriendMyPageStartManager.I.CharacterId = req.CharID;
			FadeController.loadFriendMyPageScene();
		}
	}

	/// <summary>
	/// 既に仲間です。申請は無理
	/// </summary>
	public void ErrorAlreadyFriend()
	{
		if (this.popupInstance != null)
		{
			GameObject.Destroy(this.popupInstance);
		}
		CreatePopupParam param = new CreatePopupParam();
		param.titleFontSize = 28;
		param.titleColor = ScriptPopupController.TextColor.Negative;
		param.titleFont = EScriptPopupFont.Yugasou;
		param.bodySpaceY = 10;
		param.bodyFontSize = 21;
		param.bodyColor = ScriptPopupController.TextColor.Black;
		param.showIcon = true;
		param.panelDepth = 50;
		param.bottomAnchor = -224;
		param.topAnchorOffset = -195;
		param.name = "IDError";
		param.title = "仲間申請エラー";
		param.body = "申請したユーザーとは\nすでに仲間になっています";
		this.popupInstance = PopupUtility.ShowMiddleYesPopup(param);
	}
	
	public void onRequestFriend(GameObject obj)
	{
		FriendListController.Entry req = obj.GetComponent<FriendListController.Entry>();
		// A user with a pending request gets the requestError popup, and a user who is already a
		// friend gets ErrorAlreadyFriend; in either case no confirmation is shown.
		foreach(FriendDataManager.FriendData data in FriendDataManager.I.requestList)
		{
			if(data.snsid == req.Id){
				requestError.showPopup();
				return;
			}
		}
		foreach(FriendDataManager.FriendData data in FriendDataManager.I.friendList)
		{
			if(data.snsid == req.Id){
				ErrorAlreadyFriend();
				return;
			}
		}
		string body = "[e10065]{0}[000000]さんに仲間申請します\nよろしいですか？";
		friendName = req.Name;
		body = string.Format(body, friendName);

		// Stored for onConfirm and requestApplyResult; it may be idSearchResult, which
		// requestApplyResult checks by reference.
		requestEntry = obj;

		UILabel label = confirmRequest.transform.Find("BodyLabel").GetComponent<UILabel>();
		label.text = body;
		confirmRequest.showPopup();

		Debug.Log(obj.name);
	}

	public void onConfirm()
	{
		// Cap check: with a maximum of 30 and 30 friends, no call is sent and an error popup is
		// shown instead.
		if(FriendDataManager.I.friendList.Count < UserManager.I.Me.MaxFriendCount)
		{
			int id = requestEntry.GetComponent<FriendListController.Entry>().Id;

			this.request.AddPreRequest("/mate/request/apply", new SearchPanelUnit.RequestParams(id));
			this.request.ResultReceived += requestApplyResult;
			// Assigned with =, so only this panel's CreatePopUp runs after a successful apply.
			this.OnEndDialogEvent = CreatePopUp;
			StartCoroutine(this.request.SendRequests());
		}
		else
		{
			confirmRequest.hidePopup();
			// Uses Unity's object-to-bool conversion, which is false both for null and for a
			// destroyed object.
			if (this.popupInstance)
			{
				GameObject.Destroy(this.popupInstance);
			}
			this.popupInstance = FriendDataManager.ShowFriendRequestErrorPopup();
		}
	}

	/// <summary>
	/// リクエスト適用の結果
	/// </summary>
	/// <param name="evt">イベント</param>
	/// <returns>結果</returns>
	private IEnumerator requestApplyResult(ApiRequest.ReceiveEvent evt)
	{
		this.request.ResultReceived -= requestApplyResult;

		// Stays 0 and is written to the candidate's requestID.
		int requestID = 0;
		// Reference comparison: true only when the apply came from the single id-search row.
		bool searchByIdUsed = this.requestEntry == this.idSearchResult;

		// IDサーチは特殊な処理をする
		if( evt.Success && searchByIdUsed ){
			// The id-search path stamps the request time, appends searchResult to requestList,
			// clears searchResult and hides the row.
			FriendDataManager.I.searchResult.requested = DateTime.Now;
			FriendDataManager.I.requestList.Add(FriendDataManager.I.searchResult);
			FriendDataManager.I.searchResult = null;
			requestEntry.SetActive(false);
		}else if( evt.Success ){
			int snsID = requestEntry.GetComponent<FriendListController.Entry>().Id;
			// findByID is called twice on candidateList before moveFriend moves the user into
			// requestList.
			FriendDataManager.findByID(FriendDataManager.I.candidateList, snsID).requestID = requestID;
			FriendDataManager.findByID(FriendDataManager.I.candidateList, snsID).requested = DateTime.Now;
			// The local lists are updated only when the server reports success, as is the success
			// popup.
			FriendDataManager.moveFriend(FriendDataManager.I.candidateList, FriendDataManager.I.requestList, snsID);
			searchList.removeEntry(requestEntry);
		}

		// Refreshes the request panel's pages and rows whatever evt.Success reports.
		requestPanel.OnRequestCompleted();

		// 片付け開始
		if(FriendDataManager.I.candidateList.Count == 0){
			// LG仲間検索モードのとき(テキスト=該当ユーザーはいません)
			if(FriendDataManager.I.LGFilterFlagForSearch == true){
				friendCtrl.noneLGSearchText(true);				
			}
			// 入力したIDによる申請の場合
			else if(searchByIdUsed == true)
			{
				friendCtrl.setWarningTextActive(false);
			}else{
				friendCtrl.noneSearchText(true);
			}
		}else{
			friendCtrl.setWarningTextActive(false);
		}
		// Redraws the candidate list, which no longer contains the user after a successful
		// list-search apply.
		loadPage();

		confirmRequest.hidePopup();

		if (evt.Success && OnEndDialogEvent != null)
		{
			OnEndDialogEvent();

			OnEndDialogEvent = null;
		}

		yield break;
	}

	public void onSearchById()
	{
		// 自分のIDを入力した場合
		if(this.searchID.value == this.selfID.text){
			// エラーポップアップを表示
			idError.showPopup();
			return ;
		}
		int id;
		// Input that is not a whole number is ignored without any message, and no call is sent.
		if(Int32.TryParse(searchID.value, out id))
		{
			this.request.AddPreRequest("/mate/friend/search", new SearchPanelUnit.SearchIDParams(id));
			// Uses the same handler as list searches; the id panel is active here, so the
			// single-row branch runs.
			this.request.ResultReceived += request_ResultReceived;
			StartCoroutine(this.request.SendRequests());
		}
	}

	public void CreatePopUp()
	{
		// Replaces any open popup so that only one confirmation popup is shown.
		if (this.popupInstance != null)
		{
			GameObject.Destroy(this.popupInstance);
		}

		string body = string.Format("[E20065]{0}さん[-][000000]に仲間申請しました[-]", this.friendName);
		this.popupInstance = PopupUtility.ShowAutoPopup(" ", body);
	}

}
