/*
 * Runs the closet (wardrobe) scene as a per-frame state machine driven by eSubTask. The scene
 * opens by building the item list once the avatar is visible, fades in and plays the header,
 * footer and UI start animations, then sits idle in ESubTaskUpdate, where most button handlers do
 * their work. Putting items on or off queues put-off, put-on and reload requests on the shared
 * apiRequest and moves to ESubTaskUpdateAvatar; OnJsonParsed advances it to
 * ESubTaskUpdateAvatarEnd, which refreshes textures and runs any pending resultAction. The back
 * button plays the end animations in order and then fades out to the next scene. Sort, coordinate
 * and snap popups each keep a bool flag that also switches slide-menu tapping off while they are
 * open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ClosetController : SceneController
{
	/// <summary>
	/// Steps of the scene, in the order Update normally walks them; ESubTaskUpdate is the idle step
	/// that most button handlers require before acting, and ESubTaskNum only counts the steps.
	/// </summary>
	private enum ESubTask : int
	{
		ESubTaskApiResult = 0,		// API結果処理
		ESubTaskFadeIn,				// フェードイン
		ESubTaskStartUIAnime,		// UIｱﾆﾒｰｼｮﾝ開始
		ESubTaskUpdate,				// 更新処理
		ESubTaskUpdateAvatar,		// 着せ替え
		ESubTaskUpdateAvatarEnd,    // 着せ替え完了
		ESubTaskStartEndUIAnime,	// 終了UIｱﾆﾒｰｼｮﾝ開始
		ESubTaskStartEndAnime,		// 終了ｱﾆﾒｰｼｮﾝ開始
		ESubTaskEndAnime,			// 終了ｱﾆﾒｰｼｮﾝ
		ESubTaskNextScene,			// 次のｼｰﾝへ
		ESubTaskNum,				// TASK数
	}

	// コーデ番号
	private enum ECoordinateId : int
	{
		Coordinate1 = 0,	// コーデ1
		Coordinate2,		// コーデ2
		Coordinate3,		// コーデ3
	}

	// メンバ変数
	private ESubTask				eSubTask        = ESubTask.ESubTaskApiResult;		// サブタスク
	/// <summary>
	/// Sort order kept across menu switches so that OnReset and OnAllReset rebuild the list in the
	/// order the user last picked.
	/// </summary>
	private ClosetItemList.ESortType eSortType     = ClosetItemList.ESortType.None;		// 並び替えタイプ
	/// <summary>
	/// Set by OnBackButton and read by SubTaskEndAnime when the fade-out loads the next scene.
	/// </summary>
	private GameScene.EScene		eNextScene      = GameScene.EScene.Null;			// 次ｼｰﾝ

	// UI
	public GameObject				closetBarObject;								// クローゼットバー
	private UIStartEndAnimation		closetBarAnime;									// クローゼットバーのStart/Endｱﾆﾒｰｼｮﾝ

	public GameObject				closetFooterMenuObject;							// クローゼットメニュー
	private UIStartEndAnimation		closetFooterMenuAnime;							// クローゼットメニューのStart/Endｱﾆﾒｰｼｮﾝ

	public GameObject				decoClosetCharmObject;							// クローゼットチャームオブジェクト
	private UISimpleAnimation		decoClosetCharmAnime;							// クローゼットチャームのｱﾆﾒｰｼｮﾝ
	public GameObject				closetMenuObject;								// クローゼットメニュー
	private UIStartEndAnimation		uiClosetMenuAnime;								// クローゼットメニューのStart/Endｱﾆﾒｰｼｮﾝ
	public GameObject				avatarInfoObject;								// アバター情報
	/// <summary>
	/// Assigned only by SetSelectAvatarInfo the first time the info panel is shown, so the header
	/// buttons have nothing to animate until an item has been selected.
	/// </summary>
	private UIStartEndAnimation		uiAvatarInfoAnime;								// アバター情報のﾎﾟｯﾌﾟｱｯﾌﾟﾒﾆｭｰ
	// ソートポップアップ
	public UIStartEndAnimation  	uiAvatarSortAnime;								// アバター並び替えのﾎﾟｯﾌﾟｱｯﾌﾟﾒﾆｭｰ
	/// <summary>
	/// True while the sort popup is open; OnSortAvatarPopup passes it to SetTapEnable before
	/// flipping it, so the slide menu stops taking taps while the popup is open.
	/// </summary>
	private bool					showSortPopup   = false;						// ソートポップアップ表示フラグ

	public CoordinatePopupController coordinateCtrl = null;
	public CoordinatePopupConfirmController coordinateConfirmCtrl = null;
	/// <summary>
	/// Open/closed flag for the coordinate popup, used the same way as showSortPopup.
	/// </summary>
	private bool					coordinatePopup = false;

	public SnapPopupController		snapCtrl = null;
	/// <summary>
	/// Open/closed flag for the snap popup, toggled by OnSnapPopup.
	/// </summary>
	private bool					snapPopup = false;

	public SnapFinishPopupController uiSnapFinishAnime = null;
	/// <summary>
	/// Guard flag so that OnSnapFinishPopup and OnSnapFinishPopupClose each act only once per
	/// open/close.
	/// </summary>
	private bool					snapFinishPopup = false;

	public GameObject				avatarNumObject  = null;
	public GameObject				charmObject      = null;

	public GameObject				selectAvatarObject      = null;							// 選択アバター名オブジェクト
	public GameObject				selectAvatarCharmObject = null;							// 選択アバターチャームオブジェクト

	// オブジェクト
	public SlideMenu				slideMenu           = null;			// スライドメニュー
	public AvatarSelectMenuController avatarSelectMenu = null;			// アバター選択メニュー
	/// <summary>
	/// Category whose items the closet list shows; starts from the select menu's current button and
	/// is changed only through AvatarSelectMenu.
	/// </summary>
	private AvatarSelectMenuController.ESelectMenu eCurrentMenuType;			// 現在のメニュー
	public ClosetItemList			closetItemList  = null;			// 持ち物リスト
	public AvatarUnit				avatarUnit      = null;			// アバターユニット
	public GameObject				LoadingMask     = null;			// アイテム更新時などの透明マスク

	public GameObject				headerPrefab    = null;			// ヘッダー
	public GameObject				footerPrefab    = null;			// フッター
	public GameObject				fadePrefab      = null;			// フェードコントローラー
	public GameObject				salePopupPrefab = null;			// ショップアイテム一括売りポップアップ
	private SalePopupController		saleInstance    = null;			// ショップアイテム一括売りポップアップ
	/// <summary>
	/// Item data rebuilt from the user's closet entries and handed to closetItemList each time the
	/// list is rebuilt.
	/// </summary>
	ClosetItemDataList				closetItemDataList = new ClosetItemDataList();//持ち物データリスト

	private UserStatus userStatus = null; // ユーザーステータス
	/// <summary>
	/// Present box created in Awake and opened from the slide menu's present button.
	/// </summary>
	private ReceiptBox receiptBoxInstance = null;//プレゼントボックスインスタンス

	private GameObject	popupInstance = null;			// 専用Popup（拡張確認用）
	private GameObject	popupCustomInstance = null;		// 専用Popup（個数選択型）
	/// <summary>
	/// Yes/No confirmation for a closet expansion; the previous one is destroyed before a new one
	/// is shown.
	/// </summary>
	private GameObject	selectPopupInstance = null;		// Popup（汎用小Popup）

	// API結果保持用
	private int			closetExtNum;					// 拡張した数

	// 着替え終了後に行う処理
	private Action		resultAction;

	// Use ItemからDiamond消費部分のみAPIを抜き出したもの
	private class UseDiaParam
	{
		/// <summary>
		/// Number of diamonds to spend; RequestUseItem fills it from closetExtNum.
		/// </summary>
		public int count = 0;
		/// <summary>
		/// Usage code sent with the request; RequestUseItem always passes 3.
		/// </summary>
		public int usage = 0;
		public UseDiaParam(int cnt, int type)
		{
			this.count = cnt;
			this.usage = type;
		}
	}


	// Use this for initialization
	protected override void Awake()
	{
		// Builds the scene's fixed UI under the camera: header with help link, fade controller,
		// footer, sale popup, present box and the two diamond-use popups, then hooks the snap and
		// coordinate-confirm callbacks.
		base.Awake();

		// The loading icon stays up until SubTaskFadeIn sees the fade-in finish.
		ShowLoadingIconAnime();

		// カメラのﾄﾗﾝｽﾌｫｰﾑはUIの一番上になければならない
		Transform cameraTransform = GameObject.Find("Camera").transform;

		// ヘッダーの生成
		GameObject headerObj = GameUtility.GameInstantiate( headerPrefab, "Header",
															cameraTransform,
															new Vector3( 0.0f, 50.0f, 0.0f ),
															Vector3.one );
		// The header calls OnHeaderOnButton and OnHeaderOffButton, which hide or show the closet
		// menu and avatar info only while idle.
		Header header = headerObj.GetComponent<Header>();
		header.eBtnType = Header.EButtonType.Help;
		header.OnBtnEvent	+= OnHeaderOnButton;		// オンボタン
		header.OffBtnEvent	+= OnHeaderOffButton;		// オフボタン

		header.SetHelpUrl(WebViewConfig.WEBVIEW_CLOSET);

		// Fadeコントローラー
		GameUtility.GameInstantiate( fadePrefab, "FadeController",
										cameraTransform,
										new Vector3( 0.0f, 0.0f, -1000.0f ),
										new Vector3( Screen.width, Screen.height, 1.0f ) );

		// フッターの生成
		GameUtility.GameInstantiate( footerPrefab, "Footer",
										cameraTransform,
										new Vector3( 0.0f, -115.0f, 0.0f ),
										Vector3.one );

		//SalePopupの生成
		GameObject saleObj = GameUtility.GameInstantiate( salePopupPrefab, "SalePopup",
										cameraTransform,
										new Vector3( 1000.0f, 0.0f, 0.0f ),
										Vector3.one );

		// The sale popup is set to the House sale type and opened later by OnSaleButton.
		saleInstance = saleObj.GetComponent< SalePopupController >();

		saleInstance.saleType = SalePopupController.SaleType.House;

		// 受け取りボックスポップアップ
		var camera = GameUtility.FindGameObject("Camera");
		// 受取
		receiptBoxInstance = ReceiptBoxUtility.CreateReceiptBox(50, camera.transform, new Vector3(1000.0f, 0.0f, 0.0f));

		// ダイヤ/クルン使用
		popupInstance = PopupUtility.CreateUseItemPopup();
		// ダイヤ/クルン使用（個数選択型）
		popupCustomInstance = PopupUtility.CreateUseItemCustomPopup();

		// When the snap popup closes it calls OnSnapPopupOk, which closes the popup and may open
		// the bonus popup.
		snapCtrl.closeCallBack += OnSnapPopupOk;

		// Each of the three coordinate-confirm results closes the coordinate popup and shows its
		// own completion message.
		coordinateConfirmCtrl.changeCallBack += CoordinateChange;
		coordinateConfirmCtrl.writeCallBack += CoordinateWrite;
		coordinateConfirmCtrl.updateCallBack += CoordinateUpdate;
	}

	protected override void Start()
	{
		// Resets every flag and the first step so that the scene always begins at
		// ESubTaskApiResult.
		base.Start();

		eSubTask = ESubTask.ESubTaskApiResult;
		showSortPopup = false;
		coordinatePopup = false;
		snapPopup = false;
		eSortType = ClosetItemList.ESortType.None;
		userStatus = UserStatusManager.I.GetUserStatus(UserManager.I.Me.Id);


		// Caches the start/end animation components that the start and end steps play.
		closetBarAnime		= GameUtility.GetComponent< UIStartEndAnimation >( closetBarObject );
		closetFooterMenuAnime = GameUtility.GetComponent< UIStartEndAnimation >( closetFooterMenuObject );
		decoClosetCharmAnime	= GameUtility.GetComponent< UISimpleAnimation >( decoClosetCharmObject );
		uiClosetMenuAnime		= GameUtility.GetComponent< UIStartEndAnimation >( closetMenuObject );

		Utility.ASSERT_MESS( selectAvatarObject != null, "InValid Access" );

		Utility.ASSERT_MESS( uiAvatarSortAnime != null, "InValid Access" );
		Utility.ASSERT_MESS( uiSnapFinishAnime != null, "InValid Access" );

		Utility.ASSERT_MESS( slideMenu != null, "InValid Access" );
		Utility.ASSERT_MESS( avatarSelectMenu != null, "InValid Access" );

		// The list's first category follows whichever select-menu button is already on.
		eCurrentMenuType = avatarSelectMenu.GetCurrentBtn();

		// Stays subscribed for the life of the scene, so every batch of responses on apiRequest is
		// checked for a snap post.
		apiRequest.ResultReceived += OnSnapResultReceived;
	}

	/// <summary>
	/// Runs the current step each frame; ESubTaskUpdate and ESubTaskNextScene have no per-frame
	/// work, and the avatar steps are left by OnJsonParsed and by SubTaskUpdateAvatarEnd.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		switch ( eSubTask )
		{
            // API完了チェック
            case ESubTask.ESubTaskApiResult:
                SubTaskApiResult();
                break;

            // フェードインチェック
            case ESubTask.ESubTaskFadeIn:
                SubTaskFadeIn();
                break;

            // UIStartアニメーション
            case ESubTask.ESubTaskStartUIAnime:
                SubTaskStartUIAnime();
                break;

            // 更新
            case ESubTask.ESubTaskUpdate:
                break;

            // 着せ替え
            case ESubTask.ESubTaskUpdateAvatar:
                SubTaskUpdateAvatar();
                break;

            // 着せ替え完了
            case ESubTask.ESubTaskUpdateAvatarEnd:
                SubTaskUpdateAvatarEnd();
                break;

			// UIEndアニメーション
            case ESubTask.ESubTaskStartEndUIAnime:
                SubTaskStartEndUIAnime();
                break;

			// Endアニメーション
            case ESubTask.ESubTaskStartEndAnime:
                SubTaskStartEndAnime();
                break;

            // 終了アニメーション
            case ESubTask.ESubTaskEndAnime:
                SubTaskEndAnime();
                break;

            // 次ｼｰﾝへ
            case ESubTask.ESubTaskNextScene:
                break;
		}
	}

    /// <summary>
    /// Moves a pending outfit change on to its end step, then, once the scene is past its first
    /// step, refreshes the counters and rebuilds the item list from the newly parsed closet data.
    /// </summary>
    protected override void OnJsonParsed()
    {
        base.OnJsonParsed();
        if (eSubTask == ESubTask.ESubTaskUpdateAvatar)
        {
            eSubTask = ESubTask.ESubTaskUpdateAvatarEnd;
        }
        // During ESubTaskApiResult the list is built by SubTaskApiResult, so the refresh is
        // skipped here.
        if (eSubTask != ESubTask.ESubTaskApiResult)
        {
            User user = UserManager.I.Me;
            string text = user.AvatarItemCount + "/" + user.AvatarItemCountMax;
            SetAvatarNumText(text);
            SetCharmText(user.Charm.ToString());

            UserStatus userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
            var avatar = userStatus.avatar;
            closetItemDataList.SetClosetItem(avatar.closets);
            // The rebuild uses no sort, so any sort the user chose is dropped from the visible
            // list here.
            closetItemList.InitItemList(eCurrentMenuType, ClosetItemList.ESortType.None, closetItemDataList);
        }
    }

	public void OnDestroy()
	{
		// Frees assets left unused once the scene's objects are destroyed.
		Resources.UnloadUnusedAssets();
	}

	// API完了チェック
	private void SubTaskApiResult()
	{
		// Waits frame by frame until the avatar is shown before building the UI that depends on
		// loaded data.
		if (avatarUnit.Visible == false) return;

		avatarUnit.autoLoad = false;
		// アバター数
		User user = UserManager.I.Me;
		int avatarCount = user.AvatarItemCount;
		int avatarMax = user.AvatarItemCountMax;
		// Example: 42 owned items with a limit of 100 shows as 42/100.
		string text = avatarCount.ToString() + "/" + avatarMax.ToString();
		SetAvatarNumText(text);
		//持ち物リストの更新
		var userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
		var avatar = userStatus.avatar;
		closetItemDataList.SetClosetItem(avatar.closets);
		// The click handler is added here only; nothing returns the scene to ESubTaskApiResult, so
		// it is not subscribed twice.
		closetItemList.OnClickEvent += OnClosetItemClick;
		closetItemList.InitItemList(eCurrentMenuType, ClosetItemList.ESortType.None, closetItemDataList);
		// チャーム数
		SetCharmText(user.Charm.ToString());

		// FadeIn開始
		eSubTask = ESubTask.ESubTaskFadeIn;
		FadeController.FadeIn( 0.3f );
	}

	// FadeIn終了待ち
	private void SubTaskFadeIn()
	{
		// Waits until FadeIn has finished.
		if ( FadeController.IsExecFade() == true )
	    {
	        return;
	    }

		HideLoadingIconAnime();

		// ﾍｯﾀﾞｰ/ﾌｯﾀｰのｱﾆﾒｰｼｮﾝ開始
		StartHeaderAnime();
		StartFooterAnime();

		// UIｱﾆﾒｰｼｮﾝ開始
		eSubTask = ESubTask.ESubTaskStartUIAnime;
	}

	// UIStartアニメーション
	private void SubTaskStartUIAnime()
	{
		// The closet bar and menu animations start only after the header and footer have finished
		// animating in.
		if ( IsExecHeaderAnime() == true ||
			 IsExecFooterAnime() == true )
		{
			return;
		}

		// UIのｱﾆﾒｰｼｮﾝ開始
		GameUtility.PlayUIStartAnime( closetBarAnime );
		GameUtility.PlayUIStartAnime( closetFooterMenuAnime );
		GameUtility.PlayUIAnime( decoClosetCharmAnime );

		// Removes the input mask so the closet can be used.
		LoadingMask.SetActive( false );

	    // The step must already be ESubTaskUpdate because OnSaleButton returns early in any other
	    // step.
	    eSubTask = ESubTask.ESubTaskUpdate;

		// sale起動
		if (SalePopupStartManager.I.BootPopup == true)
		{
			// The boot request is cleared so the sale popup opens only once; the closet tutorial
			// event fires only when no sale popup was requested.
			SalePopupStartManager.I.BootPopup = false;
			OnSaleButton();
		}
		else
		{
			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.closet.ToString());
		}
	}

	// アバター更新
	private void SubTaskUpdateAvatar()
	{
	}

	// アバター終了
	private void SubTaskUpdateAvatarEnd()
	{
		// Blocks input for up to 5000 while the avatar textures reload, and UpdateTextures hides
		// the blocker when it is done.
		UIUtility.ShowBlocker( 5000 );
		avatarUnit.UpdateTextures( UIUtility.HideBlocker );

		LoadingMask.SetActive( false );
		// The list is rebuilt so each item's worn count matches the updated closet data.
		closetItemList.InitItemList(eCurrentMenuType, ClosetItemList.ESortType.None, closetItemDataList);

		// Runs the action queued by OnDecide once and clears it, so later outfit changes do not
		// repeat it.
		if (resultAction != null)
		{
			resultAction();
			resultAction = null;
		}

		// 更新中
		eSubTask = ESubTask.ESubTaskUpdate;
	}
	// UI終了アニメーション
	private void SubTaskStartEndUIAnime()
	{
		// Starts the bar and menu end animations once; the next step waits for them before ending
		// the header and footer.
		GameUtility.PlayUIEndAnime( closetBarAnime );
		GameUtility.PlayUIEndAnime( closetFooterMenuAnime );

		eSubTask = ESubTask.ESubTaskStartEndAnime;
	}

	// 終了開始
	private void SubTaskStartEndAnime()
	{
		if ( GameUtility.IsPlayUIAnime( closetBarAnime ) ||
			 GameUtility.IsPlayUIAnime( closetFooterMenuAnime ) )
		{
			return;
		}

		// The header and footer animate out only after the closet bar and menu have finished.
		EndHeaderAnime();
		EndFooterAnime();

		eSubTask = ESubTask.ESubTaskEndAnime;
	}

	// 終了ｱﾆﾒｰｼｮﾝ
	private void SubTaskEndAnime()
	{
		if ( IsExecHeaderAnime() == true ||
			 IsExecFooterAnime() == true )
		{
			return;
		}

		eSubTask = ESubTask.ESubTaskNextScene;
		// Moves to ESubTaskNextScene first so Update does nothing more while the fade-out loads
		// eNextScene.
		FadeController.FadeOutApplicationLoadLevel(eNextScene, 0.3f, true);
	}

    // オンボタン
    public void OnHeaderOnButton()
    {
		// Header ON hides the closet menu and avatar info; only acts while idle.
		if ( eSubTask == ESubTask.ESubTaskUpdate )
	    {
			GameUtility.PlayUIEndAnime( uiClosetMenuAnime );
			GameUtility.PlayUIEndAnime( uiAvatarInfoAnime );
	    }
    }

    // オフボタン
    public void OnHeaderOffButton()
    {
		if ( eSubTask == ESubTask.ESubTaskUpdate )
	    {
			GameUtility.PlayUIStartAnime( uiClosetMenuAnime );
			GameUtility.PlayUIStartAnime( uiAvatarInfoAnime );
	    }
    }

	// ソートボタン
	public void OnSortAvatarPopup()
	{
		// Passing the flag before flipping it turns taps off when the popup opens and back on when
		// it closes.
		slideMenu.SetTapEnable(showSortPopup);
		showSortPopup = !showSortPopup;
		if ( showSortPopup == true )
		{
			GameUtility.PlayUIStartAnime( uiAvatarSortAnime );
		}
		else
		{
			GameUtility.PlayUIEndAnime( uiAvatarSortAnime );
		}
	}

	// ソートボタン（高額順）
	public void OnSortAvatarHigh()
	{
		SortAvatar(ClosetItemList.ESortType.High);
	}

	// ソートボタン（低額順）
	public void OnSortAvatarLow()
	{
		SortAvatar(ClosetItemList.ESortType.Low);
	}

	// ソートボタン（新着順）
	public void OnSortAvatarNew()
	{
		SortAvatar(ClosetItemList.ESortType.New);
	}

	// ソートボタン（旧順）
	public void OnSortAvatarOld()
	{
		SortAvatar(ClosetItemList.ESortType.Old);
	}

	private void SortAvatar(ClosetItemList.ESortType eType)
	{
		// Called while the popup is open, so this passes true and turns slide-menu taps back on.
		slideMenu.SetTapEnable(showSortPopup);
		eSortType = eType;
		showSortPopup = false;
		GameUtility.PlayUIEndAnime( uiAvatarSortAnime );
		closetItemList.InitItemList(eCurrentMenuType, eSortType, closetItemDataList);		
	}

	// coordinate
	public void OnCoordinatePopup()
	{
		// Same open/close and tap-lock pattern as the sort popup.
		slideMenu.SetTapEnable(coordinatePopup);
		coordinatePopup = !coordinatePopup;
		if (coordinatePopup == true)
		{
			coordinateCtrl.Open();
		}
		else
		{
			coordinateCtrl.Close();
		}
	}

	// OnCoordinateChange
	public void CoordinateChange()
	{
		// coordinatePopup is still true here, so taps are turned back on before the flag is
		// cleared; the slide menu is closed if it was open.
		slideMenu.SetTapEnable(coordinatePopup);
		coordinateCtrl.Close();
		coordinatePopup = false;
		if (slideMenu.IsShow())
		{
			slideMenu.OnSlideButton();
		}
		// Shows the outfit-changed message; CoordinateWrite and CoordinateUpdate show the
		// saved-to-favourites message instead.
		PopupUtility.ShowAutoPopup(" ", "着替えが完了しました", 22, 70);
	}

	// OnCoordinateWrite
	public void CoordinateWrite()
	{
		slideMenu.SetTapEnable(coordinatePopup);
		coordinateCtrl.Close();
		coordinatePopup = false;
		if (slideMenu.IsShow())
		{
			slideMenu.OnSlideButton();
		}
		PopupUtility.ShowAutoPopup(" ", "お気に入り登録が完了しました", 22, 70);
	}

	// OnCoordinateUpdate
	public void CoordinateUpdate()
	{
		slideMenu.SetTapEnable(coordinatePopup);
		coordinateCtrl.Close();
		coordinatePopup = false;
		if (slideMenu.IsShow())
		{
			slideMenu.OnSlideButton();
		}
		PopupUtility.ShowAutoPopup(" ", "お気に入り登録が完了しました", 22, 70);
	}

	// snapPopup
	public void OnSnapPopup()
	{
		// Toggles the snap popup; closing it also folds the slide menu if it is open.
		slideMenu.SetTapEnable(snapPopup);
		snapPopup = !snapPopup;
		if (snapPopup == true)
		{
			snapCtrl.Open();
		}
		else
		{
			snapCtrl.Close();
			if (slideMenu.IsShow())
			{
				slideMenu.OnSlideButton();
			}
		}
	}

	public void OnSnapPopupOk()
	{
		// Closes the snap popup through the toggle, then opens the bonus popup only when a bonus
		// coin amount above zero is reported.
		OnSnapPopup();

		if (AvatarManager.I.GetBonusCoin() > 0)
		{
			OnSnapFinishPopup();
		}
	}

	//snapFinishPopup
	public void OnSnapFinishPopup()
	{
		// Opens only when not already open, so a call from here and one from OnSnapResultReceived
		// do not open it twice.
		if (snapFinishPopup == false)
		{
			slideMenu.SetTapEnable(snapFinishPopup);
			snapFinishPopup = !snapFinishPopup;
			// Shows the bonus coin amount in the popup before opening it.
			uiSnapFinishAnime.SetCoin(AvatarManager.I.GetBonusCoin());
			uiSnapFinishAnime.Open();
		}
	}

	//snapFinishPopup閉じる
	public void OnSnapFinishPopupClose()
	{
		// Closes only if open, turns taps back on and folds the slide menu.
		if (snapFinishPopup == true)
		{
			slideMenu.SetTapEnable(snapFinishPopup);
			snapFinishPopup = !snapFinishPopup;
			uiSnapFinishAnime.Close();
			if (slideMenu.IsShow())
			{
				slideMenu.OnSlideButton();
			}
		}
	}

	public bool SetAvatarNumText(string text)
	{
		// Returns the result of GameUtility.SetLabelText for the avatar count label.
		return GameUtility.SetLabelText(avatarNumObject, text);
	}

	public bool SetCharmText(string text)
	{
		return ( GameUtility.SetLabelText(charmObject, text) );
	}

	/// <summary>
	/// Shows the selected item's name and charm; the first time this is called while the header's
	/// off button is not active, it shows the info panel and caches its animation.
	/// </summary>
	public bool SetSelectAvatarInfo(string avatarName, string avatarCharm)
	{
		bool ret = true;
		Header header = GetHeader();
		Utility.ASSERT_MESS( header != null, "InValid Access" );
		if (avatarInfoObject.activeSelf == false && header.IsHeaderOffButton() == false)
		{
			avatarInfoObject.SetActive(true);
			uiAvatarInfoAnime		= GameUtility.GetComponent< UIStartEndAnimation >(avatarInfoObject);
		}
		bool nameUpdate	= GameUtility.SetLabelText(selectAvatarObject, avatarName);
		bool charmUpdate= GameUtility.SetLabelText(selectAvatarCharmObject, avatarCharm);
		// The == binds before &&, so this is true only when both labels were set.
		return (nameUpdate && charmUpdate == ret);
	}

	// メニューのセレクト
	public void OnAvatarSelectMenuAll()
	{
		AvatarSelectMenu(AvatarSelectMenuController.ESelectMenu.All);
	}

	public void OnAvatarSelectMenuWearing()
	{
		AvatarSelectMenu(AvatarSelectMenuController.ESelectMenu.Wearing);
	}

	public void OnAvatarSelectMenuMission()
	{
		AvatarSelectMenu(AvatarSelectMenuController.ESelectMenu.Mission);
	}

	public void OnAvatarSelectMenuHairMake()
	{
		AvatarSelectMenu(AvatarSelectMenuController.ESelectMenu.HairMake);
	}

	public void OnAvatarSelectMenuSetClothes()
	{
		AvatarSelectMenu(AvatarSelectMenuController.ESelectMenu.SetClothes);
	}

	public void OnAvatarSelectMenuTops()
	{
		AvatarSelectMenu(AvatarSelectMenuController.ESelectMenu.Tops);
	}

	public void OnAvatarSelectMenuBottoms()
	{
		AvatarSelectMenu(AvatarSelectMenuController.ESelectMenu.Bottoms);
	}

	public void OnAvatarSelectMenuAccessories()
	{
		AvatarSelectMenu(AvatarSelectMenuController.ESelectMenu.Accessories);
	}

	public void OnAvatarSelectMenuBg()
	{
		AvatarSelectMenu(AvatarSelectMenuController.ESelectMenu.Bg);
	}

	/// <summary>
	/// Switches the list category; choosing the current category again does nothing, and a new
	/// category resets the list to no sort.
	/// </summary>
	public void AvatarSelectMenu(AvatarSelectMenuController.ESelectMenu eType)
	{
		// 同じなら更新しない
		if ( eCurrentMenuType == eType )
		{
			return;
		}

		eCurrentMenuType = eType;

		// メニューの表示切替
		avatarSelectMenu.SetBtnOn(eCurrentMenuType);

		// 持ち物リストの初期化
		closetItemList.InitItemList(eCurrentMenuType, ClosetItemList.ESortType.None, closetItemDataList);
	}

	// OnClosetMaxUp
	public void OnClosetMaxUp()
	{
		// 更新中でなければ処理しない
		if ( eSubTask != ESubTask.ESubTaskUpdate ) return;

		// クローゼット拡張UIを表示する
		User me                 = UserManager.I.Me;
		// Diamonds spent per expansion step and outfits gained per step, both from AvatarManager.
		int closetCost          = AvatarManager.I.DiaUseCount(); // 一度に増やせるクローゼット値段＝用意したダイヤー数
		int closetEffectCount   = AvatarManager.I.ClosetEffectCount();  // 一度に増やせるクローゼット量
		// Example: 25 diamonds at 10 per step gives 2 possible steps; a cost of 0 gives 0, which
		// leads to the no-diamond popup.
		int valueCount          = (closetCost != 0) ? me.Jewel / closetCost : 0; // 所持数 / 用意したダイヤー数＝可能購入回数
		int itemAllCount        = ItemLimitUtility.GetItemExtensionMax(closetCost, closetEffectCount);  // 今回増やせるクローゼットの最大値
		if (valueCount > 0 )
		{
			string text = closetEffectCount.ToString() + "着分にダイヤ"; // %effect着分
			text = text + closetCost.ToString() + "個消費します\n拡張しますか？";
			// Opens the count-picking popup; OnClosetMaxUpResult receives the chosen diamond
			// count.
			PopupUtility.ShowUseItemPopupCustom(popupCustomInstance,
												OnClosetMaxUpResult,
												"クローゼット拡張",
												Item.EItem.ClosetExt,
												"消費ダイヤ", itemAllCount, 0, closetCost, closetEffectCount,
												text);
		}
		else
		{
			// ダイヤがありません
			popupInstance = LimitPopupUtility.ShowNoneDiaPopup(OnCallbackPopupNoneDaia, 50);
		}
	}

	// OnClosetMaxUpResult
	public void OnClosetMaxUpResult(ScriptPopupButton button, int count)
	{
		// Only Yes with a count above zero goes on to the confirmation.
		if (button == ScriptPopupButton.Close || button == ScriptPopupButton.No)
		{
			// 何もせず閉じる
			return;
		}

		if (button == ScriptPopupButton.Yes && count > 0)
		{
			OnClosetMaxUpConfirm(count);
		}
	}

	// ダイヤなしのポップアップボタンコールバック
	private void OnCallbackPopupNoneDaia(ScriptPopupButton button)
	{
		// Yes on the no-diamond popup opens the shop at the diamond category.
		if (button == ScriptPopupButton.Yes)
		{
			Footer footer = GetFooter();
			footer.OnShopButton(EShopCategory.Dia);
		}
	}

	// OnClosetMaxUpConfirm
	public void OnClosetMaxUpConfirm( int count )
	{
		User me                = UserManager.I.Me;
		int closetCost         = AvatarManager.I.DiaUseCount();
		int closetEffectCount  = AvatarManager.I.ClosetEffectCount();

		// Stops if the chosen diamond count exceeds what the user holds.
		if ( !Utility.VERIFY( me.Jewel >= count ) ) return;

		// Example: 20 diamonds at a cost of 10 is 2 steps, and with 5 outfits per step the text
		// offers 10 outfits.
		int nCostCount      = count / closetCost;
		int nextCount       = closetEffectCount * nCostCount;

		// Saved for RequestUseItem, which reads it after the Yes/No dialog.
		closetExtNum        = count;

		string text = "[000000]ダイヤ" + count.ToString() + "個でクローゼットを\n";
		text = text + "[e20065]" + nextCount.ToString() + "着分[-]拡張しますか？";

		// Destroys any earlier confirmation before showing a new one.
		Destroy( selectPopupInstance );
		selectPopupInstance = PopupUtility.ShowGeneralSmallPopup(text, OnSelectDialog, ScriptPopupController.ButtonLayout.YesNo, 70);
	}

	// OnSelectDialog
	public void OnSelectDialog( ScriptPopupButton button)
	{
		if( button == ScriptPopupButton.Close  || button == ScriptPopupButton.No)
		{
			// 何もせず閉じる
			return;
		}

		if( button == ScriptPopupButton.Yes )
		{
			RequestUseItem();
		}
	}

	// 拡張
	public void RequestUseItem()
	{
		// Queues the diamond spend with the chosen count and attaches ResponseUseItem for this
		// send.
		apiRequest.AddPreRequest("/item/self/use_diamond", new UseDiaParam(closetExtNum, 3));
		apiRequest.ResultReceived += ResponseUseItem;
		StartCoroutine(apiRequest.SendRequests());
	}

	private IEnumerator ResponseUseItem(ApiRequest.ReceiveEvent evt)
	{
		// On success it refreshes the diamond balance and reports the expansion.
		if (evt.Success)
		{
			SOLBENEXBilling.I.GetCoinBalance(SOLBENEXConfig.COIN_TYPE.diamond); // ダイヤ更新

			PopupUtility.ShowAutoPopup(" ", "クローゼットを拡張しました", 22, 70);
		}

		// Detaches itself so the handler runs for this request batch only.
		apiRequest.ResultReceived -= ResponseUseItem;
		yield break;
	}

	// バックボタン
	public void OnBackButton()
	{
		// Back only acts while idle: it starts the end steps and sets MyPage as the next scene.
		if ( eSubTask == ESubTask.ESubTaskUpdate )
		{
			eSubTask = ESubTask.ESubTaskStartEndUIAnime;
			eNextScene = GameScene.EScene.MyPage;
		}
	}

	// ショップボタン
	public void OnShopButton()
	{
		// Opens the shop at the avatar category through the footer, only while idle.
		if ( eSubTask == ESubTask.ESubTaskUpdate )
		{
			Footer footer = GetFooter();
			footer.OnShopButton(EShopCategory.Avatar);
		}
	}

	// プレゼのスライドメニュー内のボタン
	public void OnSlideMenuPresentButton()
	{
		if ( eSubTask == ESubTask.ESubTaskUpdate )
		{
			// Opens the present box on all categories for the saved user, only while idle.
			receiptBoxInstance.SetOpenCategory(ReceiptBoxItem.ECategory.All);
			receiptBoxInstance.OnShowPopup(SaveData.I.UserID);
		}
	}

	/// <summary>
	/// Opens the bulk sale popup filled from the user's closet at the avatar sell rate; does
	/// nothing if not idle, if the popup or user status is missing, or if no list is built.
	/// </summary>
	public void OnSaleButton()
	{
		if( eSubTask != ESubTask.ESubTaskUpdate )
		{
			return;
		}

		if ( saleInstance != null )
		{
			UserStatus	userStatus	=	UserStatusManager.I.GetUserStatus(SaveData.I.UserID);

			if(userStatus == null)
				return;

			float rate = AvatarManager.I.GetAvatarSellRate();

			List< SaleItem >	saleItemList	=
				SaleItemListUtility.createSaleItemList(userStatus.avatar.closets, rate);

			if( saleItemList != null)
			{
				saleInstance.initList(saleItemList);

				saleInstance.Open();
			}
		}
	}

	//リセットボタン
	public void OnReset()
	{
		// Rebuilds the item data from the saved closet, undoes the avatar's try-on changes and
		// reloads textures behind the blocker.
		UIUtility.ShowBlocker( 5000 );
		var userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
		var avatar = userStatus.avatar;
		closetItemDataList.SetClosetItem(avatar.closets);
		closetItemList.InitItemList(eCurrentMenuType, eSortType, closetItemDataList);
		avatarUnit.Reset();
		avatarUnit.UpdateTextures( UIUtility.HideBlocker );
	}

	// 全裸にする。
	public void OnAllReset()
	{
		// Resets the list data to its base items and takes everything off the avatar; the server
		// closet is not touched.
		UIUtility.ShowBlocker( 5000 );
		var userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
		var avatar = userStatus.avatar;
		closetItemDataList.ReSetBaseItem();
		closetItemList.InitItemList(eCurrentMenuType, eSortType, closetItemDataList);
		avatarUnit.AllPutOff();
		avatarUnit.UpdateTextures (UIUtility.HideBlocker);
	}
	// 決定ボタン
	public void OnDecide()
	{
		int[] onids;
		int[] offids;

		// Gets the item IDs put on and taken off during try-on.
		avatarUnit.GetEditData(out onids, out offids);

		if (onids != null || offids != null)
		{
			// Maps each item ID to the closet ID of the first closet entry with that item ID.
			onids = Array.ConvertAll(onids, (on) => userStatus.avatar.closets.Find((item) => item.ITEM_ID == on).CLOSET_ID);
			//共通で入ってるSetflagがコーデ用のflag

			offids = Array.ConvertAll(offids, (off) => userStatus.avatar.closets.Find((item) => (item.ITEM_ID * item.SET_FLAG) == off).CLOSET_ID);

			//閉じるのを待ってからSXを出す
			OnClosetItemPuton(onids, offids);

			// Queues the completion message; SubTaskUpdateAvatarEnd runs it on a later frame,
			// after the responses are parsed.
			resultAction = DecideCallBack;
		}
	}

	// クローゼットアイテムのオンクリック
	private void OnClosetItemClick(ClosetItem closetItem, bool putOn)
	{
		// Shows the clicked item's info, tries it on or off, adjusts its worn count and reloads
		// textures behind the blocker.
		SetSelectAvatarInfo(closetItem.Name, closetItem.Charm.ToString());
		if (putOn)
		{
			avatarUnit.PutOn(closetItem.PartsId, closetItem.ItemId);

			// UseNum clamps to the range 0 to TotalNum, so repeated clicks cannot push it out of
			// range.
			closetItem.UseNum += 1;
		}
		else
		{
			avatarUnit.PutOff(closetItem.ItemId);

			closetItem.UseNum -= 1;
		}
		UIUtility.ShowBlocker( 5000 );
		avatarUnit.UpdateTextures( UIUtility.HideBlocker );
	}

	// クローゼットアイテム変更(リクエストを送る)
	public void OnClosetItemPuton(int[] closetPutOnId, int[] closetPutOffId)
	{
		// Moving to ESubTaskUpdateAvatar lets OnJsonParsed detect that the responses belong to an
		// outfit change.
		eSubTask = ESubTask.ESubTaskUpdateAvatar;

		// 着せ替え中
		LoadingMask.SetActive( true );
		LoadingIconManager.I.ShowLoadingIconAnime();

		// はずす
		if (closetPutOffId != null && closetPutOffId.Length > 0)
		{
			// Requests are queued as take-off, then put-on, then a reload of the user's items, and
			// sent together.
			AvatarManager.RequestItemPutoff(apiRequest, closetPutOffId);
		}

		// 付ける
		if (closetPutOnId != null && closetPutOnId.Length > 0)
		{
			AvatarManager.RequestItemPuton(apiRequest, closetPutOnId);
		}

		// アイテム再ロード
		AvatarManager.RequestItems(apiRequest, UserManager.I.Me.Id);

		// 着替え終了まで更新を止める
		this.enabled = false;
		// Clears the try-on state before the requests are sent.
		avatarUnit.ResetTryOn();
		StartCoroutine(apiRequest.SendRequests());
	}

	public void DecideCallBack()
	{
		PopupUtility.ShowAutoPopup(" ", "着替えが完了しました", 22, 70);
	}

	/// <summary>
	/// Looks for a snap-post response in a successful batch and opens the bonus popup when its
	/// result is not 0; it stops at the first snap-post entry.
	/// </summary>
	private IEnumerator OnSnapResultReceived(ApiRequest.ReceiveEvent e)
	{
		if (e.Success && e.Status == ApiRequest.Status.Success)
		{
			foreach (var response in e)
			{
				if (response.method == "/avatar/self/snap_post")
				{
					if ((int)response.data["result"] != 0)
					{
						OnSnapFinishPopup();
					}
					yield break;
				}
			}
		}
	}
}
