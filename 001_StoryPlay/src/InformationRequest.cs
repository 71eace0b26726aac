/*
 * Sends the news request and, when it completes, passes the JSON to
 * InformationManager.SetInformation and destroys its own object.
 */
using LitJson;

// 新着情報一覧を通信で取得するクラス
public class InformationRequest : SendRequestController
{
#region Request Method
	// POST通信
	public override void PostRequest()
	{
		Utility.ASSERT(Status != ERequestState.Send);
		ApiRequest request = GetApiRequest();

		request.AddPreRequest( RequestUrl, null );
		
		apiRequest.ResultReceived += OnResultReceived;
		// Status is set to Send before the coroutine starts, so IsConnecting already reports true
		// when PostRequest returns.
		Status = ERequestState.Send;
		StartCoroutine( request.SendRequests() );
	}
#endregion
#region Override Method

	protected override void OnPostRequestComplete( JsonData data )
	{
		// 処理を行う
		InformationManager.I.SetInformation( data );
		
		Destroy(this.gameObject);
	}
#endregion
}
