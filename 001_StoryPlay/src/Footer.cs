/*
 * Drives the shared footer bar: it builds the shop, receipt box, profile and love-path popups in
 * Awake, then routes each menu button either to a scene load through FadeController or to one of
 * those popups. The bActive flag tracks whether the menu icon panel is open, and both the menu
 * toggle and the story button flip it. The isStorageMode flag chooses between the normal and
 * closet footer animations. The isRaised flag records whether the footer has been lifted, which
 * the pull-down button uses to decide whether to raise or lower it. SetApiRequest must be called
 * before the beginner-lesson popup is opened, because the popup is handed the stored request.
 */
using UnityEngine;

// フッターデータを制御するためのクラス
public class Footer : MonoBehaviour
{
	// メンバ変数

    public GameObject menuIconPanelWindow;
    public GameObject lovePathPrefab;
    [System.NonSerialized]
    public GameObject profilePopupInstance;
    private LovePathPopupController lovePathPopupCtrl;
    public BtnMypageNextstoryButton uiMypageNextStoryButton;
    public GameObject profilePopupPrefab;
    public GameObject pullDownButton;

    
    private UIStartEndAnimation uiMypageLovePathPopupAnime;
    private UIStartEndAnimation uiPanelAnime;

	[SerializeField]
	private UIStartEndAnimation uiAnime;			// フッター表示アニメーション
	[SerializeField]
	private UIStartEndAnimation uiAnimeCloset;		// フッター表示アニメーション(クローゼット)
	[SerializeField]
	private UIStartEndAnimation uiAnimeMiddleOut;	// フッター表示アニメーション(下に出てくる)

	private bool bActive;						// アクティブ状態か？

	private bool isStorageMode;					// クローゼットモードかどうか
	private bool isRaised;						// フッターが持ち上がったか？

    private Shop shopInstance;
    private ReceiptBox receiptBoxInstance;

	[SerializeField]
	private GameObject EventTopButton;

    [SerializeField]
    private GameObject BeginnerLessonButton;

    private ApiRequest apiRequest;

    private GameScene.EScene eNextScene;



    /// <summary>
    /// Returns the closet animation when storage mode is on and the normal footer animation
    /// otherwise, so every footer start, end and is-playing check follows the current mode.
    /// </summary>
    private UIStartEndAnimation CurrentAnime
    {
        get {
            return !isStorageMode ? uiAnime : uiAnimeCloset;
        }
    }

    public void Awake()
    {
        GameObject cameraObj = GameUtility.FindGameObject("Camera");
        // The shop, the receipt box and the popups below are all created once here and placed at x
        // = 1000 rather than at the origin; the button handlers later reuse these instances.
        shopInstance = ShopUtility.CreateShop(50, cameraObj.transform, new Vector3(1000f, 0f, 0f));
        receiptBoxInstance = ReceiptBoxUtility.CreateReceiptBox(new Vector3(1000f, 0f, 0f));

        // Each prefab is optional; when it is unassigned, the matching instance or controller
        // stays null.
        if (profilePopupPrefab)
        {
            profilePopupInstance = PopupUtility.CreatePopupInstance(profilePopupPrefab);
            profilePopupInstance.transform.localPosition = new Vector3(1000f, 0f, 0f);
        }

        if (lovePathPrefab)
        {
            GameObject lovePathPopup = PopupUtility.CreatePopupInstance(lovePathPrefab);
            lovePathPopup.transform.localPosition = new Vector3(1000f, 0f, 0f);
            lovePathPopupCtrl = lovePathPopup.GetComponent<LovePathPopupController>();
        }
    }

    private void Start()
    {
        if (menuIconPanelWindow)
        {
            // The panel animation is only looked up when the window is assigned, and OnMenuButton
            // returns early in that same case.
            uiPanelAnime = menuIconPanelWindow.GetComponent<UIStartEndAnimation>();
        }

        bActive = false;
        isStorageMode = false;
        isRaised = false;

        bool isLesson = TutorialLessonDataManager.I.IsLesson;
        EventTopButton.SetActive(false);

        // Both ranking buttons must exist at these exact child paths, since .gameObject is read
        // directly from the FindChild result; either way, they end up hidden.
        GameObject rankingButton = transform.FindChild("MenuIconPanel/MenuIconWindow/BtnMypagePopRankingButton").gameObject;
        rankingButton.SetActive(false);
        GameObject rankingOffButton = transform.FindChild("MenuIconPanel/MenuIconWindow/BtnOffMypagePopRankingButton").gameObject;
        rankingOffButton.SetActive(false);

        // The beginner lesson button is shown only while the tutorial reports an active lesson.
        BeginnerLessonButton.SetActive(isLesson);
        Utility.SetupDepth(transform, 0);
    }

