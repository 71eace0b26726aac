/*
 * Holds the client's fixed settings in one static class: server API path strings grouped by
 * feature, error codes for specific failures, asset and atlas locations, and numeric caps for
 * items and points. Only the URL properties are computed. They read the Domain class on every
 * access and add a fixed http scheme to its host names. The API paths are bare strings that no
 * code here joins to a host. Several names share one path string, so editing one constant does not
 * update its twin.
 */
using UnityEngine;

public static class GameConfig
{
    /// <summary>
    /// APP_VERSION and PLATFORM_ID are compile-time constants, so their values are copied into each
    /// assembly that uses them, and a change only takes effect once those assemblies are rebuilt.
    /// </summary>
    public const int APP_VERSION = 1;
    public const int PLATFORM_ID = 9;
    public const string APP_INVALID_TEXT = "UNKNOWN";
    // 通信エラーの共通ポップアップのdepth(個別のエラーポップアップ(50)より下).
    public const int CommonPopupDepth = 40;

    /// <summary>
    /// API paths follow /area/group/action. For example, USER_API_LOGIN is area user, group sign,
    /// action login. Constant-name prefixes do not always match the area, so find an endpoint by
    /// its string rather than by its name.
    /// </summary>
    public const string USER_API_CREATE = "/user/sign/create";
    public const string USER_API_LOGIN = "/user/sign/login";
    /// <summary>
    /// The sign paths from here to set_mail_address cover account transfer, password and mail
    /// address.
    /// </summary>
    public const string USER_API_SIGN_GET_TRANSFER_USER = "/user/sign/get_transfer_user";
    public const string USER_API_SIGN_TRANSFER = "/user/sign/transfer";
    /// <summary>
    /// Despite its name, this points at get_user_info, not at a transfer-info path.
    /// </summary>
    public const string USER_API_SIGN_GET_TRANSFER_INFO = "/user/sign/get_user_info";
    public const string USER_API_SIGN_SET_PASSWORD = "/user/sign/set_password";
    public const string USER_API_SIGN_SET_MAIL_ADDRESS = "/user/sign/set_mail_address";
    public const string USER_API_LOGIN_BONUS = "/user/social/check_loginbonus";
    /// <summary>
    /// USER_API_PERSON_SETNAME further down holds this same path, so both names reach set_status.
    /// </summary>
    public const string USER_API_SET_STATUS = "/user/person/set_status";
    public const string USER_API_GET_RANK_NAME = "/user/person/rank_name";
    public const string USER_API_INVITE_INFO = "/user/social/get_invite_info";
    public const string USER_API_INVITE_CODE = "/user/social/input_invite_code";

	public const string USER_PERSON_RANK_LIST = "/user/person/rank_list";

    public const string USER_API_HOUSE_RANK_NAME = "/user/person/house_rank_name";
    public const string USER_API_HOUSE_RANK_LIST = "/user/person/house_rank_list";

    /// <summary>
    /// Path segments such as recieveboxcount here and infomation below are part of the path strings
    /// themselves. Editing their spelling changes the string that every user of the constant gets.
    /// </summary>
    public const string USER_API_RECEIVE_BOX_COUNT = "/user/person/recieveboxcount";
    public const string USER_API_AVATAR_RECEIVE_BOX_COUNT = "/user/person/avatar_recieveboxcount";
    public const string USER_API_FRIEND_REQUEST_COUNT = "/user/person/friendrequestcount";
    public const string USER_API_NEWS = "/user/infomation/news";
    public const string USER_API_INFORMATION = "/user/infomation/information";
    public const string USER_API_INFORMATION_BANNER = "/user/infomation/banner";
    public const string USER_API_PERSON_SETNAME = "/user/person/set_status";
    public const string USER_API_PERSON_SET_WELCOME = "/user/person/set_welcome_comment";

    /// <summary>
    /// USER_ITEM_CHARGE_TICKET further down holds this same path.
    /// </summary>
    public const string ITEM_API_CHARGE_TICKET = "/item/self/charge_ticket";

