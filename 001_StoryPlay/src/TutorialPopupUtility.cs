/*
 * Builds the small tutorial popups shown after avatar creation and after clearing all beginner
 * lessons. Each method starts from CreateSmallBaseParam and fills in name, title, body text with
 * NGUI colour tags, spacing, depth and callback. It then shows the popup with a single OK button
 * through PopupUtility.ShowSmallPopup. Finally it finds ScriptPopupPanel, ButtonArea and OKButton
 * by name and sets that sprite's bottom and top anchors to 46 and 100, and the created popup
 * object is returned.
 */
using UnityEngine;

public static class TutorialPopupUtility
{
	/// <summary>
	/// 小さいポップアップの基本パラメータ生成
	/// </summary>
	/// <returns>The small base parameter.</returns>
	public static CreatePopupParam CreateSmallBaseParam()
	{
		// White title and body text at sizes 28 and 21; the methods below change only content and
		// layout on top of this.
		CreatePopupParam param = new CreatePopupParam ();
		param.titleFontSize = 28;
		param.titleColor = ScriptPopupController.TextColor.White;
		param.titleFont = EScriptPopupFont.Yugasou;
		param.bodyFontSize = 21;
		param.bodyColor = ScriptPopupController.TextColor.White;

		return param;
	}

	/// <summary>
	/// アバター作成ポップアップ
	/// </summary>
	/// <returns>The create avatar.</returns>
	/// <param name="callback">Callback.</param>
	/// <param name="panelDepth">Panel depth.</param>
	public static GameObject ShowCreateAvatar(ScriptPopupButtonHandler callback, int panelDepth = 70)
	{
		CreatePopupParam param = CreateSmallBaseParam ();
		param.name = "completed";
		param.title = string.Empty;
		// The colour tags switch colour per line, and with the close button off, OK is the only
		// way to dismiss the popup.
		param.body = "[E20065]アバター作成が完了しました！\n[000000]続きのストーリーを読みましょう♪";
		param.bodySpaceY = 7;
		param.panelDepth = panelDepth;
		param.bodyBottomAnchor = -10;
		param.bodyTopAnchorOffset = 15;
		param.closeBtn = false;
		param.panelDepth = panelDepth;
		param.callback = callback;
		// The lookups below rely on the popup containing children named ScriptPopupPanel,
		// ButtonArea and OKButton.
		GameObject obj = PopupUtility.ShowSmallPopup(param, ScriptPopupController.ButtonLayout.OK);
		GameObject scriptObj = GameUtility.FindChildGameObject (obj, "ScriptPopupPanel");
		GameObject btnObj = GameUtility.FindChildGameObject (scriptObj, "ButtonArea");
		UISprite btnBg = GameUtility.FindChildComponent <UISprite> (btnObj, "OKButton");
		// The same absolute anchor offsets are used in all three popups, so the OK button sits
		// alike in each.
		btnBg.bottomAnchor.absolute = 46;
		btnBg.topAnchor.absolute = 100;
		return obj;
	}

	/// <summary>
	/// 初心者レッスン(全チュートリアルクリアで入手できる特典) 全レッスンクリアポップアップ
	/// </summary>
	/// <returns>The beginner lesson all clear.</returns>
	/// <param name="callback">Callback.</param>
	/// <param name="panelDepth">Panel depth.</param>
	public static GameObject ShowBeginnerLessonAllClear(ScriptPopupButtonHandler callback, int panelDepth = 70)
	{
		// Same layout as the avatar popup except for a title line, no body top anchor offset and a
		// body bottom anchor of -21.
		CreatePopupParam param = CreateSmallBaseParam ();
		param.name = "beginnerLessonPopup";
		param.title = "[e20065]全レッスンクリア！[-]";
		param.body = "[000000]レッスンオールクリア特典が\n[e20065]受け取りボックス[-]に入りました[-]";
		param.bodySpaceY = 7;
		param.panelDepth = panelDepth;
		param.bodyBottomAnchor = -21;
		param.closeBtn = false;
		param.panelDepth = panelDepth;
		param.callback = callback;
		GameObject obj = PopupUtility.ShowSmallPopup(param, ScriptPopupController.ButtonLayout.OK);
		GameObject scriptObj = GameUtility.FindChildGameObject (obj, "ScriptPopupPanel");
		GameObject btnObj = GameUtility.FindChildGameObject (scriptObj, "ButtonArea");
		UISprite btnBg = GameUtility.FindChildComponent <UISprite> (btnObj, "OKButton");
		btnBg.bottomAnchor.absolute = 46;
		btnBg.topAnchor.absolute = 100;
		return obj;
	}

	/// <summary>
	/// 初心者レッスン(全チュートリアルクリアで入手できる特典) 全レッスン早期クリアのポップアップ
	/// </summary>
	/// <returns>The beginner lesson rapid clear.</returns>
	/// <param name="callback">Callback.</param>
	/// <param name="panelDepth">Panel depth.</param>
	public static GameObject ShowBeginnerLessonRapidClear(ScriptPopupButtonHandler callback, int panelDepth = 70)
	{
		// Differs from the all-clear popup only in name, texts, a body spacing of 8 and the
		// tighter title spacing.
		CreatePopupParam param = CreateSmallBaseParam ();
		param.name = "beginnerLessonRapidPopup";
		param.title = "[e20065]全レッスン早期クリア！[-]";
		param.titleSpaceX = -1;	// 右にはみ出るため文字間隔調整
		param.body = "[000000]早期クリア限定特典が\n[e20065]受け取りボックス[-]に入りました[-]";
		param.bodySpaceY = 8;
		param.panelDepth = panelDepth;
		param.bodyBottomAnchor = -21;
		param.closeBtn = false;
		param.panelDepth = panelDepth;
		param.callback = callback;
		GameObject obj = PopupUtility.ShowSmallPopup(param, ScriptPopupController.ButtonLayout.OK);
		GameObject scriptObj = GameUtility.FindChildGameObject (obj, "ScriptPopupPanel");
		GameObject btnObj = GameUtility.FindChildGameObject (scriptObj, "ButtonArea");
		UISprite btnBg = GameUtility.FindChildComponent <UISprite> (btnObj, "OKButton");
		btnBg.bottomAnchor.absolute = 46;
		btnBg.topAnchor.absolute = 100;
		return obj;
	}
}
