/*
 * Loads the icon for one stamp in a series list. SetStampItem clears the old texture and starts
 * the shared icon loader, then a coroutine waits for it to finish. It builds an item template from
 * the stamp and loads the image only if that template is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopStampItem : MonoBehaviour {
	
	public UITexture		uiTexture;
	public UISprite			uiSprite;
	private ItemIconLoader	iconLoader = null;
	
	private ShopManager.StampData.Stamp	stampItem = null;
	public void SetStampItem( ShopManager.StampData.Stamp shopitem )
	{
		stampItem = shopitem;
		uiTexture.mainTexture = null;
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
		
		List<GachaManager.ItemData> aItemData = new List<GachaManager.ItemData>();
		GachaManager.ItemData data = ShopUtility.CreateItemTemplateFromStamp( stampItem );
		
		if( ShopUtility.IsEnableItem(data) )
		{
			aItemData.Add( data );
			StartCoroutine(	UIUtility.LoadItemImage( aItemData.Count, aItemData.ToArray(), new UITexture[]{ uiTexture }, new UISprite[]{ uiSprite }, iconLoader ) );
		}
	}
}
