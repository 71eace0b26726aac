/*
 * Runs the my page screen as a per-frame state machine. Awake builds the header, footer, fade,
 * LovePath popup, promotion, campaign, shop and receipt box. Update then calls one SubTask method
 * for the current eSubTask, and each method either returns to wait or sets the next state. The
 * opening sequence goes through the fade-in, the header, footer and menu animations, login bonus,
 * forced script, promotions, gimme stamina result popups, campaign, rank popups and tutorial
 * lesson result, and then settles in ESubTaskUpdate. Button handlers act only in that state; most
 * store a destination in eNextScene and start the closing chain, which plays the end animations
 * and fades out to that scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using LGUnity;

public class MyPageController : SceneController
{
    /// <summary>
    /// Current step that Update dispatches on. Awake sets it to ESubTaskApiResult, and every button
    /// handler checks for ESubTaskUpdate first, so taps during the opening or closing sequence are
    /// ignored.
    /// </summary>
    private ESubTask eSubTask;
    /// <summary>
    /// Scene that SubTaskEndAnime fades out to. Awake sets it to Num, which matches none of the
    /// checks in SubTaskStartEndUIAnime, until a button handler picks a real destination.
    /// </summary>
    private GameScene.EScene eNextScene;

    // アバターの走りアニメーション
    public GameObject uiAvatarMenu;

    public GameObject uiMainMenu;
    public GameObject uiHouseButton;
    public GameObject uiTutorialButton;

    public GameObject uiMypageMenu;
    public GameObject uiStoryEffectRoot;
    

    // UI
    private UISimpleAnimation uiAvatarAnime;
    private UIStartEndAnimation uiMainMenuAnime;

    // ストーリーボタン
    private BtnMypageNextstoryButton uiStoryButton;
    private UIStartEndAnimation uiCharaAnime; // キャラクタのアニメ
    private UIStartEndAnimation uiMypageMenuAnime; // マイページのアニメ
    [SerializeField] private UIStartEndAnimation uiMypageHouseAnime;
    private UISimpleAnimation uiStoryEffectRootAnime; // 充電↓クリック とかのアニメ
    public BtnMypageDanceButton uiMypageDanceButton;
    public BtnMypageStoryBtn uiMypageStoryButton;
    public BtnMypageNextstoryButton uiMypageNextStoryButton;
    public BtnMypageLovemission uiMypageLoveMissionButton;
    public UISimpleAnimation uiMypageDanceAnime;

    // LovePath実行ポップアップ
    public GameObject lovePathPrefab; // プレハブ
    /// <summary>
    /// Created in Awake. Its LovePath and charge-ticket callbacks come back into OnLovePathCallBack
    /// and OnChargeTicketEndCallBack.
    /// </summary>
    private LovePathPopupController lovePathPopupCtrl;


    // STEPを進めるスクリプト
    public GameObject forceScriptPrefab;

    public GameObject promotionPrefab;			// 追加イベント実行用オブジェクト
    private PromotionController promotionCtrl;

    public GameObject commonPopupPrefab;		// 追加イベントのポップアップ
    /// <summary>
    /// Holds the beginner lesson popup made in SubTaskClearTutorialLessonPopup.
    /// ESubTaskClearTutorialLessonPopupEnd waits until this compares equal to null, which Unity
    /// also reports once the object is destroyed.
    /// </summary>
    private GameObject popupInstance;
    

    public GameObject headerPrefab; // ヘッダのプレハブ
    public GameObject footerPrefab; // フッタのプレハブ

    public GameObject fadePrefab; // フェードのプレハブ
    private ReceiptBox receiptBoxInstance;
    private Shop shopInstance;

    // キャラクタの台詞
    public UILabel uiCharacterLabel;
    
    // パネル
    [SerializeField] private GameObject userStatus;
    [SerializeField] private Transform panel;

    // ログインボーナス
    public GameObject loginBonusPrefab;
    private LoginBonus loginBonusCtrl;

    // キャンペーン
    public GameObject campaignPrefab;
    private CampaignEntryController campaignCtrl;

    // Web
    private WebViewController webViewCtrl;

    // gimme_stamina成功時のポップアップ
    [SerializeField]
    private GameObject gimmeStaminaSuccessPopupPrefab;   // 吹き出しBG

    /// <summary>
    /// Used both to queue the request in the coroutine and to pick out its response in
    /// ResultReceived, so the two strings cannot drift apart.
    /// </summary>
    const string API_NAME_CHECK_GIMME_STAMINA_COMPLETE = "/mate/lggimmestamina/check_gimme_stamina_complete";

    // 称号が上がった場合にスルーされるステップ
    const int M_TUTORIAL_ID_TUTORILA_COMPLETE = 20;			// レッスン終了直前（主人公のモーション＆ウインク）
    const int M_TUTORIAL_ID_BEGINNER_LESSON = 21;			// レッスン終了のポップアップ

    /// <summary>
    /// Read in Awake from the TutorialEngine script. It is -1 when no TutorialEngine object exists,
    /// and the login bonus check treats -1 as no tutorial running.
    /// </summary>
    private int processingStepProgress;	//まだ消化していないステップ数

    // gimme_stamina成功によるmateからのステータスを受け取るリストデータ
    List<GimmeStaminaMateData> gimmeStaminaMateDataList = new List<GimmeStaminaMateData>();

    // gimme_stamina確認コルーチンの実行中フラグ
    private bool isGimmeStaminaPopupRunning = false;

    #region 初期化

    protected override void Awake()
    {
        // パフォーマンス計測開始
        PerformanceTimer.I.StartTime("MypageTime");

        // The three story and dance buttons are checked before base.Awake because the code below
        // and SubTaskApiResult call into them without null checks.
        Utility.ASSERT(uiMypageDanceButton != null);
        Utility.ASSERT(uiMypageStoryButton != null);
        Utility.ASSERT(uiMypageNextStoryButton != null);

        base.Awake();

        // The machine always starts at the API result step, so the first Update fills the buttons
        // from the status data that is already loaded.
        eSubTask = ESubTask.ESubTaskApiResult;
        eNextScene = GameScene.EScene.Num;

        SetAvatarAnime();

        SetMainMenuAnime();

        SetStoryButton();

        // Looked up by object name, so the scene must contain objects named BackCamera and
        // MypageMenu that carry UIStartEndAnimation.
        uiCharaAnime = GameObject.Find("BackCamera").GetComponent<UIStartEndAnimation>();
        uiMypageMenuAnime = GameObject.Find("MypageMenu").GetComponent<UIStartEndAnimation>();
        uiStoryEffectRootAnime = uiStoryEffectRoot.GetComponent<UISimpleAnimation>();

        GameObject popup = PopupUtility.CreatePopupInstance(lovePathPrefab);

        // ポップアップはカメラの子に付ける
		popup.transform.localPosition = new Vector3(500f, 0f, 0f);
		lovePathPopupCtrl = popup.GetComponent<LovePathPopupController>();
        // The popup's callbacks are wired once here; the popup object lives for the whole scene.
        lovePathPopupCtrl.lovePathCallBack += OnLovePathCallBack;
        lovePathPopupCtrl.ChargeTicketEndCallBack += OnChargeTicketEndCallBack;

        GameObject promotionobj = GameUtility.GameInstantiate(promotionPrefab);
        promotionCtrl = promotionobj.GetComponent<PromotionController>();

        // Header, fade and footer are all placed under the object named Camera. The fade is scaled
        // to the screen size in pixels.
        Transform baseTransform = GameObject.Find("Camera").transform;

        // ヘッダの設置
        GameObject headerObject = GameUtility.GameInstantiate(
            this.headerPrefab,
            "Header",
            baseTransform,
            new Vector3(0, 50, 0),
            Vector3.one);

        Header headerComponent = headerObject.GetComponent<Header>();

        headerComponent.OnBtnEvent += OnHeaderOnButton;
        headerComponent.OffBtnEvent += OnHeaderOffButton;

        // フェードの設置
        GameUtility.GameInstantiate(
            fadePrefab,
            "FadeController",
            baseTransform,
            new Vector3(0, 0, -1000),
            new Vector3(Screen.width, Screen.height, 1));

        // フッタの設置
        GameUtility.GameInstantiate(
            footerPrefab,
            "Footer",
            baseTransform,
            new Vector3(0, -115, 0),
            Vector3.one);

        // 受信箱を作成する
        receiptBoxInstance = ReceiptBoxUtility.CreateReceiptBox(new Vector3(500f, 0f, 0f));

        // ショップを作成する
        shopInstance = ShopUtility.CreateShop((int)Shop.EShopType.LovePath, baseTransform, new Vector3(1000f, 0f, 0f));

        // Tutorialのステップ確認
        GameObject tutobj = GameObject.Find("TutorialEngine");
        if (tutobj != null)
        {
            // int.Parse throws if the tutorial script is not an integer. A value such as 20 later
            // suppresses both the login bonus and the gimme stamina popups.
            processingStepProgress = int.Parse(tutobj.GetComponent<TutorialEngine>().getScript());
        }else{
            processingStepProgress = -1;
        }
        
        // ログインボーナス
        UserStatus.RegistryStep regStep = UserStatusManager.I.GetUserStatus(UserManager.I.Me.Id).reg_step;
        // The login bonus exists only when reg_step has reached end and the tutorial step is 21 or
        // above, or -1. For example, step 20 leaves loginBonusCtrl null, so SubTaskLoginBonus goes
        // straight on to the script step.
        if (regStep >= UserStatus.RegistryStep.end)
        {
            if(processingStepProgress >= M_TUTORIAL_ID_BEGINNER_LESSON || processingStepProgress < 0){
                GameObject logonobj = GameUtility.GameInstantiate(loginBonusPrefab);
                loginBonusCtrl = logonobj.GetComponent<LoginBonus>();
            }
        }

        // キャンペーン
        GameObject campobj = GameUtility.GameInstantiate(campaignPrefab);
        campaignCtrl    = campobj.GetComponent<CampaignEntryController>();

        // ストーリー解放があったのでホームへアイコンを表示する
        UIUtility.UnLockStoryGoToMyPageButton();
        
        // ストーリーポイント値の補完
        if (MyPageClockManager.I.Initialize == true)
        {
            // When an earlier visit already stored a clock value, the story background first shows
            // that old value. SubTaskStartUIAnimeEnd later moves it to the current story point.
            uiMypageNextStoryButton.ShowStoryBg(MyPageClockManager.I.OldClock);
        }
    }

    // 開始
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Adds the rank name and house rank name calls to the base pre-requests sent for this scene.
    /// </summary>
    protected override void PreRequest( ApiRequest request )
    {
        base.PreRequest(request);

        // ランク取得
        apiRequest.AddPreRequest("/user/person/rank_name", null);

        // 部屋ランク取得
        apiRequest.AddPreRequest("/user/person/house_rank_name", null); // 部屋ランク
    }

	/// <summary>
	/// Handles the gimme stamina check. It unsubscribes first, so each SendRequests from the
	/// coroutine runs it only once. Only a response for that API with result OK is read.
	/// </summary>
	private IEnumerator ResultReceived(ApiRequest.ReceiveEvent e) {
		apiRequest.ResultReceived -= ResultReceived;

		if (e.Success) {
			foreach (ApiRequest.Response response in e ) {
				if( response.method == API_NAME_CHECK_GIMME_STAMINA_COMPLETE ){
					if( (int)response.data["result"] == (int)ApiManager.EResultCode.OK ){
						int gimme_success_count = int.Parse( response.data["gimme_success_count"].ToString() );
						// 正常の場合も成功有無に限らずnullで来るので、要素が存在して配列で来ているかを確認する必要がある※
						JsonData list_data = null;

						// The list is replaced only when the count is positive and
						// gimme_success_data exists as an array. Otherwise the list keeps its
						// contents, which are empty at this point because the coroutine clears the
						// list after every run.
						if( gimme_success_count > 0 && response.data.TryGetValue("gimme_success_data",out list_data ) && list_data.IsArray ){
							gimmeStaminaMateDataList.Clear();	// 前クリア※
							Utility.JsonToList<GimmeStaminaMateData>(gimmeStaminaMateDataList,list_data);
						}

						// rest_stamina overwrites the cached dance vitality, and the dance button
						// decoration is redrawn from it.
						int rest_stamina = int.Parse( response.data["rest_stamina"].ToString() );

						// ダンスのスタミナを取得
						UserStatus status = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
						status.danceStatus.Vitality = rest_stamina;
						uiMypageDanceButton.ShowDanceDeco(status.danceStatus.Vitality);
					}
				}
			}
		}

		yield break;
	}

    protected override void OnJsonParsed()
    {
        base.OnJsonParsed();
        // Skipped during the first two states because SubTaskApiResult and SubTaskStartUIAnimeEnd
        // set up the story clock themselves. Later parses refresh the story point without the
        // confirm popup.
        if (eSubTask == ESubTask.ESubTaskApiResult || eSubTask == ESubTask.ESubTaskFadeIn)
        {
            return;
        }

        UpdateStoryPointUI(false);
    }
    #endregion

    #region 更新

    // 更新
    protected override void Update()
    {
        base.Update();

        // States with no case here, such as ESubTaskRankPopupEnd, ESubTaskHouseRankPopupEnd and
        // ESubTaskNum, do nothing per frame. They are left only through a popup callback, or not
        // at all.
        switch (eSubTask)
        {
            case ESubTask.ESubTaskApiResult: SubTaskApiResult(); break;
            case ESubTask.ESubTaskFadeIn: SubTaskFadeIn(); break;
            case ESubTask.ESubTaskStartUIAnime: SubTaskStartUIAnime(); break;
            case ESubTask.ESubTaskStartUIAnimeEnd: SubTaskStartUIAnimeEnd(); break;
            case ESubTask.ESubTaskLoginBonus: SubTaskLoginBonus(); break;
            case ESubTask.ESubTaskLoginBonusEnd: SubTaskLoginBonusEnd(); break;
            case ESubTask.ESubTaskScript: SubTaskScript(); break;
            case ESubTask.ESubTaskScriptEnd: SubTaskScriptEnd(); break;
            case ESubTask.ESubTaskPopup: SubTaskPopup(); break;
            case ESubTask.ESubTaskPopupEnd: SubTaskPopupEnd(); break;
			case ESubTask.ESubTaskResultGimmeStaminaPopup: SubTaskResultGimmeStaminaPopup(); break;
			case ESubTask.ESubTaskResultGimmeStaminaPopupEnd: SubTaskResultGimmeStaminaPopupEnd(); break;
            case ESubTask.ESubTaskCampaign: SubTaskCampaign(); break;
            case ESubTask.ESubTaskCampaignEnd: SubTaskCampaignEnd(); break;
            case ESubTask.ESubTaskRankPopup: SubTaskRankPopup(); break;
            case ESubTask.ESubTaskHouseRankPopup: SubTaskHouseRankPopup(); break;
			case ESubTask.ESubTaskClearTutorialLessonPopup: SubTaskClearTutorialLessonPopup(); break;
			case ESubTask.ESubTaskClearTutorialLessonPopupEnd:
                // Passes on the next frame when no lesson popup was created, because popupInstance
                // was never assigned.
                if (popupInstance == null)
                {
                    eSubTask = ESubTask.ESubTaskInitEnd;
                }
                break;
            case ESubTask.ESubTaskInitEnd:
            {
                // Runs once: it fires the tutorial event and shows queued notices, then parks in
                // ESubTaskUpdate, where the buttons start to respond.
                TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.myPage2.ToString());
                NotifyPopupManager.I.ShowPopup();
                // キャラクタのナビを有効化
                SetCharacterNavi();
                eSubTask = ESubTask.ESubTaskUpdate;
				}
                break;
            case ESubTask.ESubTaskUpdate:
                break;
            case ESubTask.ESubTaskStartEndUIAnime:
                SubTaskStartEndUIAnime();
                break;
            case ESubTask.ESubTaskStartEndAnime:
                SubTaskStartEndAnime();
                break;
            case ESubTask.ESubTaskEndAnime:
                SubTaskEndAnime();
                break;
            case ESubTask.ESubTaskNextScene:
                break;
        }
    }

    // リクエスト受信状態
    private void SubTaskApiResult()
    {
        // The state moves on first, so this setup runs for exactly one frame. The fade started at
        // the end is what SubTaskFadeIn waits on.
        eSubTask = ESubTask.ESubTaskFadeIn;

        // ダンスのスタミナを取得
        UserStatus status = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
        uiMypageDanceButton.ShowDanceDeco(status.danceStatus.Vitality);

        MypageMissionCurrentManager.EMissionType type = MypageMissionCurrentManager.I.MissionType;
        var btnType = BtnMypageStoryBtn.EMypageStoryBtn.Story;

        // Maps the current mission to a button face. loveness gives Lovemission, avatar gives
        // Avatarmission, and any other type stays Story.
        btnType =  (type == MypageMissionCurrentManager.EMissionType.loveness)     ? BtnMypageStoryBtn.EMypageStoryBtn.Lovemission : btnType;
        btnType =  (type == MypageMissionCurrentManager.EMissionType.avatar) ? BtnMypageStoryBtn.EMypageStoryBtn.Avatarmission : btnType;


        // After the story route has ended the button switches to Select, except while an avatar
        // mission is current. In that case the avatar mission face still shows.
        if (StoryRouteManager.I.StoryEnded && MypageMissionCurrentManager.I.MissionType != MypageMissionCurrentManager.EMissionType.avatar)
        {
            uiMypageStoryButton.SetBtnOn(BtnMypageStoryBtn.EMypageStoryBtn.Select);
        }
        else
        {
            uiMypageStoryButton.SetBtnOn(btnType);

            if (btnType == BtnMypageStoryBtn.EMypageStoryBtn.Story)
            {
                // クロック値
                if (MyPageClockManager.I.Initialize == true)
                {
                    // 初期化済み
                    int clock = MyPageClockManager.I.OldClock;
                    // On later visits the clock starts from the stored point. On the first visit
                    // the current StoryPoint is stored, so both values match and no change gets
                    // animated.
                    uiMypageNextStoryButton.ShowStoryBg(clock);
                    uiMypageNextStoryButton.SetClock(clock);
                }
                else
                {
                    // 初期化
                    MyPageClockManager.I.Initialize = true;
                    MyPageClockManager.I.OldClock = status.storyStatus.StoryPoint;
                    uiMypageNextStoryButton.ShowStoryBg(status.storyStatus.StoryPoint);
                    uiMypageNextStoryButton.SetClock(status.storyStatus.StoryPoint);
                }
            }

            // ゲージの初期化
            if (btnType == BtnMypageStoryBtn.EMypageStoryBtn.Lovemission)
            {
                User user = UserManager.I.Me;
                float ratio = 0;
                // A zero clear score leaves the ratio at 0 instead of dividing by it. Lerp from 0
                // to 1 returns the clamped fraction, so Loveness 150 against a score of 200 gives
                // 0.75, and 300 gives 1.
                if (MypageMissionCurrentManager.I.MissionClearScore != 0)
                {
                    ratio = Mathf.Lerp(0f, 1f, Mathf.Clamp01((float)user.Loveness / MypageMissionCurrentManager.I.MissionClearScore));
                }
                uiMypageLoveMissionButton.ArcRatio = ratio;
            }
        }

        // Creates the forced script controller only if none exists, because SubTaskScript later
        // finds it by this name.
        if (!GameObject.Find("ForceScriptController"))
        {
            GameUtility.GameInstantiate(forceScriptPrefab);
        }

        if (loginBonusCtrl != null)
        {
            loginBonusCtrl.Initialize();
        }

        // キャラクタのセリフを受け取るように設定する
        var characterObject = GameObject.Find("Character");
        var characterCtrl = characterObject.GetComponent<CharacterController>();
        // Character lines reach the label from now on, but the navigation itself is enabled only
        // at ESubTaskInitEnd.
        characterCtrl.naviCallback += SetCharacterText;

        FadeController.FadeIn(0.3f);
    }

    // フェードイン
    private void SubTaskFadeIn()
    {
        if (FadeController.IsExecFade())
        {
            return;
        }
        
        HideLoadingIconAnime();

        // Ends the timer started in Awake, so the measurement covers setup plus the fade-in.
        PerformanceTimer.I.EndTime("MypageTime", true);

        StartHeaderAnime();
        StartFooterAnime();

        eSubTask = ESubTask.ESubTaskStartUIAnime;
    }

    // UI開始アニメ
    private void SubTaskStartUIAnime()
    {
        // Menu animations start only after both the header and footer entrance animations have
        // finished.
        if (IsExecHeaderAnime() || IsExecFooterAnime())
        {
            return;
        }

        Header headerComponent = GetHeader();

        if (headerComponent)
        {
            headerComponent.StartNewsIconAnime();
        }

        GameUtility.PlayUIAnime(uiAvatarAnime);

        GameUtility.PlayUIStartAnime(uiMainMenuAnime);

        eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;
    }

    // UIアニメ終了
    private void SubTaskStartUIAnimeEnd()
    {
        // メインメニューのアニメ
        if (GameUtility.IsPlayUIAnime(uiMainMenuAnime))
        {
            // The story effect loop and the clock update wait until the main menu entrance has
            // finished.
            return;
        }

        GameUtility.PlayUIAnime(uiStoryEffectRootAnime);

        MypageMissionCurrentManager.EMissionType type = MypageMissionCurrentManager.I.MissionType;
        var btnType = BtnMypageStoryBtn.EMypageStoryBtn.Story;

        btnType =  (type == MypageMissionCurrentManager.EMissionType.loveness)     ? BtnMypageStoryBtn.EMypageStoryBtn.Lovemission : btnType;
        btnType =  (type == MypageMissionCurrentManager.EMissionType.avatar) ? BtnMypageStoryBtn.EMypageStoryBtn.Avatarmission : btnType;

        // Only applies to the story button with a stored clock. It animates the ticket from the
        // stored point to the current one and then stores the current one. For example, OldClock 3
        // and StoryPoint 5 gives SetTicket(3, 5), and the next visit starts from 5.
        if (btnType == BtnMypageStoryBtn.EMypageStoryBtn.Story &&
            MyPageClockManager.I.Initialize == true)
        {
            UserStatus status = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);

            uiMypageNextStoryButton.SetTicket(MyPageClockManager.I.OldClock, status.storyStatus.StoryPoint);
            uiMypageNextStoryButton.ShowStoryBg(status.storyStatus.StoryPoint);

            MyPageClockManager.I.OldClock = status.storyStatus.StoryPoint;
        }

        // This tutorial event fires every time, before the login bonus check.
        TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.tutorialMyPage.ToString());
        eSubTask = ESubTask.ESubTaskLoginBonus;
    }

    // ログインボーナス
    private void SubTaskLoginBonus()
    {
        // The state changes to the End state only when Run was called, so SubTaskLoginBonusEnd can
        // rely on loginBonusCtrl being non-null.
        if( loginBonusCtrl!=null && loginBonusCtrl.IsLoginBonus )
        {
            loginBonusCtrl.Run();
            eSubTask = ESubTask.ESubTaskLoginBonusEnd;
        }
        else
        {
            eSubTask = ESubTask.ESubTaskScript;
        }
    }

    // ログインボーナス終了待ち
    private void SubTaskLoginBonusEnd()
    {
        if (!loginBonusCtrl.IsFinish)
        {
            return;
        }
        eSubTask = ESubTask.ESubTaskScript;
    }

    // 強制スクリプト
    private void SubTaskScript()
    {
        // The controller was created in SubTaskApiResult if it was missing. While it is still
        // connecting, this step retries every frame.
        ForceScriptController forceScriptCtrl = GameObject.Find("ForceScriptController").GetComponent<ForceScriptController>();
        if (forceScriptCtrl.IsConnecting())
        {
            return;
        }

        // When a forced script runs, the state becomes ESubTaskNum, which Update does not handle.
        // The rest of the opening sequence, from promotions through ESubTaskInitEnd, then does not
        // run in this scene.
        if (forceScriptCtrl.IsExecScript())
        {
            forceScriptCtrl.ExecScript();
            eSubTask = ESubTask.ESubTaskNum;
            return;
        }
        eSubTask = ESubTask.ESubTaskScriptEnd;
    }

    // 強制スクリプト終了
    private void SubTaskScriptEnd()
    {
        // Promotions run only when PromotionManager reports pending ones. Otherwise the popup wait
        // is skipped.
        if(PromotionManager.I.GetExecCount() > 0)
        {
            promotionCtrl.Run();
            eSubTask = ESubTask.ESubTaskPopup;
        }else{
            eSubTask = ESubTask.ESubTaskPopupEnd;
        }
    }

    // ポップアップ
    private void SubTaskPopup()
    {
        if(!promotionCtrl.IsFinish)
        {
            return;
        }
        eSubTask = ESubTask.ESubTaskPopupEnd;
    }

    // ポップアップ終了
    private void SubTaskPopupEnd()
    {
		// Pass-through state that leads into the gimme stamina check.
		eSubTask = ESubTask.ESubTaskResultGimmeStaminaPopup;
    }

    // ポップアップボタンを押した時の処理
    private void PopupOnButton(ScriptPopupButton button)
    {
        // For the All button, a Web promotion with a URL replaces any open web view with a new one
        // and destroys popupInstance, and an App promotion with a URL loads that URL as a scene.
        // Any other button only marks the promotion as ended. A null URL leaves the status
        // unchanged.
        Promotion info = PromotionManager.I.GetExecPopup();

        switch (button)
        {
            case ScriptPopupButton.All:
                if(info.eTransitType == Promotion.ETransitType.Web)
                {
                    if (info.url != null)
                    {
                        if (webViewCtrl != null)
                        {
                            webViewCtrl.hide();
                            // The old web view is hidden before it is destroyed, so only one web
                            // view exists at a time.
                            DestroyImmediate(webViewCtrl);
                        }
                        info.status = Promotion.EState.End;
                        webViewCtrl = PopupUtility.CreateWebViewPopup(info.url, true, "webview", null, true, true);
                        Destroy(popupInstance);
                    }
                }
                else if(info.eTransitType == Promotion.ETransitType.App)
                {
                    if (info.url != null)
                    {
                        info.status = Promotion.EState.End;
                        FadeController.loadScene(info.url);
                    }
                }
                break;
            default:
                info.status = Promotion.EState.End;
                break;
        }
    }

    // ガミースタミナー成功したポップアップ表示終了
	/// <summary>
	/// ResultGimmeStaminaPopup
	/// </summary>
	private void SubTaskResultGimmeStaminaPopup(){

		// 大変つらい。状況依存でリストを取ってくるAPIだといらんかった-----※ここから
		if (processingStepProgress == M_TUTORIAL_ID_TUTORILA_COMPLETE || processingStepProgress == M_TUTORIAL_ID_BEGINNER_LESSON)
		{
			// ステップを進める制御中は画面に触れないようにする！
			eSubTask = ESubTask.ESubTaskCampaign;
		}else{
			// The coroutine runs across frames. The next state polls its running flag and the list.
			isGimmeStaminaPopupRunning = true;
			// The flag is raised before StartCoroutine because the coroutine runs synchronously up
			// to its first yield. The End state must never see the flag false while the list is
			// still empty.
			StartCoroutine(ResultGimmeStaminaPopupFunction());
			eSubTask = ESubTask.ESubTaskResultGimmeStaminaPopupEnd;
		}
	}

	/// <summary>
	/// Sends the check request, waits for the reply and the friend list, and then shows one success
	/// popup at a time for each mate that can be matched. When it finishes, the list is emptied and
	/// the flag is cleared.
	/// </summary>
	private IEnumerator ResultGimmeStaminaPopupFunction(){
		// リクエストを作る
		apiRequest.AddPreRequest(API_NAME_CHECK_GIMME_STAMINA_COMPLETE, null);
		// The handler is attached right before sending and removes itself when it runs, so
		// repeated visits to this step do not stack handlers.
		apiRequest.ResultReceived += ResultReceived;
		yield return StartCoroutine(apiRequest.SendRequests());

		// 送った側のMateList
		List<LGUnityFriendModel> mateList = new List<LGUnityFriendModel>();
		// mateList stays the empty list created above until the callback assigns the result. With
		// an empty list, every entry is skipped.
		yield return StartCoroutine(SOLBENEXDataManager.I.GetMyGameFriends_All(
			(List<LGUnityFriendModel> return_list) => {
				mateList = return_list;
			}, true));


		// Mateからのgimme_success_dataをポップアップに渡す
		foreach(GimmeStaminaMateData data in gimmeStaminaMateDataList){
			// Entries are matched by mid. An entry with no matching friend gets no popup.
			LGUnityFriendModel friendModel = mateList.Find( o => o.mid == data.mid );
			
			if (friendModel == null) continue;

			GameObject obj = PopupUtility.CreatePopupInstance(gimmeStaminaSuccessPopupPrefab);

			LGGimmeStaminaSuccessPopup popup = obj.GetComponent<LGGimmeStaminaSuccessPopup>();
			// When the component is missing, the error is logged and popup stays null, so the wait
			// below does not block the loop.
			if(popup == null){
				Debug.LogError("not found LGGimmeStaminaSuccessPopup Script");
			}else{
				popup.Init(friendModel);
			}

			while( popup != null) yield return null;
		}
		// Emptying the list and clearing the running flag let SubTaskResultGimmeStaminaPopupEnd
		// advance to the campaign step.
		gimmeStaminaMateDataList.Clear();
		isGimmeStaminaPopupRunning = false;
	}

	/// <summary>
	/// ResultGimmeStaminaPopupEnd
	/// </summary>
	private void SubTaskResultGimmeStaminaPopupEnd(){
		// This step moves on once the coroutine has finished and the list is empty, after the
		// coroutine has shown every popup.
		if (!isGimmeStaminaPopupRunning && gimmeStaminaMateDataList.Count <= 0)
		{
			// キャンペーンを見る--------------------※　ここまで
			eSubTask = ESubTask.ESubTaskCampaign;
		}
	}

    private void SubTaskCampaign()
    {
        // The state is set before Run so the End state polls IsFinish starting next frame.
        if (campaignCtrl.IsCampaign)
        {
            eSubTask = ESubTask.ESubTaskCampaignEnd;
            campaignCtrl.Run();
        }else{
            eSubTask = ESubTask.ESubTaskRankPopup;
        }
    }

    // キャンペーン終了
    private void SubTaskCampaignEnd()
    {
        // SubTaskCampaignEnd is reached only after Run, so campaignCtrl is assumed to be present
        // from Awake.
        if (!campaignCtrl.IsFinish)
        {
            return;
        }
        eSubTask = ESubTask.ESubTaskRankPopup;
    }

	// ランクアップ
	private void SubTaskRankPopup(){
		// When the title rank is new, the popup is shown and the state parks in
		// ESubTaskRankPopupEnd, which Update ignores, until OnRankPopupBtn moves on.
		User user = UserManager.I.Me;
		UserStatus status = UserStatusManager.I.GetUserStatus(user.Id);

		if( status.rank.IsNewRank ){
            // The bracketed hex codes and [-] are NGUI label color tags. The rank name is drawn in
            // black, followed by the coin bonus in another color.
            string msg = string.Format("[000000]{0}\nレッスン時の獲得コイン[-][E10065]+{1}[-]", status.rank.Name, status.rank.BonusPoint);
            PopupUtility.ShowSmallOkPopup("RankPopup", "称号がアップしました", msg, ScriptPopupController.TextColor.Positive, ScriptPopupController.TextColor.White, OnRankPopupBtn, M_TUTORIAL_ID_BEGINNER_LESSON, -1);
            eSubTask = ESubTask.ESubTaskRankPopupEnd;
        } else {
            eSubTask = ESubTask.ESubTaskHouseRankPopup;
        }
    }

    /// <summary>
    /// Any button on the rank popup continues to the house rank check.
    /// </summary>
    private void OnRankPopupBtn(ScriptPopupButton btn){
        eSubTask = ESubTask.ESubTaskHouseRankPopup;
    }

	// 部屋ランクアップ
	private void SubTaskHouseRankPopup(){
		// Works the same way as the rank step, except that the popup callback also shows queued
		// notices before moving to the tutorial lesson step.
		User user = UserManager.I.Me;
		UserStatus status = UserStatusManager.I.GetUserStatus(user.Id);

		if( status.houseRank.IsNewRank ){
            string msg = string.Format("[000000]{0}\n[E10065]伝言板のコメント[-]が更新されたよ♪[-]", status.houseRank.Name);
            PopupUtility.ShowSmallOkPopup("RankPopup", "部屋称号がアップしました", msg, ScriptPopupController.TextColor.Positive, ScriptPopupController.TextColor.White, 
                (ScriptPopupButton btn) =>
                {
                    NotifyPopupManager.I.ShowPopup();
                    eSubTask = ESubTask.ESubTaskClearTutorialLessonPopup;
                },
                M_TUTORIAL_ID_BEGINNER_LESSON, -1);
			eSubTask = ESubTask.ESubTaskHouseRankPopupEnd;
		}else{
			eSubTask = ESubTask.ESubTaskClearTutorialLessonPopup;
		}
		// This event fires each time the step runs, whether or not a house rank popup was shown.
		TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.loginBounsEnd.ToString());
    }

    /// <summary>
    /// クリアリクエストの登録があるかチェックし、登録がある場合は
    /// クリア結果表示を行う
    /// </summary>
    private void SubTaskClearTutorialLessonPopup()
    {
        // nextStep starts true and no line sets it false, so this always moves to the End state.
        // That state waits on popupInstance.
        bool nextStep = true;
        // A lesson result is shown when clear requests are queued or lesson data is flagged.
        if (TutorialLessonDataManager.I.GetPopupRequest().Count > 0
            || TutorialLessonDataManager.I.IsLessonData)
        {
            // The prefab is loaded by its resource name, BiginnerLesson. When it is missing, no
            // popup appears, but the requests are still cleared.
            GameObject popupPrefab = (GameObject)Resources.Load("BiginnerLesson");

            if (popupPrefab)
            {
                popupInstance = GameUtility.GameInstantiate(popupPrefab);

                if (popupInstance != null)
                {
                    GameObject rootObject = GameUtility.FindGameObject("UI Root");

                    if (Utility.VERIFY(rootObject != null))
                    {
                        // The popup is parented under the Camera child of UI Root and reset to the
                        // origin at unit scale, so it lines up with the other UI.
                        GameObject parentObject = rootObject.transform.FindChild("Camera").gameObject;
                        if (parentObject != null)
                        {
                            popupInstance.transform.parent = parentObject.transform;
                        }
                        popupInstance.transform.localPosition = new Vector3(0f, 0f, 0f);
                        popupInstance.transform.localScale = new Vector3(1f, 1f, 1f);

                        popupInstance.GetComponent<BeginnerLessonController>().Show();
                        nextStep = true;
                    }
                }
            }

            // Requests are cleared whether or not the popup was built, so each result is shown at
            // most once.
            TutorialLessonDataManager.I.ClearPopupRequest();
        }

        if (nextStep)
        {
            eSubTask = ESubTask.ESubTaskClearTutorialLessonPopupEnd;
        }else{
            eSubTask = ESubTask.ESubTaskInitEnd;
        }
	}

    // レッスンポップアップ画面終了
    private void OnClearTutorialLessonPopupBtn(ScriptPopupButton btn){
        // Moves straight to ESubTaskInitEnd when called as a popup button callback.
        eSubTask = ESubTask.ESubTaskInitEnd;
    }

	// UI終了アニメ
    private void SubTaskStartEndUIAnime()
    {
        // ストーリー画面遷移用の演出を待つ
        if (uiStoryButton != null && uiStoryButton.IsPlay())
        {
            return;
        }

        if (eNextScene == GameScene.EScene.House && GameUtility.IsPlayUIAnime(uiMypageHouseAnime))
        {
            return;
        }

        if (eNextScene == GameScene.EScene.BattleTop && GameUtility.IsPlayUIAnime(uiMypageDanceAnime))
        {
            return;
        }

        // ストップ
        GameUtility.StopUIAnime(uiAvatarAnime);
        // The looping avatar and story effect animations stop before the main menu plays its exit.
        GameUtility.StopUIAnime(uiStoryEffectRootAnime);

        GameUtility.PlayUIEndAnime(uiMainMenuAnime);

        eSubTask = ESubTask.ESubTaskStartEndAnime;
    }

    // ヘッダーアニメ終了
    private void SubTaskStartEndAnime()
    {
        // The header and footer exits start only after the main menu exit has finished.
        if (GameUtility.IsPlayUIAnime(uiMainMenuAnime))
        {
            return;
        }

        EndHeaderAnime();
        EndFooterAnime();

        eSubTask = ESubTask.ESubTaskEndAnime;
    }

    // 終了アニメ終了
    private void SubTaskEndAnime()
    {
        // The fade-out starts once the header and footer exits end. ESubTaskNextScene then idles
        // until the new scene loads.
        if (IsExecHeaderAnime() || IsExecFooterAnime())
        {
            return;
        }

        eSubTask = ESubTask.ESubTaskNextScene;
        FadeController.FadeOutApplicationLoadLevel(eNextScene, 0.3f, true);
    }

    public void OnStatusView()
    {
        // Opens the profile popup held by the footer. footerObject comes from the base class.
        footerObject.GetComponent<Footer>().profilePopupInstance.GetComponent<MyProfilePopupController>().onShowPopup();
    }

    #endregion

    #region イベント

    // ヘッダーオンボタン
    public void OnHeaderOnButton()
    {
        // Ignored while the main menu is animating, so repeated taps cannot overlap animations. ON
        // turns on the my page menu colliders, sends out the character and my page menu, and
        // brings in the main menu; OFF does the reverse.
        if (!GameUtility.IsPlayUIAnime(uiMainMenuAnime))
        {
            GameUtility.SetEnableBoxCollider(uiMypageMenu, true);
            GameUtility.PlayUIEndAnime(uiCharaAnime);
            GameUtility.PlayUIEndAnime(uiMypageMenuAnime);

            GameUtility.PlayUIStartAnime(uiMainMenuAnime);
        }

        
    }

    // ヘッダーオフボタン
    public void OnHeaderOffButton()
    {
        if (!GameUtility.IsPlayUIAnime(uiMainMenuAnime))
        {           
            GameUtility.SetEnableBoxCollider(uiMypageMenu, false);
            GameUtility.PlayUIStartAnime(uiCharaAnime);
            GameUtility.PlayUIStartAnime(uiMypageMenuAnime);

            GameUtility.PlayUIEndAnime(uiMainMenuAnime);
        }

        
    }

    // ストーリーボタン
    public void OnStoryButton()
    {
        // Opens the LovePath dialog when playing the story uses a ticket and LovePath is off.
        // Otherwise it starts the closing chain towards StoryLoad.
        if( eSubTask == ESubTask.ESubTaskUpdate )
        {
            // ストーリー再生回数が 0 より大きく、LovePath ON 以外
            if (StoryRouteManager.I.IsStoryUseTicket() && !GameUtility.IsLovePath())
            {
                OpenLovePathDialog();
            }else{
                // ストーリー開始
                eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            	eNextScene = GameScene.EScene.StoryLoad;
            }
        }
    }

    public void OnAvatarMissionButton()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;

            // シーン遷移
            eNextScene = GameScene.EScene.MissionTop;
			// Before the MissionTop transition, the mission boot type is set to the avatar mission
			// and the clear flag is reset.
			MissionStartManager.I.BootType = MissionStartManager.EBootType.AvatarMission;
			MissionStartManager.I.ClearMission = false;
        }
    }

    public void OnLoveMissionButton()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;

            // シーン遷移
            eNextScene = GameScene.EScene.MissionTop;
            // Same as the avatar mission button, but the boot type is the love mission.
            MissionStartManager.I.BootType = MissionStartManager.EBootType.LoveMission;
            MissionStartManager.I.ClearMission = false;
        }
    }

	/// <summary>
	/// OpenLovePathDialog
	/// </summary>
	public void OpenLovePathDialog()
    {
        // One or more charge tickets opens the charge dialog. Zero tickets opens the buy dialog,
        // whether the jewel count is 0 or above. A negative ticket or jewel count matches none of
        // the branches.
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            User user = UserManager.I.Me;
            int jewel = UserManager.I.Me.Jewel;

            UserStatus status = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
            if (status.storyStatus.ChargeTicketCount > 0)
            {
                lovePathPopupCtrl.ShowChargeLovePath();
            }
            else if (status.storyStatus.ChargeTicketCount == 0 && jewel == 0)
            {
                lovePathPopupCtrl.ShowBuyChargeLovePath();
            }
            else if (status.storyStatus.ChargeTicketCount == 0 && jewel > 0)
            {
                lovePathPopupCtrl.ShowBuyChargeLovePath();
            }
        }
    }

	/// <summary>
	/// OpenLovePathStrongDialog
	/// </summary>
	public void OpenLovePathStrongDialog(){
		// Opens the buy dialog without checking the current state.
		lovePathPopupCtrl.ShowBuyChargeLovePath();
	}

	/// <param name="btn">Button.</param>
	public void OnChargeTicketEndCallBack( ScriptPopupButton btn )
    {
        // Only Yes starts the story transition. Any other button leaves the page idle.
        if (btn == ScriptPopupButton.Yes)
        {
            // ストーリー開始
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            eNextScene = GameScene.EScene.StoryLoad;
        }
    }

    // ハウスボタン
    public void OnHouseButton()
    {
        // Sets the house boot options and starts the closing chain. It also plays the house
        // animation and flips the main menu selector from off to on, and SubTaskStartEndUIAnime
        // waits for that animation.
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            // ハウス開始
            HouseStartManager.I.BootType = HouseStartManager.EBootType.House;
            HouseStartManager.I.SideType = HouseStartManager.EBootSide.OutSide;
            
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            eNextScene = GameScene.EScene.House;

			UIButtonSelector bs = uiMainMenu.GetComponent<UIButtonSelector>();
			uiMypageHouseAnime.StartAnime();
			bs.SetDeActive("off");
			bs.SetActive("on");

        }
    }

    public void OnHousePressButton()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            // Restarts the house animation from the start on each press, and rewinds it to the end
            // animation when the pointer leaves.
            if (uiMypageHouseAnime.IsPlay())
            {
                uiMypageHouseAnime.Stop();
            }
            uiMypageHouseAnime.StartAnime();
        }
    }

    public void OnHouseHoverOutButton()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            if (uiMypageHouseAnime.IsPlay())
            {
                uiMypageHouseAnime.Stop();
            }
            uiMypageHouseAnime.EndAnime();
        }
    }

    public void OnDancePressButton()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            // Dance press only plays the effect. The scene change happens in OnDanceButton, which
            // waits on this animation.
            uiMypageDanceAnime.Play();
        }
    }

    // ダンスボタン
    public void OnDanceButton()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            // ダンス開始
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            eNextScene = GameScene.EScene.BattleTop;

            // 演出
            uiMypageDanceAnime.Play();
        }
    }

	// キャラクターセレクトボタン
    public void OnSelectCharacterButton()
    {
        if( eSubTask == ESubTask.ESubTaskUpdate )
        {
            // キャラクタセレクト開始
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            eNextScene = GameScene.EScene.CharaSelect;
        }
    }

    public void OnSlideMenuRankingButton(){
        if( eSubTask == ESubTask.ESubTaskUpdate )
        {
            // ランキング開始
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            eNextScene = GameScene.EScene.Ranking;
        }
    }

    public void OnSlideMenuPresentButton(){
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            // Opens the receipt box on all categories without leaving the page or changing state.
            receiptBoxInstance.SetOpenCategory(ReceiptBoxItem.ECategory.All);
			receiptBoxInstance.OnShowPopup(SaveData.I.UserID);
        }
    }

    public void OnSlideMenuFriendButton(){
		if( eSubTask == ESubTask.ESubTaskUpdate )
        {
            // フレンド開始
        
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            eNextScene = GameScene.EScene.Friend;
        }
    }
    #endregion

    #region 内部メソッド

    // アニメ設定 - アバター
    private void SetAvatarAnime()
    {
        // Each Set method tolerates a missing object and leaves its animation field null.
        if (uiAvatarMenu)
        {
            // UIのアニメーションを取得
            uiAvatarAnime = uiAvatarMenu.GetComponent<UISimpleAnimation>();
        }
    }

    // アニメ設定 - メインメニュー
    private void SetMainMenuAnime()
    {
        if (uiMainMenu)
        {
            // The main menu starts fully transparent with its colliders off. The entrance
            // animation in SubTaskStartUIAnime brings it in.
            uiMainMenuAnime = uiMainMenu.GetComponent<UIStartEndAnimation>();

            GameUtility.SetEnableBoxCollider(uiMainMenu, false);
            GameUtility.SetWidgetAlphaHierarchy<UISprite>(uiMainMenu, 0);
            GameUtility.SetUIButtonAlpha(uiMainMenu, 0);
        }
    }

    // ストーリーボタン
    private void SetStoryButton()
    {
        // uiStoryButton stays null when no object with this name exists. SubTaskStartEndUIAnime
        // checks for that.
        GameObject uiStoryObject = GameObject.Find("BtnMypageNextstoryButton");
        if (uiStoryObject)
        {
            uiStoryButton = GameUtility.GetComponent<BtnMypageNextstoryButton>(uiStoryObject);
        }
    }

    // キャラクタのセリフの設定
    public void SetCharacterText(string text)
    {
        uiCharacterLabel.text = text;
    }

    // lovepathが使用されたので、storyステータスの値を再読み込みもして、
    // ストーリーポイント表示を更新する
    public void OnLovePathCallBack()
    {
        // Called after LovePath is used. It refreshes the story point and asks for the
        // charge-ticket end confirmation.
        UpdateStoryPointUI(true);
    }

    /// <summary>
    /// ストーリーポイントを表示更新する
    /// 「×」などを押して消えた場合、false
    /// </summary>
    /// <param name="showConfirm">trueの場合ストーリー変更ポップアップを呼び出す引数</param>
    private void UpdateStoryPointUI(bool showConfirm)
    {
        // The background always updates. The clock and confirmation are handled only when
        // StoryPoint is positive.
        UserStatus status = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);

        // 背景
        uiMypageNextStoryButton.ShowStoryBg(status.storyStatus.StoryPoint);

        if (status.storyStatus.StoryPoint > 0)
        {
            // クロック時は、ジャラーンと時計が妙に回転するのを防ぐ。
            if (MyPageClockManager.I.Initialize == true)
            {
                // 初期化済み

                // ストーリーが進んでいるか？
                if (MyPageClockManager.I.OldClock != status.storyStatus.StoryPoint)
                {
                    // 時計SEのみ
                    uiMypageNextStoryButton.SetTicket(MyPageClockManager.I.OldClock, status.storyStatus.StoryPoint);
                    // 背景情報もここで更新
                    uiMypageNextStoryButton.ShowStoryBg(status.storyStatus.StoryPoint);
                    // 現在の値に再設定
                    MyPageClockManager.I.OldClock = status.storyStatus.StoryPoint;
                }
            }
            else
            {
                // With no stored clock, the ticket animation plays from the current point, and
                // OldClock is left untouched.
                uiMypageNextStoryButton.StartTicketAnime(status.storyStatus.StoryPoint);
                // 背景
                uiMypageNextStoryButton.ShowStoryBg(status.storyStatus.StoryPoint);
            }

            if (showConfirm)
            {
                lovePathPopupCtrl.ShowChargeTicketEndPopup();
            }
        }
    }

    // 背景キャラクタのナビを有効化する
    public void SetCharacterNavi()
    {
        var characterObject = GameObject.Find("Character");
        var characterCtrl = characterObject.GetComponent<CharacterController>();

        // Called at ESubTaskInitEnd, after the naviCallback subscription made in SubTaskApiResult.
        characterCtrl.NaviEnable = true;
    }
    #endregion

    #region デバッグメソッド
    // 画面描画時
    void OnGUI()
    {
        // The debug button appears only in debug builds and only once the page is idle, so it
        // cannot interrupt the opening or closing sequences.
        if (eSubTask != ESubTask.ESubTaskUpdate)
        {
            return;
        }

        if (Debug.isDebugBuild)
        {
            GUILayout.BeginArea(new Rect(0, 200, 100, 200));
            if (GUILayout.Button("DebugPage", GUILayout.Height(50)))
            {
                    Application.LoadLevel("Debug");
            }
            GUILayout.EndArea();
        }
    }

    #endregion

    // サブタスク
    private enum ESubTask
    {
        /// <summary>
        /// Listed in the order the opening sequence visits them, followed by the idle state and the
        /// closing chain. ESubTaskNum also serves as the parked state after a forced script.
        /// </summary>
        ESubTaskApiResult,
        ESubTaskFadeIn,
        ESubTaskStartUIAnime,
        ESubTaskStartUIAnimeEnd,
        ESubTaskLoginBonus,
        ESubTaskLoginBonusEnd,
        ESubTaskScript,
        ESubTaskScriptEnd,
        ESubTaskPopup,
        ESubTaskPopupEnd,
		ESubTaskResultGimmeStaminaPopup,		// ガミースタミナー送ったMateの表示
		ESubTaskResultGimmeStaminaPopupEnd,		// →ガミー終わり
        ESubTaskCampaign,
        ESubTaskCampaignEnd,
		ESubTaskRankPopup, // 称号のアップがあったかを確認
		ESubTaskRankPopupEnd, // 称号のアップポップアップの終了
		ESubTaskHouseRankPopup, // 部屋称号のアップがあったかを確認
		ESubTaskHouseRankPopupEnd, // 部屋称号のアップポップアップの終了
		ESubTaskClearTutorialLessonPopup,		// チュートリアルレッスンのクリア結果のポップアップ画面
		ESubTaskClearTutorialLessonPopupEnd,	// チュートリアルレッスンのクリア結果のポップアップ画面（待ち）
        ESubTaskInitEnd,
        ESubTaskUpdate,
        ESubTaskStartEndUIAnime,
        ESubTaskStartEndAnime,
        ESubTaskEndAnime,
        ESubTaskNextScene,
        ESubTaskNum,
    }

    /// <summary>
    /// One entry of gimme_success_data, filled by Utility.JsonToList. Only mid is used in this
    /// controller, to find the matching friend.
    /// </summary>
    public class GimmeStaminaMateData
    {
        public int sns_id;
        public string mid;
        public string last_name;
        public string first_name;

        public string Name{
            get {
                // Joins the family and given names with a space and adds さん. For example,
                // last_name "A" and first_name "B" gives "A Bさん".
                return string.Format("{0} {1}さん", last_name, first_name);
            }
        }
    }
}
