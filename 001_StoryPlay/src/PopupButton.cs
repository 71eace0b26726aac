/// <summary>
/// Popup button identifiers with Ok as zero, plus a handler delegate receiving one.
/// </summary>
public enum PopupButton
{
	Ok,
	Close,
	Yes,
	No,
	Button_1,
	Button_2,
	Button_3,
}

public delegate void PopupButtonHandler(PopupButton button);
