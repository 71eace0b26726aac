/*
 * Drives the character select scene as a per-frame state machine. Update dispatches on eSubTask:
 * it requests assets, polls until they load, builds one character image and one window per
 * character, fades in, plays the header, footer and button animations, and then idles. A flick
 * over the background collider calls OnRight or OnLeft, which mark every character as moving and
 * switch to the change-animation states. Separately from the state, Update moves each moving
 * character along keyframe curves from charaAnimeCtrl and re-sorts draw depth by z. Entries in
 * list and windowList share an index, and front picks the window whose animations play.
 */
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine;

[RequireComponent(typeof(Gestures))]
public class CharaSelectController : SceneController
{
	/// <summary>
	/// Per-character ring state. idx is the slot used to look up curves, and time is nonzero only
	/// while the character is moving between slots.
	/// </summary>
	public class CharaMove
	{
		public GameObject chara = null;
		public UITexture texture = null;
		public Transform	trans = null;
		public float deg;
		public float distance;
		public int depth;
		public float time;
		public float offsetY;
		public float color;
		public int idx;
	}

	/// <summary>
	/// Window for one character. uiStartAnime plays when that character becomes front, and
	/// uiEndAnime plays when it leaves.
	/// </summary>
	public class CharaWindow
	{
		public GameObject window = null;
		public UISimpleAnimationList uiStartAnime = null;
		public UISimpleAnimation uiEndAnime = null;
	}
	
	/// <summary>
	/// Phases in the order Update runs them. ChangeAnimeEnd loops back to StartUIAnime after each
	/// rotation, and ESubTaskNum is a stop state that no case handles.
	/// </summary>
	private enum ESubTask
	{
		ESubTaskApiResult = 0,
		ESubTaskAssetLoading,
		ESubTaskFadeIn,
		ESubTaskStartUIAnime,
		ESubTaskStartUIAnimeEnd,
		ESubTaskUpdate,
		ESubTaskChangeAnime,
		ESubTaskChangeAnimeEnd,
		ESubTaskNum,
	}

	private ESubTask eSubTask = ESubTask.ESubTaskApiResult;
	
	/// <summary>
	/// Parallel lists filled in SubTaskAssetLoading. Entry i of each belongs to the same character,
	/// and entry 0 is the character the scene opened on.
	/// </summary>
	private List<CharaMove> list = new List<CharaMove>();
	private List<CharaWindow> windowList = new List<CharaWindow>();

	private int charaCount;
	private float fRot;
	private float moveRot	= 100f; // 5度/0.05秒
	/// <summary>
	/// Direction of the last flick, true for rightward. It selects UpdateRight or UpdateLeft each
	/// frame and the direction front steps.
	/// </summary>
	private bool bRight;
	/// <summary>
	/// Index into list and windowList of the character whose window is active. It starts at 0, the
	/// character the scene opened on.
	/// </summary>
	private int front;

	private float moveTime;
	
	/// <summary>
	/// Set by OnRight/OnLeft and cleared by MoveCharacter once a slot animation ends. While it is
	/// true, a flick during ESubTaskStartUIAnimeEnd is refused.
	/// </summary>
	private bool playCharactorMoveAnim = false;

	private Gestures gestures;
	
	/// フリックタッチを認識する移動量(ピクセル)
	public float flickThreshold;

	/// ボックスコライダー
	private BoxCollider collider;
	
	/// カメラ
	private Camera currentCamera = null;
	
	public UISimpleAnimation uiBtnAnime = null;
	public UISimpleAnimation uiDiagnosisAnime = null;
	public GameObject headerPrefab = null;
	public GameObject footerPrefab = null;
	public GameObject fadePrefab = null;
	public GameObject commonBarPrefab = null;
	private CommonBarController commonBarCtrl = null;
	
	/// <summary>
	/// Makes the diagnosis button and common bar animations play only on the first pass through
	/// SubTaskStartUIAnime.
	/// </summary>
	private bool bStartAnime = false;

	public bool IsPlayCharactorMove()
	{
		return playCharactorMoveAnim;
	}
	
