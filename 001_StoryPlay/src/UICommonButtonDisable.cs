/*
 * Switches a button between enabled and disabled looks and input. SetEnable tints the child
 * sprites and labels and turns the BoxCollider on or off. The parts are cached in Start, so a call
 * before Start finds null arrays and a null collider and changes only the flag.
 */
using UnityEngine;

/// <summary>
/// ボタンを無効状態と有効状態に変更
/// Sprite、Label色で変更
/// </summary>
[ExecuteInEditMode]
public class UICommonButtonDisable : MonoBehaviour 
{
  /*public*/
  public Color enableColor = new Color(1f,1f,1f,1f);			//有効時の変更カラー
  public Color disableColor = new Color(0.5f,0.5f,0.5f,1f);	//無効時の変更カラー
  
  public void SetEnable(bool enable)
  {
    btnEnable = enable;
    if (btnEnable)
    {
      Enable();
    }
    else
    {
      Disable();
    }
  }
  
  /*private*/
  private UIButton uiButton;									//UIButton
  private UILabel[] uiLabels;							//押下でボタン内のUILabel
  private UISprite[] uiSprites;						    //押下でボタン内のUISprite
  private BoxCollider coll;									//当たり判定
  private bool btnEnable;

  public virtual void Start()
  {
    uiButton = gameObject.GetComponent<UIButton>();
    // 自分の子オブジェクトのUISpriteのみを取得
    uiSprites = transform.GetComponentsInChildren<UISprite>();
    uiLabels = transform.GetComponentsInChildren<UILabel>();
    coll = gameObject.GetComponent<BoxCollider>();
    btnEnable = true;
  }
  
  void Disable()
  {
    if ( uiSprites != null ) 
    {
      foreach( UISprite sprite in uiSprites ) 
      {
        sprite.color = disableColor;
      }
    }

    if (uiLabels != null && uiLabels.Length > 0)
    {
      var labelLength = uiLabels.Length;
      for (int i=0; i<labelLength; i++)
      {
        // Labels and sprites share disableColor here.
        uiLabels[i].color = disableColor;
      }
    }
 
    if (coll != null)
    {
      // コリジョンを無効
      coll.enabled = false;
    }
  }
  
  void Enable()
  {
    if ( uiSprites != null ) 
    {
      foreach( UISprite sprite in uiSprites ) 
      {
        // Sprites are reset to white rather than enableColor; only labels use enableColor.
        sprite.color = Color.white;
      }
    }

    if (uiLabels != null && uiLabels.Length > 0)
    {
      var labelLength = uiLabels.Length;
      for (int i=0; i<labelLength; i++)
      {
        uiLabels[i].color = enableColor;
      }
    }
    
    if (coll != null)
    {
      // コリジョンを有効
      coll.enabled = true;
    }
  }
}
