/*
 * Keeps one shared PresentInfo starting at zero. SetPresentInfo sets its count from
 * recieve_box_count inside the response's data object, throwing first on a null response or
 * non-zero result.
 */
using LitJson;
using System;

public sealed class PresentManager
{
	private PresentManager()
	{
		this.info = new PresentInfo();
		this.info.recieveCount = 0;
	}

	private static PresentManager instance = new PresentManager();

	public static PresentManager GetInstance()
	{
		return PresentManager.instance;
	}

	public static PresentManager I
	{
		get
		{
			return PresentManager.instance;
		}
	}
	public PresentInfo GetInfo
	{
		get
		{
			return this.info;
		}
	}
	private PresentInfo info;

	public void SetPresentInfo(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("request is failed.");
		}
		data = data["data"];
		this.info.recieveCount = int.Parse(data["recieve_box_count"].ToString());
	}
}