	// キャラクターソートパラメータ.
	private class SortParam
	{
		/// <summary>
		/// One entry per character for ZSort: the world z read before sorting and the character's
		/// index in list.
		/// </summary>
		public float z;
		public int index;
	}

	private AssetUtility assetUtility;

	/// <summary>
	/// Seconds since the current rotation started. OnRight/OnLeft reset it, and every curve sample
	/// uses it as the time.
	/// </summary>
	private float animeTimer	= 0;
	/// <summary>
	/// Load key of the animation script bundle, requested in SubTaskApiResult and polled in
	/// SubTaskAssetLoading.
	/// </summary>
	private string assetAnimeKey;

	/// 生成
	protected override void Awake()
	{
		base.Awake();
		GameObject camObj = GameObject.Find("Camera");
		GameObject uiRoot = GameObject.Find("UI Root");
		
		// Header and footer are parented to the object named Camera, and the fade overlay goes
		// under UI Root at z 1000, scaled to the screen. Both objects must exist by these names or
		// GameObject.Find returns null.
		GameObject go = GameUtility.GameInstantiate(headerPrefab, "Header", camObj.transform, new Vector3(0, 50, 0), Vector3.one);
		Header header 	= go.GetComponent<Header>();
		header.eBtnType 	= Header.EButtonType.None;
		header.enableOnOffButton = false;
		
		GameObject fadeObj = GameUtility.GameInstantiate(fadePrefab, "FadeController", uiRoot.transform, new Vector3(0, 0, 1000), new Vector3(Screen.width, Screen.height, 1)); 
		GameObject footerGo = GameUtility.GameInstantiate(footerPrefab, "Footer", camObj.transform, new Vector3(0, -0f - 115f, 0), Vector3.one);
		
		ShowLoadingIconAnime();
		// The loading icon created by ShowLoadingIconAnime is found by name and moved to the
		// camera origin; SubTaskFadeIn hides it again.
		GameObject loadingIcon = GameObject.Find("LoadingIcon");
		loadingIcon.transform.parent = camObj.transform;
		loadingIcon.transform.localPosition = Vector3.zero;
		
		// CommonBar
		GameObject charaSelectRootObj = GameObject.Find("CharacterSelect");
		Transform panelTrans = charaSelectRootObj.transform.FindChild("Panel");
		GameObject commonBarGo = GameUtility.GameInstantiate(commonBarPrefab, "CommonBar", panelTrans, new Vector3(-265, 0, 0), Vector3.one);
		commonBarCtrl = commonBarGo.GetComponent<CommonBarController>();
		// OnBack ignores the press unless the scene is idle in ESubTaskUpdate.
		commonBarCtrl.OnBtnEvent += OnBack;		// バックボタンが押されたら
		
		// テキストを設定.
		commonBarCtrl.SetText("キャラ選択", 21, NGUIText.Alignment.Center);
		
		assetUtility = GameUtility.GetAssetUtility();
	}
	
	protected override void Start()
	{
		base.Start();
		
		// The state is reset so loading begins on the next Update. The flick handler needs the
		// background collider for hit tests and the first camera to convert screen points.
		eSubTask = ESubTask.ESubTaskApiResult;
		
		// BoxColliderの取得.
		collider = GameObject.Find("BgCharaSelect").GetComponent<BoxCollider>();
		Utility.ASSERT(collider);
		
		// カメラの取得.
		currentCamera = Camera.allCameras[0];
		Utility.ASSERT(currentCamera != null);
		
		Utility.ASSERT(flickThreshold >= 0.0f);
		
		// Gesturesコンポーネントの取得.
		gestures = GetComponent<Gestures>();
		Utility.ASSERT(gestures);
		
		// フリックイベントの設定.
		gestures.FlickEvent += FlickEvent;
	}
	
	protected override void Update()
	{
		base.Update();

		// Runs at most one phase step per frame. Waiting phases return early and are retried on
		// the next frame.
		switch(eSubTask)
		{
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
			// No Operation
			break;
			
			case ESubTask.ESubTaskChangeAnime:
			SubTaskChangeAnime();
			break;
			
			case ESubTask.ESubTaskChangeAnimeEnd:
			SubTaskChangeAnimeEnd();
			break;
		}

		// Character motion runs every frame outside the state machine. Before any flick bRight is
		// false, so UpdateLeft runs, but every time is 0, so only animeTimer and depths change.
		if( charaCount > 0 )
		{
			if (bRight)
			{
				UpdateRight();
			}
			else
			{
				UpdateLeft();
			}
		}
	}
	
