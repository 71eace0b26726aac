/// <summary>
/// Shop payment kinds; None is zero and the trailing Num is four.
/// </summary>
public enum EShopBuyType
{
	None,
	Coin,
	Dia,
	Kakin,
	Num,
}
