/*
 * Runs a mission screen that shows either a love mission or an avatar mission, chosen by
 * MissionStartManager.I.BootType. MissionController is a step machine: PreRequest queues the API
 * calls, and OnJsonParsed moves the waiting step forward. Update then steps through the setup, the
 * fade-in, the menu animations, an idle step, and the exit animations that end in a scene load.
 * Button handlers act only in the idle step; they store the next scene or start a diamond or
 * purchase request whose response resumes the machine. MissionTopAvatarBoxController keeps the
 * selected avatar route in a static field that the purchase path reads, and
 * MissionTopAvatarBoxData fills one avatar box from a MissionAvatarItemData.
 */
using UnityEngine;
using System.Collections.Generic;


public class MissionController : SceneController
{
	/// <summary>
	/// Common bar caption for love mode; initLoveMission passes it to SetText together with
	/// commonBarFontSize, and initAvatarMission does the same with commonBarAvatarMission.
	/// </summary>
	public  string				commonBarLoveMission;
	public  string				commonBarAvatarMission;
	public	int					commonBarFontSize;


	/// <summary>
	/// Indexed by ELoveMissionText, so it needs at least three labels: clear target, current value
	/// and remaining amount.
	/// </summary>
	public UILabel[]			uiLoveMissionText;
	/// <summary>
	/// Index 0 is the sweet box and index 1 is the normal box; initAvatarMission and the thumbnail
	/// load both rely on this order.
	/// </summary>
	public MissionTopAvatarBoxData[] uiAvatarBoxData;

	/// <summary>
	/// Entry 0 is used only while loveFever is set; initLoveMission skips it otherwise.
	/// </summary>
	public Texture2D[]			loveMissionTexture;
	public Texture2D[]			avatarMissionTexture;
	/// <summary>
	/// Two entries, passed to every InitBanner call as its two button textures.
	/// </summary>
	public Texture2D[]			bannerBtn;
	/// <summary>
	/// Entry 0 is assigned to the sweet item data and entry 1 to the normal item data.
	/// </summary>
	public Texture2D[]			avatarBoxTexture;

	public GameObject			loveMissionPopup;
	/// <summary>
	/// Shows the diamond or coin purchase confirmation, and after a purchase the end popup.
	/// </summary>
	public  MissionTopBuyConfirmController		avatarMissionPopup;


	/// <summary>
	/// Steps of the scene's state machine. Update runs the steps that act per frame, and
	/// OnJsonParsed moves the waiting steps on when a response arrives.
	/// </summary>
	private enum ESubTask
	{
		/// <summary>
		/// Set by PreRequest; Update does nothing in this step, and the parsed response moves it to
		/// ESubTaskApiResult.
		/// </summary>
		ESubTaskWaitForApi,
		/// <summary>
		/// Entered after the use_diamond request is sent; the parsed response moves it to
		/// ESubTaskDaiaToLoveEnd.
		/// </summary>
		ESubTaskWaitForDiaUse, 
		ESubTaskApiResult,
		ESubTaskFadeIn,
		ESubTaskStartUIAnime,
		ESubTaskStartUIAnimeEnd,
		/// <summary>
		/// Idle step: the only step in which the button handlers react, so input is ignored during
		/// animations and requests.
		/// </summary>
		ESubTaskUpdate, 
		ESubTaskDaiaToLoveEnd,
		ESubTaskAvatarBuy,
		ESubTaskAvatarUpdate,
		ESubTaskAvatarBuyEnd,
		ESubTaskStartEndUIAnime, 
		ESubTaskStartEndAnime,
		ESubTaskEndAnime,
		ESubTaskNextScene,

		/// <summary>
		/// Count of steps only; Update never dispatches it.
		/// </summary>
		ESubTaskNum,
	}

	/// <summary>
	/// Starts as ESubTaskWaitForApi, the first enum member.
	/// </summary>
	private ESubTask			eSubTask;
	/// <summary>
	/// Set by the button handlers before the exit sequence starts, then read by SubTaskEndAnime for
	/// the scene load.
	/// </summary>
	private GameScene.EScene	eNextScene;

	public GameObject			headerPrefab;
	public GameObject			footerPrefab;
	public GameObject			fadePrefab;
	public GameObject			commonBarPrefab;
	public GameObject			customBannerPrefab;
	
	private CustomBannerController	bannerCtrl;
	private CommonBarController		commonBarCtrl;
	private Header					header;
	/// <summary>
	/// Applied in Awake to the depth of the fade panel.
	/// </summary>
	public int						fadeDepth;

	// view
	public GameObject			loveMissionRoot;
	public GameObject			loveMissionMissionObject;
	public GameObject			loveMissionClearObject;
	public GameObject			avatarMissionRoot;

	public UIStartEndAnimation	uiLoveMissionMenuAnime;
	public UIStartEndAnimation	uiAvatarMissionMenuAnime;

