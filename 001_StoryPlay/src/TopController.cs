/*
 * Controls the title scene as a per-frame state machine. Awake sets the opening state. Start wires
 * the data-import popup callbacks and boots the tutorial. PreRequest queues character, story and
 * publish-flag calls. Update then goes from opening to asset-bundle download, waits on the load
 * ratio, then shows a publish-consent panel once for non-guests. Next it starts the title voice
 * and BGM, and idles on the title, returning to opening after 30 seconds. Start and import buttons
 * act only in the title-idle state. Data import goes through Idle and Transfer until a popup
 * callback restores it. A debug-build OnGUI menu offers resets and tests.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class TopController : SceneController
{
	private enum ESubTask
	{
		/// <summary>
		/// Does nothing each frame; used while a popup owns input, and left by a popup callback.
		/// </summary>
		ESubTaskIdle,

		ESubTaskOpening,

		ESubTaskLoadAssetBundle,

		ESubTaskLoadAssetBundleEnd,

		ESubTaskSetLGPublishFlag,

		ESubTaskPreUpdate,

		ESubTaskUpdate,

		ESubTaskNextScene,

		ESubTaskTransfer,

		/// <summary>
		/// Only marks the count; it falls to the default case.
		/// </summary>
		ESubTaskNum
	};

	/// <summary>
	/// PlayerPrefs key for the last app version code; SubTaskLoadAssetBundle compares it with 1.
	/// </summary>
	public const string PREFSKEYS_LAST_APPLI_VERSION = "last_appli_version";
	/// <summary>
	/// Seconds on the title before looping back to the opening.
	/// </summary>
	private const float TITLE_MOVIE_TIME = 30.0f;

	/// <summary>
	/// When false, the title timer stops advancing; toggled by the debug IsTaskUpdate.
	/// </summary>
	private bool isSubTaskUpdate = true;
	private ESubTask eSubTask;
	private GameScene.EScene eNextScene;
	private LoadingController ctrl;
	public DownloadUnit loadUnit;
	/// <summary>
	/// Filled with the user ID after parsing and bound to the debug text field.
	/// </summary>
	private string overrideSnsID = string.Empty;
	private AssetUtility assetUtility;
	public GameObject titleLogo;
	public GameObject opening;
	public BoxCollider collider;
	public GameObject adPopup;
	public DataImportPopup dataImport;
	public DataImportConfirmPopup dataImportConfirm;
	private float titleElapsedTime;
	private GameObject popupInstance;
	private GameObject errorPopupInstance;	// 入力エラー用のポップアップ.
	/// <summary>
	/// Saved in PreRequest and reused by the publish-flag coroutines.
	/// </summary>
	private ApiRequest request;
	private GameObject LGPublishSetting;

	/// <summary>
	/// Delay for the debug local notifications, edited through a text field.
	/// </summary>
	private int notifySeconds = 0;

	public void onErrorPopupOk( ScriptPopupButton button )
	{
	}
	
	protected override void Awake()
	{
		base.Awake();

		// A new empty GameObject only hosts the AssetUtility component.
		GameObject lgPublishSettingObj = new GameObject();
		// GameObject.Find only finds active objects, so LGPublishSetting must be active in the
		// scene at load. It is hidden here until consent is needed.
		this.LGPublishSetting = GameObject.Find("LGPublishSetting");
		this.assetUtility = lgPublishSettingObj.AddComponent<AssetUtility>();
		this.LGPublishSetting.SetActive(false);
		this.eSubTask = ESubTask.ESubTaskOpening;
	}

	protected override void Start()
	{
		// Popup callbacks are subscribed once here and decide where the state goes after import.
		this.dataImport.callbackClose += OnDataImportClose;
		this.dataImport.callbackOk += OnDataImportOk;
		this.dataImportConfirm.callbackClose += OnDataImportConfirmNo;
		this.dataImportConfirm.callbackOk += OnDataImportConfirmOk;

		// One warning popup is created up front and reused by every input-error path.
		this.errorPopupInstance = PopupUtility.CreateInputDataWarningPopup();

		if( TutorialEngine.I == null )
		{
			TutorialEngine.BootTutorial();
		}

		// In debug builds, a SkipTutorial pref of "True" destroys the just-booted tutorial engine.
		if (Debug.isDebugBuild && TutorialEngine.I != null && PlayerPrefs.GetString("SkipTutorial", "False").Equals("True"))
		{
			TutorialEngine.I.Destroy ();
		}

		base.Start();

		// ゲーム画面にフェードイン.
		if(enabled)
		{
			FadeController.FadeIn(0.3f);
		}

		VoiceManager.I.LoadAlbumVoice();
	}
	
	protected override void PreRequest(ApiRequest request)
	{
		this.request = request;

		base.PreRequest(request);

		// Queued after the base requests, together with the publish-flag fetch keyed by user ID.
		request.AddPreRequest("/user/character/get_character");
		request.AddPreRequest("/user/character/get_all");
		request.AddPreRequest("/story/play/get_info");
		request.AddPreRequest("/story/route/get_active");

		request.AddPreRequest("/publish/setting/get_publish_flag", new Dictionary<object, object>(){
						{"sns_id", SaveData.I.UserID},
				});
	}

	protected override IEnumerator OnResultReceived(ApiRequest.ReceiveEvent e)
	{
		// Re-yields the base coroutine and then re-enables this component. SubTaskLoadAssetBundle
		// disables it, and a disabled component gets no Update, so the state machine waits at
		// LoadAssetBundleEnd until results arrive.
		IEnumerator core = base.OnResultReceived(e);
		while (core.MoveNext())
		{
			yield return core.Current;
		}
		enabled = true;
	}

	protected override bool ProcResponse(ApiRequest.Response response)
	{
		// A character response triggers another fade-in before the base handles it.
		if ("/user/character/get_character".Equals(response.method))
		{
			// ゲーム画面にフェードイン.
			FadeController.FadeIn(0.3f);
		}
		return base.ProcResponse(response);
	}

	protected override void OnJsonParsed()
	{
		base.OnJsonParsed();

		this.overrideSnsID = SaveData.I.UserID.ToString();
	}

	protected override void Update()
	{
		base.Update();

		// Idle and NextScene are deliberate no-ops; the other states each call one step method.
		switch (eSubTask)
		{
			case ESubTask.ESubTaskIdle:
			{
				break;
			}
			
			case ESubTask.ESubTaskOpening:
			{
				this.SubTaskOpening();
				break;
			}

			case ESubTask.ESubTaskLoadAssetBundle:
			{
				this.SubTaskLoadAssetBundle();
				break;
			}

			case ESubTask.ESubTaskLoadAssetBundleEnd:
			{
				this.SubTaskLoadAssetBundleEnd();
				break;
			}

			case ESubTask.ESubTaskSetLGPublishFlag:
			{
				this.SubTaskSetLGPublishFlag();
				break;
			}

			case ESubTask.ESubTaskPreUpdate:
			{
				this.SubTaskPreUpdate();
				break;
			}
				
			case ESubTask.ESubTaskUpdate:
			{
				this.SubTaskUpdate();

				break;
			}

			case ESubTask.ESubTaskNextScene:
			{
				break;
			}

			case ESubTask.ESubTaskTransfer:
			{
				this.SubTaskTransfer();
				break;
			}

			default:
			{
				break;
			}
		}
	}

	/// <summary> 最初にオープニング表示 </summary>
	private void SubTaskOpening()
	{
		FadeController.FadeIn (0.0f);
		this.ShowOpening ();
		this.HideOpening ();
		this.titleLogo.SetActive(false);
		// Moves to asset loading on the same frame; the title logo stays hidden until
		// SubTaskPreUpdate.
		eSubTask = ESubTask.ESubTaskLoadAssetBundle;
	}

	/// <summary>
	/// アセットバンドル読み込み
	/// </summary>
	private void SubTaskLoadAssetBundle()
	{
		// The loading UI is created once and reused when the title loop returns here.
		if (ctrl == null)
		{
			ctrl = LoadingUtility.ShowLoadingUI();
		}
		ctrl.enabled = true;
		ctrl.SetLoadRatio(0);

		// Stops Update until OnResultReceived sets enabled back to true.
		base.enabled = false;

		int lastVerCode = PlayerPrefs.GetInt(PREFSKEYS_LAST_APPLI_VERSION);
		// Any stored value other than 1 runs the wipe, including 0 from GetInt when the key is
		// missing. It deletes local files and bundles, then stores 1 so the wipe happens once.
		if (lastVerCode != 1)
		{
			LocalFile2.DeleteAll();
			assetUtility.UnloadAssetBundleAll(true);

			PlayerPrefs.SetInt(PREFSKEYS_LAST_APPLI_VERSION, 1);
			PlayerPrefs.Save();
		}
		int activeRouteId = StoryRouteManager.I.GetActiveRouteId();
		// Download group 1 for the active story route.
		this.loadUnit.SetDownloadGroup(1, activeRouteId);
		this.loadUnit.AddLoadRequest();

		// Sends the requests queued in PreRequest; their arrival re-enables this component.
		StartCoroutine(this.apiRequest.SendRequests());

		eSubTask = ESubTask.ESubTaskLoadAssetBundleEnd;
	}

	// ロード状態のチェックを行う.
	private void SubTaskLoadAssetBundleEnd()
	{
		// A ratio of 0.4 updates the bar and waits. A ratio of exactly 1 updates and proceeds.
		// Above 1, the block is skipped and the bar is set to 1.
		if (this.loadUnit.GetLoadRatio() <= 1)
		{
			ctrl.SetLoadRatio( this.loadUnit.GetLoadRatio() );
			if (this.loadUnit.GetLoadRatio() < 1)
			{
				return;
			}
		}
		ctrl.SetLoadRatio(1);

		VoiceManager.I.LoadAlbumVoice();

		eSubTask = ESubTask.ESubTaskSetLGPublishFlag;
	}

	// ソーシャル機能の公開設定で必要な情報を取得.
	private void SubTaskSetLGPublishFlag()
	{
		GameObject ind = LoadingUtility.FindLoadingInstance();
		if (ind != null)
		{
			UnityEngine.Object.Destroy(ind);
		}

		// Guests never see the panel, and publishing is stored as off. Non-guests without
		// is_first_flag stay in this state with the panel shown until the on or off coroutine
		// moves on.
		if (SOLBENEXDataManager.I.IsGuest())
		{
			this.LGPublishSetting.SetActive(false);
			SaveData.I.LGPublishSetting = false;
			eSubTask = ESubTask.ESubTaskPreUpdate;
		}
		else
		{
			if (!PlayerPrefs.HasKey("is_first_flag"))
			{
				this.LGPublishSetting.SetActive(true);
			}
			else
			{
				eSubTask = ESubTask.ESubTaskPreUpdate;
			}
		}
	}

	// 更新準備処理.
	private void SubTaskPreUpdate()
	{
		// Removes the loading UI again if one still exists.
		GameObject ind = LoadingUtility.FindLoadingInstance();
		if (ind != null)
		{
			UnityEngine.Object.Destroy(ind);
		}
		this.titleLogo.SetActive(true);
		this.titleElapsedTime = 0;

		// 音声ファイル再生
		string seId = Application.persistentDataPath + "/assets/sound/title";
		
		VoiceManager.I.PlayRandomVoice(SoundConfig.GetTitleVoices(),
		                               seId);
		
		this.PlayBGM();

		eSubTask = ESubTask.ESubTaskUpdate;
		
		// Called after the state changes, so the title timer starts counting while notices show.
		NotifyPopupManager.I.ShowPopup();
	}

	// トップ写真切り替え更新.
	private void SubTaskUpdate()
	{
		// After 30 seconds of accumulated frame time, the timer resets and the state returns to
		// Opening, which repeats the asset-loading path.
		if (this.isSubTaskUpdate)
		{
			this.titleElapsedTime += Time.deltaTime;
			if (this.titleElapsedTime >= TITLE_MOVIE_TIME)
			{
				this.titleElapsedTime = 0;
				this.eSubTask = ESubTask.ESubTaskOpening;
			}
		}
	}

	// 引き継ぎリクエストの結果チェック.
	private void SubTaskTransfer()
	{
		// A null result means the request is still running. The state stays in Transfer and this
		// check is repeated next frame.
		if(DataImportManager.I.ImportResult == null)
		{
			// 処理中.
			return;
		}
		DataImportData importData = DataImportManager.I.ImportResult;
		DataImportManager.ResultStatus result = DataImportManager.I.Result;
		// An import whose ID equals the current user is refused with a popup, and the title
		// resumes.
		if(importData.sns_id == SaveData.I.UserID)
		{
			// 自分のデータは引き継ぎ禁止
			CreatePopupParam param = new CreatePopupParam();
			param.titleFontSize = 28;
			param.titleColor = ScriptPopupController.TextColor.Negative;
			param.titleFont = EScriptPopupFont.Yugasou;
			param.bodySpaceY = 8;
			param.bodyFontSize = 23;
			param.bodyColor = ScriptPopupController.TextColor.White;

			param.showIcon = true;
			param.bottomAnchor = -224;
			param.topAnchorOffset = -195;
			param.panelDepth = 50;

			param.closeBtn = true;

			param.title = "引き継ぎ出来ませんでした";
			param.body = "[000000]この端末では\n引き継ぎの必要はありません[-]";
			
			// Any earlier popup is destroyed first so only one exists.
			if (this.popupInstance != null)
			{
				GameObject.Destroy(this.popupInstance);
			}
			this.popupInstance = PopupUtility.ShowMiddleYesPopup(param);
			eSubTask = ESubTask.ESubTaskUpdate;
			return;
		}
		else if(result == DataImportManager.ResultStatus.Error)
		{
			// フォーマットがあってない、パスワードが正しくない、ユーザーが存在しない.
			PopupUtility.ShowInputDataWarningPopup( errorPopupInstance, onErrorPopupOk, "該当のユーザーデータが\n存在しません", "[000000]入力した引き継ぎIDとパスワードを\nよくご確認下さい[-]", 28 );
			eSubTask = ESubTask.ESubTaskUpdate;
			return;
		}
		else if(result == DataImportManager.ResultStatus.Success)
		{
			// 確認ポップアップ表示.
			this.dataImportConfirm.SetUp(importData.sns_id,
			                             importData.appli_point,
			                             importData.jewel_count,
			                             importData.character_id,
			                             this.dataImport.GetId(),
			                             this.dataImport.GetPassword(),
			                             importData.last_name + " " + importData.first_name);
			this.dataImportConfirm.Open();
		}
		// Reached after Success and for any status other than Error. Idle holds until a confirm
		// popup callback restores Update.
		eSubTask = ESubTask.ESubTaskIdle;
	}

	/// <summary>
	/// ゲームスタートボタンが押された.
	/// </summary>
	public void OnGameStartButton()
	{
		// Both buttons work only in the title-idle state and after results have re-enabled the
		// component.
		if (this.eSubTask != ESubTask.ESubTaskUpdate)
		{
			return;
		}

		if (!this.enabled)
		{
			return;
		}

		// マイページ画面にシーン遷移.
		CharacterLive2DNaviManager.PlayLoginNavi = false;
		VoiceManager.I.StopVoice();
		// Voice stops and bundles unload before the scene change.
		AssetManager.I.UnloadAssetBundleAll(true);
		FadeController.loadMyPageScene();
	}

	/// <summary>
	/// データ引き継ぎボタンが押された.
	/// </summary>
	public void OnDataImportButton()
	{
		if (this.eSubTask != ESubTask.ESubTaskUpdate)
		{
			return;
		}

		if (!this.enabled)
		{
			return;
		}

		// Idle while the import popup is open; its Ok or Close callback sets the next state.
		this.eSubTask = ESubTask.ESubTaskIdle;
		this.dataImport.Open();
	}

	/// <summary>
	/// 公開ボタンが押された.
	/// </summary>
	public void onButton()
	{
		UnityEngine.Debug.Log("On!!");
		StartCoroutine( this.onButtonFunc() );
	}
	
	private IEnumerator onButtonFunc()
	{
		this.ShowLoadingIconAnime();
		// Uses the request saved in PreRequest. After sending, it hides the panel and sets
		// is_first_flag so the panel never shows again, then resumes at PreUpdate.
		this.request.AddPreRequest("/publish/setting/set_publish_flag", new Dictionary<string, string>(){
						{"sns_id", Convert.ToString(SaveData.I.UserID)},
						{"publish_flag", Convert.ToString("true")}
				});
		yield return StartCoroutine( this.request.SendRequests() );
		
		
		this.HideLoadingIconAnime();
		this.LGPublishSetting.SetActive(false);
		PlayerPrefs.SetInt("is_first_flag", 1);
		eSubTask = ESubTask.ESubTaskPreUpdate;
	}

	/// <summary>
	/// 非公開ボタンが押された.
	/// </summary>
	public void offButton()
	{
		UnityEngine.Debug.Log("Off!!");
		StartCoroutine( this.offButtonFunc() );
	}

	private IEnumerator offButtonFunc()
	{
		this.ShowLoadingIconAnime();
		// Same flow as onButtonFunc, with publish_flag "false".
		this.request.AddPreRequest("/publish/setting/set_publish_flag", new Dictionary<string, string>(){
						{"sns_id", Convert.ToString(SaveData.I.UserID)},
						{"publish_flag", Convert.ToString("false")}
				});
		yield return StartCoroutine( this.request.SendRequests() );
		
		this.HideLoadingIconAnime();
		this.LGPublishSetting.SetActive(false);
		PlayerPrefs.SetInt("is_first_flag", 1);
		eSubTask = ESubTask.ESubTaskPreUpdate;
	}

	/// <summary>
	/// データ引き継ぎOK.
	/// </summary>
	public void OnDataImportOk()
	{
		this.titleElapsedTime	= 0f;

		// Transfer is set before validation. ID 0 or an empty password shows the warning and goes
		// straight back to Update.
		this.eSubTask			= ESubTask.ESubTaskTransfer;
		int id					= this.dataImport.GetId();
		string password			= this.dataImport.GetPassword();
		if (id == 0 || password == string.Empty)
		{
			// ポップアップ表示
			PopupUtility.ShowInputDataWarningPopup( this.errorPopupInstance, onErrorPopupOk, "該当のユーザーデータが\n存在しません", "[000000]入力した引き継ぎIDとパスワードを\nよくご確認下さい[-]", 28 );
			this.titleElapsedTime = 0f;
			this.eSubTask = ESubTask.ESubTaskUpdate;
			return;
		}
		DataImportManager.I.RequestImportUser(this.apiRequest, this.dataImport.GetId(), this.dataImport.GetPassword());
		// SubTaskTransfer polls ImportResult each frame until it is non-null.
		SendRequests();
	}
	
	private void OnNoUserPopup(ScriptPopupButton button)
	{
		// Only Ok and Close resume the title; other buttons leave the state unchanged.
		if(button == ScriptPopupButton.Ok || button == ScriptPopupButton.Close)
		{
			this.titleElapsedTime = 0f;
			this.eSubTask = ESubTask.ESubTaskUpdate;
		}
	}

	/// <summary>
	/// データ引き継ぎClose.
	/// </summary>
	public void OnDataImportClose()
	{
		// The timer resets so the 30-second loop restarts after any import popup closes.
		this.titleElapsedTime	= 0f;
		this.eSubTask			= ESubTask.ESubTaskUpdate;
	}

	/// <summary>
	/// データ移管確認 No.
	/// </summary>
	public void OnDataImportConfirmNo()
	{
		this.titleElapsedTime	= 0f;
		this.eSubTask			= ESubTask.ESubTaskUpdate;
	}

	/// <summary>
	/// データ移管確認 Ok.
	/// </summary>
	public void OnDataImportConfirmOk()
	{
		this.titleElapsedTime	= 0f;
		this.eSubTask			= ESubTask.ESubTaskUpdate;
		// Notices show after an accepted import, as they do on the normal title path.
		NotifyPopupManager.I.ShowPopup();
	}

	/// <summary> オープニング表示 </summary>
	private void ShowOpening()
	{
		this.opening.SetActive(true);
		SimpleMoviePlayer movieSource = this.opening.GetComponent<SimpleMoviePlayer>();
		movieSource.Play("opening.mp4");
	}

	/// <summary> オープニング非表示 </summary>
	private void HideOpening()
	{
		this.opening.SetActive(false);
	}

	// ----- デバッグメニュ -----
	// ここから
	
	public void IsTaskUpdate( bool flag )
	{
		this.isSubTaskUpdate = flag;
	}

	private void OnGUI()
	{
		// The menu draws only in debug builds and only while the title is idle.
		if (Debug.isDebugBuild)
		{
			if( this.eSubTask == ESubTask.ESubTaskUpdate )
			{
				UIRootScale rootScale = this.RootScale;
				GUIStyle label = GUI.skin.label;
				// The base size is 20 scaled by the root ratio; a ratio of 1.5 gives 30.
				int fontSize = (int)(20.0f * rootScale.ratio);
				GUI.skin.textField.fontSize = fontSize;
				label.fontSize = fontSize;
				fontSize = fontSize;
				GUI.skin.button.fontSize = fontSize;
				fontSize = fontSize;
				GUI.skin.box.fontSize = fontSize;
				
				float width = Screen.width * 0.5f;

				GUILayout.BeginArea( new Rect( 25 * rootScale.ratio, 100 * rootScale.ratio, Screen.width - 100 * rootScale.ratio, Screen.height ) );
				GUILayoutOption height1 = GUILayout.Height( 50 * rootScale.ratio );
				if(GUILayout.Button("セーブデータ削除 (デバッグ用)", height1))
				{
					// Clears all prefs, sets user ID to 0 and restarts from the Start scene.
					PlayerPrefs.DeleteAll();
					SaveData.I.SetUserId( 0 );
					GameSceneController.loadScene(GameScene.EScene.Start, true);
				}
				
				GUILayout.Space( 20 );
				
				if(GUILayout.Button("端末保存データ削除 (デバッグ用)", height1 ))
				{
					// Both deletion buttons rerun the asset-loading step afterwards.
					LocalFile2.DeleteAll ();
					assetUtility.UnloadAssetBundleAll(true);
					
					eSubTask = ESubTask.ESubTaskLoadAssetBundle;
				}
				
				GUILayout.Space( 20 );
				
				if(GUILayout.Button("端末一時保存データ削除 (デバッグ用)", height1 ))
				{
					LocalFile2.DeleteAllTemporary();
					assetUtility.UnloadAssetBundleAll(true);
					
					eSubTask = ESubTask.ESubTaskLoadAssetBundle;
				}
				
				GUILayout.Space( 20 );

				if(GUILayout.Button("チュートリアルスキップ (デバッグ用)", height1 ))
				{
					this.SkipTutoriale();

					CharacterLive2DNaviManager.PlayLoginNavi = false;
					VoiceManager.I.StopVoice();
					AssetManager.I.UnloadAssetBundleAll(true);
					Application.LoadLevel("InitialDownload");
				}

				GUILayout.Space( 20 );

				if(GUILayout.Button("メモリモニター (デバッグ用)", height1 ))
				{
					GameObject existDebugMemoryObj = GameObject.Find("DebugMemory");
					if (existDebugMemoryObj == null)
					{
						GameObject debugMemoryObj = new GameObject("DebugMemory");
						debugMemoryObj.AddComponent<DebugMemory>();
						eSubTask = ESubTask.ESubTaskLoadAssetBundle;
					}
				}

				GUILayout.Space( 20 );

				GUILayout.BeginHorizontal();
				GUILayout.Label("ユーザーID：");
				this.overrideSnsID = GUILayout.TextField( this.overrideSnsID , height1);
				GUILayout.EndHorizontal();

				GUILayout.Space( 20 );

				if(GUILayout.Button("購入テスト", height1 ))
				{
					PurchaseUtility.StartPurchase("com.example.ns.akuma.9", null);
				}

				
				GUILayout.Space( 20 );

				GUILayout.BeginHorizontal();
				GUILayout.Label("通知までの時間：");
				// A value that fails to parse sets notifySeconds to 0, since TryParse writes 0 on
				// failure.
				int.TryParse( GUILayout.TextField( this.notifySeconds.ToString() , height1), out this.notifySeconds );
				GUILayout.EndHorizontal();

				GUILayout.Space( 20 );

				GUILayout.BeginHorizontal();
				if(GUILayout.Button("ローカルプッシュ通知", height1 ))
				{
					// Three notifications with IDs 100 to 102 are scheduled for the same moment;
					// the button below removes only ID 101.
					LocalPushNotification.PushNotify(100, "通知テスト1", this.notifySeconds + "秒前に通知しました", DateTime.Now.AddSeconds(this.notifySeconds));
					LocalPushNotification.PushNotify(101, "通知テスト2", this.notifySeconds + "秒前に通知しました", DateTime.Now.AddSeconds(this.notifySeconds));
					LocalPushNotification.PushNotify(102, "通知テスト3", this.notifySeconds + "秒前に通知しました", DateTime.Now.AddSeconds(this.notifySeconds));
				}
				if(GUILayout.Button("通知全削除", height1 ))
				{
					LocalPushNotification.ClearAllNotification();
				}

				if(GUILayout.Button("通知2削除", height1 ))
				{
					LocalPushNotification.RemoveNotification(101);
				}
				GUILayout.EndHorizontal();

				GUI.contentColor = Color.green;
				GUILayout.Label("MovieTime: " + this.titleElapsedTime + "/" + TopController.TITLE_MOVIE_TIME);

				GUILayout.EndArea();
			}
		}
	}

	private void SkipTutoriale ()
	{
		// The step is skipped only in debug builds and when a tutorial engine exists.
		if (Debug.isDebugBuild && TutorialEngine.I)
		{
			TutorialEngine.I.SkipStep ();
		}
	}
	// ここまで
	// ----- デバッグメニュ おわり -----
}
