using UnityEngine;

public class Fes1stFriendEntry : MonoBehaviour
{
	public Fes1stBattleTopUnit battleTop;

	public int friendID;
	public string name;
	public int love;
	public int appeal;
	public bool isFriend;
	public int gotSupportCount;			// 受けた応援
	public int supportRequestedCount;	// あげた応援
	public int coinPresent;
	public int chatPointPresent;

	public AvatarIconController icon;

	void Start()
	{
		transform.Find("Appeal").GetComponent<UILabel>().text = appeal.ToString();
		transform.Find("Love").GetComponent<UILabel>().text = love.ToString();
		transform.Find("Name").GetComponent<UILabel>().text = name;
		// The balloon shows the coin present when it is above zero; otherwise the chat point present.
		transform.Find("Balloon/CoinLabel").GetComponent<UILabel>().text = coinPresent <= 0 ? chatPointPresent.ToString() : coinPresent.ToString();
	}

	/// <summary>
	/// Marks a supporter who is not a friend with the helper icon.
	/// </summary>
	public void FriendIconUpdate()
	{
		if (!isFriend)
		{
			UISprite fType = transform.Find("FriendType").GetComponent<UISprite>();
			fType.spriteName = "DecoBattlePopUpHelper";
		}
	}

	public void setFriend()
	{
		Fes1stBattleTopUnit.friendId = friendID;
		Fes1stBattleTopUnit.friendCharm = appeal;
		// The name was built with the さん suffix, which is cut here.
		Fes1stBattleTopUnit.friendName = Utility.CutTail(name, 2);
		Fes1stBattleTopUnit.friendLove = love;
		// The user status is changed too, so the choice stays after the next response is parsed.
		var userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
		userStatus.danceStatus.Supporter.Id = friendID;
		userStatus.danceStatus.Supporter.FirstName = Fes1stBattleTopUnit.friendName;
		userStatus.danceStatus.Supporter.Loveness = love;
		userStatus.danceStatus.Supporter.Charm = appeal;

		battleTop.OnFriendSelected();
	}
}
