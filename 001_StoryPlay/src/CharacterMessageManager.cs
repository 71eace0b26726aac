/*
 * Keeps one shared table of character messages keyed by message ID. RequestCharacterMessage queues
 * the request for a character. SetCharacterMessage replaces the table from the response's data
 * array, reading each field through Utility.JsonToInt or JsonToString. The getters then read the
 * table by ID, in full or by category.
 */
using LitJson;
using System;
using System.Collections.Generic;

public sealed class CharacterMessageManager
{
	private CharacterMessageManager()
	{
	}

	private static CharacterMessageManager instance = new CharacterMessageManager();

	public static CharacterMessageManager GetInstance()
	{
		return CharacterMessageManager.instance;
	}

	public static CharacterMessageManager I
	{
		get
		{
			return CharacterMessageManager.instance;
		}
	}

	public int MessageCount
	{
		get
		{
			return this.list.Count;
		}
	}
	private Dictionary<int, CharacterMessage> list = new Dictionary<int, CharacterMessage>();
	private const string REQUEST_USRL = "/user/character/message";

	public void Clear()
	{
		this.list.Clear();
	}

	public CharacterMessage GetMessage(int id)
	{
		CharacterMessage message = null;
		this.list.TryGetValue(id, out message);
		return message;
	}

	public CharacterMessage[] GetMessage()
	{
		// A new array on each call, so callers cannot add or remove table entries through it.
		CharacterMessage[] messages = new CharacterMessage[this.list.Values.Count];
		this.list.Values.CopyTo(messages, 0);
		return messages;
	}

	/// <summary>
	/// Linear scan over every message; no match gives an empty array, never null.
	/// </summary>
	public CharacterMessage[] GetCategoryMessage(int categoryId)
	{
		List<CharacterMessage> result = new List<CharacterMessage>();
		foreach (CharacterMessage message in this.list.Values)
		{
			if (message.messageCategory == categoryId)
			{
				result.Add(message);
			}
		}
		return result.ToArray();
	}

	public void RequestCharacterMessage(ApiRequest request, int characterId)
	{
		// The character ID travels in a RequestParam object rather than a dictionary.
		request.AddPreRequest(CharacterMessageManager.REQUEST_USRL, new CharacterMessageManager.RequestParam(characterId));
	}

	public void SetCharacterMessage(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("request is failed.");
		}
		data = data["data"];
		int count = data.Count;
		// Cleared only after the result check, so a failed response keeps the previous messages.
		this.list.Clear();
		for (int i = 0; i < count; i++)
		{
			JsonData item = data[i];
			CharacterMessage message = new CharacterMessage();
			message.messageId = Utility.JsonToInt("m_chara_comment_id", item, string.Empty);
			message.messageText = Utility.JsonToString("message", item, string.Empty);
			message.messageCategory = Utility.JsonToInt("message_category_type", item, string.Empty);
			message.messageSubCategory = Utility.JsonToInt("message_subcategory_type", item, string.Empty);
			message.live2d_file_name = Utility.JsonToString("live2d_file_name", item, string.Empty);
			message.motion_file_name = Utility.JsonToString("motion_file_name", item, string.Empty);
			message.facial_file_name = Utility.JsonToString("facial_file_name", item, string.Empty);
			message.voice_file_name = Utility.JsonToString("voice_file_name", item, string.Empty);
			// Repeated IDs keep the first message; later ones are built and then dropped.
			if (!this.list.ContainsKey(message.messageId))
			{
				this.list.Add(message.messageId, message);
			}
		}
	}

	private class RequestParam
	{
		[Index(0)]
		public int character_id;

		public RequestParam(int id)
		{
			this.character_id = id;
		}
	}
}
