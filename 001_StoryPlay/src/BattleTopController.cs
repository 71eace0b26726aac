/*
 * Drives the battle top screen. It waits for two rounds of API responses, fades in, and plays the
 * header, footer and main animations. It then idles while the player picks a friend and a rival,
 * refills stamina or starts a battle. Player, friend, rival, chat point and stamina values live in
 * static fields: OnJsonParsed fills them from the user status, and FriendEntry and RivalEntry
 * overwrite them before calling back into initTop. Update steps the SubTask phases each frame and
 * OnJsonParsed advances them; later responses fire OnEndDialogEvent, which the refill handlers
 * point at CreatePopUp.
 */
using UnityEngine;

public class BattleTopController : SceneController
{
    /// <summary>
    /// Screen phases in the order that Start, OnJsonParsed and Update step through them;
    /// PlayingStamina is entered only from OnBattleStart and ends by loading the battle main scene.
    /// </summary>
    private enum SubTask
    {
        WaitingForAPI,
        WaitingForAPI2,
        FadingIn,
        HeaderFooterAnimation,
        MainScreenAnimation,
		PlayingStamina,
        Idling,
    };

    /// <summary>
    /// Static so that FriendEntry and RivalEntry can write the chosen supporter and rival directly;
    /// OnJsonParsed replaces these starting values once a response with the item list has arrived.
    /// </summary>
    public static int chatPoints = 10000;
	public static string playerName = "user1";
	public static int playerCharm = 2000;
	public static int playerLove = 7777;
	public static string friendId = string.Empty;
	public static string friendName = "user2";
	public static int friendCharm = 1000;
	public static int friendLove = 1000;
	public static string rivalId = string.Empty;
	public static string rivalName = "user3";
	public static int rivalLove = 8888;
	//ミッション
    public static int stamina = 0;

    private SubTask subtask;

    /// <summary>
    /// Set by setStaminaAnimation just before OnBattleStart plays it; Update polls isPlaying on it
    /// during PlayingStamina.
    /// </summary>
    private Animation staminaAnimation;

    //メニューオープン時に再生するアニメーション
    public Animation mainAnimation;

    public Transform selectFriendPopup;
    public Transform selectRivalPopup;

    public GameObject staminaDisplay;

    public GameObject confimVoiceAlbum;

    public Popup3DAnimator noStaminaPopup;
    public Popup3DAnimator refillDiamondPopup;

    /// <summary>
    /// initTop writes index 0 with the refill summary, index 1 with the diamond count and index 2
    /// with the two refill item counts.
    /// </summary>
    public UILabel[] popupLabels;
    /// <summary>
    /// Index 0 is the mini refill and index 1 the max refill; initTop enables each only when that
    /// item count is above zero.
    /// </summary>
    public UIButton[] itemUseButtons;
    /// <summary>
    /// Index 0 and 1 spend one and two diamonds, matching the UseDiamondParam counts in the two
    /// diamond handlers.
    /// </summary>
    public UIButton[] diaUseButtons;

    public delegate void OnEndDialogDelegate();
    /// <summary>
    /// Invoked by OnJsonParsed for any response that arrives after the fade-in has begun; the
    /// refill handlers set it to CreatePopUp, which sets it back to null.
    /// </summary>
    public event OnEndDialogDelegate OnEndDialogEvent;

    public AvatarIconController selfAvatar;
    public AvatarIconController friendAvatar;
    public AvatarIconController rivalAvatar;

    public UILabel friendPopupRivalName;
    public UILabel friendPopupRivalLoveness;
    public AvatarIconController friendPopupRivalAvatar;
    
    /// <summary>
    /// Last popup shown by CreatePopUp or checkHaveDiamond; it is destroyed before CreatePopUp
    /// shows a new one, and when Yes opens the shop.
    /// </summary>
    private GameObject popupInstance = null;

    /// <summary>
    /// Request body for /item/self/use_diamond; count is the number of diamonds passed by the
    /// caller, and usage is fixed at 2.
    /// </summary>
    private class UseDiamondParam : SnsId
    {
        public int count;
        public int usage;

        public UseDiamondParam(int count_)
        {
            usage = 2;
            count = count_;
        }
    }

    protected override void Start()
    {
        // The first parsed response set moves this to WaitingForAPI2.
        subtask = SubTask.WaitingForAPI;

        // Playing at speed 0 holds the main animation at its start until the MainScreenAnimation
        // phase sets the speed to 1.
        mainAnimation.Play();
		mainAnimation[mainAnimation.clip.name].speed = 0;

		// Clears any friend and rival id lists left from before; FriendPopupUnit.LoadFromJson
		// fills Friends again from its own request.
		BattleDataManager.I.Friends = BattleDataManager.I.Rivals = null;

		// Both popups are activated here, then shown and hidden later through their
		// Popup3DAnimator.
		selectRivalPopup.gameObject.SetActive(true);
		selectFriendPopup.gameObject.SetActive(true);

        base.Start();
		
		Header header = GetHeader();
		header.SetHelpUrl(WebViewConfig.WEBVIEW_LESSON_TOP);
	}

