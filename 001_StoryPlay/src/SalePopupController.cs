/*
 * Drives the sale popup for avatars or interiors: it tracks which items are marked for sale and
 * their running coin total, confirms the sale, and sends the sell request. Item cells report
 * clicks to ClickEvent, which stores the item in popupResurt. Single-copy items go to SaleSingle,
 * and multi-copy ones go to SaleMulti and the count dialog's OnDialogCallback. Each path updates
 * Num, saleValue and the sale button through SetText. SaleRequest queues calls on the ApiRequest
 * saved in PreRequest and sets isRequest, so OnRequestCompleted reacts only after a sale request.
 */
using UnityEngine;
using System.Collections.Generic;

public class SalePopupController : UnitBehaviour {
	public enum SaleType {
		House = 0,
		Closet = 1,
	}

	private ApiRequest apiRequest;
	public override void PreRequest (ApiRequest request) {
		this.apiRequest = request;
	}

	public override void OnRequestCompleted() {
		if (this.isRequest) {
			this.isRequest = false;

			RequestResultPopup();
		}
	}

	//共通UI表示フラグ
	public SaleType saleType;
	//売却リスト
	public SaleItemList itemList;
	List<SaleItem> saleList;
	//売却価格表示
	public UILabel saleText;
	public void AddSaleValue(int value) {
		this.saleValue += value;
	}
	/// <summary>
	/// The total is clamped at 0 rather than going negative.
	/// </summary>
	public void SubSaleValue(int value) {
		this.saleValue-=value;
		this.saleValue = this.saleValue>=0 ? this.saleValue : 0;
	}
	/// <summary>
	/// Overwrites the total, refreshes the label, and enables the sale button only for a nonzero
	/// total.
	/// </summary>
	public void SetText(int value) {
		this.saleValue = value;
		this.saleText.text = this.saleValue.ToString();
		this.disableBtn.SetEnable( this.saleValue!=0 );
	}
	public int saleValue;
	//並び替え用ボタン
	public UIButtonSelector uiBtnSelector;

	//売却ボタン
	public UICommonButtonDisableAction disableBtn;

	//売却後のコールバック
	public System.Action saleEndCallBack;

	public void Awake() {

		//ボタンを全非表示
		this.uiBtnSelector.SetAllDeActive();

		this.uiAnime = gameObject.GetComponent<UIStartEndAnimation>();

		this.salePopupInstance = PopupUtility.CreateSalePopup();

		this.disableBtn.SetEnable(false);
	}


	//売却リストの初期化
	public void initList(List<SaleItem> list) {
		this.saleList = list;
		
		this.initList(this.saleList, SaleItemList.ESortType.High);
	}

