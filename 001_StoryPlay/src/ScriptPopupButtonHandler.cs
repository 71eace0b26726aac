/// <summary>
/// Callback that tells which ScriptPopupButton the user pressed in a popup.
/// </summary>
public delegate void ScriptPopupButtonHandler(ScriptPopupButton button);
