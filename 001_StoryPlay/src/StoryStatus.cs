using UnityEngine;

public class StoryStatus
{
	public int Progress;
	public int Type;		// StoryLoadmap の選択ルート ( 0:デフォルト, 1:甘々ルート, 2:エクスタシー殺ルート )
	public int StoryPoint;	//	ストーリー解放必要ポイント
	public int TicketCount;	//	ストーリー解放チケット使用数  (  EXティケットを含まず )
	public int ChargeTicketCount;	// 無料チケット( EXティケット含む )
	public int TicketPaid;	//	EXティケット数
	public int TicketFree;	//	無料チケット数
	public int RouteTotalClearCount;	//	ルートクリア数の計
	public int RouteNowCount;			//	現在までのクリアしたルート

	/// <summary>
	/// Shallow copy; every field is an int, so the clone is fully independent.
	/// </summary>
	public StoryStatus Clone()
	{
		return (StoryStatus)this.MemberwiseClone();	
	}
}
