/*
 * Sends one request to RequestUrl with the sns_id, using the base controller's shared ApiRequest
 * and result handler. PostRequest asserts a positive ID and that no send is in progress. It then
 * subscribes OnResultReceived, marks the state Send and starts the send coroutine;
 * OnResultReceived later sets End.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CreateAvatarRequestController : SendRequestController
{
	private int sns_id;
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

	public override void PostRequest()
	{
		Utility.ASSERT(this.SnsId > 0);
		Utility.ASSERT(this.Status != SendRequestController.ERequestState.Send);
		ApiRequest request = base.GetApiRequest();
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("sns_id", this.SnsId.ToString());
		request.AddPreRequest(base.RequestUrl, param);
		this.apiRequest.ResultReceived += new Func<ApiRequest.ReceiveEvent, IEnumerator>(this.OnResultReceived);
		this.Status = SendRequestController.ERequestState.Send;
		base.StartCoroutine(request.SendRequests());
	}
}
