/*
 * Keeps one shared record of the latest friend greet: RequestGreet queues the greet call with the
 * friend's id on an ApiRequest, and GreetEnd later reads the response into the shared instance.
 * The response supplies the next mate's id and a point value. When that id is nonzero and a
 * next_user object is present, it also supplies the next user's profile, which callers read
 * through the Next* properties and CharacterId.
 */
using System;

public class GreetManager
{
	private GreetManager()
	{
	}

	static private GreetManager instance = new GreetManager();

	static public GreetManager GetInstance()
	{
		return GreetManager.instance;
	}

	static public GreetManager I
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Stays -1 until GreetEnd stores the id from a response; a stored 0 means no next user was
	/// read.
	/// </summary>
	private int nextSnsId = -1;

	public int NextId
	{
		get
		{
			return this.nextSnsId;
		}
		set
		{
			this.nextSnsId = value;
		}
	}

	private string name;
	public string NextName
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	private int charam;
	public int NextCharam
	{
		get
		{
			return this.charam;
		}
		set
		{
			this.charam = value;
		}
	}

	private int loveness;
	public int NextLoveness
	{
		get
		{
			return this.loveness;
		}
		set
		{
			this.loveness = value;
		}
	}

	private int totalLoveness;
	public int NextTotalLoveness
	{
		get
		{
			return this.totalLoveness;
		}
		set
		{
			this.totalLoveness = value;
		}
	}

	private string rankName;
	public string NextRankName
	{
		get
		{
			return this.rankName;
		}
		set
		{
			this.rankName = value;
		}
	}

	private string houseRankName;
	public string NextHouseRankName
	{
		get
		{
			return this.houseRankName;
		}
		set
		{
			this.houseRankName = value;
		}
	}

	private string welcome_comment;
	public string NextWelcome_comment
	{
		get
		{
			return this.welcome_comment;
		}
		set
		{
			this.welcome_comment = value;
		}
	}

	private int appliPoint;
	public int AppliPoint
	{
		get
		{
			return this.appliPoint;
		}
		set
		{
			this.appliPoint = value;
		}
	}

	private int characterId;
	public int CharacterId
	{
		get
		{
			return this.characterId;
		}
		set
		{
			this.characterId = value;
		}
	}

	private class RequestParam
	{
		[LitJson.IndexAttribute(0)]
		public int mate_sns_id;

		public RequestParam (int sns_id)
		{
			this.mate_sns_id = sns_id;
		}
	}

	/// <summary>
	/// Only queues the call on the request; the response must then be passed to GreetEnd on the
	/// instance to update it.
	/// </summary>
	static public void RequestGreet(ApiRequest request, int friend_sns_id)
	{
		request.AddPreRequest("/mate/friend/greet", new GreetManager.RequestParam (friend_sns_id));
	}

	public void GreetEnd(LitJson.JsonData data)
	{
		// A missing response or a nonzero result throws before any field changes.
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("greet end.");
		}

		this.nextSnsId = Utility.JsonToInt("next_mate_sns_id", data, string.Empty);
		this.appliPoint = Utility.JsonToInt("appli_point", data, string.Empty);

		LitJson.JsonData json;
		// When the id is 0 or next_user is absent, the Next* values and CharacterId keep whatever
		// the previous call stored.
		if (this.nextSnsId != 0 && data.TryGetValue("next_user", out json))
		{
			NextName = Utility.JsonToString("last_name", json, string.Empty);
			// The name is the last name followed by the first name, with no separator.
			NextName += Utility.JsonToString("first_name", json, string.Empty);
			NextCharam = Utility.JsonToInt("charm", json, string.Empty);
			NextLoveness = Utility.JsonToInt("battle_game_score", json, string.Empty);
			NextTotalLoveness = Utility.JsonToInt("total_battle_game_score", json, string.Empty);
			NextWelcome_comment = Utility.JsonToString("welcome_comment", json, string.Empty);
			NextRankName = Utility.JsonToString("rank_name", json, string.Empty);
			NextHouseRankName = Utility.JsonToString("room_rank_name", json, string.Empty);
			CharacterId = Utility.JsonToInt("m_chara_id", json, string.Empty);
		}
	}
}