	/// <summary>
	/// Load keys per character id, filled in SubTaskApiResult. Add throws if two characters share
	/// an id.
	/// </summary>
	private Dictionary<int, string> assetCharaImageKey = new Dictionary<int, string>();
	private Dictionary<int, string> assetCharaWindowKey = new Dictionary<int, string>();
	
	private void SubTaskApiResult()
	{
		const int type = 1;// 1で固定
		
		int charaId = CharacterManager.I.CharacterId;
		
		// True only when CharacterManager has no character id yet (0).
		CharacterSelectManager.I.InitCharacterSelect = (charaId == 0) ? true : false;
		
		// Loads are only requested here. SubTaskAssetLoading polls the returned keys, so this
		// phase runs once and moves on at once.
		foreach (CharacterData currentCharaData in CharacterDataManager.I.Datas) 
		{
			AssetBundle selectCharaImageAssetBundle;
			string imageKey = assetUtility.LoadSelectCharacterImageUI(currentCharaData.id, type, out selectCharaImageAssetBundle);
			
			AssetBundle selectCharaWindowAssetBundle;
			string windowKey = assetUtility.LoadSelectCharacterWindowUI(currentCharaData.id, type, out selectCharaWindowAssetBundle);
				
			assetCharaImageKey.Add(currentCharaData.id, imageKey);
			assetCharaWindowKey.Add(currentCharaData.id, windowKey);
		}

		AssetBundle animeScriptAssetBundle;
		assetAnimeKey = assetUtility.LoadSelectCharacterAnimeScript(type, out animeScriptAssetBundle);
		
		charaCount = CharacterDataManager.I.Count;

		eSubTask = ESubTask.ESubTaskAssetLoading;
	}

	private CharacterAnimeList charaAnimeCtrl = new CharacterAnimeList();
	
