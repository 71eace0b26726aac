/*
 * Renders a Live2D character. Callers first hand over the moc bytes, textures, motions, facial
 * motions and physics, then call Init, which builds the Live2D model, sets the textures and
 * creates the motion queues. After Init, each Update applies the body motion, a smoothed lip-sync
 * value from SoundManager volume, mouse-drag head and eye offsets, the facial motion and physics,
 * then updates and draws the model. Outside play mode in the editor it only updates and draws.
 * DestroyModel clears the stored data and stops drawing.
 */
using UnityEngine;
using System.Collections.Generic;
using live2d;
using live2d.framework;

[ExecuteInEditMode]
public class CharacterModel : MonoBehaviour
{
	//---------------------------------
	// フィールド
	//---------------------------------
  private Live2DModelUnity                      model;
  /// <summary>
  /// Created in Init, so AddPlayMotion, PlayMotion and IsPlayFinishMotion need Init to have run
  /// first.
  /// </summary>
  private MotionQueueManager                    motionManager;
  private L2DTargetPoint                        targetPoint		= new L2DTargetPoint();

  /// <summary>
  /// Motions built in Init from motionFiles, addressed by index in PlayMotion.
  /// </summary>
  private List<Live2DMotion>                    motionList		= new List<Live2DMotion>();
  private L2DPhysics                            physics       = new L2DPhysics();


  // フェイシャルモーション
  private MotionQueueManager                    faceMotionManager;
  private List<AMotion>                         faceMotionList		= new List<AMotion>();

	/// <summary>
	/// Orthographic projection over the model canvas, built in Init.
	/// </summary>
	private Matrix4x4                             canvasPos;
	/// <summary>
	/// Applied only in Init, so SetLayer must be called before it.
	/// </summary>
	private int                                   drawLayer;
	private byte[]                                mocFile;
	private List<Texture2D>                       textureFiles		= new List<Texture2D>();
  private List<byte[]>                          motionFiles		= new List<byte[]>();
  private List<byte[]>                          faceMotionFiles		= new List<byte[]>();
  /// <summary>
  /// Multiplier on SoundManager volume before the curve; for example, a volume of 0.2 gives 0.54 as
  /// the curve input.
  /// </summary>
  private float                                 scaleVolume       = 2.7f;
  /// <summary>
  /// Curve outputs for the last ten frames, newest at index 0.
  /// </summary>
  private float[]                               mouthMoveHistory  = new float[10];
  /// <summary>
  /// Weight of the newest frame; each older frame gets the previous weight times (1 - this).
  /// </summary>
  public float                                  SmoothMouthParam  = 0.68f;
	private bool                                  lipsyncEnable;
  /// <summary>
  /// Queue id of the most recently started body motion.
  /// </summary>
  private int                                   motionQueueId;
  private int                                   faceMotionQueueId;
  private bool                                  isValid;
  private bool                                  isEnableTargetPoint;
  /// <summary>
  /// Parameter index of PARAM_MOUTH_OPEN_Y, looked up in Init.
  /// </summary>
  private int                                   mouthOpenY;
  private AnimationCurve                        volumeCurve;

	//---------------------------------
	// メソッド
	//---------------------------------
	void Start()
	{
    // Maps scaled volume to mouth opening through the keys 0 to 0, 0.46 to 0.54 and 1 to 1; Update
    // needs this curve for lip sync.
    volumeCurve = new AnimationCurve();
    volumeCurve.AddKey(0f, 0f);
    volumeCurve.AddKey(0.46f, 0.54f);
    volumeCurve.AddKey(1f, 1f);
	}     //Start()

	// モデルを追加する
	public void SetModel(TextAsset asset)
	{
    if (Utility.VERIFY(asset != null) == false)                                   return;

    SetModel(asset.bytes);
  }     //SetModel()

	// モデルを追加する
	public void SetModel(byte[] asset)
	{
    if (Utility.VERIFY(asset != null) == false)                                   return;

    mocFile           = asset;
  }     //SetModel()

