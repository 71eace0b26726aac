/*
 * Holds one outfit row per item. AvatarManager.ResponseCoordinateGet clears and refills a user's
 * list of these rows.
 */
using System.Collections.Generic;

public class AvatarCoordinate
{
    public class Coordinate
    {
        //ベースコーデ番号
		public int	COORDINATE_NUMBER;	
		
        //キャラクターID
        public int	CLOSET_ID;			
		
        //アイテムID
        public int	ITEM_ID;			
		
        //アイテム名
        public string NAME = string.Empty;
    }

    public List<Coordinate> closets = new List<Coordinate>();
}
