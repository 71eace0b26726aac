/*
 * Drives the house screen HUD: the rank title, the in/out house button, two chat buttons and their
 * hide and show animations. Button handlers only forward to the Action fields the owner assigns.
 * ChatAnime works as a hidden-or-busy flag. HideChatIcon plays the hide animations and sets it.
 * ShowChatIcon plays the show animations and starts ShowEndAnime, which waits for them to finish,
 * restarts the looping idle animations and only then clears the flag. PreRequest queues the house
 * rank list, so OnRequestCompleted can resolve the title for the player's highest room charm.
 */
using System;
using System.Collections;
using UnityEngine;

public class HouseMainUI : UnitBehaviour
{
    public Action OnHouseCoordinate;

    public Action<bool> OnHouseSwitchMode;

    public Action OnHouseTitleDesc;

    [SerializeField]
    private UILabel title;

    [SerializeField]
    private UIButtonSelector houseButton;

    [SerializeField]
    private GameObject mainUI;

    [SerializeField]
    private GameObject btnHouseIn;

    [SerializeField]
    private GameObject btnAkumaChat;

    [SerializeField]
    private GameObject btnGirlChat;

    [SerializeField]
    private float mainBtnY;

    [SerializeField]
    private float closetBtnY = -50f;

    [SerializeField]
    private UISimpleAnimation girlChatLeftAnime;

    [SerializeField]
    private UISimpleAnimation girlChatRightAnime;

    [SerializeField]
    private UISimpleAnimation[] akumaChatLeftAnime;

    [SerializeField]
    private UISimpleAnimation[] akumaChatRightAnime;

    /// <summary>
    /// Flipped by OnGotoCloset and reset to false in Start, which matches the "in" button shown
    /// there.
    /// </summary>
    private bool isInterior;

    public bool IsInterior
    {
        get
        {
            return this.isInterior;
        }
        set
        {
            this.isInterior = value;
        }
    }

    public bool ChatAnime { get; set; }

    protected override void Start()
    {
        base.Start();
        this.ChatAnime = false;
        this.isInterior = false;
        this.houseButton.SetDeActive("out");
        this.houseButton.SetActive("in");
    }

    public void SetTitle(string title)
    {
        if (this.title != null)
        {
            this.title.text = title;
        }
    }

    /// <summary>
    /// "in" is shown when not interior and "out" when interior. The UIButton's tweenTarget is
    /// pointed at the visible child, so press tweens affect it.
    /// </summary>
    public void SetHouseButton(bool isInterior)
    {
        this.houseButton.SetAllDeActive();
        string text = (!isInterior) ? "in" : "out";
        this.houseButton.SetActive(text);
        UIButton component = this.houseButton.GetComponent<UIButton>();
        component.tweenTarget = this.houseButton.GetGameObject(text);
    }

    /// <summary>
    /// read selects the LeftRead/RightRead pair over Left/Right, and the other pair is hidden. When
    /// enable is false, the button is deactivated and the chosen pair is left untouched.
    /// </summary>
    public void SetAkumaChatBtn(bool enable, bool read, Transform trans = null)
    {
        if (this.btnAkumaChat == null)
        {
            return;
        }
        this.btnAkumaChat.SetActive(enable);
        GameObject gameObject = this.btnAkumaChat.transform.FindChild("Left").gameObject;
        GameObject gameObject2 = this.btnAkumaChat.transform.FindChild("Right").gameObject;
        GameObject gameObject3 = this.btnAkumaChat.transform.FindChild("LeftRead").gameObject;
        GameObject gameObject4 = this.btnAkumaChat.transform.FindChild("RightRead").gameObject;
        if (read)
        {
            gameObject.SetActive(false);
            gameObject2.SetActive(false);
            if (enable)
            {
                this.setChatIcon(this.btnAkumaChat, gameObject3, gameObject4, trans);
            }
        }
        else
        {
            gameObject3.SetActive(false);
            gameObject4.SetActive(false);
            if (enable)
            {
                this.setChatIcon(this.btnAkumaChat, gameObject, gameObject2, trans);
            }
        }
    }