	/// <summary>
	/// Every re-sort rebuilds the list and resets the total to 0, along with the items' Num
	/// and SellFlag.
	/// </summary>
	private void initList(List<SaleItem> list, SaleItemList.ESortType type) {
		//コイン数減算初期化
		this.SetText(0);

		isRequest = false;

		//画面に沿って生成
		this.itemList.InitItemList(
			type, 
			this.saleList, 
			ClickEvent
			);
	}
	//各アイテムの売却フラグが ON 用
	public void SaleSingle(SaleItem item) {
		Utility.ASSERT(item.Num<2 && item.BaseNum<2);
		// By now OnClick has already toggled SellFlag. Selling drops Num from 1 to 0 and adds
		// SellCoin; deselecting restores BaseNum and subtracts it. For SellCoin 100, the total
		// goes from 0 to 100 and back to 0.
		item.Num = item.SellFlag ? item.Num-1 : item.BaseNum;
		if (item.SellFlag) {
			this.AddSaleValue(item.SellCoin);
		}
		else {
			this.SubSaleValue(item.SellCoin);
		}
		this.SetText(this.saleValue);

		SaleItemUI ui = this.itemList.GetItemUI(popupResurt.ClosetItemId);
		ui.SetNum(item.Num);
	}
	//売却個数を選択 用
	public void SaleMulti(SaleItem item, UITexture texture) {
		Utility.ASSERT(item.Num>=0 && item.BaseNum>1);

		// While the item is selected, the count dialog opens showing the item's current Num.
		if (item.SellFlag) {
			
			//売却個数を設定する親POPUP表示
			PopupUtility.ShowSalePopup(
				this.salePopupInstance,
				OnDialogCallback,
				"売却個数の選択",
				item.ItemName,
				texture.mainTexture,
				item.Charm,
				item.Num
				);
		}
		else {
			//売却状态が OFF の場合は BaseNum に戻す
			int prevNum = item.BaseNum-item.Num;
			item.Num = item.BaseNum;
			// Undoes the chosen count. With BaseNum 5, Num 2 and SellCoin 50, prevNum is 3, so 150
			// is subtracted and Num is back at 5.
			this.SubSaleValue(item.SellCoin*prevNum);
			this.SetText(this.saleValue);
			
			SaleItemUI ui = this.itemList.GetItemUI(this.popupResurt.ClosetItemId);
			ui.SetNum(item.Num);
		}
	}
	//売却個所選択POPUPに対する答え
	public void OnDialogCallback(ScriptPopupButton btn, int count) {

		// Only Yes changes anything; every other button leaves Num, SellFlag and the total as they
		// were.
		switch (btn) {

		case ScriptPopupButton.Yes:

		{
			// A count of 0 clears the selection through FrameOff, which sets SellFlag false and
			// hides the frame, and leaves the total unchanged.
			if (count==0) {
				SaleItemUI ui = this.itemList.GetItemUI(this.popupResurt.ClosetItemId);
				ui.FrameOff();
				return;
			}

			// Adds SellCoin times count and lowers Num by count: Num 5, count 3 and SellCoin 50
			// add 150 and leave Num at 2.
			if (this.popupResurt.SellFlag) {

				//数を指定された場合減算はココ
				this.AddSaleValue(this.popupResurt.SellCoin*count);
			}
			this.popupResurt.Num -= count;

			Utility.ASSERT(this.popupResurt.Num >= 0);

			SaleItemUI itemUI = this.itemList.GetItemUI(this.popupResurt.ClosetItemId);
			itemUI.SetNum(this.popupResurt.Num);

			this.SetText(this.saleValue);
		}

			break;
		}
	}

	//アバター/インテリアのクリックイベント
	public void ClickEvent(SaleItem item, UITexture texture) {
		this.popupResurt = item;
		
		// A BaseNum above 1 means several copies, so the count dialog path is taken.
		if (item.BaseNum>1) {
			this.SaleMulti(item, texture);
		}
		else {
			this.SaleSingle(item);
		}
	}
	public void OnSetSortOld() {
		this.initList(this.saleList, SaleItemList.ESortType.Old);
	}
	public void OnSetSortNew() {
		this.initList(this.saleList, SaleItemList.ESortType.New);
	}
	public void OnSetSortLow() {
		this.initList(this.saleList, SaleItemList.ESortType.Low);
	}
	public void OnSetSortHigh() {
		this.initList(this.saleList, SaleItemList.ESortType.High);
	}

	//POPUP開ける際の処理
	public void Open() {

		//ボタンを全非表示
		this.uiBtnSelector.SetAllDeActive();
		//DBG,指定
		this.uiBtnSelector.SetActive(this.saleType.ToString());

		GameUtility.PlayUIStartAnime(this.uiAnime);
	}
	
	//POPUP閉じる際の処理
	public void Clsoe() {
		GameUtility.PlayUIEndAnime(this.uiAnime);
	}

	public void OnCloset() {
		// The flag lives in the static SalePopupStartManager instance, so it is still set after
		// the scene load started below.
		SalePopupStartManager.I.BootPopup = true;

		FadeController.loadClosetScene();
	}

	public void OnHouse() {
		SalePopupStartManager.I.BootPopup = true;

		HouseStartManager.I.BootType = HouseStartManager.EBootType.Make;
		HouseStartManager.I.SideType = HouseStartManager.EBootSide.OutSide;
		FadeController.loadHouseScene();
	}
	
	//アニメーション
	UIStartEndAnimation uiAnime;


	//売却ボタンの挙動
	public void OnBtn() {

		SaleViewCountItem item = SaleItemListUtility.GetSaleViewItem(saleList);
		// When the view total is 0 or less, nothing is selected for sale and the press is ignored.
		if (item.TotalSellCoin<=0) {
			//ボタン無効化
			return;
		}

		if (this.saleType == SaleType.Closet) {
			CreateHouseDialog(item);
		}
		else {
			CreateClosetDialog(item);
		}
	}
	