    public const string USER_API_POPUP_SCRIPT_INFO = "/user/popup/script_info";
    public const string USER_API_POPUP_WEBVIEW_SCRIPT_INFO = "/user/popup/webview_script_info";
    public const string USER_API_POPUP_PROMOTION = "/user/popup/promotion";

    /// <summary>
    /// Story route paths list the routes and read or set the active one.
    /// </summary>
    public const string USER_API_STORY_ROUTE_GET_LIST = "/story/route/get_list";
    public const string USER_API_STORY_ROUTE_SET_ACTIVE = "/story/route/set_active";
    public const string USER_API_STORY_ROUTE_GET_ACTIVE = "/story/route/get_active";

    public const string USER_API_CHARACTER_MESSAGE = "/user/character/message";

    public const string USER_API_NOTIFICATION_GET_MESSAGE_LIST = "/user/notification/get_active_message_list";
    public const string USER_API_CHARACTER_GET_LETTER_LIST = "/user/character/get_letter_list";
    public const string USER_API_CHARACTER_SEND_CHARA_MAIL = "/user/character/send_chara_letter_to_me";
    public const string USER_API_CHARACTER_GET_ALL = "/user/character/get_all";
    public const string USER_API_CHARACTER_GET_VOICE_RATIO = "/user/character/voice_get_ratio";
    public const string USER_API_CHARACTER_GET_CHAT_POINT = "/user/character/chat_point";
    public const string USER_API_SET_CHARACTER = "/user/character/set_character";
    public const string USER_API_GET_CHARACTER = "/user/character/get_character";

    /// <summary>
    /// Story play paths are load, clear and get_info. The diagnosis-questions path sits under
    /// /story/load/ instead of /story/play/.
    /// </summary>
    public const string STORY_API_PLAY_LOAD = "/story/play/load";
    public const string STORY_API_PLAY_CLEAR = "/story/play/clear";
    public const string STORY_API_DIAGNOSIS_QUESTIONS = "/story/load/get_diagnosis_questions";

    public const string STORY_API_PLAY_STORY_INFO = "/story/play/get_info";

    /// <summary>
    /// Mission start and clear share the /story/mission/ group with USER_API_STORY_MISSION_CURRENT
    /// further down.
    /// </summary>
    public const string STORY_MISSION_START = "/story/mission/start";
    public const string STORY_MISSION_CLEAR = "/story/mission/clear";

    /// <summary>
    /// Every battle path sits in /battle/dance/, including USER_API_BATTLE_SET_BONUS_CHANCE despite
    /// its USER_ prefix.
    /// </summary>
    public const string BATTLE_API_DANCE_GET_SUPPORTER_LIST = "/battle/dance/get_supporter_list";
    public const string BATTLE_API_DANCE_GET_RIVAL_LIST = "/battle/dance/get_rival_list";
    public const string BATTLE_API_DANCE_START = "/battle/dance/start";
    public const string BATTLE_API_GET_USER_LIST = "/battle/dance/get_user_list";
    public const string USER_API_BATTLE_SET_BONUS_CHANCE = "/battle/dance/enjoy_bonus_chance";
    public const string BATTLE_API_DANCE_GET_SETTING = "/battle/dance/get_setting";
    public const string BATTLE_API_DANCE_GET_SERIF = "/battle/dance/get_serif";
    public const string BATTLE_API_GET_CHARA_COMMENT = "/battle/dance/get_chara_comment";
	
    public const string USER_API_STOCK_GET_LIST = "/user/stock/get_list";
    public const string USER_API_STOCK_RECEIVE = "/user/stock/receive";
    public const string USER_API_STOCK_SELL = "/user/stock/sell";
    public const string USER_API_STOCK_DISCARD = "/user/stock/discard";

    public const string USER_API_BBS_GET_MESSAGE = "/user/bbs/get_message";
    public const string USER_API_BBS_POST_MESSAGE = "/user/bbs/post_message";
    public const string USER_API_BBS_DELETE_MESSAGE = "/user/bbs/delete_message";

