/// <summary>
/// Buttons a script popup can report, numbered from None at zero upward.
/// </summary>
public enum ScriptPopupButton
{
	None,
	All,
	Ok,
	Close,
	Yes,
	No,
	Button_1,
	Button_2,
	Button_3
}