	/// <summary>
	/// Makes the tutorial event in SubTaskWaitInAnimeEnd fire once per controller instance.
	/// </summary>
	private bool				firstVisit = true;			// 一番最初の表示である
	/// <summary>
	/// True for a diamond purchase and false for a coin purchase; SubTaskAvatarBuy turns it into 1
	/// or 2 in the buy request.
	/// </summary>
	public bool  AvatarDiaPopup = false;
    //ミッションを初期化した(UIParameterを使用するため、初回のみ実行させる)
    private bool initMission = false;

	// flag
	private bool				loveFever;
	/// <summary>
	/// Local copy of MissionStartManager.I.ClearMission, so CheckLoveMission can tell when the
	/// clear state has changed.
	/// </summary>
	private bool				clearMission;
	private EAvatarMissionStatus eAvatarMissionStatus;

	/// <summary>
	/// Most recent popup created here; CreatePopUp destroys it before it shows a new one.
	/// </summary>
	private GameObject popupInstance; 

	//ラブ度に1ダイア使用するか
	private int diamondToLoveRatio = 200; 
	
	/// <summary>
	/// Builds the header, fade, footer, common bar and banner under the scene object named
	/// "Camera", so that object must exist when Awake runs.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
		Transform cameraTransform = GameObject.Find("Camera").transform;
		
		GameObject headerProto = GameUtility.GameInstantiate(headerPrefab, "Header", cameraTransform, new Vector3(0, 50, 0), Vector3.one);			
		header = headerProto.GetComponent<Header>();
		header.eBtnType = Header.EButtonType.Help;
        header.enableOnOffButton = false;
		
		// Scales the fade object to the screen size in pixels and places it at z -1000.
		GameObject fadeProto = GameUtility.GameInstantiate(fadePrefab, "FadeController", cameraTransform, new Vector3(0, 0, -1000), new Vector3((float)Screen.width, (float)Screen.height, 1));
		UIPanel fadePanel = fadeProto.GetComponent<UIPanel>();
		fadePanel.depth = fadeDepth;
		
		GameObject footerProto			= GameUtility.GameInstantiate(footerPrefab, "Footer", cameraTransform, new Vector3(0, -115, 0), Vector3.one);
		
		GameObject commonBarProto		= GameUtility.GameInstantiate(commonBarPrefab, "CommonBar", cameraTransform, new Vector3(-265, 0, 0), Vector3.one);
		commonBarCtrl					= commonBarProto.GetComponent<CommonBarController>();
		// The common bar's button leads to OnBackButton, which leaves for MyPage.
		commonBarCtrl.OnBtnEvent += new CommonBarController.CommonBarBtnDelegate(OnBackButton);
		
