/*
 * Wraps PopupUtility to show a small warning popup with only an OK button, with its body text
 * drawn black by NGUI colour markup.
 */
using UnityEngine;

/// <summary>
/// 警告ポップアップ
/// </summary>
public static class AlertUtility
{
	/// <summary>OKボタンだけの小さい警告ポップアップを表示する</summary>
	public static GameObject ShowPopup(string title, string body, ScriptPopupButtonHandler callback = null)
	{
		return PopupUtility.ShowNegativeSmallOkPopup("alertPopup", title, "[000000]" + body + "[-]", callback);
	}
}
