/*
 * A stamp list cell built on ShopItemBaseController. After the base SetItem it toggles the sale
 * and new markers, sets the name label and starts the icon coroutine. The detail button raises
 * OnDetailBtnEvent with the base class's item.
 */
using UnityEngine;

public class ShopStampItemController : ShopItemBaseController
{
	public delegate void	OnDetailBtnDelegate( ShopItem item );
	public event			OnDetailBtnDelegate OnDetailBtnEvent;
	
	public UILabel 		labels;
	public GameObject	saleDeco	= null;
	public GameObject	newDeco		= null;
	
	private PriceBox.EBtnType			priceType;
	
	public override void SetItem( ShopItem shopitem )
	{
		base.SetItem(shopitem);
		saleDeco.SetActive(shopitem.SaleItem);
		newDeco.SetActive(shopitem.NewItem);
		
		priceType = PriceBox.GetPriceType(shopitem.ItemData.BuyMoney, shopitem.ItemData.BuyDia, shopitem.ItemData.BuyCoin);
		GameUtility.SetLabelText(labels, item.ItemData.ItemName);
		StartCoroutine( OnLoadEndIcon() );
	}
	
	public void OnDetailBtn()
	{
		if( OnDetailBtnEvent != null )
		{
			OnDetailBtnEvent( item );
		}
	}
}
