using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

//--------------------------------------------------
//ボックスアイテム統括
//--------------------------------------------------
public sealed class ReceiptBoxManager 
{
	/// <summary>
	/// 送信アイテム保存用コンテナ
	/// ID／ItemBoxItem
	/// </summary>
	private Dictionary<int, ReceiptBoxItem> itemList;

	/// <summary>
	/// 受取アイテム保存用コンテナ
	/// ID／ItemBoxItemResult
	/// </summary>
	private Dictionary<int, ReceiptBoxItemResult> receiveItemList;

	/// <summary>
	/// 受取アイテム合計数
	/// </summary>
	private int receiveTotalCount;

	/// <summary>
	/// 未受取アイテム合計数
	/// </summary>
	private int notReceiveCount;

	/// <summary>
	/// 未受け取り着せ替えアイテム数
	/// </summary>
	private int avatarNotReceiveCount;
	
	/// <summary>
	/// アイテム受取結果パラメータ
	/// </summary>
	private ReceiveResult resultParam = new ReceiveResult();
	/// <summary>
	/// Multiplied with an item's charm to give its sale price; both start at 1.0 and change only
	/// when a list reply has items and carries the rate keys.
	/// </summary>
	public float AvatarSellRate{private set;get;}
	public float HouseAvatarSellRate{private set;get;}

	/// <summary>
	/// アイテム付与結果パラメータ
	/// </summary>
	public class ItemExtUseParam{
		private int useCount;
		private int effectCount;

		public ItemExtUseParam(){}

		public int UseCount{
			set{ useCount = value; }
			get{ return useCount; }
		}
		public int EffectCount{
			set{ effectCount = value; }
			get{ return effectCount; }
		}
	}
	/// <summary>
	/// Filled from the use_count and effect_count values of the closet and house dia-use objects in
	/// the list reply.
	/// </summary>
	private ItemExtUseParam closetParam = new ItemExtUseParam();
	public ItemExtUseParam ClosetExtParam{
		get{ return closetParam; }
	}
	private ItemExtUseParam houseParam = new ItemExtUseParam();
	public ItemExtUseParam HouseExtParam{
		get{ return houseParam; }
	}

	#region singleton

	/// <summary>
	/// Created together with the class, so every caller shares one set of dictionaries and
	/// counters.
	/// </summary>
	private static ReceiptBoxManager instance = new ReceiptBoxManager();
	
	private ReceiptBoxManager() {
		itemList = new Dictionary<int, ReceiptBoxItem>();
		receiveItemList = new Dictionary<int, ReceiptBoxItemResult>();
		AvatarSellRate = 1.0f;
		HouseAvatarSellRate = 1.0f;
	}
	
	public static ReceiptBoxManager GetInstance() {
		return instance;
	}
	
	public static ReceiptBoxManager I {
		get{ return instance; }
	}
	
	#endregion

	//--------------------------------------------------
	//・アイテムボックスの送信アイテム取得
	//--------------------------------------------------
	public ReceiptBoxItem GetReceiptBoxItem(int receiptBoxItemId)
	{
		ReceiptBoxItem item = null;
		// TryGetValue leaves item null when the id is absent, so callers get null instead of an
		// exception.
		itemList.TryGetValue(receiptBoxItemId, out item);
		return item;
	}
	
	public ReceiptBoxItemResult GetReceiptBoxItemResult(int receiptBoxItemId)
	{
		ReceiptBoxItemResult item = null;
		receiveItemList.TryGetValue(receiptBoxItemId, out item);
		return item;
	}

	/// <summary>
	/// アイテムボックスのアイテムリストを取得
	/// </summary>
	public IEnumerable<ReceiptBoxItem> ReceiptBoxItem {
		get {
			// Returns the live value collection, so its contents change as Set methods add and
			// remove entries.
			return itemList.Values;
		}
	}
	
	/// <summary>
	/// アイテムボックスの所持数取得
	/// </summary>
	public int Count {
		get {
			return itemList.Count;
		}
	}

