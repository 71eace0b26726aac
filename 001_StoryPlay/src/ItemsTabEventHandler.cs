/// <summary>
/// Callback that receives one ItemsTabController.Tab value.
/// </summary>
public delegate void ItemsTabEventHandler(ItemsTabController.Tab tab);
