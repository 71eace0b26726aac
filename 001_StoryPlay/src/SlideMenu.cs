/*
 * Toggles a slide menu between hidden and shown by playing the UIStartEndAnimation on the same
 * object. Changes come either from a UIButton callback into OnSlideButton or from horizontal
 * flicks that NewGestures reports to FlickEvent, which Start subscribes. A flick counts only when
 * the tap flag is on and the flick begins on this object's BoxCollider. Start caches these
 * components and the first camera in Camera.allCameras, which maps touch points to world space.
 */
using UnityEngine;

// 指定したコンポーネントがアタッチされていなければ自動でそのコンポーネントをアタッチします
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(NewGestures))]
public class SlideMenu : MonoBehaviour {
  
  // Slide状態
  enum ESlideStatus
  {
    ESlideStatusHide,  // 隠れている
    ESlideStatusSlideIn,  // スライドイン中
    ESlideStatusShow,  // 表示中
    ESlideStatusSlideOut, // スライドアウト中
    ESlideStatusNum,  // Num
  }
  ESlideStatus Status;
  
  private UIStartEndAnimation uiAnime;  // UIアニメーションコンポーネント
  private NewGestures  gestures;  // ジェスチャーコンポーネント
  private BoxCollider  collider;  // UIのhit判定コリジョン

  private Camera      currentCamera; // UIのhit判定を行うときに、タッチ位置などを取得するカメラ位置

  private bool      tapEnable;

  // フリックとして認識する左右の移動距離
  public float flickThreshold;

  // Use this for initialization
  void Start()
  {
    uiAnime = GetComponent<UIStartEndAnimation>();
    Utility.ASSERT( uiAnime );
    
    gestures = GetComponent<NewGestures>();
    Utility.ASSERT( gestures );
    gestures.FlickEvent += FlickEvent;
    
    collider = GetComponent<BoxCollider>();
    Utility.ASSERT( collider );
    
    // UIのHit判定を行うときに、カメラ位置を取得するため取得しておく
    currentCamera = Camera.allCameras[0];
    Utility.ASSERT( currentCamera != null );
    
    // フリックとして認識する左右の移動距離
    Utility.ASSERT( flickThreshold >= 0 );
    
    // 開始時は隠れた状態で初期化
    Status = ESlideStatus.ESlideStatusHide;
    
    // スライドタップをタッチ可能な状態で初期化
    tapEnable = true;
  }
  
  /// <summary>
  /// The flick start is converted to world space at depth 0 for the collider test. Example: with
  /// threshold 50, a flick from x 100 to 180 moves 80 to the right, which opens a hidden menu; the
  /// same distance to the left closes a shown one.
  /// </summary>
  private void FlickEvent( int touchNumber, Vector2 start, Vector2 end, float angle )
  {
    Vector3 flickWorldPoint = currentCamera.ScreenToWorldPoint(  new Vector3(start.x, start.y, 0) );
    
    if ( end.x - start.x > flickThreshold )
    {
      // コリジョンがフリックの始点にHITしている場合のみフリック動作を有効にする
      if ( IsTapEnable() && IsHide() )
      {
        if ( GameUtility.IsHit( flickWorldPoint, collider ) )
        {
          OnSlideButton();
        }
      }
    }
    else if ( start.x - end.x > flickThreshold )
    {
      // コリジョンがフリックの始点にHITしている場合のみフリック動作を有効にする
      if ( IsTapEnable() && IsShow() )
      {
        if ( GameUtility.IsHit( flickWorldPoint, collider ) )
        {
          OnSlideButton();
        }
      }
    }
  }
  
  /// <summary>
  /// フリック以外の、スライドメニュー開始ボタンの制御をできるかを返します。
  /// </summary>
  public bool IsTapEnable()
  {
    return tapEnable;
  }
  
  /// <summary>
  /// フリック以外の、スライドメニュー開始ボタンのタップ可否を入れ替えします。
  /// </summary>
  /// <param name="enable">有効ならばtrueを指定.</param>
  public void SetTapEnable( bool enable )
  {
    tapEnable = enable;
  }
  
  /// <summary>
  /// スライドメニュー開始.
  /// このメソッドは手動で呼び出さないでください。(UIButtonのコールバックで呼ばれます.)
  /// </summary>
  public void OnSlideButton()
  {
    // Unlike FlickEvent, this path does not check tapEnable.
    SwitchSlideStatus();
  }
  
  
  /// <summary>
  /// 状態を取得
  /// </summary>
  public bool IsShow()
  {
    return Status == ESlideStatus.ESlideStatusShow;
  }

  /// <summary>
  /// 状態を取得
  /// </summary>
  public bool IsHide()
  {
    return Status == ESlideStatus.ESlideStatusHide;
  }
  
  /// <summary>
  /// スライド状態を入れ替えます
  /// </summary>
  private void SwitchSlideStatus()
  {
    // Only Hide and Show are used here. Status changes as soon as an animation starts, so IsShow
    // is already true during the slide-in. A call that finds neither state does nothing.
    if ( Status == ESlideStatus.ESlideStatusHide )
    {
      uiAnime.StartAnime();
      Status = ESlideStatus.ESlideStatusShow;
    }
    else if ( Status == ESlideStatus.ESlideStatusShow )
    {
      uiAnime.EndAnime();
      Status = ESlideStatus.ESlideStatusHide;
    }
  }
}
