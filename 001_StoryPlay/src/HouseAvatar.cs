/*
 * Plain data for a house avatar: an image URL and the list of placed closet items, each Closet
 * holding its ids, flags, cost, charm, options and text as public fields.
 */
using System.Collections.Generic;

public class HouseAvatar
{
	public string AvatarUrl;

	public class Closet
	{
        public int CLOSET_ID;
        public int ITEM_ID;
        public int SET_FLAG;
        public int LAYER_ID;
		public int REVERSE_FLAG;
        public int AREA_ID;
        public int CATEGORY_ID;
        public int USE_APPLI_POINT;
        public int CHARM;
        public int OPTION_01;
        public int OPTION_02;
		public string FILE_NAME;
		public string NAME;
		public string COMMENT;
		public int SALE_FLAG;
	};

	public List<Closet> closets = new List<Closet>(); // 配置済みアバター
}
