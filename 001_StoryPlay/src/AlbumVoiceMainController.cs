/*
 * Drives the voice album screen for one character. It waits for the pre-requested voice list,
 * fills the select panel with that character's main-story voices, then steps through the fade-in,
 * the header and footer animations and the main animation in Update. Picking an unlocked button
 * hides the panel and the character selector and plays the voice; picking a locked one shows its
 * unlock hint in a popup instead. Playing a voice still marked new sends an open request, and
 * ProcResponse clears its new flag when that response comes back. The static characterID is shared
 * with the character selector and the flick handlers, and each switch rebuilds the button list.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlbumVoiceMainController : SceneController {
  /// <summary>
  /// Static, so the chosen character outlives this controller instance; it seeds charaBGSelect in
  /// Start and onCharacterSwitch overwrites it.
  /// </summary>
  public static int characterID = 1;
  public GameObject selectPanel;
  public GameObject voicePlayer;
  public Animation mainAnimation;
  public Popup3DAnimator unlockInfoPopup;
  public AlbumCharaSelectBig charaBGSelect;

  /// <summary>
  /// Screen phases. OnJsonParsed moves from WaitingForAPI to FadeIn and Update moves through the
  /// rest; Idling is final and nothing moves out of it.
  /// </summary>
  private enum SubTask {
    WaitingForAPI,
    FadeIn,
    HeaderAnimation,
    MainAnimation,
    Idling
  }

  private SubTask subTask;
  private AlbumFlickController flickCtrl;

  /// <summary>
  /// Request parameter for /album/voice/open. It keeps the VoiceData so ProcResponse can reach that
  /// same object and clear its new flag.
  /// </summary>
  public class VoiceParam {
    public int m_voice_album_id;

    internal AlbumDataManager.VoiceData voiceData;
    public VoiceParam( AlbumDataManager.VoiceData data ) {
      m_voice_album_id = data.voiceID;
      voiceData = data;
    }
  }

  protected override void Start() {
    mainAnimation.Play();
    // Playing at speed 0 holds the clip on its first frame until Update sets the speed to 1, once
    // the header and footer animations finish.
    mainAnimation[mainAnimation.clip.name].speed = 0.0f;
    selectPanel.GetComponent<AlbumSelectPanel>().onButtonSelected += onVoicePlay;
    voicePlayer.GetComponent<VoicePlayer>().onStop += onBack;
    
    charaBGSelect.charID = characterID;
    charaBGSelect.onCharacterSwitch = onCharacterSwitch;
    
    // The phase must be WaitingForAPI when OnJsonParsed runs; otherwise the list is never drawn
    // and the fade never starts.
    subTask = SubTask.WaitingForAPI;
    base.Start();

    //フリック操作初期化
    flickCtrl = GetComponent<AlbumFlickController>();
    Utility.ASSERT( flickCtrl != null );
    flickCtrl.initFlickData(
      GetComponent<Gestures>(),
      GameObject.Find("BgCharaSelect").GetComponent<BoxCollider>(),
      Camera.allCameras[0]);
    // A rightward flick goes to the previous character and a leftward flick goes to the next one.
    flickCtrl.flickRight = this.FlickRight;
    flickCtrl.flickLeft = this.FlickLeft;

    // WebViewヘルプボタン表示
    Header header = this.GetHeader();
    header.SetHelpUrl( WebViewConfig.WEBVIEW_ALBUM_VOICE );
  }

  public void FlickRight()
  {
    charaBGSelect.GetComponent<AlbumCharaSelectBig>().onPrevCharacter();
  }

  public void FlickLeft()
  {
    charaBGSelect.GetComponent<AlbumCharaSelectBig>().onNextCharacter();
  }

  protected override void PreRequest( ApiRequest request ) {
    request.AddPreRequest( "/album/voice/get_list", null );
  }

  /// <summary>
  /// Only the first parse acts. Later responses, such as voice/open, leave subTask unchanged
  /// because it is no longer WaitingForAPI.
  /// </summary>
  protected override void OnJsonParsed() {
    switch( subTask ) {
    case SubTask.WaitingForAPI:
      updateUI();
      FadeController.FadeIn( 0.3f );
      subTask = SubTask.FadeIn;
      break;
    }
    base.OnJsonParsed();
  }

  private void updateUI() {
    List< AlbumDataManager.VoiceData > data = null;
    data = AlbumDataManager.I.getCharVoice( characterID,
                                            AlbumDataManager.CategoryType.MainStory);
    
    AlbumSelectPanel panel = selectPanel.GetComponent<AlbumSelectPanel>();
    // The button array is rebuilt on each call, so button index i matches data[i]. onVoicePlay
    // relies on this when it indexes the list by button.
    panel.buttons = new AlbumSelectPanel.Button[ data.Count ];

    int index = 0;
    foreach ( AlbumDataManager.VoiceData voice in data ) {
      panel.buttons[ index ] = new AlbumSelectPanel.Button();
      panel.buttons[ index ].id = voice.voiceID;
      // Locked voices stay in the list with isEnabled set to false, so the button indices still
      // line up with the data.
      panel.buttons[ index ].isEnabled = (!voice.isLocked);
      panel.buttons[ index ].isNew = voice.isNew;
      panel.buttons[ index ].text = voice.title;
      panel.buttons[ index ].isSelected = false;
      index++;
    }
    panel.updateButtons();
  }

  protected override void Update() {
    base.Update();

    switch( subTask ) {
    case SubTask.FadeIn:
      // Each case breaks out until its wait condition clears, so the screen advances at most one
      // phase per frame.
      if ( FadeController.IsExecFade() ) { break; }
      StartHeaderAnime();
      StartFooterAnime();
      subTask = SubTask.HeaderAnimation;
      break;
    case SubTask.HeaderAnimation:
      if ( IsExecFooterAnime() ) { break; }
      if ( IsExecHeaderAnime() ) { break; }
      mainAnimation[mainAnimation.clip.name].speed = 1.0f;
      subTask = SubTask.MainAnimation;
      break;
    case SubTask.MainAnimation:
      if ( mainAnimation.isPlaying ) { break; }
      subTask = SubTask.Idling;
      break;
    }
  }

  /// <summary>
  /// button is the position in the list and id is the voice ID. A locked voice is looked up by id
  /// only to show its hint, while an unlocked voice is fetched again by position from getCharVoice.
  /// </summary>
  public void onVoicePlay( int button, bool isLocked, int id ) {
    if ( isLocked ) {
      AlbumDataManager.VoiceData voice =
        AlbumDataManager.I.findVoiceDataByID( id );
      GameUtility.FindChildComponent<UILabel>(
         unlockInfoPopup.gameObject, "BodyLabel" ).text =
        voice.unlockHintWord; //解放条件
      unlockInfoPopup.showPopup( false, 0 );
      return;
    }
    
    // When this component is disabled, only the locked-hint branch above still runs.
    if ( !enabled ) { return; }
    selectPanel.SetActive( false );
    charaBGSelect.gameObject.SetActive( false );
    voicePlayer.SetActive( true );

    List< AlbumDataManager.VoiceData > data = AlbumDataManager.I.getCharVoice(
      characterID, AlbumDataManager.CategoryType.MainStory );
    AlbumDataManager.VoiceData voiceData = data[ button ];
    voicePlayer.GetComponent< VoicePlayer >().onPlay( voiceData.title, voiceData.filename );
    
    // Only a voice still flagged new triggers the open request. Once ProcResponse clears the flag,
    // replaying that voice sends nothing.
    if ( voiceData.isNew )
    {
      VoiceParam api_param = new VoiceParam( voiceData );
      apiRequest.AddPreRequest( "/album/voice/open", api_param);
      SendRequests();
    }
  }
  
  protected override bool ProcResponse (ApiRequest.Response response)
  {
    if ( "/album/voice/open".Equals (response.method ))
    {
      VoiceParam param = (VoiceParam)response.@params;
      param.voiceData.isNew = false;
    }
    return base.ProcResponse (response );
  }
  
  /// <summary>
  /// Subscribed to the voice player's onStop. While the player is visible, this returns to the list
  /// and redraws it so cleared new flags show. Otherwise it records Voice as the album type and
  /// fades out to GameScene.EScene.Back.
  /// </summary>
  public void onBack() {
    if ( voicePlayer.activeInHierarchy ) {
      selectPanel.SetActive( true );
      charaBGSelect.gameObject.SetActive( true );
      voicePlayer.SetActive( false );
      updateUI();
    }else{
      AlbumCharSelectController.albumType = AlbumCharSelectController.AlbumType.Voice;
      FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.Back, 0.3f , true );
    }
  }
  
  /// <summary>
  /// Stores the new ID in the static field before redrawing, because updateUI reads characterID.
  /// </summary>
  private void onCharacterSwitch( int id ) {
    characterID = id;
    updateUI();
  }
}
