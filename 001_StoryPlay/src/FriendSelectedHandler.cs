/// <summary>
/// Callback receiving an id and a button number; the next receives a friend tab.
/// </summary>
public delegate void FriendSelectedHandler(int id, int button);
public delegate void FriendTabSelectHandler(FriendTabController.Tab tab);
