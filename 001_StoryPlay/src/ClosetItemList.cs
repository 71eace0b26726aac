/*
 * Builds the scrollable closet grid and coordinates the worn state between its cells. InitItemList
 * clears the previous grid, checks that the current user's status and closets exist, and
 * instantiates a grid with a sort button. It then sorts the shared item list and creates one
 * ClosetItemController cell for each item in the chosen menu category before laying out the grid.
 * Each cell's click goes through OnClosetItemClick, which unframes every cell with the same parts
 * ID, frames the clicked cell when putting on, and forwards the event to this list's OnClickEvent.
 * itemList holds the cells for ClearList to destroy, and ctrlList holds the controllers for
 * ResetParts.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClosetItemList : MonoBehaviour
{
    public GameObject itemSortBase;
    public GameObject itemBase;
    public GameObject itemListRoot;
    public GameObject gridObj;
    private GameObject gridInstacnce;
    private GameObject sortInstacnce;
    public UIScrollView uiScrollView;
    /// <summary>
    /// Keyed by item ID; ItemListCount reports how many cells are stored here.
    /// </summary>
    private Dictionary<int, GameObject> itemList = new Dictionary<int, GameObject>();
    private List<ClosetItemController> ctrlList = new List<ClosetItemController>();
    public enum ESortType
    {
        None,
        High,
        Low,
        New,
        Old,
    }

    /// <summary>
    /// クローゼットに登録してあるアイテムリストを生成する
    /// </summary>
	public	void	InitItemList( AvatarSelectMenuController.ESelectMenu category, ESortType sortType, ClosetItemDataList dataList )
    {
		// Clearing first keeps repeated calls from stacking grids on top of each other.
		ClearList();

        UserStatus userstatus = UserStatusManager.I.GetUserStatus(UserManager.I.Me.Id);
        if (!Utility.VERIFY(userstatus != null))
            return;

        if (!Utility.VERIFY(userstatus.avatar.closets != null))
            return;

        // クローゼットにアイテムリストを生成
        gridInstacnce = GameUtility.GameInstantiate(gridObj, "itemgrid", itemListRoot.transform, Vector3.zero, Vector3.one);
        gridInstacnce.transform.localEulerAngles = Vector3.zero;
        gridInstacnce.SetActive(true);

        // ソートボタンを生成
        sortInstacnce = GameUtility.GameInstantiate(itemSortBase, "itemSort", gridInstacnce.transform, Vector3.zero, Vector3.one);

        // Sorts the list owned by dataList in place, so its new order is visible to every other
        // holder of that ClosetItemDataList.
        List<ClosetItem> closets = dataList.ItemList;

        switch (sortType)
        {
            case ESortType.None:
                // No sort choice falls back to charm, high to low.
                closets.Sort(CompareHigh);
                break;
            case ESortType.High:
                closets.Sort(CompareHigh);
                break;
            case ESortType.Low:
                closets.Sort(CompareLow);
                break;
            case ESortType.New:
                closets.Sort(CompareNew);
                break;
            case ESortType.Old:
                closets.Sort(CompareOld);
                break;
        }

        int count = closets.Count;
        bool isInit = false;
        for (int i = 0; i < count; ++i)
        {
            ClosetItem clist = closets[i];

            if (!IsListCategory(category, clist))
            {
                continue;
            }

            // Cells are named "item" plus the item ID padded to four digits, so ID 42 gives
            // "item0042".
            GameObject item = GameUtility.GameInstantiate(itemBase, string.Format("item{0:D4}", clist.ItemId), gridInstacnce.transform, Vector3.zero, Vector3.one);
            item.transform.localEulerAngles = Vector3.zero;
            item.SetActive(true);
            ClosetItemController ctrl = item.GetComponent<ClosetItemController>();
            ctrl.SetItem(clist);
            // Each cell reports clicks to OnClosetItemClick rather than to outside code directly.
            ctrl.OnClickEvent += OnClosetItemClick;
            ctrlList.Add(ctrl);

            if (!itemList.ContainsKey(clist.ItemId))
            {
                itemList.Add(clist.ItemId, item);
            }

            isInit = true;
        }

        // The sort button appears only if at least one cell was created; otherwise the empty-list
        // text is shown.
        sortInstacnce.SetActive( isInit );

        noText.SetActive(!isInit);

        // Gridリポジション
        UIGrid grid = gridInstacnce.GetComponent<UIGrid>();
        // The grid is repositioned after all children are added so it lays them out, and the
        // scroll view then returns to its start.
        grid.Reposition();

        uiScrollView.ResetPosition();
    }

    public  int ItemListCount()
    {
        return itemList.Count;
    }

    public  bool    IsListCategory( AvatarSelectMenuController.ESelectMenu category, ClosetItem item )
    {
        // All shows all items; a category not listed below shows none.
        if( category == AvatarSelectMenuController.ESelectMenu.All )
        {
            return true;
        }

        switch (category)
        {
            case AvatarSelectMenuController.ESelectMenu.Wearing:
                // Wearing filters on the item's current SetFlag rather than on its category or
                // parts.
                return item.SetFlag;
            case AvatarSelectMenuController.ESelectMenu.Mission:
                return AvatarCategoryInfo.IsMissionCategory((AvatarCategoryInfo.Category)item.CategoryId);
            case AvatarSelectMenuController.ESelectMenu.HairMake:
                return AvatarCategoryInfo.IsHairMakeCategory((AvatarCategoryInfo.Category)item.CategoryId);
            case AvatarSelectMenuController.ESelectMenu.SetClothes:
                return AvatarPartsInfo.IsSetParts((AvatarPartsInfo.Parts)item.PartsId);
            case AvatarSelectMenuController.ESelectMenu.Tops:
                return AvatarPartsInfo.IsTopsParts((AvatarPartsInfo.Parts)item.PartsId);
            case AvatarSelectMenuController.ESelectMenu.Bottoms:
                return AvatarPartsInfo.IsBottomsParts((AvatarPartsInfo.Parts)item.PartsId);
            case AvatarSelectMenuController.ESelectMenu.Accessories:
                return AvatarCategoryInfo.IsShoesSmallArticlesCategory((AvatarCategoryInfo.Category)item.CategoryId);
            case AvatarSelectMenuController.ESelectMenu.Bg:
                return AvatarPartsInfo.IsBackgroundParts((AvatarPartsInfo.Parts)item.PartsId);
        }

        return false;
    }

	public	void	ClearList()
	{
		foreach( GameObject item in itemList.Values)
		{
			// DestroyImmediate removes the old cells at once, before InitItemList builds the new
			// grid in the same frame.
			GameObject.DestroyImmediate( item );
		}
        ctrlList.Clear();
		itemList.Clear();

        // On the first call both fields are still null.
        GameObject.DestroyImmediate(sortInstacnce);
        GameObject.DestroyImmediate(gridInstacnce);
    }

    private void ResetParts(int parts)
    {
        foreach( ClosetItemController ctrl in ctrlList )
        {
            if(ctrl.GetPartsId() == parts){
                // UseNum is lowered by one but never below zero, and every cell with the matching
                // parts ID is unframed, including the clicked one.
                if (ctrl.ClosetItem.UseNum > 0)
                {
                    ctrl.ClosetItem.UseNum--;
                }
                ctrl.SetAvatar(false);
            }
        }
    }

    private void OnClosetItemClick(ClosetItemController ctrl, ClosetItem closetItem, bool putOn)
    {
        // Resetting comes first, so at most one cell per parts ID ends up framed: putting on a hat
        // unframes every hat and then frames the clicked one, while taking it off leaves all hats
        // unframed.
        ResetParts(closetItem.PartsId);

        if (putOn && ctrl != null)
        {
            ctrl.SetAvatar(true);
        }

        if (OnClickEvent != null)
        {
            OnClickEvent(closetItem, putOn);
        }
    }

    public delegate void OnClickDelegate( ClosetItem closetItem, bool putOn );
    public OnClickDelegate OnClickEvent;
    public GameObject noText;

    private static int CompareHigh(ClosetItem a, ClosetItem b)
    {
        // Subtraction comparers: High puts larger Charm first and Low puts smaller Charm first.
        return b.Charm - a.Charm;
    }

    private static int CompareLow(ClosetItem a, ClosetItem b)
    {
        return a.Charm - b.Charm;
    }

    private static int CompareNew(ClosetItem a, ClosetItem b)
    {
        // New and Old compare each item's largest closet ID, which ClosetItemDataList places
        // first, so New lists the most recently stored items first.
        return b.ClosetIds[0] - a.ClosetIds[0];
    }

    private static int CompareOld(ClosetItem a, ClosetItem b)
    {
        return a.ClosetIds[0] - b.ClosetIds[0];
    }
}
