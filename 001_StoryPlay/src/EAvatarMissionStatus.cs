/// <summary>
/// None is the zero value, so an unset status reads as None.
/// </summary>
public enum EAvatarMissionStatus
{
	None,
	Closet,
	Clear,
}
