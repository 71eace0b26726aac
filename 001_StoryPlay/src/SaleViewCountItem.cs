/*
 * Holds the units, coins and charm summed over the selected items, as filled by
 * SaleItemListUtility.GetSaleViewItem.
 */
using UnityEngine;

public class SaleViewCountItem
{
	private int totalSellCoin;
	private int totalCharm;
	private int totalNum;
	
	public int TotalSellCoin
	{
		get { return totalSellCoin; }
		set { totalSellCoin = value; }
	}
	
	public int TotalCharm
	{
		get { return totalCharm; }
		set { totalCharm = value; }
	}
	
	public int TotalNum
	{
		get { return totalNum; }
		set { totalNum = value; }
	}
}