    private void Update()
    {
    }

    /**
     * OnMyPageButton
     * マイページ画面へ
     * */
    public void OnMyPageButton()
    {
        FadeController.loadMyPageScene();
    }

    /**
     * OnShopButton
     * ショップ画面へ
     * */
    public void OnShopButton(EShopCategory category = EShopCategory.Top, Shop.OnShopFinishItemBuyDelegate buyCallBack = null, Shop.OnShopFinishDelegate endCallBack = null)
    {
        // Each call adds the given handlers to the shop's events again; passing null leaves an
        // event unchanged.
        if (shopInstance != null)
        {
            shopInstance.SetOpenCategory(category);
            shopInstance.OnShowPopup(SaveData.I.UserID);
            shopInstance.OnShopFinishItemBuyEvent += buyCallBack;
            shopInstance.OnShopFinishEvent += endCallBack;
        }
    }

    /**
     * OnStoryButton
     * ストーリー画面へ
     * */
    public void OnStoryButton()
    {
        FadeController.loadAlbumStroyTopScene();
    }


    /**
     * OnGachaButton
     * ガチャ画面へ
     * */
    public void OnGachaButton()
    {
        FadeController.loadGachaScene();
    }



// ここから防音壁前から追加メニューボタン

    /**
	 * OnSubMenuStoryButton
	 * 防音壁前からストーリー選択画面へ
	 * */
    public void OnSubMenuStoryButton()
    {

        // With a mission set, the mission scene is loaded instead of the story.
        if (MypageMissionCurrentManager.I.MissionType != MypageMissionCurrentManager.EMissionType.none)
        {
            FadeController.loadMissionTopScene();
            return;
        }

        // The menu panel is toggled here as well, before the ticket checks decide whether the
        // story scene loads at all.
        bActive = !bActive;

        if (bActive)
        {
            uiPanelAnime.StartAnime();
        }
        else
        {
            uiPanelAnime.EndAnime();
        }

        // When IsLovePath is false, the stored ticket count decides the path: with a positive
        // count, the charge popup is shown; with zero tickets, the buy prompt is shown whatever
        // the jewel balance. Each of these branches returns before the scene load.
        if (!GameUtility.IsLovePath())
        {
            User me = UserManager.I.Me;
            int jewel = UserManager.I.Me.Jewel;
            UserStatus userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
            if (userStatus.storyStatus.ChargeTicketCount > 0)
            {
                lovePathPopupCtrl.ShowChargeLovePath();
                return;
            }
            else if (userStatus.storyStatus.ChargeTicketCount == 0 && jewel == 0)
            {
                ShowBuyChargeLovePath();
                return;
            }
            else if (userStatus.storyStatus.ChargeTicketCount == 0 && jewel > 0)
            {
                ShowBuyChargeLovePath();
                return;
            }
        }

        FadeController.loadStroyScene();
    }

    public void ShowBuyChargeLovePath()
    {
        // The bracketed hex codes set the NGUI label colour, and [-] ends that colour.
        string titleString = "[0044b4]" + "ラブパスが不足しています" + "[-]";
        string messageString = "[000000]" + "今すぐショップでラブパスを" + "\n" + "購入しますか？" + "[-]";

        GameObject popup = PopupUtility.CreateMailPopup();
        PopupUtility.ShowMailPopup(popup, titleString, messageString, (ScriptPopupButton btn) =>
        {
            if (btn == ScriptPopupButton.Yes)
            {
                // Rather than calling this instance, the Yes handler looks up the scene object
                // named "Footer" and opens its shop on the Item category; if that object or its
                // component is missing, nothing opens.
                GameObject footerObj = GameObject.Find("Footer");
                if (footerObj != null)
                {
                    Footer footerScript = footerObj.GetComponent<Footer>();
                    if (footerScript != null)
                    {
                        footerScript.OnShopButton(EShopCategory.Item, null, null);
                    }
                    
                }
            }

            // The popup is hidden for every button, not only for No.
            popup.GetComponent<Popup3DAnimator>().hidePopup();
        }
        );
    }


    /**
	 * OnSubMenuDanceButton
	 * 防音壁前からダンス選択画面へ
	 * */
    public void OnSubMenuDanceButton()
    {
        FadeController.loadBattleTopScene();
    }

