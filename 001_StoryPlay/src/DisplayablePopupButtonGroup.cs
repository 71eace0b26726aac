using System.Collections.Generic;

/// <summary>
/// The buttons of an error popup, in display order; OnButton runs the one that was pressed.
/// </summary>
public class DisplayablePopupButtonGroup : List<DisplayablePopupButton>
{
	public DisplayablePopupButtonGroup(params DisplayablePopupButton[] buttons) : base(buttons)
	{
	}

	// 押されたボタンの処理を呼ぶ. 並んだボタン(Ok/Yes/Button_1が1番目、No/Button_2が2番目、Button_3が3番目)は
	// 並び順で、それ以外(右上の閉じるなど)は同じ種別のボタンで選ぶ.
	public void OnButton(ScriptPopupButton pressed)
	{
		int index = pressed == ScriptPopupButton.No || pressed == ScriptPopupButton.Button_2 ? 1
			: pressed == ScriptPopupButton.Button_3 ? 2
			: pressed == ScriptPopupButton.Ok || pressed == ScriptPopupButton.Yes || pressed == ScriptPopupButton.Button_1 ? 0 : -1;
		DisplayablePopupButton target = index < 0 ? this.Find(b => b.Button == pressed) : index < this.Count ? this[index] : null;
		if (target != null && target.Action != null) {
			target.Action(pressed);
		}
	}
}
