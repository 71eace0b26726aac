/*
 * Base for the popups in the story screens. Show enables every child BoxCollider and plays the
 * show animation of the required Popup3DAnimator. Close disables the colliders and plays the hide
 * animation. Each button handler passes its ScriptPopupButton to defaultAction, if one is set, and
 * then calls Close. Subclasses override the lifecycle methods and handlers, call the base
 * versions, and rely on the shared collider list and animator.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Popup3DAnimator))]
public class CommonPopupBaseControllr : MonoBehaviour
{
    public UISprite Background;      //背景
    public UILabel TitleLabel;       //! タイトルシーン名
    public UILabel BodyLabel;       //! 本文

    /// <summary>
    /// Receives the button that was pressed. Each handler below calls it before Close, so the
    /// callback runs while the popup is still on screen.
    /// </summary>
    public Action<ScriptPopupButton> defaultAction;

    private Popup3DAnimator anim;

    private BoxCollider[] listBoxCollider;

    protected virtual void Awake()
    {
        SetCollider();
    }
    protected virtual void Start()
    {
        SetCollider();
    }
    protected virtual void Update()
    {
    }

    /// <summary>
    /// Empty hook that subclasses may override; nothing here calls it.
    /// </summary>
    public virtual void Create()
    {
    }

    public virtual void Show()
    {
        SetCollider();

        foreach (BoxCollider box in listBoxCollider)
        {
            box.enabled = true;
        }

        if (anim == null)
        {
            anim = gameObject.GetComponent<Popup3DAnimator>();
        }
        // When the animator has no camera, it is given the camera of a UICamera found in the scene
        // before the popup is shown.
        if (anim.camera == null)
        {
            anim.UIRootCamera = FindObjectOfType<UICamera>().camera;
        }

        anim.showPopup(false, 0);
    }

    public virtual void Close()
    {
        // Close uses the collider list filled by Awake, Start or Show. Turning the colliders off
        // stops further presses while the hide animation plays.
        foreach (BoxCollider box in listBoxCollider)
        {
            box.enabled = false;
        }

        anim.hidePopup();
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

    /// <summary>
    /// ×ボタン
    /// </summary>
    public virtual void OnCrossButton()
    {
        if (defaultAction != null)
            defaultAction(ScriptPopupButton.Close);

        Close();
    }

    /// <summary>
    /// OKボタン
    /// </summary>
    public virtual void OnOkButton()
    {
        if (defaultAction != null)
            defaultAction(ScriptPopupButton.Ok);

        Close();
    }

    /// <summary>
    /// ボタン1
    /// </summary>
    public virtual void OnBtn1Button()
    {
        if (defaultAction != null)
            defaultAction(ScriptPopupButton.Button_1);

        Close();
    }

    /// <summary>
    /// ボタン2
    /// </summary>
    public virtual void OnBtn2Button()
    {
        if (defaultAction != null)
            defaultAction(ScriptPopupButton.Button_2);

        Close();
    }

    /// <summary>
    /// ボタン3
    /// </summary>
    public virtual void OnBtn3Button()
    {
        if (defaultAction != null)
            defaultAction(ScriptPopupButton.Button_3);

        Close();
    }

    /// <summary>
    /// Lets callers wait until the show or hide animation has finished.
    /// </summary>
    public bool IsAnimation()
    {
        return anim.IsAnimating();
    }

    private void SetCollider()
    {
        if (listBoxCollider == null)
        {
            listBoxCollider = gameObject.GetComponentsInChildren<BoxCollider>(true);
        }
        if (anim == null)
        {
            anim = gameObject.GetComponent<Popup3DAnimator>();
        }
    }
}
