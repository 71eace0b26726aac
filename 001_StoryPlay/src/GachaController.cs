/*
 * Runs the gacha scene as a frame-driven state machine over up to five sub-screens. Start
 * instantiates the screen prefabs under "UI Root" and picks the first screen from the GachaManager
 * status, and Update then runs one step of eSubTask each frame. Leaving a screen goes through the
 * public OnChange methods: header and footer exit animations, a 0.3 s fade out, release of the
 * current screen's UI, then ChangeSubScene. After that the controller idles until GachaViewFadeIn
 * starts the fade-in and entry animations. IsStartEndAnimation stays true from either GoStart
 * method until the matching animation sequence has finished.
 */
using System;
using UnityEngine;

public class GachaController : SceneController
{
    /// <summary>
    /// Each value is an index into aGachaScreen and into the prefab array built in Start, so its
    /// order must match both arrays.
    /// </summary>
    public enum ESubScene
    {
        EGachaSelect,
        EGachaTop,
        EGachaDirection,
        EGachaGetList,
        EGachaCollectionSheet,
        // 最後に要素追加(ENUM値最後をチェックしています)
    }

    /// <summary>
    /// Steps of the transition machine run by Update. ESubTaskNum has no case there, so it acts as
    /// the wait state in which nothing advances until a public method sets a new step.
    /// </summary>
    private enum ESubTask
    {
        ESubTaskApiResult,
        ESubTaskFadeIn,
        ESubTaskStartUIAnime,
        ESubTaskStartUIAnimeEnd,
        ESubTaskUpdate,
        ESubTaskStartEndUIAnime,
        ESubTaskStartEndAnime,
        ESubTaskEndAnime,
        ESubTaskNextScene,
        ESubTaskGachaEnd,

        ESubTaskNum,
    }

    public GachaController.ESubScene defaultScene;
    public GameObject gachaSelectPrefab;
    public GameObject gachaTopPrefab;
    public GameObject gachaDirectionPrefab;
    public GameObject titleHeaderPrefab;
    // バー直線アニメーション
    public UIStartEndAnimation uiBarAnime;

    /// <summary>
    /// True while an entry or exit sequence runs; set by GoStartUIAnime or GoStartEndUIAnime,
    /// cleared by SubTaskStartUIAnimeEnd or SubTaskEndAnime.
    /// </summary>
    private bool _IsStartEndAnimation;

    public bool IsStartEndAnimation { get { return _IsStartEndAnimation; } }

    GachaController.ESubTask eSubTask;

    /// <summary>
    /// Target chosen by the OnChange methods and applied by SubTaskChangeSubScene once the fade out
    /// ends.
    /// </summary>
    GachaController.ESubScene eNextSubScene;
    /// <summary>
    /// Screen currently shown; ChangeSubScene hides this one before showing the next.
    /// </summary>
    GachaController.ESubScene eNowShowScene;

    /// <summary>
    /// Length is EGachaCollectionSheet + 1, i.e. 5, one slot per ESubScene value; a value declared
    /// after EGachaCollectionSheet would have no slot here.
    /// </summary>
    GameObject[] aGachaScreen = new GameObject[(int)ESubScene.EGachaCollectionSheet+1];

    /// <summary>
    /// Whether footer and header play their enter and exit animations; written by
    /// GachaViewFadeIn/FadeOut and OnChangeDirection, read by the fade-in and exit steps.
    /// </summary>
    private bool isFooterAnim;
    private bool isHeaderAnim;

    private bool IsStorageMode = false;

    private SoundConfig.BGM backupBgm;

