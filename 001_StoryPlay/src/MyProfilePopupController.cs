/*
 * Runs the profile popup, which switches among three views: the info view with its title, a
 * name-change panel and a rank list. onClosePopup steps back from either panel to the info view
 * and hides the popup only from there. PreRequest queues a rank-list call and keeps the
 * ApiRequest, and OnRequestCompleted then fills labels, inputs and rank rows from UserManager.I.Me
 * and RankManager.I. Name and welcome-comment edits are checked locally and sent as
 * /user/person/set_status calls on that kept request, so PreRequest must run before either is
 * submitted. On a zero result, CheckErrorCode calls OnEndDialogEvent, which each sender sets to
 * its own completion popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class MyProfilePopupController : UnitBehaviour
{
    public delegate void OnEndDialogDelegate();
    public event OnEndDialogDelegate OnEndDialogEvent;

    /// <summary>
    /// Set once the avatar texture load has been started, so later onShowPopup calls do not start
    /// it again.
    /// </summary>
    private bool avatarLoaded = false;
    public UILabel charmLabel;
    public UILabel loveLabel;
    public UILabel totalLoveLabel;
    public UILabel avatarNameLabel;
    public UILabel degreeLabel;
    public UIInput firstNameInput;
    public UIInput lastNameInput;
    public UIInput welcomeMessageInput;

    public GameObject myProfileTitle;
    public GameObject infoDisplay;
    public GameObject nameChange;
    public GameObject rankDisplay;
    public GameObject rankEntry;

    public UIButtonSelector setWelcomeButtonSelector;

    public UITexture uiTexture;

    private bool nameSetting = false;
    /// <summary>
    /// Kept by PreRequest and reused for every later set_status send; null until PreRequest runs.
    /// </summary>
    private ApiRequest request;
    private GameObject popupInstance;
    /// <summary>
    /// One warning popup made in Awake and reused for every validation message; result handlers
    /// hide it.
    /// </summary>
    private GameObject errorPopupInstance;


    /// <summary>
    /// Parameter shape for the welcome-comment send, nesting the value under set_array as the name
    /// send does with dictionaries.
    /// </summary>
    private struct SetComment
    {
        public Data set_array;
        public struct Data
        {
            public string welcome_comment;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        myProfileTitle.SetActive(true);
        infoDisplay.SetActive(true);
        nameChange.SetActive(false);
        rankDisplay.SetActive(false);
        // The entry is taken out of its parent and hidden so it serves as the template that
        // setRankPanel clones for each rank row.
        rankEntry.transform.parent = null;
        rankEntry.SetActive(false);
        var grid = GameUtility.FindChildComponent<UIGrid>(rankDisplay, "ScrollView/List");
        // After each layout pass the list's collider is rebuilt so it fits the rows just placed.
        grid.onReposition += () =>
        {
            NGUITools.AddWidgetCollider(grid.gameObject);
        };

        charmLabel.text = "・・・";
        loveLabel.text = "・・・";
        totalLoveLabel.text = "・・・";
        avatarNameLabel.text = "・・・";
        degreeLabel.text = "・・・";
        firstNameInput.value = "・・・";
        lastNameInput.value = "・・・";
        welcomeMessageInput.value = "・・・";

        errorPopupInstance = PopupUtility.CreateInputDataWarningPopup();
    }


    public void onBoardButton()
    {
        // The board owner is set to the player's own ID before the board scene loads.
        onClosePopup();
        BoardController.boardOwnerID = SaveData.I.UserID;
        FadeController.loadBoardScene();
    }

    public void onClosetButton()
    {
        onClosePopup();
        FadeController.loadClosetScene();
    }

    #region popup

    public void onShowPopup()
    {
        GetComponent<Popup3DAnimator>().showPopup();

        // The avatar texture is loaded the first time the popup is shown, not on every show.
        if (!avatarLoaded)
        {
            OnLoadTexture();
        }
    }

    public void onClosePopup()
    {
        // Closing the name panel drops unsent edits: all three inputs are reset from the stored
        // User, so a typed but unsent name or comment reverts to the saved one.
        if (nameChange.activeInHierarchy)
        {
            User user = UserManager.I.Me;
            firstNameInput.value = user.FirstName;
            lastNameInput.value = user.LastName;
            welcomeMessageInput.value = user.WelcomeMessage;

            nameChange.SetActive(false);
            infoDisplay.SetActive(true);
        }
        else if (rankDisplay.activeInHierarchy)
        {
            rankDisplay.SetActive(false);
            infoDisplay.SetActive(true);
            myProfileTitle.SetActive(true);
        }
        else
        {
            GetComponent<Popup3DAnimator>().hidePopup();
        }
    }

    #endregion

    #region 詳細リストの操作

    public void onDetailListButton()
    {
        // Rows are rebuilt each time the list opens, so their colours follow the current charm.
        infoDisplay.SetActive(false);
        nameChange.SetActive(false);
        myProfileTitle.SetActive(false);
        rankDisplay.SetActive(true);

        setRankPanel();
    }

    public void OnLastNameTextChange()
    {
        GameUtility.SetValidateText(lastNameInput, 5);
    }

    public void OnFirstNameTextChange()
    {
        GameUtility.SetValidateText(firstNameInput, 5);
    }

    #endregion

    #region 名前変更の操作
    public void onNameChangeButton()
    {
        infoDisplay.SetActive(false);
        nameChange.SetActive(true);
    }

    public void onRandomName()
    {
        // The int overload of Random.Range excludes its upper bound, so for a list of 10 names the
        // index runs 0 to 9.
        int firstNameIndex = UnityEngine.Random.Range(0, GameConfig.RANDOM_FIRST_NAME.Length);
        int lastNameIndex = UnityEngine.Random.Range(0, GameConfig.RANDOM_LAST_NAME.Length);
        firstNameInput.value = GameConfig.RANDOM_FIRST_NAME[firstNameIndex];
        lastNameInput.value = GameConfig.RANDOM_LAST_NAME[lastNameIndex];
    }

    public void onSetName()
    {
        // The inputs go through the same hooks as typing does before their values are read.
        OnLastNameTextChange();
        OnFirstNameTextChange();

        // Ignores repeat presses while a name request is waiting for its result; the flag is
        // cleared when the result comes back.
        if (nameSetting)
        {
            return;
        }

        // Checks run last name first, then first name: empty, longer than 5, then special
        // characters. The first failure shows a warning and returns before nameSetting is set, so
        // a rejected name does not block another try.
        string FirstName = firstNameInput.value;
        string LastName = lastNameInput.value;

        #region 入力されたデータのチェック
        // 苗字
        if (LastName == string.Empty)
        {
            // 苗字が空白
            Action<ScriptPopupButton> dummyAction = (btn) => { };
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, dummyAction, "名前登録が未完了です", "[000000]名字が入力されていません[-]", 27);
            return;
        }

        if (!TextFormatCheck.GetInstance().checkLengthRange(LastName, 0, 5))
        {
            // 最大文字数オーバー
            Action<ScriptPopupButton> dummyAction = (btn) => { };
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, dummyAction, "登録の文字数が多いです", "[000000]名字の最大文字数は5文字になります[-]", 27);
            return;
        }

        if (!TextFormatCheck.GetInstance().checkSpecialChar(LastName))
        {
            // 特殊文字が入力されている
            Action<ScriptPopupButton> dummyAction = (btn) => { };
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, dummyAction, "入力した内容に問題があります", "[000000]名字に特殊な文字が含まれています[-]", 27);
            return;
        }

        // 名前
        if (FirstName == string.Empty)
        {
            // 名前が空白
            Action<ScriptPopupButton> dummyAction = (btn) => { };
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, dummyAction, "名前登録が未完了です", "[000000]名前が入力されていません[-]", 27);
            return;
        }

        if (!TextFormatCheck.GetInstance().checkLengthRange(FirstName, 0, 5))
        {
            // 最大文字数オーバー
            Action<ScriptPopupButton> dummyAction = (btn) => { };
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, dummyAction, "登録の文字数が多いです", "[000000]名前の最大文字数は5文字になります[-]", 27);
            return;
        }

        if (!TextFormatCheck.GetInstance().checkSpecialChar(FirstName))
        {
            // 特殊文字が入力されている
            Action<ScriptPopupButton> dummyAction = (btn) => { };
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, dummyAction, "入力した内容に問題があります", "[000000]名前に特殊な文字が含まれています[-]", 27);
            return;
        }
        #endregion

        nameSetting = true;
        // リクエスト送信
        Dictionary<object, object> nameArray = new Dictionary<object, object>();
        nameArray.Add("last_name", LastName);
        nameArray.Add("first_name", FirstName);
        Dictionary<object, object> param = new Dictionary<object, object>();
        param.Add("set_array", nameArray);
        request.AddPreRequest("/user/person/set_status", param);

        // Removed first so the handler stays subscribed once, however many names are sent.
        request.ResultReceived -= setNameRequestResultReceived;
        request.ResultReceived += setNameRequestResultReceived;

        StartCoroutine(request.SendRequests());
        // Assignment rather than +=, so only the name popup runs when CheckErrorCode sees a zero
        // result.
        OnEndDialogEvent = CreateNamePopUp;
    }


    IEnumerator setNameRequestResultReceived(ApiRequest.ReceiveEvent evt)
    {
        // The view is switched for every response; the stored name changes only when the result
        // code is 0.
        foreach (var res in evt)
        {
            // エラーコードチェック
            CheckErrorCode(res, OnEndDialogEvent);
            // エラーポップの非表示
            PopupUtility.HideInputDataWarningPopup(errorPopupInstance);

            if ((int)res.data["result"] == 0)
            {
                User user = UserManager.I.Me;
                // The User takes the input values as they stand when the response is handled; the
                // label uses the same last name, full-width space, first name format as
                // OnRequestCompleted.
                user.FirstName = firstNameInput.value;
                user.LastName = lastNameInput.value;
                avatarNameLabel.text = user.LastName + "　" + user.FirstName;
            }

            nameChange.SetActive(false);
            infoDisplay.SetActive(true);
            myProfileTitle.SetActive(true);
        }
        // Cleared after all responses, whatever their result codes, so the next press is accepted.
        nameSetting = false;
        yield return null;
    }

    #endregion

    #region ウェルカムメッセージの操作

    public void onSetWelcomeComment()
    {
        // Only a special-character check applies here; there is no empty or length check as for
        // names.
        string welcomeComment = welcomeMessageInput.value;
        
        if (!TextFormatCheck.GetInstance().checkSpecialChar(welcomeComment))
        {
            // 特殊文字が入力されている
            Action<ScriptPopupButton> dummyAction = (btn) => { };
            PopupUtility.ShowInputDataWarningPopup(errorPopupInstance, dummyAction, "入力した内容に問題があります", "[000000]ウェルカムコメントに特殊な文字が含まれています。[-]", 27);
            return;
        }
            

        // The comment is read from the input again and sent as a SetComment struct rather than a
        // dictionary.
        request.AddPreRequest("/user/person/set_status", new SetComment()
        {
            set_array = new SetComment.Data()
            {
                welcome_comment = welcomeMessageInput.value
            }
        });

        request.ResultReceived += setCommentRequestResultReceived;

        StartCoroutine(request.SendRequests());
        // Replaces any earlier callback so only the welcome-comment popup runs on success.
        OnEndDialogEvent = CreateWelcomePopUp;
    }

    /// <summary>
    /// Same steps as the name handler, but it leaves the views as they are and has no busy flag to
    /// clear.
    /// </summary>
    IEnumerator setCommentRequestResultReceived(ApiRequest.ReceiveEvent arg)
    {

        foreach (var res in arg)
        {
            CheckErrorCode(res, OnEndDialogEvent);

            // エラーポップの非表示
            PopupUtility.HideInputDataWarningPopup(errorPopupInstance);
            if ((int)res.data["result"] == 0)
            {
                User user = UserManager.I.Me;
                user.WelcomeMessage = welcomeMessageInput.value;
            }
        }
        yield return null;
    }

    #endregion


    // データ取得
    public override void PreRequest(ApiRequest request)
    {
        // The rank list is queued with no parameters; the request is kept for the later set_status
        // sends.
        request.AddPreRequest("/user/person/rank_list", null );
        this.request = request;
    }

    /// <summary>
    /// Clears and rebuilds the rank rows from RankManager.I.SelfRankDatas, colouring each by
    /// whether the player's Charm has reached its threshold.
    /// </summary>
    public void setRankPanel()
    {
        User User = UserManager.I.Me;
        GameUtility.FindChildComponent<UILabel>(rankDisplay, "CharmLabel").text = "魅力：" + User.Charm;

        var list = GameUtility.FindChildComponent<UIGrid>(rankDisplay, "ScrollView/List");
        Utility.DestroyChildrenImmediate(list.gameObject, null);


        foreach (var d in RankManager.I.SelfRankDatas)
        {
            var rank = (GameObject)Instantiate(rankEntry);
            // Each row shows its threshold followed by a wave dash. With Charm 120 and thresholds
            // 0, 100 and 200, the first two names get the black tag and the third the other
            // colour.
            GameUtility.FindChildComponent<UILabel>(rank, "Value").text = d.Charm + "～";

            if (d.Charm <= User.Charm)
            {
                GameUtility.FindChildComponent<UILabel>(rank, "Rank").text = "[000000]" + d.RankName;
            }
            else
            {
                GameUtility.FindChildComponent<UILabel>(rank, "Rank").text = "[e20065]" + d.RankName;
            }


            rank.SetActive(true);
            list.AddChild(rank.transform);
            // Scale is reset to 1 after the row is reparented into the grid.
            rank.transform.localScale = new Vector3(1, 1, 1);

        }

        list.Reposition();
    }

    public override void OnRequestCompleted()
    {
        // Without rank data the method leaves the placeholder text in place.
        if (RankManager.I.SelfRankDatas == null)
        {
            return;
        }

        User User = UserManager.I.Me;
        charmLabel.text = User.Charm.ToString();
        loveLabel.text = User.Loveness.ToString();
        totalLoveLabel.text = User.TotalLoveness.ToString();
        avatarNameLabel.text = User.LastName + "　" + User.FirstName;
        // The title comes from MaxCharm, while the rank rows compare against the current Charm.
        degreeLabel.text = RankManager.I.GetSelfRankName(User.MaxCharm);
        firstNameInput.value = User.FirstName;
        lastNameInput.value = User.LastName;
        // Inputs go through the same hooks as typing, and the welcome button state is set for the
        // loaded comment.
        OnLastNameTextChange();
        OnFirstNameTextChange();
        welcomeMessageInput.value = User.WelcomeMessage;
        OnChangeWelcomeMessage();

        setRankPanel();
    }

    #region Input

    public void OnChangeWelcomeMessage()
    {
        // All states are cleared first so only one stays active: off for an empty comment, on
        // otherwise.
        if (welcomeMessageInput.value.Length == 0)
        {
            setWelcomeButtonSelector.SetAllDeActive();
            setWelcomeButtonSelector.SetActive("off");
        }
        else
        {
            setWelcomeButtonSelector.SetAllDeActive();
            setWelcomeButtonSelector.SetActive("on");
        }

    }

    #endregion


    public void OnLoadTexture()
    {
        List<AvatarUtility.LoadItem> loadItems = new List<AvatarUtility.LoadItem>();
        // The image URL comes from the player's own user ID; the same UITexture is both the load
        // target and the texture list entry.
        string imageID = AvatarManager.GetSelfImageUrl(SaveData.I.UserID);

        loadItems.Add(new AvatarUtility.LoadItem()
        {
            imageURL = imageID,
            texture = uiTexture
        });

        UITexture[] textureList = new UITexture[]
        {
            uiTexture
        };

        StartCoroutine(AvatarUtility.LoadImage(loadItems, textureList));
        // Set as soon as the coroutine starts, not when the image has arrived.
        avatarLoaded = true;
    }

    /// <summary>
    /// Result 600 shows the server's display_message, any other non-zero result a generic write
    /// error, and both hide the blocker; result 0 runs endCb if it is set.
    /// </summary>
    private void CheckErrorCode(ApiRequest.Response response, OnEndDialogDelegate endCb)
    {
        int result = (int)response.data["result"];
        if (result == 600)
        {
            PopupUtility.ShowWarningPopup("[0044b4]書き込み内容に問題があります[-]",
                        "[000000]" + response.data["display_message"] + "[-]",
                        null);
            UIUtility.HideBlocker();
        }
        else if (result != 0)
        {
            PopupUtility.ShowWarningPopup("[0044b4]書き込みエラー[-]",
                    "[000000]想定外のコレクションシート取得エラーです。[-]",
                    null);
            UIUtility.HideBlocker();
        }
        else
        {
            if (endCb != null)
            {
                endCb();
                endCb = null;
            }
        }

    }

    public void CreateNamePopUp()
    {
        // Any earlier completion popup is destroyed so only one from this controller is shown.
        if (popupInstance != null)
        {
            Destroy(popupInstance);
        }

        string message = "[000000]名前変更が完了しました[-]";
        popupInstance = PopupUtility.ShowAutoPopup(" ", message, 18, 1070, null);
    }

    public void CreateWelcomePopUp()
    {
        if (popupInstance != null)
        {
            Destroy(popupInstance);
        }

        string message = "[000000]ウェルカムコメント変更が完了しました[-]";
        popupInstance = PopupUtility.ShowAutoPopup(" ", message, 18, 1070, null);
    }
}
