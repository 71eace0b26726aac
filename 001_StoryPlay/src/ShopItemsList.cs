/*
 * Shop list that shows one category at a time: ticket products, set items, closet extensions or
 * interior-storage extensions, chosen by sortType from the pull-down. InitItemList rebuilds the
 * grid through the base, sets the page count from the category's item count and fills the current
 * page. The three in-game categories create their boxes at once. The ticket category first asks
 * the billing service for product details of the page's codes, then builds its boxes in
 * GotProductsInfo when they arrive, so the blocker and timer end there instead. Every box's button
 * events are passed on through the base class events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopItemsList : ShopItemListBase
{
	//=========================================================================
	// Objects
	//-------------------------------------------------
	public	PullDownMenu					pullDownMenu;
	/// <summary>
	/// Selected category. GetItemList and SortItemCount both switch on it, so they must agree on
	/// its cases.
	/// </summary>
	EShopItemSortType						sortType;

	//=========================================================================
	// Variables & Properties
	//-------------------------------------------------
	public EShopItemSortType SortType
	{
		get { return sortType; }
		set {
			sortType = value;
			// The setter also updates the pull-down's shown text, whereas the pull-down callback
			// writes the field directly.
			pullDownMenu.onSelectedText((int)value);
		}
	}
	
	//-------------------------------------------------
	public override void InitItemList()
	{
		//デバッグ機能//
		PerformanceKey		= "ItemsList";
		StartTimer();
		// The blocker stays up until the page is built, which for tickets means until the billing
		// callback runs.
		ShowBlocker();
		// ここから//
		base.InitItemList();

		int itemCount	=	SortItemCount();
		// PageMax is the last page's 0-based index at ten rows per page: 21 to 30 items give 2, and
		// 10 or fewer give 0 and hide the page buttons.
		PageMax			=	(itemCount - 1) / ShopConfig.SHOP_PAGE_ITEM_MAX;

		CreateItemList(CurrentPage, itemCount);
	}
	//-------------------------------------------------
	public void CreateItemList(int page, int itemCount)
	{
		List<ShopItem> itemList	=	GetItemList();
		int count		=	SortItemCount();
		int min			=	0;
		int max			=	count;
		// Paging applies only above one page. With ten per page and 25 items, page 2 gives min 20
		// and max 30, and the loop's i<count bound stops at index 24.
		if(count > ShopConfig.SHOP_PAGE_ITEM_MAX)
		{
			min			=	ShopConfig.SHOP_PAGE_ITEM_MAX * page;
			max			=	min + ShopConfig.SHOP_PAGE_ITEM_MAX;
		}
		switch (sortType)
		{
			case EShopItemSortType.ClosetExt:
			case EShopItemSortType.InteriorExt:
			case EShopItemSortType.SetItem:
			{
				for(int i=min; i<max && i<count; i++)
				{
					ShopItem item		=	itemList[i];
					var itemobj			=	GameUtility.GameInstantiate(itemBase, string.Format("item{0:D4}", item.ItemData.ItemId), gridInstacnce.transform, Vector3.zero, Vector3.one);
					itemobj.transform.localEulerAngles = Vector3.zero;
					itemobj.SetActive(true);
					var itemController	= itemobj.GetComponent<ShopItemsController>();
					itemController.SetItem(item);
					// Box events go through the private callbacks to the base-class events, which
					// outer code subscribes to.
					itemController.OnBuyBtnEvent		+= OnBuyBtnCallBack;
					itemController.OnPurchaseBtnEvent	+= OnPurchaseBtnCallBack;
					itemController.OnItemExtBtnEvent	+= OnItemExtBtnCallBack;
					// Dictionary.Add throws on a repeated ItemId, so ids within one page must be
					// unique.
					boxItemList.Add(item.ItemData.ItemId, itemobj);
				}

				// This uses the category's total count, so the no-item text shows only when the
				// whole category is empty.
				SetNoItemText(itemCount <= 0);

				UIGrid	uIGrid		=	gridInstacnce.GetComponent<UIGrid>();
				uIGrid.Reposition();
				uiScrollView.ResetPosition();
				HideBlocker();
				EndTimer();

				break;
			}
			case EShopItemSortType.LovePath:
			{
				ArrayList itemCodelist	=	new ArrayList();
				for(int i=min; i<max && i<count; i++)
				{
					ShopItem item = itemList[i];
					itemCodelist.Add(item.ItemData.ProductCode);
				}
				// The request is asynchronous. Box creation, hiding the blocker and EndTimer
				// happen in GotProductsInfo.
				SOLBENEXBilling.I.GetProductsInfo(itemCodelist, GotProductsInfo);
				break;
			}
		}
	}
	//-------------------------------------------------
	public void GotProductsInfo(List <SOLBENEXUnityPurchaseModel> productsInfoList)
	{
		List<ShopItem> itemList = GetItemList();
		// This matches over the whole ticket list, but only the current page's codes were
		// requested, so boxes appear only for items whose product id came back. Each match also
		// stores the store's purchase model on the item, which ShopItemsController reads for its
		// price.
		foreach(ShopItem item in itemList)
		{
			for(int i=0;i<productsInfoList.Count;i++)
			{
				if(item.ItemData.ProductCode == productsInfoList[i].productID)
				{
					item.PurchaseModel	=	productsInfoList[i];
					var itemobj			=	GameUtility.GameInstantiate(itemBase, string.Format("item{0:D4}", item.ItemData.ItemId), gridInstacnce.transform, Vector3.zero, Vector3.one);
					itemobj.transform.localEulerAngles = Vector3.zero;
					itemobj.SetActive(true);
					var itemController	= itemobj.GetComponent<ShopItemsController>();
					itemController.SetItem(item);
					itemController.OnBuyBtnEvent		+= OnBuyBtnCallBack;
					itemController.OnPurchaseBtnEvent	+= OnPurchaseBtnCallBack;
					itemController.OnItemExtBtnEvent	+= OnItemExtBtnCallBack;
					boxItemList.Add(item.ItemData.ItemId, itemobj);
				}
			}
		}

		int itemCount = SortItemCount();
		SetNoItemText(itemCount <= 0);

		UIGrid	uIGrid		=	gridInstacnce.GetComponent<UIGrid>();
		uIGrid.Reposition();
		uiScrollView.ResetPosition();
		HideBlocker();
		EndTimer();
	}
	//-------------------------------------------------
	public override int GetListCount()
	{
		return	SortItemCount();
	}
	//-------------------------------------------------
	public List<ShopItem> GetItemList()
	{
		switch (sortType)
		{
			case EShopItemSortType.LovePath:	return	ShopManager.I.TicketItems;
			case EShopItemSortType.SetItem:		return	ShopManager.I.SetItems;
			case EShopItemSortType.ClosetExt:	return	ShopManager.I.ClosetItems;
			case EShopItemSortType.InteriorExt:	return	ShopManager.I.WarehouseItem;
			default:
				// Any other sort type fails the assertion. Callers then get null here and 0 from
				// SortItemCount.
				Utility.ASSERT(false);
				return	null;
		}
	}
	//-------------------------------------------------
	public int SortItemCount()
	{
		switch (sortType)
		{
			case EShopItemSortType.LovePath:	return	ShopManager.I.TicketCount;
			case EShopItemSortType.SetItem:		return	ShopManager.I.SetItemCount;
			case EShopItemSortType.ClosetExt:	return	ShopManager.I.ClosetCount;
			case EShopItemSortType.InteriorExt:	return	ShopManager.I.WarehouseCount;

			default:
				Utility.ASSERT(false);
				return	0;
		}
	}
	

	//-------------------------------------------------
	protected override void InitPullDown()
	{
		// This is subscribed inside the base's one-time Init, so the handler is attached once.
		pullDownMenu.onSelectEvent += OnPullDownSelectCallBack;
	}
	//-------------------------------------------------
	// ソートのPullDownメニュー選択
	public void OnPullDownSelectCallBack(int selection)
	{
		sortType = (EShopItemSortType)selection;
		// Switching category resets to the first page before the rebuild.
		CurrentPage = 0;
		InitItemList();
	}
	//-------------------------------------------------
	private void OnPurchaseBtnCallBack(ShopItem item)
	{
		base.PurchaseEvent(item);
	}
	//-------------------------------------------------
	private void OnBuyBtnCallBack(ShopItem item, EShopBuyType type)
	{
		base.BuyBtnEvent(item, type);
	}
	//-------------------------------------------------
	private void OnItemExtBtnCallBack(ShopItem item, EShopBuyType type, int itemNum)
	{
		base.ItemExtBtnEvent(item, type, itemNum);
	}
}
