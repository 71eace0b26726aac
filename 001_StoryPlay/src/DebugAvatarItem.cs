/*
 * Debug list entry for one house avatar item: SetItem stores the item, and a click writes its
 * fields into the labels. Each Text value is an index into labels, so labels needs at least eleven
 * entries in enum order.
 */
using UnityEngine;

public class DebugAvatarItem : MonoBehaviour
{
	#region editor param
	public enum Text{
		Id = 0,
		Category,
		Area,
		Point,
		Charam,
		Option1,
		Option2,
		FileName,
		Comment,
		Name,
		SaleFlag,
	}
	public UILabel[] labels;
	#endregion editor param

	HouseAvatarItem.Items itemData;
	public void SetItem(HouseAvatarItem.Items items)
	{
		itemData = items;
	}

	public void ViewItem(HouseAvatarItem.Items items)
	{
		// These casts are used only to print names, and an ID with no matching enum member prints
		// as its number.
		var id = (HouseCategoryInfo.Category)items.CATEGORY_ID;
		var area = (HouseLayerInfo.Area)items.AREA_ID;
		// D4 zero-pads to four digits, so an ID of 7 shows as "0007".
		labels[(int)Text.Id].text = string.Format("ItemId {0:D4}", items.ITEM_ID);
		labels[(int)Text.Category].text = string.Format("CategoryId {0:D4}_{1}", items.CATEGORY_ID, id.ToString());
		labels[(int)Text.Area].text = string.Format("AreaId {0:D4}_{1}", items.AREA_ID, area.ToString());
		labels[(int)Text.Point].text = string.Format("Point {0:D4}", items.USE_APPLI_POINT);
		labels[(int)Text.Charam].text = string.Format("Charam {0:D4}", items.CHARM);
		labels[(int)Text.Option1].text = string.Format("Option01 {0:D4}", items.OPTION_01);
		labels[(int)Text.Option2].text = string.Format("Option02 {0:D4}", items.OPTION_02);
		labels[(int)Text.FileName].text = string.Format("FileName {0}", items.FILE_NAME);
		labels[(int)Text.Comment].text = string.Format("Comment {0}", items.COMMENT);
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
