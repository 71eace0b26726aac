/*
 * Builds a scrollable list of stamp items from one stamp series. Each call clears the previous
 * grid and creates a fresh grid under itemListRoot, then adds one item per stamp, keyed by stamp
 * id in boxItemList. After filling, the table layout is recomputed and the scroll view reset, so
 * the new rows start from the top.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopStampList : MonoBehaviour 
{
	public GameObject itemBase;
	public GameObject itemListRoot;
	public GameObject gridObj;
	
	protected GameObject gridInstacnce;
	/// <summary>
	/// Maps m_stamp_id to its row object; ClearList relies on it to destroy every row.
	/// </summary>
	protected Dictionary<int, GameObject> boxItemList = new Dictionary<int, GameObject>();
	
	public UIScrollView uiScrollView;
	
	/* Beginning set to item list */
	public void InitItemList(ShopManager.StampData stampData)
	{
		ClearList();
		
		gridInstacnce = GameUtility.GameInstantiate(gridObj, "itemgrid", itemListRoot.transform, Vector3.zero, Vector3.one);
		gridInstacnce.transform.localEulerAngles = Vector3.zero;
		gridInstacnce.SetActive(true);
		
		int count = stampData.stamp_series_list.Count;
		
		for (int i = 0; i < count; i ++)
		{
			ShopManager.StampData.Stamp stamp = stampData.stamp_series_list[i];
			
			GameObject objInstance = GameUtility.GameInstantiate(itemBase, string.Format("item{0:D4}", stamp.m_stamp_id), gridInstacnce.transform, Vector3.zero, Vector3.one);
			objInstance.transform.localEulerAngles = Vector3.zero;
			objInstance.SetActive(true);

			ShopStampItem itemCntl = objInstance.GetComponent<ShopStampItem>();
			itemCntl.SetStampItem(stamp);
			
			// Add throws if two stamps share an m_stamp_id.
			boxItemList.Add(stamp.m_stamp_id, objInstance);
		}
		
		UITable table = gridInstacnce.GetComponent<UITable>();
		if (table != null)
		{
			table.Reposition();
		}
		
		uiScrollView.ResetPosition();
	}
	
	/* GameObject all destroyed to discard */
	public virtual void ClearList()
	{
		foreach (GameObject obj in boxItemList.Values)
		{
			Destroy(obj);
		}
		
		boxItemList.Clear();
		
		Destroy(gridInstacnce);
	}
}
