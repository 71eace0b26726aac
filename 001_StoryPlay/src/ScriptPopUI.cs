/// <summary>
/// ショップ周りのポップアップの表示深度
/// </summary>
public static class ScriptPopUI
{
	/// <summary>通信中の連打防止ブロッカー（ShopBlocker の既定値）</summary>
	public const int DEPTH_SHOP_BLOCKER = 62;
	/// <summary>ブロッカーの上に出す不足・容量のポップアップ</summary>
	public const int DEPTH_SHOP_STORAGE_POPUP = DEPTH_SHOP_BLOCKER + 3;
}
