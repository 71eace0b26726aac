/*
 * Options panel for story playback. Show works on a clone of the given Setting, copies its
 * text-box alpha and three volumes into the sliders and, one frame after activation, sets the
 * vibration buttons; every slider change writes all four values back to the clone and sends it to
 * StoryHandler. Hide saves the clone, so changes are persisted through Hide or the close button.
 */
using System;
using System.Collections;
using UnityEngine;

public class NOptionSocialDialog : MonoBehaviour
{
    // Configuration

    private static NOptionSocialDialog _Instance;

    bool menuRotating;
    DialogMessage.Setting _Option;


    public UIButton ButtonVibrationOn;
    public UIButton ButtonVibrationOff;
    public UILabel  ButtonLavelOn;
    public UILabel  ButtonLavelOff;
    public UISlider   SliderTexboxTransparency;
    public UISlider   SliderBgmVolume;
    public UISlider   SliderSeVolume;
    public UISlider   SliderVoiceVolume;


    /// <summary>
    /// Singletonパターン実装
    /// </summary>
    public static NOptionSocialDialog Singleton()
    {
        if (_Instance == null)
        {
            _Instance = UnityEngine.Object.FindObjectOfType<NOptionSocialDialog>();
        }
        return _Instance;
    }

    public bool IsShown()
    {
        return this.gameObject.activeSelf;
    }

    // Events

    void Start()
    {
        Singleton();

		Hide();
    }

    IEnumerator Showing()
    {
        yield return 0;
        EnableVibration(_Option.EnableVibrate);
    }

    void EnableVibration(bool enable)
    {
        // The button for the current state is disabled: with vibration on, only the Off button can
        // be pressed.
        ButtonVibrationOn.isEnabled = !enable;
        ButtonVibrationOff.isEnabled = enable;
    }

    /// <summary>
    /// Enable/Disable options.
    /// </summary>
    public void Show(DialogMessage.Setting o)
    {
        this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        this._Option = o.Clone();
        SliderTexboxTransparency.value = _Option.BackBoardColor.a;
        SliderBgmVolume.value =  _Option.BgmVolume;
        SliderSeVolume.value =  _Option.SeVolume;
        SliderVoiceVolume.value = _Option.VoiceVolume;
        
        this.gameObject.SetActive(true);
        StartCoroutine(Showing());
    }

    void Update()
    {}

    public void Hide()
    {
        // _Option is null until the first Show, so the Hide called from Start saves nothing.
        if (_Option != null)
        {
            _Option.Save();
        }

        this.gameObject.SetActive(false);
    }

    public void OnPressClose()
    {
        this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        Hide();
    }

    public void OnPressVibrationOn()
    {
        _Option.EnableVibrate = true;
        EnableVibration(_Option.EnableVibrate);
        // Vibrates the device once as feedback when the option is switched on.
        Handheld.Vibrate();
    }

    public void OnPressVibrationOff()
    {
        _Option.EnableVibrate = false;
        EnableVibration(_Option.EnableVibrate);
    }

    public void OnSliderChange()
    {
        // Guards slider events that arrive before Show has set _Option. The text box colour stays
        // white; only its alpha follows the slider.
        if (_Option != null)
        {
            _Option.BackBoardColor = new Color(1.0f, 1.0f, 1.0f, SliderTexboxTransparency.value);
            _Option.BgmVolume = SliderBgmVolume.value;
            _Option.SeVolume = SliderSeVolume.value;
            _Option.VoiceVolume = SliderVoiceVolume.value;
            StoryHandler scheduler = StoryHandler.Singleton();
            scheduler.OnReceiveMessage(this, _Option);
        }
    }



}