    protected override void PreRequest(ApiRequest request)
    {
        // The three requests queued for the first round of responses, alongside whatever the base
        // class sends.
        request.AddPreRequest("/user/character/chat_point", new SnsId());
        request.AddPreRequest("/item/self/get_list");
        request.AddPreRequest("/user/character/get_character");
    }

    protected override void OnJsonParsed()
    {
        base.OnJsonParsed();

        // On an invalid response the phase is not advanced, so the screen stays waiting.
        if (InvalidResponse)
            return;

        User user = UserManager.I.Me;
        UserStatus userStatus = UserStatusManager.I.GetUserStatus(user.Id);
        // Without the item list nothing is copied and the phase does not advance.
        if (UserItemsManager.I.items == null)
            return;

        playerName = user.FirstName;
        playerLove = user.Loveness;
        playerCharm = user.Charm;

        // The supporter and rival from the dance status become the values shown until the player
        // picks others in the popups.
        BattleSupporter user1 = userStatus.danceStatus.Supporter;
        friendId = user1.SnsId;
        friendName = user1.FirstName;
        friendLove = user1.Loveness;
        friendCharm = user1.Charm;
		
        BattleSupporter user2 = userStatus.danceStatus.Rival;
        rivalId = user2.SnsId;
        rivalName = user2.FirstName;
        rivalLove = user2.Loveness;

        chatPoints = userStatus.danceStatus.ChatPoint;
        stamina = userStatus.danceStatus.Vitality;

        initTop();
        
        // The first response set moves to WaitingForAPI2, where Update sends the voice ratio
        // request; the second starts a 0.3 second fade-in. Any later response, such as a refill
        // result, goes to OnEndDialogEvent after initTop has redrawn the counts.
        if (subtask == SubTask.WaitingForAPI)
        {
            subtask = SubTask.WaitingForAPI2;
        }
        else if (subtask == SubTask.WaitingForAPI2)
        {
            FadeController.FadeIn(0.3f);
            subtask = SubTask.FadingIn;
        }
        else
        {
            if (OnEndDialogEvent != null)
            {
                OnEndDialogEvent();
            }
        }
    }

    /// <summary>
    /// Each refill handler queues its request, sends it and sets OnEndDialogEvent, so the parsed
    /// response ends in CreatePopUp's completion popup.
    /// </summary>
    public void staminaRefill_Diamond_1()
    {
        // Use diamond 1
        apiRequest.AddPreRequest("/item/self/use_diamond", new UseDiamondParam(1));
        SendRequests();
        OnEndDialogEvent = CreatePopUp;
    }
    public void staminaRefill_Diamond_2()
    {
        // Use diamond 2
        apiRequest.AddPreRequest("/item/self/use_diamond", new UseDiamondParam(2));
        SendRequests();
        OnEndDialogEvent = CreatePopUp;
    }
    /// <summary>
    /// The item refills let UserItemsManager add their request to apiRequest instead of building a
    /// parameter here.
    /// </summary>
    public void staminaRefill_Item_Mini()
    {
        UserItemsManager.I.UseRefillStaminaMini(apiRequest);
       SendRequests();
       OnEndDialogEvent = CreatePopUp;
    }
    public void staminaRefill_Item_Max()
    {
        UserItemsManager.I.UseRefillStaminaMax(apiRequest);
       SendRequests();
       OnEndDialogEvent = CreatePopUp;
    }

