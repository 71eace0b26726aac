/*
 * Builds the styled Yes/No popup telling a guest that this feature needs a login and asking
 * whether to switch; the caller's callback gets the button that was pressed.
 */
using UnityEngine;

public class LGLeadLoginPopup : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}

	//エラーダイアログ用のパラメータ
	private CreatePopupParam CreateMiddleBaseParam()
	{
		CreatePopupParam param = new CreatePopupParam();
		param.titleFontSize = 28;
		param.titleColor = ScriptPopupController.TextColor.White;
		param.titleFont = EScriptPopupFont.Yugasou;
		param.bodyFontSize = 21;
		param.bodyColor = ScriptPopupController.TextColor.White;
		param.showIcon = true;
		param.closeBtn = true;
		return param;
	}

	/**
	 * 切り替え確認ダイヤログを表示
	 **/
	public GameObject ShowSwitchConfirmPopup(ScriptPopupButtonHandler callback, int panelDepth = 50)
	{
		CreatePopupParam param = CreateMiddleBaseParam();
		param.name = "ShowLeadLoginConfirmPopup";
		param.title = "[0044b4]ゲストログイン中です[-]";
		// Format gets no arguments, so the text is used as written.
		param.body = string.Format("[000000]この機能はLINEログイン時のみ\n使うことができます\n[e20065]LINEログイン[000000]に切り替えますか？[0044b4]\n※一度切り替えるとゲストには戻れません\n※ゲームデータは削除されます"+ "[-]");
		param.bodySpaceY = 10;
		param.panelDepth = panelDepth;
		param.bottomAnchor = -224;
		param.topAnchorOffset = -165;
		param.callback = callback;
		return PopupUtility.ShowMiddleYesNoPopup(param);
	}
}
