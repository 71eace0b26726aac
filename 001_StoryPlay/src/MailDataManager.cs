/*
 * Holds the letter list and the last send result in one shared instance. It queues the list and
 * send requests on an ApiRequest, and its setters parse the replies. Letters are stored as
 * MailData objects and filtered into a new list on each call, by type and optionally by character.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class MailDataManager
{
	List<MailData>		mailList;
	bool				mailSendSuccess;

	private static MailDataManager instance = new MailDataManager();
	public  static MailDataManager I { get { return instance; } }

	public bool MailSendSuccess
	{
		get
		{
			return this.mailSendSuccess;
		}
	}
	
	public void requestMailList(ApiRequest request)
	{
		request.AddPreRequest( "/user/character/get_letter_list", null );
	}
	
	public void setMailList(JsonData data)
	{
		// A null reply or nonzero result throws before mailList is replaced, so any earlier list
		// stays. A letter_list that is not an array yields an empty list.
		if(data == null || (int)data[ "result" ] != 0)
		{
			throw new Exception("MailDataManager.setMailList failed");
		}
		
		this.mailList = new List<MailData>();
		
		if(data[ "letter_list" ].GetJsonType() == JsonType.Array)
		{
			foreach(JsonData jdata in data[ "letter_list" ])
			{
				MailData mail = new MailData(jdata);
				this.mailList.Add(mail);
			}
		}
	}

	public void sendMail( ApiRequest request, int mailID )
	{
		request.AddPreRequest( "/user/character/send_chara_letter_to_me", new SendMailParam( mailID ) );
	}

	public void setMailSendResult( JsonData data )
	{
		if( data == null )
			throw new Exception( "MailDataManager.setMailSendResult failed" );
		
		// Only a result of 0 counts as success.
		this.mailSendSuccess = ( int )data[ "result" ] == 0 ? true : false;
	}

	/// <summary>
	/// Needs setMailList to have run, since mailList is null until then.
	/// </summary>
	public List<MailData> getAllMail(MailType type)
	{
		List<MailData> list = new List<MailData>();
		foreach(MailData data in this.mailList)
		{
			if(data.type == type)
			{
				list.Add(data);
			}
		}
		return list;
	}
	
	public List<MailData> getCharaMail(MailType type, int charID)
	{
		List<MailData> list = new List<MailData>();
		foreach(MailData data in this.mailList)
		{
			if(data.type == type && data.charID == charID)
			{
				list.Add(data);
			}
		}
		return list;
	}

	public class MailData
	{
		public int mailID;
		public DateTime sentDate;
		public string title;
		public string from;
		public string body;
		
		public int charID;
		public MailType type;

		public MailData(JsonData data)
		{
			// Numeric fields are parsed from their string form, so a missing key or non-numeric
			// value throws here.
			this.mailID = int.Parse(data["m_chara_letter_id"].ToString());
			this.sentDate = Utility.UnixTimestampToDatetime(double.Parse(data["send_time"].ToString()), true);
			this.title = data["title"].ToString();
			this.from = data["from"].ToString();
			this.body = data["body"].ToString();

			this.charID = int.Parse(data["m_chara_id"].ToString());
			string type = data["letter_category"].ToString();
			// Categories "1", "2" and "3" map to MainStory, Event and Special; any other string
			// leaves type at MainStory, the enum's zero value.
			switch(type)
			{
			case "1":
				this.type = MailType.MainStory;
				break;
			case "2":
				this.type = MailType.Event;
				break;
			case "3":
				this.type = MailType.Special;
				break;
			}
		}

		public MailData()
		{
		}
	}

	public class SendMailParam : SnsId
	{
		public int m_chara_letter_id;

		/// <summary>
		/// The request body carries the letter id on top of what SnsId holds.
		/// </summary>
		public SendMailParam(int mailID)
		{
			this.m_chara_letter_id = mailID;
		}
	}

	public enum MailType
	{
		MainStory = 0,
		Event = 1,
		Special = 2,
	}
}
