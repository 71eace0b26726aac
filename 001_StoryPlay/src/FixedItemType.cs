/// <summary>
/// Fixed integer codes one to five, one for each diamond usage kind that the constants and their
/// comments name, compared as plain ints.
/// </summary>
public static class FixedItemType {

	public const int DIAMOND_USAGE_TICKET				    = 1;	// ガシャチケット
	public const int DIAMOND_USAGE_STAMINA				    = 2;	// レッスンスタミナ（AP）
	public const int DIAMOND_USAGE_AVATAR_EXTEND		    = 3;	// クローゼット拡張
	public const int DIAMOND_USAGE_ROOM_AVATAR_EXTEND	    = 4;	// お部屋着ロック解除
	public const int DIAMOND_USAGE_LOVENESS				    = 5;	// 愛情度
}
