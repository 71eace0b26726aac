/*
 * Drives the festival status popup and the heart shop. PreRequest queues a status fetch whose
 * response fills the point, score and route labels, the route list and the exchange item grid.
 * Exchange items are laid out in rows of Fes1stHeartItemRow.ItemCount, and each item calls back
 * into OnExchangeButton. An exchange is confirmed in a popup and then posted. A second status
 * fetch is then queued through a unit message so the labels show the new point count. Popups are
 * pushed forward by adding a fixed depth to each of their panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
/// <summary>
/// Fes1st用ステータスポップアップ
/// </summary>
public class Fes1stMyPageStatusPopupUnit : AttachUnitBehaviour
{
	#region serialize
	[SerializeField] private UIStartEndAnimation	statusButtonStartEndAnimation;
	[SerializeField] private UIStartEndAnimation	statusButtonLoopAnimation;
	[SerializeField] private UIStartEndAnimation	statusPopupAnimation;
	[SerializeField] private UIStartEndAnimation	heartShopPopupAnimation;
	[SerializeField] private UILabel				heartShopHeartCountLabel;

	[SerializeField] private GameObject			itemListRoot;	
	[SerializeField] private GameObject			itemPrefab;

	[SerializeField] private UILabel				statusPopupRouteNameLabel;
	[SerializeField] private UILabel				statusPopupRouteValueLabel;
	[SerializeField] private UILabel				statusPopupLoveRankLabel;
	[SerializeField] private UILabel				statusPopupHeartCatchRankLabel;

	[SerializeField] private UILabel				heartShopFesPointLabel;
	[SerializeField] private UITexture				playerThumbNail;
	#endregion

	#region class
	public class RouteData{
		public int u_fes1st_game_id;
		public int m_fes1st_stage_id;
		public int m_fes1st_route_id;
		public int story_branch_type;
		public int scenario_number;
		public int clear_count;
		public int clear_flag;
		public int active_flag;
	}

	public class HeartExchangeData
	{
		public int m_fes1st_exchange_item_id;
		public int use_fes_point;
		public string name;
		public string image_file_name;
	}
	#endregion

	#region define
	public const string API_FES1ST_MYPAGE_EXCHANGE_ITEM = "/fes1st/status/exchange_item";
	public const string API_FES1ST_STATUS_GET = "/fes1st/status/get";
	#endregion

	#region private member
	/// <summary>
	/// Kept from PreRequest. The exchange flow and the reload message queue their requests on it,
	/// so PreRequest must have run first.
	/// </summary>
	private ApiRequest apiRequest;					// 共通リクエストInstance 
	private int fesPoint = 0;
	private List<HeartExchangeData> heartExchangeDataList = new List<HeartExchangeData>();
	private bool isRequestCompleted = false;

	private List<Fes1stHeartItemRow> heartItemRowList = new List<Fes1stHeartItemRow>();
	#endregion

	private List<RouteData> routeDataList = new List<RouteData>();

	/// <summary>
	/// Setting the value also rewrites the shop label, so the label follows every server update.
	/// </summary>
	private int FesPoint{
		get{
			return fesPoint;
		}
		set{
			fesPoint = value;
			heartShopFesPointLabel.text = fesPoint.ToString() + "個";
		}
	}
	
	#region implement

	/// <summary>
	/// プリリクエスト通信
	/// 通信の終了を通知
	/// </summary>
	/// <param name="request"></param>
	public override void PreRequest( ApiRequest request )
	{
		this.apiRequest = request;
		AddPreRequest( request , API_FES1ST_STATUS_GET , null , (ApiRequest.Response response)=>
		{
			ReloadApiResponse_StatusGet(response);
			JsonData responseRouteData = null;
			// The route list is replaced only when the array is present; otherwise the previous
			// routes stay.
			if (response.data.TryGetValue("u_fes1st_game_list", out responseRouteData) && responseRouteData.IsArray)
			{
				routeDataList.Clear();
				Utility.JsonToList<RouteData>(routeDataList, responseRouteData);
			}
			//ここからDBのマスターデータ。
			heartExchangeDataList.Clear();
			JsonData responseExchangeData = null;
			// The list was cleared just above, before this key check. Without the key it ends
			// empty, while rows built earlier stay on screen.
			if (response.data.TryGetValue("m_fes1st_exchange_item_list", out responseExchangeData))
			{
				if (responseExchangeData.IsArray)
				{
					Utility.JsonToList<HeartExchangeData>(heartExchangeDataList, responseExchangeData);
				}

				// 仮想ページカウントする。
				int itemGridCount = heartExchangeDataList.Count / Fes1stHeartItemRow.ItemCount;
				itemGridCount += (heartExchangeDataList.Count % Fes1stHeartItemRow.ItemCount) == 0 ? 0 : 1;

				// 一度クリア
				foreach (var row in heartItemRowList)
				{
					// Rows from an earlier response are destroyed so that repeated fetches do not
					// stack rows.
					Destroy(row.gameObject);
				}
				heartItemRowList.Clear();

				for (int rowIndex = 0 ; rowIndex < itemGridCount ; rowIndex++)
				{
					GameObject obj = GameUtility.GameInstantiate(itemPrefab,"itemRow" + rowIndex,itemListRoot.transform,Vector3.zero,Vector3.one);
					Fes1stHeartItemRow row = obj.GetComponent<Fes1stHeartItemRow>();
					
					// A prefab without the row component is skipped and not tracked, so its items
					// are never filled.
					if (null == row)
					{
						continue;
					}
					heartItemRowList.Add(row);

					for (int itemIndex = 0; itemIndex < Fes1stHeartItemRow.ItemCount; itemIndex++) {
						// This is a flat index into the item list: at 3 per row, row 2 slot 0 is
						// item 6.
						int infoIndex = rowIndex * Fes1stHeartItemRow.ItemCount + itemIndex;
						Fes1stHeartItem item = row.GetItem(itemIndex);
						// Slots past the end of the list are hidden. With 7 items, the last row
						// shows item 6 and hides the slots for 7 and 8.
						if (heartExchangeDataList.Count <= infoIndex)
						{
							if (null != item)
							{
								item.gameObject.SetActive(false);
							}

							continue;
						}
						HeartExchangeData info = heartExchangeDataList[infoIndex];
						if (null != item)
						{
							// 再サムネイル初期化
							item.SetParameter(info,OnExchangeButton);
						}
					}
				}

				UIGrid grid = itemListRoot.GetComponent<UIGrid>();
				if (grid)
				{
					// Asks the grid to lay out the rows that were just added.
					grid.repositionNow = true;
				}
			}
		});
    }

	/// <summary>
	/// api再度取得
	/// </summary>
	/// <param name="response"></param>
	private void ReloadApiResponse_StatusGet(ApiRequest.Response response)
	{
		//ここからDBのuserデータ
		JsonData userData = null;
		if (response.data.TryGetValue("u_fes1st_stage", out userData))
		{
			// Assigned through the property so the shop label updates too. The value label below
			// reads the new FesPoint, so 120 points and a score of 800 show "800pt / 120個".
			FesPoint = Utility.JsonToInt("fes_point" ,userData ,string.Empty);

			int totalScore = Utility.JsonToInt("total_game_score" ,userData ,string.Empty);
			statusPopupRouteValueLabel.text = totalScore + "pt / " + FesPoint + "個";
			// Both rank labels are blanked on every refresh.
			statusPopupLoveRankLabel.text = string.Empty;
			statusPopupHeartCatchRankLabel.text = string.Empty;

		}

		//ここからDBのユーザー用マスターデータ。
		JsonData userMasterData = null;
		if (response.data.TryGetValue("m_fes1st_route", out userMasterData))
		{
			string title = Utility.JsonToString("title" ,userMasterData ,string.Empty);
			statusPopupRouteNameLabel.text = title;
		}
	}


	/// <summary>
	/// ReceiveUnitMessage
	/// ApiRequest再度取得
	/// </summary>
	private void ReceiveUnitMessageReloadApiRequest()
	{
		// Called by name through the controller's unit message from the exchange coroutine. It
		// only queues the request, which the following SendRequests there sends. It refreshes the
		// labels only, not the route list or the item grid.
		AddPreRequest( apiRequest , API_FES1ST_STATUS_GET, null , (ApiRequest.Response response)=>
		{
			ReloadApiResponse_StatusGet(response);
		});
	}

	/// <summary>
	/// 完了通知
	/// </summary>
	public override void OnAttachRequestCompleted()
	{
		//サムネイル読み込み
		if(playerThumbNail.mainTexture==null){

			// Reached only while no thumbnail texture is set, so later completions keep the
			// texture already loaded.
			string thumbnail_url = AvatarManager.GetSelfImageUrl(UserManager.I.Me.Id, AvatarManager.SelfImageType.window);
			List<AvatarUtility.LoadItem> loadItemList = new List<AvatarUtility.LoadItem>();				// ロードアイテムリスト
			loadItemList.Add( new AvatarUtility.LoadItem{
				imageURL = thumbnail_url,
				texture = playerThumbNail
			});
			UITexture[] uiTextures = new UITexture[] { playerThumbNail };
			StartCoroutine(AvatarUtility.LoadImage(loadItemList, uiTextures, null, false));
		}
		isRequestCompleted = true;
	}

	#endregion

	#region private method
	/// <summary>
	/// 排他解除
	/// </summary>
	public override void OnExclusion()
	{
		base.OnExclusion();
		OffExclusion();

		// 開始アニメーション
		statusButtonStartEndAnimation.StartAnime();
	}
	#endregion

	#region event
	/// <summary>
	/// ステータスボタン　押下
	/// </summary>
	public void OnStatusOpenButton()
	{
		statusPopupAnimation.StartAnime();
	}

	/// <summary>
	/// ステータス閉じる　押下
	/// </summary>
	public void OnStatusCloseButton()
	{
		statusPopupAnimation.EndAnime();
	}

	/// <summary>
	/// 攻略状況ボタン
	/// </summary>
	public void OnCaptureStateButton()
	{
		Debug.Log("OnCaptureStateButton");
		string message = string.Empty;
		// Lists each route id and its clear flag as plain text in the popup body; an empty route
		// list gives an empty body.
		foreach (RouteData data in routeDataList)
		{
			message += "[ m_fes1st_route_id : " + data.m_fes1st_route_id + ",  clear_flag : " + data.clear_flag + ", ]";
		}

		ScriptPopupController.TextColor titleColor = ScriptPopupController.TextColor.Black;
		ScriptPopupController.TextColor bodyColor = ScriptPopupController.TextColor.Black;
		EScriptPopupFont titleFont = EScriptPopupFont.Yugasou;
		EScriptPopupFont bodyFont = EScriptPopupFont.Yugasou;
		int titleFontSize = 24;
		int bodyFontSize = 16;
		GameObject popup;
		popup = PopupUtility.ShowSmallClosePopup("notifyPopup", "攻略状況", message, titleColor, bodyColor, titleFont, bodyFont, titleFontSize, bodyFontSize , null);

		//Fes1st用depth調整
		int depth = 5000;
		int depthChild = 0;
		UIPanel[] panels = popup.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel panel in panels) {
			depthChild = panel.depth;
			// Each panel keeps its relative order but is raised by 5000, so a child at depth 3
			// becomes 5003.
			panel.depth = depth + depthChild;
		}
	}


	/// <summary>
	/// ハートショップオープン
	/// </summary>
	public void OnHeartShopOpenButton()
	{
		//アニメーションにあわせて、両方指定するほうがいいと思うので。
		statusPopupAnimation.EndAnime();
		// The status popup closes as the shop opens, and the reverse happens on close, so only one
		// of them is shown.
		heartShopPopupAnimation.StartAnime();
	}

	/// <summary>
	/// ハートショップクローズ
	/// </summary>
	public void OnHeartShopCloseButton()
	{
		//アニメーションにあわせて、両方指定するほうがいいと思うので。
		statusPopupAnimation.StartAnime();
		heartShopPopupAnimation.EndAnime();
	}

	/// <summary>
	/// OnExchange
	/// </summary>
	public void OnExchangeButton(HeartExchangeData exchangeData)
	{
		StartCoroutine(OnExchangeButtonCoroutine(exchangeData));
	}

	/// <summary>
	/// OnExchange Coroutine
	/// </summary>
	IEnumerator OnExchangeButtonCoroutine(HeartExchangeData exchangeData)
	{
		int depth = 5000;
		bool is_buy = false;

		GameObject popup = null;

		// With too few points, only an error popup is shown. is_buy stays false, so the coroutine
		// ends once that popup closes.
		if (fesPoint < exchangeData.use_fes_point)
		{
			ScriptPopupController.TextColor titleColor = ScriptPopupController.TextColor.Black;
			ScriptPopupController.TextColor bodyColor = ScriptPopupController.TextColor.Black;
			EScriptPopupFont titleFont = EScriptPopupFont.Yugasou;
			EScriptPopupFont bodyFont = EScriptPopupFont.Yugasou;
			int titleFontSize = 24;
			int bodyFontSize = 16;
			popup = PopupUtility.ShowSmallClosePopup("heartError", string.Empty, "[FF0000]ハートが不足しています。", titleColor, bodyColor, titleFont, bodyFont, titleFontSize, bodyFontSize , null);
			//Fes1st用depth調整
			int depthChild = 0;
			UIPanel[] panels = popup.GetComponentsInChildren<UIPanel>();
			foreach (UIPanel panel in panels) {
				depthChild = panel.depth;
				panel.depth = depth + depthChild;
			}

		}
		else
		{
			popup = PopupUtility.ShowNegativeMiddleButton2Popup("exchangePopup", string.Empty, string.Format("[FF0000]{0}を[-]\n[FF0000]ハート{1}個[-]と交換しますか？", exchangeData.name,exchangeData.use_fes_point),
		 													"はい", "いいえ", delegate(ScriptPopupButton popupButton) 
		 													{
																switch (popupButton) 
																{
																case ScriptPopupButton.Button_1:
																	// Only the first button confirms; Close and the
																	// second button leave is_buy false.
																	is_buy = true;
																	break;
																case ScriptPopupButton.Close:
																	break;
																case ScriptPopupButton.Button_2:
																	break;
																}
														}, depth);

		}

		// 終了まで待機
		while(popup)
		{
			yield return null;
		}

		// The popup object tests false once it is destroyed, which ends the wait above; only then
		// is is_buy read.
		if (!is_buy)
		{
			yield break;
		}

		controller.ShowLoadingIconAnime();

		bool isFailed = false;

		// request
		AddPreRequest( apiRequest , API_FES1ST_MYPAGE_EXCHANGE_ITEM , new Dictionary<string, string>{
			{   "m_fes1st_exchange_item_id" , exchangeData.m_fes1st_exchange_item_id.ToString()}
		} , (ApiRequest.Response response) =>
		 										{
			JsonData jsonData = null;
			// A response without the echoed item id counts as a failed exchange.
			if( !response.data.TryGetValue("m_fes1st_exchange_item_id" , out jsonData)){
				isFailed = true;
			}
		});

		yield return StartCoroutine(apiRequest.SendRequests());

		// 全てのデータ更新
		controller.SendUnitMessage(this,"ReceiveUnitMessageReloadApiRequest");

		// The unit message just above queued a status fetch on apiRequest. This send runs it, so
		// the point labels show the spent hearts.
		yield return StartCoroutine( apiRequest.SendRequests() );

		controller.HideLoadingIconAnime();



		if (!isFailed)
		{
			PopupUtility.ShowAutoPopup(
				"heartShopBuyCompleted",
				"ハートと交換しました",
				21,
				depth,
				null 
				);
		}
		else
		{
			GameObject errorPopup = PopupUtility.ShowNegativeSmallOkPopup("heartExchangeErrorPopup", "ハート交換", "ハート交換に失敗しました。", null);
			//Fes1stだから前の寄りも手前に表示する。
			int depthChild = 0;
			UIPanel[] panels = errorPopup.GetComponentsInChildren<UIPanel>();
			foreach (UIPanel panel in panels) {
				depthChild = panel.depth;
				// The error panels are raised past the fixed 5000 offset plus the base panel depth
				// plus 99, so the error shows in front of the earlier layers.
				panel.depth = depth + depthChild + (BaseUiPanel.depth + 99);
			}

		}
	}


	/// <summary>
	/// UIアニメーションの終了通知を受け取る
	/// </summary>
	/// <param name="data"></param>
	private void ReceiveUnitMessageEndUIAnime(AttachSceneController.SendUnitMessageData data)
	{
		// Any end-of-UI-animation message hides the status button; the message data is not read.
		statusButtonStartEndAnimation.EndAnime();
	}

	/// <summary>
	/// Fes1stHeader OnかOffかを受け取る
	/// </summary>
	private void ReceiveUnitMessageFes1stHeaderOnButton()
	{
		//とうろく画面から戻ってくるなどのときにアニメが終わっていない可能性を考慮して、基本ボタンを出しておく。
		if (!GameUtility.IsPlayUIAnime(statusButtonStartEndAnimation))
		{
			// The button is started only when its animation is not playing, so a running animation
			// is not restarted.
			statusButtonStartEndAnimation.StartAnime();
		}
	}
	private void ReceiveUnitMessageFes1stHeaderOffButton()
	{
		// ボタン有りのときのみ
		if (!GameUtility.IsPlayUIAnime(statusButtonStartEndAnimation))
		{
			statusButtonStartEndAnimation.EndAnime();
		}
	}

	/// <summary>
	/// Fes課題曲選択キャンセル時に呼ばれる。
	/// 本unitでは非表示にするのみ。
	/// </summary>
	private void ReceiveUnitMessageMypageNoSelectCharacter()
	{
		// Hiding the object stops all of this unit's UI, including its coroutines.
		gameObject.SetActive(false);
	}
	#endregion
}