    public void SetGirlChatBtn(bool enable, Transform trans = null)
    {
        if (this.btnGirlChat == null)
        {
            return;
        }
        this.btnGirlChat.SetActive(enable);
        GameObject obj = this.btnGirlChat.transform.FindChild("Left").gameObject;
        GameObject obj2 = this.btnGirlChat.transform.FindChild("Right").gameObject;
        if (enable)
        {
            this.setChatIcon(this.btnGirlChat, obj, obj2, trans);
        }
    }

    /// <summary>
    /// With a null root nothing changes. Otherwise the button is reparented under root and placed
    /// by the sign of root's x: for example x = -120 gives position 0 with the left bubble, while x
    /// of 0 or more gives x = 90 with the right bubble.
    /// </summary>
    private void setChatIcon(GameObject obj, GameObject left, GameObject right, Transform root)
    {
        if (root != null)
        {
            GameUtility.AddChild(obj, root.gameObject);
            bool flag = root.localPosition.x < 0f;
            if (flag)
            {
                obj.transform.localPosition = new Vector3(0f, 0f, 0f);
                left.SetActive(true);
                right.SetActive(false);
            }
            else
            {
                obj.transform.localPosition = new Vector3(90f, 0f, 0f);
                right.SetActive(true);
                left.SetActive(false);
            }
        }
    }

    public void HideChatIcon()
    {
        // A true flag means the icons are already hidden or a show is still running, so repeated
        // calls do nothing.
        if (this.ChatAnime)
        {
            return;
        }
        if (this.btnGirlChat.activeSelf)
        {
            GameUtility.SwitchSimpleUIAnime(this.girlChatLeftAnime, UISimpleAnimation.PlayMode.Once, "HouseGirlChatLeftHideAnime");
            GameUtility.SwitchSimpleUIAnime(this.girlChatRightAnime, UISimpleAnimation.PlayMode.Once, "HouseGirlChatRightHideAnime");
        }
        // Only active buttons are animated, but the flag is set regardless, so a later
        // ShowChatIcon will run.
        if (this.btnAkumaChat.activeSelf)
        {
            UISimpleAnimation[] array = this.akumaChatLeftAnime;
            for (int i = 0; i < array.Length; i++)
            {
                UISimpleAnimation anime = array[i];
                GameUtility.SwitchSimpleUIAnime(anime, UISimpleAnimation.PlayMode.Once, "HouseAkumaChatLeftHideAnime");
            }
            UISimpleAnimation[] array2 = this.akumaChatRightAnime;
            for (int j = 0; j < array2.Length; j++)
            {
                UISimpleAnimation anime2 = array2[j];
                GameUtility.SwitchSimpleUIAnime(anime2, UISimpleAnimation.PlayMode.Once, "HouseAkumaChatRightHideAnime");
            }
        }
        this.ChatAnime = true;
    }

    public void ShowChatIcon()
    {
        if (!this.ChatAnime)
        {
            return;
        }
        if (this.btnGirlChat.activeSelf)
        {
            GameUtility.SwitchSimpleUIAnime(this.girlChatLeftAnime, UISimpleAnimation.PlayMode.Once, "HouseGirlChatLeftShowAnime");
            GameUtility.SwitchSimpleUIAnime(this.girlChatRightAnime, UISimpleAnimation.PlayMode.Once, "HouseGirlChatRightShowAnime");
        }
        if (this.btnAkumaChat.activeSelf)
        {
            UISimpleAnimation[] array = this.akumaChatLeftAnime;
            for (int i = 0; i < array.Length; i++)
            {
                UISimpleAnimation anime = array[i];
                GameUtility.SwitchSimpleUIAnime(anime, UISimpleAnimation.PlayMode.Once, "HouseAkumaChatLeftShowAnime");
            }
            UISimpleAnimation[] array2 = this.akumaChatRightAnime;
            for (int j = 0; j < array2.Length; j++)
            {
                UISimpleAnimation anime2 = array2[j];
                GameUtility.SwitchSimpleUIAnime(anime2, UISimpleAnimation.PlayMode.Once, "HouseAkumaChatRightShowAnime");
            }
        }
        base.StartCoroutine(this.ShowEndAnime());
    }

