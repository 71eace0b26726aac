/*
 * Holds the two active chat sessions in one shared instance: devilAndDevil and devilAndHero, each
 * a ChatData built from server JSON. For each session, a Check call creates the ChatData from
 * summary fields. A Data call then fills its ordered message list, and it does nothing until the
 * matching Check has run. For the heroine chat the answers are also parsed, and after a reply
 * SetHeroReplyData stores the follow-up messages and gacha points. The remaining methods read
 * those stored sessions to queue read and reply requests and to pick a sound effect for a chosen
 * answer.
 */
using System;
using System.Collections.Generic;
using JsonData = LitJson.JsonData;
using JsonType = LitJson.JsonType;

#region DevilChatDataManager

public class DevilChatDataManager
{
	/// <summary>
	/// Created eagerly when the class is first used; every caller reaches it through I.
	/// </summary>
	private static DevilChatDataManager instance = new DevilChatDataManager();
	
	/// <summary>
	/// Request parameter carrying only a chat id; used for the finish_reading call here and for the
	/// get_chat call in the heroine chat scene.
	/// </summary>
	public class ChatRead : SnsId
	{
		public int m_chat_id = 0;
		
		public ChatRead(int chatID)
		{
			m_chat_id = chatID;
		}
	}
	
	/// <summary>
	/// Sent with the reply call, pairing the chat id with the id of the answer the player chose.
	/// </summary>
	public class ReplyParam : SnsId
	{
		public int m_chat_id = 0;
		public int m_chat_heroine_answer_id = 0;
		
		public ReplyParam(int chatID, int answerId)
		{
			this.m_chat_id = chatID;
			this.m_chat_heroine_answer_id = answerId;
		}
	}

	public class ChatMessage
	{
		public int msgID = 0;
		public int characterID = 0;
		public string message = null;
		public bool isLeft = false;
		public int order = 0;
		public string iconFilename = null;
		public string seFilename = null;
		public string voiceFilename = null;
		public bool vibrate = false;
		
		/// <summary>
		/// The id comes from the boys-chat key and falls back to the heroine-chat key, so this one
		/// constructor reads messages of both chat kinds.
		/// </summary>
		public ChatMessage(JsonData data)
		{
			JsonData chatMsgIdObj;
			if (!data.TryGetValue("m_chat_boys_message_id", out chatMsgIdObj)) {
				data.TryGetValue("m_chat_heroine_message_id", out chatMsgIdObj);
			}
			msgID = int.Parse(chatMsgIdObj.ToString());
			order = int.Parse(data["message_order"].ToString());
			message = Utility.SearchAndReplaceTokens(data["message"].ToString());
			characterID = int.Parse(data["m_chara_id"].ToString());
			// A display_position of "0" puts the balloon on the left; any other value puts it on
			// the right. A vibration_flag of "1" turns vibration on.
			isLeft = data["display_position"].ToString() == "0";
			seFilename = data["se_filename"].ToString();
			iconFilename = data["icon_filename"].ToString();
			voiceFilename = data["voice_filename"].ToString();
			vibrate = data["vibration_flag"].ToString() == "1";
			// The server sends "0" when there is no file; turning it into null lets playback skip
			// the sound with a plain null check.
			if (seFilename == "0") seFilename = null;
			if (voiceFilename == "0") voiceFilename = null;
		}

		public ChatMessage()
		{
		}
	}

	public class ChatAnswer
	{
		public int answerID = 0;
		public string message = null;
		public int point = 0;
		
		public ChatAnswer(JsonData data)
		{
			answerID = int.Parse(data["m_chat_heroine_answer_id"].ToString());
			message = Utility.SearchAndReplaceTokens(data["answer_message"].ToString());
			// The point is later ranked against the other answers' points in GetSeId to choose a
			// response sound.
			point = Utility.JsonToInt("gacha_point", data, string.Empty);
		}
	}

