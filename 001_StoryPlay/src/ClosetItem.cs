/*
 * Holds one kind of owned item: its IDs, charm and name, plus the closet IDs of every copy owned.
 * UseNum counts copies in use, clamped to 0 through the number of copies, and calls
 * callBackUseChange on every set; IsSetItem and SetFlag are derived from it.
 */
using System;
using System.Collections.Generic;

// 持ち物
public class ClosetItem
{
    private int itemId;             // アイテムID
    private int categoryId;         // カテゴリーID
    private int partsId;            // パーツID
    private int charm;              // チャーム
    private string name;            // アイテム名

    /// <summary>
    /// One entry per owned copy; TotalNum is its count.
    /// </summary>
    private List<int> closetId; //持ち物のクローゼットId
    private int		useNum;			// 使用数

    public Action callBackUseChange;
    public ClosetItem()
    {
        closetId = new List<int>();
    }

    public void AddClosetId(int closetId)
    {
        this.closetId.Add(closetId);
    }

    public int ItemId
    {
        get { return itemId; }
        set { itemId = value; }
    }

    public int CategoryId
    {
        get { return categoryId; }
        set { categoryId = value; }
    }

    public int PartsId
    {
        get { return partsId; }
        set { partsId = value; }
    }

    public int Charm
    {
        get { return charm; }
        set { charm = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public int[] ClosetIds
    {
        get { return closetId.ToArray(); }
    }

    public int CurrentClosetId
    {
        // Reads the closet ID at index UseNum, so its result depends on how many copies are in
        // use.
        get { return closetId[UseNum]; }
    }

    public int TotalNum		// 総数
    {
        get { return closetId.Count; }
    }

    public int	  UseNum	// 使用数
    {
        get { return useNum; }
        set
        {
            // Clamps into 0..TotalNum: with 3 copies, 5 becomes 3 and -1 becomes 0.
            useNum = value > 0 ? value <= TotalNum ? value : TotalNum : 0;
            if (callBackUseChange != null)
            {
                callBackUseChange();
            }
        }
    }
    
    public bool IsSetItem
    {
        // True while at least one copy is not in use.
        get { return (TotalNum - UseNum) > 0; }
    }

    public bool SetFlag
    {
        // True when any copy is in use.
        get { return useNum != 0; }
    }
}
