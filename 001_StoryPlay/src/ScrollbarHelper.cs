using UnityEngine;

/// <summary>
/// スクロールバー補正.
/// 
/// NGUIのスクロールバーは、
/// スクロールバーとしてではなく、Progress値を取得するための機能なので、
/// 塗りつぶすバーが元コンポーネントのサイズに関係なく作成される.
/// この特性によりスクロールバーの領域を超えて塗りつぶされる不具合を補正する.
/// 
/// 使用手順
/// 1. UIScrollBarをアタッチ
/// 2. Foreground/BackgroundにUISpriteをアタッチ.
/// 3. この補正クラスをアタッチ.
/// </summary>
[ExecuteInEditMode]
public class ScrollbarHelper : MonoBehaviour {

  /// <summary>
  /// スクロールバー.
  /// </summary>
  private UIScrollBar scrollBar;

  /// <summary>
  /// UIオブジェクト.
  /// </summary>
  private UIWidget widget;
	
  /// <summary>
  /// Start is called just before any of the Update methods is called the first time.
  /// 初期化
  /// </summary>
  void Start () 
  {
    // Without a UIScrollBar the widget stays null and Update does nothing.
    this.scrollBar = GetComponent<UIScrollBar>();
    if (scrollBar == null)
    {
      return;
    }

    this.widget = GetComponent<UIWidget>();
    if (this.widget == null)
    {
      // Disabling stops Update entirely when there is no widget to copy size from.
      this.enabled = false;
    }
  }

  /// <summary>
  /// Update is called every frame, if the MonoBehaviour is enabled.
  /// フレーム毎の処理
  /// </summary>
  void Update () 
  {
    if (this.widget == null)
    {
      return;
    }

    // For horizontal fills only the width follows the widget, and for vertical fills only the
    // height; the other axis is never touched.
    if ((scrollBar.fillDirection == UIProgressBar.FillDirection.LeftToRight) ||
         (scrollBar.fillDirection == UIProgressBar.FillDirection.RightToLeft))
    {
      // 横方向に変化
      if (scrollBar.foregroundWidget)
      {
        // Sized every frame, including in edit mode, so the bar stays inside the widget's area
        // after resizes.
        scrollBar.foregroundWidget.width = this.widget.width;
      }
      if (scrollBar.backgroundWidget)
      {
        scrollBar.backgroundWidget.width = this.widget.width;
      }
    }
    else
    {
      // 縦方向に変化
      if(scrollBar.foregroundWidget)
      {
        scrollBar.foregroundWidget.height = this.widget.height;
      }
      if(scrollBar.backgroundWidget)
      {
        scrollBar.backgroundWidget.height = this.widget.height;
      }
    }

  }

}
