/// <summary>
/// Search keys for looking up downloadable assets by kind. Each value is matched as a string, so
/// changing one breaks the lookup for that kind.
/// </summary>
public static class AssetConfig {

	/// <summary>
	/// Plain integer constant with the value 1.
	/// </summary>
	public const int ASSET_VERSION_KEY = 1;
	// キャラクター設定情報
	public const string CHARACTER_CONFIG_SEARCH_KEY			= "character_config_key";
	// キャラクター モデルデータ
	public const string CHARACTER_MODEL_SEARCH_KEY				= "character_model_key";
	// キャラクター テクスチャ(緊急用)
	public const string CHARACTER_MODEL_TEXTURE_SEARCH_KEY		= "character_model_texture_key";
	// キャラクター モーションデータ
	public const string CHARACTER_MOTION_SEARCH_KEY			= "character_motion_key";
	// キャラクター 物理データ
	public const string CHARACTER_PHYSICS_SEARCH_KEY			= "character_physics_key";
	// キャラクター UIリソース
	public const string CHARACTER_UI_SEARCH_KEY				= "character_ui_key";
	// ヘッダー共通UIリソース
	public const string UI_HEADER_SEARCH_KEY					= "ui_header";
	// ロード画面 (キャラクター)画像リソース
	public const string UI_LOADING_CHARACTER_SEARCH_KEY		= "ui_loadingicon";
	// アルバム画面 共通UIリソース 
	public const string UI_ALBUM_SEARCH_KEY					= "ui_album";
	// 診断
	public const string UI_DIAGNOSIS_SEARCH_KEY				= "ui_diagnosis";
	// ストーリー マップ画面
	public const string UI_STORY_LOAD_MAP_SEARCH_KEY			= "ui_storyloadmap";
	// ゲームロード画面 マニュアル
	public const string UI_LOADING_MANUAL_SEARCH_KEY			= "ui_loading_manual";
	// ゲームロード画面 ハウツー
	public const string UI_LOADING_HOWTO_SEARCH_KEY			= "ui_loading_howto";
	// ロード画面 スタンプ
	public const string UI_STAMP								= "stamp";
	// ロード画面 ログインボーナス アトラス
	public const string UI_LOGIN_BONUS_ATLAS_KEY				= "ui_login_bonus_atlas";
	// ロード画面 ログインボーナス プレハブ
	public const string UI_LOGIN_BONUS_PREFAB_KEY				= "ui_login_bonus_prefab";
	// ロード画面 キャラクター お知らせマーク
	public const string UI_HOUSE_BOARD_ICON_SEARCH_KEY			= "ui_messageboardicon";
	// ロード画面 キャラクター 小悪魔トーク共通UIリソース
	public const string UI_DEVIL_CHAT_SEARCH_KEY				= "ui_chat";
	// アルバム画面 アルバム SS一覧UI
	public const string UI_ALBUM_ILLUST_SEARCH_KEY				= "ui_album_illust";
	
	// アイテム画面 アイテム一覧 アイテム共通画像
	public const string UI_ITEM_ICON_KEY						= "ui_item_icon";
	
	// ガチャ画面 共通UIリソース
	public const string UI_GACHA_TOP_ATLAS_KEY         		= "ui_gacha_top_atlas";
	// ガチャ画面 ガシャタイトルプレハブ
	public const string UI_GACHA_TOP_TITLE_PREFAB_KEY  		= "ui_gacha_top_title_prefab";
	// ガチャ画面 ガシャセレクタ画面アトラス
	public const string UI_GACHA_SELECT_ATLAS_KEY      		= "ui_gacha_select_atlas";
	// ガチャ画面 セレクト画面バナーのアセットバンドル
	public const string UI_GACHA_SELECT_BANNER_PREFAB_KEY		= "ui_gacha_selectbanner_prefab";
	// ガチャ画面 ガチャ実行時・後のポップアップ画像
	public const string UI_GACHA_POPUP_ATLAS_KEY				= "ui_gacha_popup_atlas";

}
