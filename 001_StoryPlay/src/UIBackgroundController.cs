using UnityEngine;

/// <summary>
/// 背景UIコントローラー.
/// </summary>
[ExecuteInEditMode]
[RequireComponent ( typeof(BoxCollider))]
[RequireComponent ( typeof(UITexture))]
public class UIBackGroundController : MonoBehaviour {
  /// <summary>
  /// 深さ.
  /// </summary>
  public int depth;

  /// <summary>
  /// 背景色.
  /// </summary>
  public Color bgColor = Color.black;
  
  // Private Member
  /// <summary>
  /// 背景UITexture.
  /// </summary>
  private UITexture uiBgTexture;

  /// <summary>
  /// 当たり判定.
  /// </summary>
  private BoxCollider collider;

  /// <summary>
  /// 背景用のTexture.
  /// </summary>
  private Texture2D uiTex2D;

  /// <summary>
  /// テクスチャの幅.
  /// </summary>
  private int texWidth = 2;

  /// <summary>
  /// テクスチャの高さ.
  /// </summary>
  private int texHeight = 2;

  /// <summary>
  /// エディットの時に変更されたら実行される.
  /// </summary>
  public virtual void OnValidate() {

  }

  /// <summary>
  /// Start this instance.
  /// 初期化
  /// </summary>
  void Start () {
    // A 2x2 texture filled with one color is stretched by localScale to cover the screen.
    uiTex2D = new Texture2D( texWidth, texHeight );

    SetPixel( bgColor );
    uiBgTexture = GetComponent< UITexture >();
    uiBgTexture.mainTexture = uiTex2D;
    uiBgTexture.depth = depth;

    collider = GetComponent< BoxCollider >();
    // Sized once in Start, so later screen size changes are not followed.
    collider.size = new Vector3( Screen.width, Screen.height, 1 );
    transform.localScale = new Vector3( Screen.width, Screen.height, 1 );
  }

  /// <summary>
  /// フレーム毎の処理.
  /// </summary>
  void Update () {
  }

  /// <summary>
  /// ピクセルのセット
  /// </summary>
  /// <param name="color">Color.</param>
  private void SetPixel( Color color ) {
    if ( uiTex2D == null ) {
      return;
    }

    for ( int i = 0; i < texWidth; i++ ) {
      for ( int j = 0; j < texHeight; j++ ) {
        uiTex2D.SetPixel( i, j, color );
      }
    }
    uiTex2D.Apply();
  }
}
