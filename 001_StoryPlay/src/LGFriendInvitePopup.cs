/*
 * Shows a paged, selectable list of friends who do not yet have the game, lets the user pick up to
 * ten of them, and sends invitations first through the server and then through a native message
 * call. Show arms a small state machine that Update steps through: load the whole friend list,
 * wait for the popup animation, then build the current page. Each page load and each send queues
 * requests on the shared ApiRequest from PreRequest and subscribes ResultReceived, which fills the
 * counters and invited set that page building and the invite button read. Selected mids survive
 * page changes and are cleared on disable, which also runs the close callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityJson;

public class LGFriendInvitePopup : UnitBehaviour
{
	[SerializeField]
	private GameObject defaultEntry;
	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private PagerController pager;

	[SerializeField]
	private UIPanel basePanel;

	private Popup3DAnimator popupAnm;

	/// <summary>
	/// Set to true by LoadPage when a page load starts.
	/// </summary>
	private bool isLoadPage;

	/// <summary>
	/// Page size used to split friendList into pages. The per-day cap appears only in popup text,
	/// the total cap is checked in OnInviteButton, and the selection cap is checked in
	/// OnSelectListItem.
	/// </summary>
	private const int PAGE_ITEM_COUNT_MAX = 10;
	private const int INVITE_COUNT_ONEDAY_MAX = 50;
	private const int INVITE_COUNT_TOTAL_MAX = 1000;
	private const int SELECT_INVITE_MAX = 10;

	private ApiRequest apiRequest;

	private const string API_NAME_INVITE_INFO = "/mate/lginvite/get_invite_info";
	private const string API_NAME_FRIEND_INFO = "/mate/lginvite/get_friend_info";
	private const string API_NAME_SEND_INVITE = "/mate/lginvite/send_invite";

	/// <summary>
	/// Mids of selected friends, kept across page changes so that AddEntry can mark rows as
	/// selected again when a page is rebuilt.
	/// </summary>
	private List<string> selectMIDs;

	/// <summary>
	/// Starts Idle, so Update does no loading until Show moves it to LoadFriend.
	/// </summary>
	private Subtask subtask = Subtask.Idle;

	/// <summary>
	/// Server value that each send_invite request carries back to the server.
	/// </summary>
	private int inviteFeverId;

	/// <summary>
	/// Server-reported invited total; OnInviteButton adds the selection count to it and compares
	/// the sum with the total cap.
	/// </summary>
	private int inviteFixCount;

	/// <summary>
	/// Server-reported remaining invites for the day; zero or less blocks sending.
	/// </summary>
	private int inviteOneDayRestCount;

	/// <summary>
	/// The error text and added count are reset before each send and filled from the send_invite
	/// reply.
	/// </summary>
	private string sendInviteErrorTitle = string.Empty;

	private string sendInviteErrorMessage = string.Empty;

	private int sendInviteCountAdd;

	/// <summary>
	/// True asks Update to run LoadFriend; LoadFriend sets it to false when done, which lets
	/// WaitLoadFriend move on.
	/// </summary>
	private bool friendLoadRequest = true;

	private List<LGFriendInviteListItem> friendItemList = new List<LGFriendInviteListItem>();


	/// <summary>
	/// Used as a set of mids of friends who already have the game; they are left out of friendList.
	/// </summary>
	private Dictionary<string,bool> gameInstalledFriendList = new Dictionary<string, bool>();

	/// <summary>
	/// Mids the server reports as invited. Entries are only added, so it builds up across page
	/// loads.
	/// </summary>
	private Dictionary<string,bool> invitedFriendList = new Dictionary<string, bool>();

	/// <summary>
	/// Friends without the game, in the order returned; pages are slices of this list.
	/// </summary>
	private List<LGUnity.LGUnityFriendModel> friendList = new List<LGUnity.LGUnityFriendModel>();


	/// <summary>
	/// Phase in [0,1) that drives the pulsing alpha of the selection frame.
	/// </summary>
	private float selectFrameAlphaTimer;

	private System.Action closeAction;

	/// <summary>
	/// The normal order of states is LoadFriend, WaitLoadFriend, WaitAnimation, then Idle.
	/// </summary>
	enum Subtask
	{
		LoadFriend,
		WaitLoadFriend,
		WaitAnimation,
		Idle,
	}

	/// <summary>
	/// Opens the popup one depth below basePanel and resets the pager to page 1; the page itself is
	/// built later by Update, after the friend list is loaded.
	/// </summary>
	public void Show(System.Action close_action)
	{
		closeAction = close_action;

		popupAnm.showPopup(true, basePanel.depth - 1);
		pager.updateCurrentPage(1);
		pager.activePager();

		this.friendLoadRequest = true;
		subtask = Subtask.LoadFriend;
	}

	/// <summary>
	/// Only keeps the request; the page and send coroutines queue their own calls on it later.
	/// </summary>
	public override void PreRequest(ApiRequest request)
	{
		this.apiRequest = request;
	}

	public override void OnRequestCompleted()
	{

	}

	protected override void Awake()
	{
		this.selectMIDs = new List<string>();
		popupAnm = this.GetComponent<Popup3DAnimator>();
		// The template stays inactive and is only cloned by AddEntry.
		this.defaultEntry.SetActive(false);
		// After each grid reposition, the collider is rebuilt to fit the new rows and the scroll
		// view is moved back to its start.
		this.grid.onReposition = delegate
		{
			NGUITools.AddWidgetCollider(grid.gameObject);
			this.grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		};
	}
	
	protected override void Start()
	{
		// Page changes from the pager rebuild the grid through LoadPage.
		pager.pageChanged += LoadPage;
	}

	protected override void Update()
	{
		switch (subtask)
		{
		// If no load was requested, the state still advances, and WaitLoadFriend then passes
		// straight through.
		case Subtask.LoadFriend:
			if(this.friendLoadRequest)
			{
				StartCoroutine(this.LoadFriend());
			}
			subtask = Subtask.WaitLoadFriend;
			break;
		case Subtask.WaitLoadFriend:
			if(!this.friendLoadRequest)
			{
				subtask = Subtask.WaitAnimation;
			}
			break;
		case Subtask.WaitAnimation:
			// Waits until the show animation ends, so rows are not built while the popup is still
			// animating.
			if (!popupAnm.IsAnimating())
			{
				LoadPage(pager.getCurrentPage());
				subtask = Subtask.Idle;
			}
			break;
		case Subtask.Idle:

			break;
		}


		// The phase advances by one per second and wraps back to zero.
		selectFrameAlphaTimer = Mathf.Repeat(selectFrameAlphaTimer + Time.deltaTime * 1f, 1f);
		
		// Alpha swings between 0.4 and 1.0 once per second; at t=0.25 it is 1.0, and at t=0.75 it
		// is 0.4.
		float alpha = 0.7f + Mathf.Sin(Mathf.PI * 2 * selectFrameAlphaTimer) * 0.3f;
		foreach (var item in friendItemList)
		{
			item.SetSelectFrameAlpha(alpha);
		}
	}

	protected override void OnEnable()
	{
		this.grid.Reposition();
	}

	protected override void OnDisable()
	{
		// Selection, rows and then the close callback, in that order, each time the popup is
		// disabled.
		selectMIDs.Clear();
		EmptyGrid();
		if(closeAction != null)
		{
			closeAction();
		}
	}

	/**
	 * すべてのアイテムを削除します。
	 **/
	public void EmptyGrid()
	{
		this.friendItemList.Clear();
		// Children are gathered first because detaching them changes the transform being iterated.
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in this.grid.transform)
		{
			children.Add(child.gameObject);
		}
		foreach (GameObject obj in children)
		{
			// Detaching right away removes the row from the grid at once, since Destroy only takes
			// effect at the end of the frame.
			obj.transform.parent = null;
			Destroy(obj);
		}
	}

	public LGFriendInviteListItem AddEntry(LGUnity.LGUnityFriendModel entry, bool invited_flag)
	{
		GameObject newEntry = (GameObject)Instantiate(this.defaultEntry);
		newEntry.SetActive(true);
		newEntry.name = entry.displayName;
		newEntry.transform.parent = this.grid.transform;
		// Setting parent keeps the world transform, so the local scale is reset to 1.
		newEntry.transform.localScale = new Vector3(1, 1, 1);
		var item = newEntry.AddComponent<LGFriendInviteListItem>();
		item.Init(entry, invited_flag, OnSelectListItem);
		friendItemList.Add(item);

		// Marks the row as selected if its friend was chosen earlier, perhaps on another page.
		foreach (var mid in this.selectMIDs)
		{
			if(string.Equals(item.mid, mid))
			{
				item.Select = true;
				break;
			}
		}

		this.grid.Reposition();

		return item;
	}

	/// <summary>
	/// Shows the loader, fills friendList, then sets the pager's page count. For example, 23
	/// friends give 2 + 1 = 3 pages, 20 give 2, and 0 are raised to 1.
	/// </summary>
	private IEnumerator LoadFriend()
	{
		LoadingIconManager.I.ShowLoadingIconAnime();
		UIUtility.ShowBlocker(5000);

		yield return StartCoroutine(this.GetLGFriendList());

		int maxPages =  friendList.Count / PAGE_ITEM_COUNT_MAX;
		maxPages += friendList.Count % PAGE_ITEM_COUNT_MAX <= 0 ? 0 : 1;
		if(maxPages <= 0)
		{
			maxPages = 1;
		}
		pager.updateMaxPages(maxPages);

		LoadingIconManager.I.HideLoadingIconAnime();
		UIUtility.HideBlocker();

		// Lets Update's WaitLoadFriend state move on.
		this.friendLoadRequest = false;
	}

	private void LoadPage(int page)
	{
		this.isLoadPage = true;
		StartCoroutine(LoadPageFunction(page, () =>
		{
			this.isLoadPage = false;
		}));
	}

	/// <summary>
	/// Pages start at 1. For page 3 with 23 friends: startIndex is 20, endCount is min(23, 30) =
	/// 23, and dataCount is 3. A page past the end gives 0.
	/// </summary>
	private IEnumerator LoadPageFunction(int page, System.Action end_action)
	{
		LoadingIconManager.I.ShowLoadingIconAnime();
		UIUtility.ShowBlocker(5000);

		//情報をもらう

		int startIndex = (page - 1) * PAGE_ITEM_COUNT_MAX;
		int endCount = Mathf.Min(friendList.Count, startIndex + PAGE_ITEM_COUNT_MAX);
		int dataCount = Mathf.Max(0, endCount - startIndex);


		string[] mids = new string[dataCount];
		for(var i = 0;i < dataCount;++i)
		{
			mids[i] = friendList[startIndex + i].mid;
		}

		// Invite info is always requested; friend info only when the page has mids.
		this.apiRequest.AddPreRequest(API_NAME_INVITE_INFO, null);
		if(mids.Length > 0)
		{
			this.apiRequest.AddPreRequest(API_NAME_FRIEND_INFO, new Dictionary<string, object>()
			{
				{"friend_mid", mids}
			});
		}

		// ResultReceived unsubscribes itself, so each send has to subscribe again first.
		apiRequest.ResultReceived += ResultReceived;
		yield return StartCoroutine(apiRequest.SendRequests());

		// Old rows stay on screen until the reply arrives.
		EmptyGrid();
		yield return new WaitForSeconds(.1f);

		//ここに招待済みかなどの情報をもってくる
		for (int i = 0; i < dataCount; i++)
		{
			var friend = friendList[startIndex + i];
			var is_invited = false;
			// Mids not in the invited set are shown as not invited.
			if (this.invitedFriendList.ContainsKey(friend.mid))
			{
				is_invited = this.invitedFriendList[friend.mid];
			}

			var item = AddEntry(friend, is_invited);

			// Each row must finish loading before the next one is added, so rows appear one at a
			// time.
			while (!item.IsLoadEnd)
			{
				yield return null;
			}
			yield return new WaitForEndOfFrame();
		}

		LoadingIconManager.I.HideLoadingIconAnime();
		UIUtility.HideBlocker();
	}

	/**
	 * アイテムのタップアクション
	 **/
	public void OnSelectListItem(LGFriendInviteListItem item)
	{
		// Tapping a selected row always deselects it. An unselected row is added only below the
		// cap; at the cap a popup is shown and nothing changes.
		if(this.selectMIDs.Exists( x => string.Equals(x,item.mid)))
		{
			this.selectMIDs.Remove(item.mid);
			item.Select = false;
		}else if(this.selectMIDs.Count >= SELECT_INVITE_MAX)
		{
			ShowInviteErrorPopup((button) =>
			{
			}, "[0D4DB7]"+"これ以上選択できません"+"[-]", string.Format("[000000]"+"一度に選択できる友だちは\n[e10065]{0}人[000000]までです"+ "[-]", SELECT_INVITE_MAX), 200);
		}else
		{
			this.selectMIDs.Add(item.mid);
			item.Select = true;
		}
	}

	/**
	 * 招待ボタン
	 **/
	public void OnInviteButton()
	{
		// Sending needs at least one selection, daily quota left, and selection plus fixed count
		// below the total cap. For example, 995 fixed plus 5 selected makes 1000 and is blocked,
		// while 4 selected makes 999 and passes.
		if (selectMIDs.Count <= 0)
		{
			GameObject popup = ShowInviteErrorPopup((button) =>
				{
				}, "[0D4DB7]" + "友だちを選択してください" + "[-]", string.Format("[000000]" + "招待すると選択した友だちに\n一括でメッセージが送信されます\n※" + "一日に[e10065]最大{0}人[000000]招待できます" + "[-]", INVITE_COUNT_ONEDAY_MAX), 200);
		}else if(this.inviteOneDayRestCount <= 0 || this.selectMIDs.Count + inviteFixCount >= INVITE_COUNT_TOTAL_MAX)
		{
			GameObject popup = ShowInviteErrorPopup((button) =>
			{
			}, "[0D4DB7]" + "これ以上招待できません" + "[-]", string.Format("[000000]" + "LINE友だちを招待できるのは\n[e10065]１日{0}件[000000]まで\n[e10065]最大{1}件まで[000000]となります" + "[-]", INVITE_COUNT_ONEDAY_MAX, INVITE_COUNT_TOTAL_MAX), 200);
		}else{
			GameObject popup = ShowInviteConfirmPopup((button) =>
			{
				if(button == ScriptPopupButton.Yes)
				{
					// Sending starts only when the user taps Yes.
					StartCoroutine(SendInviteAction());
				}
			}, 200);
		}
	}

	/**
	 * 招待アクション
	 **/
	private IEnumerator SendInviteAction()
	{
		var profile = SOLBENEXDataManager.I.GetMyProfile();
		// Without a profile it returns before any loader or popup change.
		if(profile == null)
		{
			yield break;
		}

		LoadingIconManager.I.ShowLoadingIconAnime();
		UIUtility.ShowBlocker(5000);

		UnityJson.JSONArray userIds = new UnityJson.JSONArray();
		foreach(var mid in this.selectMIDs)
		{
			userIds.Add(mid);
		}

		// Cleared so that results from an earlier send cannot trigger popups.
		this.sendInviteErrorTitle = string.Empty;
		this.sendInviteErrorMessage = string.Empty;
		this.sendInviteCountAdd = 0;

		this.apiRequest.AddPreRequest(API_NAME_SEND_INVITE, new Dictionary<string, object>()
		{
			{"m_l_invite_fever_id", inviteFeverId},
			{"friend_mid", this.selectMIDs},
		});

		apiRequest.ResultReceived += ResultReceived;
		yield return StartCoroutine(apiRequest.SendRequests());

		// A server error text comes first, then a zero added count; only otherwise is the native
		// message sent.
		if(!string.IsNullOrEmpty(sendInviteErrorTitle)

		 || !string.IsNullOrEmpty(sendInviteErrorMessage))
		{
			LoadingIconManager.I.HideLoadingIconAnime();
			UIUtility.HideBlocker();

			var error_popup = ShowInviteErrorPopup((button) =>
			{
			}, sendInviteErrorTitle, sendInviteErrorMessage, 200);
			// Unity's overloaded null check becomes true once the popup object is destroyed, so
			// this waits until it is dismissed.
			while (error_popup != null)
			{
				yield return null;
			}
		}
		else if(this.sendInviteCountAdd <= 0)
		{
			//招待できなかった
			LoadingIconManager.I.HideLoadingIconAnime();
			UIUtility.HideBlocker();

			var error_popup = ShowInviteErrorPopup((button) =>
			{
			}, "[0D4DB7]" + "招待できませんでした" + "[-]", "[000000]" + "選択した友だちは\n招待できませんでした" + "[-]", 200);
			
			while (error_popup != null)
			{
				yield return null;
			}
		}
		else
		{
			//アプリで送る
			var is_end_send_message = false;
			// Starts as an error and is cleared only when the native callback reports status 0.
			var is_error_send_message = true;

			var msg = new Dictionary<string, object>();
			msg.Add("title", string.Format("[{0}]", "LINE 悪魔と恋する10日間"));
			msg.Add("sender", profile.displayName);


			var subMsg = new Dictionary<string, object>();
			subMsg.Add("subtext", "sub");

			var altMsg = new Dictionary<string, object>();
			altMsg.Add("alttext", "alt");

			var linkMsg = new Dictionary<string, object>();
			linkMsg.Add("lt_p", "link");
			
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add("userIds", userIds.ToString());
			param.Add("templateId", "dv_template_invite");
			param.Add("msg", makeJsonString(msg));
			param.Add("subMsg", makeJsonString(subMsg));
			param.Add("altMsg", makeJsonString(altMsg));
			param.Add("linkMsg", makeJsonString(linkMsg));
			
			// The native callback sets a flag that the loop below polls each frame.
			SOLBENEXDataManager.I.callNative(param, "sendMessage", aParam =>{
				is_end_send_message = true;
				LGUnity.LGUnityResponseModel responseModel = getResponseModel(aParam);
				string errorMsg = ErrorCheck(responseModel.status);
				if (errorMsg != string.Empty) {
					Debug.Log("send message  error [" + errorMsg + "]");
				}else{
					is_error_send_message = false;
				}
			});

			while(!is_end_send_message)
			{
				yield return null;
			}

			//送信できなかった。
			if(is_error_send_message)
			{
				LoadingIconManager.I.HideLoadingIconAnime();
				UIUtility.HideBlocker();

				var error_popup = ShowInviteErrorPopup((button) =>
				{
					// After a native send failure, dismissing the popup loads the Start scene.
					FadeController.loadScene(GameScene.EScene.Start.ToString());
				}, "[0D4DB7]" + "招待できませんでした" + "[-]", "[000000]" + "エラーが発生しました" + "[-]", 200);
				
				while (error_popup != null)
				{
					yield return null;
				}
			}
			else
			{
				PopupUtility.ShowAutoPopup("InviteCompleted", "" + "友だち招待が完了しました" + "",
				                               21, 100, (ScriptPopupButtonHandler)null);
			}
		}

		// Every path except the missing-profile return ends here by hiding the loader and closing
		// the popup.
		LoadingIconManager.I.HideLoadingIconAnime();
		UIUtility.HideBlocker();

		popupAnm.hidePopup();
	}

	/// <summary>
	/// Unsubscribes first, then reads each reply by method. A reply whose result is not OK is
	/// skipped, so the earlier field values stay.
	/// </summary>
	private IEnumerator ResultReceived(ApiRequest.ReceiveEvent e)
	{
		apiRequest.ResultReceived -= ResultReceived;
		if (e.Success)
		{
			foreach (var response in e)
			{
				if(response.method == API_NAME_INVITE_INFO)
				{
					if ((int)response.data["result"] != (int)ApiManager.EResultCode.OK)
					{
						continue;
					}
					this.inviteFeverId = int.Parse(response.data["m_l_invite_fever_id"].ToString());
					int invite_count = int.Parse(response.data["invite_count"].ToString());
					this.inviteFixCount = int.Parse(response.data["invite_fix_count"].ToString());
					this.inviteOneDayRestCount = int.Parse(response.data["invite_one_day_rest_count"].ToString());
				}else if(response.method == API_NAME_FRIEND_INFO)
				{
					if ((int)response.data["result"] != (int)ApiManager.EResultCode.OK)
					{
						continue;
					}
					//ここで招待済みデータを確認。
					var inivited_mid_count = int.Parse(response.data["invited_mid_count"].ToString());
					inviteFeverId = int.Parse(response.data["m_l_invite_fever_id"].ToString());
					List<string> invited_mid_list = new List<string>();
					// The invited list is read only when the count is positive and the field is a
					// JSON array.
					if (inivited_mid_count > 0 && response.data["invited_mid"].GetJsonType() == LitJson.JsonType.Array)
					{
						foreach (LitJson.JsonData msg in response.data["invited_mid"])
						{
							invited_mid_list.Add(msg.ToString());
						}
					}

					foreach(var mid in invited_mid_list)
					{
						if(!this.invitedFriendList.ContainsKey(mid))
						{
							this.invitedFriendList.Add(mid, true);
						}
					}
					

				}else if(response.method == API_NAME_SEND_INVITE)
				{
					if ((int)response.data["result"] != (int)ApiManager.EResultCode.OK)
					{
						continue;
					}
					this.inviteFeverId = int.Parse(response.data["m_l_invite_fever_id"].ToString());
					int invite_count = int.Parse(response.data["invite_count"].ToString());
					this.inviteFixCount = int.Parse(response.data["invite_fix_count"].ToString());
					this.sendInviteCountAdd = int.Parse(response.data["invite_cound_add"].ToString());
					// Empty strings here mean the send reported no error.
					this.sendInviteErrorTitle = response.data["error_title"].ToString();
					this.sendInviteErrorMessage = response.data["error_msg"].ToString();
					this.inviteOneDayRestCount = int.Parse(response.data["invite_one_day_rest_count"].ToString());
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Shared styling for the confirm and error popups.
	/// </summary>
	private CreatePopupParam CreateMiddleBaseParam()
	{
		CreatePopupParam param = new CreatePopupParam();
		param.titleFontSize = 28;
		param.titleColor = ScriptPopupController.TextColor.White;
		param.titleFont = EScriptPopupFont.Yugasou;
		param.bodyFontSize = 21;
		param.bodyColor = ScriptPopupController.TextColor.White;
		param.showIcon = true;
		return param;
	}

	/// <summary>
	/// Yes/No popup; its body is formatted with the daily cap.
	/// </summary>
	public GameObject ShowInviteConfirmPopup(ScriptPopupButtonHandler callback, int panelDepth = 50)
	{
		CreatePopupParam param = CreateMiddleBaseParam();
		param.name = "ShowInviteConfirmPopup";
		param.title = "[e10065]" + "友だちを招待しますか？" + "[-]";
		param.body = "[000000]" + "招待すると選択した友だちに\n一括でメッセージが送信されます\n※一日に[e10065]最大{0}人[000000]招待できます" + "[-]";
		param.body = string.Format(param.body, INVITE_COUNT_ONEDAY_MAX);
		param.bodySpaceY = 10;
		param.panelDepth = panelDepth;
		param.bottomAnchor = -224;
		param.topAnchorOffset = -195;
		param.callback = callback;
		return PopupUtility.ShowMiddleYesNoPopup(param);
	}

	/// <summary>
	/// Single-button popup with text supplied by the caller.
	/// </summary>
	public GameObject ShowInviteErrorPopup(ScriptPopupButtonHandler callback, string title, string body, int panelDepth = 50)
	{
		CreatePopupParam param = CreateMiddleBaseParam();
		param.name = "ShowInviteErrorPopup";
		param.title = title;
		param.body = body;
		param.bodySpaceY = 10;
		param.panelDepth = panelDepth;
		param.bottomAnchor = -224;
		param.topAnchorOffset = -195;
		param.callback = callback;
		return PopupUtility.ShowMiddleYesPopup(param);
	}


	/// <summary>
	/// Clears both collections, gathers the mids of friends who have the game (a null list counts
	/// as none), then keeps every other friend in friendList.
	/// </summary>
	private IEnumerator GetLGFriendList()
	{
		gameInstalledFriendList.Clear();
		friendList.Clear();

		yield return StartCoroutine(SOLBENEXDataManager.I.GetMyGameFriends_All(return_list => {
			if(return_list != null)
			{
			foreach(var item in return_list)
			{
				gameInstalledFriendList.Add(item.mid, true);
			
			}
			}
		
		}));

		yield return StartCoroutine(SOLBENEXDataManager.I.GetMyFriends_All(return_list => {
			foreach(var item in return_list)
			{
				if(!gameInstalledFriendList.ContainsKey(item.mid))
				{
					friendList.Add(item);
				}
			}
		}, true));
	}

	/// <summary>
	/// Turns the native callback's JSON string into a response model by reading its named fields.
	/// </summary>
	private LGUnity.LGUnityResponseModel getResponseModel(string aParam)
	{
		LGUnityJSONUtil util = new LGUnityJSONUtil();
		util.jsonString = aParam;
		util.makeReader();
		LGUnity.LGUnityResponseModel responseModel = new LGUnity.LGUnityResponseModel();
		responseModel.status = Convert.ToInt32(util.GetVal("status"));
		responseModel.command = Convert.ToInt16(util.GetVal("command"));
		responseModel.transactionId = util.GetVal("transactionId");
		responseModel.serviceId = util.GetVal("serviceId");
		responseModel.RstMsg = util.GetValJsonNode("RstMsg");
		return responseModel;
	}

	/// <summary>
	/// Writes each key and value into one flat JSON object string.
	/// </summary>
	private string makeJsonString(Dictionary<string, object> param) {
		StringBuilder sb = new StringBuilder();
		JsonWriter wr = new JsonWriter(sb);
		wr.WriteObjectStart();
		foreach(var item in param) {
			wr.WritePropertyName(item.Key);
			wr.Write(item.Value);	
		}
		wr.WriteObjectEnd();
		return sb.ToString();
	}

	/// <summary>
	/// Status 0 means success and returns an empty string, so an enum member with value 0 is never
	/// named. Other known values return the member name, and unknown ones return "UNKNOWN ERROR".
	/// </summary>
	private string ErrorCheck(int status){
		if (status == 0) {
			return string.Empty;
		}
		foreach (LGUnity.LGUnityStatus __value in Enum.GetValues(typeof(LGUnity.LGUnityStatus))) {
			if (status == (int) __value) {
				return __value.ToString();
			}
		}
		return "UNKNOWN ERROR";
	}
}
