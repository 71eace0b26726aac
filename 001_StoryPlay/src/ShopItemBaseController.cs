/*
 * Base class for a shop entry's view. SetItem stores the item, clears the icon texture and sprite,
 * shows the money, diamond and coin prices and fetches the icon loader. Subclasses then start
 * OnLoadEndIcon, which waits frame by frame until the loader finishes before loading the item
 * image. Buttons report back through three events: purchase for billed items, buy with the entry's
 * shopType, and item extension with a quantity. Each raise method does nothing when no handler is
 * attached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopItemBaseController : MonoBehaviour
{
	public ShopItem item;
	public EShopBuyType shopType;
	public UITexture uiTexture;
	public UISprite uiSprite;
	protected ItemIconLoader iconLoader;
	public PriceBox priceBox;
	
	public delegate void OnBuyBtnDelegate(ShopItem item,EShopBuyType type);
	public delegate void OnItemExtBtnDelegate(ShopItem item,EShopBuyType type,int itemNum);
	public delegate void OnPurchaseBtnDelegate(ShopItem item);
	
	public event OnPurchaseBtnDelegate OnPurchaseBtnEvent;
	public event OnBuyBtnDelegate OnBuyBtnEvent;
	public event OnItemExtBtnDelegate OnItemExtBtnEvent;

	public virtual void SetItem( ShopItem shopitem )
	{
		item = shopitem;
		// Clearing first stops an entry from showing a previous icon before its own image arrives.
		uiTexture.mainTexture = null;
		uiSprite.spriteName = null;
		priceBox.SetActive( shopitem.ItemData.BuyMoney, shopitem.ItemData.BuyDia, shopitem.ItemData.BuyCoin );
		
		iconLoader = UIUtility.GetItemIconLoader();
		iconLoader.Load(null);
	}
	
	protected virtual System.Collections.IEnumerator OnLoadEndIcon()
	{
		// This needs SetItem to have run, since iconLoader is assigned there.
		while (!iconLoader.IsFinish())
		{
			yield return null;
		}
		List<GachaManager.ItemData> aItemData = new List<GachaManager.ItemData>();
		
		var itemTemplate = ShopUtility.CreateItemTemplateFromShopItem(item);
		// Only items that pass IsEnableItem get an image; the others keep the cleared texture and
		// sprite.
		if( ShopUtility.IsEnableItem(itemTemplate) )
		{
			GachaManager.ItemData data = itemTemplate;
			aItemData.Add(data);
			StartCoroutine(UIUtility.LoadItemImage(aItemData.Count, aItemData.ToArray(),
            new UITexture[]{uiTexture}, new UISprite[]{uiSprite}, iconLoader, null ));
		}
	}
	/// <summary>
	/// The default does nothing, so each subclass decides which event its button raises.
	/// </summary>
	public virtual void OnBuyBtn()
	{
	}
	protected virtual void PurchaseEvent()
	{
		if( OnPurchaseBtnEvent != null )
		{
			OnPurchaseBtnEvent( item );
		}
	}
	protected virtual void BuyBtnEvent()
	{
		if( OnBuyBtnEvent != null )
		{
			OnBuyBtnEvent( item, shopType );
		}
	}
	protected virtual void ItemExtBtnEvent(int itemNum)
	{
		if( OnItemExtBtnEvent != null )
		{
			OnItemExtBtnEvent( item, shopType, itemNum );
		}
	}
}
