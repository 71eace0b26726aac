/*
 * Shows the story theatre list for one character or for the shared common page, and starts the
 * chosen story. AlbumTheatreTopController fills the static fields characterID, albumType, eventID
 * and bannerTexture before this scene loads. A characterID of 0 selects the common panel and any
 * other value selects a character panel. Start wires the select panel, flick and character-switch
 * callbacks, and the base class then sends the story-list request. OnJsonParsed fills the buttons,
 * and Update steps through the fade, the header and footer animations and then the main animation.
 * Pressing an unlocked story sends an open request, and ProcResponse passes the scenario settings
 * to the story loader and switches scenes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlbumTheatreMainController : SceneController
{
	// アニメーション-->アルバム選択パネル
	private const string animeCharacterTop = "AlbumVoiceMain_Main";
	private const string animeEventTop = "AlbumEventMain_Main";
	
	// 画像登録用の変数
	public GameObject character;
	public GameObject common;
	public GameObject selectPanelNormal;
	public GameObject selectPanelEvent;
	public GameObject eventBanner;
	public Animation mainAnimation;
	public Popup3DAnimator unlockInfoPopup;
	public Popup3DAnimator unlockEventPopup;
	
	public GameObject NextArrow;
	public GameObject PrevArrow;

	// パネルポジション用の変数
	private static readonly Vector3 COMMON_PANEL_POSITION = new Vector3( 79f, 0.0f, 0.0f );
	private static readonly Vector3 CHARACTER_PANEL_POSITION = new Vector3( 0.0f, 0.0f, 0.0f );
	private static readonly Vector3 COMMON_BANNER_POSITION = new Vector3( 8f, 98f, 0f );
	private static readonly Vector3 CHARACTER_BANNER_POSITION = new Vector3( -71f, 98f, 0f );

	/// <summary>
	/// Shared across scenes as a static field. 0 means the common page; OnCommonNext and
	/// OnCommonPrev move from there to 1 or to CharacterDataManager.I.Count.
	/// </summary>
	public static int characterID = 1;
	public static AlbumType albumType = AlbumType.Main;
	public static int eventID = 0;
	public static Texture bannerTexture = null;
	/// <summary>
	/// Places both select panels at the character position, shows only the character view and hides
	/// the arrows. Unlike setCommonPanel, it only picks currentAnime and does not restart the
	/// animation.
	/// </summary>
	public void setCharactorPanel()
	{
		selectPanelNormal.transform.localPosition = CHARACTER_PANEL_POSITION;
	  	selectPanelEvent.transform.localPosition = CHARACTER_PANEL_POSITION;
		common.SetActive( false );
		character.SetActive( true );
		
		currentAnime = (albumType != AlbumType.Event || characterID == 0) ? animeEventTop : animeCharacterTop;
		
		NextArrow.SetActive(false);
		PrevArrow.SetActive(false);
	}
	
	/// <summary>
	/// Shows the common view with the Next and Prev arrows, then restarts the main animation from
	/// its start using the event-top clip.
	/// </summary>
	public void setCommonPanel()
	{
		selectPanelNormal.transform.localPosition = COMMON_PANEL_POSITION;
		selectPanelEvent.transform.localPosition = COMMON_PANEL_POSITION;
		
		common.SetActive( true );
		character.SetActive( false );
		
		currentAnime = animeEventTop;

		NextArrow.SetActive(true);
		PrevArrow.SetActive(true);

		animationReset();
	}
	
	/// <summary>
	/// Chooses the layout from characterID: 0 gives the common panels and banner position, and any
	/// other value gives the character ones.
	/// </summary>
	public void setMainPanel()
	{
		if( characterID == 0 )
		{
			setCommonPanel();
			setEventPaneltoCommon();
		}
		else
		{
			setCharactorPanel();
			setEventPaneltoCharactor();
		}
	}
	
	/// <summary>
	/// Stopping before Play makes currentAnime restart from its first frame, even if it is already
	/// playing.
	/// </summary>
	private void animationReset()
	{
		mainAnimation.Stop();
		mainAnimation.Play( currentAnime );
	}
	
	private void setEventPaneltoCharactor() { eventBanner.transform.localPosition = CHARACTER_BANNER_POSITION; }
	private void setEventPaneltoCommon() { eventBanner.transform.localPosition = COMMON_BANNER_POSITION; }

	protected override void Start()
	{
		// Only the top scene's event tab sets bannerTexture. For the other album types the banner
		// is hidden just below.
		eventBanner.GetComponent<UITexture>().mainTexture = bannerTexture;
		
		if( albumType != AlbumType.Event )
		{
			eventBanner.SetActive( false );
			eventBanner.transform.localPosition = CHARACTER_BANNER_POSITION;
			
			selectPanelEvent.SetActive( false );
			selectPanelNormal.SetActive( true );
			// Only the visible panel gets the selection callback and becomes targetPanel, which
			// updateUI later fills.
			selectPanelNormal.GetComponent<AlbumSelectPanel>().onButtonSelected += onTheaterStart;
			this.targetPanel = selectPanelNormal.GetComponent<AlbumSelectPanel>();
		}
		else
		{
			eventBanner.SetActive( true );
			eventBanner.transform.localPosition = COMMON_BANNER_POSITION;
			
			selectPanelNormal.SetActive( false );
			selectPanelEvent.SetActive( true );
			selectPanelEvent.GetComponent<AlbumSelectPanel>().onButtonSelected += onTheaterStart;
			this.targetPanel = selectPanelEvent.GetComponent<AlbumSelectPanel>();
		}
		
		setMainPanel();
		
		// Both views are switched on after setMainPanel, which overrides the one it had turned
		// off.
		common.SetActive( true );
		character.SetActive( true ); //   CHANGED @ 1.16
		
		// Freezes the main clip. Update sets its speed back to 1 only after the header and footer
		// animations have finished.
		mainAnimation[ currentAnime ].speed = 0.0f;
		if( characterID != 0 )
		{
			// setCharID is called only for a real character, so ID 0 stays on the common page.
			character.GetComponent<AlbumCharaSelectBig>().setCharID (characterID);
		}
		character.GetComponent<AlbumCharaSelectBig>().onCharacterSwitch = onCharacterSwitch;
		
		// WaitingForAPI is set before base.Start, so the first OnJsonParsed applies setMainPanel
		// once more.
		this.subTask = SubTask.WaitingForAPI;
		base.Start();

		flickCtrl = GetComponent<AlbumFlickController>();
		Utility.ASSERT(flickCtrl != null);
		flickCtrl.initFlickData(GetComponent<Gestures>(), GameObject.Find("BgCharaSelect").GetComponent<BoxCollider>(), Camera.allCameras[0]);
		flickCtrl.flickRight = FlickRight;
		flickCtrl.flickLeft  = FlickLeft;

		// ヘルプURL
		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_STORY_THEATER_DETAIL);
	}

	/// <summary>
	/// A right flick moves backward. From the common page it goes to the last character; otherwise
	/// the character view steps to the previous character.
	/// </summary>
	private void FlickRight()
	{
		if ( characterID == 0)
		{
			OnCommonPrev();
		}else{
			character.GetComponent<AlbumCharaSelectBig>().onPrevCharacter();
		}
	}

	/// <summary>
	/// A left flick moves forward. From the common page it goes to character 1; otherwise the
	/// character view steps to the next character.
	/// </summary>
	private void FlickLeft()
	{
		if ( characterID == 0)
		{
			OnCommonNext();
		}else{
			character.GetComponent<AlbumCharaSelectBig>().onNextCharacter();
		}
	}

	protected override void PreRequest(ApiRequest request)
	{
		request.AddPreRequest("/album/story/get_list", null);
	}

	protected override void OnJsonParsed()
	{
		// The buttons are rebuilt on every parsed response, but the layout is reapplied only while
		// the scene is still in its first wait state.
		updateUI();
		if(subTask == SubTask.WaitingForAPI)
		{
			setMainPanel();
		}

		FadeController.FadeIn(0.3f);
		this.subTask = SubTask.FadeIn;
		base.OnJsonParsed();
	}

	private void updateUI()
	{
		// New stories are listed first. Two passes over the same list fill one array of
		// stories.Count slots: for example, stories A (old), B (new), C (old) give buttons B, A,
		// C.
		List<AlbumDataManager.StoryData> stories = AlbumDataManager.I.getCharStory(characterID, (int)albumType );
		targetPanel.buttons = new AlbumSelectPanel.Button[ stories.Count ];
		int index = 0;
		foreach( AlbumDataManager.StoryData data in stories )
		{
			if( !data.isNew ) { continue; }
			targetPanel.buttons[ index ] = new AlbumSelectPanel.Button();
			targetPanel.buttons[ index ].id         = data.storyID;
			targetPanel.buttons[ index ].isEnabled  = !data.isLocked;
			targetPanel.buttons[ index ].isNew      = data.isNew;
			targetPanel.buttons[ index ].text       = data.title;
			targetPanel.buttons[ index ].isSelected = false;
			index++;
		}
		foreach( AlbumDataManager.StoryData data in stories )
		{
			if( data.isNew ) { continue; }
			targetPanel.buttons[ index ] = new AlbumSelectPanel.Button();
			targetPanel.buttons[ index ].id         = data.storyID;
			targetPanel.buttons[ index ].isEnabled  = !data.isLocked;
			targetPanel.buttons[ index ].isNew      = data.isNew;
			targetPanel.buttons[ index ].text       = data.title;
			targetPanel.buttons[ index ].isSelected = false;
			index++;
		}
		
		targetPanel.updateButtons();
	}

	protected override void Update()
	{
		base.Update();
		
		// Each case returns while something is still running; otherwise it advances one state per
		// frame, FadeIn → HeaderAnimation → MainAnimation → Idle. WaitingForAPI and Idle do
		// nothing here.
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
				// メインアニメーション開始
				mainAnimation[ currentAnime ].speed = 1.0f;
				this.subTask = SubTask.MainAnimation;
				break;
				
			case SubTask.MainAnimation:
				// Idle is reached once the main clip, no longer frozen, stops playing.
				if( mainAnimation.isPlaying )
				{
					return;
				}
				this.subTask = SubTask.Idle;
				break;
		}
	}

	//デリゲート(各選択時に情報を登録)
	public void onTheaterStart( int button, bool isLocked, int id ){
		// The story record is looked up by the button's id in the list for the current characterID
		// and albumType.
		List<AlbumDataManager.StoryData> stories = AlbumDataManager.I.getCharStory( characterID, (int)albumType );
		AlbumDataManager.StoryData story = stories.Find( (AlbumDataManager.StoryData data) => (data.storyID==id) );
		//選択されたボタンがロックされたものなら
		if( isLocked )
		{
			// アンロックするにはどうすればいいですか？（ポップアップ）
				switch( albumType )
				{
					case AlbumType.Main:
						GameUtility.FindChildComponent<UILabel>(unlockInfoPopup.gameObject, "BodyLabel").text = story.unlockHintWord;
						unlockInfoPopup.showPopup(false);

						break;
					case AlbumType.Reward:
						GameUtility.FindChildComponent<UILabel>(unlockInfoPopup.gameObject, "BodyLabel").text = story.unlockHintWord;
						unlockInfoPopup.showPopup(false);
						break;
					case AlbumType.Event:
						string body1 = "[e10065]{0}[000000]\nをダイヤで解放しますか？";
						body1 = string.Format( body1, story.unlockHintWord );
						GameUtility.FindChildComponent<UILabel>(unlockEventPopup.gameObject, "BodyLabel_0").text = body1;
						string body2 = "[000000]消費ダイヤ：[e10065]{0}個[000000]\n所持ダイヤ：[e10065]{1}個[000000]";
						body2 = string.Format( body2, story.unlockHintWord, UserManager.I.Me.Jewel );
						GameUtility.FindChildComponent<UILabel>(unlockEventPopup.gameObject, "BodyLabel_1").text = body2;
						unlockEventPopup.showPopup(false);
						break;
				}
		}
		else if( !storyRequested )
		{
			// storyRequested blocks further open requests until ProcResponse clears it, so
			// repeated taps send only one request.
			apiRequest.AddPreRequest("/album/story/open", new StoryParam( story ));
			SendRequests(); //aPIを使うために必要なメソッド
			storyRequested = true;
		}
	}

	protected override bool ProcResponse(ApiRequest.Response response)
	{
		if( response.method.Equals("/album/story/open") )
		{
			// The params object built in onTheaterStart comes back on the response and carries the
			// full story record.
			StoryParam param = (StoryParam)(response.@params);
			
			//こっから設定
			Dictionary<string, object> setting = new Dictionary<string, object>();
			//bgm
			setting["vid"] = "0";
			//ファイル名
			setting["scenario_id"] = param.GetStoryData().filename;
			//シート
			setting["sheet_number"] = param.GetStoryData().sheetNumber;
			// CHANGED_BEGIN 1.16
			setting["first_name"] = UserManager.I.Me.FirstName;
			setting["last_name"] = UserManager.I.Me.LastName;
			// CHANGED_END 1.16
			
			/* 移動先を指定 */
			setting["return_view_name"] = "AlbumTheaterMain";
			
			// The settings reach the story scene through a static field, so they must be assigned
			// before LoadLevel.
			StoryLoadHandler.forceStoryData = setting;
			
			Application.LoadLevel("StoryLoad");
			storyRequested = false;
			// Returning true marks the open response as handled here; every other method is passed
			// to the base class.
			return true;
		}
		return base.ProcResponse(response);
	}

	/// <summary>
	/// Parameters for the open request. The public field carries the story ID, and the private
	/// field keeps the whole record for ProcResponse.
	/// </summary>
	public struct StoryParam
	{
		public int m_story_album_id;
		private AlbumDataManager.StoryData storyData;
		public StoryParam( AlbumDataManager.StoryData storyData )
		{
			this.storyData = storyData;
			this.m_story_album_id = storyData.storyID;
		}
		
		public AlbumDataManager.StoryData GetStoryData()
		{
			return this.storyData;
		}
	}
	
	/// <summary>
	/// The declared order matches the order in which Start, OnJsonParsed and Update move through
	/// the states.
	/// </summary>
	private enum SubTask
	{
		WaitingForAPI,
		FadeIn,
		HeaderAnimation,
		MainAnimation,
		Idle,
	}
	/// <summary>
	/// Invalid is 0, so the int cast passed to getCharStory gives Main = 1, Reward = 2 and Event =
	/// 3.
	/// </summary>
	public enum AlbumType
	{
		Invalid = 0,
		Main,
		Reward,
		Event,
	}
	private SubTask subTask;
	private AlbumSelectPanel targetPanel;
	private bool storyRequested;
	private string currentAnime;
	private AlbumFlickController flickCtrl;

	//戻るボタンを押す
	public void onBack()
	{
		FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.Back, 0.3f, true);
	}

	public void onUnlockEventStory()
	{
		unlockEventPopup.hidePopup();
	}

	//キャラクターの切り替え
	private void onCharacterSwitch( int id )
	{
		// When the character view reports a view change, the ID is forced to 0 and the flag is
		// cleared. This switches to the common page and restarts both animations before the normal
		// update below.
		if( character.GetComponent<AlbumCharaSelectBig>().isChangeView() )
		{
			id = 0;
			character.GetComponent<AlbumCharaSelectBig>().isChangeView( false );
			characterID = id;
			animationReset();
			targetPanel.animationReset();
		}
		
		characterID = id;
		setMainPanel();
		updateUI( );
	}
	
	/* 次のパネルへ */
	public void OnCommonNext()
	{
		characterID = 1;
		targetPanel.animationReset();
		ResetAnimOverheadProcess();
	}
	
	/* 前のパネルへ */
	public void OnCommonPrev()
	{
		// Prev from the common page wraps to the highest ID, CharacterDataManager.I.Count, and
		// Next goes to 1. The common page therefore sits between the last character and the first.
		characterID = CharacterDataManager.I.Count;
		targetPanel.animationReset();
		ResetAnimOverheadProcess();
	}

	/// <summary>
	/// Shared by both common-page moves. It pushes characterID into the character view, rebuilds
	/// that view, swaps the layout, restarts both animations and refills the buttons for the new
	/// ID.
	/// </summary>
	public void ResetAnimOverheadProcess()
	{
		character.GetComponent<AlbumCharaSelectBig>().setCharID (characterID);
		character.GetComponent<AlbumCharaSelectBig>().initCharactorView();
		setMainPanel();
		targetPanel.animationReset();
		animationReset();
		updateUI();
	}
}
