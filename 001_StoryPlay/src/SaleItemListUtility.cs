/*
 * Turns avatar and house avatar closet entries into SaleItem lists, and turns a player's selection
 * back into closet ids to sell. Entries that are set, base items, or present in the avatar's
 * current edit data are left out. Repeated ITEM_IDs are merged into one SaleItem whose counts grow
 * with each copy. GetSaleViewItem totals a selection, while GetAvatarSaleList and
 * GetHouseAvatarSaleList pick the actual closet ids that the selected counts stand for.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SaleItemListUtility
{
	/// 売却候補リストを生成.
	public static List<SaleItem> createSaleItemList( List<HouseAvatar.Closet> list, float rate )
	{
		int ClosetLength = list.Count;
		List<SaleItem> result = new List<SaleItem>();
		
		for( int i = 0; i < ClosetLength; i++ )
		{
			HouseAvatar.Closet item = list[i];
			// Entries with SET_FLAG 1 and base items are skipped. A repeated ITEM_ID only raises
			// the counts of the existing SaleItem, so the first copy's CLOSET_ID is the one kept.
			if( item.SET_FLAG != 1 && !HouseAvatarManager.I.CheckBaseItem( item.ITEM_ID ) && !IsExistsAdd( result, item.ITEM_ID ) )
			{
				SaleItem sale = CreateSaleItem( item, rate );
				result.Add( sale );
			}
		}
		
		result = HouseCheckPrePutOn( result );//事前に着せる服の檢査.
		return result;
	}

	//売却時の事前に着せる服をチェック
	private static List<SaleItem> HouseCheckPrePutOn( List<SaleItem> list )
	{
		// アバター情報を取得
		var avatarUnit = GameObject.Find( "HouseAvatar" ).GetComponent<HouseAvatarUnit>();
		// Needs an object named "HouseAvatar" with a HouseAvatarUnit in the scene.
		int[] head, face, leftHand, rightHand;
		bool isChange;
		isChange = avatarUnit.GetEditData( out head, out face, out leftHand, out rightHand );

		// Items are removed only when the edit data reports a change and the head array is not
		// empty. Entries are matched by ClosetId against the head values.
		if( isChange && head.Length > 0 )//変更あった場合は売却リストを除外する
		{
			List<int> checkList = new List<int>();
			checkList.AddRange( head );
			
			List<SaleItem> result = new List<SaleItem>();
			foreach( var item in list )
			{
				if( !checkList.Contains( item.ClosetId ) )
				{
					result.Add( item );
				}
			}
			return result;
		}
		
		return list;
	}
	
	
	/// 売却候補リストを生成.
	public static List<SaleItem> createSaleItemList( List<Avatar.Closet> list, float rate )
	{
		int ClosetLength = list.Count;
		List<SaleItem> result = new List<SaleItem>();
		
		//着せ替え事前相談
		int[] head, body;
		var avatarUnit = GameObject.Find( "Avatar" ).GetComponent<AvatarUnit>();
		// Entries whose ITEM_ID appears in the head array of the avatar's edit data are kept out
		// of the sale list.
		avatarUnit.GetEditData( out head, out body );
		List<int> checkList = new List<int>();
		checkList.AddRange( head );
		
		
		for ( int i = 0; i < ClosetLength; i++ ) {
			Avatar.Closet item = list[i];
			
			if ( item.SET_FLAG != 1 && !checkList.Contains( list[i].ITEM_ID ) && !IsExistsAdd( result, item.ITEM_ID ) ) {
				SaleItem sale = CreateSaleItem( item, rate );
				result.Add( sale );
			}
		}
		
		return result;
	}
	
	//売却ビュー算出用
	public static SaleViewCountItem GetSaleViewItem( List<SaleItem> result )
	{
		SaleViewCountItem retResult = new SaleViewCountItem();
		
		int Length = result.Count;
		for( int i = 0; i < Length; i++ )
		{
			if( result[i].SellFlag )
			{
				// The selected copies are BaseNum minus Num. Example: BaseNum 3, Num 1, SellCoin
				// 40 and Charm 100 add 2 to TotalNum, 80 to TotalSellCoin and 200 to TotalCharm.
				int selectNum = result[i].BaseNum - result[i].Num;
				retResult.TotalNum += selectNum;
				retResult.TotalSellCoin += result[i].SellCoin * selectNum;
				retResult.TotalCharm += result[i].Charm * selectNum;
			}
		}
		return retResult;
	}
	
	//売却ビュー算出用アバター
	public static int[] GetAvatarSaleList( List<SaleItem> result, List<Avatar.Closet> closetlist )
	{
		int Length = result.Count;
		List<int> closetIds = new List<int>();
		for( int i = 0; i < Length; i++ )
		{
			if( result[i].SellFlag )
			{
				int sellNum = result[i].BaseNum - result[i].Num;
				Utility.ASSERT( sellNum > 0 );//売却数が0以下は有り得ない.
				// A single copy uses the SaleItem's own ClosetId. More copies take the first
				// sellNum closet ids with SET_FLAG 0 and the same ITEM_ID from closetlist.
				// Example: sellNum 2 with matching closet ids 5, 8 and 9 yields 5 and 8.
				if( sellNum == 1 )
				{
					closetIds.Add( result[i].ClosetId );
				}
				else
				{
					int[] retClosetIdArray = GetSaleListFromItemId( closetlist, result[i].ClosetItemId );
					Utility.ASSERT( retClosetIdArray.Length >= sellNum );
					//売却リストから複製されているアイテムIDの検索
					for( int j = 0; j < sellNum; j++ )
					{
						closetIds.Add( retClosetIdArray[j] );
					}
				}
			}
		}
		return closetIds.ToArray();
	}
	
	//売却ビュー算出用ハウスアバター
	public static int[] GetHouseAvatarSaleList( List<SaleItem> result, List<HouseAvatar.Closet> closetlist )
	{
		int Length = result.Count;
		List<int> closetIds = new List<int>();
		for ( int i = 0; i < Length; i++ ) {
			if( result[i].SellFlag ) {
				int sellNum = result[i].BaseNum - result[i].Num;
				Utility.ASSERT( sellNum > 0 );//売却数が0以下は有り得ない.
				if( sellNum == 1 ) {
					closetIds.Add( result[i].ClosetId );
				}else{
					int[] retClosetIdArray = GetSaleListFromItemId( closetlist, result[i].ClosetItemId );
					Utility.ASSERT( retClosetIdArray.Length >= sellNum );
					//売却リストから複製されているアイテムIDの検索
					for( int j = 0; j < sellNum; j++ ) {
						closetIds.Add( retClosetIdArray[j] );
					}
				}
			}
		}
		return closetIds.ToArray();
	}
	//--------------------------------------------------------------
	//アートボックスの重複してるので重複を取らないようにする
	//--------------------------------------------------------------
	private static int[] GetSaleListFromItemId( List<Avatar.Closet> list, int itemId )
	{
		int Length = list.Count;
		List<int> closetIds = new List<int>();
		for ( int i = 0; i < Length; i++ ) {
			if( list[i].ITEM_ID == itemId ) {
				// Only entries with SET_FLAG 0 are returned, in list order.
				if( list[i].SET_FLAG == 0 ) {
					closetIds.Add( list[i].CLOSET_ID );
				}
			}
		}
		return closetIds.ToArray();
	}
	private static int[] GetSaleListFromItemId( List<HouseAvatar.Closet> list, int itemId )
	{
		int Length = list.Count;
		List<int> closetIds = new List<int>();
		for ( int i = 0; i < Length; i++ ) {
			if ( list[i].SET_FLAG == 0 && list[i].ITEM_ID == itemId ) {
				closetIds.Add( list[i].CLOSET_ID );
			}
		}
		return closetIds.ToArray();
	}

	private static bool IsExistsAdd( List<SaleItem> result, int closetItemId )
	{
		int Length = result.Count;
		for( int i = 0; i < Length; i++ )
		{
			if( result[i].ClosetItemId == closetItemId )
			{
				// A match merges the copy: both counts go up by one, and returning true tells the
				// caller not to add a new entry.
				result[i].Num += 1;
				result[i].BaseNum += 1;
				return true;
			}
		}
		return false;
	}
	
	private static SaleItem CreateSaleItem( HouseAvatar.Closet item, float rate )
	{
		SaleItem sale = new SaleItem();
		sale.ItemName	= item.NAME;
		sale.Charm		= item.CHARM;
		sale.ClosetId	= item.CLOSET_ID;
		sale.ClosetItemId = item.ITEM_ID;
		sale.SaleType	= SaleItem.ESaleType.House;
		// The price is charm times rate, truncated toward zero, so charm 99 at rate 0.5 gives 49.
		sale.SellCoin	= (int)( item.CHARM * rate );
		sale.Num		= 1;
		sale.BaseNum	= 1;
		return sale;
	}
	
	private static SaleItem CreateSaleItem( Avatar.Closet item, float rate )
	{
		SaleItem sale = new SaleItem();
		sale.ItemName	= item.NAME;
		sale.Charm		= item.CHARM;
		sale.ClosetId	= item.CLOSET_ID;
		sale.ClosetItemId = item.ITEM_ID;
		sale.SaleType	= SaleItem.ESaleType.Closet;
		sale.SellCoin	= (int)( item.CHARM * rate );
		sale.Num		= 1;
		sale.BaseNum	= 1;
		return sale;
	}
}
