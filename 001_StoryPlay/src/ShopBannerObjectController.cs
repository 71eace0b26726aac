/*
 * Extends banner clicks so that a banner whose transit type is ShopCategory, and whose url parses
 * as an integer, opens the matching shop tab. The integer is read as an Item.EItem value. Item
 * kinds first set the item list's or avatar list's sort type and then open the Item or Avatar
 * category, while Dia and Stamp open their tabs directly. Values with no case do nothing.
 */
using UnityEngine;

public class ShopBannerObjectController : BannerObjectController
{
	public ShopCategory shopCategory;
	public ShopItemsList itemsList;
	public ShopAvatarItemList avatarList;

	public override void OnClick()
	{
		base.OnClick();
		if( bannerObject != null && bannerObject.url != null)
		{
			DebugLogManager.I.DebugLog( bannerObject.url );
			if ( bannerObject.eTransitType == global::Banner.ETransitType.ShopCategory)
			{
				int nItemCategory = 0;
				// A url that is not a plain integer is logged but otherwise ignored.
				if( int.TryParse( bannerObject.url, out nItemCategory ))
				{
					OnCheckCategory( nItemCategory );
				}
			}
		}
	}

	private void OnCheckCategory( int itemCategory )
	{
		Item.EItem eItem = (Item.EItem)itemCategory;

		switch( eItem )
		{
			case Item.EItem.Dia:
				shopCategory.OnCategoryDiaOnBtn();
				break;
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
			case Item.EItem.Stamp:
				shopCategory.OnCategoryStampOnBtn();
				break;
			case Item.EItem.Avatar:
				avatarList.SortType = EShopAvatarSortType.MissionAvatar;
				shopCategory.OnCategoryAvatarOnBtn();
				break;
			case Item.EItem.Interior:
				avatarList.SortType = EShopAvatarSortType.InteriorAvatar;
				shopCategory.OnCategoryAvatarOnBtn();
				break;
		}
	}	
}
