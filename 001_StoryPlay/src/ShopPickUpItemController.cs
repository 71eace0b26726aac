/*
 * Runs one shop pick-up slot, from loading its notice item to handing off a purchase. SetItem
 * stores the notice item and starts the shared icon loader. If the item has a store product code,
 * SetItem first queries the billing singleton for that product. A coroutine waits for the loader
 * to finish, then either hides the slot or shows it, fills the price and labels, and loads the
 * image. The buy button routes by item category to a confirm dialog, an avatar buy popup or a
 * direct purchase, and each path ends by raising one of three events with a ShopItem built from
 * the notice item. priceType (set in SetParam) and extNum and popUpInstance (set when a dialog
 * opens) carry state from display to the dialog callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopPickUpItemController : MonoBehaviour {
	
	/// <summary>
	/// Replaced by SetItem, and its PurchaseModel is filled in when GotProductsInfo finds a
	/// matching store product.
	/// </summary>
	public ShopManager.ShopNotice.NoticeItem	noticeItem;
	public GameObject		itemRoot;
	public UITexture		uiTexture;
	public UISprite			uiSprite;
	public UILabel[]		labels;
	
	/// <summary>
	/// Raised only when priceType is Platform, from OnItemBuy.
	/// </summary>
	public delegate void	OnPurchaseBtnDelegate( ShopItem item );
	public event			OnPurchaseBtnDelegate OnPurchaseBtnEvent;
	
	/// <summary>
	/// Raised for diamond or coin purchases, from OnItemBuy and from the avatar popup callback.
	/// </summary>
	public delegate void	OnBuyBtnDelegate( ShopItem item , EShopBuyType type );
	public event			OnBuyBtnDelegate OnBuyBtnEvent;
	
	/// <summary>
	/// Raised after Yes on an extension dialog, carrying extNum as the unit count.
	/// </summary>
	public delegate void	OnItemExtBtnDelegate( ShopItem item , EShopBuyType type, int itemNum);
	public event			OnItemExtBtnDelegate OnItemExtBtnEvent;
	
	private ItemIconLoader	iconLoader = null;
	
	public PriceBox			priceBox = null;
	/// <summary>
	/// Written by SetParam and read by OnAvatarBuy, OnItemBuy and OnItemExtBtnCallBack, so a buy
	/// press uses whatever SetParam last computed.
	/// </summary>
	private PriceBox.EBtnType			priceType;
	private EShopBuyType		shopType;
	public AvatarBuyPopup buyDiaCoinPopup = null;
	public AvatarBuyPopup buyDiaPopup = null;
	public AvatarBuyPopup buyCoinPopup = null;
	
	/// <summary>
	/// The dialog opened by the last confirm path; each Select callback destroys it whichever
	/// button was pressed.
	/// </summary>
	private GameObject		popUpInstance = null;
	
	/// <summary>
	/// Worked out when an extension dialog opens and passed on when it is confirmed; SetItem resets
	/// it to 0.
	/// </summary>
	private int 			extNum = 0;
	
	// テキスト種別定義
	public enum TextType {
		/// <summary>
		/// The values double as indices into labels, so labels needs at least three entries in
		/// Info, Name, Detail order.
		/// </summary>
		Info = 0,			// 紹介文
		Name,				// 商品名
		Detail,				// 詳細文
	}
	
	public void Start()
	{
		// Stays hidden until OnLoadEndIcon finds the item enabled.
		itemRoot.SetActive(false); 
	}
	
	// アイテムセット
	public void SetItem( ShopManager.ShopNotice.NoticeItem shopitem )
	{
		noticeItem = shopitem;
		extNum = 0;
		// Clearing the texture and sprite keeps the previous item's image from showing while the
		// new one loads.
		uiTexture.mainTexture = null;
		uiSprite.spriteName = null;
		iconLoader = UIUtility.GetItemIconLoader();
		iconLoader.Load();
		
		// With a product code, the icon wait starts only from GotProductsInfo, so the slot appears
		// after both the billing reply and the loader.
		if(!string.IsNullOrEmpty(noticeItem.productCode))
		{
			GetProductInfo();
		}
		else
		{
			StartCoroutine( OnLoadEndIcon() );
		}
	}
	
	private void GetProductInfo()
	{
		ArrayList productIDs = new ArrayList();
		productIDs.Add(noticeItem.productCode);
		
		// The request carries just this one code and names GotProductsInfo as the reply handler.
		SOLBENEXBilling.I.GetProductsInfo(productIDs, GotProductsInfo);
	}
	
	public void GotProductsInfo(List<SOLBENEXUnityPurchaseModel> productsInfoList)
	{
		// Only a model whose productID equals the current code is kept; if none matches,
		// PurchaseModel keeps its earlier value. The icon wait starts either way.
		foreach(SOLBENEXUnityPurchaseModel model in productsInfoList)
		{
			if(model.productID == noticeItem.productCode)
			{
				noticeItem.PurchaseModel = model;
			}
		}
		
		StartCoroutine( OnLoadEndIcon() );
	}
	
	public IEnumerator OnLoadEndIcon()
	{
		// Polls once per frame until the shared loader reports finished.
		while(!iconLoader.IsFinish())
		{
			yield return null;
		}
		
		List<GachaManager.ItemData> aItemData = new List<GachaManager.ItemData>();
		GachaManager.ItemData data = ShopUtility.CreateItemTemplateFromShopItem( noticeItem );
		// A disabled item hides the whole slot and skips SetParam, so priceType keeps its previous
		// value.
		if( ShopUtility.IsEnableItem(data) )
		{
			itemRoot.SetActive(true);
			SetParam();
			aItemData.Add( data );
			// One-element arrays pair this slot's single texture and sprite with the one item.
			StartCoroutine(	UIUtility.LoadItemImage( aItemData.Count, aItemData.ToArray(), new UITexture[]{ uiTexture }, new UISprite[]{ uiSprite }, iconLoader ) );
		}
		else
		{
			itemRoot.SetActive(false);
		}
	}
	
	public void HideItem()
	{
		itemRoot.SetActive(false);
	}
	
	private void SetParam()
	{
		// The same three prices (the parsed store price, diamonds and coins) feed both the display
		// and priceType, so the shown price and the buy route agree.
		priceBox.SetActive(int.Parse(noticeItem.PurchaseModel.price), noticeItem.price.diamond_price, noticeItem.price.coin_price);
		priceType = PriceBox.GetPriceType(int.Parse(noticeItem.PurchaseModel.price), noticeItem.price.diamond_price, noticeItem.price.coin_price);
		GameUtility.SetLabelText(labels[(int)TextType.Info], noticeItem.solicitation_text);
		GameUtility.SetLabelText(labels[(int)TextType.Name], noticeItem.name, 13, "...");
		labels[(int)TextType.Detail].text = string.Empty;
		// A limit of 0 or less leaves the detail label empty; a limit of 3 shows a
		// three-per-person text.
		if(noticeItem.buy_limit_count > 0)
		{
			labels[(int)TextType.Detail].text = "お一人様" + noticeItem.buy_limit_count + "個まで";
		}
	}
	
	public void OnBuyBtn()
	{
		// The category number is cast straight to Item.EItem; any value not listed below does
		// nothing.
		Item.EItem type = (Item.EItem)noticeItem.item_category_type;
		
		switch( type )
		{
			// Diamonds and LovePath skip confirmation and go straight to the purchase event.
			case Item.EItem.Dia:
			case Item.EItem.LovePath:
			{
				OnItemBuy();
				break;
			}
			case Item.EItem.ClosetExt:
			{
				OnClosetExtBuy();
				break;
			}
			case Item.EItem.InteriorExt:
			{
				OnHouseExtBuy();
				break;
			}			
			case Item.EItem.Item:
			{
				OnSetItemBuy();
				break;
			}
			case Item.EItem.Stamp:
			{
				OnStampBuy();
				break;
			}
			case Item.EItem.Avatar:
			case Item.EItem.Interior:
			{
				OnAvatarBuy();
				break;
			}
		}
	}
	
	private void OnClosetExtBuy()
	{
		ShopManager.ItemExtUseParam param = ShopManager.I.ClosetExtParam;
		
		// Stops before opening a dialog when UseCount is not positive, which also keeps the
		// division below away from zero.
		if( !Utility.VERIFY( param.UseCount > 0 ) )
		{
			return ;	
		}
		
		int price = noticeItem.price.diamond_price;
		// Integer division: a diamond price of 30 with UseCount 10 gives extNum 3, and a price of
		// 25 gives 2.
		extNum = price / param.UseCount;		
		popUpInstance = PopupUtility.ShowClosetMaxUpConfirm( price, param.UseCount, param.EffectCount, OnSelectDialog );
	}
	
	private void OnHouseExtBuy()
	{
		ShopManager.ItemExtUseParam param = ShopManager.I.HouseExtParam;
		
		if( !Utility.VERIFY( param.UseCount > 0 ) )
		{
			return ;	
		}
		
		int price = noticeItem.price.diamond_price;
		// Same as the closet path, but reads HouseExtParam and opens the interior-storage dialog.
		extNum = price / param.UseCount;		
		popUpInstance = PopupUtility.ShowInteriorMaxUpConfirm( price, param.UseCount, param.EffectCount, OnSelectDialog );
	}
	
	/// <summary>
	/// 汎用スクリプト決定確認コールバック
	/// </summary>
	public void OnSelectDialog( ScriptPopupButton button )
	{
		// Only Yes raises the extension event; the dialog is destroyed for any button.
		if(button == ScriptPopupButton.Yes)
		{
			OnItemExtBtnCallBack(extNum);
		}
		Destroy(popUpInstance);
		
	}
	
	private void OnSetItemBuy()
	{
		int price = noticeItem.price.diamond_price;
		// The text shows the diamond price, but confirming goes through OnItemBuy, which picks the
		// event from priceType.
		string message = "[000000]ダイヤ" + price.ToString() + "個でセットを\n購入しますか？" ;
		popUpInstance = PopupUtility.ShowGeneralSmallPopup( message , OnSelectSetItemDialog, ScriptPopupController.ButtonLayout.YesNo, 70 );
	}
	
	/// <summary>
	/// 汎用スクリプト決定確認コールバック
	/// </summary>
	public void OnSelectSetItemDialog( ScriptPopupButton button )
	{
		if(button == ScriptPopupButton.Yes)
		{
			OnItemBuy();
		}
		Destroy(popUpInstance);
		
	}
	
	public void OnStampBuy()
	{
		int price = noticeItem.price.diamond_price;
		string message = "[000000]ダイヤ" + price.ToString() + "個でスタンプを\n購入しますか？" ;
		popUpInstance = PopupUtility.ShowGeneralSmallPopup( message , OnSelectStampDialog, ScriptPopupController.ButtonLayout.YesNo, 70 );
		
	}
	/// <summary>
	/// 汎用スクリプト決定確認コールバック
	/// </summary>
	public void OnSelectStampDialog( ScriptPopupButton button )
	{
		if(button == ScriptPopupButton.Yes)
		{
			OnItemBuy();
		}
		Destroy(popUpInstance);
		
	}
	
	public void OnAvatarBuy()
	{		
		ShopItem shopItem = ShopUtility.createShopItem( noticeItem );
		
		// priceType chooses which of the three popups opens; Platform or any other type opens
		// none. The last SetText argument is true only for interior items.
		if( priceType == PriceBox.EBtnType.DiaCoin)
		{
			buyDiaCoinPopup.OnBtnEvent += OnDiaCoinBtnCallBack;
			buyDiaCoinPopup.SetText(
				shopItem.ItemData.ItemName, 
				shopItem.Charm, 
				shopItem.Num, 
				shopItem.ItemData.BuyDia, 
				shopItem.ItemData.BuyCoin, 
				shopItem.ItemData.ItemId,
				(shopItem.ItemData.ItemType == Item.EItem.Interior) ? true : false );
			buyDiaCoinPopup.Open();
		}
		else if( priceType == PriceBox.EBtnType.DiaBox)
		{
			buyDiaPopup.OnBtnEvent += OnDiaCoinBtnCallBack;
			buyDiaPopup.SetText(
				shopItem.ItemData.ItemName, 
				shopItem.Charm, 
				shopItem.Num, 
				shopItem.ItemData.BuyDia, 
				shopItem.ItemData.BuyCoin, 
				shopItem.ItemData.ItemId,
				(shopItem.ItemData.ItemType == Item.EItem.Interior) ? true : false );
			buyDiaPopup.Open();
		}
		else if( priceType == PriceBox.EBtnType.Coin)
		{
			buyCoinPopup.OnBtnEvent += OnDiaCoinBtnCallBack;
			buyCoinPopup.SetText(
				shopItem.ItemData.ItemName, 
				shopItem.Charm, 
				shopItem.Num, 
				shopItem.ItemData.BuyDia, 
				shopItem.ItemData.BuyCoin, 
				shopItem.ItemData.ItemId,
				(shopItem.ItemData.ItemType == Item.EItem.Interior) ? true : false );
			buyCoinPopup.Open();
		}
	}
	
	/// <summary>
	/// ダイヤ・コイン購入決定コールバック
	/// </summary>
	public void OnDiaCoinBtnCallBack( int itemId, AvatarBuyPopup.EType type )
	{
		// Only BuyCoin and BuyDia raise OnBuyBtnEvent; the ShopItem is rebuilt from noticeItem
		// rather than looked up by itemId.
		if( type == AvatarBuyPopup.EType.BuyCoin )
		{
			shopType = EShopBuyType.Coin;
			if( OnBuyBtnEvent != null )
			{
				OnBuyBtnEvent( ShopUtility.createShopItem( noticeItem ), shopType);
			}
		}
		else if( type == AvatarBuyPopup.EType.BuyDia )
		{
			shopType = EShopBuyType.Dia;
			if( OnBuyBtnEvent != null )
			{
				OnBuyBtnEvent( ShopUtility.createShopItem( noticeItem ), shopType );
			}
		}
	}
	
	private void OnItemBuy()
	{
		// The platform price leads to the real-money purchase event.
		if( priceType == PriceBox.EBtnType.Platform )
		{
			// A Platform price sets shopType to Kakin and raises the purchase event rather than
			// the buy event.
			shopType = EShopBuyType.Kakin;
			if( OnPurchaseBtnEvent != null )
			{
				OnPurchaseBtnEvent( ShopUtility.createShopItem( noticeItem ) );
			}
		} else
		{
			// Any price type other than Coin, including DiaCoin, is treated as a diamond purchase.
			shopType = ( priceType == PriceBox.EBtnType.Coin )? EShopBuyType.Coin: EShopBuyType.Dia ;
			if( OnBuyBtnEvent != null )
			{
				OnBuyBtnEvent( ShopUtility.createShopItem(noticeItem), shopType );
			}
		}				
	}
	
	private void OnItemExtBtnCallBack(int itemNum)
	{
		// shopType is updated only when a handler is subscribed.
		if( OnItemExtBtnEvent != null )
		{
			shopType = ( priceType == PriceBox.EBtnType.Coin )? EShopBuyType.Coin: EShopBuyType.Dia ;
			OnItemExtBtnEvent( ShopUtility.createShopItem(noticeItem), shopType, itemNum);
		}
	}
}
