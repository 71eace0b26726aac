/*
 * Shop entry box that shows one ShopItem and decides what a buy-button press means. SetItem stores
 * the item and derives a price type from either the store purchase model's price or the item's
 * in-game prices. It also clears the pending extension count. OnBuyBtn sends closet extensions,
 * interior-storage extensions and set items to a yes/no popup, whose Yes handler raises the
 * inherited event with diamond payment. Other items raise a platform purchase event or a
 * coin/diamond buy event directly. extNum is computed before a popup opens and read when Yes
 * arrives, so it carries state between those two calls.
 */
using System;
using UnityEngine;

public class ShopItemsController : ShopItemBaseController
{
	public enum EText
	{
		Name,
		Detail,
	}
	
	//-------------------------------------------------
	// Objects
	//-------------------------------------------------
	public UILabel[]					labels;
	
	//-------------------------------------------------
	GameObject							popUpInstance		=		null;
	private PriceBox.EBtnType			priceType;
	private int							extNum				=		0;
	
	//-------------------------------------------------
	// Callbacks
	//-------------------------------------------------
	public override void SetItem(ShopItem shopitem)
	{
		base.SetItem(shopitem);
		if(shopitem.PurchaseModel != null)
		{
			// Platform products use the store's price string, which Int32.Parse needs in integer
			// form; a non-numeric string throws FormatException.
			priceType	= PriceBox.GetPriceType(Int32.Parse(shopitem.PurchaseModel.price), shopitem.ItemData.BuyDia, shopitem.ItemData.BuyCoin);
		}
		else
		{
			priceType	= PriceBox.GetPriceType(shopitem.ItemData.BuyMoney, shopitem.ItemData.BuyDia, shopitem.ItemData.BuyCoin);
		}
		extNum			= 0;
		// These labels read the inherited item field rather than the parameter, so they depend on
		// base.SetItem having run just above.
		GameUtility.SetLabelText(labels[(int)EText.Name], item.ItemData.ItemName, 13, "...");
		GameUtility.SetLabelText(labels[(int)EText.Detail], item.ItemData.Detail);
		StartCoroutine(OnLoadEndIcon());
	}

	//-------------------------------------------------
	// 購入ボタン押したので通知(外部から)
	public override void OnBuyBtn()
	{
		// Item type is checked before priceType, so extensions and set items always go through a
		// confirmation popup, whatever their price type.
		if(item.ItemData.ItemType == Item.EItem.ClosetExt)
		{
			OnClosetExtBuy();
			return;
		}
		
		if(item.ItemData.ItemType == Item.EItem.InteriorExt)
		{
			OnHouseExtBuy();
			return;
		}
		
		if(item.ItemData.ItemType == Item.EItem.Item)
		{
			OnSetItemBuy ();
			return;
		}
		
		if (priceType == PriceBox.EBtnType.Platform)
		{
			shopType = EShopBuyType.Kakin;
			PurchaseEvent();
		}
		else
		{
			// Any non-platform price type other than Coin is treated as a diamond purchase.
			shopType = priceType == PriceBox.EBtnType.Coin ? EShopBuyType.Coin : EShopBuyType.Dia;
			BuyBtnEvent();
		}
	}
	
	//-------------------------------------------------
	// クローゼット拡張チェック
	void OnClosetExtBuy()
	{
		ShopManager.ItemExtUseParam param = ShopManager.I.ClosetExtParam;

		int price = item.ItemData.BuyDia;
		// The diamond price must be a whole multiple of UseCount. If VERIFY returns false, no
		// popup opens and extNum keeps its previous value.
		if(!Utility.VERIFY(price % param.UseCount == 0))
		{
			return;
		}
		// Worked example: a price of 150 with UseCount 50 gives extNum 3. EffectCount 10 then
		// offers 30 slots.
		extNum	= price / param.UseCount;

		int buyCount = param.EffectCount * extNum;
		var descText = "[000000]ダイヤ" + price.ToString() + "個でクローゼットを\n";
		descText += "[e20065]" + buyCount.ToString() + "着分[-]拡張しますか？";
		popUpInstance = PopupUtility.ShowGeneralSmallPopup(descText, OnSelectDialog, ScriptPopupController.ButtonLayout.YesNo, 70);
	}
	
	//-------------------------------------------------
	// インテリア倉庫拡張チェック
	void OnHouseExtBuy()
	{
		ShopManager.ItemExtUseParam param = ShopManager.I.HouseExtParam;

		int price = item.ItemData.BuyDia;
		if(!Utility.VERIFY(price % param.UseCount == 0))
		{
			return;
		}
		extNum	= price / param.UseCount;

		int buyCount = param.EffectCount * extNum;
		var descText = "[000000]ダイヤ" + price.ToString() + "個でインテリア倉庫を\n";
		descText += "[e20065]" + buyCount.ToString() + "個分[-]拡張しますか？";
		popUpInstance = PopupUtility.ShowGeneralSmallPopup(descText, OnSelectDialog, ScriptPopupController.ButtonLayout.YesNo, 70);
	}

	//-------------------------------------------------
	public void OnSelectDialog(ScriptPopupButton button)
	{
		// Only Yes acts, charging diamonds and passing the extNum stored by whichever extension
		// check opened this popup. Any other button raises no event.
		if (button == ScriptPopupButton.Yes)
		{
			shopType = EShopBuyType.Dia;
			ItemExtBtnEvent(extNum);
		}
	}


	//-------------------------------------------------
	// セットアイテムチェック
	private void OnSetItemBuy()
	{
		int price = item.ItemData.BuyDia;
		var descText = "[000000]ダイヤ" + price.ToString() + "個でセットを\n";
		descText += "購入しますか？";
		popUpInstance = PopupUtility.ShowGeneralSmallPopup(descText, OnSelectSetItemDialog, ScriptPopupController.ButtonLayout.YesNo, 70);
	}
	
	//-------------------------------------------------
	public void OnSelectSetItemDialog(ScriptPopupButton button)
	{
		// Set items are confirmed the same way, but raise the buy event rather than the extension
		// event.
		if (button == ScriptPopupButton.Yes)
		{
			shopType = EShopBuyType.Dia;
			BuyBtnEvent();
		}
	}
}
