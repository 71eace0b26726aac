/*
 * One row of the friend list. FriendPopupUnit clones it and sets its fields, and Start copies them
 * into the child labels. setFriend makes this entry the battle supporter in BattleTopController's
 * static fields and in the user status, then asks the top screen to redraw.
 */
using UnityEngine;

public class FriendEntry : MonoBehaviour
{
	public BattleTopController battleTop;
	
	public string friendID;
	public string name;
	public int love;
	public int appeal;
	public bool isFriend;
	public int receiveTime;
	public int giveTime;
    public int coinPresent;
    public int chatPointPresent;

	public UISprite balloonSprite;
	
	public AvatarIconController icon;
	
	void Start ()
    {
		UILabel appealTxt = transform.Find("Appeal").GetComponent<UILabel>();
		appealTxt.text = appeal.ToString();
		UILabel loveTxt = transform.Find("Love").GetComponent<UILabel>();
		loveTxt.text = love.ToString();
		UILabel nameTxt = transform.Find("Name").GetComponent<UILabel>();
		nameTxt.text = name;
		UILabel coinTxt = transform.Find("Balloon/CoinLabel").GetComponent<UILabel>();
		// The balloon shows the coin present when it is above zero, and the chat point present
		// otherwise.
		coinTxt.text = coinPresent <= 0 ? chatPointPresent.ToString() : coinPresent.ToString();
		
		if(!isFriend)
        {
			UISprite fType = transform.Find("FriendType").GetComponent<UISprite>();
			fType.spriteName = "DecoBattlePopUpHelper";
		}
	}
	
	public void setFriend()
    {
		BattleTopController.friendId = friendID;
		BattleTopController.friendCharm = appeal;
		// The name carries the two-character suffix added in FriendPopupUnit.loadList; CutTail is
		// called on it with 2, and the result is stored in both places.
		BattleTopController.friendName = Utility.CutTail(name, 2);
		BattleTopController.friendLove = love;
        var userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
        userStatus.danceStatus.Supporter.SnsId = friendID;
        userStatus.danceStatus.Supporter.FirstName = BattleTopController.friendName;
        userStatus.danceStatus.Supporter.Loveness = love;
        userStatus.danceStatus.Supporter.Charm = appeal;

        battleTop.OnFriendSelected();
	}
}
