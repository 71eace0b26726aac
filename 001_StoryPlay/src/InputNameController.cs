/*
 * Collects the player's last and first names. Update waits for the fade-in, then for the header
 * and footer animations, then fires the inputName tutorial event and goes idle. onSet validates
 * both fields and fills a confirmation text, onConfirmSet sends the names with a fixed welcome
 * comment, and onRandom fills both fields from the configured name lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InputNameController : SceneController
{
    enum SubTask
    {
        FadeIn,
        HeaderAnimation,
        Idle
    }
    SubTask subTask;
    /// <summary>
    /// Created once in Start and reused by every warning that onSet shows.
    /// </summary>
    GameObject errorPopupInstance;
    private const string defaultWelcomeComment = "よろしくお願いします！";

    public UIInput firstName;
    public UIInput lastName;
    public Popup3DAnimator confirmPopup;
    public UILabel popupText;

    protected override void Start()
    {
        FadeController.FadeIn();
        subTask = SubTask.FadeIn;
        errorPopupInstance = PopupUtility.CreateInputDataWarningPopup();
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        switch (subTask)
        {
            case SubTask.FadeIn:
                if (FadeController.IsExecFade())
                    return;
                StartHeaderAnime();
                StartFooterAnime();
                subTask = SubTask.HeaderAnimation;
                break;
            case SubTask.HeaderAnimation:
                // Waits until both animations have stopped; while either one is still running, the
                // state stays the same.
                if (IsExecFooterAnime() || IsExecHeaderAnime())
                    return;
                TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.inputName.ToString());
                subTask = SubTask.Idle;
                break;
        }
    }

    public void onSet()
    {
        var newFirstName = firstName.value;
        var newLastName = lastName.value;

        // Checks run on the last name first, then on the first name, each in the order empty,
        // length, special characters. The first failure shows its warning and returns, so only one
        // warning appears per press.
        if(newLastName == string.Empty) {
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, (ScriptPopupButton btn) => {}, "名前登録が未完了です", "[000000]名字が入力されていません[-]", 27);
            return;
        }
        // Passes the bounds 0 and 5 to checkLengthRange; whether those bounds are inclusive is
        // decided inside that method.
        if (!TextFormatCheck.GetInstance().checkLengthRange(newLastName, 0, 5))
        {
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, (ScriptPopupButton btn) => { }, "登録の文字数が多いです", "[000000]名字の最大文字数は5文字になります[-]", 27);
            return;
        }
        if (!TextFormatCheck.GetInstance().checkSpecialChar(newLastName))
        {
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, (ScriptPopupButton btn) => { }, "入力した内容に問題があります", "[000000]名字に特殊な文字が含まれています[-]", 27);
            return;
        }

        if (newFirstName == string.Empty)
        {
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, (ScriptPopupButton btn) => { }, "名前登録が未完了です", "[000000]名前が入力されていません[-]", 27);
            return;
        }
        if (!TextFormatCheck.GetInstance().checkLengthRange(newFirstName, 0, 5))
        {
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, (ScriptPopupButton btn) => { }, "登録の文字数が多いです", "[000000]名前の最大文字数は5文字になります[-]", 27);
            return;
        }
        if (!TextFormatCheck.GetInstance().checkSpecialChar(newFirstName))
        {
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, (ScriptPopupButton btn) => { }, "入力した内容に問題があります", "[000000]名前に特殊な文字が含まれています[-]", 27);
            return;
        }

            const string format = "[e10065]{0} {1}\n[000000]でよろしいですか？\n[0047D0]※名前は後から変更できます";
        // The last name fills {0} and the first name fills {1}, so last name A and first name B
        // read "A B".
        popupText.text = string.Format(format, newLastName, newFirstName);
        confirmPopup.showPopup();
    }

    public void onConfirmSet()
    {
        UIUtility.ShowBlocker();
        // The fields are read again here, so any edit made while the popup is open is what gets
        // sent.
        var newFirstName = firstName.value;
        var newLastName = lastName.value;

        this.apiRequest.AddPreRequest("/user/person/set_status",
            new Dictionary<object, object>{
                {"set_array", new Dictionary<object, object>{
                    {"last_name", newLastName},
                    {"first_name", newFirstName},
                    {"welcome_comment", defaultWelcomeComment}
                }}
            }
        );
        apiRequest.ResultReceived += SetNameResultReceived;
        SendRequests();
        confirmPopup.hidePopup();

        // Idle keeps Update from running the intro steps again.
        subTask = SubTask.Idle;   
    }

    public void onRandom()
    {
        // Random.Range with ints excludes the upper bound, so a list of 8 names gives an index
        // from 0 to 7; both lists must be non-empty.
        int randomNameIndex = UnityEngine.Random.Range(0, GameConfig.RANDOM_FIRST_NAME.Length);
        int randomFamilyNameIndex = UnityEngine.Random.Range(0, GameConfig.RANDOM_LAST_NAME.Length);

        firstName.value = GameConfig.RANDOM_FIRST_NAME[randomNameIndex];
        lastName.value = GameConfig.RANDOM_LAST_NAME[randomFamilyNameIndex];
    }

    IEnumerator SetNameResultReceived(ApiRequest.ReceiveEvent arg)
    {
        foreach (var res in arg.responses)
        {
            if (res.method == "/user/person/set_status")
            {
                // Calls Abort once for each set_status response found in the event.
                arg.Abort();
            }
        }
        yield return null;
    }
}
