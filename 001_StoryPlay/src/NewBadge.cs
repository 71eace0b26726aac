/*
 * Shows a "new" icon on a button until the player clicks it, and keeps each button's state in
 * PlayerPrefs under a key made from a prefix and the button's or event trigger's name. The stored
 * state moves one way only: Undefined (nothing saved), then New when Activate runs, then Opened on
 * the first click. UpdateBadge runs on Start and after Activate. It shows the icon and hooks the
 * click handler only while the state is New. A click writes Opened but leaves the icon as it is,
 * so the icon is hidden on the next Start.
 */
using UnityEngine;

/// <summary>
/// NEWバッジ.
/// </summary>
public class NewBadge : UnitBehaviour
{
    /// <summary>
    /// Saved as an int; Undefined is what a missing key reads as, so it means Activate has never
    /// run for this key.
    /// </summary>
    private enum eState
    {
        Undefined = -1,
        New,
        Opened,
    };

    /// <summary>
    /// 保存用プレフィックス.
    /// </summary>
    private const string DATA_PREFIX = "NewBadge_";
    
    /// <summary>
    /// 保存データのハッシュキー
    /// </summary>
    private string saveName = string.Empty;

    /// <summary>
    /// 保存データのハッシュキー名に使用するボタン名
    /// </summary>
    public UIButton uiButton;

	/// <summary>
    /// 保存データのハッシュキー名に使用するイベントトリガー名（uiButton と uiEventTrigger どちらか）
	/// </summary>
	public UIEventTrigger uiEventTrigger;

	/// <summary>
    /// NEW アイコン
	/// </summary>
    public GameObject icon;

    /// <summary>
    /// Built once and then cached, from uiButton if set, otherwise from uiEventTrigger, so one of
    /// the two must be assigned. A button named "Shop" gives "NewBadge_Shop"; two badges whose
    /// targets share a name share one saved state.
    /// </summary>
    private string SaveName
    {
        get
        {
            if (saveName == string.Empty)
            {
                if ( uiButton != null )
                {
                    saveName = DATA_PREFIX + uiButton.name;
                }else
                {
                    saveName = DATA_PREFIX + uiEventTrigger.name;
                }
            }
            return saveName;
        }
    }

    private eState Status
    {
        get
        {
            // The default of -1 is returned when the key has never been written.
            return (eState)PlayerPrefs.GetInt(this.SaveName, (int)eState.Undefined);
        }
        set
        {
            PlayerPrefs.SetInt(this.SaveName, (int)value);
            // Each write is flushed straight away, so a state change survives the app closing.
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        this.UpdateBadge();
    }

    /// <summary>
    /// ボタンをアクティブにする
    /// </summary>
    public void Activate()
    {
        // Moves only Undefined to New, so a badge already opened never comes back when Activate is
        // called again.
        if(this.Status == eState.Undefined)
        {
            this.Status = eState.New;
            this.UpdateBadge();
        }
     }

    /// <summary>
    /// ボタンクリック時のイベント
    /// </summary>
    private void OnButtonClick() {
        // The icon stays shown after this; it is hidden by UpdateBadge the next time the badge
        // starts.
        if (this.Status == eState.New) {
            this.Status = eState.Opened;
        }
    }

    /// <summary>
    /// NEWバッジを更新.
    /// </summary>
    private void UpdateBadge()
    {
        if (this.Status == eState.New)
        {
            this.icon.SetActive(true);

            // The click handler is registered only while the badge is New, so clicks on a badge
            // that is already open never reach OnButtonClick.
            if (this.uiButton != null) {
                EventDelegate.Add (this.uiButton.onClick, this.OnButtonClick );
            }else
            {
                EventDelegate.Add (this.uiEventTrigger.onClick, this.OnButtonClick );
            }
        }
        else
        {
            this.icon.SetActive(false);
        }
    }
}