	private void SubTaskAssetLoading()
	{
		// Returns until every image, window and animation-script load reports done, so the scene
		// waits here across frames.
		foreach(string key in assetCharaImageKey.Values)
		{
			if(!assetUtility.IsDone(key))
			{
				return;
			}
		}
		
		foreach(string key in assetCharaWindowKey.Values)
		{
			if(!assetUtility.IsDone(key))
			{
				return;
			}
		}
		
		if (!assetUtility.IsDone(assetAnimeKey))
		{
			return;
		}
		
		// オブジェクトの生成.
		GameObject root = GameObject.Find("CharacterWindowRoot");
		GameObject center = GameObject.Find("Center");
		
		// For example, 4 characters give fRot 90 and moveTime 0.9 seconds, and 7 give floor(51.43)
		// = 51 and 0.51.
		fRot = Mathf.Floor(360f / charaCount);
		
		// 0 -> 1に移動する時間.
		moveTime = fRot / moveRot;
		
		// キャラクターの初期値.
		const float StartPositionDeg = 270f;
		
		AssetBundle charaAnimeListAssetBundle = assetUtility.GetAssetBundle(assetAnimeKey);
		Utility.ASSERT_MESS(charaAnimeListAssetBundle != null, "InValidAccess");
		
		// Bundle asset path prefix for the animescript file. The script is read with charaCount so
		// that its array matches the number of slots.
		string path = string.Format("{0}/resource/characterselect/", "Assets/External/source");
		JsonData jsonDataTextAsset = AssetBundleUtility.LoadJsonTextAssetFromAssetBundle(charaAnimeListAssetBundle, path, "animescript", ".bytes");
		charaAnimeCtrl.Set(jsonDataTextAsset, charaCount);
		
		int selectCharaId = 1;// 初期化は古代種(CharacterId = 1)

		// The starting character is id 1 by default, or SelectId when returning to this scene; a
		// SelectId of 0 also falls back to 1. The return flag is cleared so a later fresh entry
		// starts at 1 again.
		if(CharacterSelectManager.I.BackCharacterSelect)// キャラ選択シーンへ戻る場合は、最後に選択していたキャラから始める
		{
			CharacterSelectManager.I.BackCharacterSelect = false;// 戻る用のフラグは使用したら明示的に消す

			selectCharaId = CharacterSelectManager.I.SelectId;
		}

		if (selectCharaId == 0)
		{
			selectCharaId = 1;
		}
		
		CharacterData currentCharaData = CharacterDataManager.I.GetCharacterData(selectCharaId);
		
		// 有効チェック.
		if (!Utility.VERIFY(currentCharaData != null)) 
		{
			return;
		}

		// リストのクリア.
		list.Clear();
		windowList.Clear();
		
		// 初期化.
		for (int i = 0; i < charaCount; ++i) 
		{
			int charaId = currentCharaData.id;
			
			string prefixPath = AssetUtility.CreateExternalSourceCharacterPath(charaId);
			AssetBundle charaImageAssetBundle = assetUtility.GetAssetBundle(assetCharaImageKey[charaId]);
			AssetBundle charaWindowAssetBundle = assetUtility.GetAssetBundle(assetCharaWindowKey[charaId]);
			
			Utility.ASSERT_MESS(charaImageAssetBundle != null && charaWindowAssetBundle != null, "InValidAccess");
			
			// Asset names pad the id to three digits, so id 7 gives characterImage007. Instance
			// names use four digits, as in character_0007.
			string imageName = string.Format("characterImage{0:D3}", charaId);
			string windowName = string.Format("characterWindow{0:D3}", charaId);
			
			GameObject assetCharaObj = AssetBundleUtility.LoadGameObjectFromAssetBundle(charaImageAssetBundle, prefixPath, imageName, ".prefab");
			// キャラ
			GameObject chara = GameUtility.GameInstantiate(assetCharaObj, string.Format("character_{0:D4}", charaId), center.transform, new Vector3(0, 0, 0), new Vector3(1, 1, 1));
			
			CharaMove charaMove = new CharaMove();
			charaMove.chara = chara;
			charaMove.texture = charaMove.chara.GetComponent<UITexture>();
			charaMove.texture.enabled = true;
			charaMove.trans = charaMove.chara.transform;

			// パラメータの取得
			charaMove.deg = charaAnimeCtrl.GetNext(CharacterAnime.ECharaAnimeType.deg, i, 0f) + StartPositionDeg;
			charaMove.offsetY = charaAnimeCtrl.GetNext(CharacterAnime.ECharaAnimeType.offset_y, i, 0f);
			charaMove.idx = i;
			charaMove.color = charaAnimeCtrl.GetNext(CharacterAnime.ECharaAnimeType.color, i, 0f);
			charaMove.texture.color = new Color(charaMove.color, charaMove.color, charaMove.color, 1);
			
			// Kept hidden until SubTaskStartUIAnime, after the header and footer animations
			// finish.
			chara.SetActive(false);
			
			GameObject assetWindowObj = AssetBundleUtility.LoadGameObjectFromAssetBundle(charaWindowAssetBundle, prefixPath, windowName, ".prefab");
			// 窓
			GameObject window = GameUtility.GameInstantiate(assetWindowObj, string.Format("window_{0:D4}", charaId), root.transform, new Vector3(0, 0, 0), new Vector3(1, 1, 1));
			
			CharaWindow charaWindow = new CharaWindow();
			charaWindow.window		= window;
			charaWindow.uiEndAnime	= window.GetComponent<UISimpleAnimation>();
			charaWindow.uiEndAnime.Start();
			charaWindow.uiStartAnime	= GameUtility.FindChildComponent<UISimpleAnimationList>(window, "AnimeRoot");
			charaWindow.uiStartAnime.Start();
			
			CharacterSelectWindow charaWindowCtrl = window.GetComponent<CharacterSelectWindow>();
			charaWindowCtrl.CharaId = charaId;
			
			window.SetActive(true);
			
			// 修正.
			if (charaMove.deg > 360f)
			charaMove.deg -= 360f;
			// The angle is wrapped once and floored. A curve value of 120 gives 390, then 30.
			charaMove.deg = Mathf.Floor(charaMove.deg);
			
			charaMove.distance = charaAnimeCtrl.GetNext(CharacterAnime.ECharaAnimeType.distance, i, 0f);
			// A time of 0 marks the character as idle, so UpdateRight/UpdateLeft skip it until a
			// flick.
			charaMove.depth = 1;
			charaMove.time = 0;
			
			// 再設定.
			float deg2rad = charaMove.deg * Mathf.Deg2Rad;
			// Converts the polar value to a position on the XZ plane. For example, deg 270 with
			// distance 300 gives (0, offsetY, -300).
			Vector3 charaPosition = new Vector3(Mathf.Cos(deg2rad) * charaMove.distance, charaMove.offsetY, Mathf.Sin(deg2rad) * charaMove.distance);
			
			charaMove.trans.position = charaPosition;
			
			// リストに格納.
			list.Add(charaMove);
			windowList.Add(charaWindow);
			
			// This lookup also runs after the last slot. A null result returns before ZSort and
			// the fade, leaving the state unchanged.
			currentCharaData = CharacterDataManager.I.GetNextCharacterData(currentCharaData.id);
			if (!Utility.VERIFY(currentCharaData != null))
			return ;
		}
		
		// ソートする.
		ZSort();
		
		eSubTask = ESubTask.ESubTaskFadeIn;
		
		FadeController.FadeIn(0.3f);
	}
	
