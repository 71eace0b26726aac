/*
 * Holds the player's name, currencies, charm, item and friend counts as plain fields. Clone copies
 * every field; since each is an int or a string, the copy shares nothing that can change.
 */
using LitJson;
using System;

[Serializable]
public class User
{
	public string FirstName;
	public string LastName;
	public string WelcomeMessage;
	public int Id;
	public int Coin;
	public int Jewel;
	public int Loveness;
	public int TotalLoveness;
	public int Charm;
	public int MaxCharm;
	public int RoomCharm;
	public int MaxRoomCharm;
	public int GachaPoint;
	public int AvatarItemCount;
	public int AvatarItemCountMax;
	public int AvatarRoomItemCount;
	public int AvatarRoomItemCountMax;
	public int MaxFriendCount;
	public int FriendCount;
	public int JewelPaid;
	public int JewelFree;
	public int CoinPaid;
	public int CoinFree;

	public User Clone()
	{
		return (User)base.MemberwiseClone();
	}
}
