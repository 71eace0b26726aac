/*
 * Keeps the single current User, a snapshot of its previous values and the login hash.
 * RequestLogin queues a create request when no user ID is saved and a login request otherwise.
 * OnCreateUser, OnLogin and SetUser then apply the responses; all but OnLogin refresh the snapshot
 * first.
 */
using LitJson;
using System;

public sealed class UserManager
{
	private User user;
	private User userPrev;
	private string login_hash = string.Empty;

	/// <summary>
	/// Runs during static initialization, so SaveData.I must already be usable; the first snapshot
	/// equals this initial user.
	/// </summary>
	private UserManager()
	{
		this.user = new User();
		this.user.Id = SaveData.I.UserID;
		this.UserPrevDataUpdate();
	}

	private static UserManager instance = new UserManager();

	public static UserManager GetInstance()
	{
		return UserManager.instance;
	}

	public static UserManager I
	{
		get
		{
			return UserManager.instance;
		}
	}
	public User Me
	{
		get
		{
			return this.user;
		}
	}
	public User MePrev
	{
		get
		{
			return this.userPrev;
		}
	}

	public void UserPrevDataUpdate()
	{
		this.userPrev = this.user.Clone();
	}

	public string LoginHash
	{
		get
		{
			return this.login_hash;
		}
	}

	public void ResetLoginHash()
	{
		this.login_hash = string.Empty;
	}

	public static void RequestLogin(ApiRequest request)
	{
		string udid = NsPlugin.GetSecureUDID();
		// A saved ID of 0 marks no account, so create sends the UDID with accd; otherwise login
		// sends the UDID alone.
		if (SaveData.I.UserID == 0)
		{
			string accd = NsPlugin.GetAccd();
			request.AddPreRequest("/user/sign/create", new UserCreateParam<string, string>(udid, accd));
		}
		else
		{
			request.AddPreRequest("/user/sign/login", new UserLoginParam<string>(udid));
		}
	}

	public void OnCreateUser(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("user create request is failed.");
		}
		// The snapshot is taken before the ID changes.
		this.userPrev = this.user.Clone();
		data = data["user"];
		this.user.Id = int.Parse(data["sns_id"].ToString());
		SaveData.I.user_hash = data["user_hash"].ToString();
		this.login_hash = data["login_hash"].ToString();
		SaveData.I.SetUserId(this.user.Id);
	}

	public void SetUser(ApiRequest.Suffix data)
	{
		this.UserPrevDataUpdate();
		this.user.LastName = data.last_name;
		this.user.FirstName = data.first_name;
		this.user.WelcomeMessage = data.welcome_comment;
		// Each value goes through ToString and int.Parse; a non-numeric one throws with earlier
		// fields already set and later ones unchanged.
		this.user.Coin = int.Parse(data.appli_point.ToString());
		this.user.Jewel = int.Parse(data.jewel_count.ToString());
		this.user.Loveness = int.Parse(data.loveness.ToString());
		this.user.TotalLoveness = int.Parse(data.total_loveness.ToString());
		this.user.Charm = int.Parse(data.charm.ToString());
		this.user.MaxCharm = int.Parse(data.max_charm.ToString());
		this.user.RoomCharm = int.Parse(data.room_charm.ToString());
		this.user.MaxRoomCharm = int.Parse(data.max_room_charm.ToString());
		this.user.GachaPoint = int.Parse(data.gacha_point.ToString());
		this.user.AvatarItemCount = int.Parse(data.avatar_item_count.ToString());
		this.user.AvatarItemCountMax = int.Parse(data.avatar_item_count_max.ToString());
		this.user.AvatarRoomItemCount = int.Parse(data.avatar_room_item_count.ToString());
		this.user.AvatarRoomItemCountMax = int.Parse(data.avatar_room_item_count_max.ToString());
		this.user.MaxFriendCount = int.Parse(data.mate_count_max.ToString());
		this.user.FriendCount = int.Parse(data.mate_count.ToString());
		this.user.JewelPaid = int.Parse(data.jewel_paid_count.ToString());
		this.user.JewelFree = int.Parse(data.jewel_free_count.ToString());
		// No paid coin split is read, so all coins count as free: Coin 150 gives CoinPaid 0 and
		// CoinFree 150.
		this.user.CoinPaid = 0;
		this.user.CoinFree = this.user.Coin;
	}

	public void OnLogin(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("login failed.");
		}
		// Only the hash changes on login; other user fields and the snapshot stay as they are.
		this.login_hash = data["user"]["login_hash"].ToString();
	}
}
