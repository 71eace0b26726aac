/*
 * Drives a Live2D character on screen through a per-frame state machine: Update runs the stage
 * named by eSubTask, and each stage sets the next one. After OnRequestCompleted finds a character
 * id, the stages send the message and dress-info requests and load the character config bundle.
 * They then load the model, texture, idle motion and physics bundles, build the CharacterModel,
 * and stay in the update stage. From there SubTaskUpdate picks a login, tap or auto navi, and the
 * PlayNavi coroutine plays its motion, facial motion, text and voice. SubTaskEndNavi then reports
 * the navi to CharacterLive2DNaviManager and returns to the update stage, while taps arrive
 * through OnTapNavi as a flag that SubTaskUpdate and PlayNavi both read.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class CharacterController : UnitBehaviour
{
  //-------------------------------------------------
  //Enum
  enum ESubTask
  {
    ESubTaskNone,                   //このタスクでは何もしない
    ESubTaskRequestCharacterMessage,
    ESubTaskLoadAssetBundleConfig,
    ESubTaskLoadAssetBundleConfigEnd,
    ESubTaskLoadAssetBundle,        //AssetBundlerの読み込み
    ESubTaskLoadAssetBundleEnd,     //AssetBundlerの読み込み待ち
    ESubTaskInitModel,              //モデルの初期化
    ESubTaskUpdate,                 //更新
    ESubTaskPlayNavi,               //ナビゲーション再生
    ESubTaskEndNavi,                //ナビゲーション_再生待ち

    /// <summary>
    /// Count of stages; it is never assigned to eSubTask, so Update ignores it.
    /// </summary>
    ESubTaskNum

  }     //enum

  //-------------------------------------------------
  //Callback
  public delegate void OnNaviChangeCallback(string text);
  /// <summary>
  /// Raised by PlayNavi with the text of each navi that plays; the voice is played only when at
  /// least one handler is subscribed.
  /// </summary>
  public event OnNaviChangeCallback naviCallback = null;

  //-------------------------------------------------
  //Field
  private CharacterConfigData charaConfig = new CharacterConfigData();

  //AssetBucle
  public  ApiRequest                    apiRequest;                     //APIリクエスト
  /// <summary>
  /// Current stage. Start leaves it at the enum default ESubTaskNone, so nothing happens until
  /// OnRequestCompleted sets it.
  /// </summary>
  private ESubTask                      eSubTask;                       //サブタスク
  private AssetUtility                  assetUtility;                   //アセットユティリティ
  private AlbumDataManager.Live2DData   live2dData;
  /// <summary>
  /// Keys returned by the AssetUtility load calls; stages poll them with IsDone and then fetch the
  /// bundles through GetAssetBundle.
  /// </summary>
  private string                        assetCharaJsonKey;
  private string                        assetCharaModelKey;
  /// <summary>
  /// One key per texture named in the config, in config order; SubTaskInitModel matches them to
  /// texture names by that index.
  /// </summary>
  private List<string>                  assetCharaTextureKey = new List<string>();
  /// <summary>
  /// Holds the idle motion key during loading and is overwritten by PlayNavi with each navi's
  /// motion bundle key.
  /// </summary>
  private string                        assetMotionKey;
  private string                        assetFaceKey;
  private string                        assetPhysicsJsonKey;

  private CharacterModel                model;
  private JsonData                      jsonData;
  /// <summary>
  /// Set in SubTaskUpdate and read by PlayNavi and SubTaskEndNavi, which reports it back to the
  /// navi manager.
  /// </summary>
  private CharacterMessage              currentMsg;  //再生中の
  /// <summary>
  /// Index of the idle motion in the model's motion list; 0 because the idle motion is the only one
  /// added in SubTaskInitModel.
  /// </summary>
  private int                           idleMotionIdx;
  private bool                          naviEnable;
  /// <summary>
  /// Set by OnTapNavi; SubTaskUpdate consumes it to start a tap navi, and PlayNavi checks it to cut
  /// the current navi short.
  /// </summary>
  private bool                          playTapNavi;
  /// <summary>
  /// Guards SubTaskRequestCharacterMessage so the requests are sent only once per controller.
  /// </summary>
  private bool                          requestCharacterMessage;
  /// <summary>
  /// Seconds that must pass after the last navi ended before an auto navi is tried; autoNaviTimer
  /// starts at 0, so the first try is measured from time 0.
  /// </summary>
  public  float                         autoNaviTime;
  /// <summary>
  /// Time.time when the last navi ended, written by SubTaskEndNavi.
  /// </summary>
  private float                         autoNaviTimer;

  /// <summary>
  /// Category of the navi in progress; SubTaskEndNavi uses it to pick which manager end method to
  /// call.
  /// </summary>
  public  CharacterMessage.ECategory    eCategory;
  public  UISimpleAnimation             uiNaviBoxAnime;

  //-------------------------------------------------
  //Property
  //-------------------------------------------------
  //Navi開始
  public bool NaviEnable
  {
    get { return naviEnable; }
    set { naviEnable = value; }
  }




  //-------------------------------------------------
  //Publicメソッド
  //-------------------------------------------------
  //起動処理
  protected override void Start()
  {
    // Caches the asset utility that every load stage uses; navi stays disabled until NaviEnable is
    // set from outside.
    assetUtility        = AssetUtility.GetAssetUtility();

    naviEnable          = false;
    currentMsg          = null;
    idleMotionIdx       = 0;
    requestCharacterMessage = false;

    eCategory = CharacterMessage.ECategory.None;
  }


  //-------------------------------------------------
  //更新処理
  protected override void Update()
  {
    // Runs exactly one stage per frame; each stage either returns so it is polled again next frame
    // or assigns the next stage.
    switch (eSubTask)
    {
      case ESubTask.ESubTaskNone:                 break;
      case ESubTask.ESubTaskRequestCharacterMessage:              SubTaskRequestCharacterMessage();         break;
      case ESubTask.ESubTaskLoadAssetBundleConfig:                SubTaskLoadAssetBundleConfig();           break;
      case ESubTask.ESubTaskLoadAssetBundleConfigEnd:             SubTaskLoadAssetBundleConfigEnd();        break;
      case ESubTask.ESubTaskLoadAssetBundle:                      SubTaskLoadAssetBundle();                 break;
      case ESubTask.ESubTaskLoadAssetBundleEnd:                   SubTaskLoadAssetBundleEnd();              break;
      case ESubTask.ESubTaskInitModel:                            SubTaskInitModel();                       break;
      case ESubTask.ESubTaskUpdate:               SubTaskUpdate();              break;
      case ESubTask.ESubTaskPlayNavi:             SubTaskPlayNavi();            break;
      case ESubTask.ESubTaskEndNavi:              SubTaskEndNavi();             break;
    }     //switch
  }      //Update()


  //-------------------------------------------------
  //キャラメッセージのリクエスト
  //-------------------------------------------------
  private void SubTaskRequestCharacterMessage()
  {
    //リクエスト開始
    if (requestCharacterMessage == false)
    {
      // Both requests are queued on the shared apiRequest and go out together through
      // SendRequests.
      var id = CharacterManager.I.CharacterId;

      //キャラメッセージ取得要求
      CharacterMessageManager.I.RequestCharacterMessage(apiRequest, id);

      //Live2Dの着せ替え状態を取得する
      AlbumDataManager.I.RequestLive2dDressInfo(apiRequest, id);

      //リクエストした事を記録する
      requestCharacterMessage = true;

      //インジケーター表示
      LoadingIconManager.I.ShowLoadingIconAnime();

      StartCoroutine(apiRequest.SendRequests());
      // Disabling the component stops Update calls, so the next stage runs only after the
      // component is enabled again; the coroutine started above keeps running while the component
      // is disabled.
      enabled = false;
    }     //if

    // Assigned even on later calls, so re-entering this stage goes straight to config loading
    // without sending again.
    eSubTask  = ESubTask.ESubTaskLoadAssetBundleConfig;
  }       //SubTaskRequestCharacterMessage()


  //-------------------------------------------------
  //アセット情報のロード開始
  //-------------------------------------------------
  private void SubTaskLoadAssetBundleConfig()
  {
    //キャラメッセージテーブルを更新する
    CharacterLive2DNaviManager.I.SetNaviData(CharacterMessageManager.I.GetMessage());

    // The navi table was refreshed from the downloaded messages just above; the dress info fetched
    // alongside them supplies the Live2D file name loaded below.
    var curId = CharacterManager.I.CharacterId;
    live2dData  = AlbumDataManager.I.GetCurrentLive2DData(curId);
    

    //アセットダウンロード
    UnityEngine.AssetBundle z;
    // Only the key is kept and the out bundle is ignored; the next stage polls for completion.
    assetCharaJsonKey   = assetUtility.LoadCustomCharacterConfig(curId, live2dData.live2d_file_name, 1, out z);
    eSubTask            = ESubTask.ESubTaskLoadAssetBundleConfigEnd;
  }     //SubTaskLoadAssetBundleConfig()


  //-------------------------------------------------
  //アセット情報のロード完了確認
  //-------------------------------------------------
  private void SubTaskLoadAssetBundleConfigEnd()
  {
    //1.キャラクターの情報を取得
    if (!assetUtility.IsDone(assetCharaJsonKey))    return;

    //アセットバンドル
    var assetCharaJson  = assetUtility.GetAssetBundle(assetCharaJsonKey);
    Utility.ASSERT_MESS( assetCharaJson != null, "InValidAccess" );

    //キャラクター情報読み込み
    var curId = CharacterManager.I.CharacterId;
    var path            = AssetUtility.CreateExternalSourceCharacterPath(curId);
    // The JSON comes from a .bytes text asset named after the Live2D file, under the character's
    // external source path.
    jsonData            = AssetBundleUtility.LoadJsonTextAssetFromAssetBundle(assetCharaJson, path, live2dData.live2d_file_name, ".bytes");

    //Configのデータ解析
    charaConfig.DisposeConfig();
    // DisposeConfig runs first so parsing starts from a cleared config when a character is loaded
    // again.
    charaConfig.SetConfig(jsonData);

    eSubTask  = ESubTask.ESubTaskLoadAssetBundle;
  }     //SubTaskLoadAssetBundleConfigEnd()


  //-------------------------------------------------
  //アセット情報のロード開始
  //-------------------------------------------------
  private void SubTaskLoadAssetBundle()
  {
    var curId = CharacterManager.I.CharacterId;

    //キャラクターモデルのアセット取得
    UnityEngine.AssetBundle z;
    // The model, texture, motion and physics loads all start in the same frame, and the next stage
    // waits on them together.
    assetCharaModelKey  = assetUtility.LoadCharacterModel(curId, charaConfig.GetModelName(), 1, out z);

    //キャラクターテクスチャ(複数対応)
    assetCharaTextureKey.Clear();
    // For example, a config with two textures adds two keys, and SubTaskInitModel reads them back
    // at indices 0 and 1.
    for (int i=0; i<charaConfig.GetTextureNum(); i++)
    {
      UnityEngine.AssetBundle a;
      string str  = assetUtility.LoadCharacterModelTexture(curId, charaConfig.GetTextureNameWithoutExtension(i), 1, out a);
      assetCharaTextureKey.Add(str);
    } //for

    //モーション
    UnityEngine.AssetBundle ab1;
    // Only the idle motion is loaded here; navi motions are loaded on demand in PlayNavi.
    assetMotionKey      = assetUtility.LoadCharacterMotion(curId, "00_idle.mtn", 1, out ab1);

    //物理演算
    UnityEngine.AssetBundle ab2;
    assetPhysicsJsonKey = assetUtility.LoadCharacterPhysics(curId, charaConfig.GetPhysicsName(), 1, out ab2);

    eSubTask            = ESubTask.ESubTaskLoadAssetBundleEnd;
  }     //SubTaskLoadAssetBundle()


  //-------------------------------------------------
  //アセット情報のロード完了確認
  //-------------------------------------------------
  private void SubTaskLoadAssetBundleEnd()
  {
    //1.キャラクターのアセットの読み込みが全て完了していることを確認

    //アセットバンドル
    if (!assetUtility.IsDone(assetCharaModelKey))                 return;
    // Each check returns early, so this stage repeats every frame until the model, motion, physics
    // and every texture bundle is done.
    if (!assetUtility.IsDone(assetMotionKey))                     return;
    if (!assetUtility.IsDone(assetPhysicsJsonKey))                return;  //物理演算
    foreach (var tex in assetCharaTextureKey)
    {
      if ( !assetUtility.IsDone(tex) )                            return;
    }   //foreach

    eSubTask  = ESubTask.ESubTaskInitModel;
  }     //SubTaskLoadAssetBundleEnd()


  //-------------------------------------------------
  //キャラクターの作成
  //-------------------------------------------------
  private void SubTaskInitModel()
  {
    //1.アセットバンドルからキャラのモデルが作成できるかを確認
    var assetCharaModel     = assetUtility.GetAssetBundle(assetCharaModelKey);
    var assetCharaMotion    = assetUtility.GetAssetBundle(assetMotionKey);
    var assetCharaPhysics   = assetUtility.GetAssetBundle(assetPhysicsJsonKey);//物理演算
    // Only the model and motion bundles are asserted; the physics bundle is not checked here.
    Utility.ASSERT_MESS( assetCharaModel != null && assetCharaMotion != null, "InValidAccess" );


    var curId = CharacterManager.I.CharacterId;
    var resourcePath        = AssetUtility.CreateExternalSourceCharacterPath(curId);
    // This local model shadows the field, which is why the component is reached through this.model
    // below.
    var model               = AssetBundleUtility.LoadTextAssetFromAssetBundle(assetCharaModel,  resourcePath, charaConfig.GetModelName(), ".bytes");
    var physics             = AssetBundleUtility.LoadTextAssetFromAssetBundle(assetCharaPhysics, resourcePath, charaConfig.GetPhysicsName(), ".bytes");

    //モデル生成
    this.model              = GetComponent<CharacterModel>();
    // The CharacterModel must sit on the same GameObject; SetModel only stores the moc bytes, and
    // the Live2D model is built later in Init.
    this.model.SetModel(model);

    //テクスチャ（複数テクスチャ対応）
    var assetCharaTextures  = new List<UnityEngine.AssetBundle>();
    foreach (var texKey in assetCharaTextureKey)
    {
      var at  = assetUtility.GetAssetBundle(texKey);
      assetCharaTextures.Add(at);
    } //
    // Textures are added in key order, so config texture i becomes model texture slot i when Init
    // sets them.
    int num           = assetCharaTextures.Count;
    for (int i = 0; i < num; i++)
    {
      var texture = AssetBundleUtility.LoadTextureFromAssetBundle(assetCharaTextures[i], resourcePath, charaConfig.GetTextureNameWithoutExtension(i), charaConfig.GetTextureNameExtension(i));
      this.model.AddTexture(texture);
    }     //for


    //モーション
    var motionName  = string.Format("character{0:D3}_{1}", curId, "00_idle.mtn");
    // The asset name is character, the id padded to three digits, then _00_idle.mtn; for example,
    // id 7 gives character007_00_idle.mtn.
    var motion      = AssetBundleUtility.LoadTextAssetFromAssetBundle(assetCharaMotion, resourcePath, motionName, ".bytes");
    // A missing idle motion leaves the motion list empty, and PlayMotion below then returns false
    // without playing anything.
    if (motion != null)
      this.model.AddMotion(motion);

    //物理演算
    this.model.SetPhysics(physics.bytes);

    // Init has to follow SetModel and AddTexture/AddMotion, because it builds the Live2D model and
    // motion list from the bytes and textures they stored.
    this.model.Init();
    //PlayMotionで、-1を指定すると仮登録しているIdle再生が行われなかったので、ここでidleをスタートする
    this.model.PlayMotion(idleMotionIdx, true);
    // Turns on head and eye tracking of mouse drags in CharacterModel.Update.
    this.model.SetEnableTagetPoint(true);

    //2.アセットバンドルのアンロード
    assetUtility.UnloadAssetBundle(assetCharaModelKey, false);
    assetUtility.UnloadAssetBundle(assetMotionKey, false);
    foreach (var tex in assetCharaTextureKey)
    {
      assetUtility.UnloadAssetBundle(tex, false);
    }   //foreach

    //3.モデルの初期化
    eSubTask  = ESubTask.ESubTaskUpdate;

    //-----------------
    //ここに来て初めてパフォーマンス計測の終了命令が出せる
    var log = PerformanceTimer.I.EndTime("InitLive2D");
    DebugLogManager.I.DebugPerformanceLog(log);
  }     //SubTaskInitModel()


  //-------------------------------------------------
  //何かナビゲーションがあれば，そちらの再生を行う
  public void SubTaskUpdate()
  {
    //Naviが開始されている場合
    if (NaviEnable == true)
    {
      //ログインナビがある場合は、再生開始
      if (CharacterLive2DNaviManager.I.IsLoginNavi() == false && CharacterLive2DNaviManager.I.GetLoginNavi() != null)
      {
        // Login navi has priority: it is chosen when IsLoginNavi reports that none has played yet
        // and a login message exists.
        eCategory = CharacterMessage.ECategory.Login;
        // The PlayNavi stage does nothing by itself; it holds the state machine while the
        // coroutine runs, and the coroutine sets ESubTaskEndNavi when it finishes.
        eSubTask  = ESubTask.ESubTaskPlayNavi;
        currentMsg = CharacterLive2DNaviManager.I.GetLoginNavi();
        StartCoroutine(PlayNavi());
      }
      //タップナビの再生
      else if(playTapNavi == true)
      {
        // The flag is cleared before the null check, so a tap with no tap messages is dropped
        // rather than retried.
        playTapNavi = false;
        currentMsg = CharacterLive2DNaviManager.I.GetTapNavi();
        if (currentMsg == null) return;
        eCategory = CharacterMessage.ECategory.TapChara;
        eSubTask  = ESubTask.ESubTaskPlayNavi;
        StartCoroutine(PlayNavi());
      }
      //オートナビの再生
      else if(UnityEngine.Time.time - autoNaviTimer >= autoNaviTime)
      {
        // With autoNaviTime 10 and a navi that ended at 30 s, the next auto navi is tried from 40
        // s. A null result returns without resetting the timer, so the lookup repeats every frame.
        currentMsg = CharacterLive2DNaviManager.I.GetAutoNavi();
        if (currentMsg == null) return;
        eCategory = CharacterMessage.ECategory.Auto;
        eSubTask  = ESubTask.ESubTaskPlayNavi;
        StartCoroutine(PlayNavi());
      }
    }     //if
  }      //SubTaskUpdate()


  public void SubTaskPlayNavi()
  {
  }     //SubTaskPlayNavi()


  //-------------------------------------------------
  //ナビゲーションの再生
  IEnumerator PlayNavi()
  {
    //吹き出し表示アニメーション
    if (uiNaviBoxAnime != null && uiNaviBoxAnime.IsFirstPlay() == false)
    {
      GameUtility.PlayUIAnime(uiNaviBoxAnime);
    }
    
    //モーションアセットロード
    var curId = CharacterManager.I.CharacterId;
    UnityEngine.AssetBundle bundleMotion;
    // This replaces the idle motion key kept since loading; both loads take their file names from
    // the current message.
    assetMotionKey  = assetUtility.LoadCustomCharacterMotion(curId, currentMsg.motion_file_name, 1, out bundleMotion);
    
    //フェイシャルモーションアセットロード
    UnityEngine.AssetBundle bundleFace;
    assetFaceKey  = assetUtility.LoadCustomCharacterMotion(curId, currentMsg.facial_file_name, 1, out bundleFace);
    
    //モーションかフェイシャルモーションアセットが取得できていなかったら
    while ( assetMotionKey != null && assetUtility.IsDone(assetMotionKey) == false )     yield return null;
    //フェイシャルモーション
    while ( assetFaceKey != null && assetUtility.IsDone(assetFaceKey) == false )       yield return null;

    // A null key skips its wait. Any missing bundle or asset ends the navi through
    // ESubTaskEndNavi, which still reports the message to the manager, so the rotation does not
    // stall on it.
    bundleMotion  = assetUtility.GetAssetBundle(assetMotionKey);
    bundleFace    = assetUtility.GetAssetBundle(assetFaceKey);

    //モーションアセットが取得できていなかったら
    if (bundleMotion == null || bundleFace == null)           { eSubTask = ESubTask.ESubTaskEndNavi; yield break; }

    //モーションとフェイシャルモーションを取得
    var resourcePath        = AssetUtility.CreateExternalSourceCharacterPath(curId);
    // The text assets carry exactly the motion and facial file names of the message, with .bytes
    // appended.
    var motion              = AssetBundleUtility.LoadTextAssetFromAssetBundle(bundleMotion,  resourcePath, currentMsg.motion_file_name, ".bytes");
    var faceMotion          = AssetBundleUtility.LoadTextAssetFromAssetBundle(bundleFace,    resourcePath, currentMsg.facial_file_name, ".bytes");

    //モーションとフェイシャルモーションが取得できていなかったら
    if (motion == null || faceMotion == null)                 { eSubTask = ESubTask.ESubTaskEndNavi; yield break; }

    //モーション再生
    int motionIdx     = model.AddPlayMotion(motion);
    //フェイシャルモーション再生
    model.AddPlayFaceMotion(faceMotion);


    //デリゲート
    if (naviCallback != null)
    {
      // The voice plays only inside this check, so without a subscriber neither text nor voice is
      // produced.
      naviCallback(currentMsg.messageText);
      VoiceManager.I.PlayVoice(currentMsg.voice_file_name);
    }

    //再生待ち
    while (model.IsPlayFinishMotion(motionIdx) == false)
    {
      //タップナビが来たら、現在再生中のボイスを殺してモーションだけにする
      if (playTapNavi == true)
      {
        // Breaking out leaves playTapNavi set, so once the state returns to update, SubTaskUpdate
        // starts the tap navi unless a login navi is still pending.
        if(VoiceManager.I.IsPlaying() == true)
          VoiceManager.I.StopVoice();
        break;
      }
      yield return null;
    }     //while()

    //ナビ再生が終わったら，本来のモーションに戻る
    model.PlayMotion(idleMotionIdx, true);
    eSubTask  = ESubTask.ESubTaskEndNavi;

  }      //PlayNavi()


  //-------------------------------------------------
  //EventTrigger経由でここが呼ばれることを想定
  public void OnTapNavi()
  {
    //ナビゲーション無効の場合は何もしない
    if (NaviEnable == false)      return;

    // Only sets a flag; taps made during loading or while a navi plays are handled by the next
    // SubTaskUpdate or by PlayNavi's wait loop.
    playTapNavi = true;
  }   //OnTapNavi()


  //-------------------------------------------------
  //ナビゲーション終了の後処理
  public void SubTaskEndNavi()
  {
    // Returns to the update stage, then routes the message by category: a login navi is recorded,
    // while a tap or auto navi advances its index. With category None nothing is reported.
    eSubTask  = ESubTask.ESubTaskUpdate;

    if      (eCategory == CharacterMessage.ECategory.Login)   CharacterLive2DNaviManager.I.EndNavi(currentMsg);
    else if (eCategory == CharacterMessage.ECategory.Auto)    CharacterLive2DNaviManager.I.EndAutoNavi(currentMsg);
    else if (eCategory == CharacterMessage.ECategory.TapChara)CharacterLive2DNaviManager.I.EndTapNavi(currentMsg);

    // Restarts the auto navi countdown from now for every category, so a login or tap navi also
    // delays the next auto navi.
    autoNaviTimer = UnityEngine.Time.time;
  }     //SubTaskEndNavi()





  //-------------------------------------------------
  //事前リクエスト
  public override void PreRequest(ApiRequest request)
  {
    // Kept so SubTaskRequestCharacterMessage can queue its requests on the same object later.
    apiRequest  = request;
    // Requests the user's character, identified by the saved user id sent as sns_id.
    apiRequest.AddPreRequest( "/user/character/get_character", new System.Collections.Generic.Dictionary<string, string> { { "sns_id", SaveData.I.UserID.ToString() } });
  }     //PreRequest()


  //-------------------------------------------------
  //ユーザ情報のリクエストの完了
  public override void OnRequestCompleted()
  {
    //キャラ取得
    int id    = CharacterManager.I.CharacterId;

    //キャラのマスターにデータがなければ何も行わない
    if (id == 0)
    {
      // With no character, eSubTask keeps its value, so no loading starts.
      return;
    }     //if

    
    //それ以外は画面遷移
    if (eSubTask != ESubTask.ESubTaskUpdate)
    {
      // Skipped once the update stage is reached, so a later completion does not reload the model.
      eSubTask  = ESubTask.ESubTaskRequestCharacterMessage;
      
      //-----------------
      //ここに来て初めてパフォーマンス計測の開始命令が出せる
      PerformanceTimer.I.StartTime("InitLive2D");
    }     //if
  }     //OnRequestCompleted()
}       //CharacterController
