/*
 * Builds the scrolling list of sale items. It sorts the given SaleItem list, creates one UI object
 * per entry under a newly created grid, and keeps the objects keyed by ClosetItemId for lookup.
 * Each InitItemList call first destroys the previous grid and items.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaleItemList : MonoBehaviour
{
	//一覧で展開されている買い取りアイテムUIリスト.
	private Dictionary<int, GameObject> boxItemList = new Dictionary<int, GameObject>();
	
	//アイテムのベース.
	public GameObject itemBase;
	
	//プレハブを配置する親のトランスフォーム.
	public GameObject itemListRoot;
	
	public GameObject gridObj;
	private GameObject gridInstacnce;
	
	public UIScrollView uiScrollView;
	
	private ESortType sortType = ESortType.None;
	
	public enum ESortType
	{
		None = 0,
		High,
		Low,
		New,
		Old
	}
	
	//値段が高い順
	private static int CompareHigh( SaleItem a, SaleItem b )
	{
		// Sorts by descending charm. List.Sort is not stable, so items with equal charm have no
		// fixed order.
		return b.Charm - a.Charm;
	}
	
	//値段が安い順
	private static int CompareLow( SaleItem a, SaleItem b )
	{
		return a.Charm - b.Charm;
	}
	
	//新しい順
	private static int CompareNew( SaleItem a, SaleItem b )
	{
		// Orders by ClosetId, treating a larger id as newer.
		return b.ClosetId - a.ClosetId;
	}
	
	//古い順
	private static int CompareOld( SaleItem a, SaleItem b )
	{
		return a.ClosetId - b.ClosetId;
	}
	
	//リストのサイズを返す
	public int ItemListCount()
	{
		return boxItemList.Count;
	}
	
	//売却アバターリストの展開開始
	public virtual void InitItemList( ESortType type, List<SaleItem> list, SaleItemUI.OnClickDelegate clickDelegate )
	{
		ClearList();
		
		// A new grid is created on every call, after ClearList has destroyed the old one.
		gridInstacnce = GameUtility.GameInstantiate( gridObj, "itemgrid", itemListRoot.transform, Vector3.zero, Vector3.one );
		gridInstacnce.transform.localEulerAngles = Vector3.zero;
		gridInstacnce.SetActive( true );
		
		//ソート開始
		CreateSortItemList( type, list );
		
		//プレハブに情報をアタッチ.
		var Length = list.Count;
		for( int i = 0; i < Length; i++ )
		{
			SaleItem sale = list[i];
			// Restores Num to BaseNum and clears the sale flag, discarding any earlier selection.
			sale.ResetSell();//最大数をリセット
			
			// Objects are named from ClosetItemId with four digits, so 12 becomes "item0012".
			GameObject obj = GameUtility.GameInstantiate( itemBase, string.Format( "item{0:D4}", sale.ClosetItemId ), gridInstacnce.transform, Vector3.zero, Vector3.one );
			obj.transform.localEulerAngles = Vector3.zero;
			obj.SetActive( true );
			
			var itemUI = obj.GetComponent<SaleItemUI>();
			itemUI.SetItem( sale );
			
			itemUI.clickEvent += clickDelegate;
			
			// When two entries share a ClosetItemId, only the first object is kept for GetItemUI,
			// and the later one still sits in the grid.
			if( !boxItemList.ContainsKey( sale.ClosetItemId ) )
			{
				boxItemList.Add( sale.ClosetItemId, obj );
			}
		}
		
		UITable ui = gridInstacnce.GetComponent<UITable>();
		if( ui != null ) {
			// Repositioning happens once after all items are added, and then the scroll view is
			// reset to its start.
			ui.Reposition();
		}
		uiScrollView.ResetPosition();
	}
	
	//売却展開リストをソート
	public void CreateSortItemList( ESortType type, List<SaleItem> list )
	{
		// Sorts the caller's list in place, so the caller also sees the new order.
		sortType = type;
		switch ( sortType )
		{
			case ESortType.None:
				// No sort type falls back to the highest-charm-first order.
				list.Sort( CompareHigh );//値段が高い順
				break;
			case ESortType.High:
				list.Sort( CompareHigh );//値段が高い順
				break;
			case ESortType.Low:
				list.Sort( CompareLow );//値段が安い順
				break;
			case ESortType.New:
				list.Sort( CompareNew );//新しい順
				break;
			case ESortType.Old:
				list.Sort( CompareOld );//古い順
				break;
		}
	}
	
	//リストからアイテムUI取得
	public SaleItemUI GetItemUI( int closetItemId )
	{
		GameObject res;
		if( boxItemList.TryGetValue( closetItemId, out res ) )
		{
			return res.GetComponent<SaleItemUI>();
		}
		return null;
	}
	
	//リストを削除
	public void ClearList()
	{
		foreach( GameObject obj in boxItemList.Values )
		{
			Destroy( obj );
		}
		
		boxItemList.Clear();
		// Destroying the grid also removes any item objects under it that were never stored in the
		// dictionary.
		Destroy( gridInstacnce );
	}
}
