/*
 * Drives one row of a friend list used for stamina requests. Init fills the name, charm and
 * last-login labels, sets up the request button and arms the loader. Update then steps once per
 * frame through loading the avatar icon and the lineIcon texture, and IsLoadEnd turns true when it
 * is back at Idle. The button calls back through the Action passed to Init, and OnDestroy stops a
 * pending download and destroys the loaded texture.
 */
using System;
using System.Collections;
using LGUnity;
using UnityEngine;

public class LGGimmeStaminaListItem : MonoBehaviour
{
	/// <summary>
	/// Load states, advanced by Update in declaration order and ending in Idle.
	/// </summary>
	private enum Subtask
	{
		loadAvatar,
		waitLoadAvatar,
		loadLGIcon,
		waitLoadLGIcon,
		Idle
	}

    #region field
    private LGUnityFriendModel data = new LGUnityFriendModel();
    private bool gimmeEnableFlag;
    private UITexture lineIconTexture;
	private Action<LGGimmeStaminaListItem> gimmeAction;
    #endregion

    #region property
    public string mid { get { return data.mid; } }
    public string LineIconURL { get { return data == null ? string.Empty : data.pictureUrl; } }
    public string LineName { get { return data.displayName; } }
    public string GameName { get { return gameName; } }
    public int SnsId { get { return snsId; } }
    #endregion

    /// <summary>
    /// Starts Idle, so IsLoadEnd is true before Init and nothing loads until Init sets loadAvatar.
    /// </summary>
    private LGGimmeStaminaListItem.Subtask subtask = LGGimmeStaminaListItem.Subtask.Idle;
	private AvatarIconController avatarIcon;
	private int snsId;
	private string gameName;
	private IEnumerator loadLGIconCoroutine = null;

    public bool IsLoadEnd
	{
		get
		{
			return subtask == LGGimmeStaminaListItem.Subtask.Idle;
		}
	}

    public void Init(LGUnityFriendModel src, int sns_id, string game_name, int charm, DateTime last_login, bool gimme_enable_flag, Action<LGGimmeStaminaListItem> gimme_action)
    {
        // 基本情報
        data = src;
        snsId = sns_id;
        gameName = game_name;

        // おねがいボタン情報
        gimmeEnableFlag = gimme_enable_flag;
        gimmeAction = gimme_action;

        // ユーザ名
		string name = string.Empty;
		if (data != null && LineName != string.Empty)
		{
			// Names over 7 text elements are cut. ParseCombiningCharacters gives each element's
			// start index and removal starts at the 7th, so 6 elements plus "…" remain; a
			// 9-element name shows its first 6.
			int limit = 7;
			name = LineName;
			int[] textLength = System.Globalization.StringInfo.ParseCombiningCharacters(name);
			if (textLength.Length > limit)
			{
				int removeStart = textLength[limit - 1];
				name = name.Remove(removeStart);
				name += "…";
			}
		}

		UILabel label = this.transform.Find("Name").GetComponent<UILabel>();
        // Without friend data only the game name is shown.
        label.text = gameName + (data == null ? string.Empty : "\n(" + name + ")");

		//LINEアイコン
		this.lineIconTexture = this.transform.Find("lineIcon").GetComponent<UITexture>();

        // おねがいボタンの情報
		UIButton gimmeButton = this.transform.Find("GimmeButton").GetComponent<UIButton>();
        if (gimmeButton != null)
        {
            // BG表示
            UISprite sprite = gimmeButton.GetComponent<UISprite>();
			Collider coll = gimmeButton.collider;
			// A disabled row gets its collider off, the disabled sprite and no click handler. An
			// enabled row has its onClick handlers replaced by OnGimmeButton, bound by method
			// name.
			if (!gimmeEnableFlag)
			{
				coll.enabled = false;
                sprite.spriteName = "BtnMatePleaseDisable";
            }
			else
			{
				coll.enabled = true;
                sprite.spriteName = "BtnMatePlease";
				EventDelegate eventDelegate = new EventDelegate(this, "OnGimmeButton");
                EventDelegate.Set(gimmeButton.onClick, eventDelegate);
            }
        }

        // 愛嬌相手
		label = this.transform.Find("CharmLabel").GetComponent<UILabel>();
		label.text = string.Format("{0}", charm);

		//ログイン時間
		string timeLabel = string.Empty;
		TimeSpan span = DateTime.Now.Subtract(last_login);
		// Shows the largest non-zero unit: 1 day 5 hours gives "1日前", 3 hours 20 minutes gives
		// "3時間前". DateTime.Now is local time.
		if (span.Days > 0)
		{
			timeLabel = span.Days + "日前";
		}
		else if (span.Hours > 0)
		{
			timeLabel = span.Hours + "時間前";
		}
		else if (span.Minutes > 0)
		{
			timeLabel = span.Minutes + "分前";
		}
		else
		{
			timeLabel = span.Seconds + "秒前";
		}
		label = this.transform.Find("LoginLabel").GetComponent<UILabel>();
		label.text = string.Format("ログイン：{0}", timeLabel);

		//アバターアイコン
		this.avatarIcon = this.transform.Find("AvatarIcon").GetComponent<AvatarIconController>();

		this.subtask = LGGimmeStaminaListItem.Subtask.loadAvatar;
    }

    private void Update()
	{
		switch (subtask)
		{
		case LGGimmeStaminaListItem.Subtask.loadAvatar:
			// Polls each frame until the row is active before starting the avatar load.
			if (!NGUITools.GetActive(this))
			{
				break;
			}
			avatarIcon.loadMemCache(snsId);
			subtask = LGGimmeStaminaListItem.Subtask.waitLoadAvatar;
			break;
		case LGGimmeStaminaListItem.Subtask.waitLoadAvatar:
			// The avatar load counts as done once its LoadCoroutine is null.
			if (avatarIcon.LoadCoroutine == null)
			{
				subtask = LGGimmeStaminaListItem.Subtask.loadLGIcon;
			}
			break;
		case LGGimmeStaminaListItem.Subtask.loadLGIcon:
			// The callback clears loadLGIconCoroutine, which ends the wait below and tells
			// OnDestroy there is nothing to stop; a null texture leaves the icon unchanged.
			StartCoroutine(loadLGIconCoroutine = SOLBENEXPictureUtility.GetPicture(this.LineIconURL, (Texture2D texture) =>
			{
				loadLGIconCoroutine = null;
				if (texture != null)
				{
					lineIconTexture.mainTexture = texture;
				}
			}));
			subtask = LGGimmeStaminaListItem.Subtask.waitLoadLGIcon;
			break;
		case LGGimmeStaminaListItem.Subtask.waitLoadLGIcon:
			if (loadLGIconCoroutine == null)
			{
				subtask = LGGimmeStaminaListItem.Subtask.Idle;
			}
			break;
		}
	}

	private void OnDestroy()
	{
		if (loadLGIconCoroutine != null)
		{
			StopCoroutine(loadLGIconCoroutine);
			loadLGIconCoroutine = null;
		}
		// The downloaded texture is destroyed along with the row.
		if (lineIconTexture != null && lineIconTexture.mainTexture != null)
		{
			UnityEngine.Object.Destroy(lineIconTexture.mainTexture);
		}
	}

    public void OnGimmeButton()
    {
		gimmeAction(this);
    }
}
