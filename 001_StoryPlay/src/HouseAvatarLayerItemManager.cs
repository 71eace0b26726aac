/*
 * Keeps one HouseAvatarInfo per HouseLayerInfo.Layer value in a singleton map that Init builds
 * when the instance is created. SetLayerItem copies closet entries into their layer's slot,
 * GetHouseAvatarInfo reads a slot, and GetRandomAvatarInfo returns the first empty slot among an
 * area's layers. Reset calls each slot's own Reset, while Init throws the slots away and makes new
 * zeroed ones.
 */
using System;
using System.Collections.Generic;

public class HouseAvatarLayerItemManager
{
	private static HouseAvatarLayerItemManager instance = new HouseAvatarLayerItemManager();

	private Dictionary<HouseLayerInfo.Layer, HouseAvatarInfo> list;

	public static HouseAvatarLayerItemManager I
	{
		get
		{
			if (instance == null)
			{
				instance = new HouseAvatarLayerItemManager();
			}
			return instance;
		}
	}

	private HouseAvatarLayerItemManager()
	{
		list = new Dictionary<HouseLayerInfo.Layer, HouseAvatarInfo>();
		Init();
	}

	public void Dispose()
	{
		if (instance != null)
		{
			instance = null;
		}
	}

	public void Init()
	{
		list.Clear();
		foreach (HouseLayerInfo.Layer value in Enum.GetValues(typeof(HouseLayerInfo.Layer)))
		{
			list.Add(value, new HouseAvatarInfo
			{
				ItemId = 0,
				ClosetId = 0,
				LayerId = 0,
				Reverse = 0
			});
		}
	}

	public void Reset()
	{
		foreach (HouseAvatarInfo value in list.Values)
		{
			value.Reset();
		}
	}

	public void SetLayerItem(List<HouseAvatar.Closet> closets, bool baseOnly = false)
	{
		int count = closets.Count;
		for (int i = 0; i < count; i++)
		{
			HouseAvatar.Closet closet = closets[i];
			// Layer 0 means the closet is on no layer, and baseOnly skips the non-base layers as
			// well; a layer id with no slot in the map fails TryGetValue and is ignored.
			if (closet.LAYER_ID == 0 || (baseOnly && !HouseLayerInfo.IsBaseLayer((HouseLayerInfo.Layer)closet.LAYER_ID)))
			{
				continue;
			}
			if (list.TryGetValue((HouseLayerInfo.Layer)closet.LAYER_ID, out HouseAvatarInfo value))
			{
				value.ItemId = closet.ITEM_ID;
				value.ClosetId = closet.CLOSET_ID;
				value.LayerId = closet.LAYER_ID;
				value.Reverse = closet.REVERSE_FLAG;
			}
		}
	}

	public HouseAvatarInfo GetHouseAvatarInfo(HouseLayerInfo.Layer layer)
	{
		if (list.TryGetValue(layer, out HouseAvatarInfo value))
		{
			return value;
		}
		Utility.ASSERT(false);
		return null;
	}

	public HouseAvatarInfo GetRandomAvatarInfo(HouseLayerInfo.Area areaId)
	{
		IEnumerable<HouseLayerInfo.Layer> list = HouseLayerInfo.AreaIDtoSetLayers(areaId);
		foreach (HouseLayerInfo.Layer item in list)
		{
			HouseAvatarInfo houseAvatarInfo = GetHouseAvatarInfo(item);
			// A slot is free only when both ids are 0; HouseLayer is set so the caller knows which
			// layer it came from.
			if (houseAvatarInfo.ItemId == 0 && houseAvatarInfo.ClosetId == 0)
			{
				houseAvatarInfo.HouseLayer = item;
				return houseAvatarInfo;
			}
		}
		return null;
	}
}
