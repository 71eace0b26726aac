using UnityEngine;

public class SOLBENEXConfig {
	/// <summary>
	/// DEBUG TMP デバッグ用文言とボタンを表示する
	/// </summary>
	public const bool IS_DEBUG_VIEW = false;
	
	/// <summary>
	/// DEBUG TMP ログインせずに越える
	/// </summary>
	public const bool IS_UNLOGIN = false;
	
	/// <summary>
	/// VERIFY URL
	/// </summary>	
	public const string SERVERAPI_VERIFY = "/solbenex/verify/verify";
	
	/// <summary>
	/// PURCHASE URL
	/// </summary>	
	public const string SERVERAPI_PURCHASE = "/solbenex/billing/purchase";
	
	/// <summary>
	/// BALANCE URL
	/// </summary>	
	public const string SERVERAPI_BALANCE = "/solbenex/coin/balance";
	
	/// <summary>
	/// 再起動までの時間 単位：分
	/// </summary>
	public const int TIMEOUT_RESTERT_MIN = 30;
	
	/// <summary>
	/// 自動再接続処理が失敗したかどうか判定する時間
	/// ログインはGCを含めても5秒以内に抜けてこれるので間を取って10秒に設定
	/// </summary>
	public const int TIMEOUT_LOGINING_SEC = 10;
	
	/// <summary>
	/// LGUnityフレームワークの通信サービス名
	/// 基本パラメータ：なし
	/// </summary>
	public const string LGService_GETMYPROFILE = "getMyProfile";
	
	/// <summary>
	/// LGUnityフレームワークの通信サービス名
	/// 基本パラメータ：なし
	/// </summary>
	public const string LGService_GETMYFRIENDS = "getMyFriends";
	
	/// <summary>
	/// LGUnityフレームワークの通信サービス名
	/// 基本パラメータ：読込み開始位置0
	/// </summary>
	public const string LGService_GETMYGAMEFRIENDS = "getMyGameFriends";
	
	/// <summary>
	/// LGUnityフレームワークの通信サービス名
	/// 課金データの取得　主催
	/// </summary>
	public const string LGService_DOINAPPPURCHASE = "doInAppPurchase";
	
	public const string STATE_STRING_INIT = "初期化中";
	public const string STATE_STRING_NOTICE = "お知らせ情報取得中";
	public const string STATE_STRING_LOGIN = "ログイン中";
	public const string STATE_STRING_VERIFY = "ユーザー認証中";
	public const string STATE_STRING_SERVER_VERIFY = "Server認証中";
	public const string STATE_STRING_GET_USER_INFO = "ユーザー情報取得中";
	public const string STATE_STRING_VOL_LOGIN = "通信中";
	public const string STATE_STRING_FINISH = "ログイン完了";
	
	// デフォルト値
	// インテグレート用のAPPIDと整合性を保つ必要あり
	// 例）LGDEVIL
	public const string DEFAULT_APP_ID = "LGDEVIL";
	// LINEボタンを押さない時のデフォルトのconfigID
	// インテグレートと同じconfigIDを設定する必要があります
	public const string DEFAULT_CONFIG_ID = "YOUR_CONFIG_ID";
	
	// LINEチャンネルID デフォルト値
	// ※本番用と検証用を切り替える用
	public const string DEFAULT_LINE_CHANNEL_ID = "YOUR_LINE_CHANNEL_ID";
	
	// 通信タイムアウト時間 デフォルト値
	// この時間内に通信に成功しない場合に、エラーポップを表示する
	public const int DEFAULT_TIMEOUT_TIME = 10;
	
	// GCMプロジェクト番号 デフォルト値
	public const string DEFAULT_GCM_PROJECT_NUMBER = "YOUR_GCM_PROJECT_NUMBER";
	
	// ポップアップ本文のフォントサイズ
	public const int ERROR_POP_BODY_FONT_SIZE = 21;
	
