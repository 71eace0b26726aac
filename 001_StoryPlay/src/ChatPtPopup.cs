/*
 * Shows a confirmation before chat points are spent on a chat. SetText writes the cost into the
 * body. Show enables every child BoxCollider and plays the start animation. A Yes or No press
 * reports the choice through defaultAction and then closes, which disables the colliders and plays
 * the end animation.
 */
using UnityEngine;
using System;

public class ChatPtPopup : MonoBehaviour
{
    /// <summary> アニメション </summary>
    public UIStartEndAnimation chatPtPopupAnim;

    /// <summary> bodyテキスト </summary>
    public UILabel bodyText;

    public Action<ScriptPopupButton> defaultAction;

    private BoxCollider[] listBoxCollider;

    void Awake()
    {
        SetCollider();
    }

    // Use this for initialization
    void Start()
    {
        SetCollider();
    }

    public void SetText(int ChatPt)
    {
        // NGUI colour tags draw the cost in red and the rest in black. For ChatPt 30, the red part
        // reads "30pt".
        bodyText.text = string.Format("[000000]チャットptを[-][ff0000]{0}pt[-][000000]消費して\n悪魔チャットを開始しますか？[-]", ChatPt.ToString());
    }

    public void Show()
    {
        SetCollider();

        foreach (BoxCollider box in listBoxCollider)
        {
            box.enabled = true;
        }

        GameUtility.PlayUIStartAnime(chatPtPopupAnim);

    }

    public void Close()
    {
        SetCollider();

        foreach (BoxCollider box in listBoxCollider)
        {
            box.enabled = false;
        }

        GameUtility.PlayUIEndAnime(chatPtPopupAnim);
    }

    public bool IsAnimation()
    {
		return GameUtility.IsPlayUIAnime(chatPtPopupAnim);
    }

    /// <summary>
    /// はいボタン
    /// </summary>
    public virtual void OnYesButton()
    {
        if (defaultAction != null)
            defaultAction(ScriptPopupButton.Yes);

        Close();
    }

    /// <summary>
    /// いいえボタン
    /// </summary>
    public virtual void OnNoButton()
    {
        if (defaultAction != null)
            defaultAction(ScriptPopupButton.No);

        Close();
    }

    private void SetCollider()
    {
        // Colliders are gathered once, inactive ones included, so Show and Close work even if
        // called before Awake has run.
        if (listBoxCollider == null)
        {
            listBoxCollider = gameObject.GetComponentsInChildren<BoxCollider>(true);
        }
    }
}
