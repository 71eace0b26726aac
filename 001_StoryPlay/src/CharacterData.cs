/*
 * Holds one character's name, four voice file names and six initial house avatar IDs. The IDs sit
 * in an array indexed by EInitHouseAvatar. The setter and getter catch an out-of-range index and
 * report it through Utility.ASSERT_EXCEPTION, then write nothing or return 0.
 */
using System;

public class CharacterData
{
	public int id;
	public string name;
	public string kime_voice_file_name;
	public string dere_voice_file_name;
	public string intro_voice_file_name;
	public string selected_voice_file_name;
	/// <summary>
	/// Six slots, one per EInitHouseAvatar value before Num; ERoof, for example, is index 3.
	/// </summary>
	public int[] init_houseAvatar = new int[6];

	public void SetInitHouseAvatar(CharacterData.EInitHouseAvatar type, int id)
	{
		try
		{
			this.init_houseAvatar[(int)type] = id;
		}
		catch (IndexOutOfRangeException exception)
		{
			Utility.ASSERT_EXCEPTION(exception);
		}
	}

	public int GetInitHouseAvatar(CharacterData.EInitHouseAvatar type)
	{
		try
		{
			return this.init_houseAvatar[(int)type];
		}
		catch (IndexOutOfRangeException exception)
		{
			Utility.ASSERT_EXCEPTION(exception);
		}
		return 0;
	}

	public int[] GetInitHouseAvatar()
	{
		return this.init_houseAvatar;
	}

	public string GetVoice(CharacterData.VoiceType type)
	{
		string voice = string.Empty;
		switch (type)
		{
		case CharacterData.VoiceType.EDere:
			voice = this.dere_voice_file_name;
			break;
		case CharacterData.VoiceType.EKime:
			voice = this.kime_voice_file_name;
			break;
		case CharacterData.VoiceType.Eintro:
			voice = this.intro_voice_file_name;
			break;
		case CharacterData.VoiceType.ESelect:
			voice = this.selected_voice_file_name;
			break;
		}
		return voice;
	}

	public enum EInitHouseAvatar
	{
		EBackground,
		EInWall,
		EInMainFloor,
		ERoof,
		EOutWall,
		EOutMainFloor,
		Num
	}

	public enum VoiceType
	{
		EKime,
		EDere,
		Eintro,
		ESelect,
		TypeMAX
	}
}
