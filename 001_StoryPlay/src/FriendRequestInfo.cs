/// <summary>
/// Counts of received and accepted friend requests, filled by FriendRequestManager.
/// </summary>
public class FriendRequestInfo
{
	public int recieveCount;
	public int acceptCcount;
}
