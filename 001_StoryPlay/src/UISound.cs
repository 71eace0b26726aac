/*
 * MonoBehaviour that plays the effect named in se through SoundManager.I at the moment chosen by
 * trigger. It reacts to the UI messages OnHover, OnPress, OnClick and OnSelect sent to its object,
 * and to OnEnable and OnDisable. Hover, press and click sounds are held back by canPlay when this
 * component is disabled or a UIButton on the same object is not enabled; the enable and disable
 * sounds skip that check.
 */
using UnityEngine;

//!< Soundが必要なボタンに付けるスクリプト
public class UISound : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,		//!< クリックした瞬間再生
        OnMouseOver,	//!< マウスオン
        OnMouseOut,		//!< マウスオフ
        OnPress,		//!< 押下した瞬間再生
        OnRelease,		//!< 押下を離した瞬間再生
        /// <summary>
        /// No handler checks Custom, so with it the sound plays only when Play is called directly.
        /// </summary>
        Custom,
        OnEnable,		//!< UIの付けたオブジェクトがEnableになっている時
        OnDisable,		//!< UIの付けたオブジェクトがDisableになっている時
    }

    public string se; //!< 再生するSE名
    public Trigger trigger = Trigger.OnClick; //!< 再生させたいタイミング
    bool mIsOver = false;

    bool canPlay
    {
        get
        {
            if (!this.enabled) return false;
            var btn = this.GetComponent<UIButton>();
            if (btn != null) return btn.isEnabled;
            return true;
        }
    }

    void OnEnable()
    {
        if (this.trigger == Trigger.OnEnable) this.Play();
    }

    void OnDisable()
    {
        if (this.trigger == Trigger.OnDisable) this.Play();
    }

    void OnHover(bool isOver)
    {
        if (this.trigger == Trigger.OnMouseOver)
        {
            // Drops repeated hover messages carrying the same state, so the sound plays once per
            // enter.
            if (this.mIsOver == isOver) return;
            this.mIsOver = isOver;
        }

        if (this.canPlay)
        {
            if ((isOver && this.trigger == Trigger.OnMouseOver) ||
                (!isOver && this.trigger == Trigger.OnMouseOut))
            {
                this.Play();
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (this.trigger == Trigger.OnPress)
        {
            // mIsOver is shared with hover tracking; for OnPress it drops repeated press messages
            // carrying the same state.
            if (this.mIsOver == isPressed) return;
            this.mIsOver = isPressed;
        }

        if (this.canPlay)
        {
            if ((isPressed && this.trigger == Trigger.OnPress) ||
                (!isPressed && this.trigger == Trigger.OnRelease))
            {
                this.Play();
            }
        }
    }

    void OnClick()
    {
        if (this.canPlay && this.trigger == Trigger.OnClick)
        {
            this.Play();
        }
    }

    void OnSelect(bool isSelected)
    {
        // Deselect always becomes a hover-out; select counts as hover only under the controller
        // scheme.
        if (this.canPlay && (!isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller))
            this.OnHover(isSelected);
    }

    public void Play()
    {
        // Does nothing when no SoundManager instance exists.
        if (SoundManager.I) SoundManager.I.PlaySE(this.se);
    }

    public void PlaySE( string se )
    {
        if ( SoundManager.I ) SoundManager.I.PlaySE( se );
    }

    public void PlaySecondSE( string se )
    {
        if ( SoundManager.I ) SoundManager.I.PlaySecondSE( se );
    }

}