	/**
	 * OnSubMenuHouseButton
	 * 防音壁前から仲間たちのおうち画面へ
	 * */
	public void OnSubMenuHouseButton()
    {
        // The house and make-over buttons load the same scene; the boot type set beforehand tells
        // the house scene which mode to open in.
        HouseStartManager.I.BootType = HouseStartManager.EBootType.House;
        HouseStartManager.I.SideType = HouseStartManager.EBootSide.OutSide;
        FadeController.loadHouseScene();
    }

	/**
	 * OnSubMenuEventTopButton
	 * 防音壁前からイベント選択画面へ
	 * */
	public void OnSubMenuEventTopButton()
    {
        FadeController.loadEventTopScene();
    }

	/**
	 * OnSubMenuClosetButton
	 * 防音壁前からクローゼット画面へ
	 * */
	public void OnSubMenuClosetButton()
    {
        FadeController.loadClosetScene();
    }


    /**
     * OnSubMenuMakeOverButton
     * 防音壁前からメイクオーバー画面へ
     * */
    public void OnSubMenuMakeOverButton()
    {
        HouseStartManager.I.BootType = HouseStartManager.EBootType.Make;
        HouseStartManager.I.SideType = HouseStartManager.EBootSide.OutSide;
        FadeController.loadHouseScene();
    }

	/**
	 * OnSubMenuGachaButton
	 * 防音壁前からガチャメニュー画面へ
	 * */
	public void OnSubMenuGachaButton()
    {
        FadeController.loadGachaScene();
    }

	/**
	 * OnSubMenuAvatarShopButton
	 * 防音壁前からセットを買いましょうメニュー画面へ
	 * */
	public void OnSubMenuAvatarShopButton()
    {
        shopInstance.SetOpenCategory(EShopCategory.Avatar);
        shopInstance.OnShowPopup(SaveData.I.UserID);
    }

	/**
	 * OnSubMenuItemShopButton
	 * 防音壁前からアイテムを買いましようメニュー画面へ
	 * */
	public void OnSubMenuItemShopButton()
    {
        shopInstance.SetOpenCategory(EShopCategory.Item);
        shopInstance.OnShowPopup(SaveData.I.UserID);
    }


	/**
	 * OnSubMenuItemsButton
	 * 防音壁前からしらべるメニュー画面へ
	 * */
	public void OnSubMenuItemsButton()
    {
        FadeController.loadItemsScene();
    }

	/**
	 * OnSubMenuPresentButton
	 * 防音壁前から受け取りメニュー画面へ
	 * */
	public void OnSubMenuPresentButton()
    {
        receiptBoxInstance.SetOpenCategory(ReceiptBoxItem.ECategory.All);
        receiptBoxInstance.OnShowPopup(SaveData.I.UserID);
    }

	/**
	 * OnSubMenuMailButton
	 * 防音壁前からメールメニュー画面へ
	 * */
	public void OnSubMenuMailButton()
    {
        FadeController.loadMailScene();
    }

	/**
	 * OnSubMenuFriendButton
	 * 防音壁前から仲間メニュー画面へ
	 * */
	public void OnSubMenuFriendButton()
    {
        FadeController.loadFriendScene();
    }


    /**
	 * OnSubMenuRankingButton
	 * 防音壁前からランキングメニュー画面へ
	 * */
    public void OnSubMenuRankingButton()
    {
        FadeController.loadRankingScene();
    }


	/**
	 * OnSubMenuAlbumButton
	 * 防音壁前からアルバムメニュー画面へ
	 * */
	public void OnSubMenuAlbumButton()
    {
        FadeController.loadAlbumScene();
    }
    
	/**
	 * OnSubMenuBoardButton
	 * 防音壁前から掲示板画面へ
	 * */
	public void OnSubMenuBoardButton()
    {
        // The board opens on the current user's own board because the owner ID is set before the
        // scene loads.
        BoardController.boardOwnerID = SaveData.I.UserID;
        FadeController.loadBoardScene();
    }

	/**
	 * OnSubMenuCharaSelectButton
	 * 防音壁前からキャラクター選択画面へ
	 * */
	public void OnSubMenuCharaSelectButton()
    {
        FadeController.loadCharaSelectScene();
    }

	/**
	 * OnSubMenuProfileButton
	 * 防音壁前からプロフィール画面へ
	 * */
	public void OnSubMenuProfileButton()
    {
        // Requires that a profile prefab was assigned, since profilePopupInstance is only created
        // in Awake when one is.
        profilePopupInstance.GetComponent<MyProfilePopupController>().onShowPopup();
    }