	// テクスチャを追加する
	public void AddTexture(Texture2D texture)
	{
    if (Utility.VERIFY(texture != null) == false)                                 return;
    textureFiles.Add(texture);
  }     //AddTexture()

	// レイヤーを設定
	public void SetLayer(int layer)
	{
    drawLayer = layer;
  }     //SetLayer()

	// モーションを追加する
	public void AddMotion(TextAsset asset)
	{
    if (Utility.VERIFY(asset != null) == false)                                   return;

    AddMotion(asset.bytes);
  }     //AddMotion()

	// モーションを追加する
	public void AddMotion(byte[] asset)
	{
    if (Utility.VERIFY(asset != null) == false)                                   return;

    motionFiles.Add(asset);
  }     //AddMotion()

  // モーションのみを再生する場合
  public int AddPlayMotion(TextAsset asset)
  {
    if (Utility.VERIFY(asset != null) == false)                                   return 0;
    
    return AddPlayMotion(asset.bytes);
  }     //AddPlayMotion()


  // モーションのみを再生する場合
  public int AddPlayMotion(byte[] asset)
  {
    // The motion is started directly without being stored in motionList, so PlayMotion cannot
    // replay it; the returned queue id is what IsPlayFinishMotion takes.
    Live2DMotion motion = new Live2DMotion();
    motion              = Live2DMotion.loadMotion(asset);

    //再生
    motionQueueId       = motionManager.startMotion(motion, false);

    return motionQueueId;
  }     //AddPlayMotion()

  public bool IsPlayFinishMotion(int index)
  {
    return (motionManager.isFinished(index));
  }     //IsPlayFinishMotion()
  

	// フェイシャルモーションを追加する
  // 基本情報（＠s＠）＞応援（＠p＠）フェイシャルモーション
  public void AddFaceMotion(TextAsset asset)
	{
    Utility.ASSERT(asset != null);

    AddFaceMotion(asset.bytes);
  }     //AddFaceMotion()
  // フェイシャルモーションを追加する
  public void AddFaceMotion(byte[] asset)
	{
    Utility.ASSERT(asset != null);
    faceMotionFiles.Add(asset);
  }     //AddFaceMotion()

  //フェイシャルモーションを再生する場合
  public int AddPlayFaceMotion(TextAsset asset)
  {
    return AddPlayFaceMotion(asset.bytes);
  }     //AddPlayFaceMotion()

  //フェイシャルモーションを再生する場合
  public int AddPlayFaceMotion(byte[] asset)
  {
    // Facial motions load as expression JSON and run on their own queue, so they play alongside
    // the body motion.
    AMotion motion = L2DExpressionMotion.loadJson(asset);

    //再生
    faceMotionQueueId       = faceMotionManager.startMotion(motion, false);

    return faceMotionQueueId;
  }     //AddPlayFaceMotion()

  public bool IsPlayFinishFaceMotion(int index)
  {
    return (faceMotionManager.isFinished(index));
  }     //IsPlayFinishFaceMotion()

	// 物理演算を作成する
	public void SetPhysics(TextAsset asset)
	{
    Utility.ASSERT(asset != null);
    SetPhysics(asset.bytes);
  }     //SetPhysics()

	// 物理演算を作成する
	public void SetPhysics(byte[] asset)
	{
    Utility.ASSERT(asset != null);
    // Replaces the default L2DPhysics created with the field.
    physics = L2DPhysics.load(asset);
  }     //SetPhysics()


	public int GetFaceMotionCount()
	{
    return faceMotionFiles.Count;
	}     //GetFaceMotionCount()

	public int GetMotionCount()
	{
    return motionFiles.Count;
  }     //GetMotionCount()

  // リップシンク
  // 音にあわせて自動でパラメータを変更する
  // 標準のパラメータ「PARAM_MOUTH_OPEN_Y」
	public void SetLipsync(bool enable)
	{
    lipsyncEnable = enable;
  }     //SetLipsync()


