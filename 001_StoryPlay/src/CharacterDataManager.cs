/*
 * Keeps one shared character table, set from a single server response. SetCharacterData fills list
 * with full records from capture_target_list; Count, Datas, GetCharacterData and the next and
 * previous lookups read that table. It also fills allCharacterlist with name-only records from
 * all_chara_list, read through MaxCount and AllCharacterDatas. SetCharacter only queues a request
 * on a caller's ApiRequest.
 */
using LitJson;
using System;
using System.Collections.Generic;

public sealed class CharacterDataManager
{
	private CharacterDataManager()
	{
		this.list = new Dictionary<int, CharacterData>();
		this.allCharacterlist = new Dictionary<int, CharacterData>();
	}

	private static CharacterDataManager instance = new CharacterDataManager();

	public static CharacterDataManager GetInstance()
	{
		return CharacterDataManager.instance;
	}

	public static CharacterDataManager I
	{
		get
		{
			return CharacterDataManager.instance;
		}
	}

	public int Count
	{
		get
		{
			return this.list.Count;
		}
	}
	public int MaxCount
	{
		get
		{
			return this.allCharacterlist.Count;
		}
	}
	public IEnumerable<CharacterData> Datas
	{
		get
		{

			return this.list.Values;
		}
	}
	public IEnumerable<CharacterData> AllCharacterDatas
	{
		get
		{
			return this.allCharacterlist.Values;
		}
	}
	private Dictionary<int, CharacterData> list;
	private Dictionary<int, CharacterData> allCharacterlist;

	public CharacterData GetCharacterData(int id)
	{
		CharacterData data = null;
		this.list.TryGetValue(id, out data);
		return data;
	}

	/// <summary>
	/// Uses the order Datas enumerates in: the entry after id is returned, and after the last entry
	/// it wraps to the first. For ids 1,2,3, id 2 gives 3, id 3 gives 1, and an unknown id gives
	/// null.
	/// </summary>
	public CharacterData GetNextCharacterData(int id)
	{
		bool found = false;
		CharacterData first = null;
		foreach (CharacterData data in this.Datas)
		{
			if (found)
			{
				return data;
			}
			if (data.id == id)
			{
				found = true;
			}
			if (first == null)
			{
				first = data;
			}
		}
		if (found)
		{
			return first;
		}
		return null;
	}

	/// <summary>
	/// previous is still null on the first entry, so a match there does not return and the loop
	/// runs on to the last entry. For ids 1,2,3, id 2 gives 1 and id 1 wraps to 3; an empty table
	/// gives null.
	/// </summary>
	public CharacterData GetPrevCharacterData(int id)
	{
		CharacterData previous = null;
		foreach (CharacterData data in this.Datas)
		{
			if (data.id == id && previous != null)
			{
				return previous;
			}
			previous = data;
		}
		return previous;
	}

	public void SetCharacterData(JsonData data)
	{
		// A null response or a non-zero result throws before either table is cleared.
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("request is failed.");
		}
		try
		{
			JsonData targets = data["capture_target_list"];
			int count = targets.Count;
			// If a key is missing inside a loop, filling stops there and the entries already added
			// are kept; the catch below only reports it.
			this.list.Clear();
			for (int i = 0; i < count; i++)
			{
				JsonData item = targets[i];
				int charaId = int.Parse(item["m_chara_id"].ToString());
				// Repeated m_chara_id entries keep the first occurrence.
				if (!this.list.ContainsKey(charaId))
				{
					CharacterData character = new CharacterData();
					character.id = charaId;
					character.name = item["name"].ToString();
					character.SetInitHouseAvatar(CharacterData.EInitHouseAvatar.EBackground, int.Parse(item["avatar_background_id"].ToString()));
					character.SetInitHouseAvatar(CharacterData.EInitHouseAvatar.EInWall, int.Parse(item["avatar_in_wall_id"].ToString()));
					character.SetInitHouseAvatar(CharacterData.EInitHouseAvatar.EInMainFloor, int.Parse(item["avatar_in_main_floor_id"].ToString()));
					character.SetInitHouseAvatar(CharacterData.EInitHouseAvatar.ERoof, int.Parse(item["avatar_roof_id"].ToString()));
					character.SetInitHouseAvatar(CharacterData.EInitHouseAvatar.EOutWall, int.Parse(item["avatar_out_wall_id"].ToString()));
					character.SetInitHouseAvatar(CharacterData.EInitHouseAvatar.EOutMainFloor, int.Parse(item["avatar_out_main_floor_id"].ToString()));
					character.kime_voice_file_name = item["kime_voice_file_name"].ToString();
					character.dere_voice_file_name = item["dere_voice_file_name"].ToString();
					character.intro_voice_file_name = item["intro_voice_file_name"].ToString();
					character.selected_voice_file_name = item["selected_voice_file_name"].ToString();
					this.list.Add(character.id, character);
				}
			}
			JsonData allCharacters = data["all_chara_list"];
			count = allCharacters.Count;
			this.allCharacterlist.Clear();
			for (int i = 0; i < count; i++)
			{
				JsonData item = allCharacters[i];
				int charaId = int.Parse(item["m_chara_id"].ToString());
				if (!this.allCharacterlist.ContainsKey(charaId))
				{
					CharacterData character = new CharacterData();
					character.id = charaId;
					character.name = item["name"].ToString();
					this.allCharacterlist.Add(character.id, character);
				}
			}
		}
		catch (KeyNotFoundException exception)
		{
			Utility.ASSERT_MESS(false, exception.ToString());
		}
	}

	/// <summary>
	/// Nothing is sent here; the caller's request carries set_character with the ID under
	/// character_id.
	/// </summary>
	public static void SetCharacter(ApiRequest request, int character_id)
	{
		Dictionary<string, int> param = new Dictionary<string, int>();
		param.Add("character_id", character_id);
		request.AddPreRequest("/user/character/set_character", param);
	}

	public void RegistCharacter(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("error");
		}
	}
}
