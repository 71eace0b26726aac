/*
 * Shows the player's pending friend requests as a paged list of ten rows per page, and lets the
 * player open a requester's page or withdraw a request. The host calls PreRequest to queue the
 * pending-list call with the player's game-friend mids. After the response has filled
 * FriendDataManager.I.requestList, it calls OnRequestCompleted, which recomputes the page count,
 * sorts the list and draws the current page. The sort pulldown and the pager also end in loadPage.
 * Withdrawing takes three steps: onCancelRequest remembers the row and asks for confirmation,
 * onConfirm sends the cancel call on the ApiRequest kept from PreRequest, and requestCancelResult
 * removes the row locally and redraws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LGUnity;

/// <summary>
/// 仲間申請UnitBehaviour
/// </summary>
public class RequestPanelUnit : UnitBehaviour
{
	/// <summary>
	/// キャンセルリクエストタイプ
	/// </summary>
	public class CancelParams : SnsId
	{
		/// <summary>
		/// Id of the other user in the request being withdrawn; onConfirm fills it from the stored
		/// entry's Id.
		/// </summary>
		public int request_sns_id;

		public CancelParams(int id)
		{
			this.request_sns_id = id;
		}
	}

	/// <summary>
	/// リクエストリストの開始タイプ
	/// </summary>
	public class GetListParams: SnsId
	{
		/// <summary>
		/// PreRequest fills this array, but it sends the mids under the key friend_mid in a
		/// dictionary rather than sending this object.
		/// </summary>
		public string[] installedFriends;

		public GetListParams(string[] installedFriends = null)
		{
			this.installedFriends = installedFriends;
		}
	}

	#region member variables

	/// <summary>
	/// プルダウンメニュー
	/// </summary>
	public PullDownMenu			requestSortOptions;
	
	/// <summary>
	/// 仲間リスト（要求リスト）
	/// </summary>
	public FriendListController	requestList;
	
	/// <summary>
	/// ページャー
	/// </summary>
	public PagerController		pager;
	
	/// <summary>
	/// キャンセル確認ポップアップ
	/// </summary>
	public Popup3DAnimator	confirmCancel;
	
	/// <summary>
	/// ポップアップインスタンス
	/// </summary>
	private GameObject popupInstance;

	/// <summary>
	/// 仲間リスト検索API
	/// </summary>
	private ApiRequest			request;
	
	/// <summary>
	/// The list row whose cancel button was pressed. onCancelRequest sets it, and onConfirm and
	/// requestCancelResult read it, so those two depend on onCancelRequest running first.
	/// </summary>
	private GameObject			entry;
	
	/// <summary>
	/// 仲間申請に仲間ではいない人がいる
	/// </summary>
	public bool is_not_lgfriend_flag = false;
	
	/// <summary>
	/// ソート順
	/// </summary>
	private FriendDataManager.SortOrder order;
		
	/// <summary>
	/// 相手の名前
	/// </summary>
	private string friendName = string.Empty;

	/// <summary>
	/// LINEの友達リスト（LG Service API）
	/// </summary>
	private List<LGUnityFriendModel> lineFriendList = new List<LGUnityFriendModel>();

	#endregion

	#region delegate
	public delegate void OnEndDialogDelegate();

	/// <summary>
	/// onConfirm assigns this with =, which replaces any earlier handler. requestCancelResult fires
	/// it only on success and then clears it, so each withdrawal shows at most one completion
	/// popup.
	/// </summary>
	public event OnEndDialogDelegate OnEndDialogEvent;
	#endregion

	#region mono methods

	/// <summary>
	/// シーンを開始する
	/// </summary>
	protected override void Start()
	{
		base.Start();

		// Both handlers end in loadPage, so changing the sort or the page redraws the visible
		// rows.
		requestSortOptions.onSelectEvent += onSortChange;
		pager.pageChanged += loadPage;
	}

	#endregion

	#region public methods

	/// <summary>
	/// リクエスト前の処理
	/// </summary>
	public override void PreRequest(ApiRequest request)
	{
		GetListParams p = new GetListParams();
		// Mids are copied in list order; with no game friends the array is empty and the call
		// still goes out.
		lineFriendList = SOLBENEXDataManager.I.GetMyGameFriends();
		p.installedFriends = new string[lineFriendList.Count];
		for (int i = 0; i < lineFriendList.Count; i++){
			p.installedFriends[i] = lineFriendList[i].mid;
		}

		// Kept so that onConfirm can queue the cancel call on the same ApiRequest later.
		this.request = request;
		request.AddPreRequest("/mate/request/get_pending_list", new Dictionary<string, object>() { { "friend_mid", p.installedFriends } });
	}
	
	/// <summary>
	/// リクエストを完了する
	/// </summary>
	public override void OnRequestCompleted()
	{
		requestList.setMaxFriendNumber(FriendDataManager.I.requestList.Count);

		// Ceiling division by ten: 25 requests give 2 pages plus 1 for the remainder, so 3 pages;
		// 20 requests give exactly 2.
		int count = FriendDataManager.I.requestList.Count / 10; // ページの数。 1ページあたり10件
		count += (FriendDataManager.I.requestList.Count % 10) > 0 ? 1 : 0; // 端数がある場合は、ページ数+1
		// With 0 requests the count is 0, so it is forced to 1 and the pager always has a page to
		// show.
		if(count <= 0){ // 0件以下 ページの件数が存在しない場合は1ページ目
			count = 1;
		}

		pager.updateMaxPages(count);

		// Uses the order last chosen in onSortChange, or the enum's default value before any
		// choice.
		FriendDataManager.I.sortRequestList(order);

		// While the invite panel is active, drawing is skipped; the rows appear on the next sort
		// change or page change.
		if (FriendDataManager.I.InvitePanelActiveFlag == false)
		{
			loadPage(pager.getCurrentPage());
		}
	}
	
	/// <summary>
	/// ページを読み込む
	/// </summary>
	/// <param name="page">ページ</param>
	private void loadPage(int page)
	{
		// Pager pages start at 1, so the page is made zero-based: page 2 becomes 1 and covers
		// indices 10 to 19.
		page--;
		int count = 0;

		//仲間リストを空にする
		requestList.emptyGrid();
		
		// 1ページ分（10件）を表示する
		for (int i = 0; i < 10; ++i)
		{
			// 表示開始位置
			int index = page * 10 + i;

			// 仲間リストが0件の場合
			if(FriendDataManager.I.requestList.Count == 0){
				// 仲間ではないフラグtrue
				is_not_lgfriend_flag = true;
			}

			// 表示開始位置が仲間リストの数を超えた場合
			if (index >= FriendDataManager.I.requestList.Count)
			{
				// The last page stops early; for example, 25 requests on page 3 show indices 20 to
				// 24 only.
				break;
			}
			
			// 友達リストから、指定INDEXの友達データを取得する
			FriendDataManager.FriendData friend = FriendDataManager.I.requestList[index];
			// 仲間ではないユーザーを表示しないフラグがtrueの場合
			if(FriendDataManager.I.LGFilterFlagForRequest == true){
				// ユーザーとして存在しない
				if(friend.mid == "UNKNOWN" || friend.mid == null){
					// 存在しないユーザーのカウント++
					count++;

					// カウント数とリクエスト全体数が一致する場合
					if(count == FriendDataManager.I.requestList.Count){
						// 仲間ではないフラグtrue
						is_not_lgfriend_flag = true;
						// 画面に該当なしのテキストを表示
						GameObject.Find("FriendController").GetComponent<FriendController>().noneSearchText(is_not_lgfriend_flag);
					}else{
						// 仲間ではないフラグfalse
						is_not_lgfriend_flag = false;
					}
					// A skipped row leaves a gap, so the page shows fewer than ten rows instead of
					// pulling rows from the next page.
					continue;
				}
				// 仲間ではないフラグfalse
				is_not_lgfriend_flag = false;
			}

			// Copies the request's data into a row for the list controller.
			FriendListController.EntryData req = new FriendListController.EntryData();
			req.id = friend.snsid;					// 相手のユーザーID
			req.requestID = friend.requestID;		// 仲間申請のID
			req.name = friend.firstName;			// 名前
			req.lastName = friend.lastName;			// 苗字
			req.friendNumber = friend.number;		// （友達の場合は友達の総数）
			req.friendNumberMax = friend.max_number;// 自分の最大仲間数
			req.charm = friend.charm;				// その人の魅力（メンバー管理ランキング）
			req.lastLogin = friend.lastLogin;		// 最終ログイン
			req.requested = friend.requested;		// 仲間申請が送られた日
			req.charID = friend.charID;				// その人が選択している「ダンナ様」
			req.welcome_comment = friend.welcome_comment;		// その人の自己紹介
			req.battle_game_score = friend.battle_game_score;	// その人の、仲良しポイント
			req.total_battle_game_score = friend.total_battle_game_score;	// その人の、仲良しポイント累計
			req.rankName = friend.rankName;			// その人のメンバー管理ランク名
			req.houseRankName = friend.houseRankName;	// その人の仲良しランク名
			req.mid = friend.mid;					// LG service APIで使用しているユーザーID
			req.pictureUrl = friend.pictureUrl;		// LINEのプロフィール画像URL
			req.displayName = friend.displayName;	// LINEの名前
			requestList.addEntry(req);
		}
	}

	/// <summary>
	/// ソートオーダーを変更する
	/// </summary>
	/// <param name="selection">選択</param>
	private void onSortChange(int selection)
	{
		// Any selection outside 0 to 4 falls back to Login through the default case.
		order = FriendDataManager.SortOrder.Login;

		switch (selection)
		{
		case 0:
		default:
			order = FriendDataManager.SortOrder.Login;
			break;
		case 1:
			order = FriendDataManager.SortOrder.Charm;
			break;
		case 2:
			order = FriendDataManager.SortOrder.OldRequest;
			break;
		case 3:
			order = FriendDataManager.SortOrder.NewRequest;
			break;
		case 4:
			order = FriendDataManager.SortOrder.LGFriend;
			break;
		}
		//プルダウンメニューの選択により、ソートのモードを変える
		switch(order){
		// This mode turns on the filter that loadPage applies and sorts with sortLGFriendList
		// instead of sortRequestList; the empty-list text is left for loadPage to set.
		case FriendDataManager.SortOrder.LGFriend:
			// リクエストリストをLG仲間フィルタ
			FriendDataManager.I.LGFilterFlagForRequest = true;
			// LGフレンドフィルタを通して残ったユーザーを50音ソート
			FriendDataManager.I.sortLGFriendList();
			break;
		default:
			// リクエストリストをLG仲間フィルタ無視
			FriendDataManager.I.LGFilterFlagForRequest = false;
			// Leaving filter mode resets the flag and shows the empty text only when the list
			// itself has no entries.
			is_not_lgfriend_flag = false;
			// オーダーに従ってリクエストリストをソート
			FriendDataManager.I.sortRequestList(order);
			// friendControllerコンポーネントを検索して、空のメッセージ or 警告のメッセージを表示調整
			GameObject.Find("FriendController")
				.GetComponent<FriendController>()
				.noneSearchText(FriendDataManager.I.requestList.Count == 0);
			break;
		}

		// ロードページ
		loadPage(pager.getCurrentPage());
	}
		
	/// <summary>
	/// プレイするボタンを押す
	/// </summary>
	/// <param name="obj">ゲームオブジェクト</param>
	public void onGoPlay(GameObject obj)
	{
		Debug.Log(obj.name);
		FriendListController.Entry req = obj.GetComponent<FriendListController.Entry>();
		if(req != null)
		{
			// 選択したエントリからIDを取得する
			FriendMyPageStartManager.I.GetViewSnsId = req.Id;
			FriendMyPageStartManager.I.FriendEnable = false;
			FriendMyPageStartManager.I.AlreadyFriendFlag = false;
			// The flag turns true when the chosen id is found in requestList, which is where the
			// rows of this panel come from.
			foreach(FriendDataManager.FriendData data in FriendDataManager.I.requestList){
				if(data.snsid == req.Id){
					FriendMyPageStartManager.I.AlreadyFriendFlag = true;
				}
			}
			FriendMyPageStartManager.I.Name = req.Name;
			// Built from the last name, a space, the first name and the honorific suffix.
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
	/// リクエストキャンセルボタンを押す
	/// </summary>
	/// <param name="obj">ゲームオブジェクトリファレンス</param>
	public void onCancelRequest(GameObject obj)
	{
		// Stored so that onConfirm and requestCancelResult know which row the withdrawal targets.
		entry = obj;
		// friendName is reused by CreatePopUp after the cancel succeeds.
		friendName = obj.GetComponent<FriendListController.Entry>().Name;

		string body = string.Format("[e10065]{0}さん[000000]への仲間申請を\n本当に取り下げますか？", friendName);

		// Expects a child named BodyLabel under the confirmation popup.
		UILabel label = confirmCancel.transform.Find("BodyLabel").GetComponent<UILabel>();
		label.text = body;
		confirmCancel.showPopup();

		
	}

	/// <summary>
	/// 確認ボタンを押す
	/// </summary>
	public void onConfirm()
	{
		int id = entry.GetComponent<FriendListController.Entry>().Id;

		this.request.AddPreRequest("/mate/request/cancel", new RequestPanelUnit.CancelParams(id));
		// The handler is subscribed before the send starts, so the result reaches it.
		this.request.ResultReceived += requestCancelResult;
		StartCoroutine(this.request.SendRequests());

		OnEndDialogEvent = CreatePopUp;
	}

	/// <summary>
	/// リクエストキャンセルリザルトを受け取る
	/// </summary>
	/// <param name="evt">イベント</param>
	/// <returns>結果</returns>
	private IEnumerator requestCancelResult(ApiRequest.ReceiveEvent evt)
	{
		// Unsubscribed first so this handler runs once for each withdrawal.
		this.request.ResultReceived -= requestCancelResult;

		confirmCancel.hidePopup();

		if (evt.Success && OnEndDialogEvent != null)
		{
			OnEndDialogEvent();

			OnEndDialogEvent = null;
		}

		// The local removal and redraw below run whatever evt.Success reports.
		int snsID = entry.GetComponent<FriendListController.Entry>().Id;
		// ローカルから削除
		FriendDataManager.removeByID(FriendDataManager.I.requestList, snsID);
		// ロードページ
		OnRequestCompleted();
		if(FriendDataManager.I.requestList.Count == 0){
			// friendControllerコンポーネントを検索して、空のメッセージ or 警告のメッセージを表示調整
			GameObject.Find("FriendController").GetComponent<FriendController>().noneSearchText(true);
		}

		yield break;
	}

	/// <summary>
	/// ポップアップを作る
	/// </summary>
	public void CreatePopUp()
	{
		// Destroys the previous popup so that only one completion popup is open at a time.
		if (this.popupInstance != null)
		{
			GameObject.Destroy(this.popupInstance);
		}

		string body = string.Format("[E20065]{0}さん[-][000000]への申請を取り下げました[-]", this.friendName);
		this.popupInstance = PopupUtility.ShowAutoPopup(" ", body);
	}
	#endregion
}