	private void SubTaskFadeIn()
	{
		// Waits for the fade-in to finish before showing the header, footer and next button.
		if( FadeController.IsExecFade() )
		{
			return;
		}
		
		HideLoadingIconAnime();
		
		// Headerを上から見せる
		StartHeaderAnime();
		// Footerを下から見せる
		StartFooterAnime();
		
		// 次へボタンを戻るボタンと同時にイン
		uiBtnAnime.Play("CharacterSelectStartBtnAnime");
		
		eSubTask = ESubTask.ESubTaskStartUIAnime;
	}
	
	private void SubTaskStartUIAnime()
	{
		// Entered after the fade and again after every rotation; it waits for the header and
		// footer animations.
		if( IsExecHeaderAnime() || IsExecFooterAnime() )
		{
			return;
		}
		
		// キャラクターを表示.
		for ( int i = 0; i < charaCount; ++i )
		{
			list[i].chara.SetActive(true);
		}
		
		// ボタンアニメを開始
		uiBtnAnime.Stop();
		uiBtnAnime.animeMode = UISimpleAnimation.PlayMode.Loop;
		uiBtnAnime.Play("CharacterSelectLoopBtnAnime");

		// Only the front window plays its intro: track 0 starts and track 1 blends in.
		if (charaCount > 0)
		{
			CharaWindow rootWindow = windowList[front];
			rootWindow.uiStartAnime.StartAnime(0);
			rootWindow.uiStartAnime.StartBlendAnime(1);
		}

		if (!bStartAnime)
		{
			uiDiagnosisAnime.Play();
			
			bStartAnime = true;
			// コモンバーのアニメ
			commonBarCtrl.ShowAnime();
		}

		eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;
	}
	
	private void SubTaskStartUIAnimeEnd()
	{
		// Waits for the front window intro. The tutorial event then fires each time this phase
		// completes, including after every rotation.
		if (charaCount > 0)
		{
			CharaWindow rootWindow = windowList[front];
			if( rootWindow.uiStartAnime.IsPlay() )
			{
				return;
			}
		}
		
		// キャラクター選画面の表示完了チュートリアルイベントチェック
		TutorialEngine.FireEvent( TutorialConfig.ETutorialMessage.characterSelect.ToString() );
		
		eSubTask = ESubTask.ESubTaskUpdate;
	}
	
	private void SubTaskChangeAnime()
	{
		// ボタンアニメを開始
		uiBtnAnime.Stop();
		uiBtnAnime.animeMode = UISimpleAnimation.PlayMode.Once;
		uiBtnAnime.Play("CharacterSelectEndBtnAnime");
		
		CharaWindow currentWindow = windowList[front];
		currentWindow.uiEndAnime.Play();
	
		eSubTask = ESubTask.ESubTaskChangeAnimeEnd;
	}
	