	//クローゼット用のポップアップ作成
	public void CreateClosetDialog(SaleViewCountItem viewItem) {
		CreatePopupParam param = new CreatePopupParam();;
		
		param.body = "[000000][e20065]" + viewItem.TotalNum.ToString();
		param.body += "個[-]のアバターを売却して\n";
		param.body += "[e20065]" + viewItem.TotalSellCoin.ToString() + "コイン[-]獲得します\n";
		param.body += "(マイナス魅力：[0044b4]" + viewItem.TotalCharm.ToString() + "[-])\n";
		param.body += "よろしいですか？[-]";
		
		param.bodyFontSize = 21;
		param.bodySpaceX = 1;
		param.bodySpaceY = 10;
		param.bodyColor = ScriptPopupController.TextColor.White;
		
		param.bottomAnchor = -147;
		param.topAnchorOffset = -161;
		
		param.showIcon = true;
		param.callback = OnConfirmResult;
		param.panelDepth = 70;
		
		popupInstance = PopupUtility.ShowMiddleYesNoPopup(param);
	}
	
	//家具用のポップアップ作成
	public void CreateHouseDialog(SaleViewCountItem viewItem) {
	
		CreatePopupParam param = new CreatePopupParam();
		
		param.body = "[000000]" + viewItem.TotalNum.ToString();
		param.body += "個のインテリアを売却して\n";
		param.body += "[e20065]" + viewItem.TotalSellCoin.ToString() + "コイン[-]を受け取りますか？";
		
		param.bodyFontSize = 21;
		param.bodySpaceX = 0;
		param.bodySpaceY = 0;
		param.bodyTopAnchorOffset = 30;
		param.bodyColor = ScriptPopupController.TextColor.White;
		
		param.callback = OnConfirmResult;
		param.panelDepth = 70;
		
		popupInstance = PopupUtility.ShowSmallYesNoPopup(param);
	}

	public void OnConfirmResult(ScriptPopupButton button) {
	
		// Close and No return at once, and any button other than Yes is ignored too.
		if (button == ScriptPopupButton.Close || button == ScriptPopupButton.No) 
		{
			return;
		}
		else if (button == ScriptPopupButton.Yes) 
		{
			SaleRequest();
		}
	}

	private void SaleRequest() {
		// Without a status for the saved user ID, nothing is sent and isRequest stays false.
		UserStatus uStatus = UserStatusManager.I.GetUserStatus(
			SaveData.I.UserID);
		if (uStatus==null) {
			return;
		}
		// Each branch queues a sell call and then a fresh item-list request on the same
		// ApiRequest, so both go out in the single SendRequests run below.
		if (this.saleType==SaleType.Closet) {
			HouseAvatarManager.RequestItemSell(
				this.apiRequest, 
				SaleItemListUtility.GetHouseAvatarSaleList(
					this.saleList, 
					uStatus.houseAvatar.closets)
				);
			HouseAvatarManager.RequestItems(
				this.apiRequest,
				SaveData.I.UserID
				);
		}
		else if (this.saleType==SaleType.House) {
			AvatarManager.RequestItemSell(
				this.apiRequest, 
				SaleItemListUtility.GetAvatarSaleList(
					this.saleList, 
					uStatus.avatar.closets)
				);
			AvatarManager.RequestItems(
				this.apiRequest,
				SaveData.I.UserID
				);
		}
		LoadingIconManager.I.ShowLoadingIconAnime();
		StartCoroutine(this.apiRequest.SendRequests());
		// OnRequestCompleted needs isRequest true before it shows the result; the component is
		// then disabled once the requests are sent.
		this.isRequest = true;
		this.enabled = false;
	}

	private void RequestResultPopup() {
		string uiName = this.saleType==SaleType.Closet ?
			"インテリア" : "アバター";

		// The result popup uses a single space as its title. After it opens, saleEndCallBack runs
		// if it is set, and then the end animation plays.
		popupInstance = PopupUtility.ShowAutoPopup(
			" ", uiName + "を売却しました", 22, 70, null);
		if (this.saleEndCallBack!=null) {
			this.saleEndCallBack();
		}
		this.Clsoe();
	}

	GameObject popupInstance;
	GameObject salePopupInstance;
	bool isRequest;
	SaleItem popupResurt;
}
