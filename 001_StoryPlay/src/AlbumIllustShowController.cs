/*
 * Shows one full illustration, chosen through the static selectedImage, with its title and
 * description. The image is downloaded when the server copy is newer or the file is missing; once
 * the download ends, or straight away if none is needed, initUI builds the texture and starts a
 * fade. Update then runs the header and footer animations followed by the main animation.
 * Background taps and header button events toggle the header and the bar and text animations, but
 * only in the Idle phase.
 */
using UnityEngine;
using System;
using System.Collections;

public class AlbumIllustShowController: SceneController
{
	private enum SubTask {
		LoadingBundle,
		FadeIn,
		HeaderAnimation,
		MainAnimation,
		Idle,
	}

	SubTask subTask;
	
	/// <summary>
	/// Set by the list scene before it loads this scene.
	/// </summary>
	public static int selectedImage = -1;
	public Animation mainAnimation;
	public UILabel titleLabel, descriptionLabel;
	public UITexture image;

	public UIStartEndAnimation uiBarAnime;
	public UIStartEndAnimation uiTextAnime;

	private Downloader downloader;
	private string storagePath;
	private DownloadItem localFileList;		// LoadAssetBundle でロードする

	protected override void Start()
	{
		mainAnimation.Play();
		mainAnimation[mainAnimation.clip.name].speed = 0f;	// first frame
		
		// Runs before base.Start and sets the phase, either LoadingBundle or, through initUI,
		// FadeIn.
		loadAssetBundle();

		base.Start();

		// コールバック呼出し設定
		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_ILLUST_SHOW);
		header.OnBtnEvent += OnHeaderOnButton;
		header.OffBtnEvent += OnHeaderOffButton;
	}

	private void loadAssetBundle()
	{
		// Idle only marks that no download is pending; initUI then sets FadeIn.
		subTask = SubTask.Idle;
		string filename = AlbumDataManager.I.findIllustDataByID(selectedImage).filename;
		storagePath = Application.persistentDataPath + "/assets/img/album/illust/image/" + filename;
		string url = GameConfig.APP_CDN_URL + "assets/img/album/illust/image/" + filename;
		if (IsUpdated (url) || !System.IO.File.Exists (storagePath)) {
			downloader = new Downloader ();
			StartCoroutine (LoadIllust (url));
			subTask = SubTask.LoadingBundle;
		}
		
		if (subTask == SubTask.Idle) {
			initUI ();
		}
	}

	protected override void Update()
	{
		base.Update();

		switch (subTask)
		{
		case SubTask.LoadingBundle:
			// loading, or loaded
			break;
		case SubTask.FadeIn:
			if (FadeController.IsExecFade())
				return;
			StartHeaderAnime();
			StartFooterAnime();
			subTask = SubTask.HeaderAnimation;
			break;
		case SubTask.HeaderAnimation:
			if (IsExecFooterAnime() || IsExecHeaderAnime())
				return;
			mainAnimation[mainAnimation.clip.name].speed = 1f;
			subTask = SubTask.MainAnimation;
			break;
		case SubTask.MainAnimation:
			if (mainAnimation.isPlaying == true)
				return;
			subTask = SubTask.Idle;
			break;
		}
	}

	IEnumerator LoadIllust(string url)
	{
		var routine = downloader.StartDownload (url, storagePath, 120f, 1);
		while (routine.MoveNext()) {
			yield return routine.Current;
		}
				
		// The local list is updated and saved only on success; initUI still runs after a failure,
		// using any file already on disk.
		if (downloader.Status == Downloader.Result.OK) {
			AlbumIllustMainController.OnUpdated (localFileList, url);
			StartCoroutine (DownloadManager.I.WriteLocalFileList (localFileList));
		}

		initUI ();
	}
	
	private void initUI()
	{
		var data = AlbumDataManager.I.findIllustDataByID(selectedImage);
		titleLabel.text = data.title;
		descriptionLabel.text = data.description;

		byte[] bytes = null;
		// Prefers the freshly downloaded bytes and falls back to the stored file; a failed read
		// leaves bytes null.
		if (downloader != null && downloader.bytes != null) {
			bytes = downloader.bytes;
		} else if (System.IO.File.Exists (storagePath)) {
			try {
				bytes = System.IO.File.ReadAllBytes (storagePath);
			} catch (Exception) {
			}
		}

		// Cleared first so an image that cannot be decoded shows nothing.
		image.mainTexture = null;
		if (bytes != null) {
			var tex = new Texture2D (1, 1, TextureFormat.RGB24, false);
			if (tex.LoadImage (bytes)) {
				image.mainTexture = tex;
			}
		}

		FadeController.FadeIn (0.3f);
		subTask = SubTask.FadeIn;
	}

	public void onBack()
	{
		FadeController.FadeOutApplicationLoadLevel (GameScene.EScene.Back, 0.3f, true);
	}

	private bool IsUpdated(string url)
	{
		if (localFileList == null) {
			localFileList = DownloadManager.LoadLocalFileList ();
		}
		return AlbumIllustMainController.IsUpdated (localFileList, url);
	}

	
	public void OnClickBackGround()
	{
		if( subTask == SubTask.Idle )
		{
			Header	header = GetHeader();
			// A background tap switches the header to the opposite state.
			if( header.IsHeaderOffButton() == true )
			{
				header.OnOnButtonAnime();
			}
			else
			{
				header.OnOffButtonAnime();
			}
		}
	}

	public void OnHeaderOnButton()
	{
		if( subTask == SubTask.Idle )
		{
			// Turning the header on plays the end animations of the bar and text, and turning it
			// off plays their start animations.
			GameUtility.PlayUIEndAnime( uiBarAnime );
			GameUtility.PlayUIEndAnime( uiTextAnime );
		}
	}

	public void OnHeaderOffButton()
	{
		if( subTask == SubTask.Idle )
		{
			GameUtility.PlayUIStartAnime( uiBarAnime );
			GameUtility.PlayUIStartAnime( uiTextAnime );
		}
	}

}