		GameObject bannerProto			= GameUtility.GameInstantiate(customBannerPrefab, "CustomBanner", cameraTransform, new Vector3(0, -230, 0), Vector3.one);
		bannerCtrl						= bannerProto.GetComponent<CustomBannerController>();
		
	}
	
	protected override void Start()
	{
		base.Start ();
	}

	/// <summary>
	/// Steps with no case here (WaitForApi, WaitForDiaUse) and ESubTaskNextScene do nothing each
	/// frame; they wait for a response or for the scene load.
	/// </summary>
	protected override void Update()
	{
		base.Update();
	
		switch(eSubTask) 
		{
			case ESubTask.ESubTaskApiResult:		SubTaskApiResult();			break;

			case ESubTask.ESubTaskFadeIn:			SubTaskFadeIn();			break;

			case ESubTask.ESubTaskStartUIAnime:		SubTaskStartUIAnime();		break;

			case ESubTask.ESubTaskStartUIAnimeEnd:	SubTaskStartUIAnimeEnd();	break;

			case ESubTask.ESubTaskUpdate:			SubTaskWaitInAnimeEnd();	break;

			case ESubTask.ESubTaskDaiaToLoveEnd:	SubTaskDaiaToLoveEnd();		break;
			case ESubTask.ESubTaskAvatarBuy:		SubTaskAvatarBuy();			break;
			case ESubTask.ESubTaskAvatarUpdate :	SubTaskAvatarUpdate();		break;
			case ESubTask.ESubTaskAvatarBuyEnd:		SubTaskAvatarBuyEnd();		break;

			case ESubTask.ESubTaskStartEndUIAnime:	SubTaskStartEndUIAnime();	break;
			case ESubTask.ESubTaskStartEndAnime:	SubTaskStartEndAnime();		break;
			case ESubTask.ESubTaskEndAnime:			SubTaskEndAnime();			break;
			case ESubTask.ESubTaskNextScene:		break;														// アニメーション待ち
		}
	}
	
	/// <summary>
	/// Runs every frame in the idle step. After the first pass it returns at once, so the tutorial
	/// event fires only once the mode's in-animation has finished.
	/// </summary>
	private void SubTaskWaitInAnimeEnd()
	{
		if (firstVisit == false){return;}
		MissionStartManager.EBootType eType = MissionStartManager.I.BootType;
		switch(eType){
		case MissionStartManager.EBootType.LoveMission:
			//インアニメーション終了待ち
			if (uiLoveMissionMenuAnime.IsPlay()) {return;}
			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.loveMission.ToString());
			break;
		default:
			if (uiAvatarMissionMenuAnime.IsPlay()) {return;}
			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.avatarMission.ToString());
			break;
		}
		// Cleared only after the event has fired, so the frames spent waiting for the animation
		// keep retrying.
		firstVisit = false;		//一箇所から入ることしかないためここで打ち消す。
	}
	
	/// <summary>
	/// Queues mission start, current mission and item requests. It then sets WaitForApi so that
	/// OnJsonParsed sends the result to ESubTaskApiResult.
	/// </summary>
	protected override void PreRequest(ApiRequest request)
	{
		//ラブ度ミッション側が更新されていないらしいので、一度apiを叩き直す.
		request.AddPreRequest("/story/mission/start", null);
		
		request.AddPreRequest("/story/mission/get_current", new SnsId());
		ShopManager.I.RequestGetItems(request);

		eSubTask = ESubTask.ESubTaskWaitForApi;
		base.PreRequest(request);
	}

	/// <summary>
	/// Turns each waiting step into the step that handles its response. A purchase, for example,
	/// goes AvatarBuy, then response, then AvatarUpdate (refresh sent), then response, then
	/// AvatarBuyEnd. Any other step is left unchanged.
	/// </summary>
	protected override void OnJsonParsed()
	{
		switch(eSubTask)
		{
			case ESubTask.ESubTaskWaitForDiaUse:
				eSubTask = ESubTask.ESubTaskDaiaToLoveEnd;
				break;
			case ESubTask.ESubTaskWaitForApi:
				eSubTask = ESubTask.ESubTaskApiResult;
				break;
			
			case ESubTask.ESubTaskAvatarBuy:
				eSubTask = ESubTask.ESubTaskAvatarUpdate;
				break;

			case ESubTask.ESubTaskAvatarUpdate:
				eSubTask = ESubTask.ESubTaskAvatarBuyEnd;
				break;
		}

		base.OnJsonParsed();
	}

	/// <summary>
	/// Copies the fever and clear flags, shows only the root for the current mode, fills that
	/// mode's UI and starts the fade-in.
	/// </summary>
	void SubTaskApiResult()
	{
		MissionStartManager.EBootType eType	= MissionStartManager.I.BootType;
		
		loveFever				= MissionStartManager.I.LoveFever;
		clearMission			= MissionStartManager.I.ClearMission;
		
		loveMissionRoot.SetActive(eType == MissionStartManager.EBootType.LoveMission);
		avatarMissionRoot.SetActive(eType != MissionStartManager.EBootType.LoveMission);
		
		switch(eType)
		{
		case MissionStartManager.EBootType.LoveMission:
			initLoveMission();
			break;
		default:
			initAvatarMission();
			break;
		}
		// Called after the init calls, which read LoveClear, LoveCurrent and the avatar data from
		// the manager.
		MissionStartManager.I.reset();

		eSubTask = ESubTask.ESubTaskFadeIn;
		FadeController.FadeIn();
	}

	/// <summary>
	/// Waits for the fade to finish, then starts the header and footer animations and removes the
	/// blocker and the loading icons.
	/// </summary>
	void SubTaskFadeIn()
	{
		if(FadeController.IsExecFade()) {return;}

		HideLoadingIconAnime();
		StartHeaderAnime();
		StartFooterAnime();
		UIUtility.HideBlocker();
		LoadingIconManager.I.HideLoadingIconAnime();

		eSubTask = ESubTask.ESubTaskStartUIAnime;
	}
	
	/// <summary>
	/// Waits for the header and footer. For a love mission that is already cleared it plays the
	/// menu's end animation instead of its start animation.
	/// </summary>
	void SubTaskStartUIAnime()
	{
		if(IsExecHeaderAnime() || IsExecFooterAnime()){return;}
		MissionStartManager.EBootType eType	= MissionStartManager.I.BootType;


		commonBarCtrl.ShowAnime ();
		
		//メニュー用UIパーツ フェードイン
		switch(eType)
		{
		case MissionStartManager.EBootType.LoveMission:
			if(clearMission) { GameUtility.PlayUIEndAnime(uiLoveMissionMenuAnime);		}
			
			else{ GameUtility.PlayUIStartAnime(uiLoveMissionMenuAnime);		}
			break;
		
		default:
			{GameUtility.PlayUIStartAnime(uiAvatarMissionMenuAnime);}
			break;
		}
		eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;
	}
	
	/// <summary>
	/// Passes straight to the idle step on the next frame.
	/// </summary>
	void SubTaskStartUIAnimeEnd()
	{
		eSubTask = ESubTask.ESubTaskUpdate;
	}
	
	/// <summary>
	/// Reads the static success flag set by useDiamondParamResult, or set to false by the popup
	/// callback when the count is 0. On success it refreshes the three labels, for example target
	/// 1000 and current 400 give a remaining 600, while current 1200 gives 0.
	/// </summary>
	void SubTaskDaiaToLoveEnd()
	{
		if(diamomdLoveExchangeSuccess)
		{
			CreatePopUp();
			int todo = MissionStartManager.I.LoveClear;
			int refreshed = MissionStartManager.I.LoveCurrent;
			int subDoto	= todo - refreshed;
			if(subDoto <= 0)
			{
				subDoto = 0;
			}
			uiLoveMissionText[(int)ELoveMissionText.Clear].text		= todo.ToString();
			uiLoveMissionText[(int)ELoveMissionText.Current].text	= refreshed.ToString();
			uiLoveMissionText[(int)ELoveMissionText.Sub].text		= subDoto.ToString();
			
			// If the new values have cleared the mission, this switches the love view to its
			// cleared state.
			CheckLoveMission();
		}
		else
		{
			popupInstance = LimitPopupUtility.ShowNoneDiaPopup(new ScriptPopupButtonHandler(OnCallbackPopupNoneDaia), 50);
		}
		
		eSubTask = ESubTask.ESubTaskUpdate;
	}

	/// <summary>
	/// Buys the item for the route stored in MissionTopAvatarBoxController.eCurrent, with a
	/// quantity of 1.
	/// </summary>
	void SubTaskAvatarBuy()
	{
		MissionAvatarItemData fitItem = null;
		if(MissionTopAvatarBoxController.eCurrent == EAvatarMissionRoute.Normal){
			fitItem = MissionStartManager.I.NormalData;
		} else {
			fitItem = MissionStartManager.I.SweetData;
		}

		// Passes 1 for a diamond purchase and 2 for a coin purchase, based on AvatarDiaPopup.
		ShopManager.I.RequestAvatarItemBuy(apiRequest, fitItem.AvatarItemId, 1, (!AvatarDiaPopup)?2:1, 1);
		
		UIUtility.ShowBlocker(5000);
		LoadingIconManager.I.ShowLoadingIconAnime();
		
		StartCoroutine(apiRequest.SendRequests());
		SOLBENEXBilling.I.GetCoinBalance(SOLBENEXConfig.COIN_TYPE.diamond);
		
		// The step stays ESubTaskAvatarBuy until the response arrives. Disabling the component
		// stops Update, so the request is not sent again every frame.
		this.enabled = false;
	}

	/// <summary>
	/// Sends the mission start and item requests again, so the boxes show the state after the
	/// purchase; it also disables the component for the same reason as SubTaskAvatarBuy.
	/// </summary>
	void SubTaskAvatarUpdate()
	{
		apiRequest.AddPreRequest("/story/mission/start", null);	// ミッション情報取得
		ShopManager.I.RequestGetItems(apiRequest);					// アバター情報最新化
		UIUtility.ShowBlocker(5000);
		LoadingIconManager.I.ShowLoadingIconAnime();
		StartCoroutine(apiRequest.SendRequests());
		this.enabled = false;
	}

	/// <summary>
	/// The popup callback first sets the idle step, because the clear handlers it calls act only in
	/// that step. It then leaves for MissionClear on the purchased route.
	/// </summary>
	void SubTaskAvatarBuyEnd()
	{
		UIUtility.HideBlocker();
		LoadingIconManager.I.HideLoadingIconAnime();
		
		avatarMissionPopup.showEnd(
			(ScriptPopupButton btn) =>
			{
				eSubTask = ESubTask.ESubTaskUpdate;

				if(MissionTopAvatarBoxController.eCurrent == EAvatarMissionRoute.Normal)
				{
					OnNormalAvatarMissionClear();
				} else {
					OnSweetAvatarMissionClear ();
				}
			}
		);
		
        //tutorial
        TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.onAvatarBuyConfumeOk.ToString());
        //  fade を挟まずに位置用に初期化
		initAvatarMission();
		  
		eSubTask = ESubTask.ESubTaskUpdate;
	}
	
	/// <summary>
	/// Exit sequence: hide the common bar, then the header and footer, then fade out into
	/// eNextScene.
	/// </summary>
	void SubTaskStartEndUIAnime()
	{
		commonBarCtrl.HideAnime();
		
		eSubTask = ESubTask.ESubTaskStartEndAnime;
	}
	
	
	void SubTaskStartEndAnime()
	{
		if(commonBarCtrl.IsAnime()) {return;}

		// ヘッダーフッター フェードアウト
		EndHeaderAnime();
		EndFooterAnime();

		eSubTask = ESubTask.ESubTaskEndAnime;
	}
	
	void SubTaskEndAnime()
	{
		if(IsExecHeaderAnime() || IsExecFooterAnime()){return;}

		eSubTask = ESubTask.ESubTaskNextScene;

		// After this the step is ESubTaskNextScene, which Update leaves alone until the new scene
		// loads.
		FadeController.FadeOutApplicationLoadLevel(eNextScene);

	}
	
	/// <summary>
	/// Acts only in love mode and only when the manager's clear flag differs from the local copy.
	/// It then swaps the mission and clear objects and plays the matching menu animation.
	/// </summary>
	void CheckLoveMission()
	{
		if(MissionStartManager.I.BootType == MissionStartManager.EBootType.LoveMission)
		{
			if(clearMission != MissionStartManager.I.ClearMission)
			{
				clearMission = MissionStartManager.I.ClearMission;
				loveMissionMissionObject.SetActive(!clearMission);
				loveMissionClearObject.SetActive(clearMission);
				
				//メニュー用UIパーツ フェードイン
				if(clearMission) { GameUtility.PlayUIEndAnime(uiLoveMissionMenuAnime);		}
				
				else{ GameUtility.PlayUIStartAnime(uiLoveMissionMenuAnime);		}
			}
		}
	}
	
	
	/// <summary>
	/// Guarded by initMission, so it runs once per controller instance.
	/// </summary>
	void initLoveMission()
	{
        //UI変更
		if(initMission){ return; }
		loveMissionMissionObject.SetActive(!clearMission);
		loveMissionClearObject.SetActive(clearMission);

		//バナー変更
		commonBarCtrl.SetText(commonBarLoveMission, commonBarFontSize, NGUIText.Alignment.Right);

		int bannerMax = loveMissionTexture.Length;
		int bannerCount = 0;
		Texture2D[] tmpLoveMissionTexture = new Texture2D[bannerMax];
		// Packs the textures to the front, dropping entry 0 when there is no fever. With three
		// textures and no fever the result is [t1, t2, null], and the length stays bannerMax.
		for(int i = 0; i < bannerMax; ++i){
			//loveFever bit判定
			if(i == 0 && !loveFever){continue;}
			
			tmpLoveMissionTexture[bannerCount] = loveMissionTexture[i];
			++bannerCount;
		}
		bannerCtrl.InitBanner(tmpLoveMissionTexture,bannerBtn[0],bannerBtn[1]);
		
		int todo = MissionStartManager.I.LoveClear;
		int refreshed = MissionStartManager.I.LoveCurrent;
		// Remaining amount, clamped at 0 once the current value reaches or passes the target.
		int subDoto	= todo - refreshed;
		if(subDoto <= 0)
		{
			subDoto = 0;
		}
		uiLoveMissionText[(int)ELoveMissionText.Clear].text		= todo.ToString();
		uiLoveMissionText[(int)ELoveMissionText.Current].text	= refreshed.ToString();
		uiLoveMissionText[(int)ELoveMissionText.Sub].text		= subDoto.ToString();
		initMission		= true;

		header.SetHelpUrl(WebViewConfig.WEBVIEW_LOVE_MISSION);
	}

	/// <summary>
	/// The bar, banner, help URL and thumbnail loading happen on the first call only. The box data
	/// is reread from the manager on every call, including the call after a purchase.
	/// </summary>
	void initAvatarMission()
	{
        //UI変更
        if(!initMission){
		    //バナー変更
		    commonBarCtrl.SetText(commonBarAvatarMission, commonBarFontSize, NGUIText.Alignment.Right);
            commonBarCtrl.SetSpacingX(-3);
		    bannerCtrl.InitBanner(avatarMissionTexture,bannerBtn[0],bannerBtn[1]);
		}

        //実際のデータを参照して用意する
		{
			EAvatarMissionStatus eSweetStatus = MissionStartManager.I.SweetStatus;
			MissionAvatarItemData sweetData = MissionStartManager.I.SweetData;
			// Assigns the texture on the data object returned by the manager, which the purchase
			// path reads again.
			sweetData.AvatarTexture = avatarBoxTexture[0];
			
			EAvatarMissionStatus eNormalStatus = MissionStartManager.I.NormalStatus;
			MissionAvatarItemData normalData = MissionStartManager.I.NormalData;
			normalData.AvatarTexture = avatarBoxTexture[1];

			uiAvatarBoxData[0].SetBoxData(sweetData, eSweetStatus);
			uiAvatarBoxData[1].SetBoxData(normalData, eNormalStatus);

            if(!initMission){
		        header.SetHelpUrl(WebViewConfig.WEBVIEW_AVATAR_MISSION);

                List<AvatarUtility.LoadItem> uiItemList = new List<AvatarUtility.LoadItem>();
                string normalUrl = AvatarManager.GetThumbnailImageUrl(normalData.AvatarItemId); 
                string sweetUrl = AvatarManager.GetThumbnailImageUrl(sweetData.AvatarItemId);
                // Normal is added first and sweet second; uiTextureList below uses the same order.
                uiItemList.Add(new AvatarUtility.LoadItem() { imageURL = normalUrl, texture = uiAvatarBoxData[1].avatarTexture });
                uiItemList.Add(new AvatarUtility.LoadItem() { imageURL = sweetUrl, texture = uiAvatarBoxData[0].avatarTexture });
                UITexture[] uiTextureList = new UITexture[] {uiAvatarBoxData[1].avatarTexture, uiAvatarBoxData[0].avatarTexture};
                StartCoroutine(AvatarUtility.LoadImage(uiItemList, uiTextureList, null,false));           
			}
			initMission		= true;
		}
		
	}

	//Scene遷移処理
	public void OnDanceButton()
	{
		// Ignored unless idle; starts the exit sequence toward BattleTop.
		if(eSubTask == ESubTask.ESubTaskUpdate) 
		{
			eSubTask	= ESubTask.ESubTaskStartEndUIAnime;
			eNextScene	= GameScene.EScene.BattleTop;
		}
	}
	
	/// <summary>
	/// Ignored unless idle; starts the exit sequence toward MyPage.
	/// </summary>
	public void OnBackButton()
	{
		if(eSubTask == ESubTask.ESubTaskUpdate) 
		{
			eSubTask	= ESubTask.ESubTaskStartEndUIAnime;
			eNextScene	= GameScene.EScene.MyPage;
		}
	}

	//ダイアラブ度交換の通知
	public void OnLoveMissionDaiaToLove()
	{
		Debug.Log("==================OnLoveMissionDaiaToLove====================");
		Debug.Log("jewel::"+ UserManager.I.Me.Jewel);
		Debug.Log("======================================");
		// Passes the popup the remaining amount (not clamped here), the current value, the ratio
		// diamondToLoveRatio and the user's jewel count.
		if(eSubTask == ESubTask.ESubTaskUpdate) 
		{
			PopupUtility.ShowLoveMission(loveMissionPopup,
                                         (ScriptPopupButton btn, int count) => OnCallbackPopupDaiaToLove(btn, count), 
			                             (MissionStartManager.I.LoveClear - MissionStartManager.I.LoveCurrent), 
			                             MissionStartManager.I.LoveCurrent, this.diamondToLoveRatio, UserManager.I.Me.Jewel);
		}
	}

	//ラブ度ダイア変換ポップアップ後の処理.　同期処理。
	void OnCallbackPopupDaiaToLove(ScriptPopupButton btn, int count)
	{

		// Button_1 confirms. A count of 0 goes straight to DaiaToLoveEnd with failure, which shows
		// the no-diamond popup. Otherwise it sends use_diamond and then mission start and waits in
		// WaitForDiaUse. Button_2 closes the popup, and Button_3 opens the diamond shop.
		switch(btn)
		{
			case ScriptPopupButton.Button_1:
			if(count == 0)
			{
				diamomdLoveExchangeSuccess = false;
				eSubTask = ESubTask.ESubTaskDaiaToLoveEnd;
			}
			else
			{
				diamomdLoveExchangeSuccess = true;
				apiRequest.AddPreRequest("/item/self/use_diamond", new UseDiamondParam(count));
				apiRequest.AddPreRequest("/story/mission/start", null);
				StartCoroutine(apiRequest.SendRequests());
				eSubTask = ESubTask.ESubTaskWaitForDiaUse;
			}
				break;
			
			case ScriptPopupButton.Button_2:
	
				loveMissionPopup.GetComponent<Popup3DAnimator>().hidePopup();
				break;
			
			case ScriptPopupButton.Button_3:
				Footer footer = GetFooter();
				footer.OnShopButton(EShopCategory.Dia);
                break;
        }
    }

    /// OKボタンでダイヤショップに繋げる（暫定対応）
    void OnCallbackPopupNoneDaia(ScriptPopupButton button)
    {
        // Only Yes opens the diamond shop; any other button just closes the popup.
        if (ScriptPopupButton.Yes == button)
        {
            Footer footer = GetFooter();
            footer.OnShopButton(EShopCategory.Dia);
        }
    }
    
    /// <summary>
    /// Static so that useDiamondParamResult can set it without an instance; SubTaskDaiaToLoveEnd
    /// reads it. It starts true.
    /// </summary>
    private static bool diamomdLoveExchangeSuccess = true;
    /// <summary>
    /// Throws on a null response; otherwise success means the response's "result" field equals 0.
    /// </summary>
    public static void useDiamondParamResult(LitJson.JsonData data)
    {
        if (data == null)
        {
            throw new System.Exception("useDiamondParamResult failed");
        }

        diamomdLoveExchangeSuccess = (int)data["result"] == 0;
    }
	
	/// <summary>
	/// Records love mode in MissionStartManager before leaving for MissionClear, and blocks input
	/// while the exit sequence runs.
	/// </summary>
	public void OnLoveMissionClear()
	{
		if(eSubTask == ESubTask.ESubTaskUpdate) 
		{
			eSubTask = ESubTask.ESubTaskStartEndUIAnime;
			MissionStartManager.I.BootType = MissionStartManager.EBootType.LoveMission;
			eNextScene = GameScene.EScene.MissionClear;
			UIUtility.ShowBlocker(5000);
			
		}
	}
	
	/// <summary>
	/// Sets AvatarDiaPopup before the popup opens, so a confirmed purchase is sent as a diamond
	/// purchase for the currently selected route.
	/// </summary>
	public void OnAvatarMissionAvatarBuyDaia()
	{

		if(eSubTask == ESubTask.ESubTaskUpdate) 
		{
			AvatarDiaPopup = true;
			MissionAvatarItemData missionAvatarItemData = null;
			if(MissionTopAvatarBoxController.eCurrent == EAvatarMissionRoute.Normal){
			   missionAvatarItemData = MissionStartManager.I.NormalData;
			} else {
			   missionAvatarItemData = MissionStartManager.I.SweetData;
			}
			User me = UserManager.I.Me;

			avatarMissionPopup.showDiamondBuy(missionAvatarItemData.avatarItemName, me.Jewel, missionAvatarItemData.daia, missionAvatarItemData.avatarItemId, OnCallbackAvatarBuy);
			
			//tutorial
			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.onAvatarBuyBtn.ToString());

		}
	}
	
	/// <summary>
	/// Same as the diamond path but with coin prices and balance; AvatarDiaPopup false makes the
	/// request pass 2.
	/// </summary>
	public void OnAvatarMissionAvatarBuyCoin()
	{
		if(eSubTask == ESubTask.ESubTaskUpdate) 
		{

			AvatarDiaPopup = false;
			MissionAvatarItemData missionAvatarItemData = null;
			if(MissionTopAvatarBoxController.eCurrent == EAvatarMissionRoute.Normal){
			   missionAvatarItemData = MissionStartManager.I.NormalData;
			} else {
			   missionAvatarItemData = MissionStartManager.I.SweetData;
			}
			User me = UserManager.I.Me;

			avatarMissionPopup.showCoinBuy(missionAvatarItemData.avatarItemName, me.Coin, missionAvatarItemData.coin, missionAvatarItemData.avatarItemId, OnCallbackAvatarBuy);
			
		}
	}
	
	/// <summary>
	/// Yes only sets the step; SubTaskAvatarBuy sends the request on the next Update.
	/// </summary>
	void OnCallbackAvatarBuy(ScriptPopupButton button)
	{
		if(button == ScriptPopupButton.Yes)
		{
			eSubTask = ESubTask.ESubTaskAvatarBuy;
		}
	}

	//想定として重複更新しないようにする
	public void OnSweetAvatarMissionClear()
	{
		// Sets the sweet route and fires a tutorial event; the Change variants below leave
		// AvatarMissionRoute at whatever value it already had.
		if(eSubTask == ESubTask.ESubTaskUpdate) 
		{
			eSubTask = ESubTask.ESubTaskStartEndUIAnime;
			MissionStartManager.I.BootType = MissionStartManager.EBootType.AvatarMission;
			MissionStartManager.I.AvatarMissionRoute = EAvatarMissionRoute.Sweet;
			TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.onGoToAvatarMission.ToString());
			eNextScene = GameScene.EScene.MissionClear;
			UIUtility.ShowBlocker(5000);
		}
	}
	public void OnSweetChangeAvatarMissionClear()
	{
		if(eSubTask == ESubTask.ESubTaskUpdate) 
		{
			eSubTask = ESubTask.ESubTaskStartEndUIAnime;
			MissionStartManager.I.BootType = MissionStartManager.EBootType.AvatarMission;
			eNextScene = GameScene.EScene.MissionClear;
			UIUtility.ShowBlocker(5000);
			
		}
	}
	public void OnNormalAvatarMissionClear()
	{
		if(eSubTask == ESubTask.ESubTaskUpdate) 
		{
			eSubTask = ESubTask.ESubTaskStartEndUIAnime;
			MissionStartManager.I.BootType = MissionStartManager.EBootType.AvatarMission;
			MissionStartManager.I.AvatarMissionRoute = EAvatarMissionRoute.Normal;
			eNextScene = GameScene.EScene.MissionClear;
			UIUtility.ShowBlocker(5000);
		}
	}
	public void OnNormalChangeAvatarMissionClear()
	{
		if(eSubTask == ESubTask.ESubTaskUpdate) 
		{
			eSubTask = ESubTask.ESubTaskStartEndUIAnime;
			MissionStartManager.I.BootType = MissionStartManager.EBootType.AvatarMission;
			eNextScene = GameScene.EScene.MissionClear;
			UIUtility.ShowBlocker(5000);
		}
	}
	
	
	/// <summary>
	/// Indices into uiLoveMissionText.
	/// </summary>
	private enum ELoveMissionText
	{
		Clear,
		Current,
		Sub,
	}
	
	/// <summary>
	/// Destroys any earlier popup, refreshes the diamond balance and shows a notice whose button
	/// reloads the current scene by name.
	/// </summary>
	public void CreatePopUp(){
		if (popupInstance!=null){
			Destroy(popupInstance);	
		}
		//Profile上のDiaの値を最新化するために、値だけ読み込む
		SOLBENEXBilling.I.GetCoinBalance(SOLBENEXConfig.COIN_TYPE.diamond);
		
		// The NGUI color tags render the message in black.
		string message = string.Format("[000000]{0}[-]", "ラブ度に変換しました");
		popupInstance = PopupUtility.ShowAutoPopup(" ",message,18,70,new ScriptPopupButtonHandler((ScriptPopupButton btn)=>{
			UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevelName);
		}));
	}
	
	/// <summary>
	/// Request body for /item/self/use_diamond; count comes from the exchange popup.
	/// </summary>
	private class UseDiamondParam : SnsId
	{
		public int count;
		public int usage;
		
		public UseDiamondParam(int count)
		{
			usage = 5;
			this.count = count;
		}
	}
};

