/*
 * Shows a UI panel as a popup that swings in around the Y axis from 90 to 0 degrees over
 * ANIMATION_TIME seconds, optionally behind a dimming blocker panel. Awake finds the camera and
 * sets the scene-specific repositioning flag, and Start records the panel's local position.
 * showPopup then assigns depths, builds the blocker, moves the panel under the camera and starts
 * the swing. Update advances the swing each frame and fades the blocker in. hidePopup removes the
 * blocker, undoes the depth shift and restores the recorded position.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ポップアップアニメーター (3D).
/// </summary>
public class Popup3DAnimator : MonoBehaviour
{
  /// <summary>
  /// アニメーション時間
  /// </summary>
  private const float ANIMATION_TIME = 0.4f;

  /// <summary>
  /// 描画再調整ブロッカーのシーンリスト
  /// </summary>
  private List<string> repositionBlockerSceneList;

  /// <summary>
  /// 描画再調整ブロッカーのシーンリスト
  /// </summary>
  private string[] SceneNames = {
            "CharaSelect"
        };

  /// <summary>
  /// 描画再調整ブロッカーのフラグ
  /// </summary>
  private bool repositionBlockerFlag = false;

  /// <summary>
  /// パネル (UI)　のプロパティ
  /// </summary>
  public UIPanel targetPanel;

  /// <summary>
  /// カメラのプロパティ
  /// </summary>
  public Camera UIRootCamera;

  /// <summary>
  /// ブロッカーを作成するかどうか.
  /// </summary>
  public bool enableBlocker = true;

  /// <summary>
  /// アニメーション開始時の自動センタリング調整.
  /// 
  /// アニメーション開始時に親オブジェクトの中心に再調整します.
  /// 親オブジェクトとの相対位置関係を崩さないときにのみ有効にしてください.
  /// </summary>
  public bool autoCenter = true;

  /// <summary>
  /// Hide時にSetActiveを呼び出すかどうか
  /// </summary>
  public bool deactiveOnHide = true;

  /// <summary>
  /// アニメーション開始時の時間格納用変数.
  /// </summary>
  private float animationStartTime;

  /// <summary>
  /// ブロック用のアルファ値.
  /// </summary>
  private Color32 blockerColor;

  /// <summary>
  /// ブロック用変数.
  /// </summary>
  private GameObject blocker;

  /// <summary>
  /// 内部処理.
  /// </summary>
  private enum SubTask
  {
    /// <summary>
    /// Hidden is the first value, so subtask holds it until showPopup sets Animating; Update moves
    /// it to Idle when the swing completes, and IsAnimating is true only in between.
    /// </summary>
    Hidden,
    Animating,
    Idle,
  }

  /// <summary>
  /// Y軸回転用の角度変化
  /// </summary>
  private readonly Vector3 ROTATE_AXIS = new Vector3(0.0f, 1.0f, 0.0f);

  /// <summary>
  /// 内部処理に使用.
  /// </summary>
  private SubTask subtask;

  /// <summary>
  /// UIButtonColorStateとの干渉回避のため、レイヤーを0にする.
  /// </summary>
  private int originalLayer;

  /// <summary>
  /// アニメーション前にcenteringした際にもとの位置に戻す用.
  /// </summary>
  private Vector3 originalPosition;

  /// <summary>
  /// 追加した深さ
  /// </summary>
  private int additionalDepth;

  /// <summary>
  /// アニメーション中であるかを取得します.
  /// </summary>
  /// <returns>
  /// アニメーション中であるか.
  /// </returns>
  public bool IsAnimating()
  {
    return subtask == SubTask.Animating;
  }

  /// <summary>
  /// Awake(初期化)
  /// </summary>
  void Awake()
  {
    // With no camera assigned in the inspector, it is looked up by hierarchy path.
    if (UIRootCamera == null)
    {
      var found = GameObject.Find("UI Root/Camera");
      UIRootCamera = found.GetComponent<Camera>();
    }

    repositionBlockerSceneList = new List<string>(SceneNames);

    // Only scenes listed in SceneNames turn on the blocker repositioning done in makeBlocker and
    // Update.
    if (repositionBlockerSceneList.Contains(Application.loadedLevelName))
    {
      repositionBlockerFlag = true;
    }
  }

  /// <summary>
  /// Start(初期化)
  /// </summary>
  void Start()
  {
    Vector3 localPosition = targetPanel.transform.localPosition;
    // Recorded before any showPopup call reparents or centers the panel; hidePopup restores it
    // when autoCenter is on.
    this.originalPosition = new Vector3(localPosition.x, localPosition.y, localPosition.z);
  }

  /// <summary>
  /// フレーム毎の処理.
  /// </summary>
  void Update()
  {
    // アニメーションが終了していたら何もしない.
    if (subtask != SubTask.Animating)
    {
      return;
    }

    // 重要 パネルを表示してからアニメーション開始する場合、時間差が出るため、
    // アニメーション開始時間からの経過時間(delta)が負である場合もある.
    float delta = ((Time.time - animationStartTime) / ANIMATION_TIME);

    // Y axis 90→0
    float angle = Mathf.LerpAngle(90f, 0f, delta);
    this.targetPanel.transform.rotation = Quaternion.AngleAxis(angle, ROTATE_AXIS);

    // ブロッカーのアルファ 0→255
    if (enableBlocker)
    {
      blockerColor.a = (byte)Mathf.Lerp(0.0f, (float)255, delta);

      if (blocker)
      {
        UITexture texture = GameUtility.FindChildComponent<UITexture>(blocker, "Texture");
        // The widget color multiplies the texture's own pixel, so the visible dimming is that
        // pixel's alpha scaled by this fading alpha.
        texture.color = blockerColor;
      }
      if (blocker && repositionBlockerFlag)
      {
        // ScrollView等で座標変換したため座標が変わっている.
        // それを強制的に元に戻す.
        blocker.transform.FindChild("Texture").transform.localPosition = new Vector3(0, 0, 0);
      }
    }

    // アニメーション終了.
    if (delta >= 1.0f)
    {
      this.subtask = SubTask.Idle;
    }
  }

  /// <summary>
  /// ポップアップを表示する
  /// </summary>
  public void showPopup(bool is_manual_depth = false, int depth = 0)
  {
    // 深さを調節.
    int maxDepth = UIUtility.GetMaxPanelDepth() + 1;
    // With manual depth the blocker takes the given depth and the target panel's depths are left
    // unchanged.
    if (is_manual_depth)
    {
      maxDepth = depth;
    }

    // ブロッカーの作成
    if (enableBlocker)
    {
      makeBlocker();
      var blockerPanel = blocker.GetComponent<UIPanel>();
      // The blocker takes the first free depth and the panel goes one above it. Example: highest
      // depth 5 gives the blocker 6, and a panel at depth 2 is shifted by 5 to 7.
      blockerPanel.depth = maxDepth++;
    }

    // 表示
    this.targetPanel.gameObject.SetActive(true);

    // 深さ調整
    if (!is_manual_depth)
    {
      var diffDepth = maxDepth - targetPanel.depth;
      // Passing true includes inactive children, so nested panels keep their depth relative to the
      // target.
      System.Array.ForEach(this.targetPanel.GetComponentsInChildren<UIPanel>(true), (p) => { p.depth += diffDepth; });
      this.additionalDepth = diffDepth;
    }

    // カメラを親に設定する
    this.targetPanel.transform.parent = this.UIRootCamera.transform;

    if (this.autoCenter)
    {
      this.targetPanel.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    // アニメーション設定

    // 起動時間を取得
    this.animationStartTime = Time.time;

    // 90度回転させておく
    Transform transform = this.targetPanel.transform;
    transform.rotation = Quaternion.AngleAxis(90.0f, ROTATE_AXIS);

    // ステータスをアニメーション中に設定する
    this.subtask = SubTask.Animating;
  }

  /// <summary>
  /// ポップアップを非表示にする
  /// </summary>
  public void hidePopup()
  {
    // ブロッカーを解除する
    if (enableBlocker)
    {
      NGUITools.DestroyImmediate(blocker);
    }

    // 非表示にする
    if (deactiveOnHide)
    {
      this.targetPanel.gameObject.SetActive(false);
    }

    // 深さを戻す
    int diffDepth = additionalDepth;
    // Subtracts the offset showPopup added and then clears it, so a second hide changes no depths.
    System.Array.ForEach(this.targetPanel.GetComponentsInChildren<UIPanel>(true), (p) => { p.depth -= diffDepth; });
    this.additionalDepth = 0;

    if (this.autoCenter)
    {
      this.targetPanel.transform.localPosition = originalPosition;
    }
  }

  /// <summary>
  /// ブロッカーを作成
  /// </summary>
  private void makeBlocker()
  {
    // すでにブロッカーを作成済みならば無視.
    if (UIRootCamera.transform.FindChild("Blocker_" + gameObject.name))
    {
      // A camera child already carrying this popup's blocker name stops a second one from being
      // built.
      return;
    }

    // テクスチャ生成.
    GameObject blockerTextureObject = new GameObject("Texture");
    var uiTex = blockerTextureObject.AddComponent<UITexture>();
    uiTex.type = UIBasicSprite.Type.Sliced;
    uiTex.SetDimensions(480, 852);
    var shader = Shader.Find("Unlit/Transparent Colored");
    Utility.ASSERT(shader != null);
    uiTex.shader = shader;

    var tex2D = new Texture2D(1, 1, TextureFormat.RGBA32, false);
    tex2D.wrapMode = TextureWrapMode.Clamp;
    tex2D.filterMode = FilterMode.Point;
    tex2D.SetPixel(0, 0, new Color32(0, 0, 0, 100));
    tex2D.Apply();
    uiTex.mainTexture = tex2D;

    // Alpha 0 keeps the blocker invisible until Update fades it in.
    blockerColor = new Color32(255, 255, 255, 0);
    uiTex.color = blockerColor;

    blocker = new GameObject("Blocker_" + gameObject.name);

    // 親をカメラに指定.
    blocker.transform.parent = this.UIRootCamera.transform;

    // スケールを調整.
    blocker.transform.localScale = new Vector3(1, 1, 1);

    if (repositionBlockerFlag)
    {
      // ScrollView等で座標変換したため座標が変わっている.
      // それを強制的に元に戻す.
      blocker.transform.localPosition = new Vector3(0, 0, 0);
    }

    // 専用のUIパネルを追加
    var pnl = blocker.AddComponent<UIPanel>();
    pnl.SetRect(0f, 0f, 480f, 852f);
    // Both objects take the target panel's layer, so the same camera renders the blocker and the
    // popup.
    pnl.gameObject.layer = targetPanel.gameObject.layer;

    blockerTextureObject.transform.parent = blocker.transform;
    blockerTextureObject.layer = targetPanel.gameObject.layer;

    uiTex.MarkAsChanged();
    // Gives the texture a collider sized to the widget, so the blocker receives touches over the
    // area it covers.
    NGUITools.AddWidgetCollider(uiTex.gameObject);
  }
}
