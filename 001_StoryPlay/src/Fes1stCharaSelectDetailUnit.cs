/*
 * Drives the event character-detail screen as a per-frame state machine keyed on eSubTask.
 * PreRequest registers the route-list request and keeps the route whose id matches the one saved
 * in PlayerPrefs. Once OnAttachRequestCompleted flags completion, Update steps through asset
 * loading, building the character image and detail window, the fade-in, and the header, footer and
 * UI animations, then idles in ESubTaskUpdate. From the idle state, OnSetCharacter asks for
 * confirmation. A yes moves to ESubTaskChange, which sends the set-active request. Its completion
 * callback advances through the download states to OnLoadEnd, which unloads character bundles and
 * fades to the event my-page. OnBack leaves only from the idle state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fes1stCharaSelectDetailUnit : AttachUnitBehaviour
{

#region private member

	//---------------------------------------------------

	public const string API_FES1ST_ROUTE_GET_LIST = "/fes1st/route/get_list";
	public const string API_FES1ST_ROUTE_SET_ACTIVE = "/fes1st/route/set_active";

	//---------------------------------------------------

	public class EventStoryRouteData {
		public int m_route_id;
		public int m_stage_id;
		public int m_chara_id;
		public string title;
		public int display_flag;
		public int sweet_clear;
		public int ecstasy_clear;
		public string script_file;
	}

	//---------------------------------------------------

	enum ESubTask
	{
		ESubTaskApiResult = 0,		//	APIの通信結果を待つ
		ESubTaskAssetLoading,		//	アセットのロードを行う
		ESubTaskFadeIn,				//	フェードインを行う
		ESubTaskStartUIAnime,		//	UIアニメを開始する
		ESubTaskStartUIAnimeEnd,	//	UIアニメの終了を待つ
		ESubTaskUpdate,				//	更新する
		ESubTaskChange,				//	キャラクターを更新する
		ESubTaskChangeEnd,			//	キャラクター情報を更新する
		ESubTaskLoadAssetBundle,	//	アセットバンドルのロードを行う
		ESubTaskStartLoading,		//	ローディングを開始する
		ESubTaskLoadAssetBundleEnd,	//	アセットバンドルのロードが終了する
		ESubTaskEndScene,			//	終了する

		/// <summary>
		/// Update's switch has no case for ESubTaskNum, so setting it stops all per-frame work;
		/// OnLoadEnd and OnBack use it as the final state.
		/// </summary>
		ESubTaskNum
	}
	
	//---------------------------------------------------

	private ESubTask eSubTask = ESubTask.ESubTaskApiResult;
	/// <summary>
	/// Set by OnAttachRequestCompleted and never cleared in this class, so SubTaskApiResult waits
	/// only for the first completion.
	/// </summary>
	private bool isRequestCompleted;

	public UISimpleAnimation uiCommonBarAnime = null;		//	外部設定

	private GameObject charcterObject = null;
	private GameObject characterWindow = null;
	private UISimpleAnimation uiCharaAnime = null;
	private UISimpleAnimationList uiWindowAnime = null;

	private ApiRequest apiRequest;

	public DownloadUnit loadUnit;
	private int selectRouteId;
	/// <summary>
	/// Must be set by the route-list callback before SubTaskApiResult runs, since that state and
	/// every later state read its fields directly.
	/// </summary>
	private EventStoryRouteData selectRoute = null;

	public GameObject headerPrefab;
	public GameObject footerPrefab;


	public UIStartEndAnimation clearPopupAnim;
	public UIStartEndAnimation detailPopupAnim;

	AssetUtility assetUtility;
	private string assetCharaImageKey;
	private string assetCharaDetailKey;


	private GameObject popupInstance;
	/// <summary>
	/// ポップアップアニメーションが終了した事を確認するフラグ
	/// </summary>
	private bool popupEndAnime = false;

#endregion

#region private function

	public override void PreRequest(ApiRequest request)
	{
		apiRequest = request;
		// The saved route id defaults to 0 when the key is absent.
		int route_id = PlayerPrefs.GetInt("EVENT_CHARA_SELECT_UNIT__ROUTE_ID", 0);

		//	イベントデータを取得する
		AddPreRequest(request, API_FES1ST_ROUTE_GET_LIST, null, delegate(ApiRequest.Response response) {
			LitJson.JsonData data = response.data;

			// route_num bounds the loop, so it must not exceed the length of route_data. The loop
			// stops at the first entry whose id equals the saved one; with saved id 3 and entries
			// 1, 3, 3, the second entry is kept.
			int m = int.Parse(data["route_num"].ToString());
			LitJson.JsonData m_route_data = data["route_data"];
			// If route_data is not an array, no route is selected.
			if(m_route_data.IsArray) {
				for (int r = 0; r < m; ++r) {
					EventStoryRouteData dat = new EventStoryRouteData();		//	m_route_data[r]
					dat.m_route_id = Utility.JsonToInt("m_fes1st_route_id", m_route_data[r], "");
					dat.m_stage_id = Utility.JsonToInt("m_fes1st_stage_id", m_route_data[r], "");
					dat.m_chara_id = Utility.JsonToInt("m_chara_id", m_route_data[r], "");
					dat.title = Utility.JsonToString("title", m_route_data[r], "");
					dat.display_flag = Utility.JsonToInt("display_flag", m_route_data[r], "");
					dat.sweet_clear = Utility.JsonToInt("sweet_clear", m_route_data[r], "");
					dat.ecstasy_clear = Utility.JsonToInt("ecstasy_clear", m_route_data[r], "");
					dat.script_file = Utility.JsonToString("script_file", m_route_data[r], "");

					if(dat.m_route_id == route_id) {
						selectRoute = dat;
						break;
					}
				}
			}
		});
	}

	/// <summary>
	/// リクエスト完了報告が呼ばれるので、レスポンスデータを処理する
	/// </summary>
	public override void OnAttachRequestCompleted()
	{
		isRequestCompleted = true;

		// A completion that arrives while in ESubTaskChange moves the state machine on to
		// ESubTaskChangeEnd; in any other state only the flag is set.
		if (eSubTask == ESubTask.ESubTaskChange) {
			eSubTask = ESubTask.ESubTaskChangeEnd;
		}
	}

	/// <summary>
	/// ユニットの初期化
	/// </summary>
	public override void OnExclusion()
	{
		base.OnExclusion();
		// 一度OFFにしないとExclusionが何度も呼ばれるため
		OffExclusion();
		// Shows the loading icon, creates a fresh AssetUtility host and restarts the state machine
		// from waiting for the API result.
		controller.ShowLoadingIconAnime();
		GameObject controllerObj = new GameObject();
		assetUtility = controllerObj.AddComponent<AssetUtility>();
		this.eSubTask = ESubTask.ESubTaskApiResult;
	}

	protected override void Update()
	{
		base.Update();
		
		// Each frame runs only the handler for the current state. ESubTaskUpdate is the idle
		// state, where only the button handlers change eSubTask.
		switch (eSubTask) {
		case ESubTask.ESubTaskApiResult:
			SubTaskApiResult();
			break;
		case ESubTask.ESubTaskAssetLoading:
			SubTaskAssetLoading();
			break;
		case ESubTask.ESubTaskFadeIn:
			SubTaskFadeIn();
			break;
		case ESubTask.ESubTaskStartUIAnime:
			SubTaskStartUIAnime();
			break;
		case ESubTask.ESubTaskStartUIAnimeEnd:
			SubTaskStartUIAnimeEnd();
			break;
		case ESubTask.ESubTaskUpdate:
			break;
		case ESubTask.ESubTaskChange:
			SubTaskChange();
			break;
		case ESubTask.ESubTaskChangeEnd:
			SubTaskChangeEnd();
			break;
		case ESubTask.ESubTaskLoadAssetBundle:
			SubTaskLoadAssetBundle();
			break;
		case ESubTask.ESubTaskStartLoading:
			SubTaskStartLoading();
			break;
		case ESubTask.ESubTaskLoadAssetBundleEnd:
			SubTaskLoadAssetBundleEnd();
			break;
		case ESubTask.ESubTaskEndScene:
			SubTaskEndScene();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// APIの結果を待つ
	/// </summary>
	private void SubTaskApiResult()
	{
		if (isRequestCompleted == false) {
			return;
		}

		int charaId = selectRoute.m_chara_id;
		eSubTask = ESubTask.ESubTaskAssetLoading;
	}

	/// <summary>
	/// アセットのロードを行う
	/// </summary>
	private void SubTaskAssetLoading()
	{
		int character_id = selectRoute.m_chara_id;


		// isComplete is true while either of the two loads is still pending; the method then
		// returns and retries next frame, so both keys must be done before anything is built.
		bool isComplete = 
			this.assetUtility.IsDone(this.assetCharaImageKey) == false ||
			this.assetUtility.IsDone(this.assetCharaDetailKey) == false;
		if(isComplete == true) {
			//　ロードが終わっていないときルーチンを抜ける
			return;
		}

		
		//　ボタンの生成
		string resPath = string.Format ("{0}/character{1:D3}/", "Assets/Unit/Fes1stCharaSelectDetail/resource", character_id);

		Debug.Log("Detail resPath : " + resPath);
		Debug.Log("assetCharaImageKey : " + assetCharaImageKey);
		
		AssetBundle bundleImage	= this.assetUtility.GetAssetBundle(assetCharaImageKey);
		AssetBundle bundleWindow	= this.assetUtility.GetAssetBundle(assetCharaDetailKey);
		
		//　ロードしたアセットがなかった場合はエラー
		if (bundleImage == null || bundleWindow == null) {
			Debug.LogError("InValidAccess");
		}
		

		string characterImageName		= string.Format("fes1stCharacterDetailImage{0:D3}", character_id);
		string characterWindowName	= string.Format("fes1stCharacterDetail{0:D3}", character_id);
		
		GameObject windowRoot = GameObject.Find("CharacterWindowRoot");
		GameObject charaWinRoot = GameObject.Find("CharacterRoot");
		
		this.charcterObject = AssetBundleUtility.LoadGameObjectFromAssetBundle(bundleImage, resPath, characterImageName, ".prefab");
		
		// The prefab loaded from the bundle is replaced by its instance under CharacterRoot. The
		// instance is named with four digits, such as character_0007, and placed at (460, -450).
		this.charcterObject = GameUtility.GameInstantiate(charcterObject, string.Format("character_{0:D4}", character_id), charaWinRoot.transform, new Vector3(460f, -450f, 0f), new Vector3(1f, 1f, 1f));
		charcterObject.SetActive(true);
		this.uiCharaAnime = charcterObject.GetComponent<UISimpleAnimation>();
		GameUtility.StartUIAnime(this.uiCharaAnime);
		
		GameObject windowObject = AssetBundleUtility.LoadGameObjectFromAssetBundle(bundleWindow, resPath, characterWindowName, ".prefab");
		
		// The window is parked at y = -1000 and is moved to the origin in SubTaskStartUIAnime when
		// its animation plays.
		this.characterWindow = GameUtility.GameInstantiate(windowObject, string.Format("characterDetail{0:D3}", character_id), windowRoot.transform, new Vector3(0f, -1000f, 0f), new Vector3(1f, 1f, 1f));
		this.characterWindow.SetActive(true);

		// ウィンドウの方にアニメを登録
		Fes1stCharaSelectDetailWindow wnd = this.characterWindow.GetComponent<Fes1stCharaSelectDetailWindow>();
		wnd.SetClearRouteIcon_SuperHappy(selectRoute.ecstasy_clear != 0);
		wnd.SetClearRouteIcon_Happy(selectRoute.sweet_clear != 0);
		// Both callbacks read selectRoute when pressed. The detail popup receives the character,
		// stage and script; the clear popup receives the character and stage.
		wnd.detailButtonEvent = () => {
			Fes1stCharaSelectDetailStoryDetailPopup popup = this.detailPopupAnim.GetComponent<Fes1stCharaSelectDetailStoryDetailPopup>();
			popup.CharacterId = selectRoute.m_chara_id;
			popup.SetStageId(selectRoute.m_stage_id);
			popup.ScriptId = selectRoute.script_file;
			popup.Open();
		};
		wnd.clearButtonEvent = () => {
			Fes1stCharaSelectDetailClearPopup popup = this.clearPopupAnim.GetComponent<Fes1stCharaSelectDetailClearPopup>();
			popup.CharacterId = selectRoute.m_chara_id;
			popup.SetStageId(selectRoute.m_stage_id);
			popup.Open();
		};
		
		// Replaces the click list of BtnCharaSelect with a single delegate that calls
		// OnSetCharacter by method name; if the button is not found, this step is skipped.
		GameObject charaSelectObj = GameObject.Find("BtnCharaSelect");
		if (charaSelectObj != null) {
			UIEventTrigger trigger = charaSelectObj.GetComponent<UIEventTrigger>();
			List<EventDelegate> clickEvents = new List<EventDelegate>();
			EventDelegate dataMethod = new EventDelegate();
			dataMethod.target = this;
			dataMethod.methodName = "OnSetCharacter";
			clickEvents.Add(dataMethod);
			trigger.onClick = clickEvents;
		}
		
		// The window animation is looked up only when the window has children; otherwise
		// uiWindowAnime stays null.
		if(this.characterWindow != null && this.characterWindow.transform.childCount > 0) {
			this.uiWindowAnime = GameUtility.FindChildComponent<UISimpleAnimationList>(this.characterWindow, "AnimeRoot");
			GameUtility.StartUIAnime(this.uiWindowAnime);
		}

		// Every child panel except BaseUiPanel is raised by the base panel's depth, then the base
		// panel itself is set to 0; with a base of 20, a child at 3 becomes 23. max only holds the
		// current panel's original depth.
		int baseDepth = this.BaseUiPanel.depth;
		int max = 0;
		UIPanel[] panels = this.BaseUiPanel.gameObject.GetComponentsInChildren<UIPanel>();

		foreach (UIPanel panel in panels) {		//	BaseUiPanel自体は対象外
			if (this.BaseUiPanel == panel) {
				continue;
			}
			max = panel.depth;
			panel.depth = baseDepth + max;
		}
		this.BaseUiPanel.depth = 0;

		// The state changes before the 0.3-second fade-in starts, and SubTaskFadeIn waits for that
		// fade to finish.
		this.eSubTask = ESubTask.ESubTaskFadeIn;
		FadeController.FadeIn(0.3f);
	}
	
	/// <summary>
	/// フェードインを待つ
	/// </summary>
	private void SubTaskFadeIn()
	{
		if (FadeController.IsExecFade() == true) {
			return;
		}
		
		// Once fading ends, the loading icon is hidden and the header and footer animations start;
		// the next state waits for both to finish.
		this.controller.HideLoadingIconAnime();
		this.controller.StartHeaderAnime();
		this.controller.StartFooterAnime();

		this.eSubTask = ESubTask.ESubTaskStartUIAnime;
	}

	/// <summary>
	/// UIアニメの開始
	/// </summary>
	private void SubTaskStartUIAnime()
	{	
		if (controller.IsExecHeaderAnime() == true || controller.IsExecFooterAnime() == true) {
			return;
		}
		GameUtility.PlayUIAnime(this.uiCommonBarAnime);
		
		GameUtility.PlayUIAnime (this.uiCharaAnime);
		
		// Moves the window from its parked position to the origin before playing its start
		// animation, then enters the idle state.
		this.characterWindow.transform.localPosition = Vector3.zero;
		GameUtility.PlayUIStartAnime(this.uiWindowAnime);

		this.eSubTask = ESubTask.ESubTaskUpdate;
	}

	/// <summary>
	/// UIアニメの終了を待つ
	/// </summary>
	private void SubTaskStartUIAnimeEnd()
	{
		// Waits while the window animation plays, then returns to the idle state.
		if (this.uiWindowAnime.IsPlay() == true) {
			return;
		}

		this.eSubTask = ESubTask.ESubTaskUpdate;
		return;
	}

	/// <summary>
	/// キャラクター情報を更新する
	/// </summary>
	private void SubTaskChange()
	{
		// Proceeds only after the confirmation handler has set popupEndAnime.
		if(popupEndAnime == false) {
			return;
		}


		this.controller.EndHeaderAnime();
		this.controller.EndFooterAnime();

		//　ルート設定
		Dictionary<string, string> postData = new Dictionary<string, string>();
		// Queues the set-active request for the selected route, disables this component so Update
		// stops, and sends the queued requests; OnAttachRequestCompleted then moves the state to
		// ESubTaskChangeEnd.
		postData.Add("m_fes1st_route_id", selectRoute.m_route_id.ToString());
		AddPreRequest(this.apiRequest, API_FES1ST_ROUTE_SET_ACTIVE, postData, delegate(ApiRequest.Response response) {
			Debug.Log("イベントルートを設定");
		});

		//　通信開始
		LoadingIconManager.I.ShowLoadingIconAnime();
		this.enabled = false;
		StartCoroutine(apiRequest.SendRequests());
	}

	/// <summary>
	/// キャラクター情報を更新する
	/// </summary>
	private void SubTaskChangeEnd()
	{
		this.eSubTask = ESubTask.ESubTaskLoadAssetBundle;
	}

	/// <summary>
	/// アセットバンドルのロードを行う
	/// </summary>
	private void SubTaskLoadAssetBundle()
	{
		// Disables Update again, shows the loading icon and sets the download group to 100 plus
		// selectRouteId (100 while it is 0) before sending the requests.
		this.enabled = false;
		
		//　ロードのコントロールを開始する
		this.controller.ShowLoadingIconAnime();

		this.loadUnit.SetDownloadGroup(100 + selectRouteId);
		this.loadUnit.AddLoadRequest();
		StartCoroutine(apiRequest.SendRequests());
		
		this.eSubTask = ESubTask.ESubTaskStartLoading;
	}

	/// <summary>
	/// ローディングを開始する
	/// </summary>
	private void SubTaskStartLoading()
	{
		// Each of the remaining loading states shows its icon once and advances one step.
		this.controller.ShowLoadingIconAnime();
		
		this.eSubTask = ESubTask.ESubTaskLoadAssetBundleEnd;
	}

	/// <summary>
	/// アセットバンドルのロードが終了する
	/// </summary>
	private void SubTaskLoadAssetBundleEnd()
	{
		this.controller.ShowLoadingTapIconAnime();
		
		this.eSubTask = ESubTask.ESubTaskEndScene;
	}

	/// <summary>
	/// 終了する
	/// </summary>
	private void SubTaskEndScene()
	{
		this.OnLoadEnd();
	}

	public void OnDestroy()
	{
	}

	/// <summary>
	/// ローディング終了
	/// </summary>
	public void OnLoadEnd()
	{
		// Runs only from ESubTaskEndScene and switches to ESubTaskNum first, so a second call
		// returns at once.
		if (this.eSubTask != ESubTask.ESubTaskEndScene) {
			return;
		}

		this.eSubTask = ESubTask.ESubTaskNum;

		this.controller.HideLoadingIconAnime();
		// Unloads the character bundles by key, queues a completion notice and fades out over 0.3
		// seconds to the event my-page.
		AssetManager.I.FindUnloadAssetBundle("character_model_key", true);
		AssetManager.I.FindUnloadAssetBundle("character_model_texture_key", true);
		AssetManager.I.FindUnloadAssetBundle("character_motion_key", true);
		AssetManager.I.FindUnloadAssetBundle("character_ui_key", true);
		NotifyPopupManager.I.Add(" ", "キャラクター変更が完了しました", 0, 22, GameScene.EScene.MyPage, ScriptPopupController.ScriptPopupSize.AutoSmall, ScriptPopupController.ButtonLayout.None);

		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Fes1stMyPage, 0.3f, true);
		this.eSubTask = ESubTask.ESubTaskNum;

	}

	/// <summary>
	/// キャラクターを設定する
	/// </summary>
	public void OnSetCharacter()
	{
		// Only the idle state opens the confirmation, so presses during loading or after a choice
		// are ignored.
		if(eSubTask == ESubTask.ESubTaskUpdate) {
			Destroy(popupInstance);
			int baseDepth = 5000;
			int max = 0;
			GameObject popupObj = PopupUtility.ShowNegativeMiddleButton2Popup(
				"SetCharacterPopup",
				"[0044b4]キャラクターを変更します[-]",
				"[000000]イベントでは一度キャラを\n選択するとクリアするまで\n[0044b4]キャラの変更ができません[-]\n\n選択してよろしいですか？[-]",
				"はい",
				"いいえ"
				,delegate(ScriptPopupButton popupButton){
				switch(popupButton) {
				// Yes sets ESubTaskChange, then clears popupEndAnime and immediately sets it
				// again, so SubTaskChange continues on the next frame; Close and No leave the
				// state unchanged.
				case ScriptPopupButton.Button_1: // "はい"
						this.CharacterSelectPopup(ScriptPopupButton.Yes);
						popupEndAnime = false;
						SelectPopupEnd();
					break;
				case ScriptPopupButton.Close:
					break;
				case ScriptPopupButton.Button_2: // "いいえ"
					break;
				default:
					break;
				}
				},
				baseDepth
				);

			// The popup's panels are lifted by 5000 above their own depth, so a panel at depth 2
			// becomes 5002 and draws over the screen.
			UIPanel[] panels = popupObj.GetComponentsInChildren<UIPanel>();
			foreach (UIPanel panel in panels) {
				max = panel.depth;
				panel.depth = baseDepth + max;
			}
		}
	}

	/// <summary>
	/// キャラクター選択ポップアップ
	/// </summary>
	/// <param name="button">Button.</param>
	private void CharacterSelectPopup(ScriptPopupButton button)
	{
		// Only ScriptPopupButton.Yes changes the state; OnSetCharacter maps its first button to
		// Yes.
		if(button == ScriptPopupButton.Yes) {
			this.eSubTask = ESubTask.ESubTaskChange;
		}
	}

	/// <summary>
	/// ポップアップアニメーション終了
	/// </summary>
	private void SelectPopupEnd()
	{
		popupEndAnime = true;
	}

	/// <summary>
	/// 戻る処理
	/// </summary>
	public void OnBack()
	{
		// Back works only in the idle state and sets ESubTaskNum, so the state machine stops
		// during the fade-out.
		if(this.eSubTask == ESubTask.ESubTaskUpdate) {
			FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Back, 0.3f, true);
			this.eSubTask = ESubTask.ESubTaskNum;
		}
	}

#endregion
}
