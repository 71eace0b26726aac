/*
 * Sends the forced-script lookup for the given SNS id and passes the reply to
 * ForceScriptManager.SetScript.
 */
using System.Collections.Generic;

public class ForceScriptRequestController : SendRequestController
{
	int sns_id = 0;

	public ForceScriptRequestController()
	{}

	public int SnsId
	{
		set { sns_id = value; }
		get { return sns_id; }
	}
	

	public override void PostRequest()
	{
		Utility.ASSERT( 0 < SnsId );
		Utility.ASSERT( !(Status == ERequestState.Send ) );

		// Var
		ApiRequest api = GetApiRequest();

		// Posts sns_id, which must be positive, and the currently loaded scene's name as
		// start_scene.
		api.AddPreRequest(
				RequestUrl,
				new Dictionary<string, string>()
				{
					{ "sns_id", SnsId.ToString() },
					{ "start_scene", UnityEngine.Application.loadedLevelName },
				}
			);

		// Creation
		apiRequest.ResultReceived += OnResultReceived;

		// Status
		Status = ERequestState.Send;
		StartCoroutine( api.SendRequests() );
	}

	// json
	protected override void OnPostRequestComplete( LitJson.JsonData data )
	{
		// SetScript throws on a failed result, and in that case the loading icon is not hidden
		// here.
		ForceScriptManager.I.SetScript( data );

		// Release
		LoadingIconManager.I.HideLoadingIconAnime();
	}
}
