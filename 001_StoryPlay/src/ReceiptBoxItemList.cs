/*
 * Builds the scrollable list of receipt box rows. InitItemList discards the old rows and grid,
 * creates a fresh grid, and adds one controller row per manager item that passes the category
 * filter and the optional deadline filter. Rows are kept by stock id, so GetBoxItemIds returns the
 * ids of the rows currently built.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReceiptBoxItemList : MonoBehaviour {

	public GameObject itemBase;
	public GameObject itemListRoot;
	public GameObject gridObj;
	private GameObject gridInstacnce;
	public UIScrollView uiScrollView;
	/// <summary>
	/// Maps stock id to row object; ClearList destroys every value before emptying it.
	/// </summary>
	private Dictionary<int, GameObject> boxItemList = new Dictionary<int, GameObject>();

	public int ItemListCount(){
		return boxItemList.Count;
	}

	public void InitItemList(
		ReceiptBoxItem.ECategory category, 
		bool viewLimit, 
		ReceiptBoxItemController.OnReceiveBtnDelegate receiveDelegate, 
		ReceiptBoxItemController.OnDeleteConfirmBtnDelegate confirmDelegate, 
		ReceiptBoxItemController.OnSellBtnDelegate sellDelegate){

		ClearList();

		gridInstacnce = GameUtility.GameInstantiate(gridObj, "itemgrid", itemListRoot.transform, Vector3.zero, Vector3.one);
		gridInstacnce.transform.localEulerAngles = Vector3.zero;
		gridInstacnce.SetActive(true);

		foreach(ReceiptBoxItem item in ReceiptBoxManager.I.ReceiptBoxItem){

			// IsCheckCategory decides category membership; then, when viewLimit is set, items
			// whose deadline is zero or less are skipped.
			if (ReceiptBoxUtility.IsCheckCategory(category,item.ItemData.ItemType)){
				//期限付きチェック
				if (viewLimit && item.ReceiptBoxItemLimit <= 0){
					continue;
				}

				// Rows are named from the zero-padded id, so id 42 becomes item0042.
				GameObject itemInstance = GameUtility.GameInstantiate(
					itemBase, 
					string.Format("item{0:D4}",item.ReceiptBoxItemId), 
					gridInstacnce.transform, 
					Vector3.zero, 
					Vector3.one
					);
				itemInstance.transform.localEulerAngles = Vector3.zero;
				itemInstance.SetActive(true);

				ReceiptBoxItemController controller = itemInstance.GetComponent<ReceiptBoxItemController>();
				controller.SetReceiptBoxItem(item);
				controller.OnReceiveBtnEvent += receiveDelegate;
				controller.OnDeleteConfirmEvent += confirmDelegate;
				controller.OnSellBtnEvent += sellDelegate;
				// Ids come from the manager's own dictionary keys, so each id appears once and Add
				// meets no duplicate.
				boxItemList.Add(item.ReceiptBoxItemId, itemInstance);	
			}
		}
		// Runs once after all rows are added so the grid positions the complete set.
		UIGrid grid = gridInstacnce.GetComponent<UIGrid>();
		grid.Reposition();
		uiScrollView.ResetPosition();
	}

	public int[] GetBoxItemIds(){
		int[] itemIds = new int[boxItemList.Count];
		boxItemList.Keys.CopyTo( itemIds , 0 );

		return itemIds;
	}

	public void ClearList(){
		foreach (GameObject obj in boxItemList.Values){
			Destroy(obj);
		}
		boxItemList.Clear();

		Destroy(gridInstacnce);
	}

}
