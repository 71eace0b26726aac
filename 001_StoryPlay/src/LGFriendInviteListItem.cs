/*
 * Drives one row of a friend-invite list. Init binds a friend model, sets the name and the select
 * button's invited state, then queues the icon download that Update starts once. subtask moves
 * from LoadIcon to WaitLoadIcon to Idle, so IsLoadEnd turns true when the download callback
 * returns, with or without a texture. The owner gets the row back through the select callback and
 * uses Select and SetSelectFrameAlpha to show the highlight.
 */
using System;
using UnityEngine;

public class LGFriendInviteListItem : MonoBehaviour
{
    private enum Subtask
    {
        LoadIcon,
        WaitLoadIcon,
        setIcon,
        Idle,
    }
    /// <summary>
    /// Starts as Idle, so IsLoadEnd is also true before Init.
    /// </summary>
    private Subtask subtask = Subtask.Idle;

    private LGUnity.LGUnityFriendModel data = new LGUnity.LGUnityFriendModel();
    public string mid {
        get {
            return data.mid;
        }
    }
    public string IconURL {
        get {
            return data.pictureUrl;
        }
    }
    public string Name {
        get {
            return data.displayName;
        }
    }

    private bool invitedFlag = false;
    public bool InvitedFlag {
        get {
            return invitedFlag;
        }
        set {
            invitedFlag = value;
        }
    }

    /// <summary>
    /// Both are set in Init; Select and SetSelectFrameAlpha need Init to have run.
    /// </summary>
    private UITexture iconTexture;
    private UISprite selectFrameSprite;
    public bool Select {
        get {
            return selectFrameSprite.enabled;
        }
        set {
            selectFrameSprite.enabled = value;
        }
    }

    private Action<LGFriendInviteListItem> selectAction;

    public bool IsLoadEnd {
        get {
            return subtask == Subtask.Idle;
        }
    }

    public void Init(LGUnity.LGUnityFriendModel src, bool invited_flag, Action<LGFriendInviteListItem> select_action)
    {
        data = src;
        InvitedFlag = invited_flag;
        selectAction = select_action;

        UILabel nameLabel = transform.Find("Name").GetComponent<UILabel>();
        nameLabel.text = Name;

        iconTexture = transform.Find("Icon").GetComponent<UITexture>();
        selectFrameSprite = transform.Find("SelectFrame").GetComponent<UISprite>();

        selectFrameSprite.enabled = false;
        UIButton button = transform.Find("SelectButton").GetComponent<UIButton>();

        if(button != null) {
            UISprite image = button.GetComponent<UISprite>();
            Collider collider = button.GetComponent<Collider>();
            UILabel label = button.transform.Find("Label").GetComponent<UILabel>();

            // Invited rows get a disabled collider and no click handler, so they cannot be
            // selected.
            if(InvitedFlag) {
                collider.enabled = false;
                image.spriteName = "BtnMateInviteSelectDisable";
                label.text = "招待済み";
            } else {
                collider.enabled = true;
                image.spriteName = "BtnMateInviteSelectEnable";
                // Bound by method name, so renaming OnSelectButton breaks the click.
                EventDelegate ed = new EventDelegate(this, "OnSelectButton");
                EventDelegate.Set(button.onClick, ed);
                label.text = "選択する";
            }
        }
        subtask = Subtask.LoadIcon;

    }

    // Update is called once per frame
    private void Update()
    {
        switch(subtask) {
            case Subtask.LoadIcon:
                // The state moves on before the coroutine starts, so the download starts only
                // once.
                subtask = Subtask.WaitLoadIcon;
                StartCoroutine(SOLBENEXPictureUtility.GetPicture(IconURL, (Texture2D texture)=> {
                    if(texture != null) {
                        iconTexture.mainTexture = texture;
                    }
                    // Idle is set even for a null texture, so a failed download still counts as
                    // loaded.
                    subtask = Subtask.Idle;
                }));
                break;
            case Subtask.WaitLoadIcon:
                break;
        }
    }

    private void OnDestroy()
    {
        if(iconTexture != null && iconTexture.mainTexture != null) {
            // Frees the downloaded texture together with the row.
            Destroy(iconTexture.mainTexture);
        }
    }

    public void SetSelectFrameAlpha(float alpha)
    {
        // Alpha changes only while the frame object is active.
        if(selectFrameSprite.gameObject.activeSelf) {
            Color c = selectFrameSprite.color;
            c.a = alpha;
            selectFrameSprite.color = c;
        }
    }

    public void OnSelectButton()
    {
        selectAction(this);
    }
}
