/*
 * Flat list of avatar categories, each linked to a parent through PARENT_CATEGORY_ID.
 */
using System.Collections.Generic;

public class AvatarCategory
{
	public List<AvatarCategory.CATEGORYS> categorys = new List<AvatarCategory.CATEGORYS>();
	public class CATEGORYS
	{
		public int CATEGORY_ID;
		public int PARENT_CATEGORY_ID;
		public string NAME;
	}
}
