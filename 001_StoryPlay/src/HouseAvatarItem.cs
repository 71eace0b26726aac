/*
 * Holds a list of house item records, one field per attribute, which HouseAvatarManager fills from
 * the item info response.
 */
using System.Collections.Generic;

public class HouseAvatarItem
{
	public class Items
	{
		public int ITEM_ID;

		public int CATEGORY_ID;

		public int AREA_ID;

		public int USE_APPLI_POINT;

		public int CHARM;

		public int OPTION_01;

		public int OPTION_02;

		public string FILE_NAME;

		public string COMMENT;

		public string NAME;

		public int SALE_FLAG;
	}

	public List<Items> items = new List<Items>();
}
