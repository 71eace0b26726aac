/*
 * In-story menu panel. Show tells StoryHandler the menu is open, activates the panel, mask and 3D
 * camera and starts a turn that Update drives from 90 to 0 degrees; back starts the reverse turn,
 * and when it finishes Update deactivates the panel and sends IsShown = false. The buttons open
 * the option, history or jump dialog, or send a cloned Progress or a Finish message to
 * StoryHandler, and then call Hide, which closes at once without the turn. All dialogs and the
 * handler are reached through their Singleton lookups.
 */
using System;
using UnityEngine;

public class NMenuSocialDialog : MonoBehaviour
{
    // Configuration

    private static NMenuSocialDialog _Instance;

    private enum Status
    {
        Hiding,
        Displaying,
    };

    /// <summary>
    /// Rotations in Update, Show and back are about this vertical Y axis, so the panel turns like a
    /// card and is edge-on at 90 degrees.
    /// </summary>
    private readonly Vector3 ROTATE_AXIS = new Vector3(0.0f, 1.0f, 0.0f);
    private const float ANIMATION_TIME = 0.334f;
    private const float MASK_ALPHA_MAX = 0.5f;

    float animationStartTime;
    float startScale;
    float endScale;
    float locaScaleX;

    /// <summary>
    /// メインメニュー
    /// </summary>
    public GameObject ObjectPanel;

    public UISprite Mask;

    Status menuStatus;
    bool menuRotating;

    /// <summary>
    /// ストーリーをスキップする時、はいいいえを読んだ記録が残ります、読んでないように表示するか
    /// </summary>
    bool isChangeSkipDialog;

    public Camera camera3D;

    /// <summary>
    /// Singletonパターン実装
    /// </summary>
    public static NMenuSocialDialog Singleton()
    {
        if (_Instance == null)
        {
            _Instance = UnityEngine.Object.FindObjectOfType<NMenuSocialDialog>();
        }
        return _Instance;
    }

    /// <summary>
    /// 「ストーリーをスキップ」時、「はい」、「いいえ」の選択したの記録の表記を切り替えフラグを設定
    /// </summary>
    public void IsChangeDialog(string returnViewName)
    {
        // True only when the return view name matches the AlbumTheaterMain scene name exactly;
        // OnPressSkip reads it to choose the album form of the jump dialog.
        isChangeSkipDialog = returnViewName == GameScene.EScene.AlbumTheaterMain.ToString() ;
    }

    StoryHandler GetHandler()
    {
        return StoryHandler.Singleton();
    }

    public bool IsShown()
    {
        return ObjectPanel.activeSelf;
    }

    // Events
    void Start()
    {
        Singleton();


        camera3D.enabled = false;

        this.menuStatus = Status.Hiding;
        this.menuRotating = false;

        // Captured before the panel is deactivated; Show and back derive startScale and endScale
        // from it.
        locaScaleX = ObjectPanel.transform.localScale.x;

        ObjectPanel.SetActive(false);
        Mask.enabled = false;
    }

    void Update()
    {
        if (!menuRotating)
        {
            return;
        }

        // Real time is used, so the turn is unaffected by Time.timeScale. Example: 0.167 s after
        // Show, t is about 0.5 and LerpAngle gives 45 degrees; LerpAngle clamps t, so late frames
        // settle at 0 or 90.
        float t = (Time.realtimeSinceStartup - animationStartTime) / ANIMATION_TIME;
        float a = (menuStatus == Status.Displaying) ? Mathf.LerpAngle(90, 0, t) : Mathf.LerpAngle(0, 90, t);
        float s = Mathf.Lerp(1 , 1, t);
      
        ObjectPanel.transform.rotation = Quaternion.AngleAxis(a, ROTATE_AXIS);
        ObjectPanel.transform.localScale = new Vector3(s, s, 1);

        // Once the turn completes the 3D camera is switched off again; only a finished hide also
        // deactivates the panel and mask and tells StoryHandler the menu is closed.
        if (t >= 1)
        {
            camera3D.enabled = false;
            this.menuRotating = false;
            if (menuStatus == Status.Hiding)
            {
                ObjectPanel.SetActive(false);
                Mask.enabled = false;
                
                DialogMessage.Menu message = GetHandler().Menu.Clone();
				message.IsShown = false;
				GetHandler().OnReceiveMessage(this, message);
            }
        }    
    }


