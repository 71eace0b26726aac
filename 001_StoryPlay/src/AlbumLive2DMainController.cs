/*
 * Drives a Live2D album scene. A per-frame state machine in Update runs the fade-in, the header
 * and footer animations and the main animation, then idles while the player picks a character and
 * an album entry. Picking an unlocked entry queues an open request whose Live2DParam carries the
 * callback to run on success: PlayScript starts the story scene, and PlayLive2D prepares the
 * embedded AlbumLive2dPlayer. Dress info and dress change requests set isConnect, which blocks
 * further input and holds the return to the list until their result handlers clear it. The static
 * characterID and albumType choose which list is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AlbumLive2DMainController : SceneController
{
	/// <summary>
	/// Static, so it outlives the scene; OnCharacterSwitch overwrites it, and the list, dress
	/// requests and panel setup all read it.
	/// </summary>
	public static int characterID = 1;

	/// <summary>
	/// Chooses the category list read by UpdateUI and GetSelectLive2DAlbumData, and the callback an
	/// opened entry runs: Kisekae plays in this scene, while Main and Event go to the story scene.
	/// </summary>
	public static AlbumType albumType;

	public GameObject selectPanel;
	public Animation mainAnimation;
	public Popup3DAnimator unlockInfoPopup;
	public AlbumCharaSelectBig charaBGSelect;

	public AlbumLive2dPlayer player;

	public GameObject mainPanel;
	public GameObject charaSelect;
	public GameObject live2dDressChange;
	public GameObject changeDressOn;
	public GameObject changeDressOff;

	/// <summary>
	/// Steps of the Update state machine. Transitional steps wait on fades or animations, and
	/// Idling waits for input or a new parse.
	/// </summary>
	enum SubTask
	{
		WaitingForAPI,
		InitFadeIn,
		FadeIn,
		HeaderAnimation,
		MainAnimation,
		FadeOutGoToLive2D,
		FadeInLive2D,
		FadeOutGoToTop,
		FadeInTop,
		ChangeCharactorFadeOut,
		Idling,
	}

	public enum AlbumType
	{
		Main,
		Event,
		Kisekae
	}

	/// <summary>
	/// Payload for the open call. The response hands it back as response.@params, so ResultOpen can
	/// run playAct once the server reports result 0.
	/// </summary>
	public struct Live2DParam
	{
		public int m_live2d_album_id;
		public int category_type;
		private System.Action playAct;

		public Live2DParam(int m_live2d_album_id, int category_type, System.Action playAct)
		{
			this.m_live2d_album_id = m_live2d_album_id;
			this.category_type = category_type;
			this.playAct = playAct;
		}

		public void act ()
		{
			playAct ();
		}
	}

	public class DressInfoParam : SnsId
	{
		public int m_chara_id;

		public DressInfoParam (int id)
		{
			this.m_chara_id = id;
		}
	}

	public class DressChangeParam : SnsId
	{
		public int m_chara_id;
		public int m_live2d_album_id;

		public DressChangeParam (int charaId, int album_id)
		{
			this.m_chara_id = charaId;
			this.m_live2d_album_id = album_id;
		}
	}

	SubTask subTask;
	GameObject popupObject;
	/// <summary>
	/// Message shown as a popup when FadeInTop brings the list back; it is emptied after being
	/// shown.
	/// </summary>
	string popupMessage;

	/// <summary>
	/// Entry chosen in OnLive2DSelected. The play callbacks and the dress change request read it,
	/// and it is set to null after a dress change finishes or is refused.
	/// </summary>
	AlbumDataManager.Live2DData nowLive2DData;

	/// <summary>
	/// True while a dress info or dress change request is out; it blocks selection and character
	/// switching and holds FadeInTop.
	/// </summary>
	bool isConnect;
	AlbumFlickController flickCtrl;

	protected override void Start()
	{
		mainAnimation.Play ();

		// The main animation starts at speed 0, so it holds its first frame until the
		// HeaderAnimation step sets the speed to 1.
		var clip = mainAnimation.clip;
		mainAnimation [clip.name].speed = 0.0f;

		// Character Select
		charaBGSelect.charID = characterID;
		charaBGSelect.onCharacterSwitch = OnCharacterSwitch;

		selectPanel.GetComponent<AlbumSelectPanel>().onButtonSelected += OnLive2DSelected;

		// Stays here until OnJsonParsed handles the initial data and moves to InitFadeIn.
		subTask = SubTask.WaitingForAPI;

		base.Start();

		// フリック用スクリプト初期化
		flickCtrl = GetComponent<AlbumFlickController>();
		Utility.ASSERT(flickCtrl != null);
		// Swipes are read on the BgCharaSelect collider through the first camera. A right swipe
		// goes to the previous character and a left swipe to the next.
		flickCtrl.initFlickData (GetComponent<Gestures>(), GameObject.Find("BgCharaSelect").GetComponent<BoxCollider>(), Camera.allCameras[0]);
		flickCtrl.flickRight = FlickRight;
		flickCtrl.flickLeft = FlickLeft;

		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_LIVE2D);
		StartHeaderAnime();
		StartFooterAnime();
	}

	public void FlickRight()
	{
		charaBGSelect.GetComponent<AlbumCharaSelectBig>().onPrevCharacter();
	}

	public void FlickLeft()
	{
		charaBGSelect.GetComponent<AlbumCharaSelectBig>().onNextCharacter();
	}

	protected override void PreRequest(ApiRequest request)
	{
		// Queues the list fetch. With sendRequest false, DressInfoRequest only adds the dress info
		// call to the same batch, without sending it or setting isConnect.
		request.AddPreRequest("/album/live2d/get_list", null);
		DressInfoRequest (false);

		base.PreRequest(request);
	}

	protected override void OnJsonParsed()
	{
		// Parses that arrive during the Live2D or top transitions are ignored; only the initial
		// wait, FadeIn or Idling refresh the list.
		if (subTask != SubTask.FadeIn && subTask != SubTask.WaitingForAPI && subTask != SubTask.Idling)
			return;
		UpdateUI ();

		// The first parse goes through InitFadeIn to start the fade. Later parses go to FadeIn,
		// which waits for any running fade and then replays the header and main animation steps.
		if (subTask == SubTask.WaitingForAPI)
			subTask = SubTask.InitFadeIn;
		else
			subTask = SubTask.FadeIn;

		base.OnJsonParsed();
	}

	private void DressInfoRequest(bool sendRequest = true)
	{
		// Adds the dress info call for the current characterID. When the request is sent,
		// ResultDressInfo clears isConnect on a successful reply.
		AlbumDataManager.I.RequestLive2dDressInfo (apiRequest, characterID);
		if (sendRequest) {
			isConnect = true;
			apiRequest.ResultReceived += ResultDressInfo;
			StartCoroutine (apiRequest.SendRequests ());
		}
	}

	protected override void Update()
	{
		base.Update();

		switch (subTask)
		{
		case SubTask.InitFadeIn:
			FadeController.FadeIn(0.3f);
			subTask = SubTask.FadeIn;
			break;
		case SubTask.FadeIn:
			if(FadeController.IsExecFade())
				return;
			subTask = SubTask.HeaderAnimation;
			break;
		case SubTask.HeaderAnimation:
			if (IsExecFooterAnime () || IsExecHeaderAnime ())
				return;

			// Releases the frozen main animation once the header and footer animations have both
			// finished.
			var clip = mainAnimation.clip;
			mainAnimation [clip.name].speed = 1.0f;

			subTask = SubTask.MainAnimation;

			break;
		case SubTask.MainAnimation:
			if (mainAnimation.isPlaying)
				return;

			subTask = SubTask.Idling;
			break;

		case SubTask.FadeOutGoToLive2D:
			FadeController.FadeOut(0.3f, false);
			subTask = SubTask.FadeInLive2D;
			break;

		// Waits for a full fade-out, then swaps the list panels for the dress change view. The On
		// buttons show only when the viewed character equals CharacterManager's current one,
		// otherwise the Off buttons do. Play sets autoPlay, which the player's model init step
		// waits for.
		case SubTask.FadeInLive2D:
			if (!FadeController.IsFadeOut())
				return;
			mainPanel.SetActive(false);
			charaSelect.SetActive(false);
			live2dDressChange.SetActive(true);
			if (characterID != CharacterManager.I.CharacterId) {
				changeDressOff.SetActive (true);
				changeDressOn.SetActive (false);
			} else {
				changeDressOff.SetActive (false);
				changeDressOn.SetActive (true);
			}
			FadeController.FadeIn(0.3f);
			player.Play();
			subTask = SubTask.Idling;
			break;

		case SubTask.FadeOutGoToTop:
			FadeController.FadeOut (0.3f, false);
			subTask = SubTask.FadeInTop;
			break;

		case SubTask.FadeInTop:
			// Also waits for a pending dress request, so popupMessage already holds its result
			// when the list reappears.
			if (!FadeController.IsFadeOut () || isConnect)
				return;
			mainPanel.SetActive (true);
			charaSelect.SetActive (true);
			live2dDressChange.SetActive (false);

			// Shows any pending message once, then empties it so the next return to the list does
			// not repeat it.
			if(popupMessage.Length > 0) {
				popupObject = PopupUtility.CreateAlbumPopup();
				PopupUtility.ShowAlbumPopup(popupObject, ()=>{}, popupMessage);
				popupMessage = string.Empty;
			}
			FadeController.FadeIn(0.3f);
			subTask = SubTask.Idling;
			break;

		case SubTask.ChangeCharactorFadeOut:
			if (!FadeController.IsFadeOut ())
				return;
			subTask = SubTask.InitFadeIn;
			break;
		}
	}

	public void OnLive2DSelected(int button, bool isLocked, int id)
	{
		if (isConnect)
			return;

		// A locked entry only shows its unlock hint in the popup, and no request is sent.
		if (isLocked)
		{
			AlbumDataManager.Live2DData data = AlbumDataManager.I.findLive2DDataByID (id);
			GameUtility.FindChildComponent<UILabel>(unlockInfoPopup.gameObject, "BodyLabel").text = data.unlockHintWord;
			unlockInfoPopup.showPopup(false, 0);
			return;
		}

		// button is used as an index into the same filtered list UpdateUI built the buttons from,
		// so both must read the list in the same order.
		nowLive2DData = GetSelectLive2DAlbumData (button);

		// Main and Event open the entry and then jump to the story scene; Kisekae opens it and
		// then loads the model in this scene.
		switch (albumType) {
		case AlbumType.Main:
			apiRequest.AddPreRequest( "/album/live2d/open", new Live2DParam( nowLive2DData.live2DID, nowLive2DData.categoryType, PlayScript));
			break;
		case AlbumType.Event:
			apiRequest.AddPreRequest( "/album/live2d/open", new Live2DParam( nowLive2DData.live2DID, nowLive2DData.categoryType, PlayScript));
			break;
		case AlbumType.Kisekae:
			apiRequest.AddPreRequest( "/album/live2d/open", new Live2DParam( nowLive2DData.live2DID, nowLive2DData.categoryType, PlayLive2D));
			break;
		default:
			return;
		}

		// Blocks input while the open request is out. ResultOpen hides the blocker and the loading
		// icon when the open response arrives.
		UIUtility.ShowBlocker(5000);
		ShowLoadingIconAnime ();

		apiRequest.ResultReceived += ResultOpen;
		SendRequests();
	}

	public void OnBack()
	{
		AlbumCharSelectController.albumType = AlbumCharSelectController.AlbumType.Live2D;
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Back, 0.3f, true);
	}

	private void OnCharacterSwitch( int id )
	{
		if (isConnect)
			return;
		characterID = id;
		DressInfoRequest ();
	}

	/// <summary>
	/// Sends the dress change for the current entry and starts the fade back straight away.
	/// FadeInTop waits on isConnect until ResultDressChange has set popupMessage.
	/// </summary>
	public void OnDressChangeOk()
	{
		isConnect = true;
		apiRequest.AddPreRequest( "/album/live2d/set_dress", new DressChangeParam(characterID, nowLive2DData.live2DID));
		apiRequest.ResultReceived += ResultDressChange;
		StartCoroutine(apiRequest.SendRequests());
		subTask = SubTask.FadeOutGoToTop;
	}

	/// <summary>
	/// Refusal path: sets the message for the return to the list, drops the entry and frees the
	/// model, then fades back.
	/// </summary>
	public void OnDressChangeNg()
	{
		popupMessage = "[000000]このキャラを\n" + "選択していないため\n" +"[-][0044b4]Live2D着せ替えを\n" + "行うことができません。[-]";
		nowLive2DData = null;
		player.Release ();
		subTask = SubTask.FadeOutGoToTop;
	}

	/// <summary>
	/// Stores the story start parameters as JSON in PermanentMemory under "Story", with the entry's
	/// filename as scenario_id and AlbumCharSelect as the view to return to. It then fades out to
	/// the Story scene.
	/// </summary>
	void PlayScript()
	{
		Dictionary<string, object> hash = new Dictionary<string, object>();

		hash["vid"] = "0";
		hash["story_type"] = "3";
		hash["scenario_id"] = nowLive2DData.filename;
		hash["sheet_number"] = 1;
		hash["first_name"] = UserManager.I.Me.FirstName;		
		hash["last_name"] = UserManager.I.Me.LastName;
		hash["return_view_name"]="AlbumCharSelect";

		string jsonHash = Util.MiniJson.Serialize(hash);	
  		PermanentMemory.Singleton().Set("Story", jsonHash);
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Story, 0.3f, false);
	}

	/// <summary>
	/// Gives the entry's file names to the player, which starts loading at once; FadeInLive2D later
	/// shows the result.
	/// </summary>
	void PlayLive2D()
	{
		player.Init(nowLive2DData.characterID, nowLive2DData.live2d_file_name, nowLive2DData.model_file_name, nowLive2DData.tex_file_name);
		subTask = SubTask.FadeOutGoToLive2D;
	}

	/// <summary>
	/// Rebuilds the buttons from the list for characterID and albumType. An entry is marked new
	/// only when isNew is set and initialFlag is not, and marked selected when its id equals
	/// currentLive2DID.
	/// </summary>
	private void UpdateUI()
	{
		List<AlbumDataManager.Live2DData> data = null;

		if(albumType == AlbumType.Main)
			data = AlbumDataManager.I.getCharLive2d(characterID, AlbumDataManager.ELive2dCategoryType.eTypeMain);
		else if(albumType == AlbumType.Event)
			data = AlbumDataManager.I.getCharLive2d(characterID, AlbumDataManager.ELive2dCategoryType.eTypeEvent);
		else if(albumType == AlbumType.Kisekae)
			data = AlbumDataManager.I.getCharLive2d(characterID, AlbumDataManager.ELive2dCategoryType.eTypeDressChange);

		AlbumSelectPanel panel = selectPanel.GetComponent<AlbumSelectPanel>();
		panel.buttons = new AlbumSelectPanel.Button[data.Count];
		int i = 0;
		foreach(AlbumDataManager.Live2DData v in data)
		{
			panel.buttons[i] = new AlbumSelectPanel.Button();
			panel.buttons[i].id = v.live2DID;
			panel.buttons[i].isEnabled = !v.isLocked;
			panel.buttons[i].isNew = !v.initialFlag && v.isNew;
			panel.buttons[i].text = v.title;
			panel.buttons[i].isSelected = (v.live2DID == v.currentLive2DID);
			++i;
		}
		panel.updateButtons();
	}

	private AlbumDataManager.Live2DData GetSelectLive2DAlbumData(int button)
	{
		List<AlbumDataManager.Live2DData> data = null;
		
		if(albumType == AlbumType.Main)
			data = AlbumDataManager.I.getCharLive2d(characterID, AlbumDataManager.ELive2dCategoryType.eTypeMain);
		else if(albumType == AlbumType.Event)
			data = AlbumDataManager.I.getCharLive2d(characterID, AlbumDataManager.ELive2dCategoryType.eTypeEvent);
		else if(albumType == AlbumType.Kisekae)
			data = AlbumDataManager.I.getCharLive2d(characterID, AlbumDataManager.ELive2dCategoryType.eTypeDressChange);

		// button must be a valid index into the current list.
		return data[button];
	}

	// レスポンス受け取り
	private IEnumerator ResultOpen(ApiRequest.ReceiveEvent evt)
	{
		// Detaches first, so this handler runs for one reply only, whether or not it succeeded.
		apiRequest.ResultReceived -= ResultOpen;

		if(!evt.Success)
			yield break;

		foreach(ApiRequest.Response response in evt)
		{
			if (response.method == "/album/live2d/open")
			{
				// A result of 0 runs the entry's callback from the echoed param. The blocker is
				// hidden either way once the open response is found.
				if ((int)response.data["result"] == 0)
				{
					Live2DParam param = (Live2DParam)response.@params;
					param.act();
				}
				UIUtility.HideBlocker();
				HideLoadingIconAnime ();
				break;
			}
		}
	}

	private IEnumerator ResultDressInfo (ApiRequest.ReceiveEvent evt)
	{
		// A failed reply keeps the handler attached, so the retried reply clears isConnect.
		if (!evt.Success)
			yield break;

		apiRequest.ResultReceived -= ResultDressInfo;

		bool error = false;
		foreach (ApiRequest.Response response in evt) {
			if (response.method == "/album/live2d/set_dress" && (int)response.data["result"] != 0) {
				error = true;
				break;
			}
		}

		if (error)
			popupMessage = "[E20065]エラー[-]\n" + "[000000]衣装情報の取得に失敗しました。[-]\n";		
		// Clearing isConnect allows selection again and releases a FadeInTop wait.
		isConnect = false;
	}

	private IEnumerator ResultDressChange(ApiRequest.ReceiveEvent evt)
	{
		// A failed reply keeps the handler attached, so the retried reply sets the result.
		if(!evt.Success)
			yield break;

		apiRequest.ResultReceived -= ResultDressChange;

		bool error = false;
		foreach(ApiRequest.Response response in evt)
		{
			if (response.method == "/album/live2d/set_dress" && (int)response.data["result"] != 0)
			{
				error = true;
				break;
			}
		}
		// FadeInTop, already started by OnDressChangeOk, picks this message up.
		if (error) {
			popupMessage = "[E20065]エラー[-]\n" + "[000000]衣装切り替えに失敗しました。[-]\n";
		} else {
			popupMessage = "[000000]Live2D着せ替えが完了できました。[-]\n";
		}
		isConnect = false;
		// Drops the entry and frees the model whether the change succeeded or not.
		nowLive2DData = null;
		player.Release ();
	}
}