	protected override void Awake()
	{
		//ストーリー下位区分切り替え用のセーブデータ削除
		PermanentMemory.Singleton().Clear("StoryLoad");
		
		//表示する前にBGMを設定しておく
		backupBgm = bgm;

		base.Awake();
	}
	// Use this for initialization
	protected override void Start()
	{
		int count = 0;

		// One entry per ESubScene value; the null entries for EGachaGetList and
		// EGachaCollectionSheet leave those screen slots empty, so only the first three screens
		// exist in this scene.
		GameObject[] aPrefab = { gachaSelectPrefab, gachaTopPrefab, gachaDirectionPrefab, null, null };
	
		GameObject objUIRoot = GameObject.Find("UI Root");

		//---------------------------------------------
		//  Create GachaScreen
		//---------------------------------------------
		foreach (ESubScene i in Enum.GetValues(typeof(ESubScene)))
		{
			count = (int)i;
			if(aPrefab[count] == null)
			{
				aGachaScreen[count] = null;
				continue;
			}
			// Each instance is enabled and parented under UI Root while keeping its prefab's local
			// transform (see GameUtility.AddChild).
			aGachaScreen[count] = Instantiate(aPrefab[count]) as GameObject;
			aGachaScreen[count].SetActive(true);
			GameUtility.AddChild(aGachaScreen[count], objUIRoot);
		}
		// Picks the first screen: the direction screen with no BGM after a limited gacha, the top
		// screen when forceTopScene is set, otherwise the inspector's defaultScene. forceTopScene
		// is cleared later in ChangeSubScene.
		if (GachaManager.I.GachaStatus.eStatus == (int)GachaManager.SGachaStatus.EDirectionStatus.eAfterLimitedGacha)
		{
			bgm = SoundConfig.BGM.None;
			eNowShowScene = ESubScene.EGachaDirection;
		}
		else if (GachaManager.I.GachaStatus.forceTopScene)
		{
			backupBgm = bgm;
			eNowShowScene = ESubScene.EGachaTop;
		}
		else
		{
			backupBgm = bgm;
			eNowShowScene = defaultScene;
		}
		base.Start();

		isFooterAnim = true;
		isHeaderAnim = true;
		{
			Header header = GetHeader();
			header.SetHelpUrl(WebViewConfig.WEBVIEW_AVATAR_GACHA);

			// All screens start hidden; the first Update runs SubTaskApiResult, which shows
			// eNowShowScene.
			aGachaScreen[(int)ESubScene.EGachaSelect].SetActive(false);
			aGachaScreen[(int)ESubScene.EGachaTop].SetActive(false);
			aGachaScreen[(int)ESubScene.EGachaDirection].SetActive(false);

			eSubTask = ESubTask.ESubTaskApiResult;
		}
	}

