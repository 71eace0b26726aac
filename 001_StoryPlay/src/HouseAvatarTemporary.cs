/*
 * Keeps two snapshots of per-layer closet choices. SetInitData writes the same values into slot 0
 * and slot 1, and SetEditData changes only slot 1. Each HouseAvatarTempData holds parallel arrays
 * indexed by the numeric Layer value. SetEditData marks a layer as edited when its closet or
 * reverse value differs from slot 0. GetEditData and IsEditData compare the two slots to work out
 * what to put on and what to take off.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HouseAvatarTemporary
{
	public enum ETemp
	{
		Now,
		Edit,
		Num
	}

	public class HouseAvatarTempData
	{
		private int[] itemIds;

		private int[] closetIds;

		private int[] reverseIds;

		private bool[] edits;

		public HouseAvatarTempData()
		{
			IEnumerable<HouseLayerInfo.Layer> values = Utility.GetValues<HouseLayerInfo.Layer>();
			// The arrays hold one more entry than there are Layer values, and each layer's number
			// is used as its index. An index beyond the end is caught below and passed to
			// Utility.ASSERT_EXCEPTION; the write is then skipped, or the getter returns 0 or
			// false.
			int count = values.Count() + 1;
			itemIds = new int[count];
			closetIds = new int[count];
			reverseIds = new int[count];
			edits = new bool[count];
		}

		/// <summary>
		/// Zeroes only the item and closet ids; reverse values and edit flags keep their contents.
		/// </summary>
		public void Clear()
		{
			IEnumerable<HouseLayerInfo.Layer> values = Utility.GetValues<HouseLayerInfo.Layer>();
			int count = values.Count() + 1;
			itemIds = (from x in Enumerable.Repeat(0, count)
				select x).ToArray();
			closetIds = (from x in Enumerable.Repeat(0, count)
				select x).ToArray();
		}

		public int Count()
		{
			IEnumerable<HouseLayerInfo.Layer> values = Utility.GetValues<HouseLayerInfo.Layer>();
			return values.Count() + 1;
		}

		public void Set(HouseLayerInfo.Layer layerId, int itemId, int closetId, int reverseId, bool edit)
		{
			try
			{
				int num = (int)layerId;
				itemIds[num] = itemId;
				closetIds[num] = closetId;
				reverseIds[num] = reverseId;
				edits[num] = edit;
			}
			catch (IndexOutOfRangeException value)
			{
				Utility.ASSERT_EXCEPTION(value);
			}
		}

		public void SetEnable(HouseLayerInfo.Layer layerId, bool edit)
		{
			try
			{
				int num = (int)layerId;
				edits[num] = edit;
			}
			catch (IndexOutOfRangeException value)
			{
				Utility.ASSERT_EXCEPTION(value);
			}
		}

		public int GetItemId(HouseLayerInfo.Layer layerId)
		{
			try
			{
				int num = (int)layerId;
				return itemIds[num];
			}
			catch (IndexOutOfRangeException value)
			{
				Utility.ASSERT_EXCEPTION(value);
			}
			return 0;
		}

		public int GetClosetId(HouseLayerInfo.Layer layerId)
		{
			try
			{
				int num = (int)layerId;
				return closetIds[num];
			}
			catch (IndexOutOfRangeException value)
			{
				Utility.ASSERT_EXCEPTION(value);
			}
			return 0;
		}

		public int[] GetClosetIds()
		{
			// Returns the internal array itself, so the caller sees later Set calls.
			return closetIds;
		}

		public int GetReverseId(HouseLayerInfo.Layer layerId)
		{
			try
			{
				int num = (int)layerId;
				return reverseIds[num];
			}
			catch (IndexOutOfRangeException value)
			{
				Utility.ASSERT_EXCEPTION(value);
			}
			return 0;
		}

		public bool IsEdit(HouseLayerInfo.Layer layerId)
		{
			try
			{
				int num = (int)layerId;
				return edits[num];
			}
			catch (IndexOutOfRangeException value)
			{
				Utility.ASSERT_EXCEPTION(value);
			}
			return false;
		}
	}

	private HouseAvatarTempData[] avatarTemp;

	public HouseAvatarTemporary()
	{
		avatarTemp = new HouseAvatarTempData[2];
		avatarTemp[0] = new HouseAvatarTempData();
		avatarTemp[1] = new HouseAvatarTempData();
	}

	public void SetInitData(HouseLayerInfo.Layer layerId, int itemId, int closetId, int reverseId)
	{
		avatarTemp[0].Set(layerId, itemId, closetId, reverseId, edit: false);
		avatarTemp[1].Set(layerId, itemId, closetId, reverseId, edit: false);
	}

	public void Clear()
	{
		avatarTemp[0].Clear();
		avatarTemp[1].Clear();
	}

	/// <summary>
	/// The item id is stored but not compared. For example, if slot 0 holds closet 40 with reverse
	/// 0, passing closet 40 with reverse 1 marks the layer edited, and passing closet 40 with
	/// reverse 0 clears the mark.
	/// </summary>
	public void SetEditData(HouseLayerInfo.Layer layerId, int itemId, int closetId, int reverseId)
	{
		int closetId2 = avatarTemp[0].GetClosetId(layerId);
		int reverseId2 = avatarTemp[0].GetReverseId(layerId);
		bool edit = true;
		if (closetId2 == closetId && reverseId2 == reverseId)
		{
			edit = false;
		}
		avatarTemp[1].Set(layerId, itemId, closetId, reverseId, edit);
	}

	/// <summary>
	/// Sets or clears the edit flag directly, and GetEditData treats a set flag as a change even
	/// when the closet ids match.
	/// </summary>
	public void SetEditEnable(HouseLayerInfo.Layer layerId, bool enable)
	{
		avatarTemp[1].SetEnable(layerId, enable);
	}

	public int GetInitItemId(HouseLayerInfo.Layer layerId)
	{
		return avatarTemp[0].GetItemId(layerId);
	}

	public int GetInitClosetId(HouseLayerInfo.Layer layerId)
	{
		return avatarTemp[0].GetClosetId(layerId);
	}

	public int[] GetInitClosetIds()
	{
		return avatarTemp[0].GetClosetIds();
	}

	public int[] GetInitPutOnClosetIds()
	{
		// Collects slot 0's non-zero closet ids in layer order; 0 means no closet on that layer.
		int[] closetIds = avatarTemp[0].GetClosetIds();
		int num = closetIds.Length;
		if (num > 0)
		{
			List<int> list = new List<int>();
			for (int i = 0; i < num; i++)
			{
				if (closetIds[i] != 0)
				{
					list.Add(closetIds[i]);
				}
			}
			return list.ToArray();
		}
		return null;
	}

	/// <summary>
	/// A layer counts as changed when its closet ids differ or slot 1's edit flag is set. When slot
	/// 1's closet is 0, slot 0's closet id goes to putOffClosetIds. Otherwise the closet, layer and
	/// reverse values go into the three put-on arrays at the same position. For example, layer 3
	/// changing from closet 0 to closet 12 with reverse 1 gives [12], [3] and [1]. Arrays with no
	/// entries stay null, and the method returns true when either group is non-empty.
	/// </summary>
	public bool GetEditData(out int[] closetIds, out int[] layerIds, out int[] reverseIds, out int[] putOffClosetIds)
	{
		Utility.ASSERT(avatarTemp[0].Count() == avatarTemp[1].Count());
		closetIds = null;
		layerIds = null;
		reverseIds = null;
		putOffClosetIds = null;
		List<int> list = new List<int>();
		List<int> list2 = new List<int>();
		List<int> list3 = new List<int>();
		List<int> list4 = new List<int>();
		IEnumerable<HouseLayerInfo.Layer> values = Utility.GetValues<HouseLayerInfo.Layer>();
		foreach (HouseLayerInfo.Layer item in values)
		{
			int closetId = avatarTemp[1].GetClosetId(item);
			int closetId2 = avatarTemp[0].GetClosetId(item);
			bool flag = avatarTemp[1].IsEdit(item);
			if (closetId2 != closetId || flag)
			{
				if (closetId == 0)
				{
					list4.Add(closetId2);
					continue;
				}
				list2.Add((int)item);
				list.Add(closetId);
				list3.Add(avatarTemp[1].GetReverseId(item));
			}
		}
		bool result = false;
		if (list2.Count > 0)
		{
			closetIds = list.ToArray();
			layerIds = list2.ToArray();
			reverseIds = list3.ToArray();
			result = true;
		}
		if (list4.Count > 0)
		{
			putOffClosetIds = list4.ToArray();
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Uses the same change test as GetEditData and stops at the first changed layer.
	/// </summary>
	public bool IsEditData()
	{
		IEnumerable<HouseLayerInfo.Layer> values = Utility.GetValues<HouseLayerInfo.Layer>();
		foreach (HouseLayerInfo.Layer item in values)
		{
			int closetId = avatarTemp[1].GetClosetId(item);
			int closetId2 = avatarTemp[0].GetClosetId(item);
			bool flag = avatarTemp[1].IsEdit(item);
			if (closetId2 != closetId || flag)
			{
				return true;
			}
		}
		return false;
	}
}
