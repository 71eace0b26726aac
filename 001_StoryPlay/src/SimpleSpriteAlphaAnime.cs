/*
 * Fades a UISprite's alpha between startAlpha and endAlpha over animeTime seconds. Start applies
 * startAlpha. StartAnime fades toward endAlpha and EndAnime fades back; both stamp startTime.
 * Update treats a nonzero startTime as "running" and resets it to 0 once the clamped progress
 * reaches 1.
 */
using UnityEngine;

public class SimpleSpriteAlphaAnime : MonoBehaviour
{
  public float animeTime;
  public float startAlpha;
  public float endAlpha;

  float startTime;
  float fromAlpha;
  float toAlpha;

  UISprite uiSprite;

  // Use this for initialization
  void Start()
  {
    Utility.ASSERT_MESS(animeTime != 0.0f, "InValid Time");
    startTime = 0.0f;
    this.uiSprite = this.gameObject.GetComponent<UISprite>();

    //初期化
    SetAlpha(startAlpha);
  }

  void Update()
  {
    if (this.startTime != 0.0f)
    {
      // 現在の時間を取得して、時間差で動きを更新
      float ct = Time.time;
      // Example: animeTime 0.5 with 0.25 s elapsed gives d 0.5, halfway between fromAlpha and
      // toAlpha.
      float d = (ct - this.startTime) / this.animeTime;
      d = Mathf.Clamp01(d);
      float alpha = Mathf.Lerp(fromAlpha, toAlpha, d);

      // アニメーションの反映
      SetAlpha(alpha);

      // アニメーション終了
      if (d >= 1.0f)
      {
        this.startTime = 0.0f;
      }
    }
  }


  /// <summary>
  /// Start Animation
  /// </summary>
  public void StartAnime()
  {
    this.startTime = Time.time;
    this.fromAlpha = startAlpha;
    this.toAlpha = endAlpha;
  }

  /// <summary>
  /// End Animation
  /// </summary>
  public void EndAnime()
  {
    this.startTime = Time.time;
    this.fromAlpha = endAlpha;
    this.toAlpha = startAlpha;
  }

  private void SetAlpha(float alpha)
  {
    if (this.uiSprite)
    {
      this.uiSprite.alpha = alpha;
    }
  }

}
