/// <summary>
/// Avatar shop sort kinds; the trailing Num equals their count, four.
/// </summary>
public enum EShopAvatarSortType
{
	MissionAvatar,
	clothes,
	HairMake,
	InteriorAvatar,
	Num
}