	/// <summary>
	/// アイテムボックスの受取り総数取得
	/// </summary>
	public int TotalCount {
		get {
			// Comes from stock_total in the list reply, which can differ from Count, the number of
			// entries actually parsed.
			return receiveTotalCount;
		}
	}

	//--------------------------------------------------
	//・アイテムボックス受取り分取得
	//--------------------------------------------------
	
	/// <summary>
	/// アイテムボックスの受取済みアイテムリストを取得
	/// </summary>
	public IEnumerable<ReceiptBoxItemResult> ReceiveBoxItem {
		get {
			return receiveItemList.Values;
		}
	}
	
	/// <summary>
	/// アイテムボックスの受取済みアイテム数取得
	/// </summary>
	public int ReceiveCount {
		get { return receiveItemList.Count; }
	}

	//--------------------------------------------------
	//・アイテムボックスの未受取りアイテム数
	//--------------------------------------------------
	/// <summary>
	/// アイテムボックスの未受取りアイテム数の取得／保存
	/// </summary>
	public int NotReceiveCount {
		get {
			return notReceiveCount; 
		}
		// Negative values are stored as 0, so decrementing from 0 stays at 0: 0 - 1 stores 0.
		set { notReceiveCount = (value > 0) ? value : 0; }
	}
	
	/// <summary>
	/// 未受け取り着せ替えアイテム数の取得／保存
	/// </summary>
	public int AvatarNotReceiveCount {
		get {
			return avatarNotReceiveCount; 
		}
		set { avatarNotReceiveCount = (value > 0) ? value : 0; }
	}


	/// <summary>
	/// アイテム受け取り結果を取得
	/// </summary>
	public ReceiveResult GetReceiveResult()
	{
		return resultParam;
	}
	
	//==================================================
	//受付処理
	//==================================================
	//--------------------------------------------------
	//・アイテムボックスの送信アイテム取得
	//--------------------------------------------------
	//REQUEST
	public void RequestReceiptBoxItems(ApiRequest request, int limit, int page, int category)
    {
		// Both calls are queued on the same request; page is sent in the offset field.
		request.AddPreRequest("/user/stock/get_list",  new ReceiptBoxGetListParam(limit, page, category));
        request.AddPreRequest("/user/person/recieveboxcount", null);
	}
	
