/// <summary>
/// Shop categories from Top; the trailing Num gives their count, five.
/// </summary>
public enum EShopCategory
{
	Top,
	Avatar,
	Item,
	Stamp,
	Dia,
	Num,
}
