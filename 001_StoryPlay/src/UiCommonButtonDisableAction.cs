/*
 * Greys out a button and everything under it and makes it untouchable, and can restore it. Start
 * caches the button's sprites, labels and BoxCollider and saves each label's colour. SetEnable
 * then either tints all of them with disableColor and turns the collider off, or makes the sprites
 * white, puts the saved label colours back and turns the collider on. SetEnable has no visible
 * effect before Start has run, and Start resets the flag to enabled.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UICommonButtonDisableAction : MonoBehaviour {
    /// <summary>
    /// 非接触時の色
    /// </summary>
    public Color disableColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    /// <summary>
    /// 上位トランスフォームのボタンコンポーネント
    /// </summary>
    UIButton uiButton = null;
    /// <summary>
    /// 含まれるラベル
    /// </summary>
    UILabel[] uiLabels = null;
    /// <summary>
    /// 含まれるスプライト
    /// </summary>
    UISprite[] uiSprites = null;
    /// <summary>
    /// 含まれるラベルそれぞれの元の色保存用変数
    /// </summary>
    Vector4[] uiLabelColor = null;
    /// <summary>
    /// ボタンのあたり判定
    /// </summary>
    BoxCollider coll = null;
    /// <summary>
    /// ボタンが使用できるかどうか
    /// </summary>
    bool btnEnable = false;
    /// <summary>
    ///初期化 構成オブジェクトを探しにいきます 
    /// </summary>
    public virtual void Start() {
        //上位トランスフォームが持つボタンコンポーネントを検索します
        uiButton = this.gameObject.GetComponent<UIButton>();
        //下位オブジェクトに含まれるスプライトコンポーネントを検索
        uiSprites = this.transform.GetComponentsInChildren<UISprite>();
        //下位オブジェクトに含まれるラベルコンポーネントを検索
        uiLabels = this.transform.GetComponentsInChildren<UILabel>();
        // Without a collider only the colours change; the null checks in Enable and Disable cover
        // that case.
        coll = this.gameObject.GetComponent<BoxCollider>();
        //最初はボタンを有効にする
        btnEnable = true;
        //ラベルが存在していたら
        if (uiLabels != null && 0 < uiLabels.Length) {
            int cnt = uiLabels.Length;
            //ラベル数だけ色保存用変数を作る
            uiLabelColor = new Vector4[cnt];
            for (int i = 0; i < cnt; i++) {
                // Colours are saved only once, here, so label colours changed later are
                // overwritten by the next Enable.
                uiLabelColor[i] = new Vector4(uiLabels[i].color.r, uiLabels[i].color.g, uiLabels[i].color.b, uiLabels[i].color.a);
            }
        }
    }
    /// <summary>
    /// ボタンの使用が可能かどうか切り替えます
    /// </summary>
    /// <param name="enable"> true=可能 false = 不可能 </param>
    public void SetEnable(bool enable) {
        btnEnable = enable;
        if (btnEnable == true) {
            Enable();
        }
        else {
            Disable();
        }
    }
    /// <summary>
    /// 無効にする
    /// </summary>
    void Disable() {
        //スプライトの色をdisableColorの値にする
        if (uiSprites != null) {
            foreach (var item in uiSprites) {
                item.color = disableColor;
            }
        }
        //ラベルの色をdisableColorの値にする
        if (uiLabels != null && 0 < uiLabels.Length) {
            int cnt = uiLabels.Length;
            for (int i = 0; i < cnt; i++) {
                uiLabels[i].color = disableColor;
            }
        }
        //ボタンのあたり判定をなくす
        if (coll != null) {
            coll.enabled = false;
        }
    }
    /// <summary>
    /// 有効にする
    /// </summary>
    private void Enable() {
        //スプライトを白色に戻す
        if (uiSprites != null) {
            foreach (var item in uiSprites) {
                // Sprites go back to white rather than to a saved colour, since only label colours
                // are stored.
                item.color = Color.white;
            }
        }
        //ラベルを保存しておいた色に戻す
        if (uiLabels != null && 0 < uiLabels.Length) {
            int cnt = uiLabels.Length;
            for (int i = 0; i < cnt; i++) {
                // uiLabelColor has one entry for each label found in Start, so the indexes line
                // up.
                uiLabels[i].color = uiLabelColor[i];
            }
        }
        //ボタンのあたり判定を有効にする
        if (coll != null) {
            coll.enabled = true;
        }
    }
}
