/// <summary>
/// Callback that receives the chosen pull-down entry as an integer index.
/// </summary>
public delegate void PullDownSelectHandler(int selection);
