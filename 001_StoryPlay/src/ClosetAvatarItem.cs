/// <summary>
/// Plain data record of a closet entry's avatar item, with an Off/ON set flag.
/// </summary>
public class ClosetAvatarItem
{
	public int closetId;
	public int itemId;
	public ESetFlag eFlag;
	public int categoryId;
	public int useAppPoint;
	public int charm;
	public int option01;
	public int option02;
	public string name;
	public int sale;
	public enum ESetFlag
	{
		Off = 0,
		ON  = 1
	}
}
