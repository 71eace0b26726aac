/*
 * Item master rows that AvatarManager.RegistCategoryItemMaster reads from the ITEMS array of a
 * reply. The same list is cleared and refilled on each later load.
 */
using System.Collections.Generic;

public class AvatarItem
{
    public class Items
    {
        //アイテムID
        public int		ITEM_ID;
	
        //アイテムカテゴリID
        public int		CATEGORY_ID;
	
        //パーツID
        public int		PARTS_ID;
	
        //購入に必要なポイント
        public int		USE_APPLI_POINT;
	
        //アピールポイント
        public int		CHARM;
	
        //買取価格
        public int		OPTION_01;
	
        //未使用で現在も不明
        public int		OPTION_02;
	
        //アイテム名
        public string	NAME;

        //買取可能フラグ 1=可能 0=不可
        public int      SALE_FLAG;
    }

    public List<Items> items = new List<Items>();
}