	//RESULT
	public void SetReceiptBoxItem(JsonData data){
		// A null reply or any result other than 0 throws before any state changes.
		if (null == data || (int)data["result"] != 0 ){
			throw new Exception("request is failed.");
		}
		// stock_num decides how many stock_data entries the loop below reads.
		int count = Utility.JsonToInt("stock_num",data,"");
        receiveTotalCount = Utility.JsonToInt("stock_total", data, "");
		
        // The list is emptied even when the reply has no items, and the early return then skips
        // the sell rates and dia-use values, which keep their earlier contents.
        itemList.Clear();

        if (count <= 0)
        {
            return;
        }

		JsonData bonusRate;
		if(data.TryGetValue("avatar_sell_rate",out bonusRate))
		{
			// Single.Parse throws a FormatException when the text is not a number.
			AvatarSellRate =  System.Single.Parse(bonusRate.ToString());
		}

		if(data.TryGetValue("house_avatar_sell_rate",out bonusRate))
		{
			HouseAvatarSellRate = System.Single.Parse(bonusRate.ToString());
		}

		closetParam.UseCount = Utility.JsonToInt("use_count",data["closet_dia_use"],"");
		closetParam.EffectCount = Utility.JsonToInt("effect_count",data["closet_dia_use"],"");
		houseParam.UseCount = Utility.JsonToInt("use_count",data["house_dia_use"],"");
		houseParam.EffectCount = Utility.JsonToInt("effect_count",data["house_dia_use"],"");

        for (int i = 0; i < count; i++)
        {
			// Reads indices 0 to count - 1 of stock_data, so the array must hold at least
			// stock_num entries.
			JsonData boxItem = data["stock_data"][i];
			int boxItemId = Utility.JsonToInt("u_stock_id",boxItem,"");
			
            // A repeated stock id keeps the first entry and skips the later ones.
            if (!itemList.ContainsKey(boxItemId))
            {
                ReceiptBoxItem newItem = new ReceiptBoxItem();
				Item item = new Item();
				
				int itemCategoryType = Utility.JsonToInt("item_category_type",boxItem,"");
				int send_appli_point = Utility.JsonToInt("send_appli_point",boxItem,"");
				int send_gacha_point = Utility.JsonToInt("send_gacha_point",boxItem,"");
				int send_chat_point = Utility.JsonToInt("send_chat_point",boxItem,"");
				int sendSnsId = Utility.JsonToInt("send_sns_id",boxItem,"");
				// These ids and the three point amounts decide the type below, checked in order
				// with the first match winning: any point amount beats any item id, and a room
				// item id beats an avatar id. For example, send_gacha_point 10 with
				// send_m_avatar_item_id 5 gives GachaPoint. If nothing matches, type and name are
				// not set here.
				item.ItemId = Utility.JsonToInt("send_m_item_id",boxItem,"");
                item.AvatarItemId = Utility.JsonToInt( "send_m_avatar_item_id", boxItem, "");
                item.AvatarHouseItemId = Utility.JsonToInt( "send_m_avatar_room_item_id", boxItem, "");
				item.Detail = boxItem["send_info"].ToString(); 

				//アイテムのタイプ検索
				if ( send_appli_point != 0 ){
					item.ItemType = Item.EItem.Coin;
					item.ItemName = boxItem["send_m_item_name"].ToString(); 
				}else if ( send_gacha_point != 0 ){
					item.ItemType = Item.EItem.GachaPoint;
					item.ItemName = boxItem["send_m_item_name"].ToString(); 
				}else if ( send_chat_point != 0 ){
					item.ItemType = Item.EItem.ChatPoint;
					item.ItemName = boxItem["send_m_item_name"].ToString(); 
                }
                else if (item.AvatarHouseItemId > 0)
                {
                    item.ItemType = Item.EItem.Interior;
                    item.ItemName = boxItem["send_m_avatar_room_item_name"].ToString();
                    // Charm is set only for Interior and Avatar, the sellable types; others keep 0
                    // from the constructor.
                    newItem.Charm = Utility.JsonToInt("send_m_avatar_room_item_charm", boxItem, "");
                }
                else if (item.AvatarItemId > 0)
                {
                    item.ItemType = Item.EItem.Avatar;
                    item.ItemName = boxItem["send_m_avatar_item_name"].ToString();
                    newItem.Charm = Utility.JsonToInt("send_m_avatar_item_charm", boxItem, "");
                }
                else if (item.ItemId != 0)
                {
					//item
					if (!Enum.IsDefined(typeof(Item.EItem), itemCategoryType)){
						// An undefined category value asserts and falls back to NotType instead of
						// casting to an unnamed enum value.
						Utility.ASSERT_MESS(false, "InValid Item Type");
						item.ItemType = Item.EItem.NotType;
					}else{
						item.ItemType = (Item.EItem)itemCategoryType;
					}
					item.ItemName = boxItem["send_m_item_name"].ToString(); 
				}

				// Both values are parsed from their text form, so non-numeric text throws a
				// FormatException.
				newItem.ItemGetType = int.Parse(boxItem["item_get_type"].ToString());
				newItem.ReceiptBoxItemLimit = long.Parse(boxItem["receive_end_date"].ToString());
                newItem.ReceiptBoxItemId = boxItemId;
                newItem.ItemData = item;
				itemList.Add(boxItemId, newItem);
			}
        }
	}
	
	//--------------------------------------------------
	//・アイテムボックスの送信アイテムの受付
	//--------------------------------------------------
	//REQUEST
	public void RequestGetReceiptBoxItem(ApiRequest request, int itemId)
	{
		// Clearing here means the result dictionary holds only what this request's reply returns.
		receiveItemList.Clear();
		request.AddPreRequest("/user/stock/receive",  new ReceiptBoxSendParam(itemId));
	}

