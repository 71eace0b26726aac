/*
 * Creates and finds the receipt box popup, turns receipt box entries into gacha item data, and
 * decides which pending entries can be received given the user's avatar and interior slot limits.
 * All three CreateReceiptBox overloads go through CreateReceiptBoxInstance. That method returns
 * any active object that already has the popup name, so a new popup is only built when none is
 * found. IsAvatarReceive, IsInteriorReceive and GetReceiveItemList all read UserManager.I.Me and
 * walk ReceiptBoxManager.I.ReceiptBoxItem in order, filling free slots one entry at a time. The
 * remaining members build result text and small popups for received items.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// プレゼントボックスヘルパー関数.
/// </summary>
public static class ReceiptBoxUtility
{
	//=========================================================================
	//public:
	//=========================================================================
	/// <summary>
	/// プレゼントボックスの作成.
	/// </summary>
	/// <param name="pos">Position.</param>
	public static ReceiptBox CreateReceiptBox( Vector3 pos )
	{
		// Parents the box under the object named "UI Root" at depth 31. Without that root nothing
		// is created and null is returned.
		var root = GameUtility.FindGameObject("UI Root");
		if ( !Utility.VERIFY( root != null ) ) {
			return null;
		}
		var prefab = CreateReceiptBoxInstance( 31, root.transform, pos );
		return prefab.GetComponent<ReceiptBox>();
	}
	/// <summary>
	/// プレゼントボックスの作成.
	/// </summary>
	/// <param name="rootTrans">親Object.</param>
	public static ReceiptBox CreateReceiptBox( Transform rootTrans )
	{
		// Uses the same depth 31 as the position overload but places the box at the parent's local
		// origin. A null parent leaves the box at the scene root.
		var prefab = CreateReceiptBoxInstance( 31, rootTrans, Vector3.zero );
		return prefab.GetComponent<ReceiptBox>();
	}
	/// <summary>
	/// プレゼントボックスの作成.
	/// </summary>
	/// <param name="panelDepth">パネルの深度.</param>
	/// <param name="rootTrans">親Object.</param>
	/// <param name="vecPos">ローカルポジション.</param>
	public static ReceiptBox CreateReceiptBox( int panelDepth, Transform rootTrans, Vector3 vecPos )
	{
		var prefab = CreateReceiptBoxInstance( panelDepth, rootTrans, vecPos );
		return prefab.GetComponent<ReceiptBox>();
	}
	/// <summary>
	/// プレゼントボックスの作成.
	/// </summary>
	/// <param name="panelDepth">パネルの深度.</param>
	/// <param name="rootTrans">親Object.</param>
	/// <param name="vecPos">ローカルポジション.</param>
	public static GameObject CreateReceiptBoxInstance( int panelDepth, Transform rootTrans, Vector3 vecPos )
	{
		// An existing popup is returned unchanged, so the depth, parent and position passed in are
		// ignored when one is already open.
		var finded = FindReceiptBoxInstance();
		if ( finded != null ) {
			return finded;
		}
		
		// The prefab is loaded from a Resources folder by the name "ReceiptBox". Each failure
		// below returns null to the caller.
		var prefab = ( GameObject )Resources.Load( "ReceiptBox" );
		if ( !Utility.VERIFY( prefab != null ) ) {
			return null;
		}
		
		var obj = GameUtility.GameInstantiate( prefab );
		if ( !Utility.VERIFY( obj != null ) ) {
			return null;
		}
		// FindReceiptBoxInstance searches for this fixed name, so renaming the object would let a
		// second box be created.
		obj.name = RECEIPTBOX_POPUP_INSTANCE_NAME;
		if ( rootTrans != null ) {
			obj.transform.parent = rootTrans;
		}
		
		// Position and scale are set after parenting because assigning transform.parent keeps the
		// world transform, which would otherwise carry the parent's scale into the local values.
		obj.transform.localPosition = vecPos;
		obj.transform.localScale = Vector3.one;
		
		var popupPanel = obj.GetComponent<UIPanel>();
		popupPanel.depth = panelDepth;
		
		return obj;
	}
	
	public static GameObject FindReceiptBoxInstance()
	{
		// GameObject.Find only sees active objects, so a hidden box counts as absent.
		return GameObject.Find( RECEIPTBOX_POPUP_INSTANCE_NAME );
	}
	
	/// <summary>
	/// アイテムデータ初期化.
	/// </summary>
	public static GachaManager.ItemData CreateItemTemplate( ReceiptBoxItem item )
	{
		GachaManager.ItemData itemTemplate = new GachaManager.ItemData();
		// Copies the shared fields first. The switch below then overrides the id for the two types
		// that have their own id fields.
		itemTemplate.m_item_id	= item.ItemData.ItemId;
		itemTemplate.category	= ( int )item.ItemData.ItemType;
		itemTemplate.name		= item.ItemData.ItemName;
		itemTemplate.details	= item.ItemData.Detail;
		itemTemplate.image_file_name = item.ItemData.ImageFileName;
		
		switch ( item.ItemData.ItemType ) {
		case Item.EItem.Avatar:
			//特殊なコンバートを設定
			itemTemplate.m_avatar_item_id	= item.ItemData.AvatarItemId;
			// For avatars the id travels in m_avatar_item_id and m_item_id is cleared to 0.
			// Interiors do the same with m_avatar_room_item_id.
			itemTemplate.m_item_id			= 0;
			break;
		case Item.EItem.Interior:
			//特殊なコンバートを設定
			itemTemplate.m_avatar_room_item_id	= item.ItemData.AvatarHouseItemId;
			itemTemplate.m_item_id				= 0;
			break;
		}
		
		return itemTemplate;
	}
	
	/// <summary>
	/// 受け取り可能.
	/// </summary>
	public static bool IsReceiveItem( Item.EItem type )
	{
		// Only avatar and interior items are limited by storage space. Any other type is always
		// receivable.
		if ( type == Item.EItem.Avatar ) {
			return ItemLimitUtility.IsAvatarItemFreeSpace();
		} else if ( type == Item.EItem.Interior ) {
			return ItemLimitUtility.IsHouseAvatarItemFreeSpace();
		}
		return true;
	}
	/// <summary>
	/// 受け取り不可ポップアップを生成
	/// </summary>
	/// <param name="type">アイテムタイプ</param>
	/// <param name="panelDepth">パネル深度</param>
	/// <param name="callback">ポップアップからの操作コールバック</param>
	/// <returns>生成ポップアップの実体</returns>
	public static GameObject ShowNotReceivePopup( Item.EItem type, int panelDepth, ScriptPopupButtonHandler callback )
	{
		//アバター片付けポップアップ
		if( type == Item.EItem.Avatar )
		{
			return LimitPopupUtility.ShowNoneClosetPopup( callback, panelDepth );
		}
		
		//インテリア片付けポップアップ
		else if( type == Item.EItem.Interior )
		{
			return LimitPopupUtility.ShowNoneInteriorPopup( callback, panelDepth );
		}
		
		// Reached only for types other than avatar and interior. After the assertion an empty
		// GameObject is returned, so callers still get an object.
		Utility.ASSERT( false );
		return new GameObject();
	}
	/// <summary>
	/// アバターの空きが足りなければtrueを返す.
	/// </summary>
	/// <param name="limit">受け取り期限切れを加味するか.</param>
	public static bool IsAvatarReceive( bool limit )
	{
		User user = UserManager.I.Me;
		if ( !Utility.VERIFY( user != null ) )	return false;
		
		// Starts from the items already owned and adds one for each pending avatar entry that
		// still fits, so the result depends on the order of the receipt box list. Example: with 99
		// owned, a maximum of 100 and two pending avatars, the first entry raises the count to
		// 100, and the second finds no slot, so the method returns true.
		int arvatar_num = user.AvatarItemCount;
		
		// ユーザーのアバター数を数える
		foreach ( ReceiptBoxItem item in ReceiptBoxManager.I.ReceiptBoxItem ) {
			
			// 期限切れをチェック
			if ( limit && item.ReceiptBoxItemLimit <= 0L ) {
				// When limit is set, entries whose remaining limit is zero or below are skipped
				// and never take a slot.
				continue;
			}
			
			// アバター判定
			if ( item.ItemData.ItemType != Item.EItem.Avatar )	continue;
			Utility.ASSERT( item.ItemData.ItemType == Item.EItem.Avatar );
			
			// 枠に空きは?
			if ( arvatar_num < user.AvatarItemCountMax ) {
				++arvatar_num;
			} else {
				// 空きなし
				return true;
			}
		}
		// Reached when every pending avatar found a slot or the list holds none.
		return false;
	}
	/// <summary>
	/// インテリアの受け取り出来るかチェック.
	/// </summary>
	/// <param name="limit">受け取り期限切れを加味するか.</param>
	public static bool IsInteriorReceive( bool limit )
	{
		User user = UserManager.I.Me;
		if ( !Utility.VERIFY( user != null ) )	return false;
		
		// Runs the same slot simulation as IsAvatarReceive, using the interior count and
		// AvatarRoomItemCountMax. True means at least one pending interior would not fit.
		int house_arvatar_num = user.AvatarRoomItemCount;
		
		// ユーザーのハウスアバター数を数える
		foreach ( ReceiptBoxItem item in ReceiptBoxManager.I.ReceiptBoxItem ) {
			// 期限切れをチェック
			if ( limit && item.ReceiptBoxItemLimit <= 0L ) {
				continue;
			}
			
			// アバター判定
			if ( item.ItemData.ItemType != Item.EItem.Interior )	continue;
			Utility.ASSERT( item.ItemData.ItemType == Item.EItem.Interior );
			
			// 枠に空きは?
			if ( house_arvatar_num < user.AvatarRoomItemCountMax ) {
				++house_arvatar_num;
			} else {
				// 空き無し
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 受け取り可能アイテムのリストを返す.
	/// </summary>
	/// <param name="limit">受け取り期限切れを加味するか.</param>
	/// <returns>ItemId郡</returns>
	public static int[] GetReceiveItemList( bool limit )
	{
		User user = UserManager.I.Me;
		if ( !Utility.VERIFY( user != null ) )	return null;
		
		// Avatar and interior counters are tracked separately, so each type only uses its own
		// slots. Example: with 98 of 100 avatars owned and three pending avatar entries, the first
		// two ids are added and the third is dropped, while other types are always added.
		int arvatar_num = user.AvatarItemCount;
		int house_arvatar_num = user.AvatarRoomItemCount;
		
		List<int> recieveItemIds = new List<int>();
		foreach ( ReceiptBoxItem item in ReceiptBoxManager.I.ReceiptBoxItem ) {
			// 期限切れをチェック
			if ( limit && item.ReceiptBoxItemLimit <= 0L ) {
				continue;
			}
			
			//受け取るアイテムを作成
			switch ( item.ItemData.ItemType ) {
			case Item.EItem.NotType:
			case Item.EItem.Dia:
			case Item.EItem.LovePath:
			case Item.EItem.BattlePoint:
			case Item.EItem.ClosetExt:
			case Item.EItem.InteriorExt:
			case Item.EItem.Item:
			case Item.EItem.HuntItem:
			case Item.EItem.EventItem:
			case Item.EItem.Stamp:
				// The collected ids are ReceiptBoxItemId values, not the ids of the items inside.
				recieveItemIds.Add( item.ReceiptBoxItemId );
				break;
			case Item.EItem.Avatar:
				if ( arvatar_num < user.AvatarItemCountMax ) {
					recieveItemIds.Add( item.ReceiptBoxItemId );
					++arvatar_num;
				}
				break;
			case Item.EItem.Interior:
				if ( house_arvatar_num < user.AvatarRoomItemCountMax ) {
					recieveItemIds.Add( item.ReceiptBoxItemId );
					++house_arvatar_num;
				}
				break;
			case Item.EItem.ChatPoint:
			case Item.EItem.GachaPoint:
			case Item.EItem.LovePoint:
			case Item.EItem.Coin:
				recieveItemIds.Add( item.ReceiptBoxItemId );
				break;
			default:
				// Unknown types trip the assertion but are still added, so they count as
				// receivable.
				Utility.ASSERT( false );//設定されていないアイテムタイプです.
				recieveItemIds.Add( item.ReceiptBoxItemId );
				break;
			}
		}
		
		return recieveItemIds.ToArray();
	}
	
	//=========================================================================
	//private:
	//=========================================================================
	private const string RECEIPTBOX_POPUP_INSTANCE_NAME = "ReceiptBoxPopup";
	/// <summary>
	/// カテゴリのリストと、アイテムのタイプがマッチしているかチェック
	/// </summary>
	/// <param name="category">チェックカテゴリ</param>
	/// <param name="itemType">アイテムのタイプ</param>
	public static bool IsCheckCategory( ReceiptBoxItem.ECategory category, Item.EItem itemType )
	{
		// Category matching relies on the declaration order of Item.EItem. The Item category
		// covers LovePath through EventItem inclusive, and Stamp up to but not including Avatar.
		if ( category == ReceiptBoxItem.ECategory.All ) {
			return true;
		}
		
		switch ( category ) {
		case ReceiptBoxItem.ECategory.Dia:
			return ( itemType == Item.EItem.Dia );
		case ReceiptBoxItem.ECategory.Item:
			return ( Item.EItem.LovePath <= itemType && itemType <= Item.EItem.EventItem ) || 
				   ( Item.EItem.Stamp <= itemType && itemType < Item.EItem.Avatar );
		case ReceiptBoxItem.ECategory.Avatar:
			return ( itemType == Item.EItem.Avatar );
		case ReceiptBoxItem.ECategory.Interior:
			return ( itemType == Item.EItem.Interior );
		}
		
		// Categories not handled in the switch match nothing.
		return false;
	}
	/// <summary>
	/// 受け取ったアイテムの結果テキスト.
	/// </summary>
	/// <returns>結果テキスト.</returns>
	public static string GetItemResultText( ReceiveResult resultParam )
	{
		// The whole text is wrapped in an NGUI color tag that is closed at the end, and each line
		// below wraps its figure in a second color tag.
		string resultText = "[000000]";
		
		int current = 0;
		int value =  0;
		
		// アイテム.
		if ( resultParam.result.get_item_count 	> 0 ) {
			// Count lines show only how many entries were received, and a count of zero or below
			// leaves its line out.
			resultText += string.Format( "アイテム　[E20065]{0}件[-]\n", resultParam.result.get_item_count );
		}
		
		// アバター.
		if ( resultParam.result.get_avatar_count > 0 ) {
			resultText += string.Format( "アバター　[E20065]{0}件[-]\n", resultParam.result.get_avatar_count);
		}
		
		// インテリア倉庫.
		if ( resultParam.result.get_avatar_room_count > 0 ) {
			resultText += string.Format( "インテリア　[E20065]{0}件[-]\n", resultParam.result.get_avatar_room_count );
		}
		
		// ダイヤ.
		if ( resultParam.result.get_exchange_coin > 0 ) {
			// Balance lines show the value before and after the gain. Example: exchange_coin 100
			// and get_exchange_coin 50 give "100 ⇒ 150".
			current	= resultParam.result.exchange_coin;
			value 	= current + resultParam.result.get_exchange_coin;
			resultText += string.Format( "ダイヤ　[E20065]{0} ⇒ {1}[-]\n", resultParam.result.exchange_coin , value );
		}
		
		// コイン.
		if ( resultParam.result.get_appli_point > 0 ) {
			current	= resultParam.result.appli_point;
			value 	= current + resultParam.result.get_appli_point;
			resultText += string.Format( "コイン　[E20065]{0} ⇒ {1}[-]\n", resultParam.result.appli_point, value  );
		}
		
		// ガチャP.
		if ( resultParam.result.get_gacha_point > 0 ) {
			current	= resultParam.result.gacha_point;
			value 	= current + resultParam.result.get_gacha_point;
			resultText += string.Format( "ガチャP　[E20065]{0} ⇒ {1}[-]\n", resultParam.result.gacha_point, value );
		}
		
		// チャットp.
		if ( resultParam.result.get_chat_point > 0 ) {
			current	= resultParam.result.chat_point;
			value 	= current + resultParam.result.get_chat_point;
			resultText += string.Format( "チャットpt　[E20065]{0} ⇒ {1}[-]\n", resultParam.result.chat_point, value );
		}
		
		// ハントポイント.
		if ( resultParam.result.get_hunt_point > 0 ) {
			current	= resultParam.result.hunt_point;
			value 	= current + resultParam.result.get_hunt_point;
			resultText += string.Format( "ハントポイント　[E20065]{0} ⇒ {1}[-]\n", resultParam.result.hunt_point, value );
		}
		
		//クローゼット
		if ( resultParam.result.get_avatar_item_count > 0 ) {
			current	= resultParam.result.avatar_item_count;
			value 	= current + resultParam.result.get_avatar_item_count;
			resultText += string.Format( "クローゼット　[E20065]{0} ⇒ {1}[-]\n", resultParam.result.avatar_item_count, value );
		}
		
		//インテリア倉庫
		if ( resultParam.result.get_avatar_room_item_count > 0 ) {
			current	= resultParam.result.avatar_room_item_count;
			value 	= current + resultParam.result.get_avatar_room_item_count;
			resultText += string.Format( "インテリア倉庫　[E20065]{0} ⇒ {1}[-]\n", resultParam.result.avatar_room_item_count, value );
		}
		
		resultText += "[-]";//テキストカラー戻す
		
		return resultText;
	}
	
	// 選択肢はいイベントアイテムの受取ポップ
	public static GameObject ShowGetEventItem( string name, ScriptPopupButtonHandler callback, int panelDepth = 50 )
	{
		// Builds a small yes/no popup whose body shows the item name in a color tag, followed by a
		// prompt to use it at once. panelDepth defaults to 50 and the close button is enabled.
		CreatePopupParam createPopupParam = new CreatePopupParam();
		createPopupParam.name					=	"eventItemPopup";
		createPopupParam.title					=	string.Empty;
		createPopupParam.body					=	"[e20065]" + name + "[-]\n";
		createPopupParam.body					+=	"[000000]を受け取りました\nすぐに使いますか？[-]";
		createPopupParam.bodyColor				=	ScriptPopupController.TextColor.White;
		createPopupParam.bodyFontSize			=	21;
		createPopupParam.bodySpaceX				=	0;
		createPopupParam.bodySpaceY				=	3;
		createPopupParam.closeBtn				= 	true;// 閉じるボタン有効.
		createPopupParam.callback				=	callback;
		createPopupParam.panelDepth				=	panelDepth;
		createPopupParam.bodyTopAnchorOffset	=	94;
		createPopupParam.bodyBottomAnchor		=	-56;
		
		return PopupUtility.ShowSmallYesNoPopup( createPopupParam );
	}
}
