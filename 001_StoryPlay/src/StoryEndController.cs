/*
 * Runs the scene shown after a story chapter ends. On the first parsed response it reads values
 * handed over through PermanentMemory and picks one of three paths: animate the choice-point
 * meter, show the continue panel for the next story, or show the ending panel. Update then drives
 * an EState machine that opens the clear popups one at a time, each waiting until the previous one
 * has closed, and finishes in eRun. _OpenPopup, _IsShowPopup and OnPopupOKBotton share isPopup and
 * uiAnime to gate that chain. A small StoryEnvironement component fills empty Config fields with
 * inspector defaults.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StoryPlay;

/// <summary>
/// ストーリーシーンのコントローラー.
/// </summary>
public class StoryEndController : SceneController
{
    public UISprite SpritePointSkip;
    /// <summary>
    /// These four panels act as layers. The point, continue and finish methods switch them so that
    /// only the meter (GOAnime plus GOPoint), GOContinue or GOEndding is visible.
    /// </summary>
    public GameObject GOAnime;
    public GameObject GOPoint;
    public GameObject GOContinue;
    public GameObject GOEndding;
    public UILabel LabelRestLovepass;
    public UILabel LabelUseLovepass;
    public UILabel LabelNestStoryTitle;
    public UILabel LabelEndStory;

    /// <summary>
    /// Only AnimationStart reads this and GetPointDebug. They are passed straight to movePointHead
    /// in place of the server's StoryPoint values.
    /// </summary>
    [Range(-50, 50)]
    public int TotalPointDebug;
    [Range(-3,3)]
    public int GetPointDebug;


    /// <summary>
    /// eFirst exists only until the first OnJsonParsed. eRun is the idle state that every popup
    /// chain returns to. The other states each open one popup and advance.
    /// </summary>
    enum EState
    {
        eFirst,
        eRun,
        eContinue,
        eGetLive2DPopup,
        eGetStilPopup,
        eGetAvaterPopup,
        eWEndPopup,

        eSweetGetStilPopup,
        eSweetGetAvaterPopup,
        eNormalGetStilPopup,

        eCreateCPPopup,
        eWaitCPPopup,
    };
    /// <summary>
    /// Found under meter in OnJsonParsed. Update draws the meter only once both this and meterHead
    /// are set.
    /// </summary>
    private UISprite meterFront;
    private GameObject meterHead;
    public GameObject meter;
    [Range(-50, 50)]
    public float choicePoint;
    private Animation AngelDevil;
    public UISprite SwingAngel;
    public UISprite SwingDevil;
    /// <summary>
    /// One popup object is reused for every clear message. Its TitleLabel, BodyLabel and OKButton
    /// children are looked up in setContinueLayer or setFinishLayer, so titleLabel, bodyLabel,
    /// okButton and uiAnime stay null until one of those has run.
    /// </summary>
    public GameObject popupInstance = null;
    UILabel titleLabel;
    UILabel bodyLabel;
    UIButton okButton;
    UIStartEndAnimation uiAnime = null;
    /// <summary>
    /// Set by _OpenPopup and cleared by OnPopupOKBotton. Together with the popup animation it
    /// decides whether the next queued popup may open.
    /// </summary>
    bool isPopup = false;
    const string clearPopupTitleGetLive2d = "[E20065]告白Live2Dが保存されました[-]";
    const string clearPopupTextGetLive2d = "[E20065]Live2Dアルバム[-][000000]で確認できます[-]";
    const string clearPopupTitleGetStil = "[E20065]新規イラストが保存されました[-]";
    const string clearPopupTextGetStil = "[E20065]イラストアルバム[-][000000]で確認できます[-]";
    const string clearPopupTitleGetAvatar = "[E20065]クリア特典アバターＧＥＴ♪[-]";
    const string clearPopupTextGetAvatar = "[E20065]受け取りＢＯＸ[-][000000]で確認できます[-]";
    const string clearPopupTitleGetSweet = "[E20065]SWEETクリアおめでとう♪[-]";
    const string clearPopupTextGetSweet = "[E20065]ボイス付きSPストーリー[-][000000]が[-]\n[E20065]ストーリーシアター[-][000000]に保存されました[-]";

    private EState eNowState = EState.eFirst;
    /// <summary>
    /// Parsed from "UseTicket". A value of 1 selects the consumed-pass message in setContinueLayer,
    /// and any unparsable value counts as 0.
    /// </summary>
    private int useTicketFlag = 0;
    /// <summary>
    /// Set only by setFinishLayer. OnNextStory uses it to go back to character select instead of
    /// loading StoryLoad.
    /// </summary>
    private bool enddingFlag = false;
    /// <summary>
    /// This flag and the two below are read from PermanentMemory only when there is no next story.
    /// A value of 1 enables the matching ending popups.
    /// </summary>
    private int sweetClearFlag = 0;
    private int ecstasyClearFlag = 0;
    private int allClearFlag = 0;
    private string storyType = string.Empty;

    /// <summary>
    /// A null NextStory after parsing selects the ending path. A non-null one leads to the meter or
    /// the continue panel.
    /// </summary>
    private Dictionary<string, object> NextStory;
    private Dictionary<string, object> StoryPoint;
    private GameObject wEndPopupInstance = null;

    public GameObject lovePathPrefab;
    LovePathPopupController lovePathPopupCtrl;

    #region Campaign
    public GameObject campaignPopupPrefab;
    CampaignPopup campaignPopup;
    #endregion
    
    /// <summary>
    /// 最大仲間枠更新ポップアップを含む。
    /// </summary>
    public static string FRIEND_MAX_UP_CHECK = "friendMaxUpCheck";
    GameObject friendMaxUpPopup = null;

    protected override void Start()
    {
        GameObject o = PopupUtility.CreatePopupInstance(lovePathPrefab);
        // The love pass popup is placed 500 units to the right of its parent's origin.
        o.transform.localPosition = new Vector3(500,0,0);
        lovePathPopupCtrl = o.GetComponent<LovePathPopupController>();
        // The subscribed handler OnLovePathCallBack has an empty body.
        lovePathPopupCtrl.lovePathCallBack += OnLovePathCallBack;
        
        base.Start();

        #region Campaign
        //キャンペーン用ポップアップ作成
        GameObject campaignPopupObj = GameUtility.GameInstantiate(campaignPopupPrefab);
        GameUtility.AddChild(campaignPopupObj, gameObject);
        campaignPopup = campaignPopupObj.GetComponent<CampaignPopup>();
        #endregion
        
        int friendMaxUp = 0;
        // Only whether the stored value parses matters. The parsed friendMaxUp is never read.
        if (int.TryParse(PermanentMemory.Singleton().Get(FRIEND_MAX_UP_CHECK), out friendMaxUp))
        {
            //最大仲間枠更新ポップアップ作成。
            friendMaxUpPopup = PopupUtility.CreateGetPopup();
            PermanentMemory.Singleton().Clear(FRIEND_MAX_UP_CHECK);
        }

		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_STORY_BACK);
		// Removes the "StoryLoad" entry from PermanentMemory when the scene starts.
		PermanentMemory.Singleton().Clear("StoryLoad");
	}

	protected override void OnJsonParsed()
    {
        base.OnJsonParsed();

        // Shows the blocker on every call, not just the first. It is hidden again by _OpenPopup or
        // by the eRun branch of Update.
        UIUtility.ShowBlocker(5000);
        // The guard plus the immediate switch to eRun make the setup below run only once, even if
        // responses are parsed again.
        if (eNowState == EState.eFirst)
        {
            eNowState = EState.eRun;
            meterFront = meter.transform.FindChild("Ecstasy").gameObject.GetComponent<UISprite>();
            meterHead = meter.transform.FindChild("HandParent").gameObject;
            AngelDevil = gameObject.GetComponent<Animation>();
            FadeController.FadeIn(0.3f);
			// The as-casts yield null when the stored JSON is not an object. For NextStory, that
			// null is what selects the ending path below.
			NextStory = Util.MiniJson.Deserialize(PermanentMemory.Singleton().Get("NextStory")) as Dictionary<string, object>;
            StoryPoint = Util.MiniJson.Deserialize(PermanentMemory.Singleton().Get("StoryPoint")) as Dictionary<string, object>;
            if (int.TryParse(PermanentMemory.Singleton().Get("UseTicket"), out useTicketFlag))
            {

            }
            else
            {
                useTicketFlag = 0;
            }
            // Clearing the key means a later visit falls back to useTicketFlag 0 unless the value
            // is stored again.
            PermanentMemory.Singleton().Clear("UseTicket");

            if (NextStory == null)
            {
                if (int.TryParse(PermanentMemory.Singleton().Get("SweetClearFlag"), out sweetClearFlag))
                {
                }
                else
                {
                    sweetClearFlag = 0;
                }

                if (int.TryParse(PermanentMemory.Singleton().Get("EcstasyClearFlag"), out ecstasyClearFlag))
                {
                }
                else
                {
                    ecstasyClearFlag = 0;
                }

                if (int.TryParse(PermanentMemory.Singleton().Get("AllClearFlag"), out allClearFlag))
                {
                }
                else
                {
                    allClearFlag = 0;
                }

                int storyTypeF;
                // Maps 1 to "SWEET" and 2 to "ECSTASY". Any other number or an unparsable value
                // gives "NOT TYPE". setFinishLayer inserts this text into the ending label.
                if (int.TryParse(PermanentMemory.Singleton().Get("StoryType"), out storyTypeF))
                {
                    if (storyTypeF == 1)
                    {
                        storyType = "SWEET";
                    }
                    else if (storyTypeF == 2)
                    {
                        storyType = "ECSTASY";
                    }
                    else
                    {
                        storyType = "NOT TYPE";
                    }
                }
                else
                {
                    storyType = "NOT TYPE";
                }
                PermanentMemory.Singleton().Clear("StoryType");

                //エンディング終わり
                PermanentMemory.Singleton().Clear("SweetClearFlag");
                PermanentMemory.Singleton().Clear("EcstasyClearFlag");
                PermanentMemory.Singleton().Clear("AllClearFlag");

                setFinishLayer();
            }
            else
            {
                // The values are unboxed as long, so both keys must hold JSON integers. For
                // example, choice_point 12 with choice_point_before 9 runs the meter animation,
                // while 12 and 12 go straight to eContinue, which Update turns into the continue
                // panel on the next frame.
                if (StoryPoint.ContainsKey("choice_point") && StoryPoint.ContainsKey("choice_point_before") && (long)StoryPoint["choice_point"] != (long)StoryPoint["choice_point_before"])
                {
                    //Point操作
                    setPointLayer();
                }
                else
                {
                    //次にすすむ
                    eNowState = EState.eContinue;
                }
            }

            // The loading icon is hidden only while its counter shows something still loading.
            if (LoadingIconManager.I.LoadCounter > 0)
            {
                LoadingIconManager.I.HideLoadingIconAnime();
            }

            
        }
    }

    protected override void PreRequest(ApiRequest request)
	{
        base.PreRequest(request);

        // ミッション情報を1度だけ更新する.
		request.AddPreRequest("/story/mission/get_current", new SnsId());
	}

    protected override void Update()
    {
        base.Update();
        #region MeterTest
        // Runs every frame once OnJsonParsed has set meterFront and meterHead.
        if (meterFront != null && meterHead != null)
            setPointHead(choicePoint);

		// Fired every frame; the tutorial engine receives the storyBackPage message continuously
		// while this scene runs.
		TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.storyBackPage.ToString());

		UserStatus userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);

        if(userStatus !=null && LabelRestLovepass != null){
            // Refreshes the remaining-ticket text every frame, so changes made elsewhere show up
            // without extra calls.
            LabelRestLovepass.text = "残り" + userStatus.storyStatus.TicketCount.ToString() + "枚です。";
        }

        #endregion
        // Ending chain with no next story: Live2D, then illustration, then avatar, then the W-end
        // voice if allClearFlag is 1, then the campaign popup if there is one, then eRun. After
        // the continue panel, the avatar-mission routes start at eSweetGetStilPopup or
        // eNormalGetStilPopup instead.
        switch (eNowState)
        {
            case EState.eContinue:
				setContinueLayer();
                break;
            case EState.eGetLive2DPopup:
                // Unlike the later states, this one does not wait for _IsShowPopup, because it is
                // the first popup in the chain.
                _OpenPopup(clearPopupTitleGetLive2d, clearPopupTextGetLive2d);
                eNowState = EState.eGetStilPopup;
                break;
            case EState.eGetStilPopup:
                if (_IsShowPopup())
                    break;
                _OpenPopup(clearPopupTitleGetStil, clearPopupTextGetStil);
                eNowState = EState.eGetAvaterPopup;
                break;
            case EState.eGetAvaterPopup:
                if (_IsShowPopup())
                    break;
                _OpenPopup(clearPopupTitleGetAvatar, clearPopupTextGetAvatar);
                // When all routes are cleared, the W-end popup is created now but filled in only
                // after the avatar popup closes.
                if (allClearFlag == 1)
                {
                    wEndPopupInstance = PopupUtility.CreateStoryEndPopup();
                    eNowState = EState.eWEndPopup;
                }
                else
                {
                    if (CampaignManager.I.IsCampaignGetItem())
                    {
                        eNowState = EState.eCreateCPPopup;
                    }
                    else
                    {
                        eNowState = EState.eRun;
                    }
                }
                break;
            case EState.eWEndPopup:
                if (_IsShowPopup())
                    break;
                // Unity's bool conversion treats a destroyed object as false. This state therefore
                // waits until wEndPopupInstance exists and is alive.
                if (!wEndPopupInstance)
                    break;
                int characterId = CharacterManager.I.CharacterId;
                CharacterData characterData = CharacterDataManager.I.GetCharacterData(characterId);
                string characterName = string.Empty;
                if (characterData!=null) 
                {
                    characterName = characterData.name;
                }else
                {
                    characterName = "NONAME";
                }

                string mainString = "[000000]Wエンドクリア特典の\n[E20065]スペシャルボイス[-]が保存されました！\n[E20065]ボイスアルバム[-]で確認できます[-]";
                // The button callback is empty; the popup's own handling closes it.
                PopupUtility.ShowStoryEndPopup(wEndPopupInstance, (ScriptPopupButton btn) => { },
                 characterName, " ", mainString);

                if (CampaignManager.I.IsCampaignGetItem())
                {
                    eNowState = EState.eCreateCPPopup;
                }
                else
                {
                    eNowState = EState.eRun;
                }
                break;

            case EState.eSweetGetStilPopup:
                if (_IsShowPopup())
                    break;
                _OpenPopup(clearPopupTitleGetSweet, clearPopupTextGetSweet);
                eNowState = EState.eSweetGetAvaterPopup;
                break;
            case EState.eSweetGetAvaterPopup:
                if (_IsShowPopup())
                    break;
                _OpenPopup(clearPopupTitleGetStil, clearPopupTextGetStil);

                if (CampaignManager.I.IsCampaignGetItem())
                {
                    eNowState = EState.eCreateCPPopup;
                }
                else
                {
                    eNowState = EState.eRun;
                }
                break;

            case EState.eNormalGetStilPopup:
                if (_IsShowPopup())
                    break;
                _OpenPopup(clearPopupTitleGetStil, clearPopupTextGetStil);
                if (CampaignManager.I.IsCampaignGetItem())
                {
                    eNowState = EState.eCreateCPPopup;
                }
                else
                {
                    eNowState = EState.eRun;
                }
                break;

            case EState.eCreateCPPopup:
                // Run is called once on entry. The next state polls IsFinish every frame before
                // returning to eRun.
                campaignPopup.Run();
                eNowState = EState.eWaitCPPopup;
                break;

            case EState.eWaitCPPopup:
                if (!campaignPopup.IsFinish())
                {
                    break;
                }
                eNowState = EState.eRun;
                break;

            case EState.eRun:
                //最大仲間枠更新ポップアップ
                if (friendMaxUpPopup)
                {
                    var maxFc = UserManager.I.Me.MaxFriendCount;
                    // The previous limit is taken to be one less than the current limit. For
                    // example, MaxFriendCount 30 shows "29人 ⇒ 30人".
                    var oldMaxFc = maxFc - 1;
                    PopupUtility.ShowGetPopup(friendMaxUpPopup, () =>
                    {
                        TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.friendMaxUp.ToString());
                    }, "[E20065]最大仲間枠が増えました[-]",
                        string.Format("[000000]ミッションクリアで仲間枠が増加！\n[-][E20065]{0}人 ⇒ {1}人[-]", oldMaxFc, maxFc));
                    // Clearing the reference makes the popup show only once, even though eRun is
                    // processed every frame.
                    friendMaxUpPopup = null;
                }

                // OKボタンが押されたらここに来る場合が有る
                if(UIUtility.IsBlocker())
                {
                    UIUtility.HideBlocker();
                }

                if(!_IsShowPopup())
                {
                    // Fired every frame while no clear popup is open or animating.
                    TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.resultAvatarMission.ToString());
                }
                break;
        }
    }

    private void setPointHead(float point)
    {
        // LerpAngle(0, 1, t) here returns t clamped to 0..1. A point of 0 gives fill 0.5, 50 gives
        // 0 and -50 gives 1. The head rotates point × 1.8 degrees, so ±50 maps to ±90°.
        meterFront.fillAmount = Mathf.LerpAngle(0, 1, ((-point * 1.8f) + 90) / 180);
        meterHead.transform.rotation = Quaternion.Euler(0, 0, point * 1.8f);
    }

    private void setPointLayer()
    {
		long totalPoint = (long)StoryPoint["choice_point"]; //総合Point
        // The gain for this chapter is the difference between the two stored totals. It is never
        // zero here, because OnJsonParsed only calls this method when they differ.
        long getPoint = (long)StoryPoint["choice_point"] - (long)StoryPoint["choice_point_before"]; //今回あげるPoint


        GOAnime.SetActive(true);
		GOPoint.SetActive(true);
		GOContinue.SetActive(false);
        GOEndding.SetActive(false);
        // A positive gain plays Angelanime and shows SwingDevil. A negative gain plays Devilanime
        // and shows SwingAngel.
        if (getPoint > 0)
        {
            AngelDevil.Play("Angelanime");
            SwingAngel.enabled = false;
            SwingDevil.enabled = true;
        }
        else
        {
            AngelDevil.Play("Devilanime");
            SwingAngel.enabled = true;
            SwingDevil.enabled = false;
        }
        StartCoroutine(movePointHead(totalPoint, getPoint));
    }

    /// <summary>
    /// Moves the meter in three phases: first about 40 points away from the gain direction over
    /// roughly 0.7 s, then past the target by 5 over roughly 0.2 s, then back to the target over
    /// roughly 0.1 s. Both extremes are clamped to ±50. Each phase ends by snapping exactly onto
    /// its end value.
    /// </summary>
    private IEnumerator movePointHead(long totalPoint, long getPoint)
    {
        float currentPoint = (float)totalPoint;
        float beforePoint = (float)totalPoint - (float)getPoint;
        this.choicePoint = beforePoint;
        // rote is -1 for a gain of zero or below, and 1 otherwise. It flips every comparison and
        // offset so that both directions share the same code.
        float rote = getPoint <= 0 ? -1 : 1;
        // Example: total 10, gain 3 gives before 7. min is 7 - 40 = -33, which is inside ±50. With
        // before -20, -60 would fall outside ±50, so min becomes -50.
        float minPoint = (Mathf.Abs(beforePoint - rote * 40) <= 50) ? (beforePoint - rote * 40) : (-rote * 50);
        float maxPoint = (Mathf.Abs(currentPoint + rote * 5) <= 50) ? (currentPoint + rote * 5) : (rote * 50);
        float headSpeedToZero = (minPoint - beforePoint) / 0.7f;
        // Continuing the example, the speed is (15 - (-33)) / 0.2 = 240 points per second toward
        // max 15 = 10 + 5. The final phase then runs at (10 - 15) / 0.1 = -50 per second.
        float headSpeedToMax = (maxPoint - minPoint) / 0.2f;
        float headSpeedToCurrent = (currentPoint - maxPoint) / 0.1f;
        // A bare yield leaves one frame between phases, during which the snapped value is drawn.
        yield return null;
        while ((minPoint - this.choicePoint) * rote < 0)
        {
            this.choicePoint += headSpeedToZero * Time.deltaTime;
            yield return null;
        }
        this.choicePoint = minPoint;
        yield return null;
        while ((maxPoint - this.choicePoint) * rote > 0)
        {
            this.choicePoint += headSpeedToMax * Time.deltaTime;
            yield return null;
        }
        this.choicePoint = maxPoint;
        yield return null;
        while ((currentPoint - this.choicePoint) * rote < 0)
        {
            this.choicePoint += headSpeedToCurrent * Time.deltaTime;
            yield return null;
        }
        this.choicePoint = currentPoint;
    }


    private void setContinueLayer()
    {
        GOAnime.SetActive(false);
		GOPoint.SetActive(false);
		GOContinue.SetActive(true);
        GOEndding.SetActive(false);
        //押すとnextへ遷移する
        eNowState = EState.eRun;
        // NextStory must hold a string under "name" here. The cast is unchecked.
        string title = (string)NextStory["name"];
        UserStatus userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);

        LabelRestLovepass.text = "残り" + userStatus.storyStatus.TicketCount.ToString() + "枚です。";

        if (useTicketFlag == 1)
        {
            LabelUseLovepass.text = "ラブパスを1枚消費しました。";
        }else{
            LabelUseLovepass.text = "ラブパスは消費していません。";
        }

        LabelNestStoryTitle.text = title;

        if (MissionStartManager.I.BootType == MissionStartManager.EBootType.AvatarMission)
        {
            popupInstance.SetActive(true);
            uiAnime = popupInstance.GetComponent<UIStartEndAnimation>();
            titleLabel = GameUtility.FindChildComponent<UILabel>(popupInstance, "PopupPanel/TitleLabel");
            bodyLabel = GameUtility.FindChildComponent<UILabel>(popupInstance, "PopupPanel/BodyLabel");
            okButton = GameUtility.FindChildComponent<UIButton>(popupInstance, "PopupPanel/OKButton");

            if (MissionStartManager.I.AvatarMissionRoute == EAvatarMissionRoute.Sweet)
            {
                eNowState = EState.eSweetGetStilPopup;
                // Resetting the route and boot type keeps these mission popups from being queued
                // again on a later visit.
                MissionStartManager.I.AvatarMissionRoute = EAvatarMissionRoute.Num;
                MissionStartManager.I.BootType = MissionStartManager.EBootType.Max;
            }
            else if (MissionStartManager.I.AvatarMissionRoute == EAvatarMissionRoute.Normal)
            {
                eNowState = EState.eNormalGetStilPopup;
                MissionStartManager.I.AvatarMissionRoute = EAvatarMissionRoute.Num;
                MissionStartManager.I.BootType = MissionStartManager.EBootType.Max;
            }
            else if (CampaignManager.I.IsCampaignGetItem())
            {
                eNowState = EState.eCreateCPPopup;
            }
        }
    }

    //スキップボタンを押すと
    public void OnPointAnimeSkipButton()
    {
        // Switches layers immediately. The movePointHead coroutine is not stopped here.
        setContinueLayer();
    }

    //カウント0以上なら、エピソード選択画面
    //そうでなければ、保有LP数を表示
    public void OnNextStory()
    {
        // When GameUtility.IsLovePath() is false, a popup is chosen: a positive charge-ticket
        // count opens the charge popup, and a zero count opens the buy popup whether the jewel
        // count is zero or positive. Only a negative count or negative jewels open nothing.
        if (!GameUtility.IsLovePath())
        {
            User user = UserManager.I.Me;
            int jewel = UserManager.I.Me.Jewel;
            UserStatus userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
            if (userStatus.storyStatus.ChargeTicketCount > 0)
            {
                //回数制チケット保持
                lovePathPopupCtrl.ShowChargeLovePath();
            }
            else if (userStatus.storyStatus.ChargeTicketCount == 0 && jewel == 0)
            {
                //回数制チケット保持 無し　宝石0
                lovePathPopupCtrl.ShowBuyChargeLovePath();
            }
            else if (userStatus.storyStatus.ChargeTicketCount == 0 && jewel > 0)
            {
                lovePathPopupCtrl.ShowBuyChargeLovePath();
            }

        }
        else
        {
            // When IsLovePath() is true, the ending path leads to character select and every other
            // path reloads StoryLoad for the next chapter.
            if (enddingFlag)
            {
                //全ストーリークリア時はキャラ選択画面へ戻る
                FadeController.loadCharaSelectScene();
            }
            else
            {
                //次のストーリーへ
                Application.LoadLevel("StoryLoad");
            }
        }

    }

	/// <summary>
	/// A debug version of setPointLayer that uses the inspector values. It plays the animation but
	/// does not toggle the swing sprites.
	/// </summary>
	public void AnimationStart()
	{
		GOAnime.SetActive(true);
		GOPoint.SetActive(true);
		GOContinue.SetActive(false);
		GOEndding.SetActive(false);
		if (GetPointDebug > 0)
		{
			AngelDevil.Play("Angelanime");
		}
		else
		{
			AngelDevil.Play("Devilanime");
		}
		StartCoroutine(movePointHead(TotalPointDebug, GetPointDebug));
	}

    public void setFinishLayer()
    {
        GOAnime.SetActive(false);
        GOPoint.SetActive(false);
        GOContinue.SetActive(false);
        GOEndding.SetActive(true);
        popupInstance.SetActive(true);
        // enddingFlag is set here so that the next button in OnNextStory leads to character
        // select.
        enddingFlag = true;
        uiAnime = popupInstance.GetComponent<UIStartEndAnimation>();
        titleLabel = GameUtility.FindChildComponent<UILabel>(popupInstance, "PopupPanel/TitleLabel");
        bodyLabel = GameUtility.FindChildComponent<UILabel>(popupInstance, "PopupPanel/BodyLabel");
        okButton = GameUtility.FindChildComponent<UIButton>(popupInstance, "PopupPanel/OKButton");

		// Example: a name followed by "SWEET" produces the name plus "SWEETルート" in highlight
		// colour. A null name falls back to the fixed placeholder text.
		string characterName = CharacterManager.I.CharacterName;
        if (characterName == null)
        {
			LabelEndStory.text = string.Format("[E20065]{0}{1}ルート[-][000000]を[-]", "キャラクター名", storyType);
        }
        else
        {
			LabelEndStory.text = string.Format("[E20065]{0}{1}ルート[-][000000]を[-]", characterName, storyType);
        }

        // Either route flag being 1 starts the full popup chain at Live2D. Otherwise only the
        // campaign popup, if any, is shown.
        if (sweetClearFlag == 1 || ecstasyClearFlag == 1)
        {
            eNowState = EState.eGetLive2DPopup;
        }
        else
        {
            if (CampaignManager.I.IsCampaignGetItem())
            {
                eNowState = EState.eCreateCPPopup;
            }
            else
            {
                eNowState = EState.eRun;
            }
        }
    }

    /// <summary>
    /// Requires titleLabel, bodyLabel and uiAnime to have been set by setContinueLayer or
    /// setFinishLayer. Otherwise the label assignments fail.
    /// </summary>
    void _OpenPopup(string title, string body)
    {
        titleLabel.text = title;
        bodyLabel.text = body;
        GameUtility.PlayUIStartAnime(uiAnime);
        isPopup = true;

        // Hides the blocker that OnJsonParsed or OnPopupOKBotton showed, so the newly opened popup
        // is not covered by it.
        UIUtility.HideBlocker();
    }

    private bool _IsShowPopup()
    {
        // A popup still counts as shown after OK is pressed, until its end animation stops
        // playing.
        return isPopup || GameUtility.IsPlayUIAnime(uiAnime);
    }

    public void OnPopupOKBotton(ScriptPopupButton button)
    {
        GameUtility.PlayUIEndAnime(uiAnime);
        isPopup = false;

        // Blocks input again during the closing animation. The next _OpenPopup or the eRun state
        // releases the block.
        UIUtility.ShowBlocker(5000);
    }

    /// <summary>
    /// Subscribed to lovePathCallBack in Start; the body is empty.
    /// </summary>
    public void OnLovePathCallBack()
    {
    }
}

/// <summary>
/// ストーリー環境.
/// </summary>
class StoryEnvironement : MonoBehaviour
{
    public string DefaultUid = "1";
    public string DefaultDomain = string.Empty;
    public string FirstName = string.Empty;
    public string LastName = string.Empty;
    public bool IsAsciiCodeOnly;

    /// <summary>
    /// 環境インスタンス.
    /// 最初に一件ヒットしたものを返す.
    /// </summary>
    /// <returns>環境インスタンス.</returns>
    static StoryEnvironement _Instance;
    /// <summary>
    /// Caches the first StoryEnvironement found in the scene. Unity's null comparison makes a
    /// destroyed cached instance trigger a new search, and the result is null when none exists.
    /// </summary>
    public static StoryEnvironement Singleton()
    {
        if (_Instance == null)
        {
            _Instance = GameObject.FindObjectOfType(typeof(StoryEnvironement)) as StoryEnvironement;
        }
        return _Instance;
    }

    void Start()
    {
    }

    /// <summary>
    /// 全角文字を扱うか.
    /// </summary>
    /// <param name="config">コンフィグ.</param>
    public void Assign(Config config)
    {
        // The config argument is ignored. Only the static VGuiLabel flag is set, from the
        // inspector value.
        StoryPlay.Legacy.VGuiLabel.AreOneByteCharacters = IsAsciiCodeOnly;
    }

    /// <summary>
    /// テスト用デバッグ文字列の抽出.
    /// </summary>
    /// <param name="config">コンフィグ.</param>
    public void ExtractForDebug(Config config)
    {
        // Each field is filled only when it is empty in the config and the inspector default is
        // non-empty, so values already set in the config are kept. For example, an empty DlapUid
        // becomes DefaultUid.
        if (string.IsNullOrEmpty(config.DlapUid) && !string.IsNullOrEmpty(DefaultUid))
        {
            config.DlapUid = DefaultUid;
        }
        if (string.IsNullOrEmpty(config.BaseUrl) && !string.IsNullOrEmpty(DefaultDomain))
        {
            config.BaseUrl = DefaultDomain;
        }
        if (string.IsNullOrEmpty(config.UserFirstName) && !string.IsNullOrEmpty(FirstName))
        {
            config.UserFirstName = FirstName;
        }
        if (string.IsNullOrEmpty(config.UserLastName) && !string.IsNullOrEmpty(LastName))
        {
            config.UserLastName = LastName;
        }
    }
}