	//REQUEST ALL
	public void RequestGetReceiptBoxItemAll(ApiRequest request, params int[] itemId)
	{
		receiveItemList.Clear();
		request.AddPreRequest("/user/stock/receive",  new ReceiptBoxSendListParam(itemId));
	}
	
	//RESULT
	public void SetReceiveBoxItem(JsonData data){
		if (null == data || (int)data["result"] != 0 ){
			throw new Exception("request is failed.");
		}

		// stock_list is an object keyed by strings; each value carries its own u_stock_id, which
		// is the key the dictionaries use.
		foreach (string id in data["stock_list"].Keys)
		{
			int boxItemId = int.Parse(data["stock_list"][id]["u_stock_id"].ToString());
			// Counters drop only for ids not already in the result dictionary, so an id repeated
			// in one reply counts once.
			if (!receiveItemList.ContainsKey(boxItemId))
			{
				ReceiptBoxItemResult newItem = new ReceiptBoxItemResult();
				Item item = new Item();
				item.ItemId = int.Parse(data["stock_list"][id]["send_m_item_id"].ToString());
				item.ItemType = (Item.EItem)int.Parse(data["stock_list"][id]["item_category_type"].ToString());
                // Builds a placeholder name from the type name and padded id, for example Coin
                // with id 7 gives Coin0007.
                item.ItemName = string.Format("{0}{1:D4}", item.ItemType.ToString(), boxItemId);
				newItem.ReceiptBoxItemLimit = 0;//受付けは無期限
				newItem.ReceiptBoxItemId = boxItemId;
				newItem.ItemData = item;
				receiveItemList.Add(boxItemId, newItem);
				// Moves the entry out of the pending list; Remove does nothing if it was not
				// there.
				itemList.Remove(boxItemId);
				NotReceiveCount = NotReceiveCount - 1;
                //着せ替え
                int avatarItemId = int.Parse(data["stock_list"][id]["send_m_avatar_item_id"].ToString());
                if (avatarItemId > 0)
                {
                    AvatarNotReceiveCount = AvatarNotReceiveCount - 1;
                }
			}
		}
		// Stored in the shared resultParam, which GetReceiveResult hands out.
		resultParam.get_total_count   = Utility.JsonToInt("get_total_count", data, "");
		Utility.JsonToObject(resultParam.result, data["get_item_count_list"]);
	}
	//--------------------------------------------------
	//・アイテムボックスの送信アイテムの破棄
	//--------------------------------------------------
	//REQUEST
	public void RequestDiscardReceiptBoxItem(ApiRequest request, int itemId)
	{
		request.AddPreRequest("/user/stock/discard", new ReceiptBoxSendParam(itemId));
	}
	//RESULT
	public void SetDiscardBoxItem(JsonData data){
		if (null == data || (int)data["result"] != 0 ){
			throw new Exception("request is failed.");
		}

        foreach (string id in data["stock_list"].Keys)
        {
            int boxItemId = int.Parse(data["stock_list"][id]["u_stock_id"].ToString());

            if (itemList.ContainsKey(boxItemId))
            {
                itemList.Remove(boxItemId);
            }
            // Unlike the receive path, the counter drops for every listed id, even one not in the
            // pending list.
            NotReceiveCount = NotReceiveCount - 1;
            //着せ替え
            int avatarItemId = int.Parse(data["stock_list"][id]["send_m_avatar_item_id"].ToString());
            if (avatarItemId > 0)
            {
                AvatarNotReceiveCount = AvatarNotReceiveCount - 1;
            }
        }
	}
	
