/// <summary>
/// Downloads asset group 2 behind a diagnosis loading screen. The first parsed reply wires the
/// screen's ready and finished events and starts loading its asset bundle. When the screen is
/// ready, the download is queued, the requests are sent and the scene fades in. Update mirrors the
/// download ratio, and at 1.0 it queues the finish call, whose response clears ctrl so that this
/// component switches itself off.
/// </summary>
public class InitialDownloadController : SceneController
{
    public const string TUTORIAL_API_SET_FINISH_DOWNLOAD = "tutorial/flow/set_finish_download";
    public DownloadUnit loadUnit;
    public DiagnosisLoadingController ctrl;

    bool diagnosisLoaded = false;


    protected override void Awake()
    {
        base.Awake();
        this.loadUnit.SetDownloadGroup(2);
    }

    protected override void PreRequest(ApiRequest request)
    {
        base.PreRequest(request);

        this.ctrl.footer = this.footerObject;
        this.ctrl.header = this.headerObject;

        this.ctrl.addRequests(this.apiRequest);
    }

    protected override bool ProcResponse(ApiRequest.Response response)
    {
        if (response.method == TUTORIAL_API_SET_FINISH_DOWNLOAD)
        {
            this.ctrl = null;
            return true;
        }
        else
        {
            return base.ProcResponse(response);
        }
    }
    protected override void OnJsonParsed()
    {
        base.OnJsonParsed();

        if (!this.diagnosisLoaded)
        {
            this.diagnosisLoaded = true;
            this.ctrl.onReady += OnDiagnosisReady;
            this.ctrl.onFinished += FadeController.loadMyPageScene;
            this.ctrl.loadAssetBundle();
        }

        // The component stays enabled only while ctrl is set, so the parse that follows the finish
        // response disables Update.
        this.enabled = this.ctrl != null;
    }

    void OnDiagnosisReady()
    {
        this.ctrl.startDiagnosis(true);

        this.ctrl.SetLoadRatio(0.0f);
        this.loadUnit.AddLoadRequest();

        SendRequests();
        FadeController.FadeIn();
    }

    protected override void Update()
    {
        base.Update();

        if (this.ctrl && this.ctrl.enabled)
        {
            // At 0.4 the bar shows 0.4 and Update returns. At exactly 1.0 it shows 1.0 and falls
            // through. Above 1.0 the bar is left as it was and the finish call is queued directly.
            if (this.loadUnit.GetLoadRatio() <= 1.0f)
            {
                this.ctrl.SetLoadRatio(this.loadUnit.GetLoadRatio());

                if (this.loadUnit.GetLoadRatio() < 1.0f)
                {
                    return;
                }
            }

            // SendRequests turns this controller off until the reply, which clears ctrl, so the
            // finish call is queued once.
            this.apiRequest.AddPreRequest(TUTORIAL_API_SET_FINISH_DOWNLOAD, null);
            this.SendRequests();
        }
    }
}