	// ポップアップ本文の色
	public const ScriptPopupController.TextColor ERROR_POP_BODY_FONT_COLOR = ScriptPopupController.TextColor.White;
	
	// LINE認証の試行回数の最大値
	public const int LOGIN_TRY_MAX_COUNT = 3;
	
	/// <summary>
	/// 認証エラーポップアップのタイトル
	/// </summary>
	public const string LOGIN_ERROR_POP_MSG_TITLE = "LINEログインエラー";
	
	/// <summary>
	/// 認証エラーポップアップのメッセージ
	/// </summary>
	public const string LOGIN_ERROR_POP_MSG_BODY = "[000000]ログインに失敗しました\n\n再度試しても失敗する場合は\nアプリを再起動してください[-]";
	
	/// <summary>
	/// 認証エラーポップアップのメッセージ（ユーザーキャンセル時に呼ばれます）
	/// </summary>
	public const string LOGIN_CANCEL_POP_MSG_BODY = "[000000]ログインに失敗しました\n\nアカウント情報をご確認の上\n再度お試しください[-]";
	
	/// <summary>
	/// 認証エラーポップアップのメッセージ
	/// </summary>
	public const string LOGIN_SHOWNOTICE_ERROR_POP_MSG_BODY = "[000000]通信に失敗しました\n\n通信状況の良い所で\nもう一度お試しください[-]";

	/// <summary>
	/// 認証APIエラーポップアップのタイトル
	/// </summary>
	public const string VERIFY_API_ERROR_POP_MSG_TITLE = "認証通信エラー";
	
	/// <summary>
	/// 認証APIエラーポップアップのメッセージ
	/// </summary>
	public const string VERIFY_API_ERROR_POP_MSG_BODY = "[000000]通信に失敗しました\n\n通信状況の良い所で\nもう一度お試しください[-]";
	
	/// <summary>
	/// ネットワーク通信エラーポップアップのタイトル
	/// </summary>
	public const string SOLBENEX_APIREQUEST_ERROR_POP_MSG_TITLE = "通信エラー";
	
	/// <summary>
	/// ネットワーク通信エラーポップアップのメッセージ
	/// </summary>
	public const string SOLBENEX_APIREQUEST_ERROR_POP_MSG_BODY = "[000000]通信に失敗しました\nもう一度通信しますか？[-]";
	
	/// <summary>
	/// ネットワーク通信タイムアウトポップアップのメッセージ
	/// </summary>
	public const string SOLBENEX_APIREQUEST_TIMEOUT_POP_MSG_BODY = "[000000]通信がタイムアウトしました\nもう一度通信しますか？[-]";

	/// <summary>
	/// 課金API関連のエラーポップアップのタイトル
	/// </summary>
	public const string BILLING_API_ERROR_POP_MSG_TITLE = "";
	public const string BILLING_API_ERROR_POP_MSG_DEFAULT = "[000000]通信に失敗しました\n[-]";


	/// <summary>
	/// 課金APIエラーポップアップのデフォルトメッセージ
	/// </summary>
	public const string BILLING_API_ERROR_POP_MSG_PRODUCT_INFO = BILLING_API_ERROR_POP_MSG_DEFAULT;

	/// <summary>
	/// 課金APIエラーポップアップのデフォルトメッセージ
	/// </summary>
	public const string BILLING_API_ERROR_POP_MSG_PRODUCT_INFO_NOTHING_ITEM = "[000000]販売可能なアイテムを\n取得できませんでした\n[-]";

	/// <summary>
	/// 課金APIエラーポップアップのデフォルトメッセージ
	/// </summary>
	public const string BILLING_API_ERROR_POP_MSG_PURCHASE_START = "[000000]通信を開始できませんでした\n[-]";

	/// <summary>
	/// 課金APIエラーポップアップのデフォルトメッセージ
	/// </summary>
	public const string BILLING_API_ERROR_POP_MSG_ISSUE_ORDER_ID = "[000000]通信を開始できませんでした\n[-]";