/// <summary>
/// Switches between the sweet and normal boxes and stores the choice in the static eCurrent. The
/// purchase and clear paths of MissionController read that field.
/// </summary>
public class MissionTopAvatarBoxController : UnitBehaviour
{
	UIButtonSelector btn;
	public static EAvatarMissionRoute eCurrent;
	
	private GameObject CustomBanner;
	public GameObject	normalBanner;
	public GameObject	sweetBanner;
	
	
	void Start()
	{
		btn               = this.GetComponent<UIButtonSelector>();
		
		// The selector must hold exactly two buttons, one per route.
		Utility.ASSERT_MESS((btn != null) && (btn.GetCount() == 2), "InValid Param");

		
		btn.SetAllDeActive();
		btn.SetActive(EAvatarMissionRoute.Sweet.ToString());
		sweetBanner.SetActive(true);
		normalBanner.SetActive(false);
		// Sweet is the default route each time this component starts.
		eCurrent = EAvatarMissionRoute.Sweet;
	}
	
	/// <summary>
	/// Looks up CustomBanner once and caches it. GameObject.Find does not return inactive objects,
	/// so after OnNormalBoxBtn hides it, only the cached reference can show it again.
	/// </summary>
	public void OnSweetBoxBtn()
	{
		if(CustomBanner == null)
		{
			CustomBanner      = GameObject.Find ("CustomBanner");	
		}
		btn.SetAllDeActive();
		btn.SetActive(EAvatarMissionRoute.Sweet.ToString());
		CustomBanner.SetActive(true);
		sweetBanner.SetActive(true);
		normalBanner.SetActive(false);
		eCurrent = EAvatarMissionRoute.Sweet;
	}
	
