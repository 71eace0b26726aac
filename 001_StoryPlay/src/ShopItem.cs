/*
 * Holds one shop entry: the Item definition plus charm, count, sale and new flags, and the billing
 * purchase model that is filled in for store-priced diamond packs. AvatarShopItem adds two
 * read-only fields on top of the house avatar item data.
 */
using UnityEngine;

/// <summary>
/// ショップのアイテム情報用クラス。
/// </summary>
public class ShopItem
{
#region メンバ変数
	private Item itemBase;
	private int charm;
	private int num;
	private bool saleItem;
	private bool newItem;
	private SOLBENEXUnityPurchaseModel purchaseModel;
#endregion

#region メソッド

	public Item ItemData
	{
		get { return itemBase; }
		set { itemBase = value; }
	}

	public int Charm
	{
		get { return charm; }
		set { charm = value; }
	}

	public int Num
	{
		get { return num; }
		set { num = value; }
	}

	public bool SaleItem
	{
		get { return saleItem; }
		set { saleItem = value; }
	}

	public bool NewItem
	{
		get { return newItem; }
		set { newItem = value; }
	}

	public SOLBENEXUnityPurchaseModel PurchaseModel
	{
		get { return purchaseModel; }
		set { purchaseModel = value; }
	}

	/// <summary>
	/// This resets the wrapped Item and the counters and flags but leaves purchaseModel as it is.
	/// It needs itemBase to be set.
	/// </summary>
	public void Clear()
	{
		itemBase.Clear();
		charm = 0;
		num = 0;
		saleItem = false;
		newItem = false;
	}
#endregion
}

/// <summary>
/// ショップのアバターの情報用クラス。
/// </summary>
public class AvatarShopItem : HouseAvatarItem.Items
{
	public readonly int ITEM_COUNT;
	public readonly int EXCHANGE_COIN;
}
