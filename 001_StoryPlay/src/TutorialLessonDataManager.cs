/*
 * Keeps a single shared copy of the beginner lesson list parsed from a JSON response, along with
 * the limit text, early-clear flag, all-clear script id and start/finish flags. SetData fills all
 * of these from one JsonData and marks data as present, and callers read them through the getters.
 * Indices of lessons flagged as first-cleared build up in popup_request across SetData calls. Only
 * ClearPopupRequest empties that list and drops the IsLessonData mark.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class TutorialLessonDataManager
{
	public class LessonData
	{
		public string title; // レッスン名
		public string details; // レッスン詳細
		public int m_chara_id; // キャラクターID
		public string chara_serif; // キャラクターのセリフ
		public string jump_to_scene_name; // ジャンプ先 シーン名
		public string jump_to_ui_name; // ジャンプ先 UI名
		public int m_item_id; // クリア報酬 ボックスから受け取ったアイテムのm_item_id
		public int m_avatar_item_id; // クリア報酬 ボックスから受け取ったアバター服のm_item_idを返す
		public int m_avatar_room_item_id; // クリア報酬 ボックスから受け取ったアバターのm_avatar_room_item_id
		public int appli_point; // クリア報酬 アピールポイント
		public string item_name; // クリア報酬 アイテム名
		public int item_category_type; // クリア報酬 アイテムのタイプ
		public bool clear_flag;
		public bool first_clear_flag; // 初回ならtrue

		/// <summary>
		/// Every key is read with the indexer and numeric fields go through int.Parse, so a missing
		/// key or a non-numeric value throws; the two flags are true only for the exact text "1".
		/// </summary>
		public LessonData(JsonData data)
		{
			title = data["title"].ToString();
			details = data["details"].ToString();
			m_chara_id = int.Parse(data["m_chara_id"].ToString());
			chara_serif = data["chara_serif"].ToString();
			jump_to_scene_name = data["jump_to_scene_name"].ToString();
			jump_to_ui_name = data["jump_to_ui_name"].ToString();
			m_item_id = int.Parse(data["m_item_id"].ToString());
			m_avatar_item_id = int.Parse(data["m_avatar_item_id"].ToString());
			m_avatar_room_item_id = int.Parse(data["m_avatar_room_item_id"].ToString());
			appli_point = int.Parse(data["appli_point"].ToString());
			item_name = data["item_name"].ToString();
			item_category_type = int.Parse(data["item_category_type"].ToString());
			clear_flag = (data["clear_flag"].ToString() == "1");
			first_clear_flag = (data["first_clear_flag"].ToString ()== "1");
		}
	}

	// インスタンス取得
	private static TutorialLessonDataManager instance = new TutorialLessonDataManager();
	public static TutorialLessonDataManager I
	{
		get
		{
			return instance;
		}
	}

	private List<LessonData> lesson_data;
	private string limit_text;
	private bool rapid_clear;
	private string all_clear_script_id;
	/// <summary>
	/// Positions in the "list" array whose first-clear popup is still pending, kept free of
	/// duplicates.
	/// </summary>
	private List<int> popup_request;
	private bool isLessonData;
	public bool IsLessonData{ get{ return isLessonData; } }
	private bool start_flag;
	private bool finish_flag;

	/// コンストラクタ
	private TutorialLessonDataManager () 
	{
		// 初期化
		lesson_data = new List<LessonData>();
		limit_text = string.Empty;
		rapid_clear = false;
		all_clear_script_id = "1";
		popup_request = new List<int>();
	}

	public void SetData(JsonData data)
	{
		if(data == null)
		{
			throw new Exception("TutorialLessonDataManager.SetData failed");
		}

		// limit_text is not reset here, so a response without "limit_text" keeps the earlier text.
		lesson_data.Clear();
		rapid_clear = false;
		all_clear_script_id = "1";

		JsonData value;
		if(data.TryGetValue("limit_text", out value))
		{
			limit_text = value.ToString();
		}

		JsonData item;
		if(data.TryGetValue("all_clear_info", out item))
		{
			// Any text other than "0" counts as an early clear, so "1" and "2" both give true.
			rapid_clear = item["early_clear_flag"].ToString() != "0";
			all_clear_script_id = item["script_file_name"].ToString();
		}

		JsonData list;
		if(data.TryGetValue("list", out list))
		{
			int count = list.Count;
			for(int i = 0; i < count; ++i)
			{
				LessonData lesson = new LessonData(list[i]);
				lesson_data.Add(lesson);
				// The list survives between calls, so a lesson at index 2 that is first-cleared in
				// two responses is added only once.
				if(lesson.first_clear_flag && !popup_request.Contains(i))
				{
					popup_request.Add(i);
				}
			}
		}

		start_flag = (Utility.JsonToInt(key: "start_flag", json: data, defaultValue: string.Empty) == 1);
		finish_flag = (Utility.JsonToInt(key: "finish_flag", json: data, defaultValue: string.Empty) == 1);
		isLessonData = true;
	}

	public List<LessonData> GetLessonData()
	{
		return lesson_data;
	}

	public List<int> GetPopupRequest()
	{
		return popup_request;
	}

	public void ClearPopupRequest()
	{
		popup_request.Clear();
		isLessonData = false;
	}

	public string GetLimitText()
	{
		return limit_text;
	}

	public bool IsRapidClear()
	{
		return rapid_clear;
	}

	public string GetAllClearScriptId()
	{
		return all_clear_script_id;
	}

	public bool IsLesson
	{
		get
		{
			// True only while the lesson period has started and not finished: start 1 with finish
			// 0 gives true, and start 1 with finish 1 gives false.
			return start_flag && !finish_flag;
		}
	}
}
