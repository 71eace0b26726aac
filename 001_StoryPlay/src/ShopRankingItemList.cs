/*
 * Holds three ranking slots and shows up to three ranking items from ShopManager, placing each one
 * by its rank. Start hides everything and subscribes to each slot's check event, re-raising it as
 * this list's own OnCheckBtnEvent. init resets the slots and title, then fills them.
 */
using UnityEngine;

public class ShopRankingItemList : MonoBehaviour
{
	public enum RankingItem
	{
		Item1 = 0,
		Item2,
		Item3,
		/// <summary>
		/// Num is the slot count, 3, and also the largest accepted number of ranking items.
		/// </summary>
		Num,
	}
	public ShopRankingItemController[]	rankingItemList;
	
	public GameObject			itemTitle;
	
	public delegate void		OnCheckBtnDelegate( int itemCategory );
	public event				OnCheckBtnDelegate OnCheckBtnEvent;
	
	public void Start()
	{
		// 非表示にする
		itemTitle.SetActive(false);
		foreach( ShopRankingItemController rankingItem in rankingItemList )
		{
			rankingItem.SetEnable( false );
			rankingItem.OnCheckBtnEvent += OnCheckBtn;
		}
	}

	/// <summary>
	/// ランキングアイテムの表示
	/// </summary>
	public void init()
	{		
		initList();
		
		//ランキングアイテム数
		System.Collections.Generic.List< ShopManager.ShopNotice.NoticeItem > rankingItemList2 = ShopManager.I.RankingItems;
		int num = rankingItemList2.Count;
		
		// With more than three ranking items, init stops after the reset, leaving every slot and
		// the title hidden.
		if( !Utility.VERIFY( num <= (int)RankingItem.Num ) )
		{
			return;		
		}

		if( num > 0 )
		{
			for ( int i = 0; i < num; ++i)
			{
				// rank is 1-based: rank 1 fills slot 0 and rank 3 fills slot 2, and ranks outside
				// 1 to 3 are skipped. The title is still shown afterwards.
				if( rankingItemList2[i].rank - 1 >= 0 && rankingItemList2[i].rank - 1 <= 2 )
				{
					rankingItemList[rankingItemList2[i].rank - 1 ].SetItem( rankingItemList2[i] );
				}
			}
			// 表示する
			itemTitle.SetActive(true);
		}
	}
	
	private void OnCheckBtn( int itemCategory )
	{
		if( OnCheckBtnEvent != null )
		{
			OnCheckBtnEvent( itemCategory );
		}
	}
	
	public void initList()
	{
		//非表示にする
		itemTitle.SetActive(false);
		foreach (ShopRankingItemController item in rankingItemList)
		{
			item.SetEnable( false );
		}
	}
	
}
