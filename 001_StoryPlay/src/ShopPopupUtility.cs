/*
 * Static helpers that build shop popups from ShopManager and UserManager singleton data and return
 * the created GameObject so callers can keep or destroy it. CreateBuyPopup picks a completion
 * message by item type, and for avatars and interiors also by whether diamonds or coins were paid.
 * ExtBuyItem and OnStorageMaxUpConfirm build the closet or interior-storage extension dialogs.
 * They use closet parameters for Item.EItem.Avatar and house parameters for every other type.
 */
using System;
using UnityEngine;

public static class ShopPopupUtility {
	
	/// <summary>
	/// アイテム購入ポップアップ表示
	/// </summary>
	public static GameObject CreateBuyPopup( ShopItem item, EShopBuyType type )
	{
		// Any combination not matched below, such as an avatar bought with Kakin or an unlisted
		// type, returns null, so callers must allow for no popup.
		if( item.ItemData.ItemType == Item.EItem.Avatar )
		{
			if(  type  == EShopBuyType.Dia )
			{
				return PopupUtility.ShowAutoPopup( " ", "ダイヤでアバターを購入しました" );
			}
			if( type  == EShopBuyType.Coin )
			{
				return PopupUtility.ShowAutoPopup( " ","コインでアバターを購入しました");
			}
		}
		else if( item.ItemData.ItemType == Item.EItem.Interior )
		{
			if( type  == EShopBuyType.Dia )
			{
				return PopupUtility.ShowAutoPopup( " ", "ダイヤでインテリアを購入しました" );
			}
			if( type  == EShopBuyType.Coin )
			{
				return PopupUtility.ShowAutoPopup( " ","コインでインテリアを購入しました");
			}
		}
		else if( item.ItemData.ItemType == Item.EItem.LovePath)
		{
			return PopupUtility.ShowAutoPopup( " ", "ラブパスを購入しました");
		}
		else if( item.ItemData.ItemType == Item.EItem.ClosetExt )
		{
			return PopupUtility.ShowAutoPopup( " ", "クローゼットを拡張しました");
		}
		else if( item.ItemData.ItemType == Item.EItem.InteriorExt )
		{
			return PopupUtility.ShowAutoPopup( " ", "インテリア倉庫を拡張しました");
		}
		else if( item.ItemData.ItemType == Item.EItem.Stamp )
		{
			return PopupUtility.ShowAutoPopup( " ", "スタンプを購入しました");
		}
		else if( item.ItemData.ItemType == Item.EItem.Dia)
		{
			return PopupUtility.ShowAutoPopup( " ", "ダイヤを購入しました");
		}
		else if( item.ItemData.ItemType == Item.EItem.Item)
		{
			// Set items get an OK-button popup with no callback instead of the auto popup.
			return PopupUtility.ShowGeneralSmallPopup("[000000]セットアイテムを購入しました\nセット内のアイテムが\n受取BOXに入りました[-]",null,ScriptPopupController.ButtonLayout.OK,70);
		}
		return null;
	}
	
	/// <summary>
	/// アイテム拡張ポップアップ表示
	/// </summary>
	public static GameObject ExtBuyItem( Item.EItem type, System.Action< ScriptPopupButton , int > act  )
	{
		User userData = UserManager.I.Me;
		
		// Avatar selects closet parameters; every other type, not only Interior, selects house
		// parameters.
		ShopManager.ItemExtUseParam param = ( type == Item.EItem.Avatar )? ShopManager.I.ClosetExtParam: ShopManager.I.HouseExtParam;
		
		//消費アイテム
		int num = param.UseCount;
		
		//拡張されるアイテムの数
		int effect = param.EffectCount;
		
		int unitCost = ( num != 0 ) ? userData.Jewel / num : 0;		
		
		//拡張すると最大何着分になるか・・・(i.e.カウンター）
		int extensionMax = ItemLimitUtility.GetItemExtensionMax( num, effect );
		
		
		//どれ分
		string message01 = ( type == Item.EItem.Avatar )? effect.ToString() + "着分につきダイヤ": effect.ToString() + "個分につきダイヤ"; 
		// With effect 5 and num 10, the two parts read as five slots per ten diamonds consumed,
		// followed by the confirm question.
		string message02 = num.ToString() + "個消費します\n拡張しますか？" ;
				
		
		GameObject obj = PopupUtility.CreateUseItemCustomPopup();
		// The popup object is created first and then filled; Avatar labels it as a closet
		// extension with ClosetExt, anything else as interior storage with InteriorExt.
		if( type == Item.EItem.Avatar )
		{
			PopupUtility.ShowUseItemPopupCustom( obj, act, "クローゼット拡張", Item.EItem.ClosetExt, "消費ダイヤ", extensionMax, 0, num, effect, message01 + message02, null );
		}
		else
		{
			PopupUtility.ShowUseItemPopupCustom( obj, act, "インテリア倉庫拡張", Item.EItem.InteriorExt, "消費ダイヤ", extensionMax, 0, num, effect, message01 + message02, null );
		}
		
		return obj;
	}
	
	//クローゼットあるいはインテリア倉庫の拡張ポップアップ
	public static GameObject OnStorageMaxUpConfirm( int count, Item.EItem type, ScriptPopupButtonHandler callback )
	{
		User userData = UserManager.I.Me;
		
		int num = ( type == Item.EItem.Avatar )? ShopManager.I.ClosetExtParam.UseCount: ShopManager.I.HouseExtParam.UseCount ;
		
		int effect = ( type == Item.EItem.Avatar )? ShopManager.I.ClosetExtParam.EffectCount : ShopManager.I.HouseExtParam.EffectCount;
		
		// Returns null without any popup when the user's Jewel is below one UseCount.
		if( !Utility.VERIFY( userData.Jewel >= num ) )
		{
			return null;
		}
		// count is a diamond total: count 30 with num 10 and effect 5 gives itemnum 3 and
		// itemChange 15, which is shown inside a colour tag.
		int itemnum = (int)(count/num);
		int itemChange =effect * itemnum;
		string message01 = "[000000]ダイヤ" + count.ToString() + "個で";
		string message02 = ""; 
		message02 =( type == Item.EItem.Avatar )? "クローゼットを\n": "インテリア倉庫を\n" ;
		string message022 = "[e20065]"+itemChange.ToString() + (( type == Item.EItem.Avatar )? "着分": "個分")+"[-]" ;
		string message03 = "拡張しますか？" ;
		
		// callback receives the Yes or No button from the popup.
		GameObject result =  PopupUtility.ShowGeneralSmallPopup( message01 + message02 + message022 + message03 , callback, ScriptPopupController.ButtonLayout.YesNo, 70 );
	
		return result;
	}
}