	//--------------------------------------------------
	//・アイテムボックスの送信アイテムの売却
	//--------------------------------------------------
	//REQUEST
	public void RequestSellReceiptBoxItem(ApiRequest request, int itemId)
	{
		request.AddPreRequest("/user/stock/sell", new ReceiptBoxSendParam(itemId));
	}
	//RESULT
	public void SetSellBoxItem(JsonData data){
		if (null == data || (int)data["result"] != 0 ){
			throw new Exception("request is failed.");
		}

        foreach (string id in data["stock_list"].Keys)
        {
            int boxItemId = int.Parse(data["stock_list"][id]["u_stock_id"].ToString());
            if (itemList.ContainsKey(boxItemId))
            {
                itemList.Remove(boxItemId);
            }
            // Same bookkeeping as discard: the pending entry is removed if present and the
            // counters drop once per listed id, clamped at 0.
            NotReceiveCount = NotReceiveCount - 1;
            //着せ替え
            int avatarItemId = int.Parse(data["stock_list"][id]["send_m_avatar_item_id"].ToString());
            if (avatarItemId > 0)
            {
                AvatarNotReceiveCount = AvatarNotReceiveCount - 1;
            }
        }
	}
	
	//--------------------------------------------------
	//・各部クローゼットアイテム利用
	//--------------------------------------------------
	//REQUEST
	public void RequestUseDiaItem(ApiRequest request, int num, int type)
	{
		// num and type are sent as the count and usage fields.
		request.AddPreRequest("/item/self/use_diamond",new UseDiaParam(num,type));
	}

	/// <summary>
	/// 通信時に入れるパラメータリスト
	/// </summary>
	private class ReceiptBoxGetListParam
	{
		/// <summary>
		/// The attributes give limit, offset and category the indices 0, 1 and 2.
		/// </summary>
		[IndexAttribute(0)]
		public int limit;
		[IndexAttribute(1)]
		public int offset;
		[IndexAttribute(2)]
		public int category;
		public ReceiptBoxGetListParam(int pagelimit, int pageOffset, int categoryIdx) {
			limit = pagelimit;
			offset = pageOffset;
			category = categoryIdx;
		}
	}

	/// <summary>
	/// 汎用用送信パラメータクラス
	/// </summary>
	private class ReceiptBoxSendParam : SnsId
	{
		public int u_stock_id;
		public ReceiptBoxSendParam(int id){
			u_stock_id = id;
		}
	}

	/// <summary>
	/// 汎用用送信パラメータクラス
	/// </summary>
	private class ReceiptBoxSendListParam : SnsId
	{
		/// <summary>
		/// Carries the whole id array in a single receive call, used by the params overload.
		/// </summary>
		public int[] u_stock_id;
		public ReceiptBoxSendListParam(int[] items){
			u_stock_id = items;
		}
	}

	private class UseDiaParam
	{
		public int count;
		public int usage;
		public UseDiaParam(int cnt,int type){
			count = cnt;
			usage = type;
		}
	}

	/// <summary>
	/// 未受取りアイテム数
	/// </summary>
	public void RequestNotReceiveCount(ApiRequest request)
	{
		request.AddPreRequest("/user/person/recieveboxcount", null);
	}
	//RESULT
	public void SetNotReceiveCount(JsonData data){
		if (null == data || (int)data["result"] != 0 ){
			throw new Exception("request is failed.");
		}

		JsonData selectItem;
		if(data.TryGetValue("data",out selectItem))
		{
			// Assigns the field directly, so the zero clamp of the NotReceiveCount setter is not
			// applied; a reply without a data object leaves the count unchanged.
			notReceiveCount = Utility.JsonToInt("recieve_box_count",selectItem,"");
		}
	}

	/// <summary>
	/// 未受取着せ替えアイテム数
	/// </summary>
	public void RequestAvatarNotReceiveCount(ApiRequest request)
	{
		request.AddPreRequest("/user/person/avatar_recieveboxcount", null);
	}
	//RESULT
	public void SetAvatarNotReceiveCount(JsonData data){
        if (null == data || (int)data["result"] != 0)
        {
            throw new Exception("request is failed.");
        }

        JsonData selectItem;
        if (data.TryGetValue("data", out selectItem))
        {
            // Goes through the property, so a negative value from the reply is stored as 0.
            AvatarNotReceiveCount = Utility.JsonToInt("avatar_recieve_box_count", selectItem, "");
        }
	}
}
