/*
 * Debug list entry for one closet avatar item: SetItem stores the item, and a click writes its
 * fields into the labels. These are indexed by the Text enum, so labels needs at least nine
 * entries in that order.
 */
using UnityEngine;

public class DebugClosetAvatarItem : MonoBehaviour
{
	#region editor param
	public enum Text{
		Id = 0,
		Category,
		Parts,
		Point,
		Charam,
		Option1,
		Option2,
		Name,
		SaleFlag,
	}
	public UILabel[] labels;
	#endregion editor param
	
	AvatarItem.Items itemData;
	public void SetItem(AvatarItem.Items items)
	{
		itemData = items;
	}
	
	public void ViewItem(AvatarItem.Items items)
	{
		// D4 zero-pads to four digits; IDs appear as plain numbers, and the parts ID takes the
		// place of the house view's area.
		labels[(int)Text.Id].text = string.Format("ItemId {0:D4}", items.ITEM_ID);
		labels[(int)Text.Category].text = string.Format("CategoryId {0:D4}", items.CATEGORY_ID);
		labels[(int)Text.Parts].text = string.Format("PartsId {0:D4}", items.PARTS_ID);
		labels[(int)Text.Point].text = string.Format("Point {0:D4}", items.USE_APPLI_POINT);
		labels[(int)Text.Charam].text = string.Format("Charam {0:D4}", items.CHARM);
		labels[(int)Text.Option1].text = string.Format("Option01 {0:D4}", items.OPTION_01);
		labels[(int)Text.Option2].text = string.Format("Option02 {0:D4}", items.OPTION_02);
		labels[(int)Text.Name].text = string.Format("Name {0}", items.NAME);
		labels[(int)Text.SaleFlag].text = string.Format("SaleFlag {0}", items.SALE_FLAG);
	}
	
	public void OnClick()
	{
		// Clicking does nothing until SetItem has supplied an item.
		if (itemData != null)
			ViewItem(itemData);
	}

}
