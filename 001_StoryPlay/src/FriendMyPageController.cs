/*
 * Runs the scene that shows another user's house page. Awake builds the header, fade and footer
 * and sets the buttons from the profile in FriendMyPageStartManager. Update then steps through
 * ESubTask: it waits for the house and the chibi sprites, fades in, plays the header and footer
 * animations, and then idles. Button handlers queue API requests. OnJsonParsed uses requestType to
 * choose the popup for each reply, and until the idle state it rebuilds the chibi avatars instead.
 * Closet and inside/outside switches run inside FadeTransition and move the chibis between house
 * layers.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendMyPageController : SceneController
{
    [SerializeField]
    HouseClosetSharedUI sharedUI = null;
    [SerializeField]
    HouseMainUI mainUI = null;
    [SerializeField]
    HouseClosetUI closetUI = null;
    [SerializeField]
    private HouseAvatarUnit houseAvatar = null;
    [SerializeField]
    private GameObject houseAvatarObject = null;
    [SerializeField]
    private new float mainHouseOffsetY = -70;
    [SerializeField]
    private float closetHouseOffsetY = 0;

    [SerializeField]
    private UILabel uiHouseTitle = null;

    //-------------------------------------------

    public GameObject headerPrefab;
    public GameObject footerPrefab;
    public GameObject fadePrefab;
    /// <summary>
    /// Indexed by EBtn, so it needs at least three entries in the order greet, board, friend
    /// request.
    /// </summary>
    public GameObject[] btn;

    /// <summary>
    /// OnNextFriend is subscribed to this popup in Start.
    /// </summary>
    public GreetPopup             greetPopup;
    public FriendPopup            friendPopup;
    /// <summary>
    /// OnFriendRequestBtn is subscribed to this popup in Start.
    /// </summary>
    public FriendConfirmPopup     friendConfirmPopup;

    [SerializeField]
    private AvatarChibiManager avatarChibiManager = null; //チビキャラ

    //--------------------------------

    enum ESubTask
    {
        ESubTaskApiResult,
        ESubTaskFadeIn,			// FadeIn 中
        ESubTaskStartUIAnime,
        ESubTaskUpdate,
        ESubTaskViewPopup,
        ESubTaskFriendRequestEndPopup,
        ESubTaskError,
        ESubTaskRequestFailed,
        
        ESubTaskNum,
    };

    enum EBtn
    {
        EGreet,     //ご挨拶
	    EBoard,     //掲示板
        EFriend,    //仲間申請
        
        ENum
    };

    /// <summary>
    /// Records which request OnJsonParsed should answer once the page is in ESubTaskUpdate.
    /// </summary>
    enum ERequest
    {
        None,

        EGreet,
        EFriendRequest
    }

    //-----------------------------

    private ESubTask eSubTask;
    private bool isCloset;
    private ERequest requestType;
    /// <summary>
    /// Set by CalcChibiAvatar and both position-swap methods to the visitor anchor of the side now
    /// shown.
    /// </summary>
    Transform hisAvatarTrans = null;    // 閲覧中のキャラの配置位置.
    /// <summary>
    /// Goes up by one before each chibi creation coroutine starts and down in OnChibiLoaded.
    /// SubTaskApiResult waits while it is above zero.
    /// </summary>
    private int chibiLoadedCounter = 0; // ミニキャラ読み込み用カウンター.

    protected override void Awake()
    {
        base.Awake();

        // The header, fade and footer are all parented to the object named "Camera".
        Transform camera = GameObject.Find("Camera").transform; // カメラの位置.

        //Header prefab
        var header = GameUtility.GameInstantiate(headerPrefab, "Header", camera, new Vector3(0f, 50f, 0f), Vector3.one);
        Header h = header.GetComponent<Header>();
        h.eBtnType = Header.EButtonType.Help;
        h.enableOnOffButton = false;


        //ヘルプURL設定
        h.SetHelpUrl (WebViewConfig.WEBVIEW_FRIEND_MYPAGE);

        //--------------------------

        houseAvatar.ViewSnsId = FriendMyPageStartManager.I.GetViewSnsId;
        
        // Asks for the status of the viewed id, which is the same id given to houseAvatar above.
        UserStatusManager.I.GetUserStatus (FriendMyPageStartManager.I.GetViewSnsId);

        uiHouseTitle.text = FriendMyPageStartManager.I.Name + "さんのページ";

        // When FriendEnable is true, greeting replaces the friend request button. Otherwise
        // greeting is hidden, and the request button shows only if AlreadyFriendFlag is false.
        if( FriendMyPageStartManager.I.FriendEnable)
        {
            btn[ (int)EBtn.EFriend].SetActive( false);
            btn[ (int)EBtn.EGreet].SetActive( true);
        }
        else
        {
            if( FriendMyPageStartManager.I.AlreadyFriendFlag)
            {
                 // 仲間の場合は非表示
                btn[ (int)EBtn.EFriend].SetActive( false);
            }
            else
            {
                // 仲間じゃない時は表示
                btn[ (int)EBtn.EFriend].SetActive( true);
            }
            btn[ (int)EBtn.EGreet].SetActive( false);
        }

        //フェード再生成
        GameUtility.GameInstantiate(fadePrefab, "FadeController", camera, new Vector3(0, 0, -1000), new Vector3(Screen.width, Screen.height, 1));

        //フッタ再生成
        GameUtility.GameInstantiate(footerPrefab, "Footer", camera, new Vector3(0f, -115f, 0f), Vector3.one);
    }

    protected override void Start()
    {
        // Every visit to the page starts by waiting in SubTaskApiResult.
        eSubTask = ESubTask.ESubTaskApiResult;
        base.Start();
        headerObject.SetActiveHelp(true);
        headerObject.SetActiveNews(false);

        collider.enabled = false;
        isCloset = false;
        // These callbacks connect the shared house UI to the fade-wrapped mode switches below.
        sharedUI.OnHouseBack = OnHouseBack;
        mainUI.OnHouseSwitchMode = OnHouseSwitchMode;
        mainUI.OnHouseCoordinate = OnHouseCoordinate;

        greetPopup.OnBtnEvent += OnNextFriend;
        friendConfirmPopup.OnBtnEvent += OnFriendRequestBtn;
    }

    /// <summary>
    /// While the page is idle, a reply is treated as the result of the greet or friend request; in
    /// every other state each reply rebuilds the chibis.
    /// </summary>
    protected override void OnJsonParsed()
    {
        base.OnJsonParsed();

        // If requestType is None, nothing changes here.
        if( eSubTask == ESubTask.ESubTaskUpdate)
        {
            if( this.requestType == ERequest.EGreet)
            {
                eSubTask = ESubTask.ESubTaskViewPopup;
            }
            else if( this.requestType == ERequest.EFriendRequest)
            {
                eSubTask = ESubTask.ESubTaskFriendRequestEndPopup;
            }
        }
        else
        {
            CalcChibiAvatar();
        }
    }

    //-------------------------------------------

    void OnHouseBack()
    {
        // Back leaves the closet first. Only a press outside the closet leaves the scene.
        if (isCloset)
        {
            ChangeClosetMode(false);
        }
        else
        {
            GameSceneController.loadBackScene();
        }
    }

    void OnHouseSwitchMode(bool isInterior)
    {
        SwitchSide(isInterior);
    }

    void OnHouseCoordinate()
    {
        ChangeClosetMode(true);
    }

    void OcClose()
    {
    }

    void ChangeClosetMode(bool closet)
    {
        // The UI swap runs while the screen is faded out, so the switch is never seen.
        StartCoroutine(FadeTransition(() =>
        {
            mainUI.ChangeClosetMode(!closet);
            footerObject.gameObject.SetActive(!closet);
            closetUI.gameObject.SetActive(closet);

            // キャラの位置設定.
            SetHouseAvatarPosition(closet);

            isCloset = closet;
            // An exterior house gives false and an interior house gives true, matching the
            // argument SwitchSide passes.
            closetUI.SwitchClosetMode(houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior ? false : true);
            if (isCloset)
            {
                // Makes the same category call that SwitchSide makes, so the closet list reloads.
                closetUI.OnCategoryButton(10, HouseClosetUI.ESortType.None, null);
            }
        }));
    }

    void SetVisible()
    {
    }

    void SwitchSide(bool inside)
    {
        StartCoroutine(FadeTransition(() =>
        {
            // The button follows the inside argument, but DisplayMode is flipped whatever inside
            // says. The call relies on inside matching the new mode.
            mainUI.SetHouseButton(inside);
            houseAvatar.DisplayMode = houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior ?
                                    HouseAvatarUnit.Mode.Interior : HouseAvatarUnit.Mode.Exterior;

            // キャラの配置位置をかえる.
            ChangeAvatarPosition( houseAvatar.DisplayMode);

            if (isCloset)
            {
                closetUI.SwitchClosetMode(inside);
                closetUI.OnCategoryButton(10, HouseClosetUI.ESortType.None, null);
            }
        }));
    }

    /// <summary>
    /// Fades out over 0.3 s and waits until it ends, then runs action and fades back in over 0.3 s.
    /// The collider is on for the whole transition and is turned off only after the fade-in ends.
    /// </summary>
    System.Collections.IEnumerator FadeTransition(System.Action action)
    {
        collider.enabled = true;
        FadeController.FadeOut(0.3f,false);
        while (FadeController.IsExecFade())
        {
            yield return null;
        }
        action();
        FadeController.FadeIn(0.3f);
        while (FadeController.IsExecFade())
        {
            yield return null;
        }
        collider.enabled = false;
    }
    //--------------------------------------------------

    public class RequestParams : SnsId
    {
        /// <summary>
        /// Carries the viewed SNS id as the target of the friend request.
        /// </summary>
        public int request_sns_id;
        public RequestParams(int id)
        {
            this.request_sns_id = id;
        }
    }

    //--------------------------------------------------

    protected override void Update()
    {
        base.Update();

        switch( eSubTask)
        {
        case ESubTask.ESubTaskApiResult:
            SubTaskApiResult();
            break;

        case ESubTask.ESubTaskFadeIn:
            SubTaskFadeIn();
            break;

        case ESubTask.ESubTaskStartUIAnime:
            SubTaskStartUIAnime();
            break;

        case ESubTask.ESubTaskUpdate:
            break;

        case ESubTask.ESubTaskViewPopup:
            SubTaskViewPopup();
            break;

        case ESubTask.ESubTaskFriendRequestEndPopup:
            SubTaskFriendRequestEndPopup();
            break;

        case ESubTask.ESubTaskRequestFailed:
            // Waits for the closing animation of the confirm popup, started in OnFriendRequestBtn.
            // Then it removes the blocker, shows the limit error and returns to idle.
            if( this.friendConfirmPopup.IsAnimation == false)
            {
                UIUtility.HideBlocker();

                FriendDataManager.ShowFriendRequestErrorPopup();
                
                eSubTask = ESubTask.ESubTaskUpdate;
            }
            break;
        }
    }

    /// <summary>
    /// The OK handler sends the player to the top scene. The state becomes ESubTaskError, so Update
    /// runs no later steps and sends no requests.
    /// </summary>
    private void RaiseImageLoadError()
    {
        // エラーの場合は指定のポップを表示する
        ScriptPopupButtonHandler _handlerOk = new ScriptPopupButtonHandler( ( ScriptPopupButton button ) => {
            FadeController.loadTopScene();
        });

        var scriptPopupController = PopupUtility.ShowSmallOkPopup("ok", string.Empty, "画像を取得できませんでした\nタイトルページへ移動します", ScriptPopupController.TextColor.Black, ScriptPopupController.TextColor.Black, _handlerOk, -1, -1);
        var scriptPopupPanel = GameUtility.FindChildComponent<UIPanel>(scriptPopupController, "ScriptPopupPanel");
        // Raises the popup panel depth to 65.
        scriptPopupPanel.depth = 65;

        // リクエストは行わない用に状態を変更.
        eSubTask = ESubTask.ESubTaskError;
    }

    void SubTaskApiResult()
    {
        // Polled every frame. It goes on only when the house is visible, every chibi load has
        // finished and every sprite loaded.
        if( houseAvatar.Visible == false)
        {
            return;
        }



        // チビキャラ画像の読み込みが終了しているのを確認.
        if (chibiLoadedCounter > 0)
        {
            return;
        }

        // 一部の画像を読めていないならエラー.
        if (avatarChibiManager.SpriteLoadStatus == false)
        {
            RaiseImageLoadError();
            return;
        }


        UICommonButtonDisableAction disableAction = btn[(int)EBtn.EBoard].GetComponent<UICommonButtonDisableAction>();
        // Board is usable only for friends, and greeting only until today's greeting is done.
        disableAction.SetEnable(FriendMyPageStartManager.I.FriendEnable);

        UICommonButtonDisableAction disableAction2 = btn[(int)EBtn.EGreet].GetComponent<UICommonButtonDisableAction>();
        disableAction2.SetEnable(FriendMyPageStartManager.I.IsGreetingDone == false);


        eSubTask = ESubTask.ESubTaskFadeIn;
        // The fade-in starts here. SubTaskFadeIn polls IsExecFade until it ends.
        FadeController.FadeIn( 0.3f);
    }
    void SubTaskFadeIn()
    {
        if( FadeController.IsExecFade())
        {
            return;
        }

        StartHeaderAnime();
        StartFooterAnime();
        
        eSubTask = ESubTask.ESubTaskStartUIAnime;
    }
    /// <summary>
    /// Reaches the idle state only after both header and footer animations finish.
    /// </summary>
    void SubTaskStartUIAnime()
    {
        if( IsExecHeaderAnime() || IsExecFooterAnime())
        {
            return;
        }

        eSubTask = ESubTask.ESubTaskUpdate;
    }
    void SubTaskViewPopup()
    {
        if( greetPopup != null)
        {

            // 挨拶済みなのでボタンは操作不可能にする.（操作不可というよりはリアクションなし程度)
            UICommonButtonDisableAction disableAction = btn[(int)EBtn.EGreet].GetComponent<UICommonButtonDisableAction>();
            disableAction.SetEnable(false);

            int pt   = GreetManager.I.AppliPoint;
            int next = GreetManager.I.NextId;
            // Next when GreetManager has another id to visit. End when NextId is 0.
            GreetPopup.EType tyep = GreetManager.I.NextId != 0 ? GreetPopup.EType.Next : GreetPopup.EType.End; 

            // pt is passed so the popup can show the points from this greeting.
            greetPopup.SetPopup( tyep, FriendMyPageStartManager.I.GetViewSnsId, pt );
            greetPopup.Open();
        }

        eSubTask = ESubTask.ESubTaskUpdate;
    }


    /// <summary>
    /// Shown once after a successful friend request reply. The request button is left disabled so
    /// it cannot be sent twice.
    /// </summary>
    void SubTaskFriendRequestEndPopup()
    {
        // 操作不能にする.（何かが変わるメソッドが動くので、もう使わせないように)
        UICommonButtonDisableAction disableAction = btn[(int)EBtn.EFriend].GetComponent<UICommonButtonDisableAction>();
        disableAction.SetEnable(false);

        // The bracketed hex codes are NGUI colour tags, and each [-] ends the last colour set.
        string n = "[e20065]" + FriendMyPageStartManager.I.Name + "さんに[000000]仲間申請しました[-][-]";
        PopupUtility.ShowAutoPopup( " ", n, 22, 35, null);
        eSubTask = ESubTask.ESubTaskUpdate;
    }
    //-------------------------------------------------

    public void OnBack()
    {
        FadeController.loadFriendScene();
    }

    public void SetHouseAvatarPosition( bool closet)
    {
        Vector3 pos = houseAvatarObject.transform.localPosition;

        // A closet value of true selects closetHouseOffsetY, which defaults to 0, and false
        // selects mainHouseOffsetY, which defaults to -70.
        float hight = closet ? closetHouseOffsetY : mainHouseOffsetY;
        pos.y = hight;

        houseAvatarObject.transform.localPosition = pos;
    }

    
    public void OnViewProfile()
    {
        if( friendPopup != null)
        {
            friendPopup.SetPopup( FriendMyPageStartManager.I.GetViewSnsId);
            friendPopup.Open();
        }
    }

    /// <summary>
    /// Queues the greet request and sends it. The component is then disabled, and Unity does not
    /// call Update while it is disabled. The reply arrives through OnJsonParsed with requestType
    /// EGreet.
    /// </summary>
    public void OnViewGreet()
    {
        GreetManager.RequestGreet( apiRequest, FriendMyPageStartManager.I.GetViewSnsId);

        StartCoroutine( apiRequest.SendRequests());

        LoadingIconManager.I.ShowLoadingIconAnime();

        requestType = ERequest.EGreet;
        
        this.enabled = false;
    }

    /// <summary>
    /// End does nothing. Next loads the next user's data into the singleton and reloads this scene,
    /// and Awake reads the new values.
    /// </summary>
    public void OnNextFriend( GreetPopup.EType type)
    {
        if( type == GreetPopup.EType.End)
        {
            return;
        }

        // 情報を変えて　表示しなおす
        FriendMyPageStartManager.I.GetViewSnsId = GreetManager.I.NextId;
        FriendMyPageStartManager.I.FriendEnable = true;
        FriendMyPageStartManager.I.Name = GreetManager.I.NextName;
        FriendMyPageStartManager.I.Charam = GreetManager.I.NextCharam;
        FriendMyPageStartManager.I.Loveness = GreetManager.I.NextLoveness;
        FriendMyPageStartManager.I.TotalLoveness = GreetManager.I.NextTotalLoveness;
        FriendMyPageStartManager.I.RankName = GreetManager.I.NextRankName;
        FriendMyPageStartManager.I.HouseRankName = GreetManager.I.NextHouseRankName;
        FriendMyPageStartManager.I.Welcome_comment = GreetManager.I.NextWelcome_comment;
        FriendMyPageStartManager.I.CharacterId = GreetManager.I.CharacterId;
        
        //----------------------------------------
        
        FadeController.loadFriendMyPageScene();
        
    }

    public void OnFriendConfirmBtn()
    {
        if( friendPopup != null)
        {
            friendConfirmPopup.SetPopup( FriendMyPageStartManager.I.GetViewSnsId);
            friendConfirmPopup.Open();
        }
    }

    public void OnFriendRequestBtn()
    {
        // フレンド上限チェック
        if(FriendDataManager.I.friendList.Count < UserManager.I.Me.MaxFriendCount) {
            apiRequest.AddPreRequest("/mate/request/apply", new RequestParams( FriendMyPageStartManager.I.GetViewSnsId));

            SendRequests ();
            requestType = ERequest.EFriendRequest;
        }
        else {

            friendConfirmPopup.Close();

            eSubTask = ESubTask.ESubTaskRequestFailed;
            // Blocks input while the popup closes. The ESubTaskRequestFailed step removes the
            // block.
            UIUtility.ShowBlocker(5000);
        }
    }

    public void OnFriendNotActiveBtn()
    {

    }

    public void OnBoardBtn()
    {
        // BoardController reads this static id to know whose board to open.
        BoardController.boardOwnerID = FriendMyPageStartManager.I.GetViewSnsId;
        FadeController.loadBoardScene();
    }

    //-----------------------------
    // ミニキャラ.

    /// <summary>
    /// スプライトシートの読み込みが終了したタイミングで実行する..
    /// </summary>
    private void OnChibiLoaded()
    {
        // Runs after each creation coroutine. SubTaskApiResult goes on when the count returns to
        // zero.
        chibiLoadedCounter--;
    }

    /// <summary>
    /// チビキャラ生成.
    /// </summary>
    private void CalcChibiAvatar()
    {
        if (houseAvatar == null)
        {
            return;
        }

        avatarChibiManager.DeleteAvatars();

        // The page owner's sprite URL comes from the viewed SNS id, and the second chibi's comes
        // from CharacterId.
        string url = AvatarManager.GetSelfImageUrl( FriendMyPageStartManager.I.GetViewSnsId, AvatarManager.SelfImageType.smallsprite);
        // 基準となるキャラクタの作成.
        Transform selfAvatarTrans;
        if ( houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior)
        {
            selfAvatarTrans = houseAvatar.Exterior.transform.FindChild(HouseLayerInfo.Layer.mf16b.ToString());
        }
        else
        {
            selfAvatarTrans = houseAvatar.Interior.transform.FindChild(HouseLayerInfo.Layer.mf16a.ToString());
        }


        // ロード中フラグの変更.
        chibiLoadedCounter++;

        // コルーチンで画像の非同期通信をいれるので終了時は処理終了をセットする
        StartCoroutine(
            Utility.Concatnate(avatarChibiManager.CreateAvatar(
                                    selfAvatarTrans,
                                    url,
                                    1f,
                                    AvatarChibiConfig.CREATE_DEFAULT_POSITION),
                OnChibiLoaded));

        // 閲覧者の作成.
        if ( FriendMyPageStartManager.I.CharacterId != 0)
        {
            url = AvatarManager.GetHisImageUrl( FriendMyPageStartManager.I.CharacterId, AvatarManager.SelfImageType.smallsprite);
            // ミニキャラの配置場所取得.
            if (houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior)
            {
                hisAvatarTrans = houseAvatar.Exterior.transform.FindChild(HouseLayerInfo.Layer.mf15b.ToString());
            }
            else
            {
                hisAvatarTrans = houseAvatar.Interior.transform.FindChild(HouseLayerInfo.Layer.mf15a.ToString());
            }

            // ロード中フラグの変更.
            chibiLoadedCounter++;

            // コルーチンで画像の非同期通信をいれるので終了時は処理終了をセットする
            StartCoroutine(
                Utility.Concatnate(avatarChibiManager.CreateAvatar(
                                        hisAvatarTrans,
                                        url,
                                        -1f,
                                        AvatarChibiConfig.CREATE_DEFAULT_POSITION),
                    OnChibiLoaded));
        }
    }

    /// <summary>
    /// チビキャラの位置を交換する.
    /// </summary>
    /// <param name="mode">Mode.</param>
    private void ChangeAvatarPosition( HouseAvatarUnit.Mode mode)
    {
        // 座っている状態なら処理を変える.
        int actionType = HouseAvatarManager.I.GetActionType();
        if ( actionType == 1)
        {
            sitDownChangeAvatarPosition( mode);
            return;
        }
            


        // 室内の自キャラ.
        Transform inAvatarTrans = houseAvatar.Interior.transform.FindChild(HouseLayerInfo.Layer.mf16a.ToString());
        // 室外の自キャラ.
        Transform oubAvatarTrans = houseAvatar.Exterior.transform.FindChild(HouseLayerInfo.Layer.mf16b.ToString());

        // 室内の相手.
        Transform inHisChatTrans = houseAvatar.Interior.transform.FindChild(HouseLayerInfo.Layer.mf15a.ToString());
        // 室外の相手.
        Transform oubHisChatTrans = houseAvatar.Exterior.transform.FindChild(HouseLayerInfo.Layer.mf15b.ToString());

        // 生成場所取得.
        Transform selfAvatarTrans;
        if (mode == HouseAvatarUnit.Mode.Exterior)
        {
            // いまのが室内なのであれば切り替える.

            // 子オブジェクトの参照切り替える.
            for ( int i = inAvatarTrans.childCount-1;i >= 0;i--)
            {
                selfAvatarTrans = inAvatarTrans.GetChild(i);
                selfAvatarTrans.parent = oubAvatarTrans;
                // ResetDepth puts the bones just above the new parent's depth and keeps their
                // spacing, so depths do not accumulate across repeated switches.
                ResetDepth( selfAvatarTrans, oubAvatarTrans.GetComponent<UIWidget>().depth);               
            }
            for (int i = inHisChatTrans.childCount - 1; i >= 0; i--)
            {
                selfAvatarTrans = inHisChatTrans.GetChild(i);
                selfAvatarTrans.parent = oubHisChatTrans;
                ResetDepth(selfAvatarTrans, oubHisChatTrans.GetComponent<UIWidget>().depth);
            }
        }
        else
        {
            // いまのが室外なのであれば切り替える.

            // 子オブジェクトの参照切り替える.
            for ( int i = oubAvatarTrans.childCount-1;i >= 0;i--)
            {
                selfAvatarTrans = oubAvatarTrans.GetChild(i);
                selfAvatarTrans.parent = inAvatarTrans;
                ResetDepth( selfAvatarTrans, inAvatarTrans.GetComponent<UIWidget>().depth);               
            }
            for (int i = oubHisChatTrans.childCount - 1; i >= 0; i--)
            {
                selfAvatarTrans = oubHisChatTrans.GetChild(i);
                selfAvatarTrans.parent = inHisChatTrans;
                ResetDepth(selfAvatarTrans, inHisChatTrans.GetComponent<UIWidget>().depth);
            }
        }


                
        // ミニキャラの配置場所取得.
        if ( houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior)
        {
            hisAvatarTrans = houseAvatar.Exterior.transform.FindChild(HouseLayerInfo.Layer.mf15b.ToString());
        }
        else
        {
            hisAvatarTrans = houseAvatar.Interior.transform.FindChild(HouseLayerInfo.Layer.mf15a.ToString());
        }
    }

    /// <summary>
    /// 座っている時のチビキャラの配置位置を交換する.
    /// </summary>
    /// <param name="mode">Mode.</param>
    private void sitDownChangeAvatarPosition( HouseAvatarUnit.Mode mode)
    {
        // 室内の自キャラ.
        Transform inAvatarTrans  = houseAvatar.Interior.transform.FindChild(HouseLayerInfo.Layer.f2b.ToString());
        // 室外の自キャラ.
        Transform oubAvatarTrans = houseAvatar.Exterior.transform.FindChild(HouseLayerInfo.Layer.mf16b.ToString());
        
        // 室内の相手.
        Transform inHisChatTrans  = houseAvatar.Interior.transform.FindChild(HouseLayerInfo.Layer.f2b.ToString());
        // 室外の相手.
        Transform oubHisChatTrans = houseAvatar.Exterior.transform.FindChild(HouseLayerInfo.Layer.mf15b.ToString());

        // 生成場所取得.
        Transform selfAvatarTrans;
        // Both inAvatarTrans and inHisChatTrans point to f2b, so the two loops below drain the
        // same parent one after the other.
        if (mode == HouseAvatarUnit.Mode.Exterior)
        {
            // いまのが室内なのであれば切り替える.

            // 子オブジェクトの参照切り替える.
            for (int i = inAvatarTrans.childCount - 1; i >= 0; i--)
            {
                // 自キャラのみ切り替える.
                if (i != 0)
                {
                    continue;
                }

                selfAvatarTrans = inAvatarTrans.GetChild(i);
                
                // 親子の切り替え.
                selfAvatarTrans.parent = oubAvatarTrans;
                // ローカル座標を誕生位置にセットする.
                selfAvatarTrans.localPosition = AvatarChibiConfig.CREATE_DEFAULT_POSITION;
                // 深度の更新.
                ResetDepth(selfAvatarTrans, oubAvatarTrans.GetComponent<UIWidget>().depth);

                //--------
                // 室外特別処理.

                // 足の傾き解除.
                var selfAvatar = selfAvatarTrans.gameObject;
                avatarChibiManager.SitDownLegRotate(selfAvatar, false);

            }
            for (int i = inHisChatTrans.childCount - 1; i >= 0; i--)
            {
                selfAvatarTrans = inHisChatTrans.GetChild(i);

                // 親子の切り替え.
                selfAvatarTrans.parent = oubHisChatTrans;
                // ローカル座標を誕生位置にセットする.
                selfAvatarTrans.localPosition = AvatarChibiConfig.CREATE_DEFAULT_POSITION;
                // 室外用に反転させる.
                selfAvatarTrans.localScale = new Vector3(-1, 1, 1); // X方向を反転させる.
                // 深度の更新.
                ResetDepth(selfAvatarTrans, oubHisChatTrans.GetComponent<UIWidget>().depth);

                //--------
                // 室外特別処理.

                // 足の傾き解除.
                var selfAvatar = selfAvatarTrans.gameObject;
                avatarChibiManager.SitDownLegRotate(selfAvatar, false);
            }
        }
        else
        {
            // いまのが室外なのであれば切り替える.

            // 子オブジェクトの参照切り替える.
            for (int i = oubAvatarTrans.childCount - 1; i >= 0; i--)
            {
                // The owner's chibi is moved before the visitor's, so it is added to f2b first.
                selfAvatarTrans = oubAvatarTrans.GetChild(i);

                // 親子の切り替え.
                selfAvatarTrans.parent = inAvatarTrans;
                // ローカル座標を誕生位置にセットする.
                selfAvatarTrans.localPosition = AvatarChibiConfig.CREATE_SITDOWN_SELF_POSITION; // 視線を合わせるために少し移動させる.
                // 深度の更新.
                ResetDepth(selfAvatarTrans, inAvatarTrans.GetComponent<UIWidget>().depth);

                //------
                // 室内時の特別処理.
                var selfAvatar = selfAvatarTrans.gameObject;
                avatarChibiManager.SitDownLegRotate( selfAvatar, true);
            }
            for (int i = oubHisChatTrans.childCount - 1; i >= 0; i--)
            {
                selfAvatarTrans = oubHisChatTrans.GetChild(i);

                // 親子の切り替え.
                selfAvatarTrans.parent = inHisChatTrans;
                // ローカル座標を誕生位置にセットする.
                selfAvatarTrans.localPosition = AvatarChibiConfig.CREATE_SITDOWN_CHARA_POSITION;
                // 室内用に反転をこわす.
                selfAvatarTrans.localScale = new Vector3(1, 1, 1);    // 反転をこわす.
                // 深度の更新.
                ResetDepth(selfAvatarTrans, inHisChatTrans.GetComponent<UIWidget>().depth);

                //------
                // 室内時の特別処理.
                var selfAvatar = selfAvatarTrans.gameObject;
                avatarChibiManager.SitDownLegRotate( selfAvatar, true);
            }
        }



        // ミニキャラの配置場所取得.
        if ( houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior)
        {
            hisAvatarTrans = houseAvatar.Exterior.transform.FindChild(HouseLayerInfo.Layer.mf15b.ToString());
        }
        else
        {
            // Inside in sit-down mode, the visitor anchor is f2b, not mf15a.
            hisAvatarTrans = houseAvatar.Interior.transform.FindChild(HouseLayerInfo.Layer.f2b.ToString());
        }
    }

    /// <summary>
    /// Rootの子要素から　Widgetのdepthを加算したものを更新する.
    /// </summary>
    /// <param name="root">Root.</param>
    /// <param name="depth">Depth.</param>
    private void ResetDepth( Transform root, int depth)
    {
        Dictionary<AvatarChibiConfig.E_BONES, UI2DSprite> widgetRoot = new Dictionary<AvatarChibiConfig.E_BONES, UI2DSprite>();
       

        UI2DSprite[] list = root.GetComponentsInChildren<UI2DSprite>( true);
        foreach ( var item in list)
        {
            var widget = item.GetComponent<UIWidget>();
            if ( widget != null && System.Enum.IsDefined( typeof(AvatarChibiConfig.E_BONES), widget.name))
            {
                widgetRoot.Add(
                    (AvatarChibiConfig.E_BONES)System.Enum.Parse( typeof(AvatarChibiConfig.E_BONES), widget.name),
                    item);
            }
        }

        // The first bone enumerated sets the base. Example: bones at depths 10, 12 and 15 with
        // parent depth 40 give firstDepth 9, and the new depths are 41, 43 and 46.
        int firstDepth = int.MinValue;
        foreach( var item in widgetRoot)
        {
            if (firstDepth == int.MinValue)
                firstDepth = item.Value.depth - 1;
            item.Value.depth = item.Value.depth + depth - firstDepth;
        }
    }
}
