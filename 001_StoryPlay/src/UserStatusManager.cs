/*
 * Keeps one status per user id in a single, eagerly created instance. GetUserStatus and
 * AddUserStatus create a missing entry, while FindUserStatus returns null instead. The setters
 * parse server replies into the status of SaveData.I.UserID, creating it if needed, and each
 * JsonData setter first throws when data is null or its result is not 0. Numbers are read with
 * ToString and int.Parse, so numeric and numeric-string values both work, and anything else throws
 * FormatException.
 */
using System.Collections.Generic;
using System;
using LitJson;

public class UserStatusManager
{
	Dictionary<int, UserStatus> userStatuses = new Dictionary<int, UserStatus>();

    private UserStatusManager(){}
	private static UserStatusManager instance = new UserStatusManager();

	public static UserStatusManager GetInstance() {
		return instance;
	}

	public static UserStatusManager I { get { return instance; } }

	/// <summary>
	/// Same as GetUserStatus: an existing entry is returned, not replaced.
	/// </summary>
	public UserStatus AddUserStatus(int userId) {
		return GetUserStatus(userId);
	}

	public UserStatus GetUserStatus(int userId) {
		UserStatus userStatus = null;

		if (!userStatuses.TryGetValue(userId, out userStatus)) {
			userStatus = new UserStatus();
			userStatuses.Add(userId, userStatus);
		}

		return userStatus;
	}

	public UserStatus FindUserStatus(int userId) {
		UserStatus userStatus = null;
		userStatuses.TryGetValue(userId, out userStatus);
		return userStatus;
	}

	public void RemoveUserStatus(int userId) {
		userStatuses.Remove(userId);
	}

	public void ClearUserStatus() {
		userStatuses.Clear();
	}

	public void SetUserStatus(ApiRequest.Suffix data)
	{
		var userStatus = GetUserStatus(SaveData.I.UserID);

		// The snapshot is taken before any field changes, so prevStoryStatus holds the values from
		// before this reply.
		userStatus.prevStoryStatus = userStatus.storyStatus.Clone();
		// StoryPoint and TicketCount both come from ticket_count.
		userStatus.storyStatus.StoryPoint = int.Parse(data.ticket_count.ToString());
		userStatus.storyStatus.Type = 0;
		userStatus.storyStatus.TicketCount = int.Parse(data.ticket_count.ToString());
		userStatus.storyStatus.ChargeTicketCount = int.Parse(data.charge_ticket_count.ToString());

        // Optional fields are written only when present; otherwise their earlier values stay.
        if(data.ticket_free_count != null) {
            userStatus.storyStatus.TicketFree = int.Parse(data.ticket_free_count.ToString());
        }
        if(data.ticket_paid_count != null) {
            userStatus.storyStatus.TicketPaid = int.Parse(data.ticket_paid_count.ToString());
        }

		userStatus.danceStatus.Vitality = int.Parse(data.vitality.ToString());
		// Adds the remaining seconds to local time, so 300 means five minutes from now.
		userStatus.danceStatus.staminaFillTime = DateTime.Now.AddSeconds(int.Parse(data.rest_heal_stamina_time.ToString()));
		userStatus.avatarStatus.AvatarUrl = data.avatar_url;
		userStatus.avatarStatus.AvatarItemCount = int.Parse(data.avatar_item_count.ToString());
		userStatus.avatarStatus.AvatarItemCountMax = int.Parse(data.avatar_item_count_max.ToString());
		// Cast without a range check, so any number is stored even if no step is named for it.
		userStatus.reg_step = (UserStatus.RegistryStep)int.Parse(data.reg_step.ToString());
        if (data.route_total_clear_count != null)
        {
            userStatus.storyStatus.RouteTotalClearCount = int.Parse(data.route_total_clear_count.ToString());
        }
        if (data.route_now_count != null)
        {
            userStatus.storyStatus.RouteNowCount = int.Parse(data.route_now_count.ToString());
        }
	}

	public void UpdateUserRank(JsonData data)
	{
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("fail to update User Rank.");
		}

		var userStatus = GetUserStatus(SaveData.I.UserID);

		data = data["data"];
		userStatus.rank.Id = int.Parse(data["m_rank_id"].ToString());
		userStatus.rank.NewCharm = int.Parse(data["charm"].ToString());
		userStatus.rank.Name = data["rank_name"].ToString();
		// Only a flag of 1 counts as a new rank.
		userStatus.rank.IsNewRank = ((int)data["new_name_get_flag"] == 1);
		userStatus.rank.BonusPoint = int.Parse(data["effect_point"].ToString());
	}

	public void UpdateHouseRank(JsonData data)
	{
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("fail to update House Rank.");
		}

		var userStatus = GetUserStatus(SaveData.I.UserID);

		data = data["data"];
		userStatus.houseRank.Id = int.Parse(data["m_room_rank_id"].ToString());
		userStatus.houseRank.NewCharm = int.Parse(data["room_charm"].ToString());
		userStatus.houseRank.Name = data["room_rank_name"].ToString();
		userStatus.houseRank.IsNewRank = ((int)data["new_name_get_flag"] == 1);
		userStatus.houseRank.BonusPoint = int.Parse(data["effect_point"].ToString());
	}

	public void SetBattleResult(JsonData data)
	{
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("error setting battle result.");
		}
		
		var userStatus = GetUserStatus(SaveData.I.UserID);
		
		// Unlike the other setters, this one reads fields from the top level of data, not from
		// data["data"].
		userStatus.danceStatus.battleResult = (data["battle_result"].ToString() == "1");
		userStatus.danceStatus.runBonusChance = (data["bonus"].ToString() == "1");
		
		// When bonus is not "1", bonusResults keeps whatever it held before.
		if (userStatus.danceStatus.runBonusChance) {
			JsonData bonuses = data["bonus_chance_combo"];
			userStatus.danceStatus.bonusResults = new bool[bonuses.Count];
			
			for (int i = 0; i < userStatus.danceStatus.bonusResults.Length; i++) {
				// A bonus_chance_combo of [1, 0, 1] becomes {true, false, true}.
				userStatus.danceStatus.bonusResults[i] = (int.Parse(bonuses[i].ToString()) == 1);
			}
		}
		
		// Replaced on every call, so prizes from an earlier battle do not carry over; each prize
		// key maps to its value as text.
		userStatus.danceStatus.battleItemGet = new Dictionary<string, string>();
		
		JsonData prize = data["prize"];
		foreach (string itemNr in prize.Keys) {
			userStatus.danceStatus.battleItemGet[itemNr] = prize[itemNr].ToString();
		}
	}
	
	public void SetChatPoint(JsonData data)
	{
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("error setting chat points.");
		}
		
		var userStatus = GetUserStatus(SaveData.I.UserID);
		
		data = data["data"];
		// ChatPoint takes the total from the reply, and ChatPointGet takes the amount gained this
		// time.
		userStatus.danceStatus.ChatPoint = int.Parse(data["total_chat_point"].ToString());
		userStatus.danceStatus.ChatPointGet = int.Parse(data["chat_point"].ToString());
	}
	
	public void SetVoiceRatio(JsonData data)
	{
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("error setting voice ratio.");
		}
		
		var userStatus = GetUserStatus(SaveData.I.UserID);
		
		data = data["data"];
		userStatus.danceStatus.VoicePercentage = int.Parse(data["voice_get_ratio"].ToString());
	}
}
