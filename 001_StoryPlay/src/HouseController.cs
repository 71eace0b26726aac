/*
 * Runs the house scene, which shows the player's house, lets them rearrange interior items in a
 * closet mode, and links to chat scenes, item sales and storage expansion. Awake builds the
 * header, fade, footer and sale popup under the camera, and Start connects the UI and drag-area
 * events to this controller. Update then steps through the ESubTask states: it waits for the house
 * and chibi avatars to load, fades in, plays the UI animations and settles in the idle Update
 * state. Closet and interior/exterior switches run their changes inside FadeTransition while the
 * screen is faded out. Edits are sent by OnDecide, and OnJsonParsed runs the stored resultAction
 * and rebuilds chat icons and chibis once the response is parsed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class HouseController : SceneController
{
	/// <summary>
	/// Request body for the use_diamond call: count is the number of diamonds to spend and usage is
	/// the usage type. RequestUseItem fills it from houseClosetExtNum and the interior usage value.
	/// </summary>
	private class UseDiaParam
	{
		public int count = 0;
		public int usage = 0;

		public UseDiaParam(int cnt, int type)
		{
			count = cnt;
			usage = type;
		}
	}

	[SerializeField]
	private HouseClosetSharedUI			sharedUI;
	[SerializeField]
	private HouseMainUI					mainUI;
	[SerializeField]
	private HouseClosetUI				closetUI;
	[SerializeField]
	private HousePopup1UI				popup1UI;
	[SerializeField]
	private HouseTopUI					topUI;
	[SerializeField]
	private RoomStatusPopupController	popupRoomCtrl;
	[SerializeField]
	private HouseAvatarUnit				houseAvatar;
	[SerializeField]
	private HouseDragAreaController		houseDragArea;
	/// <summary>
	/// SetHouseAvatarPosition applies this and the next three values. The height becomes the w of
	/// the house panel's clip region and the offset becomes the local y. The main pair is used
	/// outside closet mode and the closet pair inside it.
	/// </summary>
	[SerializeField]
	private float						closetHouseOffsetY		= 0.0f;
	[SerializeField]
	private float						mainHouseHeight			= 700.0f;
	[SerializeField]
	private float						closetHouseHeight		= 560.0f;
	[SerializeField]
	private float						mainHouseOffsetY		= -70.0f;
	[SerializeField]
	private GameObject					salePopupPrefab;
	[SerializeField]
	private AvatarChibiManager			avatarChibiManager;
	[SerializeField]
	private HouseTargetItem				targetUI;
	[SerializeField]
	private GameObject					akumaChatObj;
	[SerializeField]
	private GameObject					girlChatObj;

	//----------
	private HouseAvatarClosetItemList	closetItemList = new HouseAvatarClosetItemList();

	//----------
	private ESubTask		eSubTask		= ESubTask.ESubTaskApiResult;

	//----------
	public UIStartEndAnimation	barAnime;
	public UIStartEndAnimation	houseInAnime;
	public UIStartEndAnimation	chatPtAnime;
	public UIStartEndAnimation	menuInfoAnime;

	public UISimpleAnimation	houseClosetInAnime;

	//----------
	private bool				isCloset				= false;

	//----------
	public GameObject			headerPrefab;
	public GameObject			footerPrefab;
	public GameObject			fadePrefab;
	public ChatPtPopup			chatPtPopup;
	public UILabel				chatPLabel;

	//----------
	private SalePopupController	saleInstance;
	private Header				header;
	public UIStartEndAnimation	uiAvatarSortAnime;
	/// <summary>
	/// The sort order is kept here so that every later rebuild of the closet list keeps the user's
	/// choice. Those rebuilds happen on parse, on mode switch, on reset and on boot into closet
	/// mode.
	/// </summary>
	HouseClosetUI.ESortType		eSortType				= HouseClosetUI.ESortType.New;
	/// <summary>
	/// Created once in Awake and reused as the host object each time OnHouseMaxUp opens the
	/// expansion popup.
	/// </summary>
	private GameObject			popupInstance			= null;
	private GameObject			houseEndPopupInstance	= null;
	/// <summary>
	/// Shared by the diamond confirmation popup and both warning popups. OnHouseClosetMaxUpConfirm
	/// destroys whatever it holds before creating a new one.
	/// </summary>
	private GameObject			selectPopupInstance		= null;
	/// <summary>
	/// Diamond count chosen in the confirmation step. RequestUseItem reads it later, so the confirm
	/// step must run first.
	/// </summary>
	private int 				houseClosetExtNum		= 0;
	//
	private System.Action		resultAction			= null;

	/// <summary>
	/// Anchors handed to the chat buttons by CalcChatIcon. CalcChibiAvatar and ChangeAvatarPosition
	/// reassign them, and they stay null until the first of those runs.
	/// </summary>
	Transform					hisAvatarTrans;
	Transform					othersAvatarTrans;

	/// <summary>
	/// Raised before each chibi creation coroutine starts and lowered by OnChibiLoaded.
	/// SubTaskApiResult will not leave its state while the count is above zero.
	/// </summary>
	private int					chibiLoadedCounter		= 0;

	//----------
	private static ScriptPopupButtonHandler	sn = null;

	//----------
	protected override void Awake ()
	{
		// Stopped in OnHouseSceneLoadCallBack, so the logged time spans from scene wake-up to the
		// end of the house load.
		PerformanceTimer.I.StartTime ("HouseTime");
		
		base.Awake ();

		// Stays visible until SubTaskApiResult hides it after the house and chibis are ready.
		LoadingIconManager.I.ShowLoadingIconAnime ();
		
		// The camera is looked up by name. The header, fade controller, footer and sale popup are
		// all parented under it at fixed local positions.
		Transform cameraT = GameObject.Find( "Camera" ).transform;
		GameObject headerObj = GameUtility.GameInstantiate( headerPrefab, "Header", cameraT, new Vector3( 0.0f, 50.0f, 0.0f ), Vector3.one );
		header = headerObj.GetComponent<Header>();
		header.eBtnType = Header.EButtonType.Help;
		// The header's on/off handlers only act once eSubTask has reached ESubTaskUpdate.
		header.OnBtnEvent += OnHeaderOnButton;
		header.OffBtnEvent += OnHeaderOffButton;
		header.enableOnOffButton = true;
		header.SetHelpUrl(WebViewConfig.WEBVIEW_HOUSE);

		// The house shown is the current user's own. The load-end callback is removed again after
		// its first call.
		houseAvatar.ViewSnsId = UserManager.I.Me.Id;
		houseAvatar.loadEndCallBack += OnHouseSceneLoadCallBack;

		GameObject fadeObj = GameUtility.GameInstantiate( fadePrefab, "FadeController", cameraT, new Vector3( 0.0f, 0.0f, -1000.0f ), new Vector3( (float)Screen.width, (float)Screen.height, 1.0f ) );
		UIPanel fadePanel = fadeObj.GetComponent<UIPanel>();
		fadePanel.depth = 30;
		
		GameUtility.GameInstantiate( footerPrefab, "Footer", cameraT, new Vector3( 0.0f, -115.0f, 0.0f ), Vector3.one );

		GameObject saleObj = GameUtility.GameInstantiate( salePopupPrefab, "SalePopup", cameraT, new Vector3( 500.0f, 0.0f, 0.0f ), Vector3.one );
		saleInstance = saleObj.GetComponent<SalePopupController>();
		saleInstance.saleType = SalePopupController.SaleType.Closet;
		saleInstance.saleEndCallBack += OnSellEndEvent;

		// One custom use-item popup is built here and reused by every storage-expansion request.
		popupInstance = PopupUtility.CreateUseItemCustomPopup();
	}
	
	//----------
	protected override void Start ()
	{
		// Reset before base.Start so that the first Update frames poll SubTaskApiResult.
		eSubTask		= ESubTask.ESubTaskApiResult;

		base.Start ();
		
		headerObject.SetActiveHelp (true);
		headerObject.SetActiveNews (false);

		// FadeTransition turns this collider on only while a transition runs and off again at its
		// end.
		base.collider.enabled	= false;

		isCloset = false;

		// sharedUI and mainUI callbacks are assigned with =, so each holds only this handler. The
		// closetUI and drag-area events are added with +=.
		sharedUI.OnHouseBack				= OnHouseBack;

		mainUI.OnHouseSwitchMode			= OnHouseSwitchMode;
		mainUI.OnHouseCoordinate			= OnHouseCoordinate;
		mainUI.OnHouseTitleDesc				= OnHouseTitleDesc;

		closetUI.OnClickInfoEvent			+= OnClickAvatarThumbNail;
		closetUI.OnSellEvent				+= OnSell;
		closetUI.OnResetEvent				+= OnReset;
		closetUI.OnAllRestEvent				+= OnAllReset;
		closetUI.OnDecideEvent				+= OnDecide;
		closetUI.OnAvatarRotateEvent		+= OnAvatarRotateCallback;
		closetUI.OnAvatarPutOffEvent		+= OnAvatarPutOffCallBack;

		houseDragArea.OnClickEvent			+= OnClickCallBack;
		houseDragArea.OnDragStartEvent		+= OnDragStartCallBack;
		houseDragArea.OnDragEndEvent		+= OnDragEndCallBack;
		houseDragArea.OnDropEvent			+= OnDropCallBack;
	}

	//----------
	protected override void OnJsonParsed()
	{
		// Rebuilds the closet list first when in closet mode. It then runs the one-shot
		// resultAction, then refreshes chat icons and recreates the chibi avatars.
		base.OnJsonParsed();

		if (isCloset)
		{
			closetUI.OnCategoryButton((int)HouseClosetMenuCategory.ESelectMenuBtn.All, eSortType, closetItemList);
			closetUI.HideTool();
		}

		// Cleared after running so that the action fires once. OnDecide sets it to DecideCallBack
		// after queueing the edit requests, so the popup follows the response to those requests.
		if (resultAction != null)
		{
			resultAction();
			resultAction = null;
		}

		// Chat buttons are forced hidden in closet mode or when the exterior is shown. The same
		// expression is used after every mode change.
		CalcChatIcon (isCloset || houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior);

		// Deletes and recreates every chibi, which resets chibiLoadedCounter.
		CalcChibiAvatar();
	}

	//----------
	public void OnHouseSceneLoadCallBack ()
	{
		// Runs when the house finishes loading. It closes the intro animations, logs the timer,
		// detaches itself and frees unused assets.
		GameUtility.PlayUIEndAnime (houseInAnime);
		GameUtility.PlayUIEndAnime (chatPtAnime);
		
		string log = PerformanceTimer.I.EndTime ("HouseTime");
		DebugLogManager.I.DebugPerformanceLog (log);

		// Assigning null drops every subscriber, not just this method, so the callback cannot fire
		// twice.
		houseAvatar.loadEndCallBack = null;

		Resources.UnloadUnusedAssets();
	}
	
	//----------
	public void OnDestroy ()
	{
		HouseAvatarLayerItemManager.I.Dispose ();

		Resources.UnloadUnusedAssets();
	}

	//----------
	private void OnHouseBack ()
	{
		// Back leaves closet mode through a fade while in closet mode. Otherwise it fades out to
		// the MyPage scene.
		if (isCloset)
		{
			ChangeClosetMode (false);
		}
		else
		{
			FadeController.FadeOutApplicationLoadLevel (GameScene.EScene.MyPage, 0.3f, true);
		}
	}

	//----------
	private void OnHouseSwitchMode (bool isInterior)
	{
		// The flag only drives the button state and the closet list mode. SwitchSide flips the
		// display mode whatever value is passed.
		SwitchSide (isInterior);
	}

	//----------
	private void OnHouseCoordinate ()
	{
		ChangeClosetMode (true);
	}

	//----------
	private void OnHouseTitleDesc ()
	{
		popupRoomCtrl.Open ();
	}

	//----------
	public void OnHouseRoomStatusDesc ()
	{
		popup1UI.Open ();
	}
	
	//----------
	public void OnOpenSortPopup()
	{
		GameUtility.PlayUIStartAnime(uiAvatarSortAnime);
	}
	
	public void OnCloseSortPopup()
	{
		GameUtility.PlayUIEndAnime(uiAvatarSortAnime);
	}
	
	//----------
	public void OnHeaderOnButton()
	{
		// Ignored until the scene reaches the idle state. It closes the menu animations and shows
		// the chat icon.
		if (eSubTask == ESubTask.ESubTaskUpdate)
		{
			GameUtility.PlayUIEndAnime (menuInfoAnime);
			GameUtility.PlayUIEndAnime (houseInAnime);
			GameUtility.PlayUIEndAnime (chatPtAnime);

			mainUI.ShowChatIcon ();
		}
	}
	
	//----------
	public void OnHeaderOffButton()
	{
		if (eSubTask == ESubTask.ESubTaskUpdate)
		{
			// While mainUI reports its chat animation running, the off button does nothing.
			if (mainUI.ChatAnime)
			{
				return;
			}

			GameUtility.PlayUIStartAnime (menuInfoAnime);
			GameUtility.PlayUIStartAnime (houseInAnime);
			GameUtility.PlayUIStartAnime (chatPtAnime);

			mainUI.HideChatIcon ();
		}
	}
	
	//----------
	public void OnSortAvatarHigh()
	{
		SortAvatar(HouseClosetUI.ESortType.High);
	}
	
	public void OnSortAvatarLow()
	{
		SortAvatar(HouseClosetUI.ESortType.Low);
	}
	
	public void OnSortAvatarNew()
	{
		SortAvatar(HouseClosetUI.ESortType.New);
	}
	
	public void OnSortAvatarOld()
	{
		SortAvatar(HouseClosetUI.ESortType.Old);
	}
	
	//----------
	private void SortAvatar(HouseClosetUI.ESortType eType)
	{
		// The popup is closed before the list is rebuilt with the new order.
		eSortType = eType;
		
		OnCloseSortPopup();
		closetUI.OnCategoryButton ((int)HouseClosetMenuCategory.ESelectMenuBtn.All, eSortType, closetItemList);
	}
	
	//----------
	public void OnHouseMaxUp ()
	{
		// Only handled in the idle state, so taps during loading or transitions are ignored.
		if( eSubTask != ESubTask.ESubTaskUpdate )
		{
			return;
		}

		User me = UserManager.I.Me;
		int useCount	= HouseAvatarManager.I.DiaUseCount();
		int effectCount = HouseAvatarManager.I.HouseClosetEffectCount();
		// Number of diamond batches the user can afford. For example, Jewel 25 with useCount 10
		// gives 2. A useCount of 0 gives 0 and leads to the no-diamond popup.
		int maxNum		= (useCount != 0) ? me.Jewel / useCount : 0;
		// The upper bound passed to the popup, derived from the batch cost and the effect count.
		int boxExt		= ItemLimitUtility.GetItemExtensionMax(useCount, effectCount);
		if (maxNum > 0)
		{
			string addMessage = effectCount.ToString() + "個分につきダイヤ";
			addMessage += useCount.ToString() + "個消費します\n拡張しますか？";

			PopupUtility.ShowUseItemPopupCustom(popupInstance, OnHouseMaxUpResult, "インテリア倉庫拡張", Item.EItem.InteriorExt, "消費ダイヤ", boxExt, 0, useCount, effectCount, addMessage);
		}
		else
		{
			// Its Yes button opens the diamond shop through OnCallbackPopupNoneDaia.
			LimitPopupUtility.ShowNoneDiaPopup (OnCallbackPopupNoneDaia);
		}
	}
	
	//----------
	public void OnHouseMaxUpResult(ScriptPopupButton button, int count)
	{
		// Only Yes with a positive count moves on to the confirmation step. Close, No and a zero
		// count end here.
		if (button == ScriptPopupButton.Close ||
		    button == ScriptPopupButton.No)
		{
			return;
		}
		else if (button == ScriptPopupButton.Yes)
		{
			if( count > 0 )
			{
				OnHouseClosetMaxUpConfirm(count);
			}
		}
	}

	//-----------
	public void OnHouseClosetMaxUpConfirm(int count)
	{
		User me = UserManager.I.Me;
		int useCount	= HouseAvatarManager.I.DiaUseCount();
		int effectCount = HouseAvatarManager.I.HouseClosetEffectCount();

		// Stops when the user holds fewer diamonds than requested.
		if (!Utility.VERIFY ((me.Jewel >= count)))
		{
			return;
		}
		
		// The earlier confirmation or warning popup is removed so that only one selection popup
		// exists at a time.
		Destroy(selectPopupInstance);
		
		// Integer division drops any remainder. For example, count 30, useCount 10 and effectCount
		// 5 give 3 batches and 15 slots, while count 25 gives 2 batches and 10 slots.
		int itemCount = count / useCount;
		int boxExt = effectCount * itemCount;
		// Kept for RequestUseItem, which runs only after the Yes on the next popup.
		houseClosetExtNum = count;
		
		string addMessage = "[000000]ダイヤ" + count.ToString() + "個でインテリア倉庫を\n";
		addMessage += "[e20065]" + boxExt.ToString() + "個分[-]拡張しますか？";

		//ダイヤモンド使用確認ポップアップ
		selectPopupInstance = PopupUtility.ShowGeneralSmallPopup (addMessage, new ScriptPopupButtonHandler (OnSelectDialog), ScriptPopupController.ButtonLayout.YesNo);
	}
	
	//----------
	private void OnCallbackPopupNoneDaia (ScriptPopupButton button)
	{
		// Yes opens the shop on the diamond category through the footer. Other buttons just close
		// the popup.
		if (button == ScriptPopupButton.Yes)
		{
			Footer footer = GetFooter();

			footer.OnShopButton( EShopCategory.Dia );
		}
	}
	
	//----------
	public void OnSelectDialog(ScriptPopupButton button)
	{
		if (button == ScriptPopupButton.Close ||
		    button == ScriptPopupButton.No)
		{
			return;
		}
		else if (button == ScriptPopupButton.Yes)
		{
			// Only Yes sends the request, and it uses the count stored in houseClosetExtNum.
			RequestUseItem();
		}
	}

	//----------
	public void RequestUseItem()
	{
		// Queues the use_diamond call and subscribes ResponseUseItem before sending. The response
		// handler unsubscribes itself, so repeated expansions do not stack handlers.
		apiRequest.AddPreRequest("/item/self/use_diamond", new UseDiaParam(houseClosetExtNum, (int)Item.EDiaUsage.Interior));
		apiRequest.ResultReceived += ResponseUseItem;
		StartCoroutine(apiRequest.SendRequests());
	}

	//----------
	private IEnumerator ResponseUseItem( ApiRequest.ReceiveEvent evt )
	{
		if (evt.Success == true)
		{
			// On success the diamond coin balance is refreshed and a short popup confirms the
			// expansion. On failure the handler only unsubscribes.
			SOLBENEXBilling.I.GetCoinBalance (SOLBENEXConfig.COIN_TYPE.diamond);

			PopupUtility.ShowAutoPopup (" ", "インテリア倉庫を拡張しました", 22, 70);
		}

		apiRequest.ResultReceived -= ResponseUseItem;
		yield break;
	}
	
	//----------
	private void ChangeClosetMode (bool closet)
	{
		// Every step runs inside FadeTransition's action, that is, after the fade-out has finished
		// and before the fade-in.
		StartCoroutine(FadeTransition(() =>
		{
			mainUI.ChangeClosetMode (!closet);
			footerObject.gameObject.SetActive (!closet);
			closetUI.gameObject.SetActive (closet);
			
			SetHouseAvatarPosition (closet);
			
			// Set before CalcChatIcon and the branch below, which both read the new mode.
			isCloset = closet;
			
			// The closet list shows interior items unless the house is showing its exterior.
			closetUI.SwitchClosetMode (houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior ? false : true);

			CalcChatIcon (isCloset || houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior);
			ChangeAvatarPosition(houseAvatar.DisplayMode);

			UserStatus status = UserStatusManager.I.GetUserStatus (SaveData.I.UserID);
			HouseAvatar avatar = status.houseAvatar;
			
			if (isCloset)
			{			
				// On entering closet mode, the drag area's mode is aligned with the house display
				// mode. SwitchSide relies on this when it later flips the drag area on its own.
				houseDragArea.DisplayMode = houseAvatar.DisplayMode != HouseAvatarUnit.Mode.Exterior ? HouseDragAreaController.Mode.Interior : HouseDragAreaController.Mode.Exterior;
				houseDragArea.SetActiveDropArea (true);
				
				// Both the closet list and the layer manager are fed from the saved closets in the
				// user status.
				closetItemList.SetClosetItem (avatar.closets);
				closetUI.OnCategoryButton ((int)HouseClosetMenuCategory.ESelectMenuBtn.All, eSortType, closetItemList);
				
				header.SetHelpUrl(WebViewConfig.WEBVIEW_HOUSE_AVATAR);
				topUI.HideChatObject();
			}
			else if (!isCloset)
			{
				// Leaving closet mode drops unsaved placements. Textures, the layer manager and
				// the drag area are rebuilt from the saved closets. FadeTransition hides this
				// loading icon once the house is visible again.
				LoadingIconManager.I.ShowLoadingIconAnime ();
				
				houseAvatar.ReSetHouseTexture ();
				houseAvatar.SetupHouseTexture();
				
				HouseAvatarLayerItemManager.I.Reset ();
				HouseAvatarLayerItemManager.I.SetLayerItem (avatar.closets);
				
				houseDragArea.SetActiveDropArea (false);
				houseDragArea.ReSetItemAll ();
				houseDragArea.SetTexture ();
				
				closetUI.HideTool ();
				
				// Outside closet mode the drag area has no mode.
				houseDragArea.DisplayMode = HouseDragAreaController.Mode.None;

				header.SetHelpUrl(WebViewConfig.WEBVIEW_HOUSE);
				topUI.ShowChatObject();
			}
		}));
	}
	
	//----------
	private void SwitchSide (bool inside)
	{
		StartCoroutine(FadeTransition(() =>
		{
			// Exterior becomes Interior and any other mode becomes Exterior.
			houseAvatar.DisplayMode = houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior ? HouseAvatarUnit.Mode.Interior : HouseAvatarUnit.Mode.Exterior;

			CalcChatIcon (isCloset || houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior);
			ChangeAvatarPosition(houseAvatar.DisplayMode);
			mainUI.SetHouseButton (inside);

			if (isCloset)
			{
				closetUI.SwitchClosetMode (inside);
				closetUI.OnCategoryButton ((int)HouseClosetMenuCategory.ESelectMenuBtn.All, eSortType, closetItemList);
				
				// The drag area flips on its own: Exterior becomes Interior and anything else
				// becomes Exterior. It stays in step with the house only because ChangeClosetMode
				// aligned the two on entry.
				houseDragArea.DisplayMode = houseDragArea.DisplayMode != HouseDragAreaController.Mode.Exterior ? HouseDragAreaController.Mode.Exterior : HouseDragAreaController.Mode.Interior;
				houseDragArea.SetActiveDropArea (true);
			}
		}));
	}
	
	//----------
	private IEnumerator FadeTransition (System.Action action)
	{
		// The sequence is: enable the collider, fade out, run the action, wait for the house to be
		// visible, hide the loading icon, fade in, then disable the collider.
		collider.enabled = true;

		FadeController.FadeOut (0.3f, false);
		while (FadeController.IsExecFade ())
		{
			yield return null;
		}

		action();

		// Waits for texture reloads started by the action, so the fade-in does not reveal a
		// half-drawn house.
		while (!houseAvatar.Visible)
		{
			yield return null;
		}

		if (LoadingIconManager.I.IsLoadEnable ())
		{
			LoadingIconManager.I.HideLoadingIconAnime ();
		}

		FadeController.FadeIn (0.3f);
		while (FadeController.IsExecFade ())
		{
			yield return null;
		}

		collider.enabled = false;
	}
	
	//----------
	protected override void Update()
	{
		base.Update();
		
		// Each state either polls once per frame or idles. ESubTaskError has no case, so nothing
		// runs per frame after RaiseImageLoadError.
		switch (eSubTask)
		{
		case ESubTask.ESubTaskApiResult:
			SubTaskApiResult ();
			break;
		case ESubTask.ESubTaskFadeIn:
			SubTaskFadeIn ();
			break;
		case ESubTask.ESubTaskStartUIAnime:
			SubTaskStartUIAnime ();
			break;
		case ESubTask.ESubTaskUpdate:
			break;
		case ESubTask.ESubTaskGoDevilChat:
			SubTaskGoDevilChat ();
			break;
		case ESubTask.ESubTaskGoDevilDevilChat:
			SubTaskGoDevilDevilChat ();
			break;
		}
	}

	//----------
	protected override void PreRequest( ApiRequest request )
	{
		// 端末にある自分の情報を更新
		request.AddPreRequest( "/user/character/chat_point", new SnsId() );
		// OnClosetItemPuton calls this too, so these status refreshes also travel with every edit
		// request.
		request.AddPreRequest( "/chat/boys/check_occurrence", null );
		request.AddPreRequest( "/chat/heroine/check_occurrence", null );
		request.AddPreRequest("/user/character/get_character", null);
	}

	//----------
	private void RaiseImageLoadError () {
		// Shown when chibi sprites fail to load. Its button sends the player to the top scene, and
		// the panel depth is raised to 65.
		GameObject popupObj = PopupUtility.ShowSmallOkPopup(
				"ok",
				string.Empty,
				"画像を取得できませんでした\nタイトルページへ移動します",
				ScriptPopupController.TextColor.Black,
				ScriptPopupController.TextColor.Black,
				(ScriptPopupButton button) => {
			FadeController.loadTopScene();
		},
			-1,-1);

		UIPanel p = GameUtility.FindChildComponent<UIPanel>(popupObj, "ScriptPopupPanel");
		p.depth = 65;


		// Update has no case for this state, so the scene stops advancing.
		eSubTask = ESubTask.ESubTaskError;
	}

	//----------
	private void SubTaskApiResult()
	{
		// Waits until the house is visible and every chibi coroutine has reported back. Only then
		// is the sprite load status checked.
		if (!houseAvatar.Visible || chibiLoadedCounter > 0)
		{
			return;
		}
		if (!avatarChibiManager.SpriteLoadStatus) {
			RaiseImageLoadError();
			return;
		}

		// The closet UI is hidden here and only shown again by a closet-mode entry.
		closetUI.gameObject.SetActive (false);
		closetUI.SetCategoryCallBack (closetItemList);
		
		UserStatus status = UserStatusManager.I.GetUserStatus (SaveData.I.UserID);
		HouseAvatar avatar = status.houseAvatar;

		HouseAvatarLayerItemManager.I.SetLayerItem (avatar.closets);
		closetItemList.SetClosetItem (avatar.closets);

		// Specific tutorial flag values force the Make boot type before the tutorial's house-top
		// event fires.
		if (TutorialEngine.I != null) {
			if (TutorialEngine.I.FlagArray [5] == 2 && TutorialEngine.I.FlagArray [6] == 1) {
				HouseStartManager.I.BootType = HouseStartManager.EBootType.Make;
			}
			TutorialEngine.FireEvent (TutorialConfig.ETutorialMessage.houseTop.ToString ());
		}
		
		// Make boot opens closet mode directly, with no fade, in exterior mode. The steps mirror
		// ChangeClosetMode(true) for an exterior view.
		if (HouseStartManager.I.IsBootMake ())
		{
			isCloset = true;
			mainUI.ChangeClosetMode (!isCloset);
			closetUI.gameObject.SetActive (isCloset);
			
			SetHouseAvatarPosition (isCloset);
			
			closetUI.SwitchClosetMode (false);
			
			houseDragArea.DisplayMode = HouseDragAreaController.Mode.Exterior;
			houseDragArea.SetActiveDropArea (true);
			
			closetUI.OnCategoryButton ((int)HouseClosetMenuCategory.ESelectMenuBtn.All, eSortType, closetItemList);
			
			header.SetHelpUrl(WebViewConfig.WEBVIEW_HOUSE_AVATAR);
			
			GameUtility.PlayUIAnime(houseClosetInAnime);
			
			topUI.HideChatObject();
		}
		else
		{
			header.SetHelpUrl(WebViewConfig.WEBVIEW_HOUSE);
			
			// Inside boot flips the display mode as SwitchSide does, but without a fade, and marks
			// the house buttons as interior. SideType is set back to OutSide first.
			if (HouseStartManager.I.IsBootInside ())
			{
				HouseStartManager.I.SideType = HouseStartManager.EBootSide.OutSide;
				houseAvatar.DisplayMode = houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior ? HouseAvatarUnit.Mode.Interior : HouseAvatarUnit.Mode.Exterior;

				CalcChatIcon (isCloset || houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior);
				ChangeAvatarPosition(houseAvatar.DisplayMode);
				
				mainUI.SetHouseButton (true);
				mainUI.IsInterior = true;
			}
			
			// The boot type is reset to House before the room status popup opens.
			if (HouseStartManager.I.IsBootHousePopup())
			{
				HouseStartManager.I.BootType = HouseStartManager.EBootType.House;
				OnHouseTitleDesc();
			}
		}
		
		// テキスト設定
		SetHouseAvatarNumText ();
		houseDragArea.SetTexture ();
		
		// Shows the user's chat points as a plain number.
		int cp = UserStatusManager.I.GetUserStatus (SaveData.I.UserID).danceStatus.ChatPoint;
		chatPLabel.text = string.Format("{0}", cp);

		// ダンサーロード終了
		LoadingIconManager.I.HideLoadingIconAnime();
		// The state changes before the fade-in starts, and SubTaskFadeIn waits for that fade to
		// end.
		eSubTask = ESubTask.ESubTaskFadeIn;

		FadeController.FadeIn( 0.3f );
	}
	
	//----------
	private void SubTaskFadeIn()
	{
		// Once the fade ends, the header and footer animations start. SubTaskStartUIAnime then
		// waits for both to finish.
		if( FadeController.IsExecFade() == false )
		{
			StartHeaderAnime();
			StartFooterAnime();
			
			eSubTask = ESubTask.ESubTaskStartUIAnime;
		}
	}
	
	//----------
	private void SubTaskStartUIAnime()
	{
		if( IsExecHeaderAnime() == false && IsExecFooterAnime() == false )
		{
			GameUtility.PlayUIStartAnime( barAnime );
			eSubTask = ESubTask.ESubTaskUpdate;
			
			// The boot flag is cleared before OnSell runs. OnSell requires the idle state, which
			// is set just above, so the order of these lines matters.
			if (SalePopupStartManager.I.BootPopup)
			{
				SalePopupStartManager.I.BootPopup = false;
				OnSell ();
			}
		}
	}
	
	//----------
	private void SubTaskGoDevilChat ()
	{
		// Waits for the chat point popup's animation to end before loading the chat scene.
		if( chatPtPopup != null )
		{
			if( chatPtPopup.IsAnimation() == true )
			{
				return;
			}
		}
		
		// Returning to the idle state stops the scene load from being requested again on the next
		// frame.
		GameSceneController.loadDevilHeroChatScene ();
		eSubTask = ESubTask.ESubTaskUpdate;
	}

	//----------
	private void SubTaskGoDevilDevilChat ()
	{
		GameSceneController.loadDevilChatScene ();
		eSubTask = ESubTask.ESubTaskUpdate;
	}

	//----------
	public void OnHouseBoard()
	{
		FadeController.loadHouseBoardScene ();
	}

	//----------
	public void OnBack()
	{
		FadeController.loadMyPageScene ();
	}
	
	//----------
	public void OnReform()
	{
		FadeController.loadMyPageScene ();
	}
	
	//----------
	public void OnShowChatPtPopup()
	{
		UserStatus status = UserStatusManager.I.GetUserStatus (SaveData.I.UserID);
		
		// The current chat points must reach the devil-and-hero chat cost. Otherwise the shortage
		// popup is shown instead.
		if (status.danceStatus.ChatPoint >= DevilChatDataManager.I.devilAndHero.useChatPoint)
		{
			// チャットptが足りる
			if( chatPtPopup != null )
			{
				PopupUtility.ShowChatPtPopup( chatPtPopup.gameObject, DevilChatDataManager.I.devilAndHero.useChatPoint, OnChatPtPopupAction );
			}
		}
		else
		{
			// チャットptが足りない
			ShowChatPtShortAgePopup ();
		}
	}
	
	//----------
	public void OnChatPtPopupAction( ScriptPopupButton btn )
	{
		if( btn == ScriptPopupButton.Yes )
		{
			// Yes hands the scene change to Update through ESubTaskGoDevilChat. Close leaves the
			// state unchanged.
			eSubTask = ESubTask.ESubTaskGoDevilChat;
		}
		else if( btn == ScriptPopupButton.No )
		{
			eSubTask = ESubTask.ESubTaskUpdate;
		}
	}
	
	//----------
	public void OnGoDevilDevilChat ()
	{
		eSubTask = ESubTask.ESubTaskGoDevilDevilChat;
	}
	
	//----------
	public void OnSell ()
	{
		// Only opens in the idle state and only once the sale popup exists.
		if (eSubTask != ESubTask.ESubTaskUpdate || saleInstance == null)
		{
			return;
		}
		
		var status = UserStatusManager.I.GetUserStatus (SaveData.I.UserID);
		if( status == null )
		{
			return;
		}
		
		// The sale list comes from the saved closets combined with the current sell rate.
		List<SaleItem> saleItems = SaleItemListUtility.createSaleItemList (status.houseAvatar.closets, HouseAvatarManager.I.GetAvatarSellRate ());
		
		saleInstance.initList (saleItems);
		saleInstance.Open();
	}
	
	
	//----------
	public void OnSellEndEvent ()
	{
		// After a sale the closet list is rebuilt from the updated status, so sold items disappear
		// from it.
		UserStatus status = UserStatusManager.I.GetUserStatus( SaveData.I.UserID );
		HouseAvatar avatar = status.houseAvatar;
		closetItemList.SetClosetItem (avatar.closets);
	}
	
	//----------
	public void OnReset ()
	{
		// Reloads the whole scene with boot type Make, which throws away unsaved edits.
		// SubTaskApiResult then reopens the scene in closet mode, and the side records whether the
		// exterior was showing.
		HouseStartManager.I.BootType = HouseStartManager.EBootType.Make;
		HouseStartManager.I.SideType = HouseStartManager.EBootSide.InSide;
		if (houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior)
		{
			HouseStartManager.I.SideType = HouseStartManager.EBootSide.OutSide;
		}

		FadeController.loadHouseScene ();
	}

	//----------
	public void OnAllReset ()
	{
		// Clears every placement on screen and rebuilds the layer manager and the closet list from
		// the saved closets. The Decide button then follows whether any edit data remains.
		int id = SaveData.I.UserID;

		houseAvatar.ReSetHouseTexture ();

		houseDragArea.SetActiveDropArea (false);
		houseDragArea.ReSetItemAll ();

		UserStatus status = UserStatusManager.I.GetUserStatus (id);
		
		HouseAvatar avatar = status.houseAvatar;
		
		HouseAvatarLayerItemManager.I.Reset ();
		
		HouseAvatarLayerItemManager.I.SetLayerItem (avatar.closets, true);
		
		closetItemList.ReSetBaseItem ();

		closetUI.OnCategoryButton ((int)HouseClosetMenuCategory.ESelectMenuBtn.All, eSortType, closetItemList);
		closetUI.HideTool ();

		bool isEnable = houseAvatar.IsEditData ();
		closetUI.SetEnableDecideBtn (isEnable);
	}
	
	//----------
	public void OnDecide ()
	{
		int[] closetId;
		int[] layerId;
		int[] reversId;
		int[] putOffId;
		// GetEditData reports whether there is anything to save. Only then are requests sent and
		// DecideCallBack queued for OnJsonParsed.
		bool result = houseAvatar.GetEditData (out closetId, out layerId, out reversId, out putOffId);
		if (result)
		{
			OnClosetItemPuton (closetId, layerId, reversId, putOffId);

			resultAction = DecideCallBack;
		}
	}
	
	//----------
	public void SetHouseAvatarPosition (bool closet)
	{
		// With the default values, closet mode gives clip height 560 and y 0. Main mode gives clip
		// height 700 and y -70.
		UIPanel panel = houseAvatar.GetComponent<UIPanel>();
		if (panel)
		{
			Vector4 region = panel.baseClipRegion;
			region.w = !closet ? mainHouseHeight : closetHouseHeight;
			panel.baseClipRegion = region;

		}
		
		// This local name hides the inherited gameObject property and refers to the house avatar's
		// object.
		GameObject gameObject = houseAvatar.gameObject;
		if (gameObject)
		{
			Vector3 pos		= gameObject.transform.localPosition;
			pos.y			= !closet ? mainHouseOffsetY : closetHouseOffsetY;
			gameObject.transform.localPosition = pos;
		}
	}
	
	//----------
	public void OnClickAvatarThumbNail (HouseAvataClosetItem closetItemUI)
	{
		// Thumbnails without a positive area id, or without an item set, are ignored.
		if (!Utility.VERIFY ((closetItemUI.AreaId > 0)))
		{
			return;
		}
		
		if (!closetItemUI.IsSetItem)
		{
			return;
		}
		
		// Asks for a free slot in the item's area. When none is free, the warning popup tells the
		// user to clear a slot first.
		HouseAvatarInfo info = HouseAvatarLayerItemManager.I.GetRandomAvatarInfo ((HouseLayerInfo.Area)closetItemUI.AreaId);
		if (info == null)
		{
			ShowWarningPopup ();

			return;
		}
		
		info.ClosetId = closetItemUI.CurrentClosetId;
		info.ItemId = closetItemUI.ItemId;
		
		// Each placement raises the thumbnail's use count, and OnAvatarPutOffCallBack lowers it
		// again.
		closetItemUI.UseNum += 1;
		houseDragArea.SetItemTexture (info);
		houseDragArea.SetActiveDropArea ((HouseLayerInfo.Area)closetItemUI.AreaId, true);
		houseAvatar.SetTexture (info);
		
		closetUI.ShowTool (info, closetItemUI);
		
		bool isEnable = houseAvatar.IsEditData ();
		closetUI.SetEnableDecideBtn (isEnable);
	}
	
	//----------
	public void OnAvatarRotateCallback (HouseAvatarInfo info)
	{
		// Switch flips the item, and the texture is redrawn before the Decide button state is
		// recomputed.
		info.Switch ();
		houseAvatar.SetTexture (info);
		
		bool isEnable = houseAvatar.IsEditData ();
		closetUI.SetEnableDecideBtn (isEnable);
	}
	
	//----------
	public void OnAvatarPutOffCallBack (HouseAvatarInfo info)
	{
		// The texture and drag slot are cleared first. The use count is lowered and the info reset
		// only when the item is still in the closet list.
		houseAvatar.ReSetTexture (info);
		houseDragArea.SetActiveDropArea (true);
		houseDragArea.ReSetItem (info);
		
		HouseAvataClosetItem closetItemUI = closetItemList.GetClosetItem (info.ItemId);
		if (closetItemUI != null)
		{
			closetItemUI.UseNum -= 1;
			info.Reset ();
		}
		
		closetUI.HideTool ();
		
		bool isEnable = houseAvatar.IsEditData ();
		closetUI.SetEnableDecideBtn (isEnable);
	}
	
	
	//----------
	public void OnClickCallBack (HouseAvatarInfo info)
	{
		// Tapping a placed item reopens its tool panel, but only when its item id is in the closet
		// list.
		HouseAvataClosetItem closetItemUI = closetItemList.GetClosetItem (info.ItemId);
		if (closetItemUI != null)
		{
			closetUI.ShowTool(info, closetItemUI);
		}
	}
	
	//----------
	public void OnDragStartCallBack (HouseAvatarInfo info)
	{
		HouseAvataClosetItem closetItemUI = closetItemList.GetClosetItem (info.ItemId);
		if (closetItemUI != null)
		{

			// Items whose AreaId is 16 are left out of dragging here, at drag end and at drop.
			if (closetItemUI.AreaId == 16)
			{
				return;
			}

			// During a drag, only drop areas of the item's own area are enabled and the source
			// layer's texture is hidden.
			houseDragArea.SetActiveDropArea ((HouseLayerInfo.Area)closetItemUI.AreaId, true);
			houseAvatar.SetTextureEnable (info.HouseLayer, false);
			targetUI.StartDrag (info, closetItemUI.CategoryId, closetItemUI.AreaId);
			
			closetUI.HideTool ();
		}
	}
	
	//----------
	public void OnDragEndCallBack (HouseAvatarInfo info)
	{
		HouseAvataClosetItem closetItemUI = closetItemList.GetClosetItem (info.ItemId);
		if (closetItemUI != null)
		{
			if (closetItemUI.AreaId == 16)
			{
				return;
			}

			// Undoes the drag-start state: all drop areas are enabled again, the texture is shown
			// and the drag marker is reset.
			houseDragArea.SetActiveDropArea (true);
			houseAvatar.SetTextureEnable (info.HouseLayer, true);
			targetUI.ResetDrag (info);

			closetUI.ShowTool (info, closetItemUI);
			
			bool isEnable = houseAvatar.IsEditData ();
			closetUI.SetEnableDecideBtn (isEnable);
		}
	}
	
	//----------
	public void OnDropCallBack (HouseDragArea dropFrom, HouseDragArea areaTo)
	{
		if (!Utility.VERIFY (dropFrom != null && areaTo != null))
		{
			return;
		}
		
		HouseAvatarInfo infoSlot = dropFrom.AvatarItem;
		HouseAvatarInfo infoTo = areaTo.AvatarItem;
		
		// Only a move from an occupied slot into an empty, non-fixed slot goes ahead.
		if (infoSlot == null || infoTo != null)
		{
			return;
		}
		
		if (HouseLayerInfo.IsFixedLayer (areaTo.AvatarLayer))
		{
			return;
		}

		HouseAvataClosetItem closetItemUI = closetItemList.GetClosetItem (infoSlot.ItemId);

		// The target slot's info comes from the layer manager. The move only happens when that
		// info exists and the item is in the closet list.
		infoTo = HouseAvatarLayerItemManager.I.GetHouseAvatarInfo (areaTo.AvatarLayer);

		if (closetItemUI != null && closetItemUI.AreaId == 16)
		{
			return;
		}

		if (closetItemUI != null && infoTo != null)
		{
			// The ids are copied into the target before infoSlot.Reset runs. Resetting first would
			// lose the closet id being moved.
			infoTo.HouseLayer = areaTo.AvatarLayer;
			infoTo.ClosetId = infoSlot.ClosetId;
			infoTo.ItemId = closetItemUI.ItemId;
			
			houseDragArea.SetItemTexture (infoTo);
			houseAvatar.SetTexture (infoTo);
			closetUI.ShowTool (infoTo, closetItemUI);
			
			houseAvatar.ReSetTexture (infoSlot);
			houseDragArea.ReSetItem (infoSlot);
			infoSlot.Reset ();
			
			bool isEnable = houseAvatar.IsEditData ();
			closetUI.SetEnableDecideBtn (isEnable);
		}
	}
	
	//----------
	public void OnClosetItemPuton (int[] closetId, int[] layerId, int[] reverseId, int[] putOffclosetIds)
	{
		// Put-off requests are queued before put-on requests, then the item refetch and the
		// PreRequest status refreshes, and everything is sent in one batch.
		LoadingIconManager.I.ShowLoadingIconAnime ();

		if (putOffclosetIds != null && putOffclosetIds.Length > 0)
		{
			HouseAvatarManager.RequestItemPutoff(apiRequest, putOffclosetIds);
		}

		if (closetId != null && closetId.Length > 0)
		{
			HouseAvatarManager.RequestItemPuton (apiRequest, closetId, layerId, reverseId);
		}
		
		HouseAvatarManager.RequestItems (apiRequest, UserManager.I.Me.Id);
		PreRequest( apiRequest );
		
		StartCoroutine(apiRequest.SendRequests());
		
		// Turns off this component's Update while the edit requests are in flight.
		enabled = false;
		
		houseAvatar.TempClear();
	}
	
	//----------
	private void SetHouseAvatarNumText ()
	{
		User me = UserManager.I.Me;
		
		// Shown as current over maximum, for example 12/50.
		string nums = me.AvatarRoomItemCount.ToString() + "/" + me.AvatarRoomItemCountMax.ToString();
		closetUI.SetHouseAvatarNumText(nums);
	}
	
	//----------
	public void DecideCallBack()
	{
		// Runs once after the decide response. It disables Decide, asks whether to go back to the
		// room, and fires the tutorial event.
		closetUI.SetEnableDecideBtn (false);

		CreatePopupParam popupParam = new CreatePopupParam ();
		popupParam.body = "[000000]模様替えが完了しました\nお部屋に戻りますか？[-]";
		popupParam.bodyFontSize = 21;
		popupParam.bodySpaceX = 0;
		popupParam.bodySpaceY = 0;
		popupParam.bodyTopAnchorOffset = 30;
		popupParam.bodyColor = ScriptPopupController.TextColor.White;
		popupParam.callback = OnHouseDecideCallback;
		popupParam.panelDepth = 70;

		houseEndPopupInstance = PopupUtility.ShowSmallYesNoPopup (popupParam);
		
		TutorialEngine.FireEvent (TutorialConfig.ETutorialMessage.alterationToHouse.ToString ());
	}
	
	//----------
	private void CalcChatIcon (bool fouceInvisible = false)
	{
		// A button is only updated when its chat id is non-zero. fouceInvisible hides the buttons
		// in closet mode or in the exterior view.
		Utility.ASSERT_MESS (DevilChatDataManager.I.devilAndDevil != null, "カレ×カレデータの取得に失敗しています。もしくは通信をしていません。");
		Utility.ASSERT_MESS (DevilChatDataManager.I.devilAndHero != null, "カレ×カノデータの取得に失敗しています。もしくは通信をしていません。");
		
		if (DevilChatDataManager.I.devilAndDevil.chatID != 0)
		{
			mainUI.SetAkumaChatBtn(DevilChatDataManager.I.devilAndDevil.chatID != 0 && !fouceInvisible, DevilChatDataManager.I.devilAndDevil.isAlreadyRead, othersAvatarTrans);
		}
		
		if (DevilChatDataManager.I.devilAndHero.chatID != 0)
		{
			mainUI.SetGirlChatBtn (DevilChatDataManager.I.devilAndHero.chatID != 0 && !fouceInvisible, hisAvatarTrans);
		}
	}
	
	private void OnChibiLoaded(){
		// Paired with each increment in CalcChibiAvatar. When the count reaches zero,
		// SubTaskApiResult may proceed.
		chibiLoadedCounter--;
	}

	private void CalcChibiAvatar(){
		// Removes all existing chibis and zeroes the counter before building the self, partner and
		// devil chibis again. Each one is placed on an anchor chosen by the display mode and the
		// sitting action.
		if (houseAvatar == null)
		{
			return;
		}
		avatarChibiManager.DeleteAvatars();
		chibiLoadedCounter = 0;

		Vector3 createPosition = AvatarChibiConfig.CREATE_DEFAULT_POSITION;

		//自分
		string url = AvatarManager.GetSelfImageUrl(SaveData.I.UserID, AvatarManager.SelfImageType.smallsprite);
		Transform t;
		int nActionType = HouseAvatarManager.I.GetActionType();
		// The anchor depends on the view: the exterior uses mf16b, sitting uses f2b with the sit
		// position, and any other case uses mf16a.
		if (houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior)
		{
			t = houseAvatar.Exterior.transform.FindChild (HouseLayerInfo.Layer.mf16b.ToString ());
		}
		else if (nActionType == (int)HouseAvatarManager.HouseAvatarActionType.SITDOWN)
		{
			t = houseAvatar.Interior.transform.FindChild (HouseLayerInfo.Layer.f2b.ToString ());
			createPosition = AvatarChibiConfig.CREATE_SITDOWN_SELF_POSITION;
		}
		else
		{
			t = houseAvatar.Interior.transform.FindChild (HouseLayerInfo.Layer.mf16a.ToString ());
		}
		// The counter is raised before the coroutine starts, and OnChibiLoaded, passed alongside
		// it, lowers the counter again.
		chibiLoadedCounter++;
		StartCoroutine(Utility.Concatnate(avatarChibiManager.CreateAvatar(t, url, 1f, createPosition), OnChibiLoaded));


		//彼女
		if (DevilChatDataManager.I.devilAndHero.chatID != 0)
		{
			url = AvatarManager.GetHisImageUrl(CharacterManager.I.CharacterId, AvatarManager.SelfImageType.smallsprite);
			// The side value is passed to CreateAvatar. It stays -1 except in the sitting pose,
			// where it becomes 1.
			float side = -1f;	//左ならマイナスを代入
			if (houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior)
			{
				hisAvatarTrans = houseAvatar.Exterior.transform.FindChild (HouseLayerInfo.Layer.mf15b.ToString ());
			}
			else if (nActionType == (int)HouseAvatarManager.HouseAvatarActionType.SITDOWN)
			{
				hisAvatarTrans = houseAvatar.Interior.transform.FindChild (HouseLayerInfo.Layer.f2b.ToString ());
				createPosition = AvatarChibiConfig.CREATE_SITDOWN_CHARA_POSITION;
				side = 1f;
			}
			else
			{
				hisAvatarTrans = houseAvatar.Interior.transform.FindChild (HouseLayerInfo.Layer.mf15a.ToString ());
			}
			chibiLoadedCounter++;
			StartCoroutine(Utility.Concatnate(avatarChibiManager.CreateAvatar(hisAvatarTrans, url, side, createPosition), OnChibiLoaded));
		}
		
		//akuma
		Vector3 new_create = AvatarChibiConfig.CREATE_DEFAULT_POSITION;
		
		if (DevilChatDataManager.I.devilAndDevil.chatID != 0)
		{
			// Five slot names exist. Slot 0 takes the fixed devil, and visitors fill slot 1
			// onward. The loop stops when devilIdx reaches 5, so at most four visitors appear.
			string[] devilObjectList = { "mf1c", "mf2c", "mf3c", "mf4c", "mf5c"};
			int devilIdx = 0;
			
			//固定で1人表示
			url = AvatarManager.GetHisImageUrl(DevilChatDataManager.I.devilAndDevil.hisId, AvatarManager.SelfImageType.smallsprite);
			othersAvatarTrans = houseAvatar.Others.transform.FindChild(devilObjectList[devilIdx]);
			chibiLoadedCounter++;
			devilIdx++;
			// A chibi in a slot left of centre gets 1 and any other gets -1.
			StartCoroutine(Utility.Concatnate(avatarChibiManager.CreateAvatar(othersAvatarTrans, url, othersAvatarTrans.localPosition.x < 0 ? 1f : -1f, new_create), OnChibiLoaded));
			
			//今夜訪問する子
			if (DevilChatDataManager.I.devilAndDevil.visit_boys != null)
			{
				foreach (DevilChatDataManager.ChatData.VisitBoys visitBoy in DevilChatDataManager.I.devilAndDevil.visit_boys)
				{
					url = AvatarManager.GetHisImageUrl(visitBoy.hisId, AvatarManager.SelfImageType.smallsprite);
					t = houseAvatar.Others.transform.FindChild(devilObjectList[devilIdx]);
					chibiLoadedCounter++;
					devilIdx++;
					StartCoroutine(Utility.Concatnate(avatarChibiManager.CreateAvatar(t, url, t.localPosition.x < 0 ? 1f : -1f, new_create), OnChibiLoaded));
					if (5 <= devilIdx)
						break;
				}
			}
		}		
	}

	//----------
	private void ChangeAvatarPosition(HouseAvatarUnit.Mode mode) {
		int nActionType = HouseAvatarManager.I.GetActionType();
		// The sitting action has its own anchors and positions, so it is handled entirely by
		// sitDownChangeAvatarPosition.
		if (nActionType == (int)HouseAvatarManager.HouseAvatarActionType.SITDOWN)
		{
			sitDownChangeAvatarPosition (mode);
			return;
		}
		
		Transform   chractorInTransform;
		Transform   datingInTransform;
		Transform   datingOutTransform;
		Transform   chractorOutTransform;

		chractorInTransform = houseAvatar.Interior.transform.FindChild (HouseLayerInfo.Layer.mf16a.ToString ());
		chractorOutTransform = houseAvatar.Exterior.transform.FindChild (HouseLayerInfo.Layer.mf16b.ToString ());
		datingInTransform = houseAvatar.Interior.transform.FindChild (HouseLayerInfo.Layer.mf15a.ToString ());
		datingOutTransform = houseAvatar.Exterior.transform.FindChild (HouseLayerInfo.Layer.mf15b.ToString ());

		Transform child;
		if(mode == HouseAvatarUnit.Mode.Exterior) {
			// The loop runs backwards because reparenting removes the child from the source's
			// list. Counting upward would skip children.
			for (int i = chractorInTransform.childCount - 1; i >= 0; i--) {
				child = chractorInTransform.GetChild( i );
				child.parent = chractorOutTransform;
				// Each moved chibi's sprite depths are rebased onto the new anchor's widget depth.
				ResetDepth (child, chractorOutTransform.GetComponent<UIWidget> ().depth);
			}

			for (int i = datingInTransform.childCount - 1; i >= 0; i--) {
				child = datingInTransform.GetChild( i );
				child.parent = datingOutTransform;
				ResetDepth (child, datingOutTransform.GetComponent<UIWidget> ().depth);
			}
		} else {
			for (int i = chractorOutTransform.childCount - 1; i >= 0; i--) {
				child = chractorOutTransform.GetChild( i );
				child.parent = chractorInTransform;
				ResetDepth (child, chractorInTransform.GetComponent<UIWidget> ().depth);
			}

			for (int i = datingOutTransform.childCount - 1; i >= 0; i--) {
				child = datingOutTransform.GetChild( i );
				child.parent = datingInTransform;
				ResetDepth (child, datingInTransform.GetComponent<UIWidget> ().depth);
			}
		}

		// hisAvatarTrans follows the current view, so the chat button anchors to the partner's
		// slot.
		if (houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior)
		{
			hisAvatarTrans = houseAvatar.Exterior.transform.FindChild (HouseLayerInfo.Layer.mf15b.ToString ());
		}
		else
		{
			hisAvatarTrans = houseAvatar.Interior.transform.FindChild (HouseLayerInfo.Layer.mf15a.ToString ());
		}
	}

	//## sit ########################################
	private void sitDownChangeAvatarPosition(HouseAvatarUnit.Mode mode) {
		// Both interior anchors are the same f2b object. Going outside, child 0 moves to the self
		// anchor and the remaining children move to the partner anchor.
		Transform chractorInTransform = houseAvatar.Interior.transform.FindChild (HouseLayerInfo.Layer.f2b.ToString ());
		Transform chractorOutTransform = houseAvatar.Exterior.transform.FindChild (HouseLayerInfo.Layer.mf16b.ToString ());
		Transform datingInTransform = houseAvatar.Interior.transform.FindChild (HouseLayerInfo.Layer.f2b.ToString ());
		Transform datingOutTransform = houseAvatar.Exterior.transform.FindChild (HouseLayerInfo.Layer.mf15b.ToString ());

		Transform child;
		if(mode == HouseAvatarUnit.Mode.Exterior) {
			for (int i = chractorInTransform.childCount - 1; i >= 0; i--) {
				if(i==0){
				child = chractorInTransform.GetChild( i );
				child.parent = chractorOutTransform;
				child.localPosition = AvatarChibiConfig.CREATE_DEFAULT_POSITION;
				ResetDepth (child, chractorOutTransform.GetComponent<UIWidget> ().depth);
				GameObject bnGirlChat_left = child.gameObject;
				avatarChibiManager.SitDownLegRotate (bnGirlChat_left, false);
				}
			}
			//　彼女
			for (int i = datingInTransform.childCount - 1; i >= 0; i--) {
				child = datingInTransform.GetChild( i );
				child.parent = datingOutTransform;
				child.localPosition = AvatarChibiConfig.CREATE_DEFAULT_POSITION;
				// The partner chibi is mirrored with x scale -1 outside and restored to 1 inside.
				child.localScale = new Vector3 (-1,1,1);
				ResetDepth (child, datingOutTransform.GetComponent<UIWidget> ().depth);
				GameObject bnGirlChat = child.gameObject;
				avatarChibiManager.SitDownLegRotate (bnGirlChat, false);
			}
		} else {
			for (int i = chractorOutTransform.childCount - 1; i >= 0; i--) {
				child = chractorOutTransform.GetChild( i );
				child.parent = chractorInTransform;
				child.localPosition = AvatarChibiConfig.CREATE_SITDOWN_SELF_POSITION;
				ResetDepth (child, chractorInTransform.GetComponent<UIWidget> ().depth);
				GameObject bnGirlChat_left = child.gameObject;
				avatarChibiManager.SitDownLegRotate (bnGirlChat_left,true);
			}
			for (int i = datingOutTransform.childCount - 1; i >= 0; i--) {
				child = datingOutTransform.GetChild( i );
				child.parent = datingInTransform;
				child.localPosition = AvatarChibiConfig.CREATE_SITDOWN_CHARA_POSITION;
				child.localScale = new Vector3 (1,1,1);
				ResetDepth (child, datingInTransform.GetComponent<UIWidget> ().depth);
				GameObject bnGirlChat = child.gameObject;
				avatarChibiManager.SitDownLegRotate (bnGirlChat,true);
			}
		}

		if (houseAvatar.DisplayMode == HouseAvatarUnit.Mode.Exterior)
		{
			hisAvatarTrans = houseAvatar.Exterior.transform.FindChild (HouseLayerInfo.Layer.mf15b.ToString ());
		}
		else{
			// The chat button is looked up by name on every call. Inside, it is moved to x 115 and
			// shows its Left part instead of its Right part.
			if (GameObject.Find ("BtnGirlChat")) {
				GameObject.Find ("BtnGirlChat").transform.localPosition = new Vector3 (115,0,0);
				GameObject.Find ("BtnGirlChat").transform.FindChild ("Left").gameObject.SetActive (true);
				GameObject.Find ("BtnGirlChat").transform.FindChild ("Right").gameObject.SetActive (false);
			}
			hisAvatarTrans = houseAvatar.Interior.transform.FindChild (HouseLayerInfo.Layer.f2b.ToString ());
		}

	}


	/// <summary>
	/// For each bone value, picks the first sprite under root, inactive ones included, whose name
	/// parses to that bone. Each bone therefore maps to at most one sprite and Add never meets a
	/// duplicate key.
	/// </summary>
	private void ResetDepth(Transform root, int depth)
	{
		Dictionary<AvatarChibiConfig.E_BONES, UI2DSprite> sprites = new Dictionary<AvatarChibiConfig.E_BONES, UI2DSprite>();
		foreach (AvatarChibiConfig.E_BONES bone in System.Enum.GetValues(typeof(AvatarChibiConfig.E_BONES)))
		{
			foreach (UI2DSprite sprite in root.GetComponentsInChildren<UI2DSprite>(true))
			{
				UIWidget w = sprite.GetComponent<UIWidget>();
				if (w != null &&
				    System.Enum.IsDefined(typeof(AvatarChibiConfig.E_BONES), w.name) &&
				    bone == (AvatarChibiConfig.E_BONES)System.Enum.Parse(typeof(AvatarChibiConfig.E_BONES), w.name))
				{
					sprites.Add((AvatarChibiConfig.E_BONES)System.Enum.Parse(typeof(AvatarChibiConfig.E_BONES), w.name), sprite);
					break;
				}
			}
		}
		
		// int.MinValue is the "not yet set" marker. It is taken from the first dictionary entry, and every
		// sprite is then shifted by the same offset.
		int firstDepth = int.MinValue;
		// For example, with depth 10 and a first sprite at depth 5, firstDepth becomes 4 and the
		// offset is 6. Sprites at 5 and 7 move to 11 and 13, keeping their spacing.
		foreach (KeyValuePair<AvatarChibiConfig.E_BONES, UI2DSprite> s in sprites)
		{
			if (firstDepth == int.MinValue)
			firstDepth = s.Value.depth - 1;
			s.Value.depth += depth - firstDepth;
		}
	}
	
	//----------
	public void OnHouseDecideCallback (ScriptPopupButton button)
	{
		if (button == ScriptPopupButton.Close ||
		    button == ScriptPopupButton.No)
		{
			return;
		}
		else if (button == ScriptPopupButton.Yes)
		{
			// Yes leaves closet mode through OnHouseBack, which fades back to the house view.
			OnHouseBack ();
		}

		Destroy (houseEndPopupInstance);
	}

	//----------
	public void ShowWarningPopup()
	{
		CreatePopupParam popupParam = new CreatePopupParam ();
		popupParam.name = "popup";
		popupParam.title = "[0044b4]インテリアが設置できません[-]";
		popupParam.titleFont = EScriptPopupFont.Yugasou;
		popupParam.titleSpaceX = -3;
		popupParam.titleFontSize = 28;
		popupParam.body = "[000000]タップしたインテリアを\n設置できる場所がいっぱいです\n置き場所のインテリアを片付けてから\nもう一度設置してください[-]";
		popupParam.bodyColor = ScriptPopupController.TextColor.White;
		popupParam.bodyFontSize = 21;
		popupParam.bodySpaceX = -1;
		popupParam.bodySpaceY = 10;
		popupParam.titleColor = ScriptPopupController.TextColor.White;
		popupParam.callback = null;
		popupParam.showIcon = true;
		popupParam.panelDepth = 70;
		popupParam.bodySpaceY = 10;
		popupParam.topAnchorOffset = -175; 
		popupParam.bottomAnchor = -203;


		// Kept in selectPopupInstance, so the next confirmation popup destroys it.
		selectPopupInstance = PopupUtility.ShowMiddleYesPopup(popupParam);
	}

	//----------
	public void ShowChatPtShortAgePopup()
	{
		CreatePopupParam popupParam = new CreatePopupParam ();
		popupParam.name = "popup";
		popupParam.title = "[0044b4]チャットptが足りません。[-]";
		popupParam.titleFont = EScriptPopupFont.Yugasou;
		popupParam.titleSpaceX = -3;
		popupParam.titleFontSize = 28;
		popupParam.body = "[000000]ダンスレッスンで発生する\nボーナスチャンスで\nチャットptをためて下さい[-]";
		popupParam.bodyColor = ScriptPopupController.TextColor.White;
		popupParam.bodyFontSize = 21;
		popupParam.bodySpaceX = -1;
		popupParam.bodySpaceY = 10;
		popupParam.titleColor = ScriptPopupController.TextColor.White;
		popupParam.callback = null;
		popupParam.showIcon = true;
		popupParam.panelDepth = 70;
		popupParam.bodySpaceY = 10;
		popupParam.topAnchorOffset = -175;
		popupParam.bottomAnchor = -203;

		
		// Uses the same layout as ShowWarningPopup and the same shared popup field.
		selectPopupInstance = PopupUtility.ShowMiddleYesPopup(popupParam);
	}

	//----------
	private enum ESubTask
	{
		/// <summary>
		/// The normal order is ApiResult, FadeIn, StartUIAnime, then Update. The two chat states
		/// are entered from Update and return to it. Error is terminal, and Num has no case in the
		/// Update switch.
		/// </summary>
		ESubTaskApiResult = 0,
		ESubTaskFadeIn,
		ESubTaskStartUIAnime,
		ESubTaskUpdate,
		ESubTaskGoDevilChat,
		ESubTaskGoDevilDevilChat,

		ESubTaskError,

		ESubTaskNum,
	}
}
