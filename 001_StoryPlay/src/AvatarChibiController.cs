/*
 * Animates one chibi avatar through its Animator. Awake maps child UI2DSprites to part enums by
 * GameObject name. Init shifts their depths, runs the image setter coroutine and then gives layer
 * 1 full weight. Update alternates Idle_motion_type every 2 to 3.5 seconds and, once layer 1 has
 * weight, triggers a blink with a random blend every 1.3 to 2.5 seconds. FixedUpdate clears the
 * blink flag once layer 1 is in the Blink state and swaps the eye sprite back to the open one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manager avatar アバターのブレンドうち制御
/// </summary>
public class AvatarChibiController : MonoBehaviour {

  // blend parameter's name
  private const string p_blink = "blink";           // 瞬きステート切り替え
  private const string p_blink_blend = "blink_speed_type";      // 瞬きのブレンド

  private const string p_idle_motion_type = "Idle_motion_type";     // idleのブレンド

  // 瞬きのブレンド
  private float[] _blink_blend = new float[] { 0f, 1f, 2f};

  // Idle時のブレンド
  private int[] _idle_blend = new int[] { 1, 0 };

  // 画像情報の設定
  public AvatarChibiImgSetter _imageSetter;

  // 瞬きの時間の間隔
  private float _blinkTime;
  private float _blinkTimer;

  // idle状態変換時間の間隔
  private float _idleTime;
  private float _idleTimer;

  // idle状態のカウンター
  private int _idle_counter;

  // アバターのアニメータ
  private Animator _avatar;

  // アバターのパーツ情報とImageコンポーネント
  private Dictionary<AvatarChibiConfig.E_BONES, UI2DSprite> _bones;

  void Awake() {
    // Animatorを取得
    _avatar = GetComponent<Animator>();

    // パーツ名をEnumに記録する
    _bones = new Dictionary<AvatarChibiConfig.E_BONES, UI2DSprite> ();
    UI2DSprite[] sprites = transform.GetComponentsInChildren<UI2DSprite>();
    for (int i = 0; i < sprites.Length; i++) {
      if (System.Enum.IsDefined(typeof(AvatarChibiConfig.E_BONES), sprites[i].gameObject.name)) {
        _bones.Add((AvatarChibiConfig.E_BONES)System.Enum.Parse(
          typeof(AvatarChibiConfig.E_BONES), sprites[i].gameObject.name), sprites[i]);
      }
    }

    // 瞬き時間を設定
    SetBlinkTime();
  }

  //prefab生成した時、実行する
  public IEnumerator Init(string img_path, int layerNum) {

    //層の順番を調整する
    foreach (KeyValuePair<AvatarChibiConfig.E_BONES, UI2DSprite> pair in _bones) {
      // Shifts every part by layerNum, the parent widget's depth, while keeping the parts' depth
      // order relative to each other.
      pair.Value.depth += layerNum;
    }

    //sprite設定
    IEnumerator setter = _imageSetter.SetSprites(_bones, img_path);
    // Steps the setter's enumerator by hand and yields each value, so a caller using
    // StartCoroutine waits for the download before blinking starts.
    while (setter.MoveNext()) {
      yield return setter.Current;
    }

    //アニメーション開始
    StartBlink ();
  }

  /// <summary>
  /// ブレンドアニメーションを開始(一番最初だけ実行)
  /// </summary>
  private void StartBlink() {
    // Until this runs, layer 1 has weight 0 and Update skips blinking.
    _avatar.SetLayerWeight(1, 1);
  }

  /// <summary>
  /// Update is called once per frame
  /// </summary>
  void Update() {
    // IDLEの時間間隔をチェック
    _idleTimer -= Time.deltaTime;
    // _idleTimer starts at 0, so the very first frame already switches the idle motion and sets a
    // new timer.
    if (_idleTimer <= 0) {
      ++_idle_counter;

      if (_idle_counter >= _idle_blend.Length) {
        _idle_counter = 0;
      }
      
      _avatar.SetInteger(p_idle_motion_type, _idle_blend[_idle_counter]);
      SetIdleTime();
    }

    //layerのweightが0の時、通常のIdleのみ、blinkを実行しない
    if (_avatar.GetLayerWeight(1) == 0f) {  
      return;
    }

    // 瞬きの時間間隔をチェック
    _blinkTimer -= Time.deltaTime;
    if (_blinkTimer <= 0) {

      //瞬きの時のblend値
      _avatar.SetFloat(p_blink_blend, _blink_blend[Random.Range(0, _blink_blend.Length)]);

      //stateの切り替え。blink->open_eye
      _avatar.SetBool (p_blink, true);
      SetBlinkTime();
    }
  }

  /// <summary>
  /// スプライトがアニメーションの後に実行する
  /// </summary>
  void FixedUpdate() {

    //stateが変換したかどうかをチェックして、目のイラストをel_4に戻す
    if (_avatar.GetCurrentAnimatorStateInfo(1).IsName("Blink")) {
      // Resets the flag that Update set, once layer 1 has entered the Blink state.
      _avatar.SetBool(p_blink, false);
      Exc_OpenEye();
    }
  }

  /// <summary>
  /// 瞬きの時間間隔を再設定する
  /// </summary>
  private void SetBlinkTime() {
    _blinkTime = Random.Range(1.3f, 2.5f);
    _blinkTimer = _blinkTime;
  }

  /// <summary>
  /// IDLEの時間間隔を再設定する
  /// </summary>
  private void SetIdleTime() {
    _idleTime = Random.Range(2.0f, 3.5f);
    _idleTimer = _idleTime;
  }

  /// <summary>
  /// 目を瞬き
  /// </summary>
  public void Exc_Blink() {
    // When the expression sprites are missing, for example after a failed load leaves the
    // dictionary empty, this does nothing. Any exception, such as no Eyes part in _bones, is
    // swallowed.
    if (!_imageSetter._expressionSprites.ContainsKey(AvatarChibiConfig.E_EXPRESSION_VARIETY.Eyes_1)) {
      return;
    }
    try {
      _bones[AvatarChibiConfig.E_BONES.Eyes].sprite2D = _imageSetter._expressionSprites[AvatarChibiConfig.E_EXPRESSION_VARIETY.Eyes_1];
    } catch (System.Exception) {
    }
  }

  /// <summary>
  /// 目を開ける
  /// </summary>
  public void Exc_OpenEye() {
    if (!_imageSetter._expressionSprites.ContainsKey(AvatarChibiConfig.E_EXPRESSION_VARIETY.Eyes)) {
      return;
    }
    try {
      _bones[AvatarChibiConfig.E_BONES.Eyes].sprite2D = _imageSetter._expressionSprites[AvatarChibiConfig.E_EXPRESSION_VARIETY.Eyes];
    } catch (System.Exception) {
    }
  }

}