	private void SubTaskChangeAnimeEnd()
	{
		CharaWindow currentWindow = windowList[front];
		
		// Both animations must end before the next front is chosen and the intro sequence
		// restarts.
		if( uiBtnAnime.IsPlay() ||
		    currentWindow.uiEndAnime.IsPlay() )
		{
			return;
		}
	
		// アニメの後処理
		uiBtnAnime.Stop();
		currentWindow.uiEndAnime.Stop();

		// キャラが切り替わったらUIは最初からスタートする.
		eSubTask = ESubTask.ESubTaskStartUIAnime;
		// front changes only after the leaving window was read from windowList[front], so the old
		// window is the one that gets stopped.
		changeFrontCharactor();
	}
	
	/// <summary>
	/// Moves front one step with wraparound: rightward decrements and leftward increments. With 4
	/// characters, front 0 becomes 3 on a right flick and 1 on a left one. Called from
	/// SubTaskChangeAnimeEnd and from MoveCharacter.
	/// </summary>
	private void changeFrontCharactor()
	{
		// フロント番号を変更
		if (bRight)
		{
			front--;
			if (front < 0) front = (charaCount-1);
		}
		else 
		{
			front++;
			if (front >= charaCount) front = 0;
		}
	}

	/// <summary>
	/// 更新処理をする.(右)
	/// </summary>
	public void UpdateRight()
	{
		// Moves each moving character along its slot's next-direction curves at animeTimer, which
		// CharacterAnime.Get clamps to the curve end, then re-sorts depths.
		if (list.Count <= 0)
		return;
		
		animeTimer	+= Time.deltaTime;
		for (int i = 0; i < charaCount; ++i) 
		{
			CharaMove charaMove = list[i];
			
			// time is 0 both for idle characters and for those that already reached the end of
			// this rotation.
			if (charaMove.time == 0.0f) 
			{
				// 非表示.
				continue;
			}

			// 角度と距離と表示フレーム.
			charaMove.deg = charaAnimeCtrl.GetNext(CharacterAnime.ECharaAnimeType.deg,charaMove.idx, animeTimer);
			charaMove.distance = charaAnimeCtrl.GetNext(CharacterAnime.ECharaAnimeType.distance,charaMove.idx, animeTimer);
			charaMove.offsetY = charaAnimeCtrl.GetNext(CharacterAnime.ECharaAnimeType.offset_y,charaMove.idx, animeTimer);
			charaMove.color = charaAnimeCtrl.GetNext(CharacterAnime.ECharaAnimeType.color,charaMove.idx,animeTimer);

			// +270デフォルト配置に補正.
			charaMove.deg += 270;
			// Same 270-degree shift as the initial placement, wrapped once.
			if (charaMove.deg > 360)
				charaMove.deg -= 360;
			
			MoveCharacter(charaMove, false);
		}
		
		// ソートする.
		ZSort();
	}
	
	/// <summary>
	/// 更新処理をする.(左)
	/// </summary>
	public void UpdateLeft()
	{
		// Mirror of UpdateRight for a leftward flick, using the prev-direction curves.
		if (list.Count <= 0)
		return;
		
		animeTimer	+= Time.deltaTime;
		for (int i = 0; i < charaCount; ++i) 
		{
			CharaMove charaMove = list[i];
			
			if (charaMove.time == 0.0f) 
			{
				// 非表示.
				continue;
			}
			
			// 1.角度と距離と表示を取得.
			charaMove.deg = charaAnimeCtrl.GetPrev(CharacterAnime.ECharaAnimeType.deg, charaMove.idx, animeTimer);
			charaMove.distance = charaAnimeCtrl.GetPrev(CharacterAnime.ECharaAnimeType.distance,charaMove.idx, animeTimer);
			charaMove.offsetY = charaAnimeCtrl.GetPrev(CharacterAnime.ECharaAnimeType.offset_y,charaMove.idx, animeTimer);
			charaMove.color = charaAnimeCtrl.GetPrev(CharacterAnime.ECharaAnimeType.color,charaMove.idx ,animeTimer);

			// +270デフォルト配置に補正.
			charaMove.deg += 270;
			if (charaMove.deg > 360)
			charaMove.deg -= 360;
			
			MoveCharacter(charaMove, true);
		}
		
		// ソートする.
		ZSort();
	}
	
