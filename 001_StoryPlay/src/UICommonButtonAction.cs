/*
 * Animates a button press on NGUI's OnPress. Pressing moves scale, local position and tint from
 * normal toward pressScale, pressOffset and pressColor over pressTime seconds, and releasing
 * reverses it. OnPress sets the endpoints and stamps fromTime; a nonzero fromTime means "running",
 * and Update then calls UpdateButton with the clamped ratio until it reaches 1. Child sprites and
 * textures get the shared tint, while each label blends between its own Start color and
 * pressColor.
 */
using UnityEngine;

/// <summary>
/// 押下時Sprite、Label色、位置変更
/// Pressで指定したObjectの中にあるSprite、Label色で変更
/// </summary>
[ExecuteInEditMode]
public class UICommonButtonAction : MonoBehaviour 
{
  /*public*/
  /// <summary>
  /// 押下時処理
  /// </summary>
  public Vector3 pressScale = new Vector3(0.9f,0.9f, 0.9f);	//押下時の拡大率
  public Vector3 pressOffset = new Vector3(0f,-3f, 0f);			//押下時の位置オフセット
  public Color pressColor = new Color(0.5f,0.5f,0.5f,1f);	//押下時の変更カラー
  
  /// <summary>
  /// 押下時から戻る処理
  /// </summary>
  public float pressTime	= 0.1f;								//変更にかかる時間(0-1)
  
	/*private*/
  private float fromTime;										//変更開始時間
  private Vector3 fromScale;									//変更前拡大率
  private Vector3 fromOffset;									//変更前位置オフセット
  private Vector4 fromColor;									//変更前色
  private Vector3 toScale;									//変更後拡大率
  private Vector3 toOffset;									//変更後位置オフセット
  private Vector4 toColor;									//変更後色
  private UIButton uiButton;									//UIButton
  private UILabel[] uiLabels;							//押下でボタン内のUILabel
  private UISprite[] uiSprites;						    //押下でボタン内のUISprite
  private UITexture[] uiTextures;						//押下でボタン内のUITexture
  
  private Vector4[] uiLabelColor;						//Label元の色

  private bool bPress; 
  
  /// <summary>
  /// 開始時に呼ばれる関数
  /// 自分のボタン情報を取得しておく
  /// </summary>
  public virtual void Start () {
    bPress = false; 
    uiButton = gameObject.GetComponent<UIButton> ();
    uiSprites = transform.GetComponentsInChildren<UISprite> ();
    uiLabels = transform.GetComponentsInChildren<UILabel> ();
    uiTextures = transform.GetComponentsInChildren<UITexture> ();
    
    //Label元色取得 && ラベルの数分Push
    if (uiLabels != null && uiLabels.Length > 0) {
      var labelsLength = uiLabels.Length;
      uiLabelColor = new Vector4[labelsLength];
      for (int i=0; i<labelsLength; i++)
      {
        // Label colors are captured once here; labels added later are not animated.
        uiLabelColor[i] = new Vector4 ( uiLabels[i].color.r, uiLabels[i].color.g, uiLabels[i].color.b, uiLabels[i].color.a);
      }
    }
    
    fromScale = new Vector3(1.0f,1.0f,1.0f);
    fromOffset = new Vector3(0.0f,0.0f,0.0f);
    fromColor = new Vector4(1.0f,1.0f,1.0f, 1.0f);
  }
  
  /// <summary>
  /// 毎フレーム実行される
  /// </summary>
  public virtual void Update () {
    // 非押下中は何もしない
    if (this.fromTime <= 0.0f)
    {
      return;
    }

    // 現在の時間を取得して、時間差で動きを更新
    float currentTime = Time.time;
    // Example: with pressTime 0.1 and 0.05 s elapsed, the ratio is 0.5, so a press gives scale
    // 0.95 and sprite color 0.75 gray with the defaults.
    float diffTime = (currentTime - this.fromTime) / pressTime;
    diffTime = Mathf.Clamp01(diffTime);

    // ボタンのパーツの見た目を更新
    this.UpdateButton( diffTime );

    if (diffTime >= 1.0f)
    {
      this.fromTime = 0.0f;
    }

  }
  
  
  /// <summary>
  /// ボタンのパーツの見た目を更新
  /// </summary>
  /// <param name="ratio"></param>
  public virtual void UpdateButton(float ratio)
  {
    // 色とオフセットと拡大率を補完
    Vector3 scale = Vector3.Lerp ( fromScale, toScale, ratio );
    Vector3 offset = Vector3.Lerp ( fromOffset, toOffset, ratio );
    Vector4 color = Vector4.Lerp ( fromColor, toColor, ratio );
    Color uiColor = new Color (color.x, color.y, color.z, color.w);
    
    // 変更内容反映
    transform.localScale = scale;
    // Sets an absolute position, interpolating between the positions captured in OnPress.
    transform.localPosition = offset;
    
    // 指定カラー設定
    if (uiSprites != null) {
      foreach (UISprite sprite in uiSprites) {
        sprite.color = uiColor;
      }
    }
    if (uiTextures != null) {
      foreach (UITexture texture in uiTextures) {
        texture.color = uiColor;
      }
    }
    if (uiLabels != null && uiLabels.Length > 0) {
      var num = uiLabels.Length;
      Vector4 startValue = new Vector4();
      Vector4 endValue = new Vector4();
      
      for (int i=0; i<num; i++)
      {
        //normal color and press color reversal
        if(bPress == true){
          startValue = uiLabelColor[i];
          endValue = pressColor;
        }else{
          startValue = pressColor;
          endValue = uiLabelColor[i];
        }
        Vector4 currentColor = Vector4.Lerp ( startValue, endValue, ratio );
        Color newLabelColor = new Color (currentColor.x, currentColor.y, currentColor.z, currentColor.w);

        // Labels currently colored exactly black keep their color.
        if ( uiLabels[i].color != Color.black) {
          uiLabels[i].color = newLabelColor;
        }
      }
    }
  }
  
  
  /// <summary>
  /// 押下時のエフェクト
  /// </summary>
  /// <param name="isPressed">押しているかどうか</param>
  public void OnPress(bool isPressed)
  {
    bPress = isPressed;
    
    //連続して押下された場合、すぐに変更
    if (this.fromTime != 0.0f)
    {
      // A tween still in progress is jumped to its end, so the new tween starts from settled
      // values.
      this.UpdateButton(1.0f);
    }
    
    this.fromTime = Time.time;
    
    if (isPressed == true)
    {
      //ボタン押下
      fromScale.Set(1,1,1);
      // Offsets are relative to the current position. Example: at y 10, a press moves to 7 and the
      // release moves back to 10.
      fromOffset = transform.localPosition;
      fromColor = new Vector4(1.0f,1.0f,1.0f, 1.0f);
      
      toScale = pressScale;
      toOffset = transform.localPosition + pressOffset;
      toColor = pressColor;
    }
    else 
    {
      //ボタン押下解除
      fromScale = pressScale;
      fromOffset = transform.localPosition;
      fromColor = pressColor;
      
      toScale.Set(1,1,1);
      toOffset = transform.localPosition - pressOffset;
      toColor = new Vector4(1.0f,1.0f,1.0f, 1.0f);
    }
  }	

}