	public void OnNormalBoxBtn()
	{
		if(CustomBanner == null)
		{
			CustomBanner      = GameObject.Find ("CustomBanner");	
		}
		btn.SetAllDeActive();
		btn.SetActive(EAvatarMissionRoute.Normal.ToString());
		// The normal route hides the shared banner; only the sweet route shows it.
		CustomBanner.SetActive(false);
		sweetBanner.SetActive(false);
		normalBanner.SetActive(true);
		eCurrent = EAvatarMissionRoute.Normal;
	}
}

/// <summary>
/// One avatar box: name, prices, thumbnail, and exactly one of the clear, buy or change buttons.
/// </summary>
public class MissionTopAvatarBoxData : MonoBehaviour
{
	public	UILabel		uiLabelName;
	public	UILabel		uiLabelCoin;
	public	UILabel		uiLabelDia;
	
	public	UITexture	avatarTexture;
	
	public	GameObject	uiBtnClear;
	public	GameObject	uiBtnBuy;
	public	GameObject	uiBtnChange;

	//ボックスの初期動作一つにまとめる
	public void SetBoxData(MissionAvatarItemData itemdata, EAvatarMissionStatus eStatus)
	{
		// Clears the old thumbnail before the new one loads; the coin label is optional and
		// skipped when it is not set.
		avatarTexture.mainTexture = null;
		uiLabelName.text = itemdata.AvatarName;
		uiLabelDia.text = itemdata.Daia.ToString();
		if(uiLabelCoin != null)
		{
			uiLabelCoin.text = itemdata.Coin.ToString();
		}
		// A status other than these three leaves the buttons as they were.
		switch(eStatus){
		case EAvatarMissionStatus.None:
			ActiveBuyBtn();
			break;
		case EAvatarMissionStatus.Closet:
			ActiveChangeBtn();
			break;
		case EAvatarMissionStatus.Clear:
			ActiveClearBtn();
			break;
		}
	}
	