    /// <summary>
    /// USER_ITEM_USE and USER_API_ITEM_USE_DIA are separate actions in the same group: use and
    /// use_diamond.
    /// </summary>
    public const string USER_ITEM_GET_LIST = "/item/self/get_list";
    public const string USER_ITEM_USE = "/item/self/use";
    public const string USER_API_ITEM_USE_DIA = "/item/self/use_diamond";
    public const string USER_ITEM_CHARGE_TICKET = "/item/self/charge_ticket";

    public const string DLC_API_VERSION_GET_LIST = "/dlc/version/get_list";

    /// <summary>
    /// Album paths mostly pair a get_list with an open action. Battle voices instead use
    /// get_battle_list under /album/voice/.
    /// </summary>
    public const string ALBUM_ILLUSTRATION_GET_LIST = "/album/illustration/get_list";
    public const string ALBUM_LIVE2D_GET_LIST = "/album/live2d/get_list";
    public const string ALBUM_LIVE2D_OPEN = "/album/live2d/open";
    public const string ALBUM_LIVE2D_DRESS_INFO = "/album/live2d/get_dress_info";
    public const string ALBUM_LIVE2D_DRESS_CHANGE = "/album/live2d/set_dress";
    public const string ALBUM_STORY_GET_LIST = "/album/story/get_list";
    public const string ALBUM_STORY_OPEN = "/album/story/open";
    public const string ALBUM_VOICE_GET_LIST = "/album/voice/get_list";
    public const string ALBUM_BATTLE_VOICE_GET_ACQUIRED_LIST = "/album/voice/get_battle_list";
    public const string ALBUM_VOICE_OPEN = "/album/voice/open";

    /// <summary>
    /// The boys and heroine chat groups differ in their last action: boys ends with finish_reading,
    /// heroine with reply.
    /// </summary>
    public const string CHAT_BOYS_CHECK_OCCURRENCE = "/chat/boys/check_occurrence";
    public const string CHAT_BOYS_GET_CHAT = "/chat/boys/get_chat";
    public const string CHAT_BOYS_FINISH_READING = "/chat/boys/finish_reading";

    public const string CHAT_HEROINE_CHECK_OCCURRENCE = "/chat/heroine/check_occurrence";
    public const string CHAT_HEROINE_GET_CHAT = "/chat/heroine/get_chat";
    public const string CHAT_HEROINE_REPLY = "/chat/heroine/reply";

    /// <summary>
    /// Despite the USER_API_SOCIAL name, this path is in /mate/friend/.
    /// </summary>
    public const string USER_API_SOCIAL_GREET = "/mate/friend/greet";
    
    public const string USER_API_STORY_MISSION_CURRENT = "/story/mission/get_current";
    public const string MATE_FRIEND_GET_LIST = "/mate/friend/get_list";
    public const string MATE_FRIEND_REMOVE = "/mate/friend/remove";
    public const string MATE_FRIEND_GET_CANDIDATE_LIST = "/mate/friend/get_candidate_list";
    public const string MATE_FRIEND_SEARCH = "/mate/friend/search";
    public const string MATE_REQUEST_GET_PENDING_LIST = "/mate/request/get_pending_list";
    public const string MATE_REQUEST_APPLY = "/mate/request/apply";
    public const string MATE_REQUEST_CANCEL = "/mate/request/cancel";
    /// <summary>
    /// Its action is get_wait_accept_list, not the get_waiting_list the name suggests.
    /// </summary>
    public const string MATE_REQUEST_GET_WAITING_LIST = "/mate/request/get_wait_accept_list";
    public const string MATE_REQUEST_ACCEPT = "/mate/request/accept";
    public const string MATE_REQUEST_DENY = "/mate/request/deny";
    /// <summary>
    /// This is the request-count path; unlike its neighbours, the constant carries an API_ prefix.
    /// </summary>
    public const string API_MATE_REQUEST_GET_COUNT = "/mate/request/get_count";

    public const string CAMPAIGN_API_HUNT_CHECK = "/campaign/hunt/check";
    public const string CAMPAIGN_API_HUNT_ENTRY = "/campaign/hunt/entry";
     
