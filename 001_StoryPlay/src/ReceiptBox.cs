/*
 * Drives the paged present box screen. Opening resets state, plays the intro animation and, once
 * it ends, fetches one page of up to ten items for the current category through the ApiRequest
 * handed in by PreRequest. OnRequestCompleted then builds the list and page buttons. Receive, bulk
 * receive, discard and sell set the reload flag, so their first completion only refetches the
 * page, and the next completion builds the list and runs the one-shot OnEndDialogEvent that shows
 * the result popup. The component stays disabled while a request is in flight.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// プレゼントボックスまとめクラス
/// </summary>
public class ReceiptBox : UnitBehaviour
{
	/// <summary>プレゼントボックスのアイテム一覧の最大件数を定義</summary>
	private const int RECEIPTBOX_PAGE_ITEM_MAX = 10;

	/// <summary>制限シーン判定に使用</summary>
	public enum ELimitType
	{
		/// <summary>制限有効</summary>
		Enable,
		/// <summary>制限無効</summary>
		Disable,
	}

	/// <summary>受け取りポップアップダイアログ制御用</summary>
	public enum EPopUpType
	{
		/// <summary>なし</summary>
		None,
		/// <summary>アイテム受け取り</summary>
		ItemReceive,
		/// <summary>アバター受け取り</summary>
		AvatarReceive,
		/// <summary>インテリア受け取り</summary>
		InteriorReceive,
		/// <summary>捨てる</summary>
		Discard,
		/// <summary>捨て終わった後</summary>
		DiscardEnd,
		/// <summary>アバター売却</summary>
		AvatarSell,
		/// <summary>インテリア売却</summary>
		HouseAvatarSell,
		/// <summary>アバター枠自動拡張</summary>
		AvatarExtAuto,
		/// <summary>インテリア枠自動拡張</summary>
		HouseAvatarExtAuto,
		/// <summary>アバター枠拡張用</summary>
		AvatarExt,
		/// <summary>インテリア枠拡張用</summary>
		HouseAvatarExt,
		/// <summary>イベントアイテム</summary>
		EventItem,
	}

	/// <summary>UIのアニメーション</summary>
	public UIStartEndAnimation uiAnime;

	/// <summary>カテゴリーボタン管理用クラス</summary>
	public ReceiptBoxCategory boxCategory;

	/// <summary>ページ管理用クラス</summary>
	public ReceiptBoxPageController pageCtrl;

	/// <summary>アイテム管理テーブル</summary>
	public GameObject itemBoxListObj;

	/// <summary>アイテム管理用リストクラス</summary>
	public ReceiptBoxItemList itemBoxList;

	/// <summary>制限なしかの判定用</summary>
	private bool viewLimit;

	/// <summary>リクエスト</summary>
	private ApiRequest apiRequest;

	/// <summary>アイテム無し</summary>
	public GameObject noText;

	/// <summary>一括受け取りボタン</summary>
	public GameObject btnLump;

	/// <summary>制限解除ボタン</summary>
	public UIButtonSelector btnLimit;

	/** ポップアップ制御ダイアログ配列 */
	public ReceiptItemReceivePopup[] popUpList;

	/// <summary>SNS_ID</summary>
	private int snsId;

	/// <summary>ページ送りの現在位置判定用</summary>
	private int currentPage;

	/// <summary>ページ送りの最大位置判定用</summary>
	private int pageMax;

	/// <summary>処理の終了検出用のデリゲート</summary>
	public delegate void OnEndDialogDelegate();

	/** 処理の終了検出イベント */
	private event OnEndDialogDelegate OnEndDialogEvent;

	/// <summary>判定フラグ制御用</summary>
	private EPopUpType viewPopupType;

	/// <summary>ポップアップ呼び出し時の引数格納用</summary>
	private ReceiptBoxItem popupParam;

	/// <summary>ポップアップのインスタンス</summary>
	private GameObject popupInstance;

	/// <summary>拡張ダイアログのインスタンス</summary>
	private GameObject popupExtInstance;

	/// <summary>一括終了ダイアログ分岐用</summary>
	private bool resultClosetPopup;
	/// <summary>
	/// Set by OnLumpBtn together with resultClosetPopup; when both are true, LumpEndPopupCallBack
	/// offers closet and interior expansion in one popup.
	/// </summary>
	private bool resultInteriorPopup;

	/// <summary>起動判定</summary>
	private bool bootBox;

	/// <summary>リロード判定</summary>
	private bool reload;



	/// <summary>Start</summary>
	protected override void Start()
	{
		this.viewPopupType = EPopUpType.None;
		this.bootBox = false;

		// 左ページ遷移用ボタンのコールバック設定
		this.pageCtrl.OnLeftBtnEvent += this.OnLeftPageBtn;

		// 右ページ遷移用ボタンのコールバック設定
		this.pageCtrl.OnRightBtnEvent += this.OnRightPageBtn;

		// カテゴリーボタンのコールバック登録
		this.boxCategory.OnCategoryBtnEvent += this.OnCategoryBtn;

		// 破棄ボタンのコールバック登録
		try
		{
			// Slot 3 of popUpList is the discard confirmation dialog, and ShowPopup also maps
			// EPopUpType.Discard to that slot.
			this.popUpList[3].OnDiscardBtnEvent += this.OnDeleteBtn;
		}
		catch(System.IndexOutOfRangeException)
		{
			Utility.ASSERT(false);
		}
	}



	/// <summary>コルーチン開始前に走るイベント</summary>
	public override void PreRequest(ApiRequest request)
	{
		// Every request in this class is queued on this stored object, which stays null until
		// PreRequest runs.
		this.apiRequest = request;
	}



	/// <summary>始点カテゴリーを設定する</summary>
	public void SetOpenCategory(ReceiptBoxItem.ECategory eCategory)
	{
		this.boxCategory.CurrentCategory = eCategory;
	}



	/// <summary>コルーチン終了時に走るイベント</summary>
	public override void OnRequestCompleted()
	{
		// ボックス非表示状態なら処理なし
		if( !this.bootBox )
		{
			return;
		}

		// UIの更新
		if( this.reload )
		{
			this.StartItemLoading();
			return;
		}
		else
		{
			int count = ReceiptBoxManager.I.Count;

			if( count > 0 )
			{
				// リストの作成
				itemBoxList.InitItemList( this.boxCategory.CurrentCategory, this.viewLimit, this.OnReceiveBtn, this.OnConfirmBtn, this.OnSellBtn );
				count = itemBoxList.ItemListCount();

				// 最大ページ数を計算する
				this.pageMax = Mathf.CeilToInt((float)ReceiptBoxManager.I.TotalCount / (float)RECEIPTBOX_PAGE_ITEM_MAX);

				// ページボタンを有効にするか判定
				if( this.pageMax > 1 )
				{
					// ページボタンを有効化
					this.pageCtrl.SetPage(this.currentPage, this.pageMax);
				}
				else
				{
					// ページボタンを無効にする
					this.pageCtrl.HidePageBtn();
				}
			}

			// アイテムが0個ならテキスト表示する
			noText.SetActive(count == 0);

		}

		// コールバックの呼び出しチェック
		if( null != this.OnEndDialogEvent )
		{
			// 終了後に呼び出しされる関数があったら呼び出す
			this.OnEndDialogEvent();
			// 一度しか呼び出ししないので削除
			OnEndDialogEvent = null;
		}

		// Re-enables the component, which every request path disables while it waits.
		this.enabled = true;
	}



	/// <summary>OnShow</summary>
	public void OnShowPopup(int sns_id)
	{
		this.snsId = sns_id;

		this.currentPage = 0;

		this.pageMax = 0;

		this.viewLimit = false;
		this.bootBox = true;
		this.reload = false;

		this.pageCtrl.HidePageBtn();
		this.btnLimit.SetAllDeActive();
		// The limit button states are keyed by the ELimitType names, and opening always starts in
		// the Disable state to match viewLimit being false.
		this.btnLimit.SetActive(new System.Text.StringBuilder().Append(ELimitType.Disable).ToString());
		this.boxCategory.SetAllDeactiveBtn();
		this.boxCategory.SetBtnOn(this.boxCategory.CurrentCategory);
		LoadingIconManager.I.ShowLoadingIconAnime();
		this.enabled = false;
		GameUtility.PlayUIStartAnime(this.uiAnime);
		// OnEndAnime waits for the open animation and then requests ten items at offset
		// currentPage times ten, sending the category one higher than its enum value. For example,
		// page 2 of category 0 asks for offset 20 with category 1.
		StartCoroutine(OnEndAnime());
	}



	/// <summary>アニメ終わったときの処理</summary>
	public IEnumerator OnEndAnime()
	{
		// アニメ動作中
		while(GameUtility.IsPlayUIAnime(this.uiAnime))
		{
			yield return null;
		}

		// プレゼントボックスのアイテムを取得
		ReceiptBoxManager.I.RequestReceiptBoxItems(this.apiRequest, RECEIPTBOX_PAGE_ITEM_MAX, this.currentPage * RECEIPTBOX_PAGE_ITEM_MAX, (int)boxCategory.CurrentCategory + 1);

		// リクエストを送信
		StartCoroutine(this.apiRequest.SendRequests());
	}



	/// <summary>Hide</summary>
	public void OnHideBtn()
	{
		// Clearing bootBox makes any completion still in flight a no-op in OnRequestCompleted.
		itemBoxList.ClearList();

		// ボックス非表示
		this.bootBox = false;

		// リロードを無効にする
		this.reload = false;

		this.pageCtrl.HidePageBtn();

		// テキスト非表示
		this.noText.SetActive(this.bootBox);

		GameUtility.PlayUIEndAnime(this.uiAnime);
	}



	/// <summary>左矢印ボタン</summary>
	public void OnLeftPageBtn()
	{
		// There is no page before 0, so the left arrow does nothing there.
		if( this.currentPage <= 0 )
		{
			return;
		}

		this.currentPage--;
		this.StartItemLoading();
	}



	/// <summary>右矢印ボタン</summary>
	public void OnRightPageBtn()
	{
		// With pageMax 3 the last valid page is 2, so at page 2 the check 3 >= 3 stops the move. A
		// pageMax of 0 before the first load also blocks it.
		if( this.currentPage+1 >= this.pageMax )
		{
			return;
		}

		this.currentPage++;
		this.StartItemLoading();
	}



	/// <summary>カテゴリーボタンのコールバック</summary>
	public void OnCategoryBtn(ReceiptBoxItem.ECategory category)
	{
		// A new category starts again from page 0, and pageMax is rebuilt when the fetch
		// completes.
		this.currentPage = 0;

		this.pageMax = 0;

		this.pageCtrl.HidePageBtn();

		// テキスト非表示
		this.noText.SetActive(false);

		this.StartItemLoading();
	}



	/// <summary>制限解除ボタン</summary>
	public void OnLimitBtn()
	{
		// Toggling refetches the current page; viewLimit is passed to InitItemList and to the
		// ReceiptBoxUtility queries used by bulk receive.
		viewLimit = !viewLimit;

		btnLimit.SetAllDeActive();
		btnLimit.SetActive((!viewLimit) ? ELimitType.Disable.ToString() : ELimitType.Enable.ToString());

		this.StartItemLoading();
	}



	/// <summary>一括受け取り</summary>
	public void OnLumpBtn()
	{
		// リスト内のアイテムをとる
		if( itemBoxList.ItemListCount() > 0 )
		{
			// Holds the ids of items that can be received under the current limit setting.
			int[] receiveItemIdArray = ReceiptBoxUtility.GetReceiveItemList(viewLimit);

			// ポップアップ再表示防止フラグ
			resultClosetPopup = ReceiptBoxUtility.IsAvatarReceive(viewLimit);
			resultInteriorPopup = ReceiptBoxUtility.IsInteriorReceive(viewLimit);

			// 受け取れるアイテムが1つもない場合は何もしない
			if( receiveItemIdArray == null ||
				receiveItemIdArray.Length <= 0 )
			{
				// 枠全てが埋まっている場合
				if(resultClosetPopup ||resultInteriorPopup )
				{
					// When nothing is receivable, the slot-full popup is shown straight away if
					// either flag is set; otherwise the button does nothing.
					LumpEndPopupCallBack();
				}

				return;
			}

			// 一括受け取りの終了時に実行するイベントを登録
			this.OnEndDialogEvent = this.OnLumpEndPopup;

			// リスト内の項目を取得する
			ReceiptBoxManager.I.RequestGetReceiptBoxItemAll(this.apiRequest, receiveItemIdArray);

			// When every listed item is being received the page would come back empty, so the
			// refetch after the receive targets the previous page. On page 0 it stays put.
			if(receiveItemIdArray.Length == this.itemBoxList.ItemListCount())
			{
				// アイテム一括受け取りで最後のアイテムを受け取るので、ページを一つ戻す
				if(this.currentPage > 0)
				{
					this.currentPage--;
				}
			}

			// In the closet scene, the closet item fetch is queued on the first avatar found, so a
			// bulk receive with several avatars adds it only once.
			if(Application.loadedLevelName == GameScene.EScene.Closet.ToString())
			{
				int length = receiveItemIdArray.Length;
				for(int index=0; index<length; ++index)
				{
					int receiveItemId = receiveItemIdArray[ index ];
					ReceiptBoxItem receiptBoxItem = ReceiptBoxManager.I.GetReceiptBoxItem(receiveItemId);

					if( receiptBoxItem.ItemData.ItemType == Item.EItem.Avatar )
					{
						// 統合クローゼット情報を取得
						this.apiRequest.AddPreRequest("/avatar/self/closet_item_get", new SnsId(this.snsId));
						break;
					}
				}
			}

			// リスト内を初期化する
			this.itemBoxList.ClearList();

			// ローディングアニメを作動
			LoadingIconManager.I.ShowLoadingIconAnime();

			// 受け取り結果が来たときの処理を追加
			this.apiRequest.ResultReceived += this.ReceiveResultReceived;

			// リクエストを送信
			StartCoroutine(this.apiRequest.SendRequests());

			// リロードフラグを有効にする
			this.reload = true;
			// ReceiveResultReceived may clear OnLumpEndPopup and show the expiry popup instead, if
			// the receive response reports a nonzero result.
			this.enabled = false;
		}
	}



	/// <summary>一括受け取り後のポップアップを作成</summary>
	public void OnLumpEndPopup()
	{
		// 取得結果を格納
		ReceiveResult result = ReceiptBoxManager.I.GetReceiveResult();

		// 取得したIDにより表示形式変更
		string itemResultText = ReceiptBoxUtility.GetItemResultText(result);

		// Any earlier popup is destroyed first. LumpEndPopupCallBack runs when the summary closes,
		// chaining on to the slot-full popups.
		Destroy(popupInstance);
		popupInstance = PopupUtility.CreateReceipBoxPopup();
		PopupUtility.ShowReceipBoxPopup(popupInstance, LumpEndPopupCallBack, result.get_total_count, itemResultText, 62);
	}

	private void LumpEndPopupCallBack()
	{
		// アバター・インテリア未受け取りの場合
		if(resultClosetPopup && resultInteriorPopup)
		{
			// Button_1 opens closet expansion and Button_2 opens interior expansion; any button
			// destroys this popup afterwards.
			popupInstance = LimitPopupUtility.ShowNoneClosetInteriorPopup((ScriptPopupButton btn)=>
				{
					if (btn == ScriptPopupButton.Button_1)
					{
						// 枠数・必要なアイテム数を対象のマネージャーから取得
						ReceiptBoxManager.ItemExtUseParam param = ReceiptBoxManager.I.ClosetExtParam;

						// 拡張ダイアログ表示
						popupExtInstance = PopupUtility.ShowClosetExtBuyItem(param.UseCount, param.EffectCount, OnClosetExtCallBack);
					}
					else if(btn == ScriptPopupButton.Button_2)
					{
						// 枠数・必要なアイテム数を対象のマネージャーから取得
						ReceiptBoxManager.ItemExtUseParam param = ReceiptBoxManager.I.HouseExtParam;

						// 拡張ダイアログ表示
						popupExtInstance = PopupUtility.ShowInteriorExtBuyItem(param.UseCount, param.EffectCount, OnInteriorExtCallBack);
					}

					Destroy(popupInstance);
				}, 62);
		}
		else if(resultClosetPopup)
		{
			// Yes opens the closet expansion purchase dialog, and either answer destroys this
			// popup.
			popupInstance = LimitPopupUtility.ShowNoneClosetPopup( (ScriptPopupButton btn)=>
				{
					if (btn == ScriptPopupButton.Yes)
					{
						// 枠数・必要なアイテム数を対象のマネージャーから取得
						ReceiptBoxManager.ItemExtUseParam param = ReceiptBoxManager.I.ClosetExtParam;

						// 拡張ダイアログ表示
						popupExtInstance = PopupUtility.ShowClosetExtBuyItem(param.UseCount, param.EffectCount, OnClosetExtCallBack);

					Destroy(popupInstance);
				}
				else
				{
					Destroy(popupInstance);
				}
				}, 62 );

		}// インテリア未受け取りの場合
		else if(resultInteriorPopup)
		{

			// Yes opens the interior expansion purchase dialog, and either answer destroys this
			// popup.
			popupInstance = LimitPopupUtility.ShowNoneInteriorPopup(  (ScriptPopupButton btn)=>
				{
						if (btn == ScriptPopupButton.Yes)
					{
						// 枠数・必要なアイテム数を対象のマネージャーから取得
						ReceiptBoxManager.ItemExtUseParam param = ReceiptBoxManager.I.HouseExtParam;

						// 拡張ダイアログ表示
						popupExtInstance = PopupUtility.ShowInteriorExtBuyItem(param.UseCount, param.EffectCount, OnInteriorExtCallBack);

						Destroy(popupInstance);
					}
					else
					{
						Destroy(popupInstance);
					}
				}, 62 );
		}
	}



	/// <summary>受け取りボタンのコールバック ※アイテム名のみ</summary>
	public void OnReceiveBtn(ReceiptBoxItem item)
	{
		// 渡されたアイテムが受け取れるものか？
		bool receiveFlg = ReceiptBoxUtility.IsReceiveItem(item.ItemData.ItemType);
		// Items the utility reports as not receivable skip the request and show a popup instead.
		// Yes then opens closet expansion for avatars and interior expansion for any other type.
		if (receiveFlg == false)
		{
			// 受け取れないアイテムだった場合
			popupInstance = ReceiptBoxUtility.ShowNotReceivePopup(item.ItemData.ItemType, 62, (ScriptPopupButton btn) =>
				{
					if (btn != ScriptPopupButton.Yes)
					{
						Destroy(popupInstance);
						return;
					}

					if (item.ItemData.ItemType == Item.EItem.Avatar)
					{
						ReceiptBoxManager.ItemExtUseParam param = ReceiptBoxManager.I.ClosetExtParam;
						popupExtInstance = PopupUtility.ShowClosetExtBuyItem(param.UseCount, param.EffectCount, OnClosetExtCallBack);
					}
					else
					{
						ReceiptBoxManager.ItemExtUseParam param = ReceiptBoxManager.I.HouseExtParam;
						popupExtInstance = PopupUtility.ShowInteriorExtBuyItem(param.UseCount, param.EffectCount, OnInteriorExtCallBack);
					}

					Destroy(popupInstance);
				});

			// 処理をここで終了
			return;
		}

		// コールバック関数に渡す引数を格納
		this.popupParam = item;

		// 表示したいポップアップの設定をアイテムの種類から受け取る
		this.viewPopupType = this.GetPopupType(this.popupParam.ItemData.ItemType);

		// 処理の終了時にポップアップを表示する関数を登録
		this.OnEndDialogEvent = this.ShowPopup;

		// 選んだアイテムを受け取る
		ReceiptBoxManager.I.RequestGetReceiptBoxItem(this.apiRequest, item.ReceiptBoxItemId);

		// 統合クローゼット情報を取得
		if(Application.loadedLevelName == GameScene.EScene.Closet.ToString() && item.ItemData.ItemType == Item.EItem.Avatar)
		{
			this.apiRequest.AddPreRequest("/avatar/self/closet_item_get", new SnsId(this.snsId));
		}

		int listCount = itemBoxList.ItemListCount();
		// Taking the last item on a page past the first makes the refetch move back one page, so
		// the only item on page 2 leads to loading page 1.
		if(listCount <= 1 && this.currentPage > 0)
		{
			// アイテム受け取りで最後のアイテムを受け取るので、ページを一つ戻す
			this.currentPage--;
		}

		// リスト内を初期化する
		itemBoxList.ClearList();

		// ローディングアニメを作動
		LoadingIconManager.I.ShowLoadingIconAnime();

		// 受け取り結果が来たときの処理を追加
		this.apiRequest.ResultReceived += this.ReceiveResultReceived;

		// リクエストを送信
		StartCoroutine(this.apiRequest.SendRequests());

		// リロードフラグを有効にする
		this.reload = true;
		this.enabled = false;
	}

	public IEnumerator ReceiveResultReceived(ApiRequest.ReceiveEvent evt)
	{
		// Unsubscribes first so the handler runs for one response batch only; on failure it leaves
		// OnEndDialogEvent in place.
		apiRequest.ResultReceived -= this.ReceiveResultReceived;

		if( evt.Success == false )
		{
			// リトライアウト
			yield break;
		}

		foreach(ApiRequest.Response response in evt)
		{
			// Only the receive response is checked. A nonzero result cancels the pending success
			// popup and shows the expiry popup instead.
			if("/user/stock/receive".Equals(response.method))
			{
				JsonData data = response.data;

				if ((int)data["result"] != 0 || (int)data["result"] == 500)
				{
					OnEndDialogEvent = null;
					ShowReceiveTimeOutPopup();
				}
				break;
			}
		}
	}



	/// <summary>クローゼット枠拡張用ダイアログのコールバック</summary>
	public void OnClosetExtCallBack(ScriptPopupButton popupBtn, int count)
	{
		// Cancel, or a count of zero or less, just closes the expansion dialog.
		if (popupBtn != ScriptPopupButton.Yes || count <= 0)
		{
			Destroy(popupExtInstance);
			return;
		}

		// 枠数・必要なアイテム数を対象のマネージャーから取得
		ReceiptBoxManager.ItemExtUseParam param = ReceiptBoxManager.I.ClosetExtParam;

		// The confirmation replaces popupInstance, and Yes sends the expansion for count units.
		// The expansion dialog is destroyed as soon as the confirmation opens.
		popupInstance = PopupUtility.ShowClosetMaxUpConfirm(count, param.UseCount, param.EffectCount, (ScriptPopupButton btn) =>
			{
				if (btn == ScriptPopupButton.Yes)
				{
					OnItemExtBtnDelegate(Item.EItem.Avatar, count);
				}
			});

		Destroy(popupExtInstance);
	}



	/// <summary>インテリア枠拡張用ダイアログのコールバック</summary>
	public void OnInteriorExtCallBack(ScriptPopupButton popupBtn, int count)
	{
		if (popupBtn != ScriptPopupButton.Yes || count <= 0)
		{
			Destroy(popupExtInstance);
			return;
		}

		// 枠数・必要なアイテム数を対象のマネージャーから取得
		ReceiptBoxManager.ItemExtUseParam param = ReceiptBoxManager.I.HouseExtParam;

		popupInstance = PopupUtility.ShowInteriorMaxUpConfirm(count, param.UseCount, param.EffectCount, (ScriptPopupButton btn) =>
			{
				if (btn == ScriptPopupButton.Yes)
				{
					OnItemExtBtnDelegate(Item.EItem.Interior, count);
				}
			});

		Destroy(popupExtInstance);
	}



	/// <summary>拡張ダイアログのはいボタン用関数</summary>
	public void OnItemExtBtnDelegate(Item.EItem type,int itemNum)
	{
		// クローゼット or インテリア判定
		if(type == Item.EItem.Avatar)
		{
			// Neither branch sets reload, so the completion builds the list and runs ShowPopup
			// directly with the Auto popup type. For any other type, viewPopupType keeps its
			// previous value.
			ReceiptBoxManager.I.RequestUseDiaItem(this.apiRequest, itemNum, 3);
			this.viewPopupType = EPopUpType.AvatarExtAuto;
		}
		else if(type == Item.EItem.Interior)
		{
			ReceiptBoxManager.I.RequestUseDiaItem(this.apiRequest, itemNum, 4);
			this.viewPopupType = EPopUpType.HouseAvatarExtAuto;
		}

		this.apiRequest.ResultReceived += this.ResponseUseItem;

		// ポップアップを表示する関数を登録
		this.OnEndDialogEvent = this.ShowPopup;

		LoadingIconManager.I.ShowLoadingIconAnime();

		// リクエストを送信
		StartCoroutine(this.apiRequest.SendRequests());
		this.enabled = false;
	}


	/// <summary>
	/// Refreshes the diamond balance for each response batch, whether or not it succeeded, and then
	/// unsubscribes itself.
	/// </summary>
	private IEnumerator ResponseUseItem(ApiRequest.ReceiveEvent evt)
	{
		// ダイヤを消費しているかもしれないので、残高を取っておく
		SOLBENEXBilling.I.GetCoinBalance(SOLBENEXConfig.COIN_TYPE.diamond);

		apiRequest.ResultReceived -= this.ResponseUseItem;
		yield break;
	}



	/// <summary>捨てるボタン ※アイテム名のみ</summary>
	public void OnConfirmBtn(ReceiptBoxItem item)
	{
		// コールバック関数に渡す引数を格納
		popupParam = item;

		// 確認ダイアログを表示
		try
		{
			// popupParam is kept so OnDeleteBtn can send this item's id when the dialog's discard
			// event fires.
			popUpList[3].SetText(popupParam.ItemData.ItemName, null);
			popUpList[3].Open();
		}
		catch(System.IndexOutOfRangeException)
		{
			Utility.ASSERT(false);
		}
	}



	/// <summary>確認ダイアログが「はい」を押した時に自動で呼ばれるコールバック</summary>
	public void OnDeleteBtn()
	{
		// Relies on popupParam set by OnConfirmBtn for the item id. The rest follows the receive
		// flow, with DiscardEnd as the result popup.
		try
		{
			popUpList[3].OnDiscardBtnEvent -= null;
		}
		catch(System.IndexOutOfRangeException)
		{
			Utility.ASSERT(false);
		}

		// ポップアップを表示する関数を登録
		this.OnEndDialogEvent = this.ShowPopup;

		/** 捨てるポップアップ処理 */
		this.viewPopupType = EPopUpType.DiscardEnd;

		// リクエストにアイテム削除処理を登録
		ReceiptBoxManager.I.RequestDiscardReceiptBoxItem(this.apiRequest, popupParam.ReceiptBoxItemId);

		int listCount = itemBoxList.ItemListCount();
		if(listCount <= 1 && this.currentPage > 0)
		{
			// アイテム受け取りで最後のアイテムを受け取るので、ページを一つ戻す
			this.currentPage--;
		}

		// リスト内を初期化する
		itemBoxList.ClearList();

		// ローディングアニメを作動
		LoadingIconManager.I.ShowLoadingIconAnime();

		// リクエストを送信
		StartCoroutine(this.apiRequest.SendRequests());

		// リロードフラグを有効にする
		this.reload = true;
		this.enabled = false;
	}



	/// <summary>売却ボタン ※アイテム名のみ</summary>
	public void OnSellBtn(ReceiptBoxItem item)
	{
		// アイテムの種類でポップアップを変更する
		this.viewPopupType = (item.ItemData.ItemType == Item.EItem.Avatar) ? EPopUpType.AvatarSell : EPopUpType.HouseAvatarSell;

		// ポップアップを表示する関数を登録
		this.OnEndDialogEvent = this.ShowPopup;

		// リクエストにアイテム売却処理を登録
		ReceiptBoxManager.I.RequestSellReceiptBoxItem(this.apiRequest, item.ReceiptBoxItemId);

		// Uses the same page-back and reload steps as a receive; the result popup type depends
		// only on whether the item is an avatar.
		int listCount = itemBoxList.ItemListCount();
		if(listCount <= 1 && this.currentPage > 0)
		{
			// アイテム受け取りで最後のアイテムを受け取るので、ページを一つ戻す
			this.currentPage--;
		}

		// リスト内を初期化する
		itemBoxList.ClearList();

		// ローディングアニメを作動
		LoadingIconManager.I.ShowLoadingIconAnime();

		// リクエストを送信
		StartCoroutine(this.apiRequest.SendRequests());

		// リロードフラグを有効にする
		this.reload = true;
		this.enabled = false;
	}



	/// <summary>アイテム一覧の取得</summary>
	public void StartItemLoading()
	{
		// リスト内を初期化する
		itemBoxList.ClearList();

		// プレゼントボックスのアイテムを取得
		ReceiptBoxManager.I.RequestReceiptBoxItems(this.apiRequest, RECEIPTBOX_PAGE_ITEM_MAX, this.currentPage * RECEIPTBOX_PAGE_ITEM_MAX, (int)boxCategory.CurrentCategory+1);

		// ローディングアニメを作動
		LoadingIconManager.I.ShowLoadingIconAnime();

		// リクエストを送信
		StartCoroutine(this.apiRequest.SendRequests());

		// リロードフラグを無効にする
		this.reload = false;
		// reload is false here, so the completion that follows builds the list and fires any
		// pending OnEndDialogEvent.
		this.enabled = false;
	}



	/// <summary>表示するポップアップを判定するよ!</summary>
	public EPopUpType GetPopupType(Item.EItem itemType)
	{
		// Avatar, Interior, closet expansion, interior expansion and event items get their own
		// popup types, and every other type falls back to ItemReceive.
		if(itemType == Item.EItem.Avatar)
		{
			return EPopUpType.AvatarReceive;
		}
		else if(itemType == Item.EItem.Interior)
		{
			return EPopUpType.InteriorReceive;
		}
		else if(itemType == Item.EItem.ClosetExt)
		{
			return EPopUpType.AvatarExt;
		}
		else if(itemType == Item.EItem.InteriorExt)
		{
			return EPopUpType.HouseAvatarExt;
		}
		else if(itemType == Item.EItem.EventItem)
		{
			return EPopUpType.EventItem;
		}

		return EPopUpType.ItemReceive;
	}



	/// <summary>受け取ったアイテムの種類別でポップアップを表示する</summary>
	public void ShowPopup()
	{
		string[] ret =new string[]
		{
			"[000000]アイテムを捨てました[-]",
			"[000000]アバターを売却しました[-]",
			"[000000]インテリアを売却しました[-]",
			"[000000]クローゼットを拡張しました[-]",
			"[000000]インテリア倉庫を拡張しました[-]",
		};

		// 破棄結果・売却結果の時のダイアログを表示
		if(EPopUpType.DiscardEnd <= this.viewPopupType && this.viewPopupType <= EPopUpType.HouseAvatarExtAuto)
		{
			// Maps the five result types onto ret by their offset from DiscardEnd: DiscardEnd
			// gives 0, AvatarSell 1, HouseAvatarSell 2, AvatarExtAuto 3 and HouseAvatarExtAuto 4.
			// ret must therefore stay in enum order.
			int index = this.viewPopupType - EPopUpType.DiscardEnd;
			PopupUtility.ShowAutoPopup(" ", ret[index], 22, 70);
		}
		else if(viewPopupType == EPopUpType.AvatarExt)
		{
			ReceiveResult result = ReceiptBoxManager.I.GetReceiveResult();

			// font_colorを黒にして、専用のポップアップ表示処理を走らせる
			int beforeNum = result.result.avatar_item_count;
			// Shows the count before the receive and that count plus the amount gained, so 50 with
			// 10 gained shows 50 and 60.
			PopupUtility.ShowClosetExtEnd(beforeNum, beforeNum+result.result.get_avatar_item_count);

		}
		else if(viewPopupType == EPopUpType.HouseAvatarExt)
		{
			ReceiveResult result = ReceiptBoxManager.I.GetReceiveResult();

			// font_colorを黒にして、専用のポップアップ表示処理を走らせる
			int beforeNum = result.result.avatar_room_item_count;
			PopupUtility.ShowInteriorExtEnd(beforeNum, beforeNum+result.result.get_avatar_room_item_count);

		}
		else if(viewPopupType == EPopUpType.EventItem)
		{
			ReceiptBoxUtility.ShowGetEventItem(this.popupParam.ItemData.ItemName, EventItemCallBack, 70);
		}
		// アイテム、アバター、インテリア受け取りのポップアップ
		else if(EPopUpType.None != this.viewPopupType)
		{
			// ItemReceive, AvatarReceive, InteriorReceive and Discard map to popUpList slots 0 to
			// 3 by their offset from ItemReceive, so the array order must match the enum.
			int index = this.viewPopupType - EPopUpType.ItemReceive;

			if(popupParam != null)
			{
				popUpList[index].SetText(popupParam.ItemData.ItemName, null);
			}
			else
			{
				// 一括受け取りの場合はここに飛んで来る
				popUpList[index].SetText(string.Empty, string.Empty);
			}

			popUpList[index].Open();
		}
	}

	public void EventItemCallBack( ScriptPopupButton btn )
	{
		if( btn == ScriptPopupButton.Yes )
		{
			// Yes makes the items scene open on the event item tab and then loads that scene.
			ItemsStartManager.I.SelectTab  = true;
			ItemsStartManager.I.BootTab    = ItemsTabController.Tab.EventItem;

			FadeController.loadItemsScene();
		}
	}
	
	/// <summary>受け取り期限切れ検出時のポップアップ</summary>
	public void ShowReceiveTimeOutPopup()
	{
		//iOS対策
		Destroy(popupInstance);
		
		// The expiry error popup is stored in popupInstance so that a later popup can destroy it
		// in turn.
		CreatePopupParam Param = new CreatePopupParam();
		Param.name = "errorPopup";
		Param.title = "[0044b4]受け取り期限が切れています[-]";
		Param.titleFont = EScriptPopupFont.Yugasou;
		Param.titleSpaceX = -3;
		Param.titleFontSize = 28;
		Param.body = "[000000]アイテムの受け取り期限が切れていた為\n受け取る事が出来ませんでした[-]";
		Param.bodyColor = ScriptPopupController.TextColor.White;
		Param.bodyFontSize = 21;
		Param.bodySpaceX = -1;
		Param.bodySpaceY = 10;
		Param.titleColor = ScriptPopupController.TextColor.White;
		Param.callback = null;
		Param.showIcon = true;
		Param.panelDepth = 70;
		Param.bodySpaceY = 10;
		Param.topAnchorOffset = -175;
		Param.bottomAnchor = -240;
		popupInstance = PopupUtility.ShowMiddleYesPopup(Param);
	}
}
