/// <summary>
/// Album index page. It fades in, starts the header and footer animations and waits for them to
/// finish before idling, advancing at most one step per frame in Update. Each album button writes
/// its album type into AlbumCharSelectController's static albumType field, then loads the
/// character-select scene. The back button fades out to MyPage, and Start also sets the page's help
/// link.
/// </summary>
public class AlbumTopController : SceneController
{
	private enum SubTask
	{
		FadeIn,
		HeaderAnimation,
		Idle,
	}

	private SubTask subTask;
		
	protected override void Start()
	{
		FadeController.FadeIn(0.3f);
		this.subTask = SubTask.FadeIn;
		base.Start();
		
		// ヘルプURL
		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_STORY_INDEX);
	}

	protected override void Update()
	{
		base.Update();
		
		switch(subTask)
		{
		case SubTask.FadeIn:
			// フェード中は処理をストップ
			if(FadeController.IsExecFade())
			{
				return;
			}
						
			//アニメーション開始(待ち)
			StartHeaderAnime();
			StartFooterAnime();
		
			// アニメーション待ちに遷移
			this.subTask = SubTask.HeaderAnimation;
			break;
			
		case SubTask.HeaderAnimation:
			// フッター、ヘッダアニメ待ち
			if(IsExecFooterAnime() || IsExecHeaderAnime() )
			{
				//アニメーション待ち
				return;
			}
			
			this.subTask = SubTask.Idle;
			break;
		}
	}

	//デリゲート
	public void onIllustAlbum()
	{
		AlbumCharSelectController.albumType = AlbumCharSelectController.AlbumType.Illustration;
		GameSceneController.loadAlbumCharSelect();
	}

	//デリゲート
	public void onVoiceAlbum()
	{
		AlbumCharSelectController.albumType = AlbumCharSelectController.AlbumType.Voice;
		GameSceneController.loadAlbumCharSelect();
	}

	public void onLive2DAlbum()
	{
		AlbumCharSelectController.albumType = AlbumCharSelectController.AlbumType.Live2D;
		GameSceneController.loadAlbumCharSelect();
	}

	public void onBack()
	{
		FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.MyPage, 0.3f, true);
	}
}
