/// <summary>
/// One news entry built from server data, with enums for the list category it belongs to and for
/// the tag sprite a row shows.
/// </summary>
public class Information 
{
#region Enum

	public enum ECategoryType
	{
		INFO	= 0,
		UPDATE	= 1,
		OTHER	= 2,
	}
	
	public enum EInfoType
	{
		/**
		 * 0：設定なし
		 * 1：イベント
		 * 2：ガチャ
		 * 3：キャンペーン
		 */
		NONE	= 0,
		EVENT,
		GACHA,
		CAMPAIGN
	}
#endregion
#region Property

	public int type;
	public string title;
	public string detail;
	public string bannerUrl;
	public string transitUrl;
	public string updateTime;
#endregion
}
