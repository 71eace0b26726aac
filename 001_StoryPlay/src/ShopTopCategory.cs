/*
 * Drives the shop's top page: init shows the banner only when banners exist, then fills the
 * pick-up item and the ranking list. Awake wires the pick-up item's three button events and the
 * ranking list's check event to handlers that re-raise them through this object's own events.
 * Ranking checks become category navigation, with the target list's sort type set first.
 */
using UnityEngine;

public class ShopTopCategory : MonoBehaviour 
{
	public ShopBannerController bannerCtrl;
	public ShopPickUpItemController pickUpItem;
	public ShopRankingItemList rankingList;
	public ShopCategory shopCategory;
	public ShopAvatarItemList avatarList;
	public ShopItemsList itemsList;

	public delegate void OnPurchaseBtnDelegate(ShopItem item);
	public event OnPurchaseBtnDelegate OnPurchaseBtnEvent;
	
	public delegate void OnBuyBtnDelegate(ShopItem item, EShopBuyType type);
	public event OnBuyBtnDelegate OnBuyBtnEvent;

	public delegate void OnItemExtBtnDelegate(ShopItem item, EShopBuyType type, int itemNum);
	public event OnItemExtBtnDelegate OnItemExtBtnEvent;
	
	public void Awake()
	{
		pickUpItem.OnBuyBtnEvent  += OnBuyBtnCallBack;
		pickUpItem.OnPurchaseBtnEvent += OnPurchaseBtnCallBack;
		pickUpItem.OnItemExtBtnEvent += OnItemExtBtnCallBack;
		
		rankingList.OnCheckBtnEvent += OnCheckCategory;
	}
	
	public void init()
	{
		// bannerCtrl.init runs only when the banner count is positive; otherwise the banner object
		// stays hidden.
		if(ShopManager.I.BannerCount > 0)
		{
			bannerCtrl.gameObject.SetActive(true);
			bannerCtrl.init();
		}
		else
		{
			bannerCtrl.gameObject.SetActive(false);
		}
		
		pickUpItem.SetItem( ShopManager.I.PickUpItem );
		rankingList.init();
	}
	
	public void Clear()
	{
		bannerCtrl.gameObject.SetActive(false);
		HideTopCategory();
	}
	
	public void HideTopCategory()
	{
		pickUpItem.HideItem();
		rankingList.initList();
	}
	
	public void OnPurchaseBtnCallBack(ShopItem item)
	{
		if(OnPurchaseBtnEvent != null)
		OnPurchaseBtnEvent(item);
	}
	
	public void OnBuyBtnCallBack(ShopItem item, EShopBuyType type)
	{
		if(OnBuyBtnEvent != null)
			OnBuyBtnEvent(item, type);
	}

	public void OnItemExtBtnCallBack(ShopItem item, EShopBuyType type, int itemNum)
	{
		if(OnItemExtBtnEvent != null)
			OnItemExtBtnEvent(item, type, itemNum);
	}

	/// <summary>
	/// The int is cast to Item.EItem, and any value with no case falls to default and changes
	/// nothing. For item and avatar categories the sort type is assigned before the category button
	/// handler runs, so it is already in place when that handler runs. For example, a LovePath
	/// check sets itemsList.SortType to LovePath and then opens the item category. Dia and Stamp
	/// open their categories without changing any sort type.
	/// </summary>
	public void OnCheckCategory(int itemCategory)
	{
		Item.EItem category = (Item.EItem)itemCategory;
		switch(category)
		{
		case Item.EItem.Dia:	    shopCategory.OnCategoryDiaOnBtn();    break;
		case Item.EItem.LovePath:  
			itemsList.SortType = EShopItemSortType.LovePath;
			shopCategory.OnCategoryItemOnBtn();
			break;
		case Item.EItem.ClosetExt: 
			itemsList.SortType = EShopItemSortType.ClosetExt;
			shopCategory.OnCategoryItemOnBtn();
			break;
		case Item.EItem.InteriorExt: 
			itemsList.SortType = EShopItemSortType.InteriorExt;
			shopCategory.OnCategoryItemOnBtn();
			break;
		case Item.EItem.Item: 
			itemsList.SortType = EShopItemSortType.SetItem;
			shopCategory.OnCategoryItemOnBtn();
			break;
		
		case Item.EItem.Stamp:	    shopCategory.OnCategoryStampOnBtn();    break;
		case Item.EItem.Avatar:    
			avatarList.SortType = EShopAvatarSortType.MissionAvatar;
			shopCategory.OnCategoryAvatarOnBtn();
			break;
		case Item.EItem.Interior:  
			avatarList.SortType = EShopAvatarSortType.InteriorAvatar;
			shopCategory.OnCategoryAvatarOnBtn();
			break;
		default: break;
		}
	}
}
