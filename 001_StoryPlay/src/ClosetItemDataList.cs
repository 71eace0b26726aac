/*
 * Merges raw closet records from the avatar data into one ClosetItem per item ID. SetClosetItem
 * sorts the records by closet ID, newest first, then lets the first record of each item create its
 * entry, while later records only add their closet ID and count worn copies. ReSetBaseItem zeroes
 * the use count of items that touch any layer other than the base body, and GetClosetItem is the
 * lookup used for merging.
 */
using System.Collections.Generic;

public class ClosetItemDataList
{
    private List<ClosetItem> list = new List<ClosetItem>();

    public ClosetItemDataList()
    {
    }

    public List<ClosetItem> ItemList
    {
        get
        {
            return list;
        }
    }

    /// <summary>
    /// 衣装情報を保存
    /// </summary>
    public void SetClosetItem( List<Avatar.Closet> closets )
    {
        // Sorts the caller's list in place, so the first closet ID added to each item is its
        // largest; ClosetItemList's New and Old sorts read ClosetIds[0].
        closets.Sort(CompareID);

        // Earlier entries are discarded, so each call rebuilds the list from scratch.
        list.Clear();
        int count = closets.Count;
        for (int i = 0; i < count; ++i )
        {
            Avatar.Closet closet = closets[i];

            ClosetItem item = GetClosetItem(closet.ITEM_ID);
            if (item == null)
            {
                item = new ClosetItem();
                item.ItemId = closet.ITEM_ID;
                item.PartsId = closet.PARTS_ID;
                item.CategoryId = closet.CATEGORY_ID;
                item.Charm = closet.CHARM;
                item.AddClosetId(closet.CLOSET_ID);
                item.Name = closet.NAME;
                // UseNum starts at the first record's SET_FLAG and grows by one for each later
                // worn copy: three records of one item with flags 1, 0, 1 give UseNum 2.
                item.UseNum = closet.SET_FLAG;

                list.Add(item);
            }
            else
            {
                item.AddClosetId(closet.CLOSET_ID);
                if (closet.SET_FLAG == 1)
                {
                    item.UseNum  = item.UseNum + 1;
                }
            }
        }
    }

    public void ReSetBaseItem()
    {
        int itemCnt = ItemList.Count;
        for (int i = 0; i < itemCnt; i++)
        {
            ClosetItem item = ItemList[i];
            foreach (AvatarLayerInfo.Layer layer in AvatarLayerInfo.PartsIDtoLayers(item.PartsId))
            {
                if (!AvatarLayerInfo.IsBaseBody(layer))
                {
                    // The callback is detached before UseNum is zeroed, so a controller hooked
                    // through ClosetItemController.ClosetItem is no longer tied to this item.
                    // Items whose layers are all base body keep their counts.
                    item.callBackUseChange = null;
                    item.UseNum = 0;
                    break;
                }
            }
        }
    }

    public ClosetItem GetClosetItem(int itemId)
    {
        int count = list.Count;
        for (int i = 0; i < count; ++i )
        {
            ClosetItem item = list[i];
            if (item.ItemId == itemId)
            {
                return item;
            }
        }
        // Null means the item ID is not yet in the list, which tells SetClosetItem to create a new
        // entry.
        return null;
    }

    private static int CompareID(Avatar.Closet a, Avatar.Closet b)
    {
        // Sorts in descending order: the higher closet ID comes first.
        return b.CLOSET_ID - a.CLOSET_ID;
    }
}
