/*
 * Holds one closet item's data (ids, category, area, charm, name), plus one closet id per owned
 * copy and how many of those copies are in use. TotalNum is the count of closet ids. UseNum is
 * clamped to that count, and each assignment fires callBackUseChange. IsSetItem is true while some
 * copy is still unused. SetFlag is true once at least one copy is in use.
 */
using System;
using System.Collections.Generic;

public class HouseAvataClosetItem
{
	//--------------------------------------------------------
	// public property
	//--------------------------------------------------------
	public int ItemId {
		get { return itemId; }
		set { itemId = value; }
	}
	public int CategoryId {
		get { return categoryId; }
		set { categoryId = value; }
	}
	public int AreaId {
		get { return areaId; }
		set { areaId = value; }
	}
	public int Charm {
		get { return charm; }
		set { charm = value; }
	}
	public string Name {
		get { return name; }
		set { name = value; }
	}
    public int[] ClosetIds {
        get { return closetId.ToArray(); }
    }
    public int CurrentClosetId {
        get { return closetId[UseNum]; }
    }
    public int TotalNum {
        get { return closetId.Count; }
    }
    public int UseNum {
        get { return useNum; }
        set {
            // Clamps to 0..TotalNum, so closet ids must be added before UseNum is set or it
            // collapses to 0. With three ids, setting 5 gives 3, setting -1 gives 0, and setting 2
            // stays 2.
            useNum = value > 0 ? value <= TotalNum ? value : TotalNum : 0;
            // Fires on every assignment, even when the clamped value equals the old one.
            if (callBackUseChange != null)
            {
                callBackUseChange();
            }
        }
    }
    public bool IsSetItem {
        get { return ( TotalNum - UseNum ) > 0; }
    }
    public bool SetFlag {
        get { return !(useNum == 0); }
    }

	//--------------------------------------------------------
	// private
	//--------------------------------------------------------
	private int itemId;
	private int categoryId;
	private int areaId;
	private int charm;
	private string name;
    private List<int> closetId;
    private int useNum;
    //--------------------------------------------------------
    // event
    //--------------------------------------------------------
    public Action callBackUseChange;


	//------------------------------------------
	// public function
	//------------------------------------------

    public HouseAvataClosetItem()
    {
        // Created here so AddClosetId and TotalNum work on a new instance without a null list.
        closetId = new List<int>();
    }
    public void AddClosetId(int closetId)
    {
        this.closetId.Add(closetId);
    }
}