	/// <summary>
	/// One chat session: chat is the message list sorted by order, answers is used only for the
	/// heroine chat, and heroReplyChat is filled only after a reply.
	/// </summary>
	public class ChatData
	{
		public bool isAlreadyRead = false;
		public int chatID = 0;
		public List<ChatMessage> chat = null;
		public List<ChatAnswer> answers = null;
		public List<ChatMessage> heroReplyChat = null;
		public int gachaPoints = 0;
		public string bgmFilename = null;
		public int hisId;
		public int hisRoomItemId;
		public int useChatPoint;

		/// <summary>
		/// Filled only for the devil-and-devil chat, by SetDevilChatCheck.
		/// </summary>
		public List<VisitBoys> visit_boys;

		public class VisitBoys
		{
			public int hisId;
			public int hisRoomItemId;
			public VisitBoys(JsonData data)
			{
				hisId = int.Parse (data ["m_chara_id"].ToString ());
				hisRoomItemId = int.Parse (data ["m_avatar_room_item_id"].ToString ());
			}
		}
	}

	public ChatData devilAndDevil = null;
	public ChatData devilAndHero = null;
	
	public DevilChatDataManager()
	{
	}

	public static DevilChatDataManager I
	{
		get {
			return instance;
		}
	}

	/// <summary>
	/// Throws unless result is 0. It replaces devilAndDevil with a fresh ChatData, so any messages
	/// from an earlier SetDevilChatData call are dropped. A bgm name of "0" becomes null, and
	/// visit_boys stays an empty list when the JSON value is not an array.
	/// </summary>
	public void SetDevilChatCheck(JsonData data)
	{
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("DevilChatDataManager.SetDevilChatCheck failed");
		}
		
		devilAndDevil = new ChatData();
		devilAndDevil.bgmFilename = data["bgm_filename"].ToString();
		if (devilAndDevil.bgmFilename == "0") devilAndDevil.bgmFilename = null;
		devilAndDevil.hisId = int.Parse(data["m_chara_id"].ToString());
		devilAndDevil.hisRoomItemId = int.Parse(data["m_avatar_room_item_id"].ToString());
		
		devilAndDevil.chatID = int.Parse(data["m_chat_boys_id"].ToString());
		devilAndDevil.isAlreadyRead = data["already_read_flag"].ToString() == "1";

