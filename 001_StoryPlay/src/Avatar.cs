/*
 * Holds avatar data: a charm total and a list of closet entries, each a flat record of one item's
 * IDs, name, flags and charm.
 */
using System.Collections.Generic;

public class Avatar
{
	public int sumCharam;
	public List<Avatar.Closet> closets = new List<Avatar.Closet>();
	public class Closet
	{
		public int CLOSET_ID;
		public int ITEM_ID;
		public int SET_FLAG;
		public int CATEGORY_ID;
		public int PARTS_ID;
		public string NAME = string.Empty;
		public int USE_APPLI_POINT;
		public int CHARM;
		public int OPTION_01;
		public int OPTION_02;
		public int SALE_FLAG;
	}
}
