/// <summary>
/// Callback that receives the current page number as an int.
/// </summary>
public delegate void PageControllerEventHandler(int currentPage);