    /// <summary>
	/// キャラクターを移動させる.
	/// bLeft	= 左回転ならtrue.
    /// </summary>
    public void MoveCharacter(CharaMove charaMove,bool bLeft)
    {
    	// 値チェック.
        if (charaMove != null)
        {
			// 表示が終わったら重なりを変更する.
			bool b = (!bLeft)? charaAnimeCtrl.IsNextEnd(charaMove.idx,animeTimer) :charaAnimeCtrl.IsPrevEnd(charaMove.idx,animeTimer);
			// Once the slot curve has ended, motion stops and front steps. time is set to 0 so the
			// update loops skip this character, and idx moves to the neighbouring slot so the next
			// rotation starts from that slot's curves. A right rotation raises idx (with 4
			// characters, 3 becomes 0), and a left one lowers it.
			if( b )
			{
				changeFrontCharactor();
				
				// 計算終了.
				playCharactorMoveAnim = false;
				
				// 時間は0にして再開しない.
				charaMove.time = 0;
				
				// アニメ番号を更新する.
				if (bLeft) 
				{
					--charaMove.idx;
					if (charaMove.idx < 0) charaMove.idx = (charaCount-1);
				}
				else 
				{
					++charaMove.idx;
					if (charaMove.idx >= charaCount) 
					{
						charaMove.idx = 0;
					}
				}
			}
        	
			// 再設定.
			var deg2rad = charaMove.deg * Mathf.Deg2Rad;
			// Position and grey level are still written on the final frame, using the end values
			// just sampled.
			var charaPosition = new Vector3(Mathf.Cos(deg2rad) * charaMove.distance, charaMove.offsetY, Mathf.Sin(deg2rad) * charaMove.distance);
			charaMove.trans.position = charaPosition;
			// The color curve value is a grey level applied equally to RGB, with alpha 1.
			charaMove.texture.color = new Color(charaMove.color, charaMove.color, charaMove.color, 1);
		}
    }

	/// <summary>
	/// 右回転を開始する.
	/// </summary>
	public void OnRight()
	{
		// 再生中なら終了させる.
		if( !IsPlayCharactorMove() && 
		    eSubTask == ESubTask.ESubTaskStartUIAnimeEnd )
		{
			// Start終了のアニメの再生を終了.
			CharaWindow rootWindow = windowList[front];
			// A flick during the front window's intro cuts the intro short. The flick is ignored
			// in any phase other than that one and ESubTaskUpdate, and also during the intro while
			// a rotation is still flagged.
			if( rootWindow.uiStartAnime.IsPlay() )
			{
				rootWindow.uiStartAnime.Stop();
			}
		}
		else if( eSubTask != ESubTask.ESubTaskUpdate )
		{
			return;
		}
		
		// アニメーション開始.
		bool b = false;
		// Every character gets a nonzero start time so the update loops animate all of them. With
		// no characters, nothing starts.
		for ( int i = 0; i < charaCount; ++i )
		{
			CharaMove charaMove = list[i];
			charaMove.time = Time.time;
			
			b = true;
		}
		
		if( b )
		{
			playCharactorMoveAnim = true;
			bRight = true;
			
			// Resetting animeTimer samples each curve from its beginning; ESubTaskChangeAnime then
			// plays the exit animations.
			animeTimer	= 0;
			eSubTask = ESubTask.ESubTaskChangeAnime;
			
			// ボイスを途中で止める
			if (VoiceManager.I.IsPlaying())
			{
				VoiceManager.I.StopVoice();
			}
		}
	}
	
