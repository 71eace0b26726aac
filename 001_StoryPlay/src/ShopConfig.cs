/// <summary>
/// Shop paging holds ten items; longer item names are replaced with "...".
/// </summary>
public static class ShopConfig
{
	public const int SHOP_PAGE_ITEM_MAX = 10;

	public const int SHOP_ITEM_NAME_LIMIT = 13;

	public const string SHOP_ITEM_NAME_REPLACE_TEXT = "...";
}
