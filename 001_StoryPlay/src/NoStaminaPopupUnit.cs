/*
 * Sets the button on the no-stamina popup from the publish setting. PreRequest asks for the
 * publish flag of the saved user id. OnRequestCompleted enables the button from SaveData's
 * LGPublishSetting, and always enables it for guests.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class NoStaminaPopupUnit : UnitBehaviour
{
    [SerializeField]
    private GameObject gimmeStaminaButton;

    private UICommonButtonDisableAction gimmeStaminaButtonDisableAction;

    void Awake()
    {
        gimmeStaminaButtonDisableAction = gimmeStaminaButton.GetComponent<UICommonButtonDisableAction>();
    }

    public override void PreRequest(ApiRequest request)
    {
        request.AddPreRequest("/publish/setting/get_publish_flag", new Dictionary<object, object>{
                    { "sns_id", SaveData.I.UserID },
                });
    }

    public override void OnRequestCompleted()
    {
        gimmeStaminaButtonDisableAction.SetEnable(SaveData.I.LGPublishSetting);

        if (SOLBENEXDataManager.I.IsGuest())
        {
            gimmeStaminaButtonDisableAction.SetEnable(true);
        }
    }
}