	/// <summary>
	/// Same as OnRight, but sets bRight false so UpdateLeft and the prev curves drive the rotation.
	/// </summary>
	public void OnLeft()
	{
		// 再生中なら終了させる.
		if( !IsPlayCharactorMove() && 
		    eSubTask == ESubTask.ESubTaskStartUIAnimeEnd )
		{
			// Start終了のアニメの再生を終了.
			CharaWindow rootWindow = windowList[front];
			if( rootWindow.uiStartAnime.IsPlay() )
			{
				rootWindow.uiStartAnime.Stop();
			}
		}
		else if( eSubTask != ESubTask.ESubTaskUpdate )
		{
			return;
		}
		
		// アニメーション開始.
		bool b = false;
		for ( int i = 0; i < charaCount; ++i )
		{			
			CharaMove charaMove = list[i];
			charaMove.time = Time.time;
			
			b = true;
		}
		
		if( b )
		{
			playCharactorMoveAnim = true;
			bRight = false;

			animeTimer	= 0;
			eSubTask = ESubTask.ESubTaskChangeAnime;
			
			// ボイスを途中で止める
			if (VoiceManager.I.IsPlaying())
			{
				VoiceManager.I.StopVoice();
			}
		}
	}

	/// <summary>
	/// z座標ソート.
	/// </summary>
	public void ZSort()
	{
		// Sets UITexture depth from world z. CompareZ sorts by z in descending order, and depth
		// rises by one at each new z value, so larger z gets lower depth and equal z values share
		// one. For z of 5, 5 and -3 the depths are 1, 1 and 2. A leading z of exactly 0 keeps
		// depth 0, because the running z also starts at 0.
		if (list.Count <= 0)
			return;

		var sortParamList = new SortParam[charaCount];

		for (int i = 0; i < charaCount; ++i) {
			CharaMove charaMove = list[i];
			var sortParam = new SortParam();
			sortParam.z = charaMove.trans.position.z;
			sortParam.index = i;
			sortParamList[i] = sortParam;
		}

		Array.Sort(sortParamList, CompareZ);

		int num = 0;
		float z = 0.0f;

		for (int i = 0; i < charaCount; ++i) {
			CharaMove charaMove = list[sortParamList[i].index];

			if (z != sortParamList[i].z) {
				z = sortParamList[i].z;
				num++;
			}

			SetDepth(charaMove.texture, num);
		}
	}
	
	/// <summary>
	/// Zソートのためのコンペア関数.
	/// </summary>
	private static int CompareZ(SortParam a, SortParam b)
	{
		// Returns -1 when a.z is larger, so Array.Sort puts larger z first.
		float n = b.z - a.z;
		if (n == 0)
			return 0;
		if (n < 0)
			return -1;
		return 1;
	}

	private void SetDepth(UITexture texture, int depth)
	{
		if(texture != null)
		{
			texture.depth = depth;
		}
	}
	
	/// <summary>
	/// フリック時の反応の実装
	/// </summary>
	private void FlickEvent(int touchNumber, Vector2 start, Vector2 end, float angle)
	{
		// Only the flick start point is hit-tested against the background collider; vertical
		// movement and angle are ignored. With flickThreshold 50, a flick from x 100 to 200 turns
		// right, and one to 40 turns left.
		Vector3 v = currentCamera.ScreenToWorldPoint(new Vector3(start.x, start.y, 0));
		
		if (end.x - start.x > flickThreshold)
		/// 右方向へフリック.
		{
			if (GameUtility.IsHit(v, collider))
			{
				OnRight();
			}
		}
		else if (start.x - end.x > flickThreshold)
		/// 左方向へフリック.
		{
			if (GameUtility.IsHit(v, collider))
			{
				OnLeft();
			}
		}
	}

	public void OnBack()
	{
		// Leaving works only while idle. ESubTaskNum then stops all phase steps during the
		// fade-out.
		if(eSubTask == ESubTask.ESubTaskUpdate)
		{
			FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.MyPage, 0.3f, true);
			eSubTask = ESubTask.ESubTaskNum;
		}
	}
	
	public void OnDiagnosisTop()
	{
		// Unlike OnBack, this works in any phase.
		FadeController.loadDiagnosisScene();
		eSubTask = ESubTask.ESubTaskNum;
	}

	public void OnDestroy()
	{
	}
}
