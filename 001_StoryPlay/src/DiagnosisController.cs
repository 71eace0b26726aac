/*
 * Hands request building and the header and footer to a DiagnosisLoadingController. Once JSON is
 * parsed, it starts loading the bundle, starts the diagnosis when ready, and goes back with a
 * 0.3-second fade when finished.
 */
#region DiagnosisController

public class DiagnosisController : SceneController
{
	public DiagnosisLoadingController unit;
	
	protected override void PreRequest(ApiRequest request)
	{
		unit.addRequests(request);
		
		unit.footer = footerObject;
		unit.header = headerObject;
	}

	protected override void OnJsonParsed()
	{
		base.OnJsonParsed();
		unit.onReady += () => {
			unit.startDiagnosis(false);
		};
		unit.onFinished += () => {
			FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Back, 0.3f, true);
		};
		
		unit.loadAssetBundle();
	}
}
#endregion