  public void SetEnableTagetPoint(bool target)
  {
    isEnableTargetPoint = target;
  }     //SetEnableTagetPoint()

	// モーションを再生する
	public bool PlayMotion(int motionIdx, bool loop = false)
	{
		// Starts only when the body queue is idle and the index is in range; otherwise nothing
		// changes and false is returned. The loop setting is stored on the motion itself, so it
		// carries over to later plays.
		if (motionManager.isFinished() && motionList.Count > motionIdx)
		{
			motionList[motionIdx].setLoop(loop);
			motionQueueId = motionManager.startMotion(motionList[motionIdx], false);
      return (motionQueueId != -1);
		}     //if
    return false;
  }     //PlayMotion()

  // フェイシャルモーションを再生する
  public bool PlayFaceMotion(int motionIdx)
	{
		if (faceMotionManager.isFinished() && faceMotionList.Count > motionIdx)
		{
			faceMotionQueueId = faceMotionManager.startMotion(faceMotionList[motionIdx], false);
      return (faceMotionQueueId != -1);
		}     //if
    return false;
  }     //PlayFaceMotion()

	bool IsValid()
	{
    return isValid;
  }     //IsValid()

	// モデルを初期化する
	public void Init()
	{
		// The Live2D library is initialized on the first Init that finds it uninitialized.
		Live2DManager live2DManager = Live2DManager.I;
		if (!live2DManager.Live2DLibInit)
			live2DManager.InitLive2D();

		// Without moc bytes Init does nothing and isValid stays false, so Update never draws.
		if (mocFile != null)
		{
			model = Live2DModelUnity.loadModel(mocFile);
			model.setRenderMode(1);
			model.setLayer(drawLayer);

			var cw = model.getCanvasWidth();
			// Maps canvas x and y from 0 to the width into clip space, with y flipped so canvas y
			// 0 is at the top; the canvas width serves for both axes.
			canvasPos = Matrix4x4.Ortho(0.0f, (float) cw, (float) cw, 0.0f, -50.0f, 50.0f);

			int size = textureFiles.Count;
			for (int i = 0; i < size; i++)
				model.setTexture(i, textureFiles[i]);

			//------------------
			//モーションの初期化
			motionManager = new MotionQueueManager();

			size = motionFiles.Count;
			for (int i = 0; i < size; i++)
			{
				Live2DMotion motion = new Live2DMotion();
				motion = Live2DMotion.loadMotion(motionFiles[i]);
				motionList.Add(motion);
			}     //for


      //------------------
      //フェイシャルモーションの初期化
      faceMotionManager = new MotionQueueManager();

      size = faceMotionFiles.Count;
      for (int i = 0; i < size; i++)
      {
        faceMotionList.Add(L2DExpressionMotion.loadJson(faceMotionFiles[i]));
      }     //for


      mouthOpenY		= model.getParamIndex("PARAM_MOUTH_OPEN_Y");
      
			isValid				= true;
		}     //if
	}     //Init()

