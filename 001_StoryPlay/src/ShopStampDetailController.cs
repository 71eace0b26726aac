/*
 * Shows the detail view for one stamp series. SetItem fills the sale and new markers, the price
 * box, the name and detail labels and the stamp list. It then toggles two object groups by whether
 * the user owns any stamp of the series, and loads the icon once the shared loader finishes.
 * Buying asks for confirmation in a yes-no popup and, on Yes, raises OnBuyBtnEvent with the stored
 * ShopItem as a diamond purchase. Cancel hands control back to ShopStampTop.
 */
using UnityEngine;
using System.Collections;

public class ShopStampDetailController : MonoBehaviour {
	
	private ShopItem		stampData;
	public ShopStampTop		stampTop;
	public ShopStampList	stampList;
	
	public delegate void	OnBuyBtnDelegate( ShopItem item, EShopBuyType type );	
	public event			OnBuyBtnDelegate OnBuyBtnEvent;
	
	public UITexture		uiTexture;
	public UISprite			uiSprite;
	
	protected ItemIconLoader	iconLoader = null;
	
	/// <summary>
	/// Indexed by EText, so it needs at least a Name and a Detail entry in that order.
	/// </summary>
	public UILabel[] labels;
	
	public enum	EText {
		Name = 0,
		Detail,
	}
	public GameObject	saleDeco	= null;
	public GameObject	newDeco		= null;
	
	private PriceBox.EBtnType			priceType;
	public PriceBox			priceBox = null;
	
	private GameObject		popUpInstance = null;
	
	public GameObject[]	validGroup;		// スタンプ未所持
	public GameObject[]	invalidGroup;	// スタンプ所持済み
	
	public void SetItem( ShopItem shopitem, ShopManager.StampData stampInfo )
	{
		stampData = shopitem;
		saleDeco.SetActive(shopitem.SaleItem);
		newDeco.SetActive(shopitem.NewItem);
		
		uiTexture.mainTexture = null;
		priceBox.SetActive(shopitem.ItemData.BuyMoney, shopitem.ItemData.BuyDia, shopitem.ItemData.BuyCoin);
		priceType = PriceBox.GetPriceType(shopitem.ItemData.BuyMoney, shopitem.ItemData.BuyDia, shopitem.ItemData.BuyCoin);
		GameUtility.SetLabelText(labels[(int)EText.Name], shopitem.ItemData.ItemName);
		GameUtility.SetLabelText(labels[(int)EText.Detail], shopitem.ItemData.Detail);

		// The stamp list is filled from the series data passed alongside the ShopItem.
		stampList.InitItemList( stampInfo );
		
				
		// スタンプ所持判定 >>> 
		bool isValid = ( UserItemsManager.I.getStampsBySeries( stampData.ItemData.ItemId ).Count == 0 ) ? true : false;
		
		// The series counts as not owned (isValid true) when getStampsBySeries returns an empty
		// list for its ItemId; validGroup and invalidGroup are always set opposite.
		foreach( GameObject obj in validGroup )
		{
			obj.SetActive( isValid );
		}
		foreach( GameObject obj in invalidGroup )
		{
			obj.SetActive( !isValid );
		}
		// スタンプ所持判定 <<<
		
		
		iconLoader = UIUtility.GetItemIconLoader();
		iconLoader.Load();
		StartCoroutine( OnLoadEndIcon() );
	}
	
	protected virtual IEnumerator OnLoadEndIcon()
	{
		while(!iconLoader.IsFinish())
		{
			yield return null;
		}
		
		System.Collections.Generic.List<GachaManager.ItemData> aItemData = new System.Collections.Generic.List<GachaManager.ItemData>();
		GachaManager.ItemData data = ShopUtility.CreateItemTemplateFromShopItem( stampData );
		
		// A disabled item here only skips the image; nothing is hidden.
		if( ShopUtility.IsEnableItem(data) )
		{
			aItemData.Add( data );
			StartCoroutine(	UIUtility.LoadItemImage( aItemData.Count, aItemData.ToArray(), new UITexture[]{ uiTexture }, new UISprite[]{ uiSprite }, iconLoader ) );
		}
	}
	
	public void OnCancelBtn()
	{
		stampTop.OnStampList();
	}
	
	public void OnStampBuy()
	{
		// The shown price and the raised buy type are both diamonds, whatever priceType holds.
		int price = stampData.ItemData.BuyDia;
		string message = "[000000]ダイヤ" + price.ToString() + "個でスタンプを\n購入しますか？" ;
		popUpInstance = PopupUtility.ShowGeneralSmallPopup( message , OnSelectDialog, ScriptPopupController.ButtonLayout.YesNo, 70 );
	}
	
	/// <summary>
	/// 汎用スクリプト決定確認コールバック
	/// </summary>
	public void OnSelectDialog( ScriptPopupButton button )
	{
		// Only Yes raises the buy event.
		if(button == ScriptPopupButton.Yes)
		{
			if( OnBuyBtnEvent != null )
			{
				OnBuyBtnEvent( stampData, EShopBuyType.Dia );
			}
		}
	}
}
