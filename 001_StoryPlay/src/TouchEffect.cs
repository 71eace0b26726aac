/*
 * Moves a particle system to the pointer position in UI coordinates and emits only while three
 * conditions all hold: emission is enabled, mouse button 0 is held, and the pointer is on screen.
 * Each change to one of these flags recomputes the particle emission from all three.
 */
using UnityEngine;

/// <summary>
/// タッチエフェクト
/// </summary>
public class TouchEffect : MonoBehaviour
{
  /// <summary>
  /// パーティクルシステム
  /// </summary>
  [SerializeField]
  private ParticleSystem particleSystem;

  /// <summary>
  /// トランスフォーム
  /// </summary>
  private Transform transform;

  /// <summary>
  /// UIRoot
  /// </summary>
  protected UIRoot uiRoot;

  /// <summary>
  /// タッチエフェクトを有効にするかどうか
  /// </summary>
  private bool _enableEmission = false;

  /// <summary>
  /// Renderer 有効になる用フラグ
  /// </summary>
  private bool willEmission = false;

  /// <summary>
  /// タッチ状態フラグ
  /// </summary>
  private bool touching = false;

  /// <summary>
  /// 画面内フラグ
  /// </summary>
  private bool _insideScreen = false;

  /// <summary>
  /// タッチエフェクトが有効になっているかどうかを返します
  /// </summary>
  /// <value><c>true</c> if enable emission; otherwise, <c>false</c>.</value>
  public bool enableEmission
  {
    get
    {
      return _enableEmission;
    }
    set
    {
      if (this._enableEmission == value)
      {
        return;
      }
      _enableEmission = value;
      // Enabling or disabling starts playback if it is stopped, so later changes only toggle
      // emission.
      if (!particleSystem.isPlaying)
      {
        particleSystem.Play();
      }
      particleSystem.enableEmission = _enableEmission && touching && _insideScreen;
    }
  }

  /// <summary>
  /// 画面内クリックしているかを設定します
  /// </summary>
  /// <value><c>true</c> if inside screen; otherwise, <c>false</c>.</value>
  private bool insideScreen
  {
    get
    {
      return _insideScreen;
    }
    set
    {
      if (this._insideScreen == value)
      {
        return;
      }
      _insideScreen = value;
      particleSystem.enableEmission = _enableEmission && touching && _insideScreen;
    }
  }

  /// <summary>
  /// 初期化
  /// </summary>
  protected virtual void Start()
  {
    transform = particleSystem.transform;
    uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
    particleSystem.renderer.sortingLayerName = "Overlay";
  }
  private bool preTouching = false;

  /// <summary>
  /// 毎フレームごとの実行
  /// </summary>
  protected virtual void Update()
  {
    // タッチ有効になった際に更新
    if (this.willEmission)
    {
      // UpdatePosition sets willEmission on an on-screen frame, and the flag is turned into
      // insideScreen on the next frame.
      insideScreen = true;
      willEmission = false;
    }

    // This runs before touching is refreshed below, so emission follows a press or release one
    // frame later.
    if (preTouching != touching)
    {
      preTouching = touching;
      particleSystem.enableEmission = _enableEmission && touching && _insideScreen;
    }
    if (!touching && Input.GetMouseButton(0))
    {
      touching = true;
    }
    if (touching && !Input.GetMouseButton(0))
    {
      touching = false;
    }

    UpdatePosition();
  }

  /// <summary>
  /// 座標を更新します
  /// </summary>
  private void UpdatePosition()
  {
    Vector3 size = NGUITools.screenSize;
    Vector3 position = Input.mousePosition - size * 0.5f;

    if (uiRoot && position.x > size.x * -0.5f && position.x < size.x * 0.5f && position.y > size.y * -0.5f && position.y < size.y * 0.5f)
    {
      // The screen-space offset from the center is divided by the UIRoot scale. Example: 1080
      // wide, fitWidth, manualWidth 540 gives a divider of 2, so a pointer at (810, 1440) on a
      // 1920-high screen maps to local (135, 240).
      float divider = uiRoot.fitWidth ? size.x / uiRoot.manualWidth : size.y / uiRoot.manualHeight;
      transform.localPosition = position / divider;

      // タッチ有効になった際に更新
      this.willEmission = true;
    }
    else
    {
      // 画面外をクリックしているかを判定
      insideScreen = false;
    }
  }
}
