/*
 * Builds one page of avatar shop entries from the ShopManager list chosen by the current sort
 * type. It clones the item template once per entry under the grid and routes each entry's buy
 * button to the base class buy handler. InitItemList works out the last page index, fills the
 * current page, toggles the empty-list text and repositions the grid and scroll view while the
 * blocker is shown. Count and list are read from separate ShopManager members, so indexing relies
 * on the count never exceeding the list length.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopAvatarItemList: ShopItemListBase
{
	public PullDownMenu pullDownMenu;

	private EShopAvatarSortType sortType;

	/// <summary>
	/// Once InitPullDown has attached a select handler, the setter goes through onSelectedText with
	/// the enum's integer value; before that it only stores the index in selected.
	/// </summary>
	public EShopAvatarSortType SortType
	{
		get { return sortType; }
		set
		{
			sortType = value;
			if (pullDownMenu.onSelectEvent != null)
			{
				pullDownMenu.onSelectedText((int)value);
			}
			else
			{
				pullDownMenu.selected = (int)value;
			}
		}
	}

	public override void InitItemList()
	{
		PerformanceKey = "AvatarList";
		StartTimer();
		ShowBlocker();
		base.InitItemList();

		int sortItemCount = SortItemCount();
		// PageMax is a zero-based last page index. With a page size of 10 and 25 items, (25 - 1) /
		// 10 = 2, giving pages 0 to 2. With no items, -1 / 10 truncates to 0.
		PageMax = (sortItemCount - 1) / ShopConfig.SHOP_PAGE_ITEM_MAX;
		CreateItemList(CurrentPage);

		// アイテムが無いメッセージの表示
		SetNoItemText((sortItemCount <= 0));

		var uiGrid = gridInstacnce.GetComponent<UIGrid>();
		if(uiGrid != null)
		{
			uiGrid.Reposition();
		}
		uiScrollView.ResetPosition();
		HideBlocker();
		EndTimer();
	}

	public void CreateItemList(int page)
	{
		var itemList = GetAvatarItemList();
		var itemCount = SortItemCount();
		int startNumber = 0;
		int endNumber = itemCount;
		// Paging applies only when the items fill more than one page; otherwise the whole list is
		// built whatever page is passed. For example, with 25 items, a page size of 10 and page 2,
		// start is 20 and end is 30, and the loop's i < itemCount clips it to 25.
		if( itemCount > ShopConfig.SHOP_PAGE_ITEM_MAX )
		{
			startNumber = ShopConfig.SHOP_PAGE_ITEM_MAX * page;
			endNumber = startNumber + ShopConfig.SHOP_PAGE_ITEM_MAX;
		}

		var uiPanel = itemListRoot.GetComponent<UIPanel>();
		for( int i=startNumber; i<endNumber && i<itemCount; ++i )
		{
			// The second argument is true only for the interior avatar sort type.
			var shopItem = ShopUtility.createShopItem( itemList[i], sortType == EShopAvatarSortType.InteriorAvatar );

			// Each object is named from its ItemId zero-padded to four digits, so item 42 becomes
			// item0042.
			GameObject obj = GameUtility.GameInstantiate(itemBase, string.Format("item{0:D4}",shopItem.ItemData.ItemId), gridInstacnce.transform, Vector3.zero, Vector3.one);
			obj.transform.localEulerAngles = Vector3.zero;
			obj.SetActive(true);
			ShopAvatarItemController ctrl = obj.GetComponent<ShopAvatarItemController>();

			ctrl.SetItem(shopItem);
			ctrl.OnBuyBtnEvent += OnBuyBtnCallBack;
			ctrl.RootDepth = uiPanel.depth;
			boxItemList.Add(shopItem.ItemData.ItemId,obj);
		}
	}
	public override int GetListCount()
	{
		return SortItemCount();
	}

	public List<AvatarShopItem> GetAvatarItemList()
	{
		switch (sortType)
		{
			case EShopAvatarSortType.MissionAvatar:
				return ShopManager.I.MissionAvatarItems;
			case EShopAvatarSortType.clothes:
				return ShopManager.I.DressAvatarItems;
			case EShopAvatarSortType.HairMake:
				return ShopManager.I.BeautyAvatarItems;
			case EShopAvatarSortType.InteriorAvatar:
				return ShopManager.I.HouseAvatarItems;
			default:
				// An unknown sort type asserts and yields null here and 0 in SortItemCount.
				Utility.ASSERT(false);
				return null;
		}
	}

	public int SortItemCount()
	{
		switch (sortType)
		{
			case EShopAvatarSortType.MissionAvatar:
				return ShopManager.I.MissionAvatarCount;
			case EShopAvatarSortType.clothes:
				return ShopManager.I.DressAvatarCount;
			case EShopAvatarSortType.HairMake:
				return ShopManager.I.BeautyAvatarCount;
			case EShopAvatarSortType.InteriorAvatar:
				return ShopManager.I.HouseAvatarCount;
			default:
				Utility.ASSERT(false);
				return 0;
		}
	}

	protected override void InitPullDown()
	{
		pullDownMenu.onSelectEvent += OnPullDownSelectCallBack;
	}

	public void OnPullDownSelectCallBack(int selection)
	{
		// This writes the field directly rather than through the SortType setter, so it does not
		// push the selection back into the pull-down.
		sortType = (EShopAvatarSortType)selection;
		CurrentPage = 0; // ページは0に
		InitItemList();
	}

	public void OnBuyBtnCallBack(ShopItem item, EShopBuyType type)
	{
		base.BuyBtnEvent( item, type );
	}

}
