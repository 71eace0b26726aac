/*
 * Base for components that send one API request and report progress through Status, going from
 * None to Send to End. Subclasses build the request in PostRequest from GetApiRequest, subscribe
 * OnResultReceived and start the send. They override OnPostRequestComplete to use the reply.
 */
using System.Collections;
using LitJson;
using UnityEngine;

public partial class SendRequestController : MonoBehaviour
{
	public enum ERequestState
	{
		None,
		Send,
		End
	}

	protected ApiRequest apiRequest;
	protected string requestUrl;
	protected SendRequestController.ERequestState eRequestState;
	public SendRequestController.ERequestState Status
	{
		get
		{
			return this.eRequestState;
		}
		set
		{
			this.eRequestState = value;
		}
	}
	public string RequestUrl
	{
		get
		{
			return this.requestUrl;
		}
		set
		{
			this.requestUrl = value;
		}
	}

	protected ApiRequest GetApiRequest()
	{
		if (this.apiRequest == null)
		{
			// Created on first use and then reused, so one controller keeps one ApiRequest.
			this.apiRequest = new ApiRequest(Application.loadedLevelName);
		}
		return this.apiRequest;
	}

	public virtual void PostRequest()
	{
	}

	protected virtual void OnPostRequestComplete(JsonData data)
	{
	}

	/// <summary>
	/// Passes the data of this controller's request to OnPostRequestComplete and ends the send
	/// state.
	/// </summary>
	protected IEnumerator OnResultReceived(ApiRequest.ReceiveEvent e)
	{
		if (e.Success)
		{
			foreach (ApiRequest.Response response in e)
			{
				if (response.method == this.RequestUrl)
				{
					this.OnPostRequestComplete(response.data);
				}
			}
		}
		// End is set on failure too, so it means finished, not succeeded.
		this.Status = SendRequestController.ERequestState.End;
		yield break;
	}
}
