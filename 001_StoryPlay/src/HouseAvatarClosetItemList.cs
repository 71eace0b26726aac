/*
 * Groups raw closet rows by item id into HouseAvataClosetItem entries. SetClosetItem sorts the
 * incoming rows newest-first by closet id and clears the list. For each row it either creates an
 * entry for an unseen item id or adds the closet id to the existing entry, counting rows flagged
 * as in use. ReSetBaseItem zeroes usage for items outside base areas. GetClosetItem finds an entry
 * by item id.
 */
using System.Collections.Generic;

public class HouseAvatarClosetItemList
{
	//------------------------------------------
	// public property
	//------------------------------------------
    public List<HouseAvataClosetItem> ItemList
    {
		get {return list;}
	}

	//------------------------------------------
	// private
	//------------------------------------------
    private List<HouseAvataClosetItem> list = new List<HouseAvataClosetItem>();
    //--------------------------------------------------------
    // function
    //--------------------------------------------------------
    private static int CompareNew(HouseAvatar.Closet a, HouseAvatar.Closet b)
    {
        // Sorts by CLOSET_ID, highest first. For a=12 and b=5 it returns -7, so 12 sorts before 5.
        return b.CLOSET_ID - a.CLOSET_ID;
    }

    //--------------------------------------------------------
    // public function
    //--------------------------------------------------------
    public void SetClosetItem( List<HouseAvatar.Closet> closets )
    {
        // 新しい順にソート
        closets.Sort(CompareNew);

        // リセットしてから
        list.Clear();
        //その個数分ループして
        var num = closets.Count;
        for ( int i = 0 ; i < num ; ++i)
        {
            //データの取得
            var data = closets[i];
            // すでに生成されていたら
            var reference_item = GetClosetItem( data.ITEM_ID );
            // The first row seen for an item id fills all fields. Later rows with the same id only
            // add a closet id, so their other fields are ignored.
            if ( reference_item == null )
            {
                reference_item = new HouseAvataClosetItem();
                // データを登録
                reference_item.ItemId       = data.ITEM_ID;
                reference_item.AreaId       = data.AREA_ID;
                reference_item.CategoryId   = data.CATEGORY_ID;
                reference_item.Charm        = data.CHARM;
                reference_item.AddClosetId( data.CLOSET_ID );
                reference_item.Name         = data.NAME;
                // Runs after AddClosetId, so TotalNum is 1 here: SET_FLAG 1 gives UseNum 1, larger
                // values clamp to 1, and zero or negative gives 0.
                reference_item.UseNum       = data.SET_FLAG;
               
                list.Add( reference_item );
            }
            else
            {
                // 収納IDのみ登録するのでレイアウトごとのアイテム取得数は更新されない
                reference_item.AddClosetId( data.CLOSET_ID );
                // Only a flag of exactly 1 counts. The increment goes through the UseNum setter,
                // so it is clamped to TotalNum.
                if ( data.SET_FLAG == 1 )
                {
                    // 使用中の場合のみ追加
                    ++reference_item.UseNum;
                }
            }
        }

    }
    public void ReSetBaseItem()
    {
        var num = ItemList.Count;
        for (int i = 0; i < num; ++i)
        {
            var item = ItemList[i];
            // ベースアイテムじゃなかったらリセットかける
            if ( !HouseLayerInfo.IsBaseArea((HouseLayerInfo.Area)item.AreaId) )
            {
                // The callback is cleared before UseNum is zeroed, so this reset does not trigger
                // it.
                item.callBackUseChange = null;
                item.UseNum = 0;
            }
        }
    }
    /// <summary>
    /// Linear search that returns the first entry with a matching ItemId, or null. Called once per
    /// row, so SetClosetItem grows quadratically with the row count.
    /// </summary>
    public HouseAvataClosetItem GetClosetItem( int itemId )
    {
        int num = list.Count;
        for( int i = 0 ; i < num ; ++i )
        {
            HouseAvataClosetItem closetItemUI = list[i];
            if( closetItemUI.ItemId == itemId )
            {
                return closetItemUI;
            }
        }

        return null;
    }
}
