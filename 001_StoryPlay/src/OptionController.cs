/*
 * Runs the options scene. Update moves through three sub-tasks: it waits for the fade-in, starts
 * the header and footer animations, waits for both to end, then stays idle. Sliders and on/off
 * switches start from OptionUtility and SaveData. A switch change writes its SaveData flag and
 * saves, and the LGPublishSetting switch also sends the publish flag on the ApiRequest kept by
 * PreRequest. Going back fades to My Page and saves again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OptionController : SceneController
{
    private enum SubTask
    {
        FadeIn,
        HeaderAnimation,
        Idle,
    }

    public OptionOnOffController[] onOffSwitch;
    public UISlider BGMSlider;
    public UISlider SESlider;
    public UISlider VoiceSlider;

    /// <summary>
    /// Current step of the scene's start-up sequence, advanced only in Update.
    /// </summary>
    SubTask subTask;

    //情報取得
    ApiRequest request;

    protected override void Start()
    {
        FadeController.FadeIn(0.3f);
        subTask = SubTask.FadeIn;

        foreach (var v in onOffSwitch)
        {
            // Each switch reports changes to onSwitch; the handlers are attached before initUI
            // sets the switches' starting states.
            v.onSwitch += onSwitch;
        }

        initUI();

        base.Start();
    }

    protected override void PreRequest(ApiRequest request)
    {
        // Kept for onPublishSetting, which sends nothing while this is still null.
        this.request = request;
        base.PreRequest(request);
    }

    protected override void Update()
    {
        base.Update();

        // Idle has no case, so once reached the sub-task no longer changes.
        switch (subTask)
        {
            case SubTask.FadeIn:
                {
                    if (FadeController.IsExecFade())
                    {
                        // Returning leaves the sub-task unchanged, so the check repeats next
                        // frame.
                        return;
                    }

                    StartHeaderAnime();
                    StartFooterAnime();

                    subTask = SubTask.HeaderAnimation;
                }
                break;
            case SubTask.HeaderAnimation:
                {
                    // Idle is reached only when neither the footer nor the header animation is
                    // still running.
                    if (IsExecFooterAnime() || IsExecHeaderAnime())
                    {
                        return;
                    }

                    subTask = SubTask.Idle;
                }
                break;
        }
    }

    void initUI()
    {
        //スライダーの初期化
        BGMSlider.value = OptionUtility.GetBgmVolume();
        SESlider.value = OptionUtility.GetSeVolume();
        VoiceSlider.value = OptionUtility.GetVoiceVolume();

        //OnOffスイッチの初期化
        foreach (var v in onOffSwitch)
        {
            // Matched on the same keys as onSwitch; a switch with any other key keeps its current
            // state.
            switch (v.callbackParameter)
            {
                case "PushNotifications":
                    if (SaveData.I.pushNotifications)
                    {
                        v.setOn();
                    }
                    else
                    {
                        v.setOff();
                    }
                    break;
                case "InvertMain":
                    if (SaveData.I.invertMainButton)
                    {
                        v.setOn();
                    }
                    else
                    {
                        v.setOff();
                    }
                    break;
                case "LessonSkip":
                    if (SaveData.I.skipLessonAnime)
                    {
                        v.setOn();
                    }
                    else
                    {
                        v.setOff();
                    }
                    break;
                case "GachaSkip":
                    if (SaveData.I.skipGachaAnime)
                    {
                        v.setOn();
                    }
                    else
                    {
                        v.setOff();
                    }
                    break;
                case "GachaAuto":
                    if (SaveData.I.autoGachaSale)
                    {
                        v.setOn();
                    }
                    else
                    {
                        v.setOff();
                    }
                    break;
                case "LGPublishSetting":
                    if (SaveData.I.LGPublishSetting)
                    {
                        v.setOn();
                    }
                    else
                    {
                        v.setOff();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public bool onSwitch(string param, bool isOn)
    {
        Debug.Log(param + "->" + isOn);

        switch (param)
        {
            case "PushNotifications":
                SaveData.I.pushNotifications = isOn;
                break;
            case "InvertMain":
                SaveData.I.invertMainButton = isOn;
                break;
            case "LessonSkip":
                SaveData.I.skipLessonAnime = isOn;
                break;
            case "GachaSkip":
                SaveData.I.skipGachaAnime = isOn;
                break;
            case "GachaAuto":
                SaveData.I.autoGachaSale = isOn;
                break;
            case "LGPublishSetting":
                SaveData.I.LGPublishSetting = isOn;
                // The flag is stored and saved locally even when no request is available to send
                // it.
                StartCoroutine(onPublishSetting());
                break;
        }

        // Runs for every call, including keys that match no case.
        OptionUtility.Save();

        return true;
    }

    IEnumerator onPublishSetting()
    {
        if (request != null)
        {
            request.AddPreRequest("/publish/setting/set_publish_flag",
                 new Dictionary<string, string>
                     {
                     { "sns_id", Convert.ToString(SaveData.I.UserID) },
                     { "publish_flag", Convert.ToString(SaveData.I.LGPublishSetting) }
                     }
             );

            // Waits until the queued send has finished before the coroutine ends.
            yield return StartCoroutine(request.SendRequests());

        }
    }

    public void onBack()
    {
        // Settings are saved again here, after the fade to My Page has been started.
        FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.MyPage, 0.3f);
        OptionUtility.Save();
    }

    public void onSlider(GameObject obj)
    {
        // The GameObject's name picks the volume to set, and its child named Slider holds the
        // value; any other name only logs.
        string name = obj.name;
        UISlider slider = GameUtility.FindChildComponent<UISlider>(obj, "Slider");

        Debug.Log(name + "->" + slider.value);

        switch (name)
        {
            case "BGM":
                OptionUtility.SetBgmVolume((float)slider.value);
                break;
            case "SE":
                OptionUtility.SetSeVolume((float)slider.value);
                break;
            case "Voice":
                OptionUtility.SetVoiceVolume((float)slider.value);
                break;
            default:
                break;
        }
    }

}
