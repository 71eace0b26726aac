/*
 * Keeps one shared list of event entries. setEventList throws unless result is 0, then replaces
 * the list with one EventData per element of the looked-up JSON array.
 */
using System;
using System.Collections.Generic;

using JsonData = LitJson.JsonData;
using JsonType = LitJson.JsonType;

//region EventDataManager
public class EventDataManager
{
	/// <summary>
	/// Created eagerly and reached only through I.
	/// </summary>
	private static EventDataManager instance = new EventDataManager();
	
	//region class
	public class EventData
	{
		public int eventID = 0;
		public DateTime startDate;
		public DateTime endDate;
		public string title;					
		public string bannerPath;
		
		public EventData()
		{
		}

		public EventData(JsonData data)
		{
			eventID = 1;
			startDate = System.DateTime.Now.AddDays(-14);
			endDate = System.DateTime.Now.AddDays(-4);
			title = "テストイベント";
			bannerPath = "assets/img/common/banner/android/MypageBannerTest01.png";
		}
	}
	//endregion

	#region variable
	public List<EventData> eventList;
	#endregion

	public void requestEventList(ApiRequest request)
	{
		eventList = new List<EventData>();
	}

	public void setEventList(JsonData data)
	{
		if (data == null || (int)data["result"] != 0) {
			throw new Exception("MailDataManager.setMailList failed");
		}
		
		eventList = new List<EventData>();
		
		JsonData todo;
		// A missing, null or non-array value leaves eventList empty rather than null.
		if (data.TryGetValue("TODO", out todo) && todo != null && todo.GetJsonType() == JsonType.Array) {
			foreach (JsonData jsonData in todo) {
				var eventData = new EventData(jsonData);
				eventList.Add(eventData);
			}
		}
	}
	
	public EventDataManager()
	{
	}

	public static EventDataManager I
	{
		get {
			return instance;
		}
	}


}
//endregion
