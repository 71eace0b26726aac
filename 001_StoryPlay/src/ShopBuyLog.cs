/*
 * Records the item categories that were bought, each one once, in the order of first purchase.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 購入したアイテムカテゴリの記録用。
/// </summary>
public class ShopBuyLog
{
#region メンバ変数
	public List<Item.EItem> buyLog = new List<Item.EItem>();
#endregion

#region メソッド

	public void Clear()
	{
		buyLog.Clear();
	}


	public void Add(Item.EItem type)
	{
		if (!buyLog.Contains(type))
		{
			buyLog.Add(type);
		}
	}

	public int GetCount()
	{
		return buyLog.Count;
	}

	/// <summary>
	/// An out-of-range index asserts with the exception message and returns NotType instead of
	/// throwing.
	/// </summary>
	public Item.EItem Get(int index)
	{
		try
		{
			return buyLog[index];
		}
		catch (System.ArgumentOutOfRangeException e)
		{
			Utility.ASSERT_MESS(false, e.Message.ToString());
		}

		return Item.EItem.NotType;
	}

#endregion
}
