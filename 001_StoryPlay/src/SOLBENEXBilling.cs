/*
 * Runs the in-app purchase flow for the store: it fetches product details through a native call,
 * verifies the session before a purchase, asks the game server for an order number, and starts the
 * native purchase. When the purchase result arrives, it refreshes the coin balance and logs any
 * increase in paid or free currency. A single shared instance holds the IsProcessing flag, the
 * product-info callback, the pending purchase model and one reusable API request object, so only
 * one flow runs at a time. Failures open a popup whose button handler calls Init to clear that
 * state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Json = Util.MiniJson;
using LitJson;
using LGUnity;


/// <summary>
/// Singleton reached through I. Purchase steps hand off to each other through native callbacks,
/// server responses and the billing result event, in the order GetProductsInfo, PurchaseStart,
/// IssueOrderId, IssueOrderIdEnd, DoInAppPurchase, onInAppBillingResult.
/// </summary>
public class SOLBENEXBilling {

	// インスタンス
	private static SOLBENEXBilling instance;

	// GooglePlay通信後に呼ばれるコールバック
	private Action<List<SOLBENEXUnityPurchaseModel>> getProductsInfoCallback = null;
	private Action<SOLBENEXBillingCoinModel> getCoinBalanceCallback = null;

	// 購入処理のデータ
	private LGUnityPurchaseModel doInPurchaseData = null;

	// 通信クラス
	private GameObject solbeNexApiRequest;

	// ランダム文字列生成
	private System.Random _r;
	/// <summary>
	/// Character pools for RandomString. Joined together they give 10 + 26 + 26 = 62 characters to
	/// pick from.
	/// </summary>
	private string STR_GROUP_NUMBER = "0123456789";
	private string STR_GROUP_ALPHABET_LARGE = "ABCDEFGHIJKLNMOPQRSTUVWXYZ";
	private string STR_GROUP_ALPHABET_SMALL = "abcdefghijklnmopqrstuvwxyz";

	// 課金キャンセル時のレスポンスコード
	private const int IN_APP_BILLING_RESULT_CANCELED = 302;

	/// <summary>
	/// Androidのアイテム情報取得モデル
	/// </summary>
	public class AndroidProductInfoModel{
		/// <summary>
		/// Starts price at "0" and displayPrice and productId as empty strings. Fields that
		/// deserialization does not set keep these values instead of null.
		/// </summary>
		public AndroidProductInfoModel(){
			price = "0";
			displayPrice = string.Empty;
			productId = string.Empty;
		}
		/// <summary>
		/// プロダクトID
		/// </summary>
		public string productId { get; set; }
		/// <summary>
		/// 国情報
		/// </summary>
		public string location {get;set;}
		/// <summary>
		/// 通貨単位
		/// </summary>
		public string currency {get;set;}
		/// <summary>
		/// 価格
		/// </summary>
		public string price {get;set;}
		/// <summary>
		/// 課金識別データ
		/// </summary>
		public string orderID {get;set;}
		/// <summary>
		/// 商品提供先コンテンツプロバイダ識別子
		/// </summary>
		public string cpID {get;set;}
		/// <summary>
		/// 商品価格文字列
		/// </summary>
		public string displayPrice {get;set;}
	}

	private SOLBENEXBilling(){

	}

	/// <summary>
	/// Creates the instance on first access. The private constructor leaves this property as the
	/// only way to get one.
	/// </summary>
	public static SOLBENEXBilling I {
		get {
			if(instance == null) {
				instance = new SOLBENEXBilling();
			}
			return instance;
		}
	}

	/// <summary>
	/// 課金処理の進行状況を確認する
	/// </summary>
	/// <value><c>true</c> if this instance is processing; otherwise, <c>false</c>.</value>
	public bool IsProcessing {
		// Set to true by GetProductsInfo and PurchaseStart, which both return at once while it is
		// true. It is cleared by Init and at the end of a successful PrepareProductsInfo, so an
		// error leaves it true until the popup button calls Init.
		get;
		private set;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init() {
		// Drops the stored callbacks, clears the busy flag and hides the loading animation. Every
		// popup button handler and the purchase result handler call this to reset the flow.
		getProductsInfoCallback = null;
		getCoinBalanceCallback = null;
		IsProcessing = false;
		SOLBENEXLoadingUI.IsLoadingAnimation(false);
	}

	// ----------------------------------
	// アイテム情報取得
	// ----------------------------------

	/// <summary>
	/// アイテム情報の取得
	/// </summary>
	public void GetProductsInfo(ArrayList sProductsArray,Action<List<SOLBENEXUnityPurchaseModel>> callback){
		// A second call while a flow is running is ignored without an error, and its callback is
		// never stored or invoked.
		if(IsProcessing){
			return;
		}
		IsProcessing = true;

		// 通信中アニメーションを表示する
		SOLBENEXLoadingUI.IsLoadingAnimation(true);

		// Kept so the native result handler can deliver the list later. On failure,
		// FailedPopupOnBtn_PRODUCT_INFO invokes it with an empty list.
		getProductsInfoCallback = callback;

		LGUnityPurchaseProductsModel sLGUnityPurchaseProductsModel = new LGUnityPurchaseProductsModel();

		sLGUnityPurchaseProductsModel.productIds = sProductsArray;

		// Sends the requested product IDs as JSON to the native "getProductsInfo" service.
		// PrepareProductsInfo receives the raw response string.
		SOLBENEXDataManager.I.callNative(sLGUnityPurchaseProductsModel.ToJson(),"getProductsInfo",PrepareProductsInfo);
	}

	/// <summary>
	/// アイテム情報取得後の処理
	/// </summary>
	/// <param name="aParam">A parameter.</param>
	private void PrepareProductsInfo(string aParam) {
		// 通信がとれたか
		if(aParam == null) {
			// A null response shows the V1001 popup and returns, leaving the busy flag set until
			// the popup button is pressed.
			FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.PRODUCT_INFO,SOLBENEXConfig.BILLING_ERRORCODE_PRODUCT_INFO_NO_PARAM);
			return;
		}
		IDictionary dataDict = null;
		// The MiniJson parse is used only to check that an "RstMsg" key exists. The product list
		// itself is read from the response model below.
		dataDict =  Json.Deserialize(aParam) as IDictionary;
		
		// "RstMsg"があるか
		if(!dataDict.Contains("RstMsg")) {
			// Without "RstMsg" there is no product array, so the V1002 popup is shown instead.
			FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.PRODUCT_INFO,SOLBENEXConfig.BILLING_ERRORCODE_PRODUCT_INFO_NO_RSTMSG);
			return;
		}

		// Unity管理用の商品モデルを生成
		List<SOLBENEXUnityPurchaseModel> UnityPurchaseModelArray = new List<SOLBENEXUnityPurchaseModel>();

		// レスポンスオブジェクト生成
		LGUnityResponseModel sLGUnityResponseModel = SOLBENEXDataManager.I.GetResponseModel(aParam);

		// Android用の商品データにレスポンスデータを渡してJsonデータをデシリアライズ
		AndroidProductInfoModel[] AndroidProductInfoModelArray = UnityJson.JsonMapper.ToObject<AndroidProductInfoModel[]>(sLGUnityResponseModel.RstMsg.ToString());

		// モデルを生成してArrayに格納
		for (int i = 0; i < AndroidProductInfoModelArray.Length; ++i) {
			// Location comes from the device through GetLocationISO3166, and cpID comes from the
			// config constant rather than the response. Currency, display price, price and product
			// ID are copied from each parsed entry.
			SOLBENEXUnityPurchaseModel sSOLBENEXUnityPurchaseModel = new SOLBENEXUnityPurchaseModel();
			sSOLBENEXUnityPurchaseModel.location = SOLBENEXDataManager.I.GetLocationISO3166();
			sSOLBENEXUnityPurchaseModel.cpID = SOLBENEXConfig.BILLING_CP_ID;
			sSOLBENEXUnityPurchaseModel.currency = AndroidProductInfoModelArray[i].currency;
			sSOLBENEXUnityPurchaseModel.displayPrice = AndroidProductInfoModelArray[i].displayPrice;
			sSOLBENEXUnityPurchaseModel.price = AndroidProductInfoModelArray[i].price;
			sSOLBENEXUnityPurchaseModel.productID = AndroidProductInfoModelArray[i].productId;
			UnityPurchaseModelArray.Add(sSOLBENEXUnityPurchaseModel);
		}

		// 商品が正しく取得できたか
		if(UnityPurchaseModelArray.Count <= 0) {
			// An empty product array ends here with the V1004 popup, so the caller's callback gets
			// an empty list only after the popup button is pressed.
			FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.PRODUCT_INFO_NOTHING_ITEM,SOLBENEXConfig.BILLING_ERRORCODE_PRODUCT_INFO_NOTHING_ITEM);
			return;
		}

		// コールバック呼出し
		getProductsInfoCallback.Invoke(UnityPurchaseModelArray);
		
		// 終了処理
		IsProcessing = false;

		// 通信中アニメーションを非表示にする
		SOLBENEXLoadingUI.IsLoadingAnimation(false);
	}

	// ----------------------------------
	// 課金処理
	// ----------------------------------

	/// <summary>
	/// 課金開始
	/// </summary>
	public void PurchaseStart(SOLBENEXUnityPurchaseModel purchaseModel) {
		// Same re-entry guard as GetProductsInfo. A purchase cannot start while product info is
		// loading, and product info cannot load during a purchase.
		if(IsProcessing){
			return;
		}
		IsProcessing = true;

		// 通信中アニメーションを表示する
		SOLBENEXLoadingUI.IsLoadingAnimation(true);

		GameObject sSOLBENEXRestarter;
		// A scene object named "SOLBENEXRestarter" must exist. Without it the V2001 popup appears,
		// and its button reloads the restart scene.
		if(GameObject.Find("SOLBENEXRestarter")) {
			sSOLBENEXRestarter = GameObject.Find("SOLBENEXRestarter");
		} else {
			FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.PURCHASE_START,SOLBENEXConfig.BILLING_ERRORCODE_PURCHASE_START_NO_RESTARTER_OBJ);
			return;
		}

		// --- IssueOrderId ---
		Action sAction = ()=>{
			// The closure captures the caller's model, so the values passed to PurchaseStart are
			// the ones sent to the server.
			IssueOrderId(purchaseModel);
		};

		// The order number is issued only after Verify runs the action, so whether and when
		// IssueOrderId happens depends on SOLBENEXRestarter.
		sSOLBENEXRestarter.GetComponent<SOLBENEXRestarter>().Verify(sAction);
	}

	/// <summary>
	/// 注文番号の発行
	/// </summary>
	private void IssueOrderId(SOLBENEXUnityPurchaseModel purchaseModel) {
		// ユーザのIPを取得
		string remoteIP = GetIPAddress();
		// On failure, the V3001 popup is shown and the busy flag stays set until its button calls
		// Init.
		if(remoteIP == null) {
			FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.ISSUE_ORDER_ID,SOLBENEXConfig.BILLING_ERRORCODE_ISSUE_ORDER_ID_NO_IPADDRESS);
			return;
		}

		// Mainapiを使用するために必要
		if(solbeNexApiRequest!=null){
			// The request object is loaded from the "SOLBENEXApiRequest" resource once and then
			// reused. GetCoinBalance shares it, and Init resets it before each new request.
			solbeNexApiRequest.GetComponent<SOLBENEXApiRequest>().Init();
		}else{
			solbeNexApiRequest = (GameObject)GameObject.Instantiate(Resources.Load("SOLBENEXApiRequest"));
		}

		// アイテム情報に対応した、POSTするデータを用意
		Dictionary<string, object> paramMap = new Dictionary<string, object>() {
				{"appId",SOLBENEXConfig.DEFAULT_APP_ID},
				{"appStoreCode",SOLBENEXConfig.BILLING_STORE_CODE},
				{"userHash",SOLBENEXDataManager.I.GetMyProfile().mid},
				{"productId",purchaseModel.productID},
				{"currency",purchaseModel.currency},
				{"price",purchaseModel.price},
				{"location",purchaseModel.location},
				{"cpId",purchaseModel.cpID},
				{"remoteIp",remoteIP},
			};
		
		// The server's response goes to IssueOrderIdEnd, which either starts the native purchase
		// or shows an error popup.
		Action<ApiRequest.Response> completeIssueOrderIdCallback = IssueOrderIdEnd;

		solbeNexApiRequest.GetComponent<SOLBENEXApiRequest>().RequestStart(SOLBENEXConfig.SERVERAPI_PURCHASE, paramMap, completeIssueOrderIdCallback);
	}

	/// <summary>
	/// 注文番号の発行終了
	/// </summary>
	public void IssueOrderIdEnd(ApiRequest.Response response) {
		// Two checks apply: "result" 0 means the request succeeded, and "data.status" 0 means an
		// order was issued. For example, result 0 with status 3 shows a popup whose body starts
		// "[000000]CODE:V3002:3".
		if(int.Parse(response.data["result"].ToString()) == 0){
			JsonData purchaseData = response.data["data"];
			int status = int.Parse(purchaseData["status"].ToString());

			switch(status){
			case 0:
				// GooglePlayに課金処理を開始
				LGUnityPurchaseModel sLGUnityPurchaseModel = new LGUnityPurchaseModel();
				// Every field for the native purchase is taken from the server's reply, not from
				// the model the player chose, so the server decides the order ID, price and
				// product.
				sLGUnityPurchaseModel.reservationOrderID = purchaseData["orderId"].ToString();
				sLGUnityPurchaseModel.productID = purchaseData["productId"].ToString();
				sLGUnityPurchaseModel.price = purchaseData["price"].ToString();
				sLGUnityPurchaseModel.currency = purchaseData["currency"].ToString();
				sLGUnityPurchaseModel.location = purchaseData["location"].ToString();
				sLGUnityPurchaseModel.cpID = purchaseData["cpId"].ToString();
				DoInAppPurchase(sLGUnityPurchaseModel);
				break;
			default :
				FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.ISSUE_ORDER_ID,SOLBENEXConfig.BILLING_ERRORCODE_ISSUE_ORDER_ID_API_ERROR,status.ToString());
				break;
			}
		}else{
			FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.ISSUE_ORDER_ID,SOLBENEXConfig.BILLING_ERRORCODE_ISSUE_ORDER_ID_API_ERROR);
			return;
		}
	}

	/// <summary>
	/// 課金開始
	/// </summary>
	private void DoInAppPurchase(LGUnityPurchaseModel purchaseModel) {
		// Subscribed before the native call so the result event is not missed.
		// onInAppBillingResult removes itself on its first call.
		SOLBENEXListener.EOnInAppBillingResult += onInAppBillingResult;
		// Each purchase gets a new 32-character transaction ID built from the 62-character pool.
		string txid = RandomString(32);
		Dictionary<string, object> inAppData = new Dictionary<string, object>(){
			{"txid",txid},
			{"cpId",purchaseModel.cpID},
			{"reservationOrderId",purchaseModel.reservationOrderID},
			{"reservationStatus", 0},
			{"isVirtualPurchase", SOLBENEXConfig.IS_DEBUG_BILLING},
			{"productId",purchaseModel.productID},
			{"currency",purchaseModel.currency},
			{"price",int.Parse(purchaseModel.price)},
		};
		// Stored before the native call because the result handler reads the product ID from it
		// after the purchase finishes.
		doInPurchaseData = purchaseModel;
		SOLBENEXDataManager.I.callNative(inAppData,SOLBENEXConfig.LGService_DOINAPPPURCHASE,PrepareDoInAppPurchase);
	}
	
	/// <summary>
	/// 課金後コールバックの準備
	/// </summary>
	/// <param name="aParam">A parameter.</param>
	private void PrepareDoInAppPurchase(string aParam) {
		LGUnityResponseModel param = SOLBENEXDataManager.I.GetResponseModel(aParam);
		// 課金データの取得
		if(param != null && !ErrorCheck(param.status)) {
		}
	}   
	
	/// <summary>
	/// 課金結果のコールバック
	/// </summary>
	/// <param name="aParam">A parameter.</param>
	public void onInAppBillingResult(string aParam) {
		// Removed at once so later billing events do not reach this handler until DoInAppPurchase
		// subscribes it again.
		SOLBENEXListener.EOnInAppBillingResult -= onInAppBillingResult;

		if(aParam == null) {
			FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.DO_IN_APP_PURCHASE,SOLBENEXConfig.BILLING_ERRORCODE_DO_IN_APP_PURCHASE_NO_PARAM);
			return;
		}

		IDictionary dataDict = null;
		dataDict =  Json.Deserialize(aParam) as IDictionary;

		// コインのタイプ
		SOLBENEXConfig.COIN_TYPE coinType = SOLBENEXConfig.COIN_TYPE.diamond;

		// If "status" is missing, the code falls through to the balance refresh with the default
		// diamond coin type. For status 0, the product ID picks the type: "x_lp_100" gives
		// lovepass, and an ID with neither "_dia_" nor "_lp_" stays diamond.
		if(dataDict.Contains("status")) {
			if(int.Parse((dataDict["status"]).ToString()) == 0) {
				if(doInPurchaseData != null){
					LGUnityPurchaseModel purchaseModel = doInPurchaseData;
					if(purchaseModel.productID.IndexOf("_dia_") >= 0) {
						coinType = SOLBENEXConfig.COIN_TYPE.diamond;
					}else if(purchaseModel.productID.IndexOf("_lp_") >= 0) {
						coinType = SOLBENEXConfig.COIN_TYPE.lovepass;
					}
				}
			}else{
				//【課金エラー】
				if(dataDict.Contains("RstMsg")){
					// "RstMsg" must be a nested JSON object; a cast failure throws. Code 302 is a
					// user cancel. Its error code constant is empty, so that popup shows the
					// cancel message without a CODE prefix.
					IDictionary rstMsgDict = (IDictionary)dataDict["RstMsg"];
					
					if(rstMsgDict.Contains("code")) {
						int code = int.Parse(rstMsgDict["code"].ToString());
						
						switch(code){
						case IN_APP_BILLING_RESULT_CANCELED:
							// 課金キャンセル
							FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.DO_IN_APP_PURCHASE_CANCEL,SOLBENEXConfig.BILLING_ERRORCODE_DO_IN_APP_PURCHASE_CANCEL);
							break;
						default:
							// GooglePlayError
							FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.DO_IN_APP_PURCHASE,SOLBENEXConfig.BILLING_ERRORCODE_DO_IN_APP_PURCHASE_CLEAR_ERROR,code.ToString());
							break;
						}
					}else{
						FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.DO_IN_APP_PURCHASE,SOLBENEXConfig.BILLING_ERRORCODE_DO_IN_APP_PURCHASE_UNKNOWN_ERROR);
					}
				}else{
					FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION.DO_IN_APP_PURCHASE,SOLBENEXConfig.BILLING_ERRORCODE_DO_IN_APP_PURCHASE_NO_RSTMSG);
				}
				// Every error branch stops here, so no balance refresh or money log happens for a
				// failed purchase.
				return;
			}
		}

		// Clears the busy flag before the balance request, so the shop becomes usable again while
		// the balance loads. GetCoinBalance shows the loading animation again.
		Init();

		GetCoinBalance(coinType,(response) => {
			// With no profile, the pending purchase is discarded and nothing is logged or updated.
			if(SOLBENEXDataManager.I.GetMyProfile() == null) {
				// ログインしていない
				doInPurchaseData = null;
				return;
			}
			
			LGUnityPurchaseModel sLGUnityPurchaseModel = doInPurchaseData;
			User sUser = UserManager.I.Me;
			UserStatus sUserStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
			string stageNo = string.Empty;
			if(sUserStatus != null){
				// Gives "total_current" route counts. Counts 3 and 5 give "3_5", and the value
				// stays empty if no status exists.
				stageNo = sUserStatus.storyStatus.RouteTotalClearCount.ToString() + "_" + sUserStatus.storyStatus.RouteNowCount.ToString();
			}
			string mid = SOLBENEXDataManager.I.GetMyProfile().mid;
			string cdt = DateTime.Now.ToLocalTime().ToString("yyyyMMdd HHmmss");
			int amt = 0;
			int fAmt = 0;
			
			// レスポンスからチャージ金額を取得し、無償チャージと有償チャージごとに計算して格納
			if(int.Parse(response.data["result"].ToString()) == 0){
				JsonData resJson = response.data["data"];
				if(resJson != null){
					JsonData buff = null;
					if(resJson.TryGetValue("CHRG1AMT",out buff)) {
						amt = amt + int.Parse(buff.ToString());
					}
					
					if(resJson.TryGetValue("CHRG2AMT",out buff)) {
						fAmt = fAmt + int.Parse(buff.ToString());
					}
					if(resJson.TryGetValue("CHRG3AMT",out buff)) {
						fAmt = fAmt + int.Parse(buff.ToString());
					}
					if(resJson.TryGetValue("CHRG4AMT",out buff)) {
						fAmt = fAmt + int.Parse(buff.ToString());
					}
				}
			}
			
			switch(coinType){
			// ダイヤモンドの場合
			case SOLBENEXConfig.COIN_TYPE.diamond:
				// Only the diamond branch calls GetCoinBalanceEnd, so only diamonds update the
				// header display and hide the loading animation there.
				GetCoinBalanceEnd(response);
				SOLBENEXGrowthy.LogMoney sJewelCashLog;
				
				// 計算しチャージ金額に差分がある場合ログを送る
				int diffCashAmt = amt - sUser.JewelPaid;
				int diffCashFamt = fAmt - sUser.JewelFree;
				
				if(diffCashAmt > 0 || diffCashFamt > 0){
					sJewelCashLog = new SOLBENEXGrowthy.LogMoney();
					sJewelCashLog.L_TAG = SOLBENEXGrowthy.MONEY_L_TAG_CASH;
					sJewelCashLog.L_MID = mid;
					sJewelCashLog.L_ULV = stageNo;
					sJewelCashLog.L_MRSN = SOLBENEXGrowthy.MONEY_L_MRSN_GET_BUY_CASH_IN_SHOP;
					sJewelCashLog.L_MRSN_DTL = sLGUnityPurchaseModel.productID;
					sJewelCashLog.L_EVT = string.Empty;
					sJewelCashLog.L_PMONEY_C = diffCashAmt;
					sJewelCashLog.L_FMONEY_C = diffCashFamt;
					sJewelCashLog.L_PMONEY_A = amt;
					sJewelCashLog.L_FMONEY_A = fAmt;
					sJewelCashLog.L_CDT = cdt;
					SOLBENEXGrowthy.TrackCustomEvent(sJewelCashLog);
					
					//現在の合計金額を更新しておく
					sUser.JewelPaid = amt;
					sUser.JewelFree = fAmt;
				}
				
				break;
			// 愛情パスの場合
			case SOLBENEXConfig.COIN_TYPE.lovepass:
				// 通信中アニメーションを非表示にする
				SOLBENEXLoadingUI.IsLoadingAnimation(false);
				
				SOLBENEXGrowthy.LogMoney sTicketLog;
				// Same difference rule as the diamond branch, but measured against the ticket
				// totals in the story status. The cache is updated only when a log is sent.
				int diffAmt = amt - sUserStatus.storyStatus.TicketPaid;
				int diffFamt = fAmt - sUserStatus.storyStatus.TicketFree;

				if(diffAmt > 0 || diffFamt > 0){
					sTicketLog = new SOLBENEXGrowthy.LogMoney();
					sTicketLog.L_TAG = SOLBENEXGrowthy.MONEY_L_TAG_TICKET;
					sTicketLog.L_MID = mid;
					sTicketLog.L_ULV = stageNo;
					sTicketLog.L_MRSN = SOLBENEXGrowthy.MONEY_L_MRSN_GET_BUY_CASH_IN_SHOP;
					sTicketLog.L_MRSN_DTL = sLGUnityPurchaseModel.productID;
					sTicketLog.L_EVT = string.Empty;
					sTicketLog.L_PMONEY_C = diffAmt;
					sTicketLog.L_FMONEY_C = diffFamt;
					sTicketLog.L_PMONEY_A = amt;
					sTicketLog.L_FMONEY_A = fAmt;
					sTicketLog.L_CDT = cdt;
					SOLBENEXGrowthy.TrackCustomEvent(sTicketLog);

					//現在の合計金額を更新しておく
					sUserStatus.storyStatus.TicketPaid = amt;
					sUserStatus.storyStatus.TicketFree = fAmt;
				}
				break;
			}

			// The pending purchase is cleared after logging, in every case where a profile exists.
			doInPurchaseData = null;

			SOLBENEXGrowthy.FlushCustomEvent();
		});
	}

	/// <summary>
	/// Returns true only when the status is 0.
	/// </summary>
	private bool ErrorCheck(int status){
		if(status == 0){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Faileds the create popup.
	/// </summary>
	/// <param name="errorSection">Error section.</param>
	/// <param name="errorCode">Error code.</param>
	private void FailedCreatePopup(SOLBENEXConfig.BILLING_ERROR_SECTION errorSection,string errorCode,string lgErrorCode = "") {

		// ポップアップを生成
		PopupCommon.CreatePopupParam param = new PopupCommon.CreatePopupParam();
		// Every section uses a medium popup with a single OK button. The section chooses the
		// message and which handler runs when the button is pressed.
		param.baseType = PopupCommon.E_PopupBaseType.MEDIUM;
		param.name = "SOLBENEXBillingErrorPopup";
		param.title = string.Empty;
		string body = SOLBENEXConfig.BILLING_API_ERROR_POP_MSG_DEFAULT;
		// 各処理に併せたポップを出してエラーコードを表示
		switch(errorSection) {
			case SOLBENEXConfig.BILLING_ERROR_SECTION.PRODUCT_INFO:
				param.buttonLayout = ScriptPopupController.ButtonLayout.OK;
				body = SOLBENEXConfig.BILLING_API_ERROR_POP_MSG_PRODUCT_INFO;
				param.callback = FailedPopupOnBtn_PRODUCT_INFO;
				break;
			case SOLBENEXConfig.BILLING_ERROR_SECTION.PRODUCT_INFO_NOTHING_ITEM:
				param.buttonLayout = ScriptPopupController.ButtonLayout.OK;
				body = SOLBENEXConfig.BILLING_API_ERROR_POP_MSG_PRODUCT_INFO_NOTHING_ITEM;
				param.callback = FailedPopupOnBtn_PRODUCT_INFO;
				break;
			case SOLBENEXConfig.BILLING_ERROR_SECTION.PURCHASE_START:
				param.buttonLayout = ScriptPopupController.ButtonLayout.OK;
				body = SOLBENEXConfig.BILLING_API_ERROR_POP_MSG_PURCHASE_START;
				param.callback = FailedPopupOnBtn_PURCHASE_START;
				break;
			case SOLBENEXConfig.BILLING_ERROR_SECTION.ISSUE_ORDER_ID:
				param.buttonLayout = ScriptPopupController.ButtonLayout.OK;
				body = SOLBENEXConfig.BILLING_API_ERROR_POP_MSG_ISSUE_ORDER_ID;
				param.callback = FailedPopupOnBtn_ISSUE_ORDER_ID;
				break;
			case SOLBENEXConfig.BILLING_ERROR_SECTION.DO_IN_APP_PURCHASE:
				param.buttonLayout = ScriptPopupController.ButtonLayout.OK;
				body = SOLBENEXConfig.BILLING_API_ERROR_POP_MSG_DO_IN_APP_PURCHASE;
				param.callback = FailedPopupOnBtn_DO_IN_APP_PURCHASE;
				break;
			case SOLBENEXConfig.BILLING_ERROR_SECTION.DO_IN_APP_PURCHASE_CANCEL:
				param.buttonLayout = ScriptPopupController.ButtonLayout.OK;
				body = SOLBENEXConfig.BILLING_API_ERROR_POP_MSG_DO_IN_APP_PURCHASE_CANCEL;
				param.callback = FailedPopupOnBtn_DO_IN_APP_PURCHASE;
				break;
		}
		// An empty error code shows only the message. Otherwise the code is prefixed: errorCode
		// "V1001" with no extra code gives "[000000]CODE:V1001:", a blank line, then the message.
		if(string.IsNullOrEmpty(errorCode)){
			param.body = body;
		}else{
			param.body = "[000000]CODE:" + errorCode + ":" + lgErrorCode + "\n\n" + body;
		}
		param.bodySpaceY = 10;
		param.bodyFontSize = SOLBENEXConfig.ERROR_POP_BODY_FONT_SIZE;
		param.bodyColor = SOLBENEXConfig.ERROR_POP_BODY_FONT_COLOR;
		PopupCommon.CreatePopup(param, null);
	}



	/// <summary>
	/// Faileds the popup on button product info.
	/// </summary>
	/// <param name="button">Button.</param>
	private void FailedPopupOnBtn_PRODUCT_INFO(ScriptPopupButton button) {
		// The caller always gets a callback even on failure, here with an empty list, before the
		// shared state is reset.
		List<SOLBENEXUnityPurchaseModel> sUnityPurchaseModelArray = new List<SOLBENEXUnityPurchaseModel>();
		getProductsInfoCallback.Invoke(sUnityPurchaseModelArray);
		// 終了処理
		Init();
	}

	/// <summary>
	/// Faileds the popup on button purchase start.
	/// </summary>
	/// <param name="button">Button.</param>
	private void FailedPopupOnBtn_PURCHASE_START(ScriptPopupButton button) {
		// 終了処理
		Init();
		// Resets the state and then loads the restart scene, because a purchase cannot proceed
		// without the restarter object.
		Application.LoadLevel(SOLBENEXConfig.RESTART_SCENE_NAME);
	}

	/// <summary>
	/// Faileds the popup on button issue order identifier.
	/// </summary>
	/// <param name="button">Button.</param>
	private void FailedPopupOnBtn_ISSUE_ORDER_ID(ScriptPopupButton button) {
		// 終了処理
		Init();
	}

	/// <summary>
	/// Faileds the popup on button do in app purchase.
	/// </summary>
	/// <param name="button">Button.</param>
	private void FailedPopupOnBtn_DO_IN_APP_PURCHASE(ScriptPopupButton button) {
		// 終了処理
		Init();
	}

	// ----------------------------------
	// コイン数取得
	// ----------------------------------

	/// <summary>
	/// コインバランスの取得
	/// </summary>
	public void GetCoinBalance(SOLBENEXConfig.COIN_TYPE coinType,Action<ApiRequest.Response> endCallback) {

		// 通信中アニメーションを表示する
		SOLBENEXLoadingUI.IsLoadingAnimation(true);

		// Mainapiを使用するために必要
		if(solbeNexApiRequest!=null){
			// Uses the same reuse-or-create rule as IssueOrderId. Both requests share one object,
			// so each new request calls Init on it.
			solbeNexApiRequest.GetComponent<SOLBENEXApiRequest>().Init();
		}else{
			solbeNexApiRequest = (GameObject)GameObject.Instantiate(Resources.Load("SOLBENEXApiRequest"));
		}
		
		// The coin type is sent as its enum name, "diamond" or "lovepass".
		Dictionary<string, object> paramMap = new Dictionary<string, object>() {
			{"cointype",coinType.ToString()},
		};
		
		solbeNexApiRequest.GetComponent<SOLBENEXApiRequest>().RequestStart(SOLBENEXConfig.SERVERAPI_BALANCE, paramMap, endCallback);
	}

	/// <summary>
	/// Convenience overload whose only follow-up step is GetCoinBalanceEnd.
	/// </summary>
	public void GetCoinBalance(SOLBENEXConfig.COIN_TYPE coinType) {
		Action<ApiRequest.Response> sAction = 
			(ApiRequest.Response response) => {
			GetCoinBalanceEnd(response);
		};
		GetCoinBalance(coinType,sAction);
	}

	public void GetCoinBalanceEnd(ApiRequest.Response response) {
		// 通信中アニメーションを非表示にする
		SOLBENEXLoadingUI.IsLoadingAnimation(false);
		JsonData balanceData;
		// The header is updated only when "result" is 0, data is present and a GameObject named
		// "Header" exists. In every case the loading animation is hidden first.
		if(int.Parse(response.data["result"].ToString()) == 0){
			JsonData resJson = response.data["data"];
			if(resJson != null){
				balanceData = resJson;

				// ヘッダーのみ対応
				if(GameObject.Find("Header")){
					GameObject.Find("Header").GetComponent<Header>().SetUserJewel(balanceData["TOTAMT"].ToString());
				}
			}
		}
	}

	// ----------------------------------
	// その他の関数
	// ----------------------------------

	/// <summary>
	/// ランダム文字列生成
	/// </summary>
	public string RandomString(int count) {
		// A single Random is created lazily and reused, so rapid calls do not restart from the
		// same time-based seed.
		if(_r == null){
			_r = new System.Random(); 
		}
		string allStr = STR_GROUP_NUMBER + STR_GROUP_ALPHABET_LARGE+ STR_GROUP_ALPHABET_SMALL;
		char[] str = new char[count];
		for(int i = 0; i < count; i++) {
			// The upper bound of Next is exclusive, so the index runs from 0 to 61 and covers all
			// 62 characters.
			int index = _r.Next(0, allStr.Length);
			str[i] = allStr[index];
		}
		
		return new string(str);
	}

	/// <summary>
	/// IPアドレスを取得する
	/// </summary>
	public string GetIPAddress() {  
		string remoteIP = string.Empty;
		string strHostName = System.Net.Dns.GetHostName();  
		System.Net.IPHostEntry ipEntry = System.Net.Dns.GetHostByName(strHostName);
		// If several IPv4 addresses are listed, the last one wins. IPv6 entries are skipped.
		foreach (System.Net.IPAddress ipTheDottedAddress in ipEntry.AddressList) {
			if (ipTheDottedAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
				remoteIP = ipTheDottedAddress.ToString();
			}
		}
		
		// When no IPv4 address is found, a fixed literal is returned, so the result is never
		// empty.
		if(remoteIP == string.Empty){
			remoteIP = "192.168.1.1";
		}
		return remoteIP;
	}
}

/// <summary>
/// Uinty側で保持する商品情報
/// </summary>
public class SOLBENEXUnityPurchaseModel : LGUnityPurchaseModel{
	/// <summary>
	/// Gives the same defaults as AndroidProductInfoModel, so a model with no response data still
	/// has price "0" and empty IDs.
	/// </summary>
	public SOLBENEXUnityPurchaseModel(){
		price = "0";
		displayPrice = string.Empty;
		productID = string.Empty;
	}
	/// <summary>
	/// 商品価格文字列
	/// </summary>
	/// <value>The display price.</value>
	public string displayPrice {get;set;}
}

/// <summary>
/// Billing coin model.
/// </summary>
public class SOLBENEXBillingCoinModel : MonoBehaviour{
	/// <summary>
	/// Derives from MonoBehaviour. coinType has a private setter, so setCoinType is the only way to
	/// set it.
	/// </summary>
	public SOLBENEXBillingCoinModel(){
		
	}
	
	/// <summary>
	/// 発行したコインタイプ
	/// </summary>
	/// <value>The type of the coin.</value>
	public string coinType { get; private set; }
	
	/// <summary>
	/// チャージ総額
	/// </summary>
	/// <value>The total coin.</value>
	public int totalCoin { get; set; }
	/// <summary>
	/// 販売額
	/// </summary>
	/// <value>The exchange coin.</value>
	public int exchangeCoin { get; set; }
	/// <summary>
	/// 交換ボーナス額
	/// </summary>
	/// <value>The bonus coin.</value>
	public int bonusCoin { get; set; }
	/// <summary>
	/// 無料額
	/// </summary>
	/// <value>The free coin.</value>
	public int freeCoin { get; set; }
	/// <summary>
	/// 経験値ボーナス額
	/// </summary>
	/// <value>The external free coin.</value>
	public int externalFreeCoin { get; set; }

	// ----------------
	// EditorUtils用
	// ----------------
	public void setCoinType(SOLBENEXConfig.COIN_TYPE coinType){
		// Stores the enum name, "diamond" or "lovepass", the same form GetCoinBalance sends to the
		// server.
		this.coinType = coinType.ToString();
	}
}
