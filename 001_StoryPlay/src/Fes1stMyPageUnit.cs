/*
 * Builds the my-page screen from a mypage/get API response and then runs it as a per-frame
 * sub-task state machine. PreRequest registers the request; its callback fills fields and widgets
 * such as the news bar, banner, character and slide menu. OnExclusion looks up animation
 * components and creates the receipt box and shop. Once OnAttachRequestCompleted sets
 * isRequestCompleted, Update steps through fade-in, intro animations, promotion popups and notices
 * into an idle state. In that state the button handlers choose eNextScene and start the exit
 * sequence, which plays end animations before fading out to that scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// UnitController：マイページ
/// </summary>
/// <remarks>
/// マイページ用の UnitController。
/// </remarks>
public class Fes1stMyPageUnit : AttachUnitBehaviour
{
	/// <summary>
	/// マイページ取得API
	/// </summary>
	public const string API_FES1ST_MYPAGE_GET = "/fes1st/mypage/get";
	
	/// <summary>
	/// UI部品
	/// </summary>
	[SerializeField]
	private GameObject uiRouteClearMenu;
	/// <summary>
	/// The callback in PreRequest gives this button the image file name of the first clear-bonus
	/// entry, if the list has any entries.
	/// </summary>
	[SerializeField]
	private Fes1stMyPageRouteClearBtn routeClearBtn;

	/// <summary>
	/// UI部品
	/// </summary>
	[SerializeField]
	private GameObject uiMainMenu;
	[SerializeField]
	private GameObject uiMypageMenu;
	[SerializeField]
	private GameObject uiStoryEffectRoot;
	/// <summary>
	/// OnExclusion asserts that the dance, story and next-story buttons are not null, so these
	/// three references must be assigned.
	/// </summary>
	[SerializeField]
	private BtnMypageDanceButton uiMypageDanceButton;
	[SerializeField]
	private Fes1stMyPageStoryBtn uiMypageStoryButton;
	[SerializeField]
	private Fes1stMyPageNextstoryBtn uiMypageNextStoryButton;
	[SerializeField]
	private Fes1stMyPageLovemissionBtn uiMypageLoveMissionButton;
	/// <summary>
	/// The exit sequence waits for this animation only when eNextScene is BattleTop.
	/// </summary>
	[SerializeField]
	private UISimpleAnimation uiMypageDanceAnime;
	[SerializeField]
	private GameObject promotionPrefab;
	[SerializeField]
	private GameObject commonPopupPrefab;
	[SerializeField]
	private GameObject headerPrefab;
	[SerializeField]
	private GameObject footerPrefab;
	[SerializeField]
	private GameObject userStatus;
	[SerializeField]
	private Transform panel;
	/// <summary>
	/// Gets one string made by joining the news details with spaces.
	/// </summary>
	[SerializeField]
	private Fes1stMyPageNewsBar newsBar;
	[SerializeField]
	private Fes1stMyPageChara mypageChara;
	[SerializeField]
	private GameObject campaignPrefab;
	[SerializeField]
	private Fes1stMyPageCharaMessage mypageCharaMessage;
	/// <summary>
	/// Gets the present count and the sum of the two friend-request counts each time the mypage
	/// response is read.
	/// </summary>
	[SerializeField]
	private Fes1stMyPageSlideMenu mypageSlideMenu;		//!< スライドメニュー
	[SerializeField]
	private Fes1stMyPageBanner mypageBannerMenu;

	/// <summary>
	/// サブタスク
	/// </summary>
	private enum ESubTask
	{
		/// <summary>
		/// Update dispatches on these values, and each handler either returns while it waits or
		/// moves to a later state, so the machine advances by at most one state per frame.
		/// </summary>
		ESubTaskApiResult = 0,						// APIの結果待ち
		ESubTaskFadeIn,								// フェードイン待ち
		ESubTaskStartUIAnime,						// UIアニメ待ち
		ESubTaskStartUIAnimeEnd,
		/// <summary>
		/// SubTaskLoginBonus goes straight to ESubTaskScript and does not pass through
		/// ESubTaskLoginBonusEnd.
		/// </summary>
		ESubTaskLoginBonus,
		ESubTaskLoginBonusEnd,
		ESubTaskScript,								// ゲーム側からのお知らせスクリプト表示
		ESubTaskScriptEnd,
		ESubTaskPopup,								// 告知ポップアップ
		ESubTaskPopupEnd,
		/// <summary>
		/// SubTaskCampaign shows the notify popups and jumps straight to ESubTaskInitEnd.
		/// </summary>
		ESubTaskCampaign,
		ESubTaskCampaignEnd,
		/// <summary>
		/// Handled inline in Update: it enables character navigation and enters the idle state in
		/// the same frame.
		/// </summary>
		ESubTaskInitEnd,							// 初期化終了
		/// <summary>
		/// The idle state; the scene-changing button handlers and the present button do nothing in
		/// any other state.
		/// </summary>
		ESubTaskUpdate,								// ボタン入力待ち
		ESubTaskStartEndUIAnime,					// 終了処理UIアニメ開始
		ESubTaskStartEndAnime,						// 終了UIアニメ待ち
		ESubTaskEndAnime,							// 終了アニメ待ち
		/// <summary>
		/// Final state; Update does nothing here while the fade started in SubTaskEndAnime loads
		/// eNextScene.
		/// </summary>
		ESubTaskNextScene,							// 次シーンへ
		/// <summary>
		/// Count value; Update has no case for it.
		/// </summary>
		ESubTaskNum,
	}
	/// <summary>
	/// Starts at ESubTaskApiResult, and OnExclusion resets it to that value so that a new attach
	/// restarts the sequence.
	/// </summary>
	private ESubTask			eSubTask = ESubTask.ESubTaskApiResult;
	/// <summary>
	/// Stays Num until a button handler picks a destination. SubTaskStartEndUIAnime reads it, and
	/// SubTaskEndAnime passes it to the fade-out load.
	/// </summary>
	private GameScene.EScene	eNextScene = GameScene.EScene.Num;
	
	//------------------------------------------------------------
	// 内部変数
	//------------------------------------------------------------
	
	private GameObject				popupInstance;
	/// <summary>
	/// Stays null when uiRouteClearMenu is not assigned, so every use is guarded.
	/// </summary>
	private UISimpleAnimation		uiAvatarAnime;
	private UIStartEndAnimation		uiMainMenuAnime;
	private UIStartEndAnimation		uiCharaAnime;
	private UIStartEndAnimation		uiMypageMenuAnime;
	private UISimpleAnimation		uiStoryEffectRootAnime;
	private PopupPromotionController promotionCtrl;
	private SoundPlayer				soundPlayer;
	private ReceiptBox				receiptBoxInstance;
	private Shop					shopInstance;
	private CampaignEntryController campaignCtrl;
	/// <summary>
	/// A missing or zero m_chara_id counts as no selection and is replaced by the prologue
	/// character id.
	/// </summary>
	private int						characterId;					// 使用キャラクターID
	private bool					prologueFlag;					// プロローグフラグ
	/// <summary>
	/// Set true when clear_flag is non-zero. While true, the story button shows Select no matter
	/// what the mission type is.
	/// </summary>
	private bool					nextStoryNoExistFlag;			// ネクストストーリー存在フラグ
	/// <summary>
	/// Set when no character id came back. It forces the NoSelectCharacter story button and
	/// disables the dance button.
	/// </summary>
	private bool					noSelectCharacter;				// 未選択キャラ
	private WebViewController		webViewCtrl;
	private EMissionType			missionType;					// ミッションタイプ
	/// <summary>
	/// Read from rest_stamina and passed to ShowDanceDeco when the API result is applied.
	/// </summary>
	private int						statusVitality;
	private int						recieveFriendCount;				//!< フレンドリクエスト受領数
	private int						acceptFriendCount;				//!< フレンドリクエスト承認待ち数
	/// <summary>
	/// Together with loveMissionClearScore this gives the love-mission arc ratio in
	/// SubTaskApiResult.
	/// </summary>
	private int						loveMissionUserScore;			// ユーザーの恋愛度
	private int						loveMissionClearScore;			// クリアの恋愛度
	/// <summary>
	/// Set only by OnAttachRequestCompleted; SubTaskApiResult waits on it before it reads any
	/// parsed data.
	/// </summary>
	private bool					isRequestCompleted = false;
	/// <summary>
	/// Stored so that ReceiveUnitMessageReloadApiRequest can add another mypage/get request to the
	/// same request object.
	/// </summary>
	private ApiRequest				apiRequest;
	
	/// <summary>
	/// 親の AttachUnitController に登録されてから、初めて Update が呼ばれる前に呼ばれます。
	/// </summary>
	protected override void Awake() {}

	/// <summary>
	/// API にリクエストを行います。
	/// 通常の PreRequest() と異なり、同一サーバーへのリクエストが完了した際に API をリクエストします。
	/// </summary>
	/// <param name="request">API リクエスト情報</param>
	public override void PreRequest(ApiRequest request)
	{
		// Must be stored before any reload, because the reload method reuses this object.
		apiRequest = request;

		{
			// マイページ情報
			AddPreRequest(
				request,
				API_FES1ST_MYPAGE_GET,
				null,
				(ApiRequest.Response response) =>
				{
					// Stays 0 when m_fes1st_stage is missing, so an unselected character then
					// resolves to id 0.
					int prologue_m_chara_id = 0;

					// The shared counters are parsed first by the same method the reload path
					// uses, so both paths update those fields in the same way.
					ReloadApiResponse_MyPageGet(response);

					{
						JsonData tempJsonData = null;
						// A missing key gives 0, which the fallback below treats as "no character
						// selected".
						if (response.data.TryGetValue("m_chara_id", out tempJsonData) == true) {
							characterId = int.Parse(tempJsonData.ToString());
						}
						else {
							characterId = 0;
						}
					}

					// プロローグキャラID取得
					{
						JsonData tempJsonData = null;
						if (response.data.TryGetValue("m_fes1st_stage", out tempJsonData) == true) {
							// Reads the nested prologue_m_chara_id from the stage object.
							prologue_m_chara_id = int.Parse(tempJsonData["prologue_m_chara_id"].ToString());
						}
					}

					// ミッションボタン画像
					{
						JsonData tempJsonData = null;
						List<ClearBonusData> list = null;
						// Only array values are converted; any other value leaves list null and
						// the button unchanged.
						if (response.data.TryGetValue("m_fes1st_clear_bonus_list", out tempJsonData) == true) {
							if (tempJsonData.IsArray == true) {
								list = new List<ClearBonusData>();
								Utility.JsonToList(list, tempJsonData);
							}
						}
						if (list != null) {
							if (list.Count > 0) {
								if (routeClearBtn) {
									// Only the first bonus entry is used, for example entries [A,
									// B] show A's image.
									routeClearBtn.SetParameter(list[0].image_file_name);
								}
							}

							// The list is local and is emptied once its first entry has been read.
							list.Clear();
							list = null;
						}
					}

					// news
					{
						JsonData tempJsonData = null;
						if (response.data.TryGetValue("news", out tempJsonData) == true) {
							string news = string.Empty;
							// Each entry's details are followed by a space, so entries "A" and "B"
							// give "A B ". If data is not an array, an empty string is still
							// passed to SetNews.
							if (tempJsonData["data"].IsArray == true) {
								int count = tempJsonData["data"].Count;
								for (int i = 0; i < count; ++i) {
									news += tempJsonData["data"][i]["details"].ToString() + " ";
								}
							}
							newsBar.SetNews(news);
						}
					}

					// banner
					{
						JsonData tempJsonData = null;
						if (response.data.TryGetValue("banner", out tempJsonData) == true) {
							// The whole banner JSON is handed over as it is; its parsing happens
							// in the banner menu.
							mypageBannerMenu.SetBannerData(tempJsonData);
						}
					}

					// ミッションタイプ
					{
						JsonData tempJsonData = null;
						// Only the four known strings change missionType. Any other value, or a
						// missing key, leaves the previous value, which starts as none.
						if (response.data.TryGetValue("mission_type", out tempJsonData) == true) {
							switch (tempJsonData.ToString()) {
							case "none": missionType = EMissionType.none;                               break;
							case "avatar": missionType = EMissionType.avatar;                           break;
							case "loveness": missionType = EMissionType.loveness;                       break;
							case "ending": missionType = EMissionType.ending;                           break;
							}
						}
					}

					// キャラクター
					mypageCharaMessage.SetCharacterMessage(response.data);

					// クリアフラグ取得
					{
						JsonData tempJsonData = null;
						// Any non-zero number sets the flag, for example "2" gives true. A missing
						// key leaves the earlier value.
						if (response.data.TryGetValue("clear_flag", out tempJsonData) == true) {
							if (int.Parse(tempJsonData.ToString() ) != 0) {
								nextStoryNoExistFlag = true;
							}
							else {
								nextStoryNoExistFlag = false;
							}
						}
					}

					// 未選択キャラなら選択中のキャラをプロローグに
					if (characterId == 0) {
						// Falls back to the prologue character and records that the user chose
						// none.
						characterId = prologue_m_chara_id;
						noSelectCharacter = true;
					}
					// Called on every response with the resolved id, which can still be 0 if both
					// keys were missing.
					mypageChara.Init(characterId);
				}
			);
		}
	}

	/// <summary>
	/// マイページ取得レスポンスからの再読み込みを行います。
	/// </summary>
	/// <param name="response">API リクエスト情報</param>
	private void ReloadApiResponse_MyPageGet(ApiRequest.Response response)
	{
		// 体力取得
		{
			// When keys are missing, these fields keep their previous values, which matters when a
			// reload response is partial.
			JsonData tempJsonData = null;
			if (response.data.TryGetValue("rest_stamina", out tempJsonData) == true) {
				statusVitality = int.Parse(tempJsonData.ToString());
			}
		}

		// プレゼント取得
		{
			JsonData tempJsonData = null;
			// The present count resets to 0 on each call, but the friend counts keep their
			// previous values when their keys are missing.
			int present = 0;
			if (response.data.TryGetValue("recieve_box_count", out tempJsonData) == true) {
				present = int.Parse(tempJsonData.ToString());
			}

			//フレンド申請取得
			JsonData recieve_friend_requestJsonData = null;
			JsonData accept_friend_requestJsonData = null;
			if (response.data.TryGetValue("recieve_friend_request_count", out recieve_friend_requestJsonData) == true) {
				recieveFriendCount = int.Parse(recieve_friend_requestJsonData.ToString());
			}
			if (response.data.TryGetValue("accept_friend_request_count", out accept_friend_requestJsonData) == true) {
				acceptFriendCount = int.Parse(accept_friend_requestJsonData.ToString());
			}

			// For example, 2 received plus 3 awaiting approval shows 5 on the friend entry.
			mypageSlideMenu.SetParameter(present, recieveFriendCount + acceptFriendCount);
		}

		// 恋愛度取得
		{
			JsonData tempJsonData = null;
			JsonData tempResultJsonData = null;
			// Both scores are read here so that a reload also refreshes the love-mission progress
			// inputs.
			if (response.data.TryGetValue("total_user_score", out tempJsonData) == true) {
				loveMissionUserScore = int.Parse(tempJsonData.ToString());
			}
			if (response.data.TryGetValue("mission_score", out tempResultJsonData) == true) {
				loveMissionClearScore = int.Parse(tempResultJsonData.ToString());
			}
		}
	}

	/// <summary>
	/// Refreshes only the stamina, present, friend and score fields. Character, news, banner,
	/// mission type and clear flag are not re-read.
	/// </summary>
	private void ReceiveUnitMessageReloadApiRequest()
	{
		AddPreRequest(
			apiRequest,
			API_FES1ST_MYPAGE_GET,
			null,
			(ApiRequest.Response response) =>
			{
				ReloadApiResponse_MyPageGet(response);
			}
		);
	}

	/// <summary>
	/// 親の AttachUnitController に登録さた後、全ての登録済み Unit の PreRequest が終わり、
	/// ゲーム内での全ての API のリクエストが終了した際に呼ばれます。
	/// </summary>
	public override void OnAttachRequestCompleted()
	{
		// API の処理と、ここでの初期化処理が終了していたら、シーンの処理を開始する
		isRequestCompleted = true;
	}

	/// <summary>
	/// 親の AttachUnitController に登録さた後の初期化を行います。
	/// 各 PreRequest が終了した際に呼ばれます。
	/// </summary>
	public override void OnExclusion()
	{
		// The base work runs first, before this unit resets its own state.
		base.OnExclusion();
		
		Utility.ASSERT(uiMypageDanceButton != null);
		Utility.ASSERT(uiMypageStoryButton != null);
		Utility.ASSERT(uiMypageNextStoryButton != null);

		// Returns the state machine to waiting on the API so that the intro sequence replays.
		eSubTask = ESubTask.ESubTaskApiResult;
		
		// デフォルトの遷移パターンはリストへ戻る
		eNextScene = GameScene.EScene.Num;

		// アバターアニメ初期化
		SetAvatarAnime();

		// メインメニュー初期化
		SetMainMenuAnime();
		
		// GameObject.Find searches the whole scene for active objects named "Back" and
		// "MypageMenu". If either is missing or inactive, GetComponent is called on null and
		// throws.
		uiCharaAnime = GameObject.Find("Back").GetComponent<UIStartEndAnimation>();
		uiMypageMenuAnime = GameObject.Find("MypageMenu").GetComponent<UIStartEndAnimation>();
		uiStoryEffectRootAnime = uiStoryEffectRoot.GetComponent<UISimpleAnimation>();

		// プロモーションを生成
		GameObject obj = GameUtility.GameInstantiate(promotionPrefab);
		promotionCtrl = obj.GetComponent<PopupPromotionController>();

		// The child "Panel" of this object becomes the parent of the created shop.
		Transform chrara = transform.FindChild("Panel").transform;
		// The receipt box and the shop are created each time OnExclusion runs. The present button
		// uses receiptBoxInstance later.
		receiptBoxInstance = ReceiptBoxUtility.CreateReceiptBox(new Vector3(500.0f, 0.0f, 0.0f));
		shopInstance = ShopUtility.CreateShop(50, chrara, new Vector3(1000.0f, 0.0f, 0.0f));

		// SE初期化
		soundPlayer = new SoundPlayer();
		// Must follow the SoundPlayer construction, because LoadAudioSource registers clips on it.
		LoadAudioSource();
	}

	/// <summary>
	/// 登録された全ての AttachUnit に遅延した更新処理が行われた後、
	/// Update() が終わった時に呼ばれます。
	/// </summary>
	protected override void Update()
	{
		// The base update runs before this unit's state step.
		base.Update();
		
		// サブタスク実行

		switch (eSubTask) {
		case ESubTask.ESubTaskApiResult:			SubTaskApiResult();				break;
		case ESubTask.ESubTaskFadeIn:				SubTaskFadeIn();				break;
		case ESubTask.ESubTaskStartUIAnime:			SubTaskStartUIAnime();			break;
		case ESubTask.ESubTaskStartUIAnimeEnd:		SubTaskStartUIAnimeEnd();		break;
		case ESubTask.ESubTaskLoginBonus:			SubTaskLoginBonus();			break;
		case ESubTask.ESubTaskLoginBonusEnd:		SubTaskLoginBonusEnd();			break;
		case ESubTask.ESubTaskScript:				SubTaskScript();				break;
		case ESubTask.ESubTaskScriptEnd:			SubTaskScriptEnd();				break;
		case ESubTask.ESubTaskPopup:				SubTaskPopup();					break;
		case ESubTask.ESubTaskPopupEnd:				SubTaskPopupEnd();				break;
		case ESubTask.ESubTaskCampaign:				SubTaskCampaign();				break;
		case ESubTask.ESubTaskCampaignEnd:			SubTaskCampaignEnd();			break;
		case ESubTask.ESubTaskInitEnd:				mypageChara.NaviEnable = true; eSubTask = ESubTask.ESubTaskUpdate; break;
		case ESubTask.ESubTaskUpdate:				break;	// ボタン入力
		case ESubTask.ESubTaskStartEndUIAnime:		SubTaskStartEndUIAnime();		break;
		case ESubTask.ESubTaskStartEndAnime:		SubTaskStartEndAnime();			break;
		case ESubTask.ESubTaskEndAnime:				SubTaskEndAnime();				break;
		case ESubTask.ESubTaskNextScene:			break;	// 次シーンの読み込み待ち
		}
	}

	//------------------------------------------------------------
	// ESubTask.ESubTaskApiResult
	//------------------------------------------------------------
	private void SubTaskApiResult()
	{
		// Stays in this state until OnAttachRequestCompleted has run.
		if (isRequestCompleted == false) {
			return;
		}

		// The state moves first, so the setup below runs once.
		eSubTask = ESubTask.ESubTaskFadeIn;

		UserStatus status = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
		uiMypageDanceButton.ShowDanceDeco(statusVitality);

		// Example: clear_flag 0 and mission_type "loveness" with a selected character give
		// Lovemission. noSelectCharacter is checked last, so it overrides every mission type.
		if (nextStoryNoExistFlag) {
			uiMypageStoryButton.SetBtnOn(Fes1stMyPageStoryBtn.EMypageStoryBtn.Select);
		}else {
			// ストーリーボタン切り替え
			Fes1stMyPageStoryBtn.EMypageStoryBtn storyBtn = Fes1stMyPageStoryBtn.EMypageStoryBtn.Story;		// デフォルトはStory
			if (missionType == EMissionType.loveness) {
				storyBtn = Fes1stMyPageStoryBtn.EMypageStoryBtn.Lovemission;
			}
			if (missionType == EMissionType.avatar) {
				storyBtn = Fes1stMyPageStoryBtn.EMypageStoryBtn.Avatarmission;
			}
			if (missionType == EMissionType.ending) {
				storyBtn = Fes1stMyPageStoryBtn.EMypageStoryBtn.Ending;
			}
			if (noSelectCharacter == true) {
				// キャラ未指定
				storyBtn = Fes1stMyPageStoryBtn.EMypageStoryBtn.NoSelectCharacter;
			}
			uiMypageStoryButton.SetBtnOn(storyBtn);
			
			if (storyBtn == Fes1stMyPageStoryBtn.EMypageStoryBtn.Lovemission) {
				float ratio = 0.0f;
				// Example: 30 of 120 gives 0.25, and 150 of 120 clamps to 1. Lerp from 0 to 1
				// returns the clamped fraction unchanged. A clear score of 0 skips the division
				// and leaves 0.
				if (loveMissionClearScore != 0) {
					ratio = Mathf.Lerp(0.0f, 1.0f, (Mathf.Clamp01((float)loveMissionUserScore / (float)loveMissionClearScore)) );
				}
				
				// The arc is set only when the Lovemission button is shown.
				uiMypageLoveMissionButton.ArcRatio = ratio;
			}	
		}

		// The string is the name of the private ReceiveUnitMessageMypageNoSelectCharacter method
		// below.
		if (noSelectCharacter == true) {
			// キャラ未指定の場合はダンスボタンを非アクティブ化
			controller.SendUnitMessage(this, "ReceiveUnitMessageMypageNoSelectCharacter", null);
		}

		// The next state waits on IsExecFade, so this 0.3-second fade must finish before the
		// header and footer animate.
		FadeController.FadeIn(0.3f);
	}

	//------------------------------------------------------------
	// ESubTask.ESubTaskFadeIn
	//------------------------------------------------------------
	private void SubTaskFadeIn()
	{
		// Returns each frame until the fade-in completes.
		if (FadeController.IsExecFade() == true) {
			return;
		}

		// ロード画像を非表示へ
		controller.HideLoadingIconAnime();

		// ヘッダー部分のアニメーション開始
		controller.StartHeaderAnime();
		
		// フッター部分のアニメーション開始
		controller.StartFooterAnime();

		// 状態に移行
		eSubTask = ESubTask.ESubTaskStartUIAnime;
	}

	//------------------------------------------------------------
	// ESubTask.ESubTaskStartUIAnime
	//------------------------------------------------------------
	private void SubTaskStartUIAnime()
	{
		// ヘッダー・フッターのアニメーション終了待ち
		if (controller.IsExecHeaderAnime() == true || controller.IsExecFooterAnime() == true) {
			// Waits until both the header and the footer have finished; either one still running
			// holds the state.
			return;
		}

		// ヘッダ―のニュースアイコンアニメ
		Header header = controller.GetHeader();
		if (header) {
			header.StartNewsIconAnime();
		}

		// アバターアニメ開始
		if (uiAvatarAnime) {
			// Plays only when the avatar menu is active; inactive menus are skipped.
			if (uiAvatarAnime.gameObject.activeSelf) {
				GameUtility.PlayUIAnime(uiAvatarAnime);
			}
		}

		// メインメニューをスタートアニメ
		GameUtility.PlayUIStartAnime(uiMainMenuAnime);

		OffExclusion();
		eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;
	}

	//------------------------------------------------------------
	// ESubTask.ESubTaskStartUIAnimeEnd
	//------------------------------------------------------------
	private void SubTaskStartUIAnimeEnd()
	{
		// メインメニューのスタートアニメの終了待ち
		if (GameUtility.IsPlayUIAnime(uiMainMenuAnime) == true) {
			// The story effect loop starts only after the main menu start animation has finished.
			return;
		}

		GameUtility.PlayUIAnime(uiStoryEffectRootAnime);

		//次の状態へ
		eSubTask = ESubTask.ESubTaskLoginBonus;
	}
	
	//------------------------------------------------------------
	// ESubTask.ESubTaskLoginBonus
	//------------------------------------------------------------
	private void SubTaskLoginBonus()
	{	
		// The login bonus step is passed through in one frame.
		eSubTask = ESubTask.ESubTaskScript;
	}
	
	//------------------------------------------------------------
	// ESubTask.ESubTaskLoginBonusEnd
	//------------------------------------------------------------
	private void SubTaskLoginBonusEnd()
	{
		eSubTask = ESubTask.ESubTaskScript;
	}
	
	//------------------------------------------------------------
	// ESubTask.ESubTaskScript
	//------------------------------------------------------------
	private void SubTaskScript()
	{
		// 次の状態へ
		eSubTask = ESubTask.ESubTaskScriptEnd;
	}
	
	//------------------------------------------------------------
	// ESubTask.ESubTaskScriptEnd
	//------------------------------------------------------------
	private void SubTaskScriptEnd()
	{
		// Only the popup at the front of the manager's queue is looked at on each frame this state
		// runs.
		if (PopupPromotionManager.I.GetExecCount() > 0) {
			PopupPromotion popup = PopupPromotionManager.I.GetExecPopup();
			// 画像タイプでまだ未ダウンロードのものはスキップ
			if (popup.IsImageType() == true && popup.IsSetTexture() == false) {
				// An image popup whose texture is not set yet keeps the machine in this state, so
				// it retries every frame until the download sets the texture.
				return;
			}
			// ポップアップ表示
			if (popup.IsImageType() == true) {
				// PopupOnButton handles the buttons. A non-image popup shows nothing, and
				// popupInstance keeps its value.
				popupInstance = PopupUtility.ShowAllPopup("promotionPopup", (Texture2D) popup.texture.mainTexture, null, PopupOnButton);
			}
			// 処理へ
			eSubTask = ESubTask.ESubTaskPopup;
		}
		else {
			eSubTask = ESubTask.ESubTaskPopupEnd;
		}
	}

	//------------------------------------------------------------
	// ESubTask.ESubTaskPopup
	//------------------------------------------------------------
	private void SubTaskPopup()
	{
		// Holds until popupInstance is null; Unity's null comparison also treats a destroyed
		// object as null.
		if (popupInstance != null) {
			return;
		}

		// 次の状態へ
		eSubTask = ESubTask.ESubTaskPopupEnd;
	}
	
	//------------------------------------------------------------
	// ESubTask.ESubTaskPopupEnd
	//------------------------------------------------------------
	private void SubTaskPopupEnd()
	{	
		// Always continues to the campaign and notify step.
		eSubTask = ESubTask.ESubTaskCampaign;
	}
	
	private void PopupOnButton(ScriptPopupButton button)
	{
		switch (button)
		{
		case ScriptPopupButton.All:
			{
				// Acts on the manager's current popup. It is marked End, then either opened in the
				// external browser or loaded as a scene name, depending on its transit type.
				PopupPromotion popup = PopupPromotionManager.I.GetExecPopup();
				popup.status = PopupPromotion.EState.End;
				if (popup.eTransitType == PopupPromotion.ETransitType.Web) {
					UnityEngine.Application.OpenURL(popup.url);
				}
				else {
					FadeController.loadScene(popup.url);
				}
			}
			break;
		// Close, Ok and Yes do not change popup state; Ok and Yes only log.
		case ScriptPopupButton.Close:
			break;
		case ScriptPopupButton.Ok:
			Debug.Log("Push ButtonOk");
			break;
		case ScriptPopupButton.Yes:
			Debug.Log("Push ButtonYes");
			break;
		}
	}

	private void SubTaskCampaign()
	{
		// The notify popups are shown without waiting; the next frame enters InitEnd.
		NotifyPopupManager.I.ShowPopup();
		eSubTask = ESubTask.ESubTaskInitEnd;
	}
	
	private void SubTaskCampaignEnd()
	{
		// Returns every frame until campaignCtrl reports that it has finished.
		if (campaignCtrl.IsFinish == false) {
			return;
		}
		
		NotifyPopupManager.I.ShowPopup();
		eSubTask = ESubTask.ESubTaskInitEnd;
	}

	//------------------------------------------------------------
	// ESubTask.ESubTaskStartEndUIAnime
	//------------------------------------------------------------
	private void SubTaskStartEndUIAnime()
	{
		// アニメ再生中は待機
		if (eNextScene == GameScene.EScene.BattleTop) {
			// Waits for the dance animation only when the destination is BattleTop; other
			// destinations go on at once.
			if (GameUtility.IsPlayUIAnime(uiMypageDanceAnime) == true) {
				return;
			}
		}
		
		// The string names the private ReceiveUnitMessageEndUIAnime method, which starts the main
		// menu end animation that the next state waits on.
		controller.SendUnitMessage(this, "ReceiveUnitMessageEndUIAnime", null);

		// 次へ
		eSubTask = ESubTask.ESubTaskStartEndAnime;
	}
	
	//------------------------------------------------------------
	// ESubTask.ESubTaskStartEndAnime
	//------------------------------------------------------------
	private void SubTaskStartEndAnime()
	{
		// 終了ボタンアニメ待機
		if (GameUtility.IsPlayUIAnime(uiMainMenuAnime) == true) {
			// Header and footer end animations start only after the main menu end animation has
			// stopped.
			return;
		}

		// ヘッダー部分:終了アニメーションを開始
		controller.EndHeaderAnime();
		
		// フッター部分:終了アニメーションを開始
		controller.EndFooterAnime();
		
		// ページ終了待ち
		eSubTask = ESubTask.ESubTaskEndAnime;
	}

	//------------------------------------------------------------
	// ESubTask.ESubTaskEndAnime
	//------------------------------------------------------------
	private void SubTaskEndAnime()
	{
		// ヘッダー・フッターのアニメーション終了待ち
		if (controller.IsExecHeaderAnime() == true || controller.IsExecFooterAnime() == true) {
			return;
		}

		// The state is set before the fade so that later frames do not start the fade again.
		eSubTask = ESubTask.ESubTaskNextScene;
		
		// フェードし、次のシーンへ
		FadeController.FadeOutApplicationLoadLevel(eNextScene, 0.3f, true);
	}

	/// <summary>
	/// ルートクリアビュー遷移ボタンを押したとき
	/// </summary>
	public void OnRouteClearView()
	{
		Debug.Log("OnRouteClearView");
		string url = "http://www.studio.example/";
		// Any existing web view is hidden and destroyed first, so only one is held in webViewCtrl.
		if (webViewCtrl != null) {
			webViewCtrl.hide();
			DestroyImmediate(webViewCtrl);
		}
		webViewCtrl = PopupUtility.CreateWebViewPopup(url, true, "webview", WebViewLinkProcess, true, false);
	}

	/// <summary>
	/// WebView内リンクを踏んだ時
	/// </summary>
	public void WebViewLinkProcess(string path, Dictionary<string, string> args)
	{
		// Example: path "a" with args {k: v} builds "a:k=>v:".
		string message = path + ":";
		foreach (var param in args) {
			message += param.Key + "=>" + param.Value + ":";
		}
	}

	/// <summary>
	/// ヘッダーボタン ON
	/// </summary>
	public void OnHeaderOnButton()
	{
		// Ignored while the main menu animation is running. It enables the colliders under
		// uiMypageMenu, plays the end animations for the character and my-page menu, and plays the
		// start animation for the main menu.
		if (GameUtility.IsPlayUIAnime(uiMainMenuAnime) == false) {
			GameUtility.SetEnableBoxCollider(uiMypageMenu, true);
			GameUtility.PlayUIEndAnime(uiCharaAnime);
			GameUtility.PlayUIEndAnime(uiMypageMenuAnime);
			GameUtility.PlayUIStartAnime(uiMainMenuAnime);
		}
	}

	/// <summary>
	/// ヘッダーボタン OFF
	/// </summary>
	public void OnHeaderOffButton()
	{
		// The mirror of OnHeaderOnButton: the colliders under uiMypageMenu are turned off, and the
		// start and end animations are swapped.
		if (GameUtility.IsPlayUIAnime(uiMainMenuAnime) == false) {
			GameUtility.SetEnableBoxCollider(uiMypageMenu, false);
			GameUtility.PlayUIStartAnime(uiCharaAnime);
			GameUtility.PlayUIStartAnime(uiMypageMenuAnime);
			GameUtility.PlayUIEndAnime(uiMainMenuAnime);
		}
	}

	/// <summary>
	/// ストーリ―ボタンを押したとき
	/// </summary>
	public void OnStoryButton()
	{
		// Ignored outside the idle state, so repeated taps or taps during the intro do not restart
		// the exit.
		if (eSubTask != ESubTask.ESubTaskUpdate) {
			return;
		}

		eSubTask = ESubTask.ESubTaskStartEndUIAnime;
		eNextScene = GameScene.EScene.Fes1stStoryLoad;		// ストーリー読み込みへ
	}
	
	/// <summary>
	/// アバターミッションボタンを押したとき
	/// </summary>
	public void OnAvatarMissionButton()
	{
		if (eSubTask != ESubTask.ESubTaskUpdate) {
			return;
		}

		// The mission manager is set up before the transition. Both mission buttons clear
		// ClearMission and differ only in BootType.
		MissionStartManager.I.BootType = MissionStartManager.EBootType.AvatarMission;
		MissionStartManager.I.ClearMission = false;
		eSubTask = ESubTask.ESubTaskStartEndUIAnime;
		eNextScene = GameScene.EScene.MissionTop;
	}

	/// <summary>
	/// ラブミッションボタンを押したとき
	/// </summary>
	public void OnLoveMissionButton()
	{
		if (eSubTask != ESubTask.ESubTaskUpdate) {
			return;
		}
		
		MissionStartManager.I.BootType = MissionStartManager.EBootType.LoveMission;
		MissionStartManager.I.ClearMission = false;
		eSubTask = ESubTask.ESubTaskStartEndUIAnime;
		eNextScene = GameScene.EScene.MissionTop;
	}

	/// <summary>
	/// ハウスボタンを押したとき
	/// </summary>
	public void OnHouseButton()
	{
		if (eSubTask != ESubTask.ESubTaskUpdate) {
			return;
		}

		HouseStartManager.I.BootType = HouseStartManager.EBootType.House;
		eSubTask = ESubTask.ESubTaskStartEndUIAnime;
		eNextScene = GameScene.EScene.House;
		
		// uiMainMenu must carry a Fes1stMyPageButtonSelector; the selector switches from its "off"
		// state to its "on" state.
		Fes1stMyPageButtonSelector c = uiMainMenu.GetComponent<Fes1stMyPageButtonSelector>();
		c.SetDeActive("off");
		c.SetActive("on");
	}

	/// <summary>
	/// バトルボタンを押したとき
	/// </summary>
	public void OnBattleButton()
	{
		if (eSubTask != ESubTask.ESubTaskUpdate) {
			return;
		}
		
		eSubTask = ESubTask.ESubTaskStartEndUIAnime;
		eNextScene = GameScene.EScene.Fes1stBattleTop;
	}


	/// <summary>
	/// キャラクター選択ボタンを押したとき
	/// </summary>
	public void OnSelectCharacterButton()
	{
		if (eSubTask != ESubTask.ESubTaskUpdate) {
			return;
		}

		eSubTask = ESubTask.ESubTaskStartEndUIAnime;
		eNextScene = GameScene.EScene.Fes1stCharaSelect;
	}

	/// <summary>
	/// ランキングボタンを押したとき
	/// </summary>
	public void OnSlideMenuRankingButton()
	{
		if (eSubTask != ESubTask.ESubTaskUpdate) {
			return;
		}
		
		eSubTask = ESubTask.ESubTaskStartEndUIAnime;
		eNextScene = GameScene.EScene.Ranking;
	}

	/// <summary>
	/// プレゼントボタンを押したとき
	/// </summary>
	public void OnSlideMenuPresentButton()
	{
		if (eSubTask != ESubTask.ESubTaskUpdate) {
			return;
		}

		// 受け取り箱を開く
		receiptBoxInstance.SetOpenCategory(ReceiptBoxItem.ECategory.All);
		// The popup opens in place; the state stays idle and no scene change begins.
		receiptBoxInstance.OnShowPopup(SaveData.I.UserID);
	}

	/// <summary>
	/// ともだちボタンを押したとき
	/// </summary>
	public void OnSlideMenuFriendButton()
	{
		if (eSubTask != ESubTask.ESubTaskUpdate) {
			return;
		}

		eSubTask = ESubTask.ESubTaskStartEndUIAnime;
		eNextScene = GameScene.EScene.Fes1stFriend;
	}

	/// <summary>
	/// アバターアニメを取得
	/// </summary>
	private void SetAvatarAnime()
	{
		// Without a route clear menu, uiAvatarAnime stays null.
		if (uiRouteClearMenu) {
			uiAvatarAnime = uiRouteClearMenu.GetComponent<UISimpleAnimation>();
		}
	}

	/// <summary>
	/// メインメニューのアニメを取得
	/// </summary>
	private void SetMainMenuAnime()
	{
		if (uiMainMenu) {
			uiMainMenuAnime = uiMainMenu.GetComponent<UIStartEndAnimation>();
			// The main menu starts transparent and unclickable until its start animation runs.
			GameUtility.SetEnableBoxCollider(uiMainMenu, false);
			GameUtility.SetWidgetAlphaHierarchy<UISprite>(uiMainMenu, 0.0f);
			GameUtility.SetUIButtonAlpha(uiMainMenu, 0.0f);
		}
	}

	/// <summary>
	/// 音をロード
	/// </summary>
	private void LoadAudioSource()
	{
		// Each AudioSeries name is both the key and the resource path, for example
		// "Audio/LessonSuccessfulVoice". A missing asset registers null because of the as cast.
		foreach (var audioSeriesId in Enum.GetValues(typeof(MypageConfig.AudioSeries))) {
			string audioSeriesStr = Enum.GetName(typeof(MypageConfig.AudioSeries), audioSeriesId);
			soundPlayer.AddAudioClipInfo(
				audioSeriesStr,
				SoundPlayer.UseType.ExclusiveVoice,
				Resources.Load("Audio/" + audioSeriesStr, typeof(AudioClip)) as AudioClip
			);
    	}
	}

	/// <summary>
	/// キャラのタップ時
	/// </summary>
	public void OnClickCharacter()
	{
		AudioSource source = soundPlayer.SESource;
		// Taps while a sound is playing are ignored; a null source counts as silent.
		if (source == null || source.isPlaying == false)
		{
			// SE再生
			soundPlayer.Play(MypageConfig.AudioSeries.LessonSuccessfulVoice.ToString(), SoundPlayer.UseType.ExclusiveVoice);
		}
	}
	
	/// <summary>
	/// 終了UIアニメの開始を受ける
	/// </summary>
	private void ReceiveUnitMessageEndUIAnime()
	{
		// The avatar and story effect loops are stopped before the main menu end animation starts.
		if (uiAvatarAnime) {
			if (uiAvatarAnime.gameObject.activeSelf) {
				GameUtility.StopUIAnime(uiAvatarAnime);
			}
		}
		GameUtility.StopUIAnime(uiStoryEffectRootAnime);
		
		// メインメニューの終了アニメ
		GameUtility.PlayUIEndAnime(uiMainMenuAnime);
	}

	/// <summary>
	/// ヘッダーボタン ON
	/// </summary>
	private void ReceiveUnitMessageFes1stHeaderOnButton()
	{
		// Entry point for a unit message; it does the same as the public header button handler.
		OnHeaderOnButton();
	}

	/// <summary>
	/// ヘッダーボタン OFF
	/// </summary>
	private void ReceiveUnitMessageFes1stHeaderOffButton()
	{
		OnHeaderOffButton();
	}

	/// <summary>
	/// 未指定キャラクターボタン
	/// </summary>
	private void ReceiveUnitMessageMypageNoSelectCharacter()
	{
		// ダンスボタンを非アクティブ化
		DeactivateChildren(uiMypageDanceButton.gameObject, false);
		// Besides deactivating the button hierarchy, the collider is shrunk to zero size if one
		// exists.
		BoxCollider boxCollider = uiMypageDanceButton.GetComponent<BoxCollider>();
		if (boxCollider) {
			boxCollider.size = Vector3.zero;
		}
	}

	/// <summary>
	/// 指定オブジェクトから子オブジェクトまでGameObject.SetActive
	/// </summary>
	private void DeactivateChildren(GameObject g, bool a)
	{
		// Recursive and depth-first: the object is set first, then each child's subtree, so every
		// descendant gets the same active value.
		g.SetActive(a);
		foreach(Transform child in g.transform) {
			DeactivateChildren(child.gameObject, a);
		}
	}
	
	/// <summary>
	/// 描画
	/// </summary>
	private void OnGUI()
	{
		// The debug button is drawn only in the idle state and only in debug builds.
		if (eSubTask == ESubTask.ESubTaskUpdate) {
			if (Debug.isDebugBuild == true)
			{
				GUILayout.BeginArea(new Rect(0.0f, 200.0f, 100.0f, 200.0f));
				if (GUILayout.Button("DebugPage", GUILayout.Height(50))) {
					Application.LoadLevel("Debug");
				}
				GUILayout.EndArea();
			}
		}
	}
	
	/// <summary>
	/// Entry type for the clear bonus list. Only image_file_name is read in this class.
	/// </summary>
	public class ClearBonusData
	{
		public int m_fes1st_clear_bonus_id;
		public int m_fes1st_stage_id;
		public int m_fes1st_route_id;
		public int m_item_id;
		public string name;
		public string image_file_name;
		public int story_branch_type;
		public int bonus_type;
	}

	/// <summary>
	/// ミッションタイプ
	/// </summary>
	private enum EMissionType
	{
		/// <summary>
		/// Zero, so the default value of missionType is none when mission_type is absent.
		/// </summary>
		none = 0,
		avatar,
		loveness,
		ending,
	}
}
