/*
 * Lesson-voice album for one character: a grid of 24 numbered buttons whose sprites show which
 * voices are unlocked, plus voiceGet.Ratio set to the unlocked percentage. After the base class's
 * battle-list request is parsed, updatePlayButtons rebuilds the buttons from AlbumDataManager.
 * Switching characters through the view or by a flick does the same for the new ID. A locked
 * button opens a hint popup. An unlocked button hides the grid and plays its voice in the player,
 * whose stop event leads back to the grid through onBack.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlbumVoiceLessonController : SceneController {
	private const string BUTTON_SPRITE_NAME = "BtnVoiceAlbumVoiceNumber";
	private const string BUTTON_SPRITE_GET = "Get";
	private const string BUTTON_SPRITE_DEFAULT = "Default";
	
	/// <summary>
	/// Static, so the character chosen before this scene loads carries over; characterSwitched
	/// keeps it current.
	/// </summary>
	public static int characterID = 1;
	
	public GameObject buttonPanel;
	public GameObject voicePlayer;
	public Popup3DAnimator unlockInfoPopup;
	public AlbumCharaSelectBig charaBGSelect;
	public VoiceGet voiceGet;

	private SubTask subTask;
	private AlbumFlickController flickCtrl;
	
	protected override void Start()
	{
		// The player's stop event reuses onBack, which returns to the grid while the player is
		// active.
		voicePlayer.GetComponent<VoicePlayer>().onStop += onBack;
		charaBGSelect.charID = characterID;
		charaBGSelect.onCharacterSwitch += characterSwitched;
		
		this.subTask = SubTask.WaitingForAPI;
		base.Start();

		flickCtrl = GetComponent<AlbumFlickController>();
		Utility.ASSERT(flickCtrl != null);
		flickCtrl.initFlickData(GetComponent<Gestures>(), GameObject.Find("BgCharaSelect").GetComponent<BoxCollider>(), Camera.allCameras[0]);
		flickCtrl.flickRight = FlickRight;
		flickCtrl.flickLeft  = FlickLeft;

		// ヘルプURL
		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_VOICE);
	}
	
	public void FlickRight(){
		charaBGSelect.GetComponent<AlbumCharaSelectBig>().onPrevCharacter();
	}
	
	public void FlickLeft(){
		charaBGSelect.GetComponent<AlbumCharaSelectBig>().onNextCharacter();
	}
	
	protected override void PreRequest (ApiRequest request)
	{
		request.AddPreRequest("/album/voice/get_battle_list", null);
	}

	protected override void OnJsonParsed()
	{
		updatePlayButtons();

		FadeController.FadeIn(0.3f);
		this.subTask = SubTask.FadeIn;
		base.OnJsonParsed();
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

				this.subTask = SubTask.Idling;
				break;
		}
	}
	private enum SubTask
	{
		WaitingForAPI,
		FadeIn,
		HeaderAnimation,
		MainAnimation,
		Idling,
	}
	
	/// <summary>
	/// One slot per button, indexed by voice order 0 to 23.
	/// </summary>
	private bool[] unlockedVoice = new bool[ 24 ];
	//音声の数だけボタンを用意する && もし解放されていたボタンを音声が流れるように解放する
	private void updatePlayButtons()
	{
		int i;
		for( i=0; i<24; i++ )
		{
			unlockedVoice[ i ] = false;
		}
		List<AlbumDataManager.LessonVoiceData> voices = AlbumDataManager.I.getCharLessonVoice( characterID );
		int validVoice=0;
		foreach( AlbumDataManager.LessonVoiceData voice in voices )
		{
			// The assignment both records the slot and counts it. voice.order is used directly as
			// the index, so it must run from 0 to 23.
			if( ( unlockedVoice[ voice.order ] = !voice.isLocked ) )
			{
				validVoice++;
			}
		}

		// Integer percentage, truncated: 5 unlocked gives 500 / 24 = 20, and all 24 give 100.
		voiceGet.Ratio = validVoice*100/24;
		
		for( i=0; i<unlockedVoice.Length; i++ )
		{
			// Buttons are children of Grid named 01 to 24, so slot i maps to name i + 1. For
			// example, slot 0 uses 01 and the sprite BtnVoiceAlbumVoiceNumber01Get or
			// BtnVoiceAlbumVoiceNumber01Default.
			string num = string.Format("{0:D2}",i+1);
			UISprite sprite = buttonPanel.transform.Find("Grid/"+num).GetComponent<UISprite>();
			if( unlockedVoice[i] )
			{
				sprite.spriteName = BUTTON_SPRITE_NAME+num+BUTTON_SPRITE_GET;
			}
			else
			{
				sprite.spriteName = BUTTON_SPRITE_NAME+num+BUTTON_SPRITE_DEFAULT;
			}
			// Every button state uses the same sprite, so the locked or unlocked look holds on
			// hover and press.
			UIButton button = sprite.GetComponent<UIButton>();
			button.normalSprite = sprite.spriteName;
			button.hoverSprite = sprite.spriteName;
			button.pressedSprite = sprite.spriteName;
		}
	}

	private void characterSwitched( int characterID )
	{
		AlbumVoiceLessonController.characterID = characterID;
		updatePlayButtons( );
	}
	
	public void onButtonVoicePlay( GameObject button )
	{
		// The lock state is read back from the sprite name set in updatePlayButtons rather than
		// from the voice data.
		bool voiceLocked = button.GetComponent<UISprite>().spriteName.Contains( BUTTON_SPRITE_DEFAULT );
		if( voiceLocked )
		{
			string body = "[000000]このボイスは\n[e10065]{0}とのダンスレッスンの\nボーナスチャンス中に[000000]\nボイス再生されると\n解放されるよ♪";
			int id = characterID;
			CharacterData data = CharacterDataManager.I.GetCharacterData( id );
			// An unknown character gives an empty name in the hint text.
			string name = (data==null)? string.Empty: data.name;
			body = string.Format( body, name );
			GameUtility.FindChildComponent<UILabel>(unlockInfoPopup.gameObject, "BodyLabel").text = body;
			unlockInfoPopup.showPopup(false,0);
		}
		else
		{
			string filename = string.Empty;
			string title = string.Empty;
			List<AlbumDataManager.LessonVoiceData> voices = AlbumDataManager.I.getCharLessonVoice( characterID );
			foreach( AlbumDataManager.LessonVoiceData voice in voices )
			{
				// Button name 01 maps to order 0, matching updatePlayButtons. If no voice matches,
				// the title and filename stay empty.
				if( voice.order == int.Parse(button.name)-1 )
				{
					filename = voice.filename;
					title = voice.title;
					break;
				}
			}
			charaBGSelect.gameObject.SetActive( false );
			buttonPanel.SetActive(false);
			voicePlayer.SetActive(true);
			voicePlayer.GetComponent<VoicePlayer>().onPlay(title, filename);
		}
	}
	
	//戻るボタン or プレイヤー上の　〇 を押した場合
	public void onBack()
	{
		// With the player open, back restores the grid and refreshes its buttons; otherwise it
		// fades out of the scene.
		if( voicePlayer.activeInHierarchy==true )
		{
			charaBGSelect.gameObject.SetActive( true );
			buttonPanel.SetActive(true);
			voicePlayer.SetActive(false);
			updatePlayButtons();
	}
		else
		{
			FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.Back, 0.3f, true);
		}
	}
}