	protected override void Update()
	{
		base.Update();

		// Waiting steps return early and are retried on the next frame, so a step may run over
		// many frames.
		switch (eSubTask)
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
		case ESubTask.ESubTaskStartUIAnimeEnd:
			SubTaskStartUIAnimeEnd();
			break;
		case ESubTask.ESubTaskUpdate:
			break;
		case ESubTask.ESubTaskStartEndUIAnime:
			SubTaskStartEndUIAnime();
			break;
		case ESubTask.ESubTaskStartEndAnime:
			SubTaskStartEndAnime();
			break;
		case ESubTask.ESubTaskEndAnime:
			SubTaskEndAnime();
			break;
		case ESubTask.ESubTaskNextScene:
			SubTaskChangeSubScene();
			break;
		case ESubTask.ESubTaskGachaEnd:
			break;
		}
	}

	/// <summary>
	/// Shows the start screen, then parks the machine in ESubTaskNum until the screen calls
	/// GachaViewFadeIn.
	/// </summary>
	private void SubTaskApiResult()
	{
		//シーン初期化
		ChangeSubScene(eNowShowScene);

		eSubTask = ESubTask.ESubTaskNum;
	}

	/// <summary>
	/// Entered from GachaViewFadeIn. It waits for the fade, starts the footer enter animation (or,
	/// when the footer doesn't animate but is in storage mode, its middle-out animation) and the
	/// header animation, then passes to SubTaskStartUIAnime.
	/// </summary>
	private void SubTaskFadeIn()
	{
		//---------------------------------------------
		//  フェードアウト終了
		//---------------------------------------------
		if (FadeController.IsExecFade())
		{
			return;
		}

		//---------------------------------------------
		//  下部UI戻る
		//---------------------------------------------
		if (isFooterAnim == true)
		{
			StartFooterAnime();
		}
		else if (GetFooter() != null && GetFooter().IsStorageMode)
		{
			GetFooter().StartFooterMiddleOutAnime();
		}
        
        //---------------------------------------------
        //  ヘッダー戻る
        //---------------------------------------------
        if (isHeaderAnim == true)
        {
            StartHeaderAnime();
        }

		GoStartUIAnime();
	}

	private void SubTaskStartUIAnime()
	{
		//---------------------------------------------
		//  アニメーション待ち
		//---------------------------------------------
		if (IsExecHeaderAnime() == true || IsExecFooterAnime() == true)
		{
			return;
		}


		//---------------------------------------------
		//  ヘッダー・フッター
		//---------------------------------------------
		Header header = GetHeader();
		// The header gets the help button, plus the news icon animation, only when the footer
		// animated in; otherwise it gets no button.
		if (isFooterAnim == true)
		{
			if (header)
				header.StartNewsIconAnime();
            
            header.eBtnType = Header.EButtonType.Help;
        }
		else
		{
			header.eBtnType = Header.EButtonType.None;
		}

		eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;
	}

	private void SubTaskStartUIAnimeEnd()
	{
		_IsStartEndAnimation = false;
		eSubTask = ESubTask.ESubTaskUpdate;
	}


	/// <summary>
	/// First exit step, set by GoStartEndUIAnime; it only hands over to SubTaskStartEndAnime on the
	/// next frame.
	/// </summary>
	private void SubTaskStartEndUIAnime()
	{
		eSubTask = ESubTask.ESubTaskStartEndAnime;
	}

	private void SubTaskStartEndAnime()
	{
		//---------------------------------------------
		//  下部UI出る
		//---------------------------------------------
		if(isFooterAnim == true)
		{
			EndFooterAnime();
		}
		else if(GetFooter() != null && GetFooter().IsStorageMode)
		{
			GetFooter().EndFooterMiddleOutAnime();
		}

        //---------------------------------------------
        //  ヘッダー出る
        //---------------------------------------------
        if (isHeaderAnim == true)
        {
            EndHeaderAnime();
        }

        eSubTask = ESubTask.ESubTaskEndAnime;
    }

	private void SubTaskEndAnime()
	{
		//---------------------------------------------
		//  アニメーション待ち
		//---------------------------------------------
		if ( IsExecHeaderAnime() == true || IsExecFooterAnime() == true )
		{
			return;
		}

		// Once the animations stop, the flag clears and a 0.3 s fade out starts;
		// SubTaskChangeSubScene waits for it.
		_IsStartEndAnimation = false;

		eSubTask = ESubTask.ESubTaskNextScene;
		FadeController.FadeOut( 0.3f, false );
	}
	
	private void SubTaskChangeSubScene()
	{
		//---------------------------------------------
		//  フェードアウト終了
		//---------------------------------------------
		if (FadeController.IsExecFade())
		{
			return;
		}
		//次のシーンの初期化を行う前に解放
		GachaBase gachaBase = aGachaScreen[(int)eNowShowScene].GetComponent<GachaBase>();
		gachaBase.ReleaseUi();
		
		ChangeSubScene(eNextSubScene);

		// Parks again until the new screen calls GachaViewFadeIn.
		eSubTask = ESubTask.ESubTaskNum;
	}

	/// <summary>
	/// Starts a 0.3 s fade in and the fade-in step, and stores which bars animate; GetFooter must
	/// return a footer here.
	/// </summary>
	public void GachaViewFadeIn(bool footerPlayAnim = true, bool headerPlayAnim = true, bool storageMode = false)
	{
		FadeController.FadeIn(0.3f);
		eSubTask = ESubTask.ESubTaskFadeIn;
		isFooterAnim = footerPlayAnim;
        isHeaderAnim = headerPlayAnim;
        GetFooter().IsStorageMode = storageMode;
    }
	
	/// <summary>
	/// Only starts a fade out and stores the flags; unlike GachaViewFadeIn it leaves eSubTask
	/// unchanged.
	/// </summary>
	public void GachaViewFadeOut(bool footerPlayAnim = true, bool headerPlayAnim = true, bool storageMode = false)
	{
		FadeController.FadeOut(0.3f, false);
		isFooterAnim = footerPlayAnim;
        isHeaderAnim = headerPlayAnim;
        GetFooter().IsStorageMode = storageMode;
    }

	public bool GachaViewIsFade()
	{
		return FadeController.IsExecFade();
	}

	//強制直線アニメーション再生
	public void PlayBarAnime()
	{
		GameUtility.PlayUIStartAnime (uiBarAnime);
	}	

	private void ChangeSubScene(ESubScene i_eSubScene)
	{
		// Select and Top show the title header and play ach_bgm13; the other screens hide it.
		if(i_eSubScene == GachaController.ESubScene.EGachaSelect || i_eSubScene == GachaController.ESubScene.EGachaTop)
		{
			titleHeaderPrefab.SetActive(true);
			SoundManager.I.PlaySound(SoundConfig.BGM.ach_bgm13);
		}
		else
		{
			titleHeaderPrefab.SetActive(false);
		}

		Header header = GetHeader();
		Footer footer = GetFooter();
		header.gameObject.SetActive(true);
		footer.gameObject.SetActive(true);

		// The footer's pull-down button is shown after a limited gacha or when forceTopScene is
		// set; forceTopScene is cleared so it takes effect only once.
		if (GachaManager.I.GachaStatus.eStatus == (int)GachaManager.SGachaStatus.EDirectionStatus.eAfterLimitedGacha)
		{
			footer.pullDownButton.SetActive(true);
		}
		else if (GachaManager.I.GachaStatus.forceTopScene)
		{
			GachaManager.I.GachaStatus.forceTopScene = false;
			footer.pullDownButton.SetActive(true);
		}

		// Hides the previous screen, then shows the new one; when both are the same, as on the
		// first call, it stays visible.
		aGachaScreen[(int)eNowShowScene].SetActive(false);
		eNowShowScene = i_eSubScene;
		aGachaScreen[(int)i_eSubScene].SetActive(true);
	}

	// 選択シーンに
	public void OnChangeSelect()
	{
		GoStartEndUIAnime();
		// CancelInvoke stops pending Invoke calls on the footer before it leaves.
		GetFooter().CancelInvoke();	//演出キャンセル
		eNextSubScene = GachaController.ESubScene.EGachaSelect;
	}

	// トップシーンに
	public void OnChangeTop()
	{
		GoStartEndUIAnime();
		eNextSubScene = GachaController.ESubScene.EGachaTop;
	}

	// ガチャ演出に
	public void OnChangeDirection()
	{
		GoStartEndUIAnime();
		//すでに倉庫ボタン押してトップ戻って今回直接演出画面に入る時はアニメしない
		if (GetFooter().IsStorageMode == false)
		{
			isFooterAnim = true;
		}
		eNextSubScene = GachaController.ESubScene.EGachaDirection;
		SoundManager.I.PlaySound(SoundConfig.BGM.None);
	}

	/// <summary>
	/// ガチャリスト演出受け取り遷移
	/// </summary>
	public void OnChangeGetList()
	{
		GoStartEndUIAnime();
        //アニメーションを強制的に有効に
        GetFooter().IsStorageMode = false;
		// Goes back to the top screen, not EGachaGetList, with footer animation re-enabled and the
		// gacha status switched to eGetShow.
		eNextSubScene = GachaController.ESubScene.EGachaTop;
		//受け取りモードに変更
		GachaManager.I.GachaStatus.SetStatus(GachaManager.SGachaStatus.EDirectionStatus.eGetShow);
	}

	public void OnBack()
	{
		// Only Select and Top react; back does nothing on other screens. From Select,
		// ESubTaskGachaEnd stops further steps while the scene fades to MyPage; from Top the gacha
		// list is cleared and the select transition starts.
		switch (eNowShowScene)
		{
			case GachaController.ESubScene.EGachaSelect:
				eSubTask = ESubTask.ESubTaskGachaEnd;
				FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.MyPage, 0.3f, true);
				break;
			case GachaController.ESubScene.EGachaTop:
				GachaManager.I.ClearGachaList();
				OnChangeSelect();
				break;
		}
	}

	// スタートアニメを開始する
	private void GoStartUIAnime()
	{
		eSubTask = ESubTask.ESubTaskStartUIAnime;
		_IsStartEndAnimation = true;
	}

	// エンドアニメを開始する
	private void GoStartEndUIAnime()
	{
		eSubTask = ESubTask.ESubTaskStartEndUIAnime;
		_IsStartEndAnimation = true;
	}

}
