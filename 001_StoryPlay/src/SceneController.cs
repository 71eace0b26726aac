/*
 * Base MonoBehaviour for each scene: it sets up shared services and UI, gathers the scene's
 * UnitBehaviour components, and runs one batched API request for them. Awake creates the
 * ApiRequest and, for download scenes, a DownloadUnit. Start lets the controller and then every
 * unit add to the request through PreRequest, subscribes OnResultReceived, and sends if anything
 * was queued, disabling the units and this component while the request is in flight. A successful
 * result sends each response through ProcResponse to the matching manager, re-enables the units,
 * finishes any pending download, then calls OnRequestCompleted on each unit; a failed result
 * instead ends in an error popup chosen from the response codes, and the units stay disabled. It
 * also hosts header, footer, loading-icon and sound helpers and an Android back-key exit prompt.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

// シーン管理のベースクラス.
public partial class SceneController : MonoBehaviour
{
	// アセットバンドル設定(ダウンロードするシーンのみ）.
	[SerializeField]
	private bool doDownload = false;
	/// <summary>
	/// Played by Start and by the parameterless PlayBGM.
	/// </summary>
	[SerializeField]
	protected SoundConfig.BGM bgm = SoundConfig.BGM.None;
	/// <summary>
	/// Awake folds this into doDownload, so a download happens only when a group other than
	/// NotGroup is chosen and doDownload is ticked.
	/// </summary>
	[SerializeField]
	private DownloadGroup downLoadGroup = DownloadGroup.NotGroup;
	/// <summary>
	/// Added in Awake when downloading; Start puts it at index 0 of units, and ExecDownload later
	/// removes it from units and destroys it.
	/// </summary>
	private DownloadUnit downloadUnit = null;
	/// <summary>
	/// Loading UI shown by ExecDownload while the download is unfinished; created at most once per
	/// controller and reused.
	/// </summary>
	private LoadingController dlCtrl = null;

	// シーン実行ユニット.
	protected UnitBehaviour[] units;

	// API通信管理.
	protected ApiRequest apiRequest;
	/// <summary>
	/// Set when the player picks retry in the network or timeout popup; on the next successful
	/// result it lets a ContinuousRequest stored in the event data be sent, and it is cleared once
	/// that happens.
	/// </summary>
	private bool continuousRequest = false;

	// Footerオブジェクト.
	protected Footer footerObject = null;
	// Headerオブジェクト.
	protected Header headerObject = null;
	// WindowMaskオブジェクト.
	protected GameObject windowMaskObject = null;
	// 共通Popupオブジェクト.
	private GameObject commonPopupInstance = null;
	// 個別Popupオブジェクト.
	private GameObject specificPopupInstance = null;
	// ローディングアイコンオブジェクト.
	private LoadingIconController loadingCtrl = null;
	// UIScaler.
	private UIRootScale rootScale = null;

	// Androidの戻るキー処理用.
	private static GameObject exitPopup = null;

	// UIScaler.
	protected UIRootScale RootScale {
		get {
			// Caches the first UIRootScale found; while none exists, the search is repeated on
			// each access.
			return this.rootScale ?? (this.rootScale = GameObject.FindObjectOfType<UIRootScale>());
		}
	}

	// 指定Rootレイヤー元に配置されている最大深度のWidgetを探し、深度を割り当てる.
	public static void ResetPanelDepthInScene() {
		// Does nothing when no active object named UI Root exists; otherwise the root's UIPanel is
		// handed to UIUtility.OrderSetting.
		GameObject obj = GameObject.Find ("UI Root");
		if (obj) {
			UIPanel panel = obj.GetComponent<UIPanel> ();
			UIUtility.OrderSetting (panel);
		}
	}

	//=========================================================================
	// unity event.
	//=========================================================================

	protected virtual void Awake() {
		// ゲームを開始してから一度もロードが走ってない場合は一度ロードさせる.
		if (SaveData.I.UserID == 0) {
			// A UserID of 0 is taken to mean nothing has been loaded yet, so the save is read once
			// before anything else uses it.
			SaveData.I.Load();
		}

		// Title起動時はデータの初期化す.
		if (Application.loadedLevel == 0) {
			// ゲーム起動後にログ無しで起動した場合はHashを削除.
			UserManager.I.ResetLoginHash();

			// 開始シーンで残ってはいけないObjNAMEのものを削除する.
			foreach (SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES value in Enum.GetValues(typeof(SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES))) {
				// GameObject.Find returns only one active object per name, so at most one leftover
				// per enum name is removed here; Destroy takes effect at the end of the frame.
				if (GameObject.Find (value.ToString ())) {
					Destroy (GameObject.Find (value.ToString ()));
				}
			}
		}

		// From here on, NGUI atlases load their textures through TextureDownloaderNGUI.GetTexture.
		UIAtlas.TextureLoader = TextureDownloaderNGUI.GetTexture;

		InitDebugLog();

		// ローディングアイコン読み込み.
		SetLoadingIcon();

		// CRI初期化（音がいらないシーンでも使うので）.
		InitializeCriWare();

		// Created in Awake so that derived Awake code and the PreRequest calls in Start can add to
		// it before Start decides whether to send; it is named after the loaded scene.
		apiRequest = CreateDefaultApiRequest ();
		// Download stays off unless a group is chosen, even when doDownload is ticked in the
		// Inspector.
		doDownload = downLoadGroup != DownloadGroup.NotGroup && doDownload;
		if (doDownload) {
			// The DownloadUnit is added at runtime and is kept out of Start's unit search; Start
			// inserts it into units itself.
			downloadUnit = gameObject.AddComponent<DownloadUnit> ();
			downloadUnit.SetDownloadGroup ((int)downLoadGroup);
			downloadUnit.IsAutoRequest = true;
		}
	}

	protected virtual void OnEnable() {
	}

	protected virtual void OnDisable() {
	}

	/// <summary>
	/// The sound system is built from a prefab only when no SoundManager instance exists yet, so
	/// entering another scene does not create a second one.
	/// </summary>
	private void InitializeCriWare() {
		if (SoundManager.I == null) {
			UnityEngine.Object loadObject = Resources.Load ("Prefab/Common/SoundInitializer");
			GameObject gameObject = (GameObject)Instantiate (loadObject);
			gameObject.name = "SoundInitializer";
		}
		// Local voices are loaded in every scene, including scenes without BGM.
		VoiceManager.I.LoadLocalVoice ();
	}

	protected virtual void Start() {
		// Mask, header and footer are set up here rather than in Awake; the footer is handed
		// apiRequest, which Awake has already created.
		SetWindowMask();
		SetHeader();
		SetFooter();

		// Plays the Inspector BGM each time a scene starts.
		PlayBGM (this.bgm);

		// FPS設定.
		Application.targetFrameRate = 30;

		if (doDownload) {
			// Deactivating this object hides its own components, including the new DownloadUnit,
			// from FindObjectsOfType, which returns only active objects; the toggle also runs
			// OnDisable and OnEnable on this object's components.
			gameObject.SetActive (false);
			List<UnitBehaviour> unitList = new List<UnitBehaviour> (FindObjectsOfType<UnitBehaviour> ());
			gameObject.SetActive (true);
			// Putting the DownloadUnit at index 0 is what lets ExecDownload strip it later by
			// skipping the first element.
			unitList.Insert (0, downloadUnit);
			units = unitList.ToArray ();
		} else {
			// Without a download, units holds every active UnitBehaviour in the scene, including
			// any on this object.
			this.units = FindObjectsOfType<UnitBehaviour>();
		}
		if (this.apiRequest != null) {
			// The controller's PreRequest runs before any unit's, and all of them run before the
			// result handler is attached.
			this.PreRequest(this.apiRequest);
			foreach(UnitBehaviour unit in units) {
				// Destroyed units are skipped here and in every later loop over units.
				if(unit) {
					unit.PreRequest(this.apiRequest);
				}
			}
			this.apiRequest.ResultReceived += this.OnResultReceived;
			// When nothing was queued, no request is sent, the units stay enabled and OnJsonParsed
			// is not called from here.
			if (!this.apiRequest.IsEmpty) {
				// リクエスト送信
				this.SendRequests();
			}
		}
	}

	// APIリクエスト送信
	protected bool SendRequests() {
		// Returns false only when there is no request; otherwise it returns true as soon as
		// sending starts, not when it finishes.
		if (this.apiRequest == null) {
			return false;
		}
		this.ShowLoadingIconAnime ();
		foreach(UnitBehaviour unit in units) {
			if(unit) {
				// Units and this component are disabled for the whole request, which stops their
				// Update calls; only the success path of OnResultReceived enables them again.
				unit.enabled = false;
			}
		}
		base.enabled = false;
		// Disabling this component does not stop a coroutine it starts, so the request keeps
		// running.
		base.StartCoroutine(this.apiRequest.SendRequests());
		return true;
	}

	// APIレスポンスが不正な状態かどうか
	protected bool InvalidResponse {
		// Set to true whenever OnResultReceived handles a failed result.
		get;
		private set;
	}

	/**
	 * API通信前にAPIRequestを操作したい場合にオーバーライドして使用します.
	 * @param request 操作対象の通信パラメータ
	 */
	protected virtual void PreRequest(ApiRequest request)
	{
	}

	// 共通のAPIRequestを使用して通信する場合はこの関数を使って初期化します.
	protected ApiRequest CreateDefaultApiRequest ()
	{
		// The request is named after the scene that is currently loaded.
		return new ApiRequest(Application.loadedLevelName);
	}

	protected virtual void OnApplicationPause(bool pauseStatus) {
		// On pausing, the save is written and a stamina notification is scheduled; on resuming,
		// the pending notification is removed.
		if (pauseStatus) {
			// 中断時にセーブ.
			SaveData.I.Save();
			//バックグラウンドに移行するとき
			LocalNotificationManager.NotifyStaminaFill();
		} else {
			//バックグラウンドから復帰するとき
			LocalNotificationManager.I.RemoveStaminaFillNotify();
		}
	}

	/**
	 * タイトル画面にフェードアウトしながら遷移
	 */
	private IEnumerator GoToTopWithFade() {
		// Fades out over 0.3 seconds and waits frame by frame until the fade ends before loading
		// the top scene.
		FadeController.FadeOut (0.3f, false);
		while (FadeController.IsExecFade ()) {
			yield return null;
		}
		GameSceneController.loadTopScene ();
	}

	/**
	 * ApiRequestのResult受け取り処理.
	 * @param e 通信結果
	 */
	protected virtual IEnumerator OnResultReceived(ApiRequest.ReceiveEvent e)
	{
		// A failed result ends in this branch: it picks an error popup, marks the response invalid
		// and returns without enabling the units that SendRequests disabled.
		if(!e.IsResult) {
			HideLoadingIconAnime ();

			// When ErrorPopup is set, the request is retried at once and none of the popups below
			// are built.
			if (e.ErrorPopup) {
				// エラーポップアップ.
				e.Retry ();
			} else {
				CreatePopupParam param = new CreatePopupParam ();
				param.titleFont = EScriptPopupFont.Yugasou;
				param.titleColor = ScriptPopupController.TextColor.White;
				param.titleFontSize = 28;
				param.titleSpaceX = -3;
				param.bodyFontSize = 20;
				param.bodySpaceY = 8;
				param.showIcon = true;
				param.topAnchorOffset = -168;
				param.bottomAnchor = -200;

				CreatePopupParam paramBtn = new CreatePopupParam ();
				paramBtn.titleFont = EScriptPopupFont.Yugasou;
				paramBtn.titleColor = ScriptPopupController.TextColor.Black;
				paramBtn.titleFontSize = 28;
				paramBtn.titleSpaceX = -3;
				paramBtn.bodyFontSize = 20;
				paramBtn.bodySpaceY = 8;
				paramBtn.showIcon = true;
				paramBtn.topAnchorOffset = -95;
				paramBtn.bottomAnchor = -127;

				CreatePopupParam paramBtn2 = new CreatePopupParam ();
				paramBtn2.titleFont = EScriptPopupFont.Yugasou;
				paramBtn2.titleColor = ScriptPopupController.TextColor.White;
				paramBtn2.titleFontSize = 28;
				paramBtn2.titleSpaceX = -3;
				paramBtn2.bodyFontSize = 20;
				paramBtn2.bodySpaceY = 8;
				paramBtn2.showIcon = true;
				paramBtn2.topAnchorOffset = -95;
				paramBtn2.bottomAnchor = -127;

				bool isBack = false;
				bool isRetry = false;
				string errorMessage = "";
				// Only the last response in the batch is inspected for a server error; earlier
				// ones are passed over.
				IEnumerator<ApiRequest.Response> errorResponseEnumerator = e.GetResponseEnumerator ();
				// With no enumerator, no popup is shown at all; only the flags at the end of this
				// branch are set.
				if (errorResponseEnumerator == null) {
					// 対象要素なし.
				} else {
					ApiRequest.Response errorResponse = null;
					while (errorResponseEnumerator.MoveNext ()) {
						errorResponse = errorResponseEnumerator.Current;
					}
					if (errorResponse != null && errorResponse.IsError) {
						// フォーマットエラー.
						JsonData jsonData;
						if (errorResponse.TryGetJsonData (out jsonData)) {
							// status_code is compared as text; 600 and 601 look at
							// display_category, 602 looks at error_code, and any other code shows
							// nothing here.
							switch (jsonData ["status_code"].ToString ()) {
							case "600":
							case "601":
								// int.Parse throws on non-numeric text and nothing here catches
								// it. Only 20000 is handled: it sets a message and isRetry, which
								// later skips the reload popup, so status 601 with category 20000
								// and an empty Title ends in titleInternalError with that message.
								switch (int.Parse (jsonData ["display_category"].ToString ())) {
								case 20000:
									errorMessage = "アップデート中です";
									isRetry = true;
									break;
								}
								break;
							case "602":
								switch (int.Parse (jsonData ["error_code"].ToString ())) {
								case 71001:
									{// BAN
										errorMessage = jsonData ["message"].ToString ();
										// The popup's UIPanel is raised to depth 50; its button
										// loads the Start scene, hides the loading icon and clears
										// any running tutorial script.
										var tmp = GameUtility.FindChildComponent<UIPanel> (PopupUtility.ShowSmallOkPopup ("ok", "", errorMessage, ScriptPopupController.TextColor.Black, ScriptPopupController.TextColor.Black,
											              popupButton => {
												FadeController.loadScene(GameScene.EScene.Start.ToString());
												this.HideLoadingIconAnime ();
												// 終了処理.
												if(TutorialEngine.I) {
													TutorialEngine.I.ClearCurrentScript();
												}
										}, 9999, -1), "ScriptPopupPanel");
										tmp.depth = 50;
									}
									break;
								case 12002:
									{// クレジット不足.
										errorMessage = jsonData ["message"].ToString ();
										// Close fades to the Maintenance scene and clears the
										// tutorial script; Button_1 only opens a store URL in the
										// browser.
										DisplayablePopupButtonGroup buttonGroup = new DisplayablePopupButtonGroup(
											new DisplayablePopupButton(ScriptPopupButton.Close, (button) => {
												FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Maintenance, 0.3f, true);
												// 終了処理.
												if(TutorialEngine.I) {
													TutorialEngine.I.ClearCurrentScript();
												}
											}),
											new DisplayablePopupButton(ScriptPopupButton.Button_1, (button) => {
												Application.OpenURL("https://play.google.com/store?hl=ja");
											})
										);
										var tmp = GameUtility.FindChildComponent<UIPanel> (PopupUtility.ShowResponseErrorPopup (0, 0, errorMessage, 9998,
											              buttonGroup, false), "ScriptPopupPanel");
										tmp.depth = 50;
									}
									break;
								case 13000:
									{// クレジット不足.
										errorMessage = jsonData ["message"].ToString ();
										// Its button returns to the Start scene, the same popup
										// path as display_category 70000 below.
										var tmp = GameUtility.FindChildComponent<UIPanel> (PopupUtility.ShowErrorPopup (70000, 13000, errorMessage,
											              (button) => {
												FadeController.loadScene(GameScene.EScene.Start.ToString());
										}, 9998), "ScriptPopupPanel");
										tmp.depth = 50;
									}
									break;
								default:
									// For any other error_code the choice falls to
									// display_category, again compared as text; other categories
									// show nothing here.
									switch (jsonData ["display_category"].ToString ()) {
									case "70000":
										{
											errorMessage = jsonData ["message"].ToString ();
											var tmp = GameUtility.FindChildComponent<UIPanel> (PopupUtility.ShowErrorPopup (70000, 13000, errorMessage,
												              (button) => {
													FadeController.loadScene(GameScene.EScene.Start.ToString());
											}, 9998), "ScriptPopupPanel");
											tmp.depth = 50;
										}
										break;
									case "10000":
									case "16000":
									case "13000":
										{
											errorMessage = jsonData ["message"].ToString ();
											// Close goes to Maintenance as in the 12002 case;
											// Button_1 wipes the local save and the login hash
											// before restarting at the Start scene.
											DisplayablePopupButtonGroup buttonGroup = new DisplayablePopupButtonGroup(
												new DisplayablePopupButton(ScriptPopupButton.Close, (button) => {
													FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Maintenance, 0.3f, true);
													// 終了処理.
													if(TutorialEngine.I) {
														TutorialEngine.I.ClearCurrentScript();
													}
												}),
												new DisplayablePopupButton(ScriptPopupButton.Button_1, (button) => {
													// ゲームデータ削除
													SaveData.I.Remove();
													UserManager.I.ResetLoginHash();
													GameSceneController.loadStartScene();
												})
											);
											var tmp = GameUtility.FindChildComponent<UIPanel> (PopupUtility.ShowResponseErrorPopup (0, 0, errorMessage, 9999,
												              buttonGroup, false), "ScriptPopupPanel");
											tmp.depth = 50;
										}
										break;
									}
									break;
								}
								break;
							}
						}
					}
					// A server message picked in the switch wins; otherwise the event's own
					// message is used.
					if (errorMessage == "") {
						errorMessage = e.ErrorMessage;
					}
					// These popups are chosen by e.Code and whether Title is empty, and can appear
					// in addition to one already shown by the switch above.
					if (e.Title == "") {
						// Code 600 sends the player to the Maintenance scene from the Close
						// button.
						if (e.Code == "600" && !isBack) {
							e.Title = "500：メンテナンス情報";
							DisplayablePopupButtonGroup buttonGroup = new DisplayablePopupButtonGroup(
								new DisplayablePopupButton(ScriptPopupButton.Close, (button) => {
									HideLoadingIconAnime();
									FadeController.loadScene(GameScene.EScene.Maintenance.ToString());
									// 終了処理.
									if (TutorialEngine.I) {
										TutorialEngine.I.ClearCurrentScript ();
									}
								})
							);
							GameUtility.FindChildComponent<UIPanel> (PopupUtility.ShowResponseErrorPopup (0, 0, errorMessage, 403, buttonGroup, false), "ScriptPopupPanel").depth = GameConfig.CommonPopupDepth;
						} else if ((e.Code == "601" || e.Code == "602") && !isRetry && !isBack) {
							e.Title = "400/500：リロード";
							DisplayablePopupButtonGroup buttonGroup = new DisplayablePopupButtonGroup(
								new DisplayablePopupButton(ScriptPopupButton.Close, (button) => {
									e.Retry ();
								})
							);
							GameUtility.FindChildComponent<UIPanel> (PopupUtility.ShowResponseErrorPopup (0, 0, errorMessage, 403, buttonGroup, false), "ScriptPopupPanel").depth = GameConfig.CommonPopupDepth;
						} else if (e.Code == "1") {
							// アプリケーションエラー.
							// 通信エラー. エラーメッセージ = ネットワーク通信に失敗しました
							e.Title = "100：ネットワーク通信に失敗しました";
							// Code 1 shows a fixed connection message instead of errorMessage; its
							// retry also sets continuousRequest, so a follow-up request can be
							// sent after the retried one succeeds.
							string message = @"インターネットが接続されていません。通信状況をご確認いただき、再送信してください。";

							DisplayablePopupButtonGroup buttonGroup = new DisplayablePopupButtonGroup(
								new DisplayablePopupButton(ScriptPopupButton.Close, (button) => {
									e.Retry();
									this.continuousRequest = true;
								}),
								new DisplayablePopupButton(ScriptPopupButton.Button_1, (button) => {
									FadeController.loadScene(GameScene.EScene.Start.ToString());
								})
							);
							GameUtility.FindChildComponent<UIPanel> (PopupUtility.ShowResponseErrorPopup (0, 0, message, 404, buttonGroup, false), "ScriptPopupPanel").depth = GameConfig.CommonPopupDepth;
						} else {
							// Any other code falls back to titleInternalError with the chosen
							// message.
							titleInternalError(errorMessage);
						}
					} else {
						// When Title is already set, only code 0 gets its own popup; every other
						// code goes to titleInternalError.
						if (e.Code == "0") {
							// タイムアウト.
							e.Title = "101：タイムアウト";

							// The default wait message is used only when neither the server nor
							// the event supplied one.
							if (errorMessage == "") {
								errorMessage = @"
20～30秒待ってから、再送信ボタンを押してください。";
							}
							DisplayablePopupButtonGroup buttonGroup = new DisplayablePopupButtonGroup(
								new DisplayablePopupButton(ScriptPopupButton.Close, (button) => {
									e.Retry();
									this.continuousRequest = true;
								}),
								new DisplayablePopupButton(ScriptPopupButton.Button_1, (button) => {
									GameSceneController.loadStartScene();
								})
							);
							GameUtility.FindChildComponent<UIPanel> (PopupUtility.ShowResponseErrorPopup (0, 0, errorMessage, 404, buttonGroup, false), "ScriptPopupPanel").depth = GameConfig.CommonPopupDepth;
						} else {
							titleInternalError (errorMessage);
						}
					}
				}
			}
			// Reached by every failed result, including the case retried at once through
			// ErrorPopup.
			this.InvalidResponse = true;
			this.SetLoadEnable (true);
			yield break;
		}
		// 応答の"user"(ユーザー情報)を反映.
		if (e.UserStatus != null) {
			// User data from the result is applied before the per-path responses are parsed.
			UserManager.I.SetUser(e.UserStatus);
			UserStatusManager.I.SetUserStatus(e.UserStatus);
		}
		// Each response in the batch goes through ProcResponse; a false return, for a bad or
		// unknown response, does not stop the loop.
		for (IEnumerator<ApiRequest.Response> responseEnumerator = e.GetResponseEnumerator(); responseEnumerator.MoveNext();) {
			ApiRequest.Response response = responseEnumerator.Current;
			if(!this.ProcResponse(response)) {
			}
		}

		// 追加リクエストがあれば処理.
		if (this.continuousRequest) {
			// The follow-up is read from the event data under the ContinuousRequest key; when none
			// is there, the flag stays set and the normal path continues.
			ApiRequest cntRequest = e.Data.GetData<object>("ContinuousRequest") as ApiRequest;
			if (cntRequest != null) {
				// リクエスト送信
				LoadingMessageController loadingMessageController = UIUtility.findChild<LoadingMessageController> (this.commonPopupInstance, "LoadingMessage");
				if (loadingMessageController) {
					loadingMessageController.setWord ("通信中です。お待ち下さい。");
				}
				// Returns right after starting the follow-up, so the units stay disabled and
				// OnJsonParsed is not reached on this pass.
				this.StartCoroutine(cntRequest.SendRequests());
				this.continuousRequest = false;
				yield break;
			}
		}

		// The loading icon is shown again while other requests and any download are awaited.
		this.ShowLoadingIconAnime ();
		foreach(UnitBehaviour unit in units) {
			if(unit) {
				unit.enabled = true;
			}
		}
		// Units and this component run again before the waits below, so their Update resumes while
		// other requests finish.
		this.enabled = true;
		// ジャンル別通信待ち.
		yield return StartCoroutine(e.WaitOtherRequest());
		// A downloading scene shows its download and drops its DownloadUnit before the units run.
		yield return this.ExecDownload();

		// Runs last, after the DownloadUnit has left units, so OnRequestCompleted reaches only the
		// scene's own units; the DownloadUnit already got its call in ExecDownload.
		this.OnJsonParsed();
	}

	// レスポンスのパース処理.
	// 戻り値: true=データとして取得成功, false=response不正
	// ※シームレスリロードせずにシーンに戻ってきた場合も使われます.
	// リクエストを送信していない場合にも各responseに空が入って呼ばれます.
	protected virtual bool ProcResponse(ApiRequest.Response response)
	{
		// パスごとに担当マネージャーのパース処理へ渡す(パース処理の例外はresponse不正として扱う).
		JsonData data;
		// Missing JSON or an error response returns false before any manager is touched.
		if (!response.TryGetJsonData(out data) || response.IsError) {
			return false;
		}
		try {
			// Paths must match exactly; some paths feed two managers in order, and any path not
			// listed returns false.
			switch (response.method) {
			case "/user/person/rank_name":						UserStatusManager.I.UpdateUserRank(data); break;
			case "/user/person/house_rank_name":				UserStatusManager.I.UpdateHouseRank(data); break;
			case "/user/character/chat_point":					UserStatusManager.I.SetChatPoint(data); break;
			case "/user/character/voice_get_ratio":				UserStatusManager.I.SetVoiceRatio(data); break;
			case "/user/character/get_character":				CharacterManager.I.SetCharacterId(data); break;
			case "/user/character/get_all":						CharacterDataManager.I.SetCharacterData(data); break;
			case "/user/character/set_character":				CharacterDataManager.I.RegistCharacter(data); break;
			case "/user/character/message":						CharacterMessageManager.I.SetCharacterMessage(data); break;
			case "/user/character/get_letter_list":				MailDataManager.I.setMailList(data); break;
			case "/user/character/send_chara_letter_to_me":		MailDataManager.I.setMailSendResult(data); break;
			case "/user/infomation/banner":						BannerManager.I.SetBanner(data); break;
			case "/user/infomation/news":						NewsManager.I.SetNews(data); break;
			case "/user/popup/promotion":						PromotionManager.I.SetPopup(data); PopupPromotionManager.I.SetPopup(data); break;
			case "/user/social/check_loginbonus":				LoginBonusManager.I.SetLoginBonusData(data); break;
			case "/user/notification/get_active_message_list":	LocalNotificationManager.I.SetStaminaNotifyText(data); break;
			case "/user/person/recieveboxcount":				ReceiptBoxManager.I.SetNotReceiveCount(data); PresentManager.I.SetPresentInfo(data); break;
			case "/user/person/avatar_recieveboxcount":			ReceiptBoxManager.I.SetAvatarNotReceiveCount(data); break;
			case "/user/person/rank_list":						RankManager.I.SetSelfRankList(data); break;
			case "/user/person/house_rank_list":				RankManager.I.SetHouseRankList(data); break;
			case "/user/stock/get_list":						ReceiptBoxManager.I.SetReceiptBoxItem(data); break;
			case "/user/stock/receive":							ReceiptBoxManager.I.SetReceiveBoxItem(data); break;
			case "/user/stock/discard":							ReceiptBoxManager.I.SetDiscardBoxItem(data); break;
			case "/user/stock/sell":							ReceiptBoxManager.I.SetSellBoxItem(data); break;
			case "/user/sign/get_user_info":					DataImportManager.I.SetImportInfo(data); MailAddressManager.I.setEmailData(data); break;
			case "/user/sign/get_transfer_user":				DataImportManager.I.SetImportUser(data); break;
			case "/user/sign/transfer":							DataImportManager.I.SetUserImport(data); break;
			case "/user/sign/set_password":						DataImportManager.I.SetPasswordSetResult(data); break;
			case "/user/bbs/get_message":						BoardDataManager.I.SetBoardData(data); break;
			case "/story/play/get_info":						StoryLoadMapManager.I.SetStoryLoadMapData(data); break;
			case "/story/play/load":							StoryLoadHandler.SetStoryData(data); break;
			case "/story/route/get_active":						StoryRouteManager.I.RegistActiveRoute(data); break;
			case "/story/route/get_list":						StoryRouteManager.I.SetStoryRouteMapData(data); break;
			case "/story/route/set_active":						StoryRouteManager.I.RegistStoryRoute(data); break;
			case "/story/mission/get_current":					MypageMissionCurrentManager.I.RegistMissionType(data); break;
			case "/story/mission/start":						MissionStartManager.I.setMissionData(data); break;
			case "/story/load/get_diagnosis_questions":			DiagnosisQuestionManager.I.SetDiagnosisData(data); break;
			case "/dlc/version/get_list":						DownloadManager.I.RegistDownloadFileVersion(data); break;
			case "/publish/setting/get_publish_flag":			FriendDataManager.I.setPublishFlag(data); break;
			case "/mate/friend/get_list":						FriendDataManager.I.setFriendList(data); break;
			case "/mate/friend/get_candidate_list":				FriendDataManager.I.setCandidateList(data); break;
			case "/mate/friend/search":							FriendDataManager.I.setIDSearchResult(data); break;
			case "/mate/request/get_pending_list":				FriendDataManager.I.setRequestList(data); break;
			case "/mate/request/get_wait_accept_list":			FriendDataManager.I.setWaitingList(data); break;
			case "/mate/request/get_count":						FriendRequestManager.I.SetRequestInfo(data); break;
			case "/mate/friend/greet":							GreetManager.I.GreetEnd(data); break;
			case "/campaign/hunt/check":						CampaignManager.I.SetCampaignCheck(data); break;
			case "/campaign/hunt/entry":						CampaignManager.I.SetCampaignEntry(data); break;
			case "/chat/boys/check_occurrence":					DevilChatDataManager.I.SetDevilChatCheck(data); break;
			case "/chat/boys/get_chat":							DevilChatDataManager.I.SetDevilChatData(data); break;
			case "/chat/heroine/check_occurrence":				DevilChatDataManager.I.SetDevilHeroineChatCheck(data); break;
			case "/chat/heroine/get_chat":						DevilChatDataManager.I.SetDevilHeroineChatData(data); break;
			case "/battle/dance/get_chara_comment":				BattleDataManager.I.SetCharaComment(data); break;
			case "/battle/dance/enjoy_bonus_chance":			BattleDataManager.I.SetBattleResult(data); break;
			case "/gacha/collection/get_list":					GachaManager.I.SetGachaListData(data); break;
			case "/item/self/get_list":							UserItemsManager.I.SetItemsData(data); break;
			case "/item/self/use_diamond":						MissionController.useDiamondParamResult(data); break;
			case "/shop/payment/get_purchase_history":			UserItemsManager.I.SetPurchaseHistory(data); break;
			case "/shop/payment/get_diamond_num":				UserItemsManager.I.SetDiamondData(data); break;
			case "/shop/payment/get_list":						ShopManager.I.SetShopDia(data); break;
			case "/shop/top/get_list":							ShopManager.I.SetShopNotice(data); break;
			case "/shop/item/get_list":							ShopManager.I.SetShopItem(data); break;
			case "/shop/avatar/get_list":						ShopManager.I.SetShopAvatar(data); break;
			case "/shop/stamp/get_list":						ShopManager.I.SetShopStamp(data); break;
			case "/shop/item/buy":								ShopManager.I.ResponseItemBuy(data); break;
			case "/shop/avatar/buy":							ShopManager.I.ResponseAvatarItemBuy(data); break;
			case "/shop/stamp/buy":								ShopManager.I.ResponseStampItemBuy(data); break;
			case "/album/illustration/get_list":				AlbumDataManager.I.setIllustData(data); break;
			case "/album/story/get_list":						AlbumDataManager.I.setStoryData(data); break;
			case "/album/live2d/get_list":						AlbumDataManager.I.setLive2DData(data); break;
			case "/album/live2d/get_dress_info":				AlbumDataManager.I.setLive2DDressInfo(data); break;
			case "/album/voice/get_list":						AlbumDataManager.I.setVoiceData(data); break;
			case "/album/voice/get_battle_list":				AlbumDataManager.I.setLessonVoiceAcquiredData(data); break;
			case "/avatar/self/create":							AvatarManager.SetAvatar(data); break;
			case "/avatar/self/item_info_all":					AvatarManager.I.SetItemInfo(data); break;
			// The closet and coordinate handlers also receive the request parameters along with
			// the data.
			case "/avatar/self/closet_item_get":				AvatarManager.I.SetItems(response.@params, data); break;
			case "/avatar/self/category_item_get":				AvatarManager.I.RegistCategoryItemMaster(data); break;
			case "/avatar/self/category_get":					AvatarManager.I.RegistCategoryMaster(data); break;
			case "/avatar/self/parts_get":						AvatarManager.I.RegistPartsMaster(data); break;
			case "/avatar/self/snap_post":						AvatarManager.I.ResponseSnapPost(data); break;
			case "/avatar/self/coordinate_add":					AvatarManager.I.ResponseCoordinateAdd(data); break;
			case "/avatar/self/coordinate_get":					AvatarManager.I.ResponseCoordinateGet(response.@params, data); break;
			case "/avatar/self/closet_item_puton":
			case "/avatar/self/closet_item_putoff":
			// These three paths share one handler, which gets the whole response rather than
			// parsed data.
			case "/avatar/self/closet_item_sell":				AvatarManager.ResponseResult(response); break;
			case "/avatar/house/create":						HouseAvatarManager.SetHouseAvatar(data); break;
			case "/avatar/house/closet_item_get":				HouseAvatarManager.I.SetItems(response.@params, data); break;
			case "/avatar/house/house_area_get":				HouseAvatarManager.I.RegistHouseAreaMaster(data); break;
			case "/avatar/house/category_get":					HouseAvatarManager.I.RegistHouseCategoryMaster(data); break;
			case "/avatar/house/item_info_get":					HouseAvatarManager.I.RegistHouseCategoryItemMaster(data); break;
			case "/avatar/house/closet_item_sell":				HouseAvatarManager.I.SetResultSell(data); break;
			case "/avatar/house/get_message_board":				HouseBoardDataManager.I.SetBoardData(data); break;
			default: return false;
			}
		} catch (Exception e) {
			// A throwing handler is logged with its path and counted as a bad response; a manager
			// already called earlier in the same case keeps what it set.
			Debug.LogError(response.method + ": " + e.Message);
			return false;
		}
		return true;
	}

	protected virtual void OnJsonParsed() {
		foreach(UnitBehaviour unit in units) {
			if(unit) {
				// Called once per successful result, after all responses were parsed into the
				// managers.
				unit.OnRequestCompleted();
			}
		}
	}

	protected virtual void Update() {
		// Android only, and only while no exit popup is open and no web view exists; GetKey stays
		// true every frame while Escape is held, and the exitPopup check keeps a second popup from
		// opening.
		if (Utility.IsExecAndroid () && !exitPopup && Input.GetKey (KeyCode.Escape) && !GameObject.FindObjectOfType (typeof(WebViewObject))) {
			string btn2 = "quit";
			string body = "アプリを終了しますか？";
			int topAnchorOffset = 0;
			int bottomAnchor = 0;
			exitPopup = PopupUtility.ShowSmallYesNoPopup (btn2, "", body,
				(ScriptPopupController.TextColor)topAnchorOffset, (ScriptPopupController.TextColor)bottomAnchor,
				popupButton => {
					if (popupButton == ScriptPopupButton.Yes) {
						GameUtility.Quit ();
					}
			}, 9999);
			exitPopup.GetComponent<ScriptPopupController> ().UnscaledTime = true;
			// With a tutorial overlay present, the popup panel and its blocker move to the
			// Tutorial layer with sorting orders 50 and 49, so the blocker sits just under the
			// panel.
			if (GameObject.Find ("generated_tutorial_overlay")) {
				int tutorialLayer = LayerMask.NameToLayer ("Tutorial");
				GameObject popupPanel = exitPopup.transform.FindChild ("ScriptPopupPanel").gameObject;
				popupPanel.layer = tutorialLayer;
				popupPanel.GetComponent<UIPanel> ().sortingOrder = 50;
				GameObject scriptBlock = exitPopup.transform.FindChild ("ScriptBlock").gameObject;
				scriptBlock.layer = tutorialLayer;
				scriptBlock.GetComponent<UIPanel> ().sortingOrder = 49;
			}
		}
		// exitPopup is static and shared by every scene controller. Once the popup is destroyed,
		// Unity's overloaded check treats it as false and the field is reset to a real null; while
		// the field is already null, this live gameObject stands in and nothing changes.
		if (!(exitPopup ?? this.gameObject))
			exitPopup = null;
	}

	//=========================================================================
	// function.
	//=========================================================================

	//=========================================================================
	// Footer util.
	//=========================================================================

	// Footerの設定.
	private void SetFooter() {
		// Found by object name; a scene without a Footer leaves footerObject null, and every
		// footer helper below then does nothing or returns false.
		GameObject obj = GameObject.Find("Footer");
		if (obj) {
			this.footerObject = obj.GetComponent<Footer>();
			if(this.footerObject) {
				this.footerObject.SetApiRequest(this.apiRequest);
			}
		}
	}
	public Footer GetFooter() {
		return this.footerObject;
	}
	// Footerのアニメ再生開始.
	public void StartFooterAnime() {
		if (this.footerObject) {
			this.footerObject.StartFooterAnime();
		}
	}
	// Footerのアニメ終了.
	public void EndFooterAnime() {
		if (this.footerObject) {
			this.footerObject.EndFooterAnime();
		}
	}
	// Footerアニメ実行中かどうか.
	public bool IsExecFooterAnime() {
		if (!this.footerObject) {
			return false;
		}
		return this.footerObject.IsExecFooterAnime();
	}

	//=========================================================================
	// Header util.
	//=========================================================================

	// Headerの設定.
	private void SetHeader() {
		// Same rule as the footer: without a Header object, the header helpers below do nothing or
		// return false.
		GameObject obj = GameObject.Find("Header");
		if (obj) {
			this.headerObject = obj.GetComponent<Header>();
		}
	}
	public Header GetHeader() {
		return this.headerObject;
	}
	// Headerのアニメ再生開始.
	public void StartHeaderAnime() {
		if (this.headerObject) {
			this.headerObject.StartHeaderAnime();
		}
	}
	// Headerのアニメ終了.
	public void EndHeaderAnime() {
		if (this.headerObject) {
			this.headerObject.EndHeaderAnime();
		}
	}
	// Headerアニメ実行中かどうか.
	public bool IsExecHeaderAnime() {
		if (!this.headerObject) {
			return false;
		}
		return this.headerObject.IsExecHeaderAnime();
	}

	//=========================================================================
	// WindowMask util.
	//=========================================================================

	// WindowMaskの生成.
	private void SetWindowMask() {
		// Created once per controller and placed under UI Root's Camera at zero position and unit
		// scale; Instantiate gives the copy a clone suffix, so it is renamed to WindowMask.
		if (this.windowMaskObject == null) {
			UnityEngine.Object loadObject = Resources.Load ("Prefab/Common/WindowMask");
			this.windowMaskObject = Instantiate (loadObject, Vector3.zero, Quaternion.identity) as GameObject;

			GameObject rootObject = GameObject.Find ("UI Root");
			// Needs an active object named UI Root with a child named Camera before the mask can
			// be placed.
			rootObject = rootObject.transform.FindChild ("Camera").gameObject;

			if (this.windowMaskObject && rootObject) {
				this.windowMaskObject.transform.parent = rootObject.transform;
				this.windowMaskObject.transform.localScale = new Vector3 (1, 1, 1);
				this.windowMaskObject.transform.localPosition = new Vector3 (0, 0, 0);

				this.windowMaskObject.name = "WindowMask";
			}
		}
	}

	//=========================================================================
	// LoadingIcon util.
	//=========================================================================

	// LoadingIconの生成.
	private void SetLoadingIcon() {
		// Loaded once, parented under UI Root, hidden, and registered with LoadingIconManager; the
		// show and hide helpers below work only through that manager.
		if (this.loadingCtrl == null) {
			GameObject iconResource = Resources.Load("LoadingIcon") as GameObject;
			// When the resource is missing, VERIFY fails and no icon is created.
			if (!Utility.VERIFY(iconResource != null)) {
				return;
			}
			GameObject loadObject = GameObject.Find("UI Root");
			GameObject loadingIcon = GameUtility.GameInstantiate(iconResource, "LoadingIcon", loadObject.transform, Vector3.zero, Vector3.one);
			this.loadingCtrl = loadingIcon.GetComponent<LoadingIconController>();
			loadingIcon.SetActive(false);
			LoadingIconManager.I.SetLoadingIconCtrl(this.loadingCtrl);
		}
	}

	// LoadingIconの状態セット.
	public void SetLoadEnable(bool enable) {
		// These loading helpers only forward to LoadingIconManager.
		LoadingIconManager.I.SetLoadEnable(enable);
	}
	// LoadingIconの状態ゲット.
	public bool IsLoadEnable() {
		return LoadingIconManager.I.IsLoadEnable();
	}

	// LoadingIconのアニメ再生開始.
	public void ShowLoadingIconAnime() {
		LoadingIconManager.I.ShowLoadingIconAnime();
	}
	// LoadingIconのアニメ終了.
	public void HideLoadingIconAnime() {
		LoadingIconManager.I.HideLoadingIconAnime();
	}
	// LoadingIconのタップアイコンアニメ再生開始.
	public void ShowLoadingTapIconAnime() {
		LoadingIconManager.I.ShowLoadingTapIconAnime();
	}

	//=========================================================================
	// debug log.
	//=========================================================================

	/**
	 * アプリケーション立ち上げ時のDebug表示on/off確認.
	 */
	public void InitDebugLog() {
		// Adds a DebugLogWindow object only when the debug log manager reports logging as on.
		if (DebugLogManager.I.IsValid ()) {
			var debugLogWindow = new GameObject ();
			debugLogWindow.name = "DebugLogWindow";
			debugLogWindow.AddComponent<DebugLogWindow> ();
		}
	}

	// シーンリロードせずスタートシーンに繊維する
	// タイトル報酬API等の通信後以外は通常シーンロードしてください
	// ローディングUIの関係 ゲームデータをセーブさせない場合は当クラスメソッド使用禁止
	private void LoadStartScene() {
		// 開始シーンで残ってはいけないObjNAMEのものを削除する.
		foreach (SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES value in Enum.GetValues(typeof(SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES))) {
			// Same cleanup as Awake's first-scene branch, run before going to the Start scene.
			if (GameObject.Find (value.ToString ())) {
				Destroy (GameObject.Find (value.ToString ()));
			}
		}
		// The loading icon is hidden both before and after the scene load is requested.
		HideLoadingIconAnime ();
		FadeController.loadScene (GameScene.EScene.Start.ToString ());
		HideLoadingIconAnime ();

		// タイトル報酬時にチュートリアルの中身が表示されてるのでクリア.
		if (TutorialEngine.I) {
			TutorialEngine.I.ClearCurrentScript ();
		}
	}

	// 個別Popupのパラメータ（共通項目を設定したもの）を取得.
	private CreatePopupParam getSpecificPopupParam() {
		// Holds the same values as the first popup parameter set built in OnResultReceived.
		CreatePopupParam param = new CreatePopupParam ();
		param.titleFont = EScriptPopupFont.Yugasou;
		param.titleColor = ScriptPopupController.TextColor.White;
		param.titleFontSize = 28;
		param.titleSpaceX = -3;
		param.bodyFontSize = 20;
		param.bodySpaceY = 8;
		param.showIcon = true;
		param.topAnchorOffset = -168;
		param.bottomAnchor = -200;
		return param;
	}

	//=========================================================================
	// Function.
	//=========================================================================

	/**
	 * ダウンロード処理を実行する
	 */
	private IEnumerator ExecDownload() {
		// Only download scenes have a DownloadUnit; once it is destroyed below, Unity's null check
		// is true, so later results skip this method and units is not trimmed twice.
		if (downloadUnit == null) {
			yield break;
		}
		downloadUnit.enabled = true;
		// The DownloadUnit is enabled and told the request is complete here, before the scene's
		// other units.
		downloadUnit.OnRequestCompleted ();

		// When the download has already finished, no loading UI appears and the unit is simply
		// removed.
		if (downloadUnit.GetLoadRatio () < 1) {
			// ダウンロードがまだ終わってなかった場合.
			HideLoadingIconAnime ();
			FadeController.FadeIn (0.3f);

			// The loading UI is created once and reused; its ratio is reset to 0 on each use.
			if (dlCtrl == null) {
				dlCtrl = LoadingUtility.ShowLoadingUI();
			}

			dlCtrl.enabled = true;
			dlCtrl.SetLoadRatio (0f);

			// The loop ends only when the loading UI itself reports exactly 1; download ratios
			// above 1 are not copied to it.
			while (true) {
				if (dlCtrl && dlCtrl.enabled) {
					if (dlCtrl.GetLoadRatio () == 1f) {
						var tmp = LoadingUtility.FindLoadingInstance ();
						if (tmp != null) {
							Destroy (tmp);
						}
						break;
					}
					if (downloadUnit.GetLoadRatio () <= 1) {
						dlCtrl.SetLoadRatio (downloadUnit.GetLoadRatio ());
					}
				}
				// Yields on every pass, so the download and the loading UI go on between checks.
				yield return null;
			}
			ShowLoadingIconAnime ();
			// The loading icon is shown again and FadeOut runs with a duration of 0.
			FadeController.FadeOut (0f, true);
		}

		UnitBehaviour[] tmpUnits = this.units;
		this.units = null;
		// Drops index 0, where Start put the DownloadUnit: for [Download, A, B], len is 2 and
		// units becomes [A, B].
		int len = tmpUnits.Length - 1;
		this.units = new UnitBehaviour[len];
		Array.Copy (tmpUnits, 1, this.units, 0, len);
		// Destroy removes the component at the end of the frame; the field keeps its reference.
		Destroy (downloadUnit);
		yield break;
	}

	/**
	 * BGM再生.
	 * bgmParameterに割り当てたデータによるBGM再生を実施する
	 */
	public void PlayBGM()
	{
		// Plays the BGM chosen in the Inspector for this scene.
		PlayBGM (this.bgm);
	}

	/**
	 * BGM再生.
	 * @param bgm 再生するBGMの種類
	 */
	public static void PlayBGM(SoundConfig.BGM bgm) 
	{
		SoundManager.I.PlaySound(bgm);
	}

	/**
	 * SE再生.
	 * @param se 再生するSEの種類
	 */
	public static void PlaySE(SoundConfig.SE se)
	{
		SoundManager.I.PlaySound(se);
	}

	/**
	 * ローカルボイス再生.
	 * @param voice 再生するボイスの種類
	 */
	public static void PlayVoice(SoundConfig.LocalVoice voice)
	{
		// The voice is identified to VoiceManager by the name of the enum member.
		VoiceManager.I.PlayVoice(voice.ToString());
	}
}