	/// <summary>
	/// 課金APIエラーポップアップのデフォルトメッセージ
	/// </summary>
	public const string BILLING_API_ERROR_POP_MSG_DO_IN_APP_PURCHASE = "[000000]購入を完了できませんでした\n[-]";

	/// <summary>
	/// 課金APIエラーポップアップのデフォルトメッセージ
	/// </summary>
	public const string BILLING_API_ERROR_POP_MSG_DO_IN_APP_PURCHASE_CANCEL = "[000000]購入をキャンセルしました\n[-]";

	/// <summary>
	/// 課金API
	/// </summary>
	public const string BILLING_ERRORCODE_PRODUCT_INFO_NO_PARAM = "V1001";
	public const string BILLING_ERRORCODE_PRODUCT_INFO_NO_RSTMSG = "V1002";
	public const string BILLING_ERRORCODE_PRODUCT_INFO_FORMAT_EXCEPTION = "V1003";
	public const string BILLING_ERRORCODE_PRODUCT_INFO_NOTHING_ITEM = "V1004";

	/// <summary>
	/// 課金API
	/// </summary>
	public const string BILLING_ERRORCODE_PURCHASE_START_NO_RESTARTER_OBJ = "V2001";

	/// <summary>
	/// 課金API
	/// </summary>
	public const string BILLING_ERRORCODE_ISSUE_ORDER_ID_NO_IPADDRESS = "V3001";
	public const string BILLING_ERRORCODE_ISSUE_ORDER_ID_API_ERROR = "V3002";

	/// <summary>
	/// 課金API
	/// </summary>
	public const string BILLING_ERRORCODE_DO_IN_APP_PURCHASE_CANCEL = "";
	/// <summary>
	/// The V-prefixed codes appear in the popup as "CODE:&lt;code&gt;:&lt;store or server
	/// code&gt;", so support can tell which billing step failed.
	/// </summary>
	public const string BILLING_ERRORCODE_DO_IN_APP_PURCHASE_NO_PARAM = "V4001";
	public const string BILLING_ERRORCODE_DO_IN_APP_PURCHASE_CLEAR_ERROR = "V4002";
	public const string BILLING_ERRORCODE_DO_IN_APP_PURCHASE_UNKNOWN_ERROR = "V4003";
	public const string BILLING_ERRORCODE_DO_IN_APP_PURCHASE_NO_RSTMSG = "V4004";

	// -----------------------------------------------
	// ログイン
	// -----------------------------------------------

	/// <summary>
	/// ログイン条件だめ再起動クリアエラー
	/// </summary>
	public const string LOGIN_ERRORCODE_RETRY_LIMIT_ERROR = "VL1001";
	
	/// <summary>
	/// ゲーム起動時のログインエラー
	/// </summary>
	public const string LOGIN_ERRORCODE_ON_GAME_START_ERROR = "VL1002";
	
	/// <summary>
	/// 再起動時のログインエラー
	/// </summary>
	public const string LOGIN_ERRORCODE_ON_GAME_RESTART_ERROR = "VL1003";
	
	/// <summary>
	/// お知らせ通信エラー
	/// </summary>
	public const string LOGIN_ERRORCODE_SHOWNOTICE_ERROR = "VL1004";
	
	/// <summary>
	/// loginingコール後ステータス更新がないままタイムアウト時間が経過
	/// </summary>
	public const string LOGIN_ERRORCODE_LOGINING_TIMEOUT_ERROR = "VL1005";
	
	/// <summary>
	/// お知らせタイムアウト時間が経過
	/// </summary>
	public const string LOGIN_ERRORCODE_SHOWNOTICE_TIMEOUT_ERROR = "VL1006";

	/// <summary>
	/// ローカルに存在するアイテム情報を利用した商品アイテムの取得を行う
	/// </summary>
	public const bool IS_DEBUG_BILLING = false;
	
