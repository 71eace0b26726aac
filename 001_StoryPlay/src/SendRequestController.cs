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

	/// <summary>
	/// Created lazily once and reused, tagged with the scene loaded at that time.
	/// </summary>
	protected ApiRequest GetApiRequest()
	{
		if (this.apiRequest == null)
		{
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
}
