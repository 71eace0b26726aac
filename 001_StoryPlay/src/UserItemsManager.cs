/*
 * Holds the player's items, stamps, purchase history and diamond counts parsed from server JSON,
 * as a singleton. SetItemsData, SetPurchaseHistory and SetDiamondData each throw unless "result"
 * is 0, then replace their fields. Stamps and items are kept both as lists and as dictionaries
 * keyed by ID. Stamp series lookups go through ShopManager's series list. The refill helpers find
 * stamina items by "mini" or "max" in their names, queue "/item/self/use" on the caller's
 * ApiRequest, and lower the local count right away.
 */
using System;
using LitJson;
using System.Collections.Generic;
using System.Linq;

public class UserItemsManager
{
	public List<StampData> stamps;
	public Dictionary<int, StampData> stampsByID;

	public Dictionary<int, ItemData> itemsByID;
	public List<ItemData> items;

	public List<HistoryItemData> history;

	public int freeDiamonds;
	public int purchasedDiamonds;

	/// <summary>
	/// Request body for "/item/self/use", built by the refill helpers with a count of 1.
	/// </summary>
	public class ItemUseParam : SnsId
	{
		public int m_item_id;
		public int count;

		public ItemUseParam(int itemID, int count)
		{
			this.m_item_id = itemID;
			this.count = count;
		}
	}

    public enum SortOrder
    {
        NewPurchase,
        OldPurchase,
        RecentlyUsed,
        Category
    }

    public class StampData
    {
        /// <summary>
        /// Marks a stamp that was never used: a stamp_date of zero maps to this value, and
        /// IsUsedStamp compares against it.
        /// </summary>
        public static readonly DateTime NO_USE_STAMP_DATE = new DateTime(1970, 1, 1);
        
        public int id;
        public string name;
        public string details;
        public DateTime purchaseDate;
        public DateTime lastUsed;
        public int category;
        public string stamp_file_name;

        public StampData(JsonData data)
        {
            id = int.Parse(data["m_stamp_id"].ToString());
            name = data["name"].ToString();
            // The "[000000]" NGUI color tag makes the details text render black.
            details = "[000000]" + data["details"].ToString();
            stamp_file_name = data["stamp_file_name"].ToString();
            purchaseDate = Utility.UnixTimestampToDatetime(
                               double.Parse(data["reg_date"].ToString()),
                               false);
            double sec = (double.Parse(data["stamp_date"].ToString()));
            // Any timestamp within 1e-7 of zero counts as never used.
            if (System.Math.Abs(sec) < 1e-7f)
            {
                this.lastUsed = StampData.NO_USE_STAMP_DATE;
            }
            else
            {
                this.lastUsed = Utility.UnixTimestampToDatetime(sec, false);
            }
            // Category is always 1 for parsed stamps, so sorting by Category falls through to the
            // ID tie-break.
            category = 1;
        }

        public StampData() { }

        public bool IsUsedStamp()
        {
            return (StampData.NO_USE_STAMP_DATE != this.lastUsed);
        }

        public int getSeries()
        {
            List<ShopManager.StampData> seriesList = ShopManager.I.StampDataList;

            foreach (ShopManager.StampData series in seriesList)
            {
                // The first series whose list contains this stamp's ID wins, and 0 means no series
                // matched.
                if(series.stamp_series_list.Find(x=>x.m_stamp_id == this.id )!= null){
                    return series.m_stamp_series_id;
                }
            }
            return 0;
        }
    }
	
	public class ItemData
	{
		public int id;
		public int category;
		/// <summary>
		/// Unique ID assigned when the item was bought.
		/// </summary>
		public int itemUserid;//購入した時のユニークid
		public int count;
		public string name;
		public string details;
		public int effectPoint;//数値

		public ItemData(JsonData data)
        {
			this.id = int.Parse(data["m_item_id"].ToString());
			this.count = int.Parse(data["item_count"].ToString());
			this.name = data["name"].ToString();
			this.details = "[000000]" + data["details"].ToString();
			this.category = int.Parse(data["item_category_type"].ToString());
			this.effectPoint = int.Parse(data["effect_point"].ToString());
			// u_item_idはレスポンスに含まれない場合がある
			JsonData userItemId;
			// u_item_id is optional, and itemUserid stays 0 when it is absent or null.
			if (data.TryGetValue("u_item_id", out userItemId) && userItemId != null)
			{
				this.itemUserid = int.Parse(userItemId.ToString());
			}
		}

		public ItemData(){}
	}

	public class HistoryItemData
	{
		public int id;
		public string name;
		public int category;
		public int price;
		public System.DateTime purchased;

		public HistoryItemData(JsonData data)
		{
			this.id = int.Parse(data["m_item_id"].ToString());
			this.name = data["item_name"].ToString();
			this.category = int.Parse(data["item_category_type"].ToString());
			this.price = int.Parse(data["buy_price"].ToString());
			this.purchased = Utility.UnixTimestampToDatetime(double.Parse(data["settle_date"].ToString()), false);
		}
		
		public HistoryItemData(){}
	}
	
	
	
	
	private static UserItemsManager instance = new UserItemsManager();
	public static UserItemsManager I
	{
		get{ 
			return instance;
		}
	}

	public void SetItemsData(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			// Null data or a non-zero result throws before any field is replaced, so the previous
			// data stays in place.
			throw new Exception("BoardDataManager.SetBoardData failed.");
		}

		this.stamps = new List<StampData>();
		this.stampsByID = new Dictionary<int, StampData>();
		// A stamp_data value that is not an array leaves both collections empty. Duplicate IDs add
		// two list entries, but the dictionary keeps the later one.
		if (data["stamp_data"].GetJsonType() == JsonType.Array)
		{
			foreach (JsonData d in data["stamp_data"])
			{
				StampData st = new StampData(d);
				this.stamps.Add(st);
				this.stampsByID[st.id] = st;
			}
		}



