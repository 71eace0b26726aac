/*
 * Drives the illustration album list scene: after two user and album API calls and a version
 * check, it loads each character's UI bundle and downloads any unlocked thumbnail that is missing
 * or older than the server copy. Update then steps through a fixed order: wait for loads, fade in,
 * header and footer animations, the main animation, then idle tail animations. Static fields carry
 * the album type and character across scene loads, and flicks or tab presses rebuild the title and
 * thumbnail grid. The download-version helpers are static so the full-image scene can reuse them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AlbumIllustMainController: SceneController
{
	/// <summary>
	/// Static, so callers set these before the scene loads and they persist between scenes;
	/// characterID 0 selects the common album, 1..characterCount a character's own album.
	/// </summary>
	public static AlbumType albumType;
	public static int characterID;
	public static int scenarioID = 1;

	public enum AlbumType {
		Main,
		Event,
		Special,
	}

	private enum SubTask {
		WaitingForAPI,
		LoadingBundle,
		FadingIn,
		HeaderAnimation,
		MainAnimation,
		Idling,
	}
	
	public GameObject characterTitle;
	public GameObject commonTitle;
	
	public Animation mainAnimation;
	public GameObject[] eventBalloon;
	
	public Popup3DAnimator unlockEventPopup;
	
	public GameObject[] mainTab;
	public GameObject[] sequelTab;

	public UIGrid grid;
	public GameObject OriginalTab;		// Unity上だとオリジナルタブの操作が必須なんで
	public GameObject ImageInstance;

	/// <summary>
	/// Scene phase; WaitingForAPI and LoadingBundle also block character switching in onNext and
	/// onPrev.
	/// </summary>
	SubTask subTask;
	Animation tailAnimation;
	string clipName;
	float nextAnimTime;

	int characterCount = 1;
	AssetUtility assetUtility;
	Dictionary<int,string> assetUIKeys;
	GameObject PageObject;
	DownloadItem localFileList;
	/// <summary>
	/// True while LoadThumbnails runs, so Update stays in LoadingBundle until every download
	/// finishes.
	/// </summary>
	bool thumbnailLoading;
	private AlbumFlickController flickCtrl;

	protected override void Start()
	{
		// Playing at speed 0 freezes the clip on its first frame until the header and footer
		// animations end.
		mainAnimation.Play();
		// first frame
		mainAnimation[mainAnimation.clip.name].speed = 0f;

		base.Start();
		flickCtrl = GetComponent<AlbumFlickController>();
		Utility.ASSERT(flickCtrl != null);
		flickCtrl.initFlickData(GetComponent<Gestures>(), GameObject.Find("BgCharaSelect").GetComponent<BoxCollider>(), Camera.allCameras[0]);
		flickCtrl.flickRight = FlickRight;
		flickCtrl.flickLeft = FlickLeft;
		
		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_ILLUST_MAIN);
	}

	
	public void FlickRight(){
		onPrev ();
	}
	
	public void FlickLeft(){
		onNext ();
	}

	protected override void Update()
	{
		base.Update();

		switch (subTask) {
		case SubTask.LoadingBundle:
			// Waits until every character bundle requested in loadAssetBundle has finished.
			foreach (var item in assetUIKeys) {
				if (!assetUtility.IsDone(item.Value)) {
					return;
				}
			}
			if (thumbnailLoading)
				return;
			initUI();
			break;
		case SubTask.FadingIn:
			if (FadeController.IsExecFade ())
				return;
			StartHeaderAnime();
			StartFooterAnime();
			subTask = SubTask.HeaderAnimation;
			break;
		case SubTask.HeaderAnimation:
			if (IsExecFooterAnime () || IsExecHeaderAnime ())
				return;
			mainAnimation[mainAnimation.clip.name].speed = 1f;
			subTask = SubTask.MainAnimation;
			break;
		case SubTask.MainAnimation:
			if (mainAnimation.isPlaying == true)
				return;
				
			// Zero makes the first tail animation play on the next frame.
			nextAnimTime = 0f;
			subTask = SubTask.Idling;
			break;
		case SubTask.Idling:
			nextAnimTime -= Time.deltaTime;
			if (nextAnimTime > 0f)
				return;

			// Random.value is in [0,1], so the next tail animation waits between 2 and 6 seconds.
			nextAnimTime = UnityEngine.Random.value * 4f + 2f;
			tailAnimation.Play(clipName);
			break;
		}
	}

	protected override void PreRequest(ApiRequest request)
	{
		request.AddPreRequest("/user/character/get_all", null);
		request.AddPreRequest("/album/illustration/get_list", null);
		DownloadManager.RequestVersion(request);
		subTask = SubTask.WaitingForAPI;
	}

	protected override void OnJsonParsed()
	{
		base.OnJsonParsed();

		loadAssetBundle();
	}

	private bool IsUpdated(string url)
	{
		if (localFileList == null) {
			localFileList = DownloadManager.LoadLocalFileList();
		}
		return IsUpdated(localFileList, url);
	}

	/// <summary>
	/// True only when the server list has an entry for url and the local list lacks it or holds a
	/// lower version; a url unknown to the server never counts as updated.
	/// </summary>
	public static bool IsUpdated(DownloadItem localFileList, string url)
	{
		DownloadItem server = DownloadManager.I.GetDownloadItem;
		DlcItem server_dlc = server.dlcItems.Find((DlcItem item) => { return item.dlc_path == url; });
		DlcItem client = localFileList.dlcItems.Find((DlcItem item) => { return item.dlc_path == url; });
		if (server_dlc != null) {
			if (client == null || client.version < server_dlc.version) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Replaces the local entry with the server's so the file no longer reads as updated; does
	/// nothing if the server has no entry for url.
	/// </summary>
	public static void OnUpdated(DownloadItem localFileList, string url)
	{
		DownloadItem server = DownloadManager.I.GetDownloadItem;
		DlcItem server_dlc = server.dlcItems.Find((DlcItem item) => { return item.dlc_path == url; });
		DlcItem client = localFileList.dlcItems.Find((DlcItem item) => { return item.dlc_path == url; });
		if (server_dlc != null) {
			if (client != null) {
				localFileList.dlcItems.Remove(client);
			}
			localFileList.dlcItems.Add(server_dlc);
		}
	}

	private void loadAssetBundle()
	{
		GameObject bundleInstance = new GameObject();
		assetUtility = bundleInstance.AddComponent<AssetUtility>();

		assetUIKeys = new Dictionary<int, string>();

		// Idling here only means nothing is pending; any unfinished load below switches it to
		// LoadingBundle, and if none remains initUI runs at once and sets FadingIn.
		subTask = SubTask.Idling;
		foreach (var item in CharacterDataManager.I.Datas) {
			AssetBundle assetBundle;
			// A null bundle means it is still loading, so Update must wait for its key.
			assetUIKeys[item.id] = assetUtility.LoadAlbumCharacterUI(item.id, 1, out assetBundle);

			if (assetBundle == null) {
				subTask = SubTask.LoadingBundle;
			}
		}

		var illustList = AlbumDataManager.I.illustDataList;
		var urlList = new List<KeyValuePair<string, string> >(illustList.Count);
		foreach (var item in illustList) {
			if (item.isLocked)
				continue;

			var filename = "assets/img/album/illust/thumb/" + item.filename;
			var path = Application.persistentDataPath + "/" + filename;
			var url = GameConfig.APP_CDN_URL + filename;
			// A thumbnail is fetched when the server has a newer version or the file is absent
			// from persistent storage.
			if (IsUpdated(url) || !System.IO.File.Exists(path)) {
				urlList.Add(new KeyValuePair<string, string> (path, url) );
			}
		}

		// urlList can only be non-empty after IsUpdated ran, so localFileList is loaded by the
		// time LoadThumbnails uses it.
		if (urlList.Count > 0) {
			thumbnailLoading = true;
			StartCoroutine (LoadThumbnails (urlList));
			subTask = SubTask.LoadingBundle;
		}

		if (subTask == SubTask.Idling) {
			initUI();
		}

		if (OriginalTab != null) {
			OriginalTab.SetActive(albumType == AlbumType.Main);
		}
	}

	/// <summary>
	/// Downloads run one after another; only successful ones are recorded as current, and the local
	/// list is written once after all of them.
	/// </summary>
	IEnumerator LoadThumbnails (List<KeyValuePair<string, string> > url)
	{
		Downloader downloader = new Downloader ();
		int end = url.Count;
		for (int i=0; i<end; i++) {
			var routine = downloader.StartDownload (url [i].Value, url [i].Key, 120f, 1);
			while (routine.MoveNext()) {
				yield return routine.Current;
			}
			if (downloader.Status == Downloader.Result.OK) {
				OnUpdated (localFileList, url [i].Value);
			}
		}
		StartCoroutine (DownloadManager.I.WriteLocalFileList (localFileList));
		thumbnailLoading = false;
	}
	
	/// <summary>
	/// skipFade is true when switching characters, which skips the fade and phase reset and keeps
	/// the characterCount read on the first call.
	/// </summary>
	private void initUI(bool skipFade = false)
	{
		if (!skipFade) {
			FadeController.FadeIn (0.3f);
			subTask = SubTask.FadingIn;
			characterCount = CharacterDataManager.I.Count;
		}

		// イベントタブを切り替えるか
		foreach (GameObject g in eventBalloon) {
			g.SetActive(albumType == AlbumType.Event);
		}
		
		if (characterID == 0) {
			characterTitle.SetActive(false);
			commonTitle.SetActive(true);
			tailAnimation = commonTitle.animation;
			clipName = "AlbumIllustMain_CommonTail";
			initThumbnails();
		}
		else {
			characterTitle.SetActive(true);
			commonTitle.SetActive(false);

			int charaID = characterID;
			// Throws if characterID has no key in assetUIKeys.
			string key = assetUIKeys[charaID];
			AssetBundle assetBundle = assetUtility.GetAssetBundle (key);
			Utility.ASSERT_MESS (assetBundle != null, "InValidAccess");
			string prefix = AssetUtility.CreateExternalSourceCharacterPath(charaID);
			// D3 pads the id to three digits, so id 7 gives "character007_ui_album".
			string atlasKey = string.Format("character{0:D3}_ui_album", charaID);
			UIAtlas atlas = AssetBundleUtility.LoadUIAtlasFromAssetBundle(assetBundle, prefix, atlasKey);

			UISprite sprite = GameUtility.FindChildComponent<UISprite>(characterTitle, "Devil/Character");
			sprite.atlas = atlas;
			// Event albums use the event variant of the character sprite.
			sprite.spriteName = (albumType == AlbumType.Event ? string.Format("character{0:D3}_ui_albumchibievent", charaID) : string.Format("character{0:D3}_ui_albumchibi", charaID));
			sprite.MakePixelPerfect();

			// 固有アルバムの文字列
			sprite = GameUtility.FindChildComponent<UISprite>(characterTitle, "English");
			sprite.atlas = atlas;
			sprite.spriteName = string.Format("character{0:D3}_ui_albumname_en", charaID);
			sprite.MakePixelPerfect();

			sprite = GameUtility.FindChildComponent<UISprite>(characterTitle, "Japanese");
			sprite.atlas = atlas;
			sprite.spriteName = string.Format("character{0:D3}_ui_albumname_jp", charaID);
			sprite.MakePixelPerfect();

			tailAnimation = characterTitle.animation;

			clipName = "AlbumIllustMain_CharacterTail";

			initThumbnails();
		}
	}

	/// <summary>
	/// Children are collected first so the grid's transform is not changed while it is being
	/// enumerated; detaching them takes them out of the grid at once, even though Destroy only
	/// takes effect later.
	/// </summary>
	public void emptyGrid() {
		List<GameObject> cells = new List<GameObject>();
		foreach (Transform child in grid.transform) {
			cells.Add(child.gameObject);
		}
		foreach (var cell in cells) {
			cell.transform.parent = null;
			GameObject.Destroy(cell);
		}
	}

	private void initThumbnails() {
		emptyGrid();

		// Maps the album type to the category number getCharIllust expects: Main 1, Event 2,
		// Special 3.
		int type = 0;
		switch (albumType) {
		case AlbumType.Main:
			type = 1;
			break;
		case AlbumType.Event:
			type = 2;
			break;
		case AlbumType.Special:
			type = 3;
			break;
		}
		
		int index = 0;
		foreach (var data in AlbumDataManager.I.getCharIllust(characterID, type)) {
			var instance = (GameObject)Instantiate(ImageInstance);
			var obj = instance.transform;
			var c = obj.GetComponent<AlbumMainThumbController>();
			c.illustID = data.illustID;
			obj.gameObject.SetActive(true);
			obj.name = "Thumb_" + index.ToString();
			grid.AddChild(obj);
			obj.localScale = new Vector3(1, 1, 1);
			// Locked entries keep the default cell; unlocked ones load their cached thumbnail, and
			// the frame is shown even when the file cannot be read.
			if (data.isLocked == false) {
				var path = Application.persistentDataPath + "/assets/img/album/illust/thumb/" + data.filename;
				try {
					var tex = new Texture2D(1, 1, TextureFormat.RGB24, false);
		            if (tex.LoadImage(System.IO.File.ReadAllBytes(path)))
					{
						UITexture illust = obj.Find("Illust").GetComponent<UITexture>();
		                illust.mainTexture = tex;
		            }
				} catch (Exception e) {
					// 読めなかったら、次のデータ更新時にDLされるからここではスルーだるし。
				}
				obj.Find("Illust/Frame").gameObject.SetActive(true);
			}
			++index;
		}
	}

	/// <summary>
	/// Locked illustrations open a hint popup, which gets an extra line for Event albums; unlocked
	/// ones pass their id through a static field to the full-image scene.
	/// </summary>
	public void onSelected(int illustID, bool isLocked)
	{
		if (isLocked)
		{
			var illustData = AlbumDataManager.I.findIllustDataByID(illustID);

			GameUtility.FindChildComponent<UILabel>(unlockEventPopup.gameObject, "BodyLabel_0").text = illustData.unlockHintWord;
			GameUtility.FindChildComponent<UILabel>(unlockEventPopup.gameObject, "BodyLabel_1").text = (albumType == AlbumType.Event ? "※ダイヤでの解放でも獲得できます" : string.Empty);
			
			unlockEventPopup.showPopup(false, 0);
		}
		else {
			AlbumIllustShowController.selectedImage = illustID;
			GameSceneController.loadAlbumIllustShowScene();
		}
	}

	public void onNext()
	{
		if (subTask == SubTask.WaitingForAPI || subTask == SubTask.LoadingBundle)
			return;
		// Wraps over 0..characterCount: with 3 characters, next from 3 gives 4 and wraps to 0, and
		// prev from 0 gives -1 and wraps to 3.
		++characterID;
		if (characterID > characterCount) {
			characterID = 0;
		}
		initUI(true);
	}

	public void onPrev()
	{
		if (subTask == SubTask.WaitingForAPI || subTask == SubTask.LoadingBundle)
			return;
		--characterID;
		if (characterID < 0) {
			characterID = characterCount;
		}
		initUI(true);
	}
	
	public void onBack()
	{
		// Sets the illustration album type in the selection scene before the scene goes back to
		// it.
		AlbumCharSelectController.albumType = AlbumCharSelectController.AlbumType.Illustration;
		FadeController.FadeOutApplicationLoadLevel (GameScene.EScene.Back, 0.3f, true);
	}

	public void onMain()
	{
		// Each tab's two objects are switched to opposite states, and the other tab's pair is
		// switched the other way.
		mainTab[0].SetActive(true);
		mainTab[1].SetActive(false);
		sequelTab[0].SetActive(false);
		sequelTab[1].SetActive(true);
		
		albumType = AlbumType.Main;
		initThumbnails();
	}
	public void onSequel()
	{
		mainTab[0].SetActive(false);
		mainTab[1].SetActive(true);
		sequelTab[0].SetActive(true);
		sequelTab[1].SetActive(false);

		// The sequel tab shows the Special album type.
		albumType = AlbumType.Special;
		initThumbnails();
	}
}
