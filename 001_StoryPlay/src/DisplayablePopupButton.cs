/// <summary>
/// A button shown on an error popup: which button it stands for, its label and what it does.
/// </summary>
public class DisplayablePopupButton
{
	public ScriptPopupButton Button { get; private set; }
	public ScriptPopupButtonHandler Action { get; private set; }
	public string Label { get; private set; }

	public DisplayablePopupButton(ScriptPopupButton button, ScriptPopupButtonHandler action, string label = null)
	{
		this.Button = button;
		this.Action = action;
		this.Label = label ?? DefaultLabel(button);
	}

	// ボタン種別の標準ラベル.
	private static string DefaultLabel(ScriptPopupButton button)
	{
		switch (button) {
		case ScriptPopupButton.Yes:	return "はい";
		case ScriptPopupButton.No:	return "いいえ";
		case ScriptPopupButton.Close:	return "閉じる";
		case ScriptPopupButton.Ok:	return "OK";
		default:	return "タイトルへ";
		}
	}
}
