/*
 * Shows the house rank table popup. Once the rank list request completes, it writes the current
 * room charm, builds one row per rank from its charm threshold followed by "～" and its rank name,
 * fills the cloned rows, and hides the popup until Open is called.
 */
using System;
using System.Linq;
using UnityEngine;

public class HousePopup1UI : UnitBehaviour
{
    public Action OnClose;

    [SerializeField]
    private UILabel roomCharmLabel;

    [SerializeField]
    private CloneUI clone;

    private Popup3DAnimator popupAnimator;

    [SerializeField]
    private Color LowTitle = new Color32(0, 0, 0, byte.MaxValue);

    [SerializeField]
    private Color MiddleTitle = new Color32(245, 81, 154, byte.MaxValue);

    [SerializeField]
    private Color HighTitle = new Color32(226, 0, 101, byte.MaxValue);

    [SerializeField]
    private int LowNum = 2;

    [SerializeField]
    private int MiddleNum = 4;

    private Popup3DAnimator PopupAnimator
    {
        get
        {
            // Looks up the Popup3DAnimator lazily and caches it on first use.
            return this.popupAnimator ?? (this.popupAnimator = base.GetComponent<Popup3DAnimator>());
        }
    }

    public override void PreRequest(ApiRequest request)
    {
        RankManager.RequestHouseRankList(request);
        base.PreRequest(request);
    }

    public override void OnRequestCompleted()
    {
        base.OnRequestCompleted();
        int roomCharm = UserManager.I.Me.RoomCharm;
        this.SetCharmOfRoom(roomCharm);
        // The array has HouseCount rows, so HouseRankDatas must not yield more entries than that
        // or the index goes out of range.
        string[,] array = new string[RankManager.I.HouseCount, 2];
        int num = 0;
        foreach (RankData current in RankManager.I.HouseRankDatas)
        {
            array[num, 0] = current.Charm + "\uff5e";
            array[num, 1] = current.RankName;
            num++;
        }
        this.SetTitles(array);
        this.PopupAnimator.hidePopup();
    }

    public void SetTitles(string[,] texts)
    {
        User me = UserManager.I.Me;
        this.LowNum = RankManager.I.GetRank(me.MaxRoomCharm).RankId;
        // One extra clone is made because Skip(1) leaves the first clone unfilled.
        this.clone.CopyNumber = texts.GetLength(0) + 1;
        int num = 0;
        int num2 = 1;
        foreach (GameObject current in this.clone.Skip(1))
        {
            UILabel uILabel = GameUtility.FindChildComponent<UILabel>(current, "LeftLabel");
            uILabel.text = texts[num, 0];
            uILabel = GameUtility.FindChildComponent<UILabel>(current, "RightLabel");
            uILabel.text = texts[num, 1];
            // num2 is the 1-based row number. For example, with RankId 3, rows 1 to 3 get LowTitle
            // and row 4 onward get MiddleTitle.
            uILabel.color = ((num2 <= this.LowNum) ? this.LowTitle : this.MiddleTitle);
            num++;
            num2++;
        }
    }

    public void SetCharmOfRoom(int charmValue)
    {
        this.roomCharmLabel.text = charmValue.ToString();
    }

    public void Open()
    {
        this.PopupAnimator.showPopup(false, 0);
    }

    public void Close()
    {
        this.PopupAnimator.hidePopup();
    }

    public void OnHousePopup1CloseButton()
    {
        this.Close();
        if (this.OnClose != null)
        {
            this.OnClose();
        }
    }
}