    public const string GACHA_API_GET_GACHA_LIST = "/gacha/collection/get_list";
    /// <summary>
    /// The path segment is spelled get_collection_sheat.
    /// </summary>
    public const string GACHA_API_GET_COLLECTION_SHEAT = "/gacha/collection/get_collection_sheat";
    public const string GACHA_API_PLAY_GACHA = "/gacha/collection/play";

    public const string SHOP_API_PURCHASE_HISTORY = "/shop/payment/get_purchase_history";
    public const string SHOP_API_GET_DIAMOND_NUM = "/shop/payment/get_diamond_num";
    /// <summary>
    /// SHOP_API_GET_NOTICE reads /shop/top/get_list and SHOP_API_GET_DIA reads
    /// /shop/payment/get_list, so the constant names and the path groups differ.
    /// </summary>
    public const string SHOP_API_GET_NOTICE = "/shop/top/get_list";
    public const string SHOP_API_GET_AVATAR = "/shop/avatar/get_list";
    public const string SHOP_API_GET_ITEM = "/shop/item/get_list";
    public const string SHOP_API_GET_STAMP = "/shop/stamp/get_list";
    public const string SHOP_API_GET_DIA = "/shop/payment/get_list";
    
    /// <summary>
    /// Age verification is in the payment group, while the buy actions are split across the item,
    /// avatar and stamp groups.
    /// </summary>
    public const string SHOP_API_SET_AGE_CONFIRMATION = "/shop/payment/verify_age";
    public const string SHOP_API_ITEM_BUY = "/shop/item/buy";
    public const string SHOP_API_AVATAR_ITEM_BUY = "/shop/avatar/buy";
    public const string SHOP_API_STAMP_ITEM_BUY = "/shop/stamp/buy";

    /// <summary>
    /// These are the avatar self paths. The house paths further down repeat many of the same
    /// actions under /avatar/house/.
    /// </summary>
    public const string AVATAR_API_CREATE = "/avatar/self/create";
    /// <summary>
    /// self_closet_item_get here and closet_item_get in AVATAR_API_SELF_CLOSET_ITEM_GET are two
    /// different paths.
    /// </summary>
    public const string AVATAR_API_CLOSET_ITEM_GET = "/avatar/self/self_closet_item_get";
    public const string AVATAR_API_CLOSET_ITEM_ADD = "/avatar/self/closet_item_add";
    public const string AVATAR_API_CLOSET_ITEM_DELETE = "/avatar/self/closet_item_delete";
    public const string AVATAR_API_SELF_DELETE = "/avatar/self/delete";
    public const string AVATAR_API_SELF_CLOSET_ITEM_PUTON = "/avatar/self/closet_item_puton";
    public const string AVATAR_API_SELF_CLOSET_ITEM_PUTOFF = "/avatar/self/closet_item_putoff";
    public const string AVATAR_API_SELF_CATEGORY_GET = "/avatar/self/category_get";
    public const string AVATAR_API_SELF_PARTS_GET = "/avatar/self/parts_get";
    public const string AVATAR_API_SELF_CATEGORY_ITEM_GET = "/avatar/self/category_item_get";
    public const string AVATAR_API_SELF_ITEM_INFO_GET = "/avatar/self/item_info_get";
    public const string AVATAR_API_SELF_ITEM_INFO_ALL = "/avatar/self/item_info_all";
    public const string AVATAR_API_SELF_CLOSET_ITEM_GET = "/avatar/self/closet_item_get";
    public const string AVATAR_API_SELF_CLOSET_ITEM_SEARCH = "/avatar/self/closet_item_search";
    public const string AVATAR_API_SELF_CLOSET_COUNT_GET = "/avatar/self/closet_count_get";
    /// <summary>
    /// AVATAR_API_SELF_CLOSET_COORDINATE_ADD and AVATAR_API_SELF_CLOSET_COORDINATE_GET further down
    /// hold these same two paths.
    /// </summary>
    public const string AVATAR_API_SELF_COORDINATE_ADD = "/avatar/self/coordinate_add";
    public const string AVATAR_API_SELF_COORDINATE_GET = "/avatar/self/coordinate_get";
    public const string AVATAR_API_SELF_CLOSET_ITEM_SELL = "/avatar/self/closet_item_sell";
    public const string AVATAR_API_SELF_CLOSET_SNAP_POST = "/avatar/self/snap_post";
    public const string AVATAR_API_SELF_CLOSET_COORDINATE_ADD = "/avatar/self/coordinate_add";
    public const string AVATAR_API_SELF_CLOSET_COORDINATE_GET = "/avatar/self/coordinate_get";
    
