/*
 * Shows a diamond pack. After the base setup it replaces the price box with the store's platform
 * price and marks the purchase as Kakin, then fills the name (cut to 13 characters with "...") and
 * the detail and starts the icon load. Its buy button raises the purchase event.
 */
using UnityEngine;

public class ShopDiaItemController: ShopItemBaseController
{
#region 定数

	public enum EText
	{
		Name = 0,
		Detail,
	}


#endregion

#region メンバ変数

	public UILabel[] labels;

#endregion
	public override void SetItem(ShopItem shopitem)
	{
		base.SetItem( shopitem );
		// The price comes from PurchaseModel and is parsed with int.Parse, so the model must be
		// set before SetItem and its price must be a plain integer string, or parsing throws.
		priceBox.SetActive( PriceBox.EBtnType.Platform, int.Parse(shopitem.PurchaseModel.price));
		shopType = EShopBuyType.Kakin;
		GameUtility.SetLabelText( labels[(int)EText.Name],  item.ItemData.ItemName, 13, "..." );
		GameUtility.SetLabelText( labels[(int)EText.Detail],  item.ItemData.Detail );

		StartCoroutine( OnLoadEndIcon() );
	}

	public override void OnBuyBtn()
	{
		PurchaseEvent();
	}
}
