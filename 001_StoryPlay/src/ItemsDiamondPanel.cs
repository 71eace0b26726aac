/*
 * Purchase history panel. It shows purchased and free diamond counts and lists
 * UserItemsManager.I.history entries, ten per page, in a grid. A pull-down menu filters the list
 * by category. The pager's pageChanged event calls loadPage, which clears the grid, skips to the
 * first matching entry of the requested page and clones defaultEntry for up to ten matching
 * entries. initUI runs both when this panel's request completes and when ItemsController parses
 * its results.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class ItemsDiamondPanel : UnitBehaviour {
    private readonly string[] SPRITE_NAME = {"INVALID", "AkumaIconLovepass", "AkumaIconBattle", "AkumaIconChat", "AkumaIconCloset", "AkumaIconCoin", "AkumaIconDia", "AkumaIconGacha", "AkumaIconInterior"};
    private const int PAGE_ITEM_NUM = 10;
    
    public UILabel purchaseLabel;
    public UILabel freeLabel;
    
    public UIGrid grid;
    public GameObject defaultEntry;
    public PagerController pager;
    public UILabel noItemLabel;
    public GameObject scrollGroup;
    
    public PullDownMenu filterMenu;
    private int filterType;
    
    public GameObject scrollBar;
    

    // Use this for initialization
    protected override void Start() {
        grid.onReposition = OnReposition;
        filterMenu.onSelectEvent = OnFilterSelected;
        
        base.Start();
    }
    
    public override void OnRequestCompleted()
    {
        initUI();
        
        base.OnRequestCompleted();
    }
    
    private void OnFilterSelected(int type)
    {
        filterType = type;
        
        if(UserItemsManager.I.history != null)
        {
            // Ceiling division over the filtered count: 23 matches give (23 + 9) / 10 = 3 pages,
            // and 0 matches give 0, which Max raises to 1.
            pager.updateMaxPages(Mathf.Max((UserItemsManager.I.history.Where(Filtering).Count() + PAGE_ITEM_NUM - 1) / PAGE_ITEM_NUM, 1));
            pager.ResetPager(true);
        }
    }
    
    public void initUI() {
        emptyGrid();
        pager.pageChanged += loadPage;             

        loadPage(1);     
        // The page count here uses the whole history regardless of the current filter.
        pager.updateMaxPages(Mathf.Max((UserItemsManager.I.history.Count + PAGE_ITEM_NUM - 1) / PAGE_ITEM_NUM, 1));
        
        purchaseLabel.text = string.Format("{0}個", UserItemsManager.I.purchasedDiamonds);
        freeLabel.text = string.Format("{0}個",  UserItemsManager.I.freeDiamonds);
        
    }

    private void emptyGrid() {
        Utility.DestroyChildrenImmediate(grid.gameObject);
    }
    
    //ページ変更時のgrid展開
    private void loadPage(int page) {
        // The pager's page is 1-based, and it is converted to a 0-based index for the skip count.
        page--;
        emptyGrid();
      
        int skipCount = page * PAGE_ITEM_NUM;
        int getCount = PAGE_ITEM_NUM;
        // SkipWhile stops at the first matching item seen while skipCount is 0. Only matching
        // items decrement the counter, because && short-circuits. For page 2, skipCount is 10: the
        // first ten matches count it down to 0, the eleventh match ends the skip, and Where then
        // keeps it and the later matches.
        IEnumerable<UserItemsManager.HistoryItemData> items = UserItemsManager.I.history.SkipWhile(item => (Filtering(item) && skipCount-- == 0) == false).Where(Filtering);

        foreach (UserItemsManager.HistoryItemData item in items) {   
            // Post-decrement lets ten entries through and breaks on the eleventh.
            if(0 == getCount--)
            {
                break;
            }
            addEntry(item.id, item.category, item.name, item.price, item.purchased);
        }
            
        // The empty message depends on the whole history, not on what the filter left.
        if(UserItemsManager.I.history.Count == 0)
        {
            noItemLabel.enabled = true;
            noItemLabel.text = "購入履歴はありません";
            scrollGroup.SetActive(false);
        }
        else
        {
            noItemLabel.enabled = false;
            scrollGroup.SetActive(true);
        }

        grid.Reposition();
        NGUITools.AddWidgetCollider(grid.gameObject);
        
        // The scroll bar is hidden when the page has no entries, for example when the filter
        // matches nothing.
        scrollBar.SetActive( grid.transform.childCount != 0 );
        
        
        {
            UIScrollView scrollView = scrollGroup.GetComponentInChildren<UIScrollView>();
            
            if(scrollView)
            {
                scrollView.ResetPosition();
            }
        }
                        
    }
    
    /// <summary>
    /// Filter 0, or any value other than 1 or 2, keeps every item; 1 and 2 keep only items of that
    /// category.
    /// </summary>
    private bool Filtering(UserItemsManager.HistoryItemData item)
    {
        switch (filterType)
        {
            case 0:
                break;

            case 1:
                return item.category == 1;

            case 2:
                return item.category == 2;
        }
        return true;
    }
    
    //グリッド再生成時コライダ生成/フロント切り替え
    private void OnReposition() {
        NGUITools.AddWidgetCollider(grid.gameObject);
    }


    //データ追加
    private void addEntry(int itemID, int category, string name, int price, DateTime date) {
        GameObject entry = (GameObject)Instantiate(defaultEntry);
        entry.SetActive(true);

        entry.name = "id_" + itemID;
        GameUtility.FindChildComponent<UILabel>(entry, "Name").text = name;
        GameUtility.FindChildComponent<UILabel>(entry, "Price").text = string.Format("{0}円", price);
        GameUtility.FindChildComponent<UILabel>(entry, "Date").text = string.Format("決済日時：{0:yyyy/MM/dd HH:mm}", date);
        
        UIUtility.SetItemIcon((Item.EItem)category, GameUtility.FindChildComponent<UISprite>(entry, "Icon"));
        
        // Setting transform.parent keeps the world transform, so scale and local position are
        // reset to place the entry cleanly inside the grid.
        entry.transform.parent = grid.transform;
        entry.transform.localScale = new Vector3(1,1,1);
        entry.transform.localPosition = new Vector3(0,0,0);
    }
}