    /// <summary>
    /// The publish flag set and get paths live under /publish/setting/ rather than under avatar.
    /// </summary>
    public const string SET_PUBLISH_SETTING = "/publish/setting/set_publish_flag";
    public const string GET_PUBLISH_SETTING = "/publish/setting/get_publish_flag";

    /// <summary>
    /// The house group adds house_area_get, item_puton, guest_puton and closet_item_by_option,
    /// which the self group lacks.
    /// </summary>
    public const string AVATAR_API_HOUSE_CREATE = "/avatar/house/create";
    public const string AVATAR_API_HOUSE_DELETE = "/avatar/house/delete";
    public const string AVATAR_API_HOUSE_CLOSET_ITEM_GET = "/avatar/house/closet_item_get";
    public const string AVATAR_API_HOUSE_CLOSET_ITEM_ADD = "/avatar/house/closet_item_add";
    public const string AVATAR_API_HOUSE_CLOSET_ITEM_DELETE = "/avatar/house/closet_item_delete";
    public const string AVATAR_API_HOUSE_CLOSET_ITEM_PUTON = "/avatar/house/closet_item_puton";
    public const string AVATAR_API_HOUSE_CLOSET_ITEM_PUTOFF = "/avatar/house/closet_item_putoff";
    public const string AVATAR_API_HOUSE_CATEGORY_GET = "/avatar/house/category_get";
    public const string AVATAR_API_HOUSE_AREA_GET = "/avatar/house/house_area_get";
    public const string AVATAR_API_HOUSE_CATEGORY_ITEM_GET = "/avatar/house/category_item_get";
    public const string AVATAR_API_HOUSE_ITEM_INFO_GET = "/avatar/house/item_info_get";
    public const string AVATAR_API_HOUSE_ITEM_PUTON = "/avatar/house/item_puton";
    public const string AVATAR_API_HOUSE_GUEST_PUTON = "/avatar/house/guest_puton";
    public const string AVATAR_API_HOUSE_CLOSET_ITEM_BY_OPTION = "/avatar/house/closet_item_by_option";
    /// <summary>
    /// AVATAR_HOUSE_GET_MESSAGE_BOARD omits the API_ infix but belongs to the same house group.
    /// </summary>
    public const string AVATAR_HOUSE_GET_MESSAGE_BOARD = "/avatar/house/get_message_board";
	public const string AVATAR_API_HOUSE_CLOSET_ITEM_SELL = "/avatar/house/closet_item_sell";

    /// <summary>
    /// Ad popup paths cover a parameter fetch, plus a pre-registration completion check and
    /// registration.
    /// </summary>
    public const string ADPOPUP_API_GET_PARAM = "/adpopup/param/get_param";
    public const string ADPOPUP_API_PREREG_COMP_CHECK = "adpopup/prereg/completion_check";
    public const string ADPOPUP_API_PREREG_REGIST = "adpopup/prereg/regist";

    /** エラーコード */
    public enum EErrorCode
    {
        /** ミッション中にアバターを表示できない */
        eMissionMissingAvatar = 100,
        /** フレンド招待失敗理由：招待コードが見つからない */
        eFriendInviteNodFonud = 200,
        /** フレンド招待失敗理由：自分自身は招待できない */
        eFriendInviteYourself = 201,
        /** フレンド招待失敗理由: 招待可能期限切れ */
        eFriendPeriodHasPassed = 202,
        /** フレンド招待失敗理由: 既に招待済み */
        eFriendInviteCompletion = 203,
        /** ガチャ不足 */
        eGachaDeficient = 300,
        /** ガチャが引ける期限切れ */
        eGachaPeriodHasPassed = 301,
        /** ガチャの種類がなくなっている*/
        eGachaNotItem = 302,

