/*
 * Shows a festival mission screen for one of three mission kinds (love mission, love branch
 * mission or avatar mission) and drives it with a state machine that Update steps once per frame.
 * PreRequest queues two start calls. Their callbacks choose eMissionType and fill the UI through
 * one of the init methods, and the loveness callback raises requestCompletedFlag. OnExclusion
 * waits for that flag, then SubTaskApiResult shows the matching root and starts the intro
 * animation, after which the screen idles in ESubTaskUpdate. Button handlers act only in that idle
 * state: they queue more API calls, or set nextScene and start the exit animation, which ends in a
 * scene load.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using LitJson;
using System;
using UnityEngine;

public class Fes1stMissionTop : AttachUnitBehaviour
{

    /// <summary>
    /// Set in PreRequest and reused by every later AddPreRequest and SendRequests call, so
    /// PreRequest must run before any button handler that sends a request.
    /// </summary>
    private ApiRequest request;
    /// <summary>
    /// Raised only by the loveness/start callback, which runs on success and on server error.
    /// WaitPreRequestCompleted polls this flag.
    /// </summary>
    private bool requestCompletedFlag = false;

    /// <summary>
    /// Chosen by the start callbacks. It decides which root SubTaskApiResult shows and which intro
    /// animation plays. EMissionTypeNone hides the whole object.
    /// </summary>
    private EMissionType eMissionType = EMissionType.EMissionTypeNone;
    /// <summary>
    /// Starts in ESubTaskWaitForApi. Update has no case for that value, so nothing advances until
    /// SubTaskApiResult is called from the coroutine.
    /// </summary>
    private ESubTask eSubTask = ESubTask.ESubTaskWaitForApi;

    // シーン遷移先.
    private string nextScene = null;

    /// <summary>
    /// Compared with the response's mission_type string: "9" means no mission, "1" a love mission
    /// and "2" a love branch.
    /// </summary>
    private const string MISSION_TYPE_NONE = "9";
    private const string MISSION_TYPE_MISSION = "1";
    private const string MISSION_TYPE_BRANCH = "2";

    private enum EMissionType
    {
        EMissionTypeNone,
        EMissionTypeLaveness,
        EMissionTypeAvatar,
        EBranchTypeLaveness,
    }

    private enum ELoveMissionText
    {
        Clear,
        Current,
        Sub,
    }

    /// <summary>
    /// States for Update's switch. ESubTaskWaitForApi, ESubTaskWaitForDiaUse and ESubTaskNextScene
    /// do nothing per frame, so the screen stays in them until a callback changes eSubTask.
    /// </summary>
    private enum ESubTask
    {
        ESubTaskWaitForApi,
        ESubTaskWaitForDiaUse,
        ESubTaskApiResult,
        ESubTaskStartUIAnime,
        ESubTaskStartUIAnimeEnd,
        ESubTaskUpdate,
        ESubTaskDaiaToLoveEnd,
        ESubTaskAvatarBuy,
        ESubTaskAvatarBuyEnd,
        ESubTaskStartEndUIAnime,
        ESubTaskStartEndAnime,
        ESubTaskEndAnime,
        ESubTaskNextScene,
        ESubTaskNum
    }
   
    public GameObject commonBarPrefab = null;
    public GameObject customBannerPrefab = null;

    private CustomBannerController bannerCtrl;

    private bool loveFever = false;
    private bool clearMission = false;
    
    private EAvatarMissionStatus eAvatarMissionStatus;

    // デコレーターアニメーション格納用
    GameObject popupInstance;
	
    public string commonBarLoveMission;
    public string commonBarAvatarMission;
    public int commonBarFontSize;

    public UILabel[] uiLoveMissionText;
    public UILabel[] uiLoveBranchText;

    public Fes1stMissionTopAvatarBoxData[] uiAvatarBoxData;

    public Texture2D[] loveMissionTexture;
    public Texture2D[] avatarMissionTexture;
    public Texture2D[] bannerBtn;

    public Texture2D[] avatarBoxTexture;

    public GameObject loveMissionPopup;
    public Fes1stMissionTopBuyConfirmController avatarMissionPopup;
    private CommonBarController commonBarCtrl;

    public GameObject loveMissionRoot;
    public GameObject loveBranchRoot;

    public GameObject loveBranchMissionObject;
    public GameObject loveBranchClearObject;
    public GameObject loveMissionMissionObject;
    public GameObject loveMissionClearObject;

    public GameObject avatarMissionRoot;

    /// <summary>
    /// Passed to the love exchange popup as the diamond-to-love ratio.
    /// </summary>
    private int diamondToLoveRatio = 100;

    /// <summary>
    /// Route values parsed from story_branch_type in the mission params and sent as "route" by the
    /// clear requests. The normal route is also used for avatar clears.
    /// </summary>
    public int branchNormal;
    public int branchSweet;

    public UIStartEndAnimation uiLoveMissionMenuAnime;
    public UIStartEndAnimation uiAvatarMissionMenuAnime;
    public UIStartEndAnimation uiLoveBranchMenuAnime;
    /// <summary>
    /// Cleared once the first intro animation has finished. Later calls to SubTaskWaitInAnimeEnd
    /// then do nothing.
    /// </summary>
    private bool firstVisit = true;

    /// <summary>
    /// Guards all three init methods, so only the first one to run fills the UI. Any later init
    /// call returns at once, even though its callback may still overwrite eMissionType.
    /// </summary>
    private bool initMission = false;

    private Header header;

    /// <summary>
    /// True when the purchase was opened from the diamond button. SubTaskAvatarBuy sends how_to_buy
    /// as 1 when this is true and 2 when it is false.
    /// </summary>
    public bool AvatarDiaPopup = false;

    /// <summary>
    /// First avatar entry of the mission's NORMAL params, kept for the buy popups and the buy
    /// request's ITEM_ID.
    /// </summary>
    private JsonData missionAvatarData = null;

    /// <summary>
    /// Static, so it is shared by every instance. useDiamondParamResult writes it, and the popup
    /// callback sets it to false when zero diamonds are chosen. SubTaskDaiaToLoveEnd reads it to
    /// decide whether to show the result.
    /// </summary>
    private static bool diamomdLoveExchangeSuccess = true;

    // ダイヤ消費結果処理
    static public void useDiamondParamResult(JsonData data)
    {
        if ( data == null )
        {
            throw new Exception("useDiamondParamResult failed");
        }

        // Any result other than 0 marks the exchange as failed. A null response throws instead of
        // changing the flag.
        diamomdLoveExchangeSuccess = ( (int)data["result"] == 0 );
    }

    /// <summary>
    /// Request parameter carrying the chosen count, with usage fixed at 5.
    /// </summary>
    private class UseDiamondParam : SnsId
    {
        public int count;
        public int usage;

        public UseDiamondParam( int count )
            : base()
        {
            this.usage = 5;
            this.count = count;
        }
    }

    public override void OnExclusion()
    {
        // The wait runs as a coroutine so that OnExclusion returns immediately. The screen is set
        // up only after the loveness response has been handled.
        base.OnExclusion();

        // フラグするっとまとめて待つと、リクエストは前後してくる組み合わせが期待できず、空のレスポンスがレスポンス05に到着してしまう.
        // Log: [コール]for __main__() __main__.py:212 | {"__status":"400","result":{"user":{}}}
        // リクエストを分割して前から順番にリクエストが到着し、(おそらく)末尾リクエストの到着タイミングで全て終わっている
        // とすることで、適切な順序でサーバーに到着することを期待する
        StartCoroutine(WaitPreRequestCompleted());
    }
    /// <summary>
    /// Polls once per frame, so it can run for many frames, until the love start response has
    /// been handled.
    /// </summary>
    IEnumerator WaitPreRequestCompleted()
    {
        // 終了待ち
        while (requestCompletedFlag == false) yield return null;
		
        // Api内の処理で前提条件を満たしている場合に、次の処理を行う
        SubTaskApiResult();
    }


    protected override void Awake()
    {
        base.Awake();

        // Subscribing here means the common bar's button runs OnBackButton, which goes through the
        // same idle-state guard as the other buttons.
        commonBarCtrl = commonBarPrefab.GetComponent<CommonBarController>();
        commonBarCtrl.OnBtnEvent += OnBackButton;
        bannerCtrl = customBannerPrefab.GetComponent<CustomBannerController>();
    }
	
    protected override void Update()
    {
        base.Update();

        // Each handler that finishes its step assigns the next state, so one step runs per frame.
        // Example: ESubTaskStartEndUIAnime hides the bar, then ESubTaskStartEndAnime waits for it,
        // then ESubTaskEndAnime loads the scene.
        switch (eSubTask)
        {
            case ESubTask.ESubTaskApiResult:
                SubTaskApiResult();
                break;

            case ESubTask.ESubTaskStartUIAnime:
                SubTaskStartUIAnime();
                break;

            case ESubTask.ESubTaskStartUIAnimeEnd:
                SubTaskStartUIAnimeEnd();
                break;

            case ESubTask.ESubTaskUpdate:
                SubTaskWaitInAnimeEnd();
                break;

            case ESubTask.ESubTaskDaiaToLoveEnd:
                SubTaskDaiaToLoveEnd();
                break;

            case ESubTask.ESubTaskAvatarBuy:
                SubTaskAvatarBuy();
                break;

            case ESubTask.ESubTaskAvatarBuyEnd:
                SubTaskAvatarBuyEnd();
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
                // 終了待ち
                break;
        }
    }

    /// <summary>
    /// Runs every frame while the screen is idle, but only blocks work during the first visit. It
    /// waits for the love menu intro when BootType is 0, and for the avatar menu intro otherwise.
    /// </summary>
    void SubTaskWaitInAnimeEnd()
    {
        if ( true == firstVisit )
        {
            MissionStartManager.EBootType eType = MissionStartManager.I.BootType;

            if ( 0 == eType )
            {
                // インアニメ待ち
                if (uiLoveMissionMenuAnime.IsPlay() == true)
                {
                    return;
                }
            }
            else
            {
                // インアニメ待ち
                if (uiAvatarMissionMenuAnime.IsPlay() == true)
                {
                    return;
                }
            }

            // Reached only when the chosen intro animation has stopped playing, so every later
            // frame skips the whole check.
            firstVisit = false;
        }
    }

    // プレ通信を追加する.
    public override void PreRequest(ApiRequest request)
    {
        // Stored so that later purchase and clear requests are queued on the same request object.
        this.request = request;

        // Avatar mission start. It sets EMissionTypeAvatar only when mission_type is not "9" and
        // mission_params is present. A clear_flag of "1" resets the type to none.
        AddPreRequest(this.request, "/fes1st/mission/avatar/start", null, (ApiRequest.Response response) =>
        {
            // サーバーエラー.
            if (response.data["result"].ToString() != "0") {
                // On a server error this returns before any state is set.
                Utility.ASSERT_MESS(false, response.data["error_msg"].ToString());
                return;
            }

            // clear_flag is optional: when the key is missing, the mission counts as not yet
            // cleared.
            if (response.data.Keys.Contains("clear_flag") && response.data["clear_flag"].ToString() == "1"){
                // クリア済み
                eMissionType = EMissionType.EMissionTypeNone;
            }
            else{
                JsonData missionParams;

                if (response.data["mission_type"].ToString() != MISSION_TYPE_NONE){
                    if (response.data.TryGetValue("mission_params", out missionParams)){
                        eMissionType = EMissionType.EMissionTypeAvatar;
                        initAvatarMission(missionParams);
                    }
                }
            }
        });

        // Loveness mission start. Whatever it decides about eMissionType is applied after the
        // avatar callback if it runs later, and it ends by raising requestCompletedFlag.
        AddPreRequest(this.request, "/fes1st/mission/loveness/start", null, (ApiRequest.Response response) =>
        {
            // サーバーエラー.
            if (response.data["result"].ToString() != "0") {
                Utility.ASSERT_MESS(false, response.data["error_msg"].ToString());
                // The flag is raised on error too, so the waiting coroutine still finishes. With
                // the type left unchanged, SubTaskApiResult then decides what to show.
                requestCompletedFlag = true;
                return;
            }

            if (response.data.Keys.Contains("clear_flag") && response.data["clear_flag"].ToString() == "1"){
                // クリア済み
                eMissionType = EMissionType.EMissionTypeNone;
            }
            else{
                JsonData missionParams;

                if (response.data["mission_type"].ToString() != MISSION_TYPE_NONE){
                    if (response.data.TryGetValue("mission_params", out missionParams)){
                        // Type "1" builds the love mission panel and "2" the branch panel. Any
                        // other value besides "9" leaves eMissionType as it was.
                        if ( response.data["mission_type"].ToString() == MISSION_TYPE_MISSION){
                            eMissionType = EMissionType.EMissionTypeLaveness;
                            initLoveMission(missionParams);
                        }
                        else if ( response.data["mission_type"].ToString() == MISSION_TYPE_BRANCH){
                            eMissionType = EMissionType.EBranchTypeLaveness;
                            initLoveBranch(missionParams);
                        }
                        
                    }
                }
            }

            // フラグするっとまとめて待つと、リクエストは前後してくる組み合わせが期待できず、空のレスポンスがレスポンス05に到着してしまう.
            // Log: [コール]for __main__() __main__.py:212 | {"__status":"400","result":{"user":{}}}
            // リクエストを分割して前から順番にリクエストが到着し、(おそらく)末尾リクエストの到着タイミングで全て終わっている
            // とすることで、適切な順序でサーバーに到着することを期待する

            requestCompletedFlag = true;
        });
    }

    // APIが戻り次第、次の行動を行い時、あるいはLoadsLevel直前処理が終了した際に呼ばれる
    void SubTaskApiResult()
    {
        // Exactly one of the three roots is made active for the chosen kind.
        if (eMissionType == EMissionType.EMissionTypeLaveness)
        {
            loveMissionRoot.SetActive(true);
            avatarMissionRoot.SetActive(false);
            loveBranchRoot.SetActive(false);
        }
        else if (eMissionType == EMissionType.EMissionTypeAvatar)
        {
            loveMissionRoot.SetActive(false);
            avatarMissionRoot.SetActive(true);
            loveBranchRoot.SetActive(false);
        }
        else if (eMissionType == EMissionType.EBranchTypeLaveness)
        {
            loveMissionRoot.SetActive(false);
            avatarMissionRoot.SetActive(false);
            loveBranchRoot.SetActive(true);
        }
        else
        {
            // ミッションなしで、表示する必要なし.
            gameObject.SetActive(false);
            // Returning here skips OffExclusion and leaves eSubTask in ESubTaskWaitForApi, so
            // Update never advances a hidden screen.
            return;
        }

        // 排他の終了を通知する
        OffExclusion();

        // Called once, from WaitPreRequestCompleted, unless eSubTask is set to ESubTaskApiResult,
        // in which case Update calls it every frame.
        eSubTask = ESubTask.ESubTaskStartUIAnime;
    }

    void SubTaskStartUIAnime()
    {
        commonBarCtrl.ShowAnime();

        if (eMissionType == EMissionType.EMissionTypeLaveness)
        {
            // A love mission that is already cleared plays the menu's end animation instead of its
            // intro.
            if (clearMission == true)
            {
                GameUtility.PlayUIEndAnime(uiLoveMissionMenuAnime);
            }
            else
            {
                GameUtility.PlayUIStartAnime(uiLoveMissionMenuAnime);
            }
        }
        else if (eMissionType == EMissionType.EMissionTypeAvatar)
        {
            GameUtility.PlayUIStartAnime(uiAvatarMissionMenuAnime);
        }
        else if (eMissionType == EMissionType.EBranchTypeLaveness)
        {
            GameUtility.PlayUIStartAnime(uiLoveBranchMenuAnime);
        }
        else
        {
            // Reached only with no mission type. eSubTask is left unchanged here, so Update calls
            // this again on the next frame.
            UnityEngine.Debug.LogError("想定外の動作");
            return;
        }
        eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;
    }

    /// <summary>
    /// Moves on after one frame without waiting. The actual wait for the intro happens in
    /// SubTaskWaitInAnimeEnd.
    /// </summary>
    void SubTaskStartUIAnimeEnd()
    {
        eSubTask = ESubTask.ESubTaskUpdate;
    }

    private void SubTaskDaiaToLoveEnd()
    {
        // On failure, neither the popup nor the labels change, and the screen simply returns to
        // idle.
        if ( diamomdLoveExchangeSuccess )
        {
            // ポップアップ生成
            CreatePopUp();

            // テキスト設定
            int clear = MissionStartManager.I.LoveClear;
            // Values come from MissionStartManager rather than from the start response, so the
            // labels reflect whatever that manager holds now.
            int current = MissionStartManager.I.LoveCurrent;
            int sub = clear - current;

            // Clamped so that overshooting the target shows 0 remaining. Example: clear 500 and
            // current 620 give -120, which is shown as 0.
            if (sub <= 0)
            {
                sub = 0;
            }
            
            this.uiLoveMissionText[(int)ELoveMissionText.Clear].text = clear.ToString();
            this.uiLoveMissionText[(int)ELoveMissionText.Current].text = current.ToString();
            this.uiLoveMissionText[(int)ELoveMissionText.Sub].text = sub.ToString();
        }

        eSubTask = ESubTask.ESubTaskUpdate;
    }

    /// <summary>
    /// Queues the avatar purchase. The how_to_buy value follows AvatarDiaPopup, and the item id
    /// comes from missionAvatarData.
    /// </summary>
    void SubTaskAvatarBuy()
    {
        // 通信リクエストを追加する.
        AddPreRequest(request, "/shop/avatar/buy", new Dictionary<string, int>{ 
            {"m_avatar_item_id", int.Parse(missionAvatarData["ITEM_ID"].ToString())}, 
            {"avatar_type", 1},
            {"how_to_buy", (AvatarDiaPopup == true)?1:2},
            }, (ApiRequest.Response response) =>
            {
                // Set before the result check, so the end popup is shown even after a server
                // error.
                eSubTask = ESubTask.ESubTaskAvatarBuyEnd;

                // サーバーエラー.
                if (response.data["result"].ToString() != "0")
                {
                    Utility.ASSERT_MESS(false, response.data["error_msg"].ToString());
                    return;
                }

                // A purchase that completes the mission loads the clear scene directly, without
                // the exit animation.
                if (response.data["mission_clear"].ToString() == "1")
                {
                    Application.LoadLevel("Fes1stMissionClear");
                }

            });
        StartCoroutine(request.SendRequests());

        // Leaving ESubTaskAvatarBuy stops Update from queuing the purchase again on the next
        // frame.
        eSubTask = ESubTask.ESubTaskWaitForApi;
    }

    void SubTaskAvatarBuyEnd()
    {
        // The popup's button runs OnNormalAvatarMissionClear, which needs eSubTask to be
        // ESubTaskUpdate. That is set just below, before any press can happen.
        avatarMissionPopup.showEnd(delegate (ScriptPopupButton btn)
        {
            OnNormalAvatarMissionClear();
        });

        eSubTask = ESubTask.ESubTaskUpdate;
    }

    void SubTaskStartEndUIAnime()
    {
        commonBarCtrl.HideAnime();
        eSubTask = ESubTask.ESubTaskStartEndAnime;
    }
	
    /// <summary>
    /// Polls each frame until the common bar's hide animation ends.
    /// </summary>
    void SubTaskStartEndAnime()
    {
        if (commonBarCtrl.IsAnime() == true)
        {
            return;
        }
        eSubTask = ESubTask.ESubTaskEndAnime;
    }

    void SubTaskEndAnime()
    {
        // The state changes before the load, so no further step runs while the next scene is
        // loading.
        eSubTask = ESubTask.ESubTaskNextScene;
        Application.LoadLevel(nextScene);
    }

    /// <summary>
    /// Fills the love mission panel from the NORMAL entry of the mission params. It shows the clear
    /// or mission object depending on mission_clear, and sets the bar text, banners and love
    /// counts.
    /// </summary>
    void initLoveMission(JsonData missionParams)
    {
        if (initMission)
        {
            return;
        }

        // ミッション取得で初期化データに格納する.
        if (missionParams["NORMAL"]["mission_clear"].ToString() == "1")
        {
            clearMission = true;
            loveMissionClearObject.SetActive(true);
            loveMissionMissionObject.SetActive(false);
        }
        else
        {
            loveMissionClearObject.SetActive(false);
            loveMissionMissionObject.SetActive(true);
        }

        // 共通情報を初期化する.

        branchNormal = int.Parse(missionParams["NORMAL"]["story_branch_type"].ToString());
        commonBarCtrl.SetText(commonBarLoveMission, commonBarFontSize, NGUIText.Alignment.Center);

        // The banner array has as many slots as loveMissionTexture. Skipped textures leave null
        // slots at the end, not a shorter array.
        int textureLength = loveMissionTexture.Length;

        int count = 0;
        Texture2D[] bannerTexture = new Texture2D[textureLength];

        for (int i = 0; i < textureLength; ++i)
        {
            // Index 0 is used only when loveFever is true. Example: with three textures and
            // loveFever false, the banner array is [tex1, tex2, null].
            if (i == 0 && loveFever == false)
            {
                continue;
            }
            bannerTexture[count] = loveMissionTexture[i];
            count++;
        }

        // バナーを配置する.
        bannerCtrl.InitBanner(bannerTexture, bannerBtn[0], bannerBtn[1]);

        // The count labels show target, current and remaining love, with the remaining value
        // clamped at 0.
        int clear = int.Parse(missionParams["NORMAL"]["clear_loveness"].ToString());
        int current = int.Parse(missionParams["NORMAL"]["user_loveness"].ToString());
        int sub = clear - current;

        if (sub <= 0)
        {
            sub = 0;
        }
        uiLoveMissionText[(int)ELoveMissionText.Clear].text = clear.ToString();
        uiLoveMissionText[(int)ELoveMissionText.Current].text = current.ToString();
        uiLoveMissionText[(int)ELoveMissionText.Sub].text = sub.ToString();

        // Set last, so a failed parse earlier leaves the guard open for another init call.
        initMission = true;
    }

    /// <summary>
    /// Same flow as initLoveMission, but the clear state, counts and labels come from the SWEET
    /// entry and go to uiLoveBranchText. It reads both branch routes.
    /// </summary>
    void initLoveBranch(JsonData missionParams)
    {

        if (initMission)
        {
            return;
        }

        // ミッション取得で初期化データに格納する.
        if (missionParams["SWEET"]["mission_clear"].ToString() == "1")
        {
            clearMission = true;
            loveBranchClearObject.SetActive(true);
            loveBranchMissionObject.SetActive(false);
        }
        else
        {
            loveBranchClearObject.SetActive(false);
            loveBranchMissionObject.SetActive(true);
        }

        // 共通情報を初期化する.
        branchNormal = int.Parse(missionParams["NORMAL"]["story_branch_type"].ToString());
        // Used by OnSweetLoveMissionClear as its route.
        branchSweet = int.Parse(missionParams["SWEET"]["story_branch_type"].ToString());

        commonBarCtrl.SetText(commonBarLoveMission, commonBarFontSize, NGUIText.Alignment.Center);

        int textureLength = loveMissionTexture.Length;

        int count = 0;
        Texture2D[] bannerTexture = new Texture2D[textureLength];

        for (int i = 0; i < textureLength; ++i)
        {
            if (i == 0 && loveFever == false)
            {
                continue;
            }
            bannerTexture[count] = loveMissionTexture[i];
            count++;
        }

        // バナーを配置する.
        bannerCtrl.InitBanner(bannerTexture, bannerBtn[0], bannerBtn[1]);

        // Example: clear 300 and current 120 show 300, 120 and 180 remaining.
        int clear = int.Parse(missionParams["SWEET"]["clear_loveness"].ToString());
        int current = int.Parse(missionParams["SWEET"]["user_loveness"].ToString());
        int sub = clear - current;

        if (sub <= 0)
        {
            sub = 0;
        }
        uiLoveBranchText[(int)ELoveMissionText.Clear].text = clear.ToString();
        uiLoveBranchText[(int)ELoveMissionText.Current].text = current.ToString();
        uiLoveBranchText[(int)ELoveMissionText.Sub].text = sub.ToString();

        initMission = true;
    }

    /// <summary>
    /// Sets up the avatar panel from the first avatar in NORMAL's avatar list, then starts loading
    /// its thumbnail.
    /// </summary>
    void initAvatarMission(JsonData missionParams)
    {
        if (initMission)
        {
            return;
        }

        // 共通情報を初期化する
        commonBarCtrl.SetText(commonBarAvatarMission, commonBarFontSize, NGUIText.Alignment.Center);
        bannerCtrl.InitBanner(avatarMissionTexture, bannerBtn[0], bannerBtn[1]);

        // ミッション取得で初期化データに格納する.
        branchNormal = int.Parse(missionParams["NORMAL"]["story_branch_type"].ToString());

        // Only element 0 is read, so the list must not be empty. Only box 0 in uiAvatarBoxData is
        // filled.
        missionAvatarData = missionParams["NORMAL"]["avatar"][0];
        uiAvatarBoxData[0].SetBoxData(missionAvatarData);

        // Set before the thumbnail load starts, unlike the love init methods, which set it at the
        // very end.
        initMission = true;

        List<AvatarUtility.LoadItem> datas = new List<AvatarUtility.LoadItem>();
        // The thumbnail URL is built from the item id and loaded into box 0's texture by a
        // coroutine.
        string imageURL = AvatarManager.GetThumbnailImageUrl(int.Parse(missionAvatarData["ITEM_ID"].ToString()));
        datas.Add(new AvatarUtility.LoadItem { imageURL = imageURL, texture = uiAvatarBoxData[0].avatarTexture });

        UITexture[] avatarTextures = { uiAvatarBoxData[0].avatarTexture };
        StartCoroutine(AvatarUtility.LoadImage(datas, avatarTextures, null, false));
    }

    public void OnDanceButton()
    {

        // All scene-changing buttons need the idle state. This blocks double presses while an exit
        // or a purchase is in progress.
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            nextScene = "Fes1stBattleTop";
        }
    }
	
    public void OnBackButton()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            nextScene = "Fes1stMyPage";
        }
    }

    // ダイヤをラブ変換ボタン.

    /// <summary>
    /// ラブ度変換ミッションのダイレクトの処理
    /// </summary>
    public void OnLoveMissionDaiaToLove()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            // Remaining love is passed unclamped here. Example: clear 500 and current 620 pass
            // -120.
            PopupUtility.ShowLoveMission(loveMissionPopup, OnCallbackPopupDaiaToLove, MissionStartManager.I.LoveClear - MissionStartManager.I.LoveCurrent, MissionStartManager.I.LoveCurrent, diamondToLoveRatio,UserManager.I.Me.Jewel);
        }
    }

    private void OnCallbackPopupDaiaToLove(ScriptPopupButton btn, int count)
    {
        switch (btn)
        {
            case ScriptPopupButton.Button_1:
                // Choosing zero marks the exchange as failed and goes straight to
                // ESubTaskDaiaToLoveEnd, which then only returns to idle.
                if (count == 0)
                {
                    diamomdLoveExchangeSuccess = false;
                    eSubTask = ESubTask.ESubTaskDaiaToLoveEnd;
                }
                else
                {
                    // Update has no case for this state, so the screen stays here until something
                    // else changes eSubTask.
                    eSubTask = ESubTask.ESubTaskWaitForDiaUse;
                }

                break;

            // Button_2 only hides the popup, and Button_3 does nothing. Neither changes eSubTask.
            case ScriptPopupButton.Button_2:
                loveMissionPopup.GetComponent<Popup3DAnimator>().hidePopup();
                break;

            case ScriptPopupButton.Button_3:
                // 何もしない.
                break;
        }
    }

    /// <summary>
    /// Only the Yes case is checked, and it does nothing.
    /// </summary>
    private void OnCallbackPopupNoneDaia(ScriptPopupButton button)
    {
        if (button == ScriptPopupButton.Yes)
        {
            // 特になし.
        }
    }


    /// <summary>
    /// ラブ度変換ミッションクリア報酬獲得処理
    /// </summary>
    public void OnNormalLoveMissionClear()
    {

        // 通信リクエストを追加する.
        AddPreRequest(request, "/fes1st/mission/loveness/clear", new Dictionary<string, int> { { "route", branchNormal } }, (ApiRequest.Response response) =>
        {
            // サーバーエラー.
            if (response.data["result"].ToString() != "0")
            {
                // Unlike the idle-guarded buttons, this handler queues and sends a request on
                // every call.
                Utility.ASSERT_MESS(false, response.data["error_msg"].ToString());
                return;
            }

            // The clear scene is loaded directly here, without the exit animation used by the
            // avatar clear.
            if (response.data["mission_clear"].ToString() == "1")
            {
                Application.LoadLevel("Fes1stMissionClear");
            }
        });
        StartCoroutine(request.SendRequests());
    }

   

    /// <summary>
    /// Same as OnNormalLoveMissionClear, but sends branchSweet as the route.
    /// </summary>
    public void OnSweetLoveMissionClear()
    {
        // 通信リクエストを追加する.
        AddPreRequest(request, "/fes1st/mission/loveness/clear", new Dictionary<string, int> { { "route", branchSweet } }, (ApiRequest.Response response) =>
        {
            // サーバーエラー.
            if (response.data["result"].ToString() != "0")
            {
                Utility.ASSERT_MESS(false, response.data["error_msg"].ToString());
                return;
            }

            if (response.data["mission_clear"].ToString() == "1")
            {
                Application.LoadLevel("Fes1stMissionClear");
            }
        });
        StartCoroutine(request.SendRequests());
    }

    /// <summary>
    /// Opens the purchase popup in diamond mode. The name, price and item id are read from
    /// missionAvatarData.
    /// </summary>
    public void OnAvatarMissionAvatarBuyDaia()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            AvatarDiaPopup = true;
            // Daia and Coin are expected as numeric strings. int.Parse throws on any other value.
            avatarMissionPopup.showDiamondBuy(missionAvatarData["NAME"].ToString(), UserManager.I.Me.Jewel, int.Parse(missionAvatarData["Daia"].ToString()), int.Parse(missionAvatarData["ITEM_ID"].ToString()), OnCallbackAvatarBuy);
        }
    }

    public void OnAvatarMissionAvatarBuyCoin()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            AvatarDiaPopup = false;
            avatarMissionPopup.showCoinBuy(missionAvatarData["NAME"].ToString(), UserManager.I.Me.Coin, int.Parse(missionAvatarData["Coin"].ToString()), int.Parse(missionAvatarData["ITEM_ID"].ToString()), OnCallbackAvatarBuy);
        }
    }
    
    /// <summary>
    /// Only Yes moves the state machine. The next Update then runs SubTaskAvatarBuy.
    /// </summary>
    private void OnCallbackAvatarBuy(ScriptPopupButton button)
    {
        if (button == ScriptPopupButton.Yes)
        {
            eSubTask = ESubTask.ESubTaskAvatarBuy;
        }
    }

    /// <summary>
    /// Goes to the Closet scene through the exit animation, the same way
    /// OnNormalChangeAvatarMissionClear does.
    /// </summary>
    public void OnSweetChangeAvatarMissionClear()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            nextScene = "Closet";
        }
    }

    // アバター衣装の着替え
    public void OnNormalAvatarMissionClear()
    {
        // The request is sent while eSubTask stays ESubTaskUpdate, so another press before the
        // response queues a second clear request.
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {       
            // 通信リクエストを追加する.
            AddPreRequest(request, "/fes1st/mission/avatar/clear", new Dictionary<string, int> { { "route", branchNormal } }, (ApiRequest.Response response) =>
            {
                // サーバーエラー.
                if (response.data["result"].ToString() != "0")
                {
                    Utility.ASSERT_MESS(false, response.data["error_msg"].ToString());
                    return;
                }

                if (response.data["mission_clear"].ToString() == "1")
                {
                    // A mission clear leaves through the exit animation to the clear scene, not
                    // through a direct load.
                    eSubTask = ESubTask.ESubTaskStartEndUIAnime;
                    nextScene = "Fes1stMissionClear";
                }

            });
            StartCoroutine(request.SendRequests());
        }
    }

    // アバターの着替え服にいく
    public void OnNormalChangeAvatarMissionClear()
    {
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            nextScene = "Closet";
        }
    }

    // 文章にラブ度表記があるため、同時に表示して修正
    public void CreatePopUp()
    {
        // Destroy前にnoneチェック.
        if (null != popupInstance)
        {
            // At most one result popup exists at a time; an older one is destroyed first.
            Destroy(popupInstance);
        }

        // The message is built with Format but has no placeholders.
        string messageBody = string.Format("[000000]ラブ度に変換しました[-]");

        // ポップアップを作成.
        popupInstance = PopupUtility.ShowAutoPopup(" ", messageBody, 18, 70, delegate (ScriptPopupButton btn)
        {
            // Pressing the popup's button reloads the scene that is currently loaded.
            Application.LoadLevel(Application.loadedLevelName);
        }
        );
    }
}
