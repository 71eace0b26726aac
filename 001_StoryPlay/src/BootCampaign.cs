/*
 * Shows a campaign popup built from campaignPrefab. Show destroys any earlier instance,
 * instantiates a new one and passes the stored request to its CampaignEntryController. Update then
 * steps a small state machine: if the controller reports IsCampaign, Run is called and the popup
 * is destroyed once IsFinish is set; otherwise the machine just stops.
 */
using UnityEngine;

public class BootCampaign : BootPopupController {
    public GameObject campaignPrefab;
    private GameObject campaignPopup;
    private ApiRequest apiRequest;
    private CampaignEntryController campaignCtrl;

    private enum ESubTask {
        ESubTaskNone = 0,
        ESubTaskUpdate,
        ESubTaskFinish,
        ESubTaskNum,
    }
    private ESubTask eSubTask;

    public override void SetRequest( ApiRequest request = null ) {
        apiRequest = request;
    }

    public override void Show()
    {
        Destroy(campaignPopup);
        campaignPopup   = GameUtility.GameInstantiate( campaignPrefab );
        if (!Utility.VERIFY(campaignPopup != null)) return;

        campaignCtrl = campaignPopup.GetComponent<CampaignEntryController>();

        // prerequestをAPIに流す
        campaignCtrl.PreRequest( apiRequest );

        eSubTask = ESubTask.ESubTaskUpdate;
    }

    protected override void OnDestroy()
    {
        Destroy(campaignPopup);
    }

    protected override void Update() {
        base.Update();

        switch (eSubTask)
        {
        case ESubTask.ESubTaskNone:
            break;
        case ESubTask.ESubTaskUpdate:
            SubTaskUpdate();
            break;
        case ESubTask.ESubTaskFinish:
            SubTaskFinish();
            break;
        }
    }

    void SubTaskUpdate()
    {
        // Checked on the first Update after Show. If there is no campaign, the popup stays in
        // place until the next Show or OnDestroy.
        if(campaignCtrl.IsCampaign)
        {
            eSubTask = ESubTask.ESubTaskFinish;
            campaignCtrl.Run();
        }
        else
        {
            eSubTask = ESubTask.ESubTaskNone;
        }
    }

    void SubTaskFinish()
    {
        if (!campaignCtrl.IsFinish)
            return ;

        Destroy(campaignPopup);
        eSubTask = ESubTask.ESubTaskNone;
    }
}
