/*
 * Shows an unexpected communication error in a response error popup, placed at the common popup
 * depth; closing the popup returns to the start scene.
 */
using UnityEngine;

// シーン管理のベースクラス(通信エラー処理).
public partial class SceneController
{
	/**
	 * 想定外の通信エラー.
	 * 内容を表示し、閉じるとスタートシーンへ戻る.
	 * @param errorMessage 表示するメッセージ
	 */
	private void titleInternalError(string errorMessage)
	{
		// DisplayablePopupButtonGroup.OnButton finds a Close press by its button type, so the
		// popup's close button reaches this handler.
		DisplayablePopupButtonGroup buttonGroup = new DisplayablePopupButtonGroup(
			new DisplayablePopupButton(ScriptPopupButton.Close, (button) => {
				this.LoadStartScene();
			})
		);
		GameUtility.FindChildComponent<UIPanel> (PopupUtility.ShowResponseErrorPopup (0, 0, errorMessage, 0, buttonGroup, false), "ScriptPopupPanel").depth = GameConfig.CommonPopupDepth;
	}
}