		this.items = new List<ItemData>();
		this.itemsByID = new Dictionary<int, ItemData>();
		if (data["item_data"].GetJsonType() == JsonType.Array)
		{
			foreach (JsonData d in data["item_data"])
			{
				ItemData item = new ItemData(d);
				this.items.Add(item);
				this.itemsByID[item.id] = item;
			}
		}
	}
	
	public void SetPurchaseHistory(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("SetPurchaseHistory failed.");
		}
		
		this.history = new List<HistoryItemData>();

		if (data["list"].GetJsonType() == JsonType.Array)
		{
			foreach (JsonData d in data["list"])
			{
				this.history.Add(new HistoryItemData(d));
			}
		}
	}

	public void SetDiamondData(JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("SetDiamondData failed.");
		}
		
		this.freeDiamonds = int.Parse(data["free_exchange_coin"].ToString());
		this.purchasedDiamonds = int.Parse(data["buy_exchange_coin"].ToString());
	}
	
    public List<StampData> sortStamps(SortOrder order)
    {
		int temp_sort_number = 0;
        // Sorts the shared list in place and returns that same list. For example, NewPurchase puts
        // later purchase dates first, and stamps tied on the key are ordered by descending ID.
        this.stamps.Sort(
            (StampData s1, StampData s2) =>
			{
				switch (order)
				{
					case SortOrder.NewPurchase:	  temp_sort_number = s2.purchaseDate.CompareTo(s1.purchaseDate); break;
					case SortOrder.OldPurchase:   temp_sort_number = s1.purchaseDate.CompareTo(s2.purchaseDate); break;
					case SortOrder.RecentlyUsed:  temp_sort_number = s2.lastUsed.CompareTo(s1.lastUsed); break;
					case SortOrder.Category:	  temp_sort_number = s2.category - s1.category; break;
				}
				if (temp_sort_number == 0)
				{
					temp_sort_number = s2.id - s1.id;
				}
				return temp_sort_number;
			});

		return this.stamps;
    }
	
	public int RefillMiniCount
	{
		get 
		{
			// Returns the count of the first item whose name contains "mini", or 0 when there is
			// none; RefillMaxCount does the same for "max".
			foreach (ItemData d in this.items)
			{
				if (d.name.Contains("mini"))
				{
					return d.count;
				}
			}
			
			return 0;
		}
	}
	
	public int RefillMaxCount
	{
		get 
		{
			foreach (ItemData d in this.items)
			{
				if (d.name.Contains("max"))
				{
					return d.count;
				}
			}
			
			return 0;
		}
	}
	
	public int RefillTotalCount
	{
		get
		{
			return RefillMiniCount + RefillMaxCount;
		}
	}
	
	/// <summary>
	/// Queues one use of the first "mini" item and lowers its local count before any send; it does
	/// nothing when no item matches.
	/// </summary>
	public void UseRefillStaminaMini(ApiRequest request)
	{
		foreach (ItemData d in this.items)
		{
			if (d.name.Contains("mini"))
			{
				request.AddPreRequest("/item/self/use", new ItemUseParam(d.id, 1));
				d.count -= 1;
				return;
			}
		}
	}
	
	public void UseRefillStaminaMax(ApiRequest request)
	{
		foreach (ItemData d in this.items)
		{
			if (d.name.Contains("max"))
			{
				request.AddPreRequest("/item/self/use", new ItemUseParam(d.id, 1));
				d.count -= 1;
				return;
			}
		}
	}

	public StampData[] getOtherStamps(int stampID)
	{
		// Picks up to six random stamps other than stampID. For example, 4 owned stamps give 3
		// others and 10 give 6.
		int size = (this.stamps.Count - 1 >= 6) ? 6 : this.stamps.Count - 1;
		StampData[] other = new StampData[size];


		List<int> buf = new List<int>();
		buf.Add(stampID);
		
		int i = 0;

		// Rejection sampling: draws repeat until size distinct stamps, none equal to stampID, have
		// been picked.
		while (buf.Count - 1 < size)
		{
			int index = UnityEngine.Random.Range(0, this.stamps.Count);
			StampData st = this.stamps[index];
			if (buf.Contains(st.id) == true) continue;
			
			other[i++] = st;
			buf.Add(st.id);

		}
		
		return other;
	}

    public int[] getStampSeries()
    {
        List<int> seriesID = new List<int>();
        List<ShopManager.StampData> AllseriesList = ShopManager.I.StampDataList;

        foreach (ShopManager.StampData series in AllseriesList)
        {
            // A series counts as owned when the player owns its first stamp; the method returns
            // null instead of an empty array when none are owned.
            if (this.stampsByID.ContainsKey(series.stamp_series_list[0].m_stamp_id))
            {
                seriesID.Add(series.m_stamp_series_id);
            }
        }
        if (seriesID.Count > 0)
        {
            return seriesID.ToArray();
        }
        else
        {
            return null;
        }
    }

    public List<StampData> getStampsBySeries(int seriesID)
    {
        List<StampData> retStamps = new List<StampData>();

        ShopManager.StampData series = ShopManager.I.StampDataList.Find(x => x.m_stamp_series_id == seriesID);
        
        // Keeps list order and returns only the owned stamps that belong to the given series.
        foreach(StampData data in this.stamps){
            if( series.stamp_series_list.Find(x => x.m_stamp_id == data.id) != null ){
                retStamps.Add(data);
            }
        }
        return retStamps;
    }
}
