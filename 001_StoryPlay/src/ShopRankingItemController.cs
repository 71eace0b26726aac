/*
 * Fills one ranking slot from a notice item. SetItem starts the shared icon loader, and a
 * coroutine waits for it, then shows the slot and loads the image only if the item is enabled. The
 * check button passes the item's category number on through OnCheckBtnEvent, which
 * ShopRankingItemList subscribes to.
 */
using UnityEngine;
using System.Collections;

public class ShopRankingItemController : MonoBehaviour
{
	public ShopManager.ShopNotice.NoticeItem	noticeItem;
	public GameObject		itemRoot;
	public UITexture		uiTexture;
	public UISprite			uiSprite;
	
	public delegate void	OnCheckBtnDelegate( int itemCategory );
	public event			OnCheckBtnDelegate OnCheckBtnEvent;
	
	private ItemIconLoader	iconLoader = null;
	
	/// <summary>
	/// アイテムスロット初期化
	/// </summary>
	public void Start()
	{
		// The slot stays hidden until an item is set and found enabled.
		SetEnable(false); 
	}
	
	public void SetEnable( bool enable )
	{
		itemRoot.SetActive(enable); 
	}
	
	/// アイテムセット
	public void SetItem( ShopManager.ShopNotice.NoticeItem shopitem )
	{
		noticeItem = shopitem;
		uiTexture.mainTexture = null;
		uiSprite.spriteName = null;
		iconLoader = UIUtility.GetItemIconLoader();
		iconLoader.Load();
		// There is no product-info step here, so the icon wait starts at once.
		StartCoroutine( OnLoadEndIcon() );
	}
	
	public IEnumerator OnLoadEndIcon()
	{
		while(!iconLoader.IsFinish())
		{
			yield return null;
		}
		
		System.Collections.Generic.List<GachaManager.ItemData> aItemData = new System.Collections.Generic.List<GachaManager.ItemData>();
		GachaManager.ItemData data = ShopUtility.CreateItemTemplateFromShopItem( noticeItem );
		if( ShopUtility.IsEnableItem(data) )
		{
			itemRoot.SetActive(true);
			aItemData.Add( data );
			// CallBackLoadEnd is passed to the image load so the slot is enabled again when
			// loading reports completion.
			StartCoroutine(	UIUtility.LoadItemImage( aItemData.Count, aItemData.ToArray(), new UITexture[]{ uiTexture }, new UISprite[]{ uiSprite }, iconLoader, CallBackLoadEnd ) );
		}
		else
		{
			itemRoot.SetActive(false);
		}
	}
	
	public void CallBackLoadEnd()
	{
		SetEnable(true);
	}

	
	public void OnCheckBtn()
	{
		if( OnCheckBtnEvent != null )
		{
			// Only the category number is passed on, not the notice item.
			OnCheckBtnEvent( noticeItem.item_category_type );
		}
	}
	
}
