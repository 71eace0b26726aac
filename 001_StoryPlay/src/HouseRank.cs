/// <summary>
/// Plain record of a house rank's ID, name, charm, new flag and bonus.
/// </summary>
public class HouseRank
{
	public int Id;
	public string Name;
	public int NewCharm;
	public bool IsNewRank;
	public int BonusPoint;
}
