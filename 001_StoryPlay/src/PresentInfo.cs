/// <summary>
/// Count of received presents, set by PresentManager from recieve_box_count.
/// </summary>
public class PresentInfo
{
	public int recieveCount;
}
