/*
 * Holds the promotion elements from the server in one shared instance, which is created when the
 * class is first used. SetPopup checks the response's result, then replaces the list with one
 * element per entry in its "data" array, each in state None. PromotionController reads the list,
 * the number still in None, and the first entry.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class PromotionManager{

	private static PromotionManager instance = new PromotionManager();

	private List<Promotion> list;
	private Promotion curPopup;

	private PromotionManager()
	{
	    list = new List<Promotion>();
	}
	
	public static PromotionManager GetInstance()
	{
		return instance;
	}

	public static PromotionManager I { get { return instance; } }
	public int Count { get { return list.Count; } }
	public Promotion Current { get {return curPopup; } }

	//exec件数の取得
	public int GetExecCount()
	{
	    int count = 0;

	    foreach (Promotion v in list )
	    {
	        // Counts elements still in state None; SetPopup puts every new element in that state.
	        if (v.status == Promotion.EState.None) { count ++; }
	    }

	    return count;
	}


	//先頭のPromotionを返します
	public Promotion GetExecPopup()
	{
	    // Throws on an empty list, so callers check GetExecCount first.
	    return list[0];
	}

	/// <summary>
    /// プロモーション情報を設定.
    /// </summary>
	public void SetPopup(LitJson.JsonData data)
	{
	    // A missing response or a nonzero result throws. A "data" that is not an array returns
	    // early and leaves the previous list in place.
	    if (data == null || (int)data["result"] != 0)
	    {
	        throw new System.Exception("request is failed.");
	    }

	    data = data["data"];

	    if (data.IsArray == false) return;
	    list.Clear();

	    int count = data.Count;
	    for (int i = 0; i < count; i++)
	    {
	        Promotion set = new Promotion();

	        // Each numeric field goes through ToString and int.Parse, so a non-numeric value
	        // throws partway through and leaves the elements parsed so far in the list. The enum
	        // casts do not check the range.
	        set.promotionElementId = int.Parse(data[i]["m_promotion_element_id"].ToString());
	        set.promotionId = int.Parse(data[i]["m_promotion_id"].ToString());

	        set.type = int.Parse(data[i]["display_type"].ToString());
	        set.eImageType = (Promotion.EImageType)int.Parse(data[i]["image_type"].ToString());
	        set.eTransitType = (Promotion.ETransitType)int.Parse(data[i]["transit_type"].ToString());

	        set.filePath = data[i]["image_path"].ToString();
	        set.url = data[i]["transit_url"].ToString();
	        set.status = Promotion.EState.None;

	        list.Add(set);
	    }
	}

	/// <summary>
	/// プロモーション情報の取得.
	/// </summary>
	public List<Promotion> GetPromotionElementList()
	{
	    // Returns the live list itself, so a later SetPopup changes what callers hold.
	    return list;
	}

};