        /// <summary>
        /// Codes are grouped in hundreds by feature: mission 100, friend invite 200s, gacha 300s,
        /// then one block each from 400 through 700. A new code for an existing feature belongs in
        /// that feature's block.
        /// </summary>
        eAlmubLive2DDressChange = 400,

        /** アイテム受け取り失敗：　有効期限が切れました */
        eReceiveItemTimeOut = 500,

        eNgWord = 600,
        /** 購入制限 */
        eBuyLimit = 700,
    };

    /** externalディレクトリ */
	public const string EXTERNAL_SOURCE_DIR = "Assets/External/source";

	/// <summary>
	/// アセットロードのタイムアウト
	/// </summary>
	public const float				AssetLoadTimerout = 120.0F;
	
	/// <summary>
	/// アセットロードの再試行回数
	/// </summary>
	public const int				AssetLoadRetryNum = 1;

    /** ランダムの初期キャラ名（名） */
    public static readonly string[] RANDOM_FIRST_NAME = new string[] { "明日香", "葵", "陽菜", "ひなた", "杏奈", "さくら", "莉子", "はるか", "凛", "アリス" };
    /** ランダムの初期キャラ名（苗） */
    public static readonly string[] RANDOM_LAST_NAME = new string[] { "葉月", "水樹", "天海", "望月", "七瀬", "朝比奈", "楠木", "姫宮", "白咲", "唯川" };

	/**
    * アプリドメイン.
    */
    public static string APP_DOMAIN {
        // Reads Domain.APP_DOMAIN on each access, so it always reflects the current value there;
        // APP_URL is built from it.
        get {
            return Domain.APP_DOMAIN;
        }
    }

    /// <summary>
    /// Values run from 0 to 3, and NoArea is 0. A default-initialized field of this type therefore
    /// reads as NoArea.
    /// </summary>
    public enum EShopAgeArea
    {
        NoArea = 0,
        Type16 = 1,
        Type16To19 = 2,
        Type20 = 3,
    }

	public static string APP_URL {
        get {
            return "http://" + APP_DOMAIN + "/";
        }
    }
	/// <summary>
	/// Same pattern as APP_URL, but built from Domain.APP_CDN_DOMAIN instead of the app domain.
	/// </summary>
	public static string APP_CDN_URL {
        get {
            return "http://" + Domain.APP_CDN_DOMAIN + "/";
        }
    }
	/// <summary>
	/// Passes Domain.ENTRY_POINT through unchanged, with no scheme or slash added.
	/// </summary>
	public static string ENTRY_POINT {
        get {
            return Domain.ENTRY_POINT;
        }
    }
	/// <summary>
	/// Returns the bare avatar domain, with no scheme or slash, unlike APP_URL.
	/// </summary>
	public static string AVATAR_DOMAIN {
        get {
            return Domain.APP_AVATAR_DOMAIN;
        }
    }
	/// <summary>
	/// Equals APP_CDN_URL followed by assets/assetbundle/. The trailing slash lets a bundle name be
	/// appended directly.
	/// </summary>
	public static string ASSET_BUNDLE_URL {
        get {
            return "http://" + Domain.APP_CDN_DOMAIN + "/assets/assetbundle/";
        }
    }
	/**
   	* プラットフォーム
   	*/
	public const string PLATFORM = "android";

	/// <summary>
	/// PC用_アトラステクスチャの拡張子
	/// </summary>
	public const string ATLAS_TEXTURE_EXT_W32 = ".png";

	/// <summary>
	/// AndroidのstoreBuild用_アトラステクスチャの拡張子
	/// </summary>
	public const string ATLAS_TEXTURE_EXT_ANDROID = ".png";

	/// <summary>
	/// iPhoneのstoreBuild用_アトラステクスチャの拡張子
	/// </summary>
	public const string ATLAS_TEXTURE_EXT_IOS = ".png";