	void Update()
	{
    if (IsValid() == false) return;

    //----------------------
    //ターゲットポイントでの頭を動かす処理
    UpdateTargetPoint();


    // The model follows this GameObject's transform each frame.
    model.setMatrix(transform.localToWorldMatrix * canvasPos);

    //エディター再生では、モーションの再生を行わないようにする
		if (!Application.isPlaying)
		{
			model.update();
			model.draw();
			return;
		}     //if

    
		// In play mode the parameters are rebuilt each frame: loadParam restores the saved base,
		// motion and lip sync write on top of it, and saveParam stores the result before the
		// target offsets, facial motion and physics are added.
		targetPoint.update();

		model.loadParam();

		//モーション再生
		motionManager.updateParam(model);

    //リップシンク
    //音量
    var volume    = !SoundManager.I ? 0f : (SoundManager.I.Volume * scaleVolume);
    //ヒストリ
    System.Array.Copy(mouthMoveHistory, 0, mouthMoveHistory, 1, mouthMoveHistory.Length - 1);
    // The history shifts one slot older each frame, and the newest curve value goes in front.
    mouthMoveHistory[0] = volumeCurve.Evaluate(volume);

    volume    = 0;
    float rate = SmoothMouthParam;
    for ( int i = 0; i < mouthMoveHistory.Length; i++)
    {
      // The weights run 0.68, 0.2176, 0.0696 and so on and sum to nearly 1, so the mouth follows
      // an exponentially smoothed volume over the last ten frames.
      volume += mouthMoveHistory[i] * rate;
      rate *= 1f - SmoothMouthParam;
    }     //for

    model.setParamFloat(mouthOpenY, volume);
    
		model.saveParam();

		//ターゲットポイントによる補正
    if (isEnableTargetPoint)
    {
      // Target point x and y lie in -1..1, so a full drag turns the head by up to 30, the body by
      // up to 10 and the eyes by up to 1 each way.
      model.addToParamFloat("PARAM_ANGLE_X", targetPoint.getX() * 30);
      model.addToParamFloat("PARAM_ANGLE_Y", targetPoint.getY() * 30);
      model.addToParamFloat("PARAM_BODY_ANGLE_X", targetPoint.getX() * 10);
      model.addToParamFloat("PARAM_EYE_BALL_X", targetPoint.getX());
      model.addToParamFloat("PARAM_EYE_BALL_Y", targetPoint.getY());
    }     //if

    //フェイシャルモーション
    faceMotionManager.updateParam(model);

		if (physics != null)
			physics.updateParam(model);

		// With timeScale 0 the model is drawn but not advanced, which freezes it in place.
		if (Time.timeScale > 0)
			model.update();
		model.draw();
	}     //Update()

	private void UpdateTargetPoint()
	{
    if (IsValid() == false) return;

    //ターゲットポイントが無効ではないなら
    if (isEnableTargetPoint == false) return;

    //位置の取得
    Vector3 pos = Input.mousePosition;

    //Down
    if (Input.GetMouseButtonDown(0))
    {
    }
    //ドラッグ
    else if (Input.GetMouseButton(0))
    {
      // Maps screen pixels to -1..1: a drag at three quarters of the width gives x = 0.5. The
      // press frame itself sets nothing, so tracking starts on the next held frame.
      targetPoint.Set(pos.x / Screen.width * 2 - 1, pos.y / Screen.height * 2 - 1);
    }
    //Up
    else if (Input.GetMouseButtonUp(0))
    {
      // Releasing the button recenters the gaze.
      targetPoint.Set(0, 0);
    }
  }     //UpdateTargetPoint()


  //非アクティブになった際に、保持しているデータを初期化する
  void OnDisable()
  {
    // Clears the lip-sync history so the mouth does not open from old volume once the component is
    // enabled again.
    for (int i=0; i<mouthMoveHistory.Length; i++)
    {
      mouthMoveHistory[i] = 0f;
    }
  }     //OnDisable()


  public void DestroyModel()
  {
    //フェイシャル
    isValid             = false;
    lipsyncEnable       = false;

    //モーション
    motionList.Clear();
    // Both the built lists and the source bytes are cleared, so a later Init builds motions only
    // from data added after this call.
    motionFiles.Clear();
    faceMotionList.Clear();
    faceMotionFiles.Clear();

    //テクスチャ
    textureFiles.Clear();

    //再生
    faceMotionManager       = null;
    faceMotionManager           = null;
    // With the queues and model set to null, the isValid false set above keeps Update and
    // UpdateTargetPoint from using them.
    motionManager               = null;

    //モデル
    model                       = null;

    // With mocFile null, Init does nothing until SetModel is called again.
    mocFile                     = null;
    drawLayer                   = 0;
  }     //DestroyModel()
}   //CharacterModel
