/// <summary>
/// Callback that receives a selected entry's index, its locked state and its id.
/// </summary>
public delegate void SelectButtonHandler(int index, bool isLocked, int id);
