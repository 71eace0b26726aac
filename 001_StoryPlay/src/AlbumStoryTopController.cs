/// <summary>
/// Runs the album story top menu as a step machine advanced in Update. It waits for the fade-in,
/// plays the header, footer and two UI start animations, then idles. Menu buttons are accepted only
/// while idle: each records a target scene and starts the exit sequence. That sequence plays the UI
/// end animations, then the header and footer end animations, and finally fades out into the
/// recorded scene. The loading icon shown in Awake is hidden once the fade-in ends.
/// </summary>
public class AlbumStoryTopController : SceneController
{
	// 処理サブタスク.
	private enum ESubTask
	{
		ESubTaskFadeIn = 0,			//!< フェードイン.
		ESubTaskStartUIAnime,		//!< UIアニメ開始.
		ESubTaskStartUIAnimeEnd,	//!< UIアニメ終了確認.
		ESubTaskUpdate,				//!< 更新.
		ESubTaskStartEndUIAnime,	//!< UI終了アニメ開始.
		ESubTaskStartEndAnime,		//!< 終了アニメ開始.
		ESubTaskEndAnime,			//!< 終了アニメ終了確認.
		ESubTaskNextScene,			//!< 次シーン呼出中.
		ESubTaskNum,				//!< タスク数.

	}

	private ESubTask eSubTask = ESubTask.ESubTaskFadeIn;
	/// <summary>
	/// Defaults to MyPage; the button handlers overwrite it before SubTaskEndAnime reads it.
	/// </summary>
	private GameScene.EScene eNextScene = GameScene.EScene.MyPage;

	public UIStartEndAnimation uiBarAnime;
	public UIStartEndAnimation uiMenuAnime;

	protected override void Awake()
	{
		base.Awake();
		ShowLoadingIconAnime ();
	}
	
	protected override void Start()
	{
		base.Start();

		eSubTask = ESubTask.ESubTaskFadeIn;
		FadeController.FadeIn(0.3f);

		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_STORY_TOP);
	}

	protected override void Update()
	{
		base.Update();

		switch(eSubTask)
		{
		// フェードイン.
		case ESubTask.ESubTaskFadeIn:
			SubTaskFadeIn();
			break;
			// UIアニメ開始.
		case ESubTask.ESubTaskStartUIAnime:
			SubTaskStartUIAnime();
			break;
			// UIアニメ終了確認.
		case ESubTask.ESubTaskStartUIAnimeEnd:
			SubTaskStartUIAnimeEnd();
			break;
			// 更新.
		case ESubTask.ESubTaskUpdate:
			// Idle: only the button handlers move the machine on from here.
			break;
			// UI終了アニメ開始.
		case ESubTask.ESubTaskStartEndUIAnime:
			SubTaskStartEndUIAnime();
			break;
			// 終了アニメ開始.
		case ESubTask.ESubTaskStartEndAnime:
			SubTaskStartEndAnime();
			break;
			// 終了アニメ終了確認.
		case ESubTask.ESubTaskEndAnime:
			SubTaskEndAnime();
			break;
			// 次シーン呼出中.
		case ESubTask.ESubTaskNextScene:
			// Last step, during which nothing else runs while the next scene loads.
			break;
		};
	}

	/**
	 フェードイン.
	 **/
	private void SubTaskFadeIn()
	{
		// Waits for the fade started in Start before hiding the loading icon and starting the
		// header and footer.
		if(FadeController.IsExecFade())
			return;

		HideLoadingIconAnime ();

		// ヘッダ、フッタアニメ開始.
		StartHeaderAnime();
		StartFooterAnime();

		// サブタスク更新.
		eSubTask = ESubTask.ESubTaskStartUIAnime;
	}

	/**
	 UIアニメ開始.
	 **/
	private void SubTaskStartUIAnime()
	{
		// ヘッダ、フッタアニメ終了待ち.
		if(IsExecHeaderAnime() || IsExecFooterAnime())
			return;

		// UI開始アニメ開始.
		GameUtility.PlayUIStartAnime(uiBarAnime);
		GameUtility.PlayUIStartAnime(uiMenuAnime);

		// チュートリアル開始.
		TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.album.ToString());

		// サブタスク更新.
		eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;
	}

	/**
	 UIアニメ終了確認.
	 **/
	private void SubTaskStartUIAnimeEnd()
	{
		// ヘッダ、フッタアニメ終了待ち.
		if(GameUtility.IsPlayUIAnime(uiBarAnime) || GameUtility.IsPlayUIAnime(uiMenuAnime))
			return;

		// サブタスク更新.
		eSubTask = ESubTask.ESubTaskUpdate;
	}

	/**
	 UI終了アニメ開始.
	 **/
	private void SubTaskStartEndUIAnime()
	{
		// UI終了アニメ開始.
		GameUtility.PlayUIEndAnime(uiBarAnime);
		GameUtility.PlayUIEndAnime(uiMenuAnime);

		// サブタスク更新.
		eSubTask = ESubTask.ESubTaskStartEndAnime;
	}

	/**
	 終了アニメ開始.
	 **/
	private void SubTaskStartEndAnime()
	{
		// ヘッダアニメ終了待ち.
		if(GameUtility.IsPlayUIAnime(uiBarAnime) || GameUtility.IsPlayUIAnime(uiMenuAnime))
			return;

		// ヘッダ、フッタアニメ終了アニメ開始.
		EndHeaderAnime();
		EndFooterAnime();

		// サブタスク更新.
		eSubTask = ESubTask.ESubTaskEndAnime;
	}

	/**
	 終了アニメ終了確認.
	 **/
	private void SubTaskEndAnime()
	{
		// ヘッダアニメ終了待ち.
		if(IsExecHeaderAnime() || IsExecFooterAnime())
			return;

		// サブタスク更新.
		eSubTask = ESubTask.ESubTaskNextScene;

		// 次のシーン呼び出し.
		FadeController.FadeOutApplicationLoadLevel(eNextScene, 0.3f, true);
	}

	// 戻るボタンが押された時の処理
	public void OnBack()
	{
		// Presses outside the idle step are ignored, so an early or repeated press cannot restart
		// the exit sequence or change the target scene partway through.
		if(eSubTask == ESubTask.ESubTaskUpdate )
		{
			eSubTask = ESubTask.ESubTaskStartEndUIAnime;
			eNextScene = GameScene.EScene.MyPage;
		}
	}

	// ストーリー一覧をクリックした時の処理
	public void OnStoryTheater()
	{
		if(eSubTask == ESubTask.ESubTaskUpdate )
		{
			eSubTask = ESubTask.ESubTaskStartEndUIAnime;
			eNextScene = GameScene.EScene.AlbumTheaterTop;
		}
	}

	// マップをクリックした時の処理
	public void OnStoryMapTop()
	{
		if(eSubTask == ESubTask.ESubTaskUpdate )
		{
			eSubTask = ESubTask.ESubTaskStartEndUIAnime;
			eNextScene = GameScene.EScene.StoryLoadMap;
		}
	}

	public void OnAlbumTop()
	{
		if(eSubTask == ESubTask.ESubTaskUpdate )
		{
			eSubTask = ESubTask.ESubTaskStartEndUIAnime;
			eNextScene = GameScene.EScene.AlbumTop;
		}
	}
}
