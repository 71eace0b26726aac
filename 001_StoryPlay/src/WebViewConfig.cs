/// <summary>
/// Web view pages (help, news, maintenance...), all under the web entry point of Domain.
/// </summary>
public static class WebViewConfig
{
	public static string WEBVIEW_ENTRY_POINT	{ get { return Domain.WEBVIEW_ENTRY_POINT; } }

	private static string Page(string name)		{ return WEBVIEW_ENTRY_POINT + "/webview/" + name; }

	// お知らせ・メンテナンス・サポート
	public static string WEBVIEW_NEWS			{ get { return Page("news"); } }
	public static string WEBVIEW_MAINTENANCE	{ get { return Page("maintenance"); } }
	public static string WEBVIEW_SUPPORT_BEGINNER	{ get { return Page("support/beginner"); } }
	public static string WEBVIEW_SUPPORT_CREDIT	{ get { return Page("support/credit"); } }

	// ヘルプ
	public static string WEBVIEW_ALBUM_STORY_INDEX		{ get { return Page("help/album_story_index"); } }
	public static string WEBVIEW_ALBUM_STORY_TOP		{ get { return Page("help/album_story_top"); } }
	public static string WEBVIEW_ALBUM_STORY_LOAD_MAP	{ get { return Page("help/album_story_load_map"); } }
	public static string WEBVIEW_ALBUM_STORY_THEATER	{ get { return Page("help/album_story_theater"); } }
	public static string WEBVIEW_ALBUM_STORY_THEATER_DETAIL	{ get { return Page("help/album_story_theater_detail"); } }
	public static string WEBVIEW_ALBUM_ILLUST_INDEX		{ get { return Page("help/album_illust_index"); } }
	public static string WEBVIEW_ALBUM_ILLUST_MAIN		{ get { return Page("help/album_illust_main"); } }
	public static string WEBVIEW_ALBUM_ILLUST_SHOW		{ get { return Page("help/album_illust_show"); } }
	public static string WEBVIEW_ALBUM_VOICE_INDEX		{ get { return Page("help/album_voice_index"); } }
	public static string WEBVIEW_ALBUM_VOICE			{ get { return Page("help/album_voice"); } }
	public static string WEBVIEW_ALBUM_LIVE2D_INDEX		{ get { return Page("help/album_live2d_index"); } }
	public static string WEBVIEW_ALBUM_LIVE2D			{ get { return Page("help/album_live2d"); } }
	public static string WEBVIEW_AVATAR_GACHA			{ get { return Page("help/avatar_gacha"); } }
	public static string WEBVIEW_AVATAR_MISSION			{ get { return Page("help/avatar_mission"); } }
	public static string WEBVIEW_LOVE_MISSION			{ get { return Page("help/love_mission"); } }
	public static string WEBVIEW_BOARD					{ get { return Page("help/board"); } }
	public static string WEBVIEW_CLOSET					{ get { return Page("help/closet"); } }
	public static string WEBVIEW_FRIEND					{ get { return Page("help/friend"); } }
	public static string WEBVIEW_FRIEND_MYPAGE			{ get { return Page("help/friend_mypage"); } }
	public static string WEBVIEW_HOUSE					{ get { return Page("help/house"); } }
	public static string WEBVIEW_HOUSE_AVATAR			{ get { return Page("help/house_avatar"); } }
	public static string WEBVIEW_HOUSE_BOARD			{ get { return Page("help/house_board"); } }
	public static string WEBVIEW_HOUSE_CHAT				{ get { return Page("help/house_chat"); } }
	public static string WEBVIEW_HOUSE_CHAT_HEROIE		{ get { return Page("help/house_chat_heroine"); } }
	public static string WEBVIEW_HOUSE_FLOOR_MAP		{ get { return Page("help/house_floor_map"); } }
	public static string WEBVIEW_HOUSE_MANUAL			{ get { return Page("help/house_manual"); } }
	public static string WEBVIEW_LESSON_TOP				{ get { return Page("help/lesson_top"); } }
	public static string WEBVIEW_LESSON_RESULT			{ get { return Page("help/lesson_result"); } }
	public static string WEBVIEW_RANKING				{ get { return Page("help/ranking"); } }
	public static string WEBVIEW_STORY_BACK				{ get { return Page("help/story_back"); } }
}