	/// <summary>
	/// Configから取得できなかったときのCPID
	/// </summary>
	public const string BILLING_CP_ID = "DEVIL_GG";
	
	/// <summary>
	/// 課金APIでConfigから店舗情報が取得できなかったときにデフォルト値として使用
	/// </summary>
	public const string BILLING_STORE_CODE = "GOOGLE";
	
	/// <summary>
	/// ローディングアイコン
	/// </summary>
	public const string RESOURCES_PATH_LOADING_ICON = "LoadingIcon";
	
	/// <summary>
	/// ブロッカー
	/// </summary>
	public const string RESOURCES_PATH_BLOCKER = "SOLBENEXBlocker";

	
	/// <summary>
	/// 認証をスキップするシーン名
	/// </summary>
	public enum EVerifySkipSceneName {
		Start,
		SOLBENEXLogin
	}
	
	/// <summary>
	/// 課金APIエラーポップアップのエラーの種別
	/// </summary>
	public enum BILLING_ERROR_SECTION {
		PRODUCT_INFO,
		PRODUCT_INFO_NOTHING_ITEM,
		PURCHASE_START,
		ISSUE_ORDER_ID,
		DO_IN_APP_PURCHASE,
		DO_IN_APP_PURCHASE_CANCEL,
	}
	
	/// <summary>
	/// 取得するコインの種別
	/// </summary>
	public enum COIN_TYPE {
		diamond,
		lovepass,
	}
	
	/// <summary>
	/// レイヤー階層の指定
	/// </summary>
	public static int STORY_SCENE_UI_LAYER {
		get {
			return 10;
		}
	}
	
	/// <summary>
	/// 再課金時に序章時に破壊するオブジェクトのリスト
	/// </summary>
	public enum INIT_DESTORY_OBJECT_NAMES {
		TutorialEngine,
		ForceScriptController,
	};
	
	/// <summary>
	/// 再課金時に序章時に初期化 or 停止状態にするモジュールのリスト
	/// </summary>
	public enum INIT_CLEAR_HALT_STATUS_TYPE {
		main = 1,
	};
	
	/// <summary>
	/// ログインシーン
	/// </summary>
	public static string VLGLOGIN_SCENE_NAME {
		get {
			return GameScene.EScene.SOLBENEXLogin.ToString();
		}
	}
	
	/// <summary>
	/// ゲームスタートシーン
	/// </summary>
	public static string GAMESTART_SCENE_NAME {
		get {
			return GameScene.EScene.Top.ToString();
		}
	}
	
	/// <summary>
	/// リスタートシーン
	/// </summary>
	public static string RESTART_SCENE_NAME {
		// FailedPopupOnBtn_PURCHASE_START loads this scene when the restarter object is missing.
		get {
			return GameScene.EScene.Start.ToString();
		}
	}
	
	/// <summary>
	/// 物語シーン
	/// </summary>
	public static string STORY_SCENE_NAME {
		get {
			return GameScene.EScene.Story.ToString();
		}
	}
	

	/// <summary>
	/// UIカメラの名前設定
	/// </summary>
	public static string STORY_SCENE_UI_CAMERA_NAME {
		get {
			return "camera_ngui";
		}
	}
	

	/// <summary>
	/// 検索ディレクトリ設定
	/// </summary>
	public static string SEARCH_STORY_DIRECTORY {
		get {
			return Application.temporaryCachePath + "/story/";
		}
	}
	
	/// <summary>
	/// Mid保存 PlayerPrefs
	/// </summary>
	public const string PLAYERPREFS_KEY_MID = "Mid";

	/// <summary>
	/// Listの保存先のキー名
	/// </summary>
	public const string KEYNAME_FRIENDS_LIST = "userList";
	
	/// <summary>
	/// スコア情報の保存先のキー名
	/// </summary>
	public const string KEYNAME_PROFILE_MODEL = "profile";

}