	//まとめて実行する．
	public void ActiveClearBtn()
	{
		uiBtnChange.SetActive(false);
		uiBtnBuy.SetActive(false);
		uiBtnClear.SetActive(true);
	}
	
	public void ActiveBuyBtn()
	{
		uiBtnChange.SetActive(false);
		uiBtnClear.SetActive(false);
		uiBtnBuy.SetActive(true);
	}
	
	public void ActiveChangeBtn()
	{
		uiBtnBuy.SetActive(false);
		uiBtnClear.SetActive(false);
		uiBtnChange.SetActive(true);
	}
	
	
}


/// <summary>
/// Plain data holder. Each property reads and writes the matching public field, so both names
/// address the same value.
/// </summary>
public class MissionAvatarItemData
{
	public	int				avatarItemId	= 0;
	public	string			avatarItemName;
	public	int				daia;
	public	int				coin;
	public	Texture2D		avatarTexture;
	
	public	int				AvatarItemId
	{
		get { return avatarItemId;	}
		set { avatarItemId = value;	}
	}
	
	public	string			AvatarName
	{
		get{return avatarItemName;	}
		set{avatarItemName = value;	}
	}
	
	public	int				Daia
	{
		get { return daia;	}
		set { daia = value;	}
	}
	
	public	int				Coin
	{
		get { return coin;	}
		set { coin = value;	}
	}
	
	public	Texture2D		AvatarTexture
	{
		get { return avatarTexture;	}
		set { avatarTexture = value;}
	}
}
