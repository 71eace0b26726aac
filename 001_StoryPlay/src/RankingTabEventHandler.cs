/// <summary>
/// Callback that receives the ranking tab, as a RankingTabController.Tab value.
/// </summary>
public delegate void RankingTabEventHandler(RankingTabController.Tab tab);
