/*
 * Builds the stamp series list on top of ShopItemListBase. InitItemList times the work, blocks the
 * screen, runs the base setup and creates one cell per StampData. It shows the empty text when the
 * count is zero, repositions the grid and resets the scroll view. Each cell's detail button is
 * routed through OnDetailBtnCallBack, which looks up the series data and opens the detail view
 * through ShopStampTop.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopStampItemList : ShopItemListBase
{
	public ShopStampTop		stampTop;
	
	override public void InitItemList()
	{
		PerformanceKey = "StampList";
		StartTimer();
		ShowBlocker();
		base.InitItemList();
		//GridのX座標を指定の場所まで移動させる。
		gridInstacnce.transform.localPosition = gridObj.transform.localPosition;
		
		// Cells must exist before the grid is repositioned and the scroll view reset below.
		CreateItemList( CurrentPage );
		SetNoItemText( ShopManager.I.StampListCount <= 0 );
		
		UIGrid grid = gridInstacnce.GetComponent<UIGrid>();
		// Without a UIGrid component the cells are left where they were instantiated.
		if (grid != null) {
			grid.Reposition();
		}
		
		uiScrollView.ResetPosition();

		// The blocker and timer end only after the whole list is built.
		HideBlocker();
		EndTimer();
	}
	
	public void CreateItemList( int page )
	{
		List<ShopManager.StampData>	shopList = ShopManager.I.StampDataList;
		
		int dataMax = ShopManager.I.StampListCount;
		int endIndex = dataMax;
		
		int startIndex = 0;
		// startIndex 0 and endIndex dataMax cover entries 0 to StampListCount-1, so StampDataList
		// must hold at least StampListCount entries.
		for( int i = startIndex ;  i < endIndex && i < dataMax ; i++ )
		{
			ShopManager.StampData stampData = shopList[i];
			
			// シリーズ順でスタンプメインテクスチャ名を取得する
			string shopMainTextureName = ShopManager.I.GetSeriesStampMainTextureName( stampData.m_stamp_series_id );
			
			ShopItem shopItem = ShopUtility.createShopItem( stampData, shopMainTextureName );
			
			// The object is named "item" plus the ItemId zero-padded to four digits, e.g. 12
			// becomes item0012.
			GameObject boxItemObj = GameUtility.GameInstantiate(
				itemBase, "item" + string.Format("{0:D4}", shopItem.ItemData.ItemId	), gridInstacnce.transform,new Vector3(0,0,0), Vector3.one);
			boxItemObj.transform.localEulerAngles = Vector3.zero;
			boxItemObj.SetActive(true);
			
			// event登録
			ShopStampItemController controller = boxItemObj.GetComponent<ShopStampItemController>();
			controller.SetItem( shopItem );
			controller.OnDetailBtnEvent += OnDetailBtnCallBack;
			// Cells are registered in boxItemList under their ItemId.
			boxItemList.Add( shopItem.ItemData.ItemId, boxItemObj );
		}
	}
	
	override public int GetListCount()
	{
		return ShopManager.I.StampListCount;
	}
	
	public void OnDetailBtnCallBack( ShopItem item )
	{
		ShopManager.StampData itemData = ShopManager.I.GetStampData( item.ItemData.ItemId );
		// An id with no series data stops here without opening the detail view.
		if( !Utility.VERIFY( itemData != null ) )
		{
			return ;	
		}
		
		stampTop.OnStampDetail( item , itemData );
	}
}