    /// <summary>
    /// ストーリー終わった後でショウ
    /// </summary>
    public void Show()
    {
        //オートボタンは表示されて、タッチできないになる
		DialogMessage.Menu message = GetHandler().Menu.Clone();
		// StoryHandler is told the menu is open before the animation starts; the matching IsShown
		// = false is sent only at the end of back's turn in Update.
		message.IsShown = true;
		GetHandler().OnReceiveMessage(this, message);
        
        ObjectPanel.transform.localPosition = new Vector3(0, 0, 0);
        ObjectPanel.SetActive(true);
        this.menuRotating = true;
        this.menuStatus = Status.Displaying;
        Mask.transform.localPosition = new Vector3(0, 0, 0);
        Mask.enabled = true;
        Mask.alpha = MASK_ALPHA_MAX;
        camera3D.enabled = true;
    
        this.animationStartTime = Time.realtimeSinceStartup;
       
        ObjectPanel.transform.rotation = Quaternion.AngleAxis(90, ROTATE_AXIS);
        endScale = locaScaleX;
        startScale = locaScaleX * 0.5f;
        ObjectPanel.transform.localScale = ObjectPanel.transform.localScale * 0.5f;
        
    }

    /// <summary>
    /// 消えるように
    /// </summary>
    public void Hide()
    {
        // Immediate close with no animation and no Menu message, used by the button handlers below
        // after they dispatch their action.
        ObjectPanel.SetActive(false);
        Mask.enabled = false;
        Mask.alpha = 0;
    }

    public void back()
    {
        ObjectPanel.transform.localPosition = new Vector3(0, 0, 0);
        // Starts the reverse turn, which Update drives from 0 to 90 degrees; the panel stays
        // active until Update sees t reach 1.
        this.menuRotating = true;
        this.menuStatus = Status.Hiding;
        camera3D.enabled = true;
        this.animationStartTime = Time.realtimeSinceStartup;
        
        ObjectPanel.transform.rotation = Quaternion.AngleAxis(90, ROTATE_AXIS);
        endScale = locaScaleX * 0.5f;
        startScale = locaScaleX;
    }

    public void OnPressOption()
    {
        NOptionSocialDialog.Singleton().Show(GetHandler().Setting);
    }

    public void OnPressHistory()
    {
        NHistoryDialog.Singleton().Show(GetHandler().PlayerHistory);
    }

    public void OnPressAuto()
    {
        DialogMessage.Progress message = GetHandler().Progress.Clone();
        message.ChangeAuto2Manual();
        message.ChangeManual2Auto();
        GetHandler().OnReceiveMessage(this, message);

        Hide();
    }

    public void OnPressSkip()
    {
        // Computed on every press but used only by the non-album branch, where true means Yes
        // jumps to the story's end.
        bool areFilled = StoryHandler.Singleton().Player.AreAllChoicesFilled();

        // ストーリーをスキップ時、「はい」、「いいえ」の選択したの記録の表記を切り替える
        if (isChangeSkipDialog == true)
        {
            NJumpDialog.Singleton().ShowTypeAlbum();
        }
        else
        {
            NJumpDialog.Singleton().Show(areFilled);
        }

        Hide();
    }

    public void OnPressFast()
    {
        DialogMessage.Progress message = GetHandler().Progress.Clone();
        message.ChangeAuto2Manual();
        message.CurrentSpeed = DialogMessage.Speed.Skip;
        GetHandler().OnReceiveMessage(this, message);

        Hide();
    }

    public void OnPressBack()
    {
        DialogMessage.Progress message = GetHandler().Progress.Clone();
        message.ChangeAuto2Manual();
        message.Change2Back();
        GetHandler().OnReceiveMessage(this, message);

        Hide();
    }

    public void OnPressMypage()
    {
        // Finish with HOME leaves the story; the story voice is unloaded after the dialog is
        // hidden.
        GetHandler().OnReceiveMessage(this, new DialogMessage.Finish() { Destination = DialogMessage.FinishDestination.HOME });
        Hide();
        // ボイスのアンロード
        VoiceManager.I.UnloadStoryVoice();
    }

}
