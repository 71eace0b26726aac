/*
 * Fills a rank table from a two-column string array, coloring rows by the player's rank taken from
 * MaxRoomCharm, and shows a room charm value.
 */
using System.Linq;
using UnityEngine;

public class HousePopupController : UnitBehaviour
{
    [SerializeField]
    private UILabel roomCharmLabel;

    [SerializeField]
    private int LowNum;

    [SerializeField]
    private int MiddleNum;

    [SerializeField]
    private CloneUI clone;

    [SerializeField]
    private Color LowTitle = new Color32(0, 0, 0, byte.MaxValue);

    [SerializeField]
    private Color MiddleTitle = new Color32(245, 81, 154, byte.MaxValue);

    [SerializeField]
    private Color HighTitle = new Color32(226, 0, 101, byte.MaxValue);

    public void SetTitles(string[,] texts)
    {
        User me = UserManager.I.Me;
        this.LowNum = RankManager.I.GetRank(me.MaxRoomCharm).RankId;
        // One extra clone is created; the first is skipped and left unfilled.
        this.clone.CopyNumber = texts.GetLength(0) + 1;
        int num = 0;
        foreach (GameObject current in this.clone.Skip(1))
        {
            UILabel uILabel = GameUtility.FindChildComponent<UILabel>(current, "LeftLabel");
            uILabel.text = texts[num, 0];
            uILabel = GameUtility.FindChildComponent<UILabel>(current, "RightLabel");
            uILabel.text = texts[num, 1];
            // num starts at 0. For example, with RankId 3, the first four filled rows get LowTitle
            // and later rows get MiddleTitle.
            uILabel.color = ((num <= this.LowNum) ? this.LowTitle : this.MiddleTitle);
            num++;
        }
    }

    public void SetCharmOfRoom(int charmValue)
    {
        this.roomCharmLabel.text = charmValue.ToString();
    }
}
