/*
 * Builds requests for the house avatar endpoints and parses their responses into user status and
 * master lists. The static Request and Get methods only queue a pre-request carrying a parameter
 * object on an ApiRequest. The matching instance Set and Regist methods take the parsed JsonData,
 * throw when result is not 0, and store the data. The closet lookups search the closet list of the
 * UserStatus found for an sns id. Sell rate, dia use counts and action type keep their defaults
 * until SetItems reads them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;

public class HouseAvatarManager
{
	/// <summary>
	/// Area master rows, filled by Utility.JsonToList in RegistHouseAreaMaster.
	/// </summary>
	private struct HouseArea
	{
		public int AREA_ID;

		public string NAME;
	}

	/// <summary>
	/// Category master rows, filled by Utility.JsonToList in RegistHouseCategoryMaster.
	/// </summary>
	private struct HouseCategory
	{
		public int CATEGORY_ID;

		public int PARENT_CATEGORY_ID;

		public string NAME;
	}

	public enum ImageType
	{
		Normal,
		Thumb
	}

	/// <summary>
	/// Sent to the create endpoint; the Index attributes number telop and comment as members 1 and
	/// 2.
	/// </summary>
	private class CreateParam : SnsId
	{
		[Index(1)]
		public string telop;

		[Index(2)]
		public string comment;

		public CreateParam(int sns_id, string telop, string comment)
			: base(sns_id)
		{
			this.telop = telop;
			this.comment = comment;
		}
	}

	private class PutParam : SnsId
	{
		[Index(0)]
		public int[] item_list;

		[Index(1)]
		public int[] layer_list;

		[Index(2)]
		public int[] reverse_flag;

		/// <summary>
		/// The first array is stored in item_list, so that one JSON key carries closet ids for
		/// closet_item_puton and putoff, and item ids for item_puton.
		/// </summary>
		public PutParam(int[] closet_list, int[] layer_list, int[] reverse_flag)
			: base(UserManager.I.Me.Id)
		{
			item_list = closet_list;
			this.layer_list = layer_list;
			this.reverse_flag = reverse_flag;
		}

		/// <summary>
		/// Registers JsonExporter with LitJson before the first PutParam is used, so PutParam is
		/// serialised by that method rather than by the default mapping.
		/// </summary>
		static PutParam()
		{
			JsonMapper.RegisterExporter<PutParam>(JsonExporter);
		}

		/// <summary>
		/// Writes the public fields in the order JsonParamUtility.SortMember returns and skips null
		/// fields. A putoff request, whose layer and reverse arrays are null, therefore sends only
		/// item_list. Int arrays declared on PutParam are written as JSON arrays, and int fields
		/// are written as plain numbers.
		/// </summary>
		public static void JsonExporter(PutParam param, JsonWriter writer)
		{
			writer.WriteObjectStart();
			FieldInfo[] array = JsonParamUtility.SortMember(typeof(PutParam).GetFields());
			foreach (FieldInfo fieldInfo in array)
			{
				object value = fieldInfo.GetValue(param);
				if (value != null)
				{
					writer.WritePropertyName(fieldInfo.Name);
					if (fieldInfo.DeclaringType == typeof(PutParam) && fieldInfo.FieldType == typeof(int[]))
					{
						writer.WriteArrayStart();
						foreach (int element in (int[])value)
						{
							writer.Write(element);
						}
						writer.WriteArrayEnd();
					}
					else if (fieldInfo.FieldType == typeof(int))
					{
						writer.Write((int)value);
					}
				}
			}
			writer.WriteObjectEnd();
		}
	}

	private class SellParam : SnsId
	{
		[Index(0)]
		public int[] closet_list;

		public SellParam(int[] list)
		{
			closet_list = list;
		}
	}

	private class ItemsParam
	{
		[Index(0)]
		public int[] item_list;

		public ItemsParam(int[] list)
		{
			item_list = list;
		}
	}

	private static HouseAvatarManager instance = new HouseAvatarManager();

	private List<HouseArea> HouseAreaMaster;

	private List<HouseCategory> HouseCategoryMaster;

	private HouseAvatarItem HouseAvatarItem;

	private int actionType;

	/// <summary>キャラの行動（chara_action）</summary>
	public enum HouseAvatarActionType
	{
		SITDOWN = 1,	// 座っている
	}

	/// <summary>
	/// Defaults used until SetItems reads house_avatar_sell_rate and dia_use from the item
	/// response.
	/// </summary>
	private float avatarSellRate = 1f;

	private int diaUseCount = 2;

	private int houseClosetEffectCount = 1;

	public static HouseAvatarManager I => instance;

	private HouseAvatarManager()
	{
	}

	public static HouseAvatarManager GetInstance()
	{
		return instance;
	}

	public float GetAvatarSellRate()
	{
		return avatarSellRate;
	}

	public int DiaUseCount()
	{
		return diaUseCount;
	}

	public int HouseClosetEffectCount()
	{
		return houseClosetEffectCount;
	}

	public int GetActionType()
	{
		return actionType;
	}

	public static void CreateHouseAvatar(ApiRequest request)
	{
		// Queues the create call for the saved user id, with empty telop and comment.
		request.AddPreRequest("/avatar/house/create", new CreateParam(SaveData.I.UserID, string.Empty, string.Empty));
	}

	public static void SetHouseAvatar(JsonData data)
	{
		// A non-zero result throws with error_msg appended. On success, the url of the data object
		// becomes the saved user's AvatarUrl, and nothing changes when there is no data object.
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("house avatar create request is failed." + data["error_msg"].ToString());
		}
		UserStatus userStatus = UserStatusManager.I.FindUserStatus(SaveData.I.UserID);
		if (data.TryGetValue("data", out data))
		{
			userStatus.houseAvatar.AvatarUrl = Utility.JsonToString("url", data, string.Empty);
		}
	}

	public static void RequestItems(ApiRequest request, int sns_id)
	{
		request.AddPreRequest("/avatar/house/closet_item_get", new SnsId(sns_id));
	}

	public void SetItems(object @params, JsonData data)
	{
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("house avatar item request is failed.");
		}
		if (data.TryGetValue("house_avatar_sell_rate", out JsonData item))
		{
			avatarSellRate = float.Parse(item.ToString());
		}
		if (data.TryGetValue("dia_use", out JsonData item2))
		{
			diaUseCount = Utility.JsonToInt("use_count", item2, string.Empty);
			houseClosetEffectCount = Utility.JsonToInt("effect_count", item2, string.Empty);
		}
		actionType = (int)data["chara_action"];
		if (!data.TryGetValue("data", out data))
		{
			return;
		}
		SnsId snsId = (SnsId)@params;
		UserStatus userStatus = UserStatusManager.I.FindUserStatus(snsId.sns_id);
		// The list is cleared before the type check. A None data value leaves an empty closet
		// list, and any type other than array or None throws after the list has already been
		// emptied.
		userStatus.houseAvatar.closets.Clear();
		switch (data.GetJsonType())
		{
		case JsonType.Array:
			Utility.JsonToList(userStatus.houseAvatar.closets, data);
			break;
		case JsonType.None:
			break;
		default:
			throw new Exception("house avatar item request is failed.");
		}
	}

	public static void RequestItemPuton(ApiRequest request, int[] closetId, int[] layerId, int[] reverseFlag)
	{
		request.AddPreRequest("/avatar/house/closet_item_puton", new PutParam(closetId, layerId, reverseFlag));
	}

	public static void RequestBaseItemPuton(ApiRequest request, int[] itemId, int[] layerId, int[] reverseFlag)
	{
		request.AddPreRequest("/avatar/house/item_puton", new PutParam(itemId, layerId, reverseFlag));
	}

	/// <summary>
	/// Reuses PutParam with null layer and reverse arrays, which JsonExporter leaves out.
	/// </summary>
	public static void RequestItemPutoff(ApiRequest request, params int[] closetId)
	{
		request.AddPreRequest("/avatar/house/closet_item_putoff", new PutParam(closetId, null, null));
	}

	public static void GetHouseArea(ApiRequest request)
	{
		request.AddPreRequest("/avatar/house/house_area_get", null);
	}

	public void RegistHouseAreaMaster(JsonData data)
	{
		// A missing or non-array data block throws before the old list is touched; the list is
		// then refilled in place.
		if (data == null || (int)data["result"] != 0 || !data.TryGetValue("data", out data) || !data.IsArray)
		{
			throw new Exception("invalid house area json.");
		}
		if (HouseAreaMaster == null)
		{
			HouseAreaMaster = new List<HouseArea>();
		}
		else
		{
			HouseAreaMaster.Clear();
		}
		Utility.JsonToList(HouseAreaMaster, data);
	}

	public static void GetHouseCategory(ApiRequest request)
	{
		// Sends a fixed parent_item_category_id of 0.
		request.AddPreRequest("/avatar/house/category_get", new Dictionary<string, uint>
		{
			{
				"parent_item_category_id",
				0u
			}
		});
	}

	public void RegistHouseCategoryMaster(JsonData data)
	{
		if (data == null || (int)data["result"] != 0 || !data.TryGetValue("data", out data) || !data.IsArray)
		{
			throw new Exception("invalid house category json.");
		}
		if (HouseCategoryMaster == null)
		{
			HouseCategoryMaster = new List<HouseCategory>();
		}
		else
		{
			HouseCategoryMaster.Clear();
		}
		Utility.JsonToList(HouseCategoryMaster, data);
	}

	public static void GetHouseCategoryItemGet(ApiRequest request, int[] list)
	{
		request.AddPreRequest("/avatar/house/item_info_get", new ItemsParam(list));
	}

	public void RegistHouseCategoryItemMaster(JsonData data)
	{
		// Unlike the area and category masters, the data block is not checked to be an array here.
		if (data == null || (int)data["result"] != 0 || !data.TryGetValue("data", out data))
		{
			throw new Exception("invalid house category item json.");
		}
		if (HouseAvatarItem == null)
		{
			HouseAvatarItem = new HouseAvatarItem();
		}
		else
		{
			HouseAvatarItem.items.Clear();
		}
		Utility.JsonToList(HouseAvatarItem.items, data);
	}

	public static void RequestItemSell(ApiRequest request, int[] closetlist)
	{
		request.AddPreRequest("/avatar/house/closet_item_sell", new SellParam(closetlist));
	}

	public void SetResultSell(JsonData data)
	{
		// Only checks the result; it stores nothing.
		if (data == null || (int)data["result"] != 0)
		{
			throw new Exception("house avatar sell request is failed." + data["error_msg"].ToString());
		}
	}

	public HouseAvatarItem GetHouseAvatarItem()
	{
		return HouseAvatarItem;
	}

	public HouseAvatar.Closet GetClosetItem(int sns_id, int closetItemId)
	{
		UserStatus userStatus = UserStatusManager.I.FindUserStatus(sns_id);
		// Returns the first closet with a matching CLOSET_ID, or null when none matches or the
		// list is null.
		if (userStatus.houseAvatar.closets != null)
		{
			foreach (HouseAvatar.Closet closet in userStatus.houseAvatar.closets)
			{
				if (closet.CLOSET_ID == closetItemId)
				{
					return closet;
				}
			}
		}
		return null;
	}

	public HouseAvatar.Closet GetClosetItemInItemId(int sns_id, int ItemId)
	{
		UserStatus userStatus = UserStatusManager.I.FindUserStatus(sns_id);
		if (userStatus.houseAvatar.closets != null)
		{
			foreach (HouseAvatar.Closet closet in userStatus.houseAvatar.closets)
			{
				if (closet.ITEM_ID == ItemId)
				{
					return closet;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// For each requested layer, adds at most one closet: the first one in closet order that has
	/// SET_FLAG 1 on that layer. The result follows layerInfo order and can be shorter than it. For
	/// example, layers [2, 5] where only layer 5 has a set closet give a single entry.
	/// </summary>
	public List<HouseAvatar.Closet> findClosetItem(int sns_id, HouseLayerInfo.Layer[] layerInfo)
	{
		List<HouseAvatar.Closet> list = new List<HouseAvatar.Closet>();
		UserStatus userStatus = UserStatusManager.I.FindUserStatus(sns_id);
		if (userStatus.houseAvatar.closets == null)
		{
			return list;
		}
		int num = layerInfo.Length;
		for (int i = 0; i < num; i++)
		{
			foreach (HouseAvatar.Closet closet in userStatus.houseAvatar.closets)
			{
				if (closet.SET_FLAG == 1 && closet.LAYER_ID == (int)layerInfo[i])
				{
					list.Add(closet);
					break;
				}
			}
		}
		return list;
	}

	/// <summary>
	/// The same first-match search per key, but by ITEM_ID and without the SET_FLAG check; a
	/// repeated id in itemItemIds adds the same closet twice.
	/// </summary>
	public List<HouseAvatar.Closet> findClosetItem(int sns_id, int[] itemItemIds)
	{
		List<HouseAvatar.Closet> list = new List<HouseAvatar.Closet>();
		UserStatus userStatus = UserStatusManager.I.FindUserStatus(sns_id);
		if (userStatus.houseAvatar.closets == null)
		{
			return list;
		}
		int num = itemItemIds.Length;
		for (int i = 0; i < num; i++)
		{
			foreach (HouseAvatar.Closet closet in userStatus.houseAvatar.closets)
			{
				if (closet.ITEM_ID == itemItemIds[i])
				{
					list.Add(closet);
					break;
				}
			}
		}
		return list;
	}

	/// <summary>
	/// True when itemId appears in the initial house avatar list of any character in
	/// CharacterDataManager.
	/// </summary>
	public bool CheckBaseItem(int itemId)
	{
		foreach (CharacterData data in CharacterDataManager.I.Datas)
		{
			int[] initHouseAvatar = data.GetInitHouseAvatar();
			int[] array = initHouseAvatar;
			foreach (int num in array)
			{
				if (num == itemId)
				{
					return true;
				}
			}
		}
		return false;
	}

	public static string GetLayerImageUrl(int itemId, ImageType type)
	{
		// For example, itemId 120 with ImageType.Thumb gives a path ending in
		// house_item_image/120_thumb.png on GameConfig.AVATAR_DOMAIN.
		return string.Format("http://{0}/public_api/house_item_image/{1}_{2}.png", GameConfig.AVATAR_DOMAIN, itemId, type.ToString().ToLower());
	}
}
