/*
 * Sends one request to RequestUrl carrying the sns_id with the last and first names, through the
 * base controller's shared ApiRequest. PostRequest asserts a positive ID and that no send is in
 * progress. It then subscribes the base result handler, sets Send and starts the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetNameRequestController : SendRequestController
{
	private int sns_id;
	/// <summary>
	/// Names start empty, so a PostRequest made without setting them sends empty strings.
	/// </summary>
	private string last_name = string.Empty;
	private string first_name = string.Empty;
	public int SnsId
	{
		get
		{
			return this.sns_id;
		}
		set
		{
			this.sns_id = value;
		}
	}
	public string LastName
	{
		get
		{
			return this.last_name;
		}
		set
		{
			this.last_name = value;
		}
	}
	public string FirstName
	{
		get
		{
			return this.first_name;
		}
		set
		{
			this.first_name = value;
		}
	}

	public override void PostRequest()
	{
		Utility.ASSERT(this.SnsId > 0);
		Utility.ASSERT(this.Status != SendRequestController.ERequestState.Send);
		ApiRequest request = base.GetApiRequest();
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("sns_id", this.SnsId.ToString());
		param.Add("last_name", this.LastName);
		param.Add("first_name", this.FirstName);
		request.AddPreRequest(base.RequestUrl, param);
		this.apiRequest.ResultReceived += new Func<ApiRequest.ReceiveEvent, IEnumerator>(this.OnResultReceived);
		this.Status = SendRequestController.ERequestState.Send;
		base.StartCoroutine(request.SendRequests());
	}
}
