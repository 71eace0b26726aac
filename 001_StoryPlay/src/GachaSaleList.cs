/*
 * Builds the scrollable list of sale items. InitItemList discards the previous grid and items and
 * creates a fresh grid under itemListRoot. It then adds one SaleItemUI row per entry, lays out the
 * table and resets the scroll position.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaSaleList : MonoBehaviour {
	
	public GameObject itemBase;
	public GameObject itemListRoot;
	public GameObject gridObj;
	GameObject gridInstacnce;
	public UIScrollView uiScrollView;


	Dictionary<int, GameObject> boxItemList = new Dictionary<int, GameObject>();


	/// <summary>
	/// 便利用のボックスリスト
	/// </summary>
	public virtual void InitItemList(List<SaleItem> list){
		ClearList();
		gridInstacnce = GameUtility.GameInstantiate( gridObj, "itemgrid", itemListRoot.transform, Vector3.zero, Vector3.one );
		gridInstacnce.transform.localEulerAngles = Vector3.zero;
		gridInstacnce.SetActive(true);

		int cnt = list.Count;
		for(int i = 0; i < cnt; i++)
		{
			var item = list[i];
			// The name uses the closet id padded to four digits, so id 42 gives "item0042".
			GameObject obj = GameUtility.GameInstantiate( itemBase, string.Format("item{0:D4}", item.ClosetItemId), gridInstacnce.transform, Vector3.zero, Vector3.one );
			obj.transform.localEulerAngles = Vector3.zero;
			obj.SetActive(true);
			
			SaleItemUI insItem = obj.GetComponent<SaleItemUI>();
			insItem.SetItem(item);

			// Only the first object per ClosetItemId is tracked here. A duplicate still appears,
			// and ClearList removes it only by destroying gridInstacnce, the transform it was
			// created under.
			if (!boxItemList.ContainsKey(item.ClosetItemId)) {
				boxItemList.Add(item.ClosetItemId, obj);
			}
		}
		
		var table = gridInstacnce.GetComponent<UITable>();
		if(table != null)
		{
			table.Reposition();
		}

		uiScrollView.ResetPosition();
	}
	
	/// <summary>
	/// 生成済みUIの破棄
	/// ボックスリスト
	/// </summary>
	public void ClearList(){

		foreach (GameObject obj in boxItemList.Values)
		{
			Destroy(obj);
		}
		boxItemList.Clear();
		Destroy(gridInstacnce);
		//prefabを削除
	}
}
