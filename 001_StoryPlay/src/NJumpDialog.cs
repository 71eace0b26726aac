/*
 * Confirmation dialog for skipping story text. Show fills the notice and question labels from the
 * areFilled flag and keeps it; on Yes, OnPressYes sends StoryHandler a Jump message aimed at END
 * when the flag is set and at SELECTOR otherwise, then hides. Close and No only hide, so no
 * message is sent.
 */
using System;
using UnityEngine;

internal class NJumpDialog : MonoBehaviour
{    // Configuration
    private static NJumpDialog _Instance;

    bool _AreFilled;

    public GameObject PanelObject;
    public UILabel LabelNotice;
    public UILabel SkipText;

    public static NJumpDialog Singleton()
    {
        if (_Instance == null)
        {
            _Instance = UnityEngine.Object.FindObjectOfType<NJumpDialog>();
        }
        return _Instance;
    }

    // Events
    public void Start()
    {
        // The panel is recentred once at startup and then hidden; Show and ShowTypeAlbum only
        // reactivate it without moving it.
        PanelObject.transform.localPosition = new Vector3(0, 0, 0);

        Singleton();
        Hide();
    }

    public void Show(bool areFilled)
    {
        // Kept until OnPressYes, which reads it to pick the jump destination; a later
        // ShowTypeAlbum overwrites it with true.
        _AreFilled = areFilled;

        if(areFilled)
        {
            LabelNotice.text = "ストーリーをスキップします";
            SkipText.text = "スキップしたストーリーは\n元に戻せません\nスキップしてよろしいですか？";
        }
        else
        {
            LabelNotice.text = "ストーリーに選択肢があります";
            SkipText.text = "選択肢の直前まで\nストーリーをスキップしますか？";
        }

        PanelObject.SetActive(true);
    }

    /// <summary>
    /// _AreFilled is set to true here, so Yes jumps to END.
    /// </summary>
    public void ShowTypeAlbum()
    {
        _AreFilled = true;

        LabelNotice.text = "ストーリーをスキップします";
        SkipText.text = "ストーリーをスキップして\nよろしいですか？";

        PanelObject.SetActive(true);
    }


    public void Hide()
    {
        PanelObject.SetActive(false);
    }

    public void OnPressClose()
    {
        Hide();
    }

    public void OnPressYes()
    {
        SoundManager.I.PlaySecondSound(SoundConfig.SE.seu02);
        StoryHandler scheduler = StoryHandler.Singleton();
        DialogMessage.Jump message = new DialogMessage.Jump();

        // Example: Show(false) then Yes gives SELECTOR, so the story jumps to just before the
        // choices instead of to its end.
        if (_AreFilled)
        {
            message.Destination = DialogMessage.StoryJumpType.END;
        }
        else
        {
            message.Destination = DialogMessage.StoryJumpType.SELECTOR;
        }

        scheduler.OnReceiveMessage(this, message);
        Hide();
    }



    public void OnPressNo()
    {
        Hide();
    }

}
