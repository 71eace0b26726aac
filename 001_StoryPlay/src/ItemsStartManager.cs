/// <summary>
/// Process-wide singleton that records which items tab to open on start and whether a tab should be
/// selected. It defaults to the Item tab with no selection, and both values are plain read-write
/// properties.
/// </summary>
public sealed class ItemsStartManager
{

    private ItemsStartManager()
    {
        this.bootTab = ItemsTabController.Tab.Item;
        this.selectTab = false;
    }
    
    private static ItemsStartManager instance = new ItemsStartManager();
    
    public static ItemsStartManager I
    {
        get
        {
            return instance;
        }
    }

    public ItemsTabController.Tab BootTab
    {
        get { return this.bootTab; }
        set { this.bootTab = value; }
    }

    public bool SelectTab
    {
        get { return this.selectTab; }
        set { this.selectTab = value; }
    }

    public bool IsSelectTab()
    {
        return this.SelectTab;
    }

    private ItemsTabController.Tab bootTab;
    private bool selectTab;

}