    /// <summary>
    /// Waits for each active animation in turn, one frame per yield. It then restarts all four idle
    /// loops whether or not their buttons are active. HideChatIcon stays blocked until ChatAnime is
    /// cleared at the end.
    /// </summary>
    public IEnumerator ShowEndAnime()
    {
        if (this.btnGirlChat.activeSelf)
        {
            if (this.girlChatLeftAnime.gameObject.activeSelf)
            {
                while (GameUtility.IsPlayUIAnime(this.girlChatLeftAnime))
                {
                    yield return null;
                }
            }
            if (this.girlChatRightAnime.gameObject.activeSelf)
            {
                while (GameUtility.IsPlayUIAnime(this.girlChatRightAnime))
                {
                    yield return null;
                }
            }
        }
        if (this.btnAkumaChat.activeSelf)
        {
            foreach (UISimpleAnimation leftA in this.akumaChatLeftAnime)
            {
                if (leftA.gameObject.activeSelf)
                {
                    while (GameUtility.IsPlayUIAnime(leftA))
                    {
                        yield return null;
                    }
                }
            }
            foreach (UISimpleAnimation rightA in this.akumaChatRightAnime)
            {
                if (rightA.gameObject.activeSelf)
                {
                    while (GameUtility.IsPlayUIAnime(rightA))
                    {
                        yield return null;
                    }
                }
            }
        }
        GameUtility.SwitchSimpleUIAnime(this.girlChatLeftAnime, UISimpleAnimation.PlayMode.Loop, "HouseGirlChatLeftAnime");
        GameUtility.SwitchSimpleUIAnime(this.girlChatRightAnime, UISimpleAnimation.PlayMode.Loop, "HouseGirlChatRightAnime");
        foreach (UISimpleAnimation leftA2 in this.akumaChatLeftAnime)
        {
            GameUtility.SwitchSimpleUIAnime(leftA2, UISimpleAnimation.PlayMode.Loop, "HouseAkumaChatLeftAnime");
        }
        foreach (UISimpleAnimation rightA2 in this.akumaChatRightAnime)
        {
            GameUtility.SwitchSimpleUIAnime(rightA2, UISimpleAnimation.PlayMode.Loop, "HouseAkumaChatRightAnime");
        }
        this.ChatAnime = false;
        yield break;
    }

    public override void PreRequest(ApiRequest request)
    {
        base.PreRequest(request);
        RankManager.RequestHouseRankList(request);
    }

    public override void OnRequestCompleted()
    {
        base.OnRequestCompleted();
        // The title follows MaxRoomCharm, not the current RoomCharm; when no rank matches, the
        // label keeps its text.
        RankData rank = RankManager.I.GetRank(UserManager.I.Me.MaxRoomCharm);
        if (rank != null)
        {
            this.SetTitle(rank.RankName);
        }
    }

    public void OnCoordinate()
    {
        if (this.OnHouseCoordinate != null)
        {
            this.OnHouseCoordinate();
        }
    }

    public void OnGotoCloset()
    {
        // The flag flips before the callback, so the listener receives the new mode.
        this.isInterior = !this.isInterior;
        if (this.OnHouseSwitchMode != null)
        {
            this.OnHouseSwitchMode(this.isInterior);
        }
    }

    public void OnTitleDesc()
    {
        if (this.OnHouseTitleDesc != null)
        {
            this.OnHouseTitleDesc();
        }
    }

    /// <summary>
    /// ChangeClosetMode(true) shows mainUI and moves the house button to mainBtnY; false hides
    /// mainUI and uses closetBtnY, which defaults to -50.
    /// </summary>
    public void ChangeClosetMode(bool closet)
    {
        this.mainUI.SetActive(closet);
        Vector3 localPosition = this.btnHouseIn.transform.localPosition;
        localPosition.y = ((!closet) ? this.closetBtnY : this.mainBtnY);
        this.btnHouseIn.transform.localPosition = localPosition;
    }
}
