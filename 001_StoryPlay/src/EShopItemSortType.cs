/// <summary>
/// Item shop sort kinds; the trailing Num equals their count, four.
/// </summary>
public enum EShopItemSortType
{
	LovePath,
	SetItem,
	ClosetExt,
	InteriorExt,
	Num,
}
