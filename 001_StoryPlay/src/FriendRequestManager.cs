/*
 * Keeps one shared FriendRequestInfo that starts at zero counts. RequestFriendInfo queues the
 * get_count request with no parameters. SetRequestInfo writes both counts from the top level of
 * the response, throwing on a null response or non-zero result.
 */
using LitJson;
using System;

public sealed class FriendRequestManager
{
	private FriendRequestManager()
	{
		this.info = new FriendRequestInfo();
		this.info.recieveCount = 0;
		this.info.acceptCcount = 0;
	}

	private static FriendRequestManager instance = new FriendRequestManager();

	public static FriendRequestManager GetInstance()
	{
		return FriendRequestManager.instance;
	}

	public static FriendRequestManager I
	{
		get
		{
			return FriendRequestManager.instance;
		}
	}
	/// <summary>
	/// Returns the same info object each time, so holders see later updates.
	/// </summary>
	public FriendRequestInfo GetInfo
	{
		get
		{
			return this.info;
		}
	}
	private FriendRequestInfo info;
	private const string REQUEST_USRL = "/mate/request/get_count";

	public void RequestFriendInfo(ApiRequest request)
	{
		request.AddPreRequest(FriendRequestManager.REQUEST_USRL, null);
	}

	public void SetRequestInfo(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("request is failed.");
		}
		this.info.recieveCount = Utility.JsonToInt("recieve_friend_request_count", data, string.Empty);
		this.info.acceptCcount = Utility.JsonToInt("accept_friend_request_count", data, string.Empty);
	}
}
