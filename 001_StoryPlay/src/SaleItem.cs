/*
 * Describes one sellable closet item: its name, charm, sell price, a count of copies, and whether
 * it is chosen for sale.
 */
using UnityEngine;

public class SaleItem
{
	//可変し価格.
	private int closetItemId;	//ユーザーが所有するクローゼットID
	private int closetId;			//アイテムクローゼット.
	private int sellCoin;			//売却コイン.
	private int charm;				//魅力.
	/// <summary>
	/// BaseNum is the number of copies owned and Num is the number still unsold, so BaseNum minus
	/// Num is how many are selected to sell.
	/// </summary>
	private int baseNum;			//販売最大数.
	private int num;				//現在の販売数
	private ESaleType type;	//売却先
	private bool sellFlag;		//今売却するかのフラグ
	public enum ESaleType	//売却先
	{
		House = 0,
		Closet
	};
	//可変し価格.
	private string itemName = string.Empty; // 売られるアイテム名.
	
	//アイテムクローゼットID.
	public int ClosetItemId
	{
		get { return closetItemId; }
		set { closetItemId = value; }
	}
	public int ClosetId
	{
		get { return closetId; }
		set { closetId = value; }
	}
	
	public int SellCoin
	{
		get { return sellCoin; }
		set { sellCoin = value; }
	}

	public string ItemName
	{
		get { return itemName; }
		set { itemName = value; }
	}
	
	public int Charm
	{
		get { return charm; }
		set { charm = value; }
	}
	
	public int BaseNum
	{
		get { return baseNum; }
		set { baseNum = value; }
	}
	
	public int Num
	{
		get { return num; }
		set { num = value; }
	}

	public ESaleType SaleType
	{
		get { return type; }
		set { type = value; }
	}
	
	public bool SellFlag
	{
		get { return sellFlag; }
		set { sellFlag = value; }
	}
	
	//最大数にリセット
	public void ResetSell()
	{
		// Example: BaseNum 3 and Num 1 means two copies are selected. After this call Num is 3
		// again and the item is unselected.
		num = baseNum;
		sellFlag = false;
	}
}