	/// <summary>
	/// アトラステクスチャの拡張子
	/// </summary>
	public const string ATLAS_TEXTURE_EXT = ".png";

	/// <summary>
	/// 各ストアのアプリURL
	/// </summary>
	public const string				STORE_APPLI_URL = "https://play.google.com/store?hl=ja";
	/// <summary>
	/// アトラステクスチャのURL_PC
	/// </summary>
	public const string ATLAS_TEXTURE_URL_W32 = "assets/atlastexture/w32/";
	
	/// <summary>
	/// アトラステクスチャのURL_android
	/// </summary>
	public const string ATLAS_TEXTURE_URL_ANDROID = "assets/atlastexture/android/";
	
	/// <summary>
	/// アトラステクスチャのURL_iPhone
	/// </summary>
	public const string ATLAS_TEXTURE_URL_IOS = "assets/atlastexture/ios/";
	
	/// <summary>
	/// アトラステクスチャのURL
	/// </summary>
	public const string ATLAS_TEXTURE_URL = "assets/atlastexture/android/";

    public const string				ADSTORE_URL_SCHEME			= "http://adv.adstore.example/ggl/getCookie.php?url=com.example.app://";
    public const string				ADSTORE_ACCESS_CODE_IOS		= "YOUR_ADSTORE_ACCESS_CODE_IOS";
    public const string				ADSTORE_ACCESS_CODE_ANDROID	= "YOUR_ADSTORE_ACCESS_CODE_ANDROID";
    public const string				ADSTORE_ACTIONKEY_START		= "YOUR_ADSTORE_ACTIONKEY_START";
    public const string				ADSTORE_ACTIONKEY_INSTALL	= "YOUR_ADSTORE_ACTIONKEY_INSTALL";

    /**
    * 初期に作成できるキャラ枠
    */
    public const int INITIAL_CHARACTER_COUNT = 3;
    /**
    * 初期のキャラの種類
    */
    public const int INITIAL_CHARACTER_ID = 0;

    /**
    * ショップエリア構成画面を再表示する時間（登録年齢操作時）（秒） = 1ヶ月
    */
    public const int SHOPAREA_POPUP_TIME = 60 * 60 * 24 * 30;

    /**
    * 名前の文字数制限
    */
    public const int PROFILE_NAME_LENGTH_LIMIT = 5;

	/**
	 * アバターアイテムのストック数
	 * */
	public const int AVATAR_ITEM_LIMIT = 99999;

	/**
	 * インテリアアイテムのストック数
	 * */
	public const int INTERIOR_ITEM_LIMIT = 99999;

	/// <summary>
	/// The closet and house extension caps use the same 99999 as the avatar and interior stock caps
	/// above.
	/// </summary>
	public const int CLOSET_EXTENSION_LIMIT = 99999;
	public const int HOUSE_EXTENSION_LIMIT = 99999;

	/**
	 * 所持DIAの上限値
	 * */
	public const int DIA_ITEM_LIMIT = 999999;
	
	/**
	 * GACHAポイント最大値
	 * */
	public const int GACHA_POINT_LIMIT = 999999;
	
	/**
	 * APPLIポイント最大値
	 * */
	public const int APPLI_POINT_LIMIT = 999999999;
	
	/**
	 * チャットポイント最大値
	 * */
	public const int CHAT_POINT_LIMIT = 999999;

	/**
	 * ラブネスポイント最大値
	 * */
	public const int LOVENESS_POINT_LIMIT = 999999999;
	
	/**
	 * 狩猟ポイント最大値
	 * */
	public const int HUNT_POINT_LIMIT = 99999999;

	/**
	 * アイテム拡張ダイアログの上限値
	 * */
	public const int ITEM_EXTENSION_DIALOG_MAX = 100;
	
	public const string OPENING_MOVIE_NAME = "opening.mp4"; // オープニング動画ファイル名

	public const string GAME_TITLE = "LINE 悪魔と恋する10日間";
	
	public const int STAMINA_MAX = 5;
}
