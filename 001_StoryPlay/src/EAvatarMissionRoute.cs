/// <summary>
/// Mission routes; the trailing Num equals the member count, two.
/// </summary>
public enum EAvatarMissionRoute
{
	Sweet,
	Normal,
	Num
}