    protected override void Update()
    {
        switch (subtask)
        {
            // The voice ratio response comes back through OnJsonParsed, which starts the fade and
            // moves on to FadingIn.
            case SubTask.WaitingForAPI2:
                {
                    apiRequest.AddPreRequest("/user/character/voice_get_ratio", new CharacterManager.Param(CharacterManager.I.CharacterId));
                    SendRequests();
                }
                break;
            case SubTask.FadingIn:
                // The header and footer animations and the lesson top tutorial event start only
                // once the fade has finished.
                if (FadeController.IsExecFade())
                    return;
                StartHeaderAnime();
                StartFooterAnime();
                TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.lessonTop.ToString());
                subtask = SubTask.HeaderFooterAnimation;
                break;
            case SubTask.HeaderFooterAnimation:
                // The main animation is released only after both the header and footer animations
                // are done.
                if (IsExecHeaderAnime() || IsExecFooterAnime())
                    return;
                subtask = SubTask.MainScreenAnimation;
                break;
            case SubTask.MainScreenAnimation:
                mainAnimation[mainAnimation.clip.name].speed = 1;
                subtask = SubTask.Idling;
                break;
            // Once the stamina animation started by OnBattleStart stops, the battle main scene is
            // loaded.
            case SubTask.PlayingStamina:
                if (staminaAnimation.isPlaying)
                    return;
                subtask = SubTask.Idling;
                GameSceneController.loadBattleMainScene();
                break;
        }
        base.Update();
    }

    /// <summary>
    /// Fills the friend popup's rival name, love label and avatar from the static rival fields; for
    /// example, rivalLove 8888 is shown as ラブ度:8888.
    /// </summary>
    public void OnSelectFriendShow()
    {
		selectFriendPopup.GetComponent<Popup3DAnimator>().showPopup();
        friendPopupRivalName.text = rivalName;
        friendPopupRivalLoveness.text = string.Format("ラブ度:{0}", rivalLove);
		friendPopupRivalAvatar.loadMemCache(rivalId);
	}

	public void OnSelectRivalShow()
    {
		selectRivalPopup.GetComponent<Popup3DAnimator>().showPopup();
	}

    public void OnSelectFriendHide()
    {
		selectFriendPopup.GetComponent<Popup3DAnimator>().hidePopup();
	}

    /// <summary>
    /// Called by FriendEntry.setFriend after it has written the static friend fields, so initTop
    /// redraws with the new friend before the popup closes.
    /// </summary>
    public void OnFriendSelected()
    {
        initTop();
        OnSelectFriendHide();
    }
	
	public void OnSelectRivalHide()
    {
		selectRivalPopup.GetComponent<Popup3DAnimator>().hidePopup();
	}
    /// <summary>
    /// Called by RivalEntry.setRival after the static rival fields change; initTop redraws, then
    /// the popup closes.
    /// </summary>
    public void OnRivalSelect()
    {
        initTop();
        OnSelectRivalHide();
    }

	/// <summary>
	/// Requires stamina of at least 1; setStaminaAnimation looks up the child named Lvl plus the
	/// stamina value, capped at 5.
	/// </summary>
	public void OnBattleStart()
    {
		//体力が無い場合は体力が足りない旨のウィンドウを表示する
        if (stamina == 0)
        {
            noStaminaPopup.showPopup();
            return;
        }
        
        // Battle data from any earlier round is removed from permanent memory and from the manager
        // before the new battle begins.
        PermanentMemory.Singleton().Clear(BattleDataManager.KEY_NAME);
        BattleDataManager.I.BounsData.Clear();
        BattleDataManager.I.Data.Clear();
        BattleDataManager.I.Status.Clear();
		
        // The blocker stays up through the stamina animation and the scene change.
        UIUtility.ShowBlocker(5000);
		
        // Looked up only after the zero check; with stamina 3 the Lvl3 child's animation is
        // played.
        setStaminaAnimation();
		
        staminaAnimation.Play();
        subtask = SubTask.PlayingStamina;
	}

    /// <summary>
    /// Finds the object by its full scene path with GameObject.Find and writes its UILabel text;
    /// the asserts report a missing object or label.
    /// </summary>
    private void setUILabelText(string objectName, string text)
    {
        GameObject obj = GameObject.Find(objectName);
        Utility.ASSERT_MESS(obj != null, "Invalid objectName");

        UILabel label = obj.GetComponent<UILabel>();
        Utility.ASSERT_MESS(label != null, objectName + " does not have a UILabel component");
        label.text = text;
    }
    private void setUILabelText(GameObject root, string objectName, string text)
    {
        GameObject obj = root.transform.Find(objectName).gameObject;
        Utility.ASSERT_MESS(obj != null, "Invalid objectName");

        UILabel label = obj.GetComponent<UILabel>();
        Utility.ASSERT_MESS(label != null, objectName + " does not have a UILabel component");
        label.text = text;
    }

    //トップの表示を初期化する
    public void initTop()
    {
        // Redraws every value on the top screen from the managers and the static fields; it is
        // called from OnJsonParsed and after a friend or rival is picked.
        string format = "[000000]ダイヤ１個で２回分回復できます\n所持ダイヤ：[e10065]{0}個[000000]\n所持体力アイテム：[e10065]{1}個[000000]";
        string text = string.Format(format, UserManager.I.Me.Jewel, UserItemsManager.I.RefillTotalCount);
        popupLabels[0].text = text;
        format = "[000000]ダイヤ所持：[e10065]{0}個[000000]";
        text = string.Format(format, UserManager.I.Me.Jewel);
        popupLabels[1].text = text;
        // With 1 diamond only the one-diamond button is enabled; with 2 or more, both are.
        diaUseButtons[0].isEnabled = UserManager.I.Me.Jewel >= 1;
        diaUseButtons[1].isEnabled = UserManager.I.Me.Jewel >= 2;
        int itemCountMini = UserItemsManager.I.RefillMiniCount;
        int itemCountMax = UserItemsManager.I.RefillMaxCount;
        format = "[000000]体力回復mini（１回分回復）\n所持：[e10065]{0}個[000000]\n体力回復max（全回復）\n所持：[e10065]{1}個[000000]";
        text = string.Format(format, itemCountMini, itemCountMax);
        popupLabels[2].text = text;
        itemUseButtons[0].isEnabled = itemCountMini > 0;
        itemUseButtons[1].isEnabled = itemCountMax > 0;
        
        setUILabelText("ChatPoints/Label", chatPoints.ToString() + "pt");
        setUILabelText("AvatarBlock/SelfAvatar/Name/Label", playerName);
        // Appeal is the sum of player and friend charm, with its parts shown beside it: 2000 and
        // 1000 show 3000 and (2000+1000).
        setUILabelText("AvatarBlock/SelfInfo/Appeal_0", (playerCharm + friendCharm).ToString() );
		setUILabelText("AvatarBlock/SelfInfo/Appeal_1", "(" + playerCharm + "+" + friendCharm + ")");
        setUILabelText("AvatarBlock/SelfInfo/Love", playerLove.ToString());
        setUILabelText("AvatarBlock/ChangeFriendButton/FriendAvatar/Name/Label", friendName);
        setUILabelText("AvatarBlock/ChangeRivalButton/RivalAvatar/Name/Label", rivalName);
        setUILabelText("AvatarBlock/RivalInfo/Love", rivalLove.ToString());
		
		selfAvatar.load();

        Texture2D friendTexture = BattleDataManager.I.FriendTexture;
        Texture2D rivalTexture = BattleDataManager.I.RivalTexture;

        // A texture cached in BattleDataManager is shown directly; otherwise the avatar is loaded
        // by SNS id.
        if (friendTexture)
            friendAvatar.set(friendTexture);
        else
            friendAvatar.loadMemCache(friendId);

        if (rivalTexture)
            rivalAvatar.set(rivalTexture);
        else
            rivalAvatar.loadMemCache(rivalId);
		

        refreshStamina();
    }

    private void refreshStamina()
    {
        // Refresh stamina display, set the above "stamina" levels to visible (note - dev using the <Lvl> terminology for this)
        for (int i = 1; i <= 5; i++)
        {
            // Turns on Lvl1 through LvlN for stamina N: stamina 3 shows Lvl1 to Lvl3 and hides
            // Lvl4 and Lvl5, stamina 0 hides all five, and any value of 5 or more shows all five.
            var lvlName = "Lvl" + i;
            var lvl = staminaDisplay.transform.Find(lvlName).gameObject;
            if (BattleTopController.stamina >= i)
            {
                lvl.SetActive(true);
            }
            else
            {
                lvl.SetActive(false);
            }
        }
    }
    private void setStaminaAnimation()
    {
        // Clamps to GameConfig.STAMINA_MAX, so stamina above it maps to the top child name;
        // stamina 3 gives Lvl3.
        var lvlName = "Lvl" + Mathf.Min(BattleTopController.stamina, GameConfig.STAMINA_MAX).ToString();
        this.staminaAnimation = staminaDisplay.transform.Find(lvlName).GetComponent<Animation>();
    }

    public void CreatePopUp()
    {
        // Removes any earlier popup, so only one completion popup is on screen.
        if (popupInstance != null)
            GameObject.Destroy(popupInstance);

        // The diamond balance is requested again after a refill.
        SOLBENEXBilling.I.GetCoinBalance(SOLBENEXConfig.COIN_TYPE.diamond);

        string text = string.Format("[000000]体力を回復しました！[-]");
        popupInstance = PopupUtility.ShowAutoPopup(" ", text, 18, 70, null);

        // Cleared so that later responses do not show the popup again until another refill sets
        // it.
        OnEndDialogEvent = null;
    }

    public void onBack()
    {
        // Fades out to MyPage and resets the overrides held by BattleDataManager.
        FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.MyPage);
        BattleDataManager.I.ResetOverrides();
    }
    public void checkHaveDiamond()
    {
        // With at least one diamond, the refill choice opens. Otherwise a yes/no popup offers the
        // diamond shop; Yes opens it and destroys that popup.
        if (UserManager.I.Me.Jewel > 0)
        {
            refillDiamondPopup.showPopup();
        }
        else
        {
            popupInstance = PopupUtility.ShowNegativeMiddleYesNoPopup("toShopPopup", "ダイヤが不足しています", "今すぐショップでダイヤを購入しますか？", (ScriptPopupButton button) =>
            {
                if (button == ScriptPopupButton.Yes)
                {
                    GetFooter().OnShopButton(EShopCategory.Dia, null, null);

                    if (popupInstance != null)
                        GameObject.Destroy(popupInstance);
                }
            });
        }
    }
}
