/*
 * Lists diamond packs in two steps. CreateItemList collects every pack's product code and asks the
 * billing service for product info. GotProductsInfo, called back with the results, attaches each
 * matching purchase model to its ShopItem and only then creates that pack's entry. Packs the store
 * does not return get no entry, and the grid and scroll view are laid out only inside the
 * callback. The page argument is not used for slicing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopDiaItemList: ShopItemListBase
{
	public override void InitItemList()
	{
		base.InitItemList();
		CreateItemList( CurrentPage);
	}

	public void CreateItemList(int page)
	{
		var itemList = ShopManager.I.DiaItems;
		var itemCount = ShopManager.I.DiaItemCount;
		int startNumber = 0;
		int endNumber = itemCount;

		ArrayList itemProductCodeList = new ArrayList();
		// Start and end span the whole list, so every pack's code is requested.
		for( int i=startNumber; i<endNumber && i<itemCount; ++i )
		{
			var shopItem = itemList[i];
			itemProductCodeList.Add( shopItem.ItemData.ProductCode );
		}
		SOLBENEXBilling.I.GetProductsInfo( itemProductCodeList, GotProductsInfo);
	}

	public void GotProductsInfo(List<SOLBENEXUnityPurchaseModel> productsInfoList)
	{
		var itemList = ShopManager.I.DiaItems;
		
		foreach( var shopItem in itemList)
		{
			for(int j=0; j<productsInfoList.Count; ++j)
			{
				if( shopItem.ItemData.ProductCode == productsInfoList[j].productID )
				{
					shopItem.PurchaseModel = productsInfoList[j];

					GameObject obj = GameUtility.GameInstantiate(itemBase, string.Format("item{0:D4}",shopItem.ItemData.ItemId), gridInstacnce.transform, Vector3.zero, Vector3.one);
					obj.transform.localEulerAngles = Vector3.zero;
					obj.SetActive(true);
					ShopDiaItemController ctrl = obj.GetComponent<ShopDiaItemController>();

					ctrl.SetItem( shopItem );
					ctrl.OnPurchaseBtnEvent += OnPurchaseBtnCallBack;
					boxItemList.Add(shopItem.ItemData.ItemId,obj);
				}
			}
		}
		// アイテムが無いメッセージの表示
		SetNoItemText((ShopManager.I.DiaItemCount <= 0));

		var uiGrid = gridInstacnce.GetComponent<UIGrid>();
		if(uiGrid != null)
		{
			uiGrid.Reposition();
		}
		uiScrollView.ResetPosition();
	}

	public override int GetListCount()
	{
		return ShopManager.I.DiaItemCount;
	}
	
	public void OnPurchaseBtnCallBack( ShopItem item )
	{
		base.PurchaseEvent( item );
	}
}