	/**
	 * OnSubMenuOptionButton
	 * 防音壁前からオプション画面へ
	 * */
	public void OnSubMenuOptionButton()
    {
        FadeController.loadOptionScene();
    }

    public void OnSubMenuSupportButton()
    {
        FadeController.loadSupportScene();
    }

    public void OnSubMenuBeginnerButton()
    {
        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        // Loads the BootBeginnerLesson prefab from Resources and places it under the "UI Root"
        // object at zero position and unit scale.
        GameObject popup = GameUtility.GameInstantiate((GameObject)Resources.Load("BootBeginnerLesson"), string.Empty, uiRoot.transform, Vector3.zero, Vector3.one);
        BootPopupController bootPopupCtrl = popup.GetComponent<BootPopupController>();

        if (bootPopupCtrl != null)
        {
            // Passes the request stored by SetApiRequest, which is null if that method was never
            // called.
            bootPopupCtrl.SetRequest(this.apiRequest);
            bootPopupCtrl.Show();

            // The tutorial's pending popup request is cleared only when the controller was found
            // and shown.
            TutorialLessonDataManager.I.ClearPopupRequest();
        }
    }


    // ここから防音壁ボタン

    public void OnPullDownButton()
    {

        // Pull-down only works in storage mode, and only while no footer animation is playing, so
        // repeated taps cannot interrupt a running one.
        if (IsStorageMode && !IsExecFooterAnime())
        {
            if (isRaised)
            {
                EndFooterAnime();
            }
            else
            {
                StartFooterAnime();
                // Every time the footer is raised here, it schedules an automatic lowering three
                // seconds later.
                Invoke("CbAutoEndFooterAnime", 3.0f);
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming the method breaks both scheduling calls.
    /// </summary>
    public void CbAutoEndFooterAnime()
    {
        if (!bActive)
        {
            // Storage mode is forced on only for the EndFooterAnime call, so CurrentAnime resolves
            // to the closet animation; the previous mode is then restored.
            bool bTemp = isStorageMode;
            isStorageMode = true;
            EndFooterAnime();
            isStorageMode = bTemp;
        }
        else
        {
            // 開いている場合は再実行
            Invoke("CbAutoEndFooterAnime", 3.0f);
        }
    }

	/**
	 * OnMenuButton
	 * 防音壁前の追加メニュー画面
	 * */
    public void OnMenuButton()
    {
        if (menuIconPanelWindow == null)
        {
            return;
        }

        bActive = !bActive;

        if (bActive)
        {
            uiPanelAnime.StartAnime();
        }
        else
        {
            uiPanelAnime.EndAnime();
        }

    }

	/**
	 * StartFooterAnime
	 * フッターアニメを表示する
	 * */
	public void StartFooterAnime()
    {
        // isRaised changes only when StartAnime reports that it started, so a refused start leaves
        // the state unchanged.
        if (CurrentAnime && CurrentAnime.StartAnime())
        {
            isRaised = true;
        }
    }

	/**
	 * EndFooterAnime
	 * フッターアニメを非表示にする
	 * */
	public void EndFooterAnime()
    {
        if (CurrentAnime && CurrentAnime.EndAnime())
        {
            isRaised = false;
        }
    }

	/**
	 * StartFooterAnime
	 * フッターアニメ(MiddleOut)を表示する
	 * */
	public void StartFooterMiddleOutAnime()
    {
        // Both MiddleOut variants set isRaised to false, so the pull-down treats the footer as
        // lowered after either of them.
        if (uiAnimeMiddleOut && uiAnimeMiddleOut.StartAnime())
        {
            isRaised = false;
        }
    }

	/**
	 * EndFooterAnime
	 * フッターアニメ(MiddleOut)を非表示にする
	 * */
	public void EndFooterMiddleOutAnime()
    {
        if (uiAnimeMiddleOut && uiAnimeMiddleOut.EndAnime())
        {
            isRaised = false;
        }
    }

    /**
	 * IsExecFooterAnime
	 * フッターアニメ実行中かどうか調べる
	 * */
    public bool IsExecFooterAnime()
    {
        // Returns false when the current-mode animation is not assigned.
        return (CurrentAnime && CurrentAnime.IsPlay());
    }


	/**
	 * IsStorageMode
	 * プロパティ
	 * */
	public bool IsStorageMode
    {
        get { return isStorageMode; }
        set { isStorageMode = value; }
    }

    public void SetApiRequest(ApiRequest apiRequest) {
        this.apiRequest = apiRequest;
    }
}