		devilAndDevil.visit_boys = new List<ChatData.VisitBoys>();
		if (data ["visit_boys"].GetJsonType () == JsonType.Array)
		{
			foreach (JsonData elem in data ["visit_boys"])
			{
				devilAndDevil.visit_boys.Add (new ChatData.VisitBoys (elem));
			}
		}
	}

	/// <summary>
	/// Returns silently when SetDevilChatCheck has not created the session yet.
	/// </summary>
	public void SetDevilChatData(JsonData data)
	{
		if (devilAndDevil == null) {
			return;
		}
		
		SetChatData(devilAndDevil, data);
	}
	
	/// <summary>
	/// Same contract as SetDevilChatCheck but for the heroine session, which also records the chat
	/// points the chat uses.
	/// </summary>
	public void SetDevilHeroineChatCheck(JsonData data)
	{
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("DevilChatDataManager.SetDevilHeroineChatCheck failed");
		}
		
		devilAndHero = new ChatData();
		devilAndHero.bgmFilename = data["bgm_filename"].ToString();
		if (devilAndHero.bgmFilename == "0") devilAndHero.bgmFilename = null;
		devilAndHero.chatID = int.Parse(data["m_chat_heroine_id"].ToString());
		devilAndHero.hisId = int.Parse(data["m_chara_id"].ToString());
		devilAndHero.useChatPoint = int.Parse(data["use_chat_point"].ToString());
	}
	
	/// <summary>
	/// Returns silently without a prior heroine check.
	/// </summary>
	public void SetDevilHeroineChatData(JsonData data)
	{
		if (devilAndHero == null) {
			return;
		}
		
		SetChatData(devilAndHero, data);
		// Answers are rebuilt only after SetChatData, because SetChatData resets answers to null.
		devilAndHero.answers = new List<ChatAnswer>();
		if (data["answers"].GetJsonType() == JsonType.Array)
		{
			foreach (JsonData elem in data["answers"])
			{
				devilAndHero.answers.Add(new ChatAnswer(elem));
			}
		}
	}
	

	/// <summary>
	/// Needs devilAndHero to have been created by the heroine check. Throws unless result is 0, and
	/// stores the reply messages in arrival order (unsorted) plus the gacha points they award.
	/// </summary>
	public void SetHeroReplyData(JsonData data)
	{
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("DevilChatDataManager.setHeroReplyData failed");
		}
		
		devilAndHero.heroReplyChat = new List<ChatMessage>();
		if (data["messages"].GetJsonType() == JsonType.Array) {
			foreach (JsonData elem in data["messages"]) {
				devilAndHero.heroReplyChat.Add(new ChatMessage(elem));
			}
		}
		
		devilAndHero.gachaPoints = int.Parse(data["gacha_point"].ToString());
	}
	
	/// <summary>
	/// Shared by both sessions: it validates the result, rebuilds the message list and clears
	/// answers and reply messages, so callers must refill answers afterwards.
	/// </summary>
	private void SetChatData(ChatData chatData, JsonData data)
	{
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("DevilChatDataManager.setChatData failed");
		}
		
		chatData.chat = new List<ChatMessage>();
		chatData.answers = null;
		chatData.heroReplyChat = null;
		if (data["messages"].GetJsonType() == JsonType.Array) {
			foreach (JsonData elem in data["messages"]) {
				chatData.chat.Add(new ChatMessage(elem));
			}
		}
		
		// Sort messages by order number.
		chatData.chat.Sort((a, b) => {
			// Ascending by order: a message with order 1 sorts before one with order 3 because 1 -
			// 3 is negative.
			return (a.order - b.order);
		});
	}
	
	/// <summary>
	/// A chat id of 0 means no chat, so nothing is queued and false is returned. Otherwise a
	/// finish_reading prerequest is added to the request and true is returned.
	/// </summary>
	public bool SetCurrentChatRead(ApiRequest request)
	{		
		// No chat exist, so no need to send read.
		if (devilAndDevil.chatID == 0) {
			return false;
		}

		ChatRead param = new ChatRead(devilAndDevil.chatID);
		request.AddPreRequest("/chat/boys/finish_reading", param);
		return true;
	}
	
	/// <summary>
	/// response indexes into answers, so it must be a valid answer position. Returns false without
	/// queuing when the chat id is 0.
	/// </summary>
	public bool SendChatResponse(ApiRequest request, int response)
	{		
		// No chat exist, so no need to send
		if (devilAndHero.chatID == 0) {
			return false;
		}

		ReplyParam param = new ReplyParam(devilAndHero.chatID, devilAndHero.answers[response].answerID);
		request.AddPreRequest("/chat/heroine/reply", param);
		return true;
	}

	/// <summary>
	/// Sorts all answer points ascending and returns the sound at the chosen answer's rank. For
	/// example, points 10, 0, 5 sort to 0, 5, 10, so choosing the answer worth 5 finds rank 1 and
	/// returns seu23. Equal points map to the first matching rank.
	/// </summary>
	public SoundConfig.SE GetSeId(int response)
	{
		// No chat exist, so no need to play se
		if (devilAndHero.chatID == 0) {
			return SoundConfig.SE.seu22;
		}

		List<int> se = new List<int>();
		foreach (var elem in devilAndHero.answers)
		{
			se.Add(elem.point);
		}
		se.Sort();
		SoundConfig.SE[] soundTable = new []{SoundConfig.SE.seu22, SoundConfig.SE.seu23, SoundConfig.SE.seu24};
		var point = devilAndHero.answers[response].point;
		var seLength = se.Count;
		for (int i = 0; i < seLength; i++)
		{
			if (se[i] == point)	return soundTable[i];
		}
		// Reached only if the chosen point is not in the sorted list.
		return soundTable[0]; // In case not found, not crashed.
	}
}

#endregion
