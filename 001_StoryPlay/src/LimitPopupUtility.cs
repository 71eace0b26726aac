/*
 * Builds the middle-size popups shown when coins, diamonds or storage run short, or when device
 * storage is full. Each Show method starts from CreateMiddleBaseParam and overrides the name,
 * title, body text, spacing and anchors. It then passes the parameter to a PopupUtility show call
 * and returns the GameObject that call gives back.
 */
using UnityEngine;

public static class LimitPopupUtility {

	/// <summary>
	/// Sets the shared base style, with fonts, sizes and colours for the title and body and the
	/// icon on. Callers assign fields after this call, so their values win over these.
	/// </summary>
	public static CreatePopupParam CreateMiddleBaseParam() {
		CreatePopupParam param = new CreatePopupParam();

		param.titleFontSize = 28;
		param.titleColor = ScriptPopupController.TextColor.White;
		param.titleFont = EScriptPopupFont.Yugasou;

		param.bodyFontSize = 21;
		param.bodyColor = ScriptPopupController.TextColor.White;

		param.showIcon = true;

		return param;
	}

	public static GameObject ShowNoneDiaPopup(ScriptPopupButtonHandler callback
		, int panelDepth = 50) {
		CreatePopupParam param = CreateMiddleBaseParam();
		param.name = "toShopPopup";
		param.title = "[0044b4]ダイヤが不足しています[-]";
		param.body = "[000000]今すぐショップでダイヤを\n購入しますか？[-]";
		param.bodySpaceY = 10;
		param.panelDepth = panelDepth;
		// Written as 224 * -1, this gives -224, and the top offset below is -224 + 29 = -195.
		param.bottomAnchor = 224 * -1;
		param.topAnchorOffset = (224 * -1) + 29;
		
		param.callback = callback;
		
		return PopupUtility.ShowMiddleYesNoPopup(param);
	}
	
	/// <summary>
	/// No callback is assigned here, so the param's callback keeps whatever value CreatePopupParam
	/// starts with.
	/// </summary>
	public static GameObject ShowNoneCoinPopup(int panelDepth = 50) {
		CreatePopupParam param = CreateMiddleBaseParam();
		param.name = "toShopPopup";
		param.title = "[0044b4]コインが足りません[-]";
		param.body = "[000000]ダンスレッスンや\n仲間へのあいさつで\n必要な[E20065]コイン[-]をためて下さい[-]";
		param.bodySpaceY = 10;
		param.panelDepth = panelDepth;
		param.bottomAnchor = 224 * -1;
		param.topAnchorOffset = (224 * -1) + 29;
		
		return PopupUtility.ShowMiddleYesPopup(param);
	}
	
	/// <summary>
	/// Uses the same layout as ShowNoneInteriorPopup apart from name and wording: top offset -175,
	/// bottom anchor -203, and the close button on.
	/// </summary>
	public static GameObject ShowNoneClosetPopup( ScriptPopupButtonHandler callback
	                                             , int panelDepth = 50) {
		CreatePopupParam param = CreateMiddleBaseParam();
		param.name = "closetPopup";
		param.title = "[0044b4]クローゼット不足です[-]";
		param.body = "[000000]クローゼット不足のため\nアバターを受け取ることができません\nダイヤで拡張しますか？[-]";
		param.titleSpaceX = -3;
		param.bodySpaceX = -1;
		param.bodySpaceY = 10;
		param.closeBtn = true;
		
		param.callback = callback;
		param.panelDepth = panelDepth;
		
		param.bodySpaceY = 10;
		param.topAnchorOffset = 175 * -1;
		param.bottomAnchor = (203) * -1;
		
		return PopupUtility.ShowMiddleYesNoPopup(param);
	}

	public static GameObject ShowNoneInteriorPopup(ScriptPopupButtonHandler callback, int panelDepth=50) {
		CreatePopupParam param = CreateMiddleBaseParam();
		param.name = "interiorPopup";
		param.title = "[0044b4]インテリア倉庫不足です[-]";
		param.body = "[000000]インテリア倉庫不足のため\nアバターを受け取ることができません\nダイヤで拡張しますか？[-]";
		param.titleSpaceX = -3;
		param.bodySpaceX = -1;
		param.bodySpaceY = 10;
		param.closeBtn = true;
		
		param.callback = callback;
		param.panelDepth = panelDepth;
		
		param.bodySpaceY = 10;
		param.topAnchorOffset = 175 * -1;
		param.bottomAnchor = (203) * -1;
		
		return PopupUtility.ShowMiddleYesNoPopup(param);
	}

	/// <summary>
	/// Unlike the single-storage popups, this one uses a two-button layout whose labels name the
	/// closet and interior-storage expansions. It also sets top offset -152 instead of -175.
	/// </summary>
	public static GameObject ShowNoneClosetInteriorPopup(ScriptPopupButtonHandler callback, int panelDepth=50) {
		CreatePopupParam param = CreateMiddleBaseParam();
		param.name = "closetInteriorPopup";
		param.title = "[0044b4]クローゼット＆倉庫不足です[-]";
		param.body = "[000000]アバターとインテリアを\n受け取ることができません\nダイヤで拡張しますか？[-]";
		param.titleSpaceX = -3;
		param.bodySpaceX = -1;
		param.bodySpaceY = 10;
		
		param.callback = callback;
		param.panelDepth = panelDepth;
		
		param.bodySpaceY = 10;
		param.topAnchorOffset = 152 * -1;
		param.bottomAnchor = 203 * -1;
		param.closeBtn = true;
		
		return PopupUtility.ShowMiddleButton2Popup(param
		                                           , "クローゼット拡張"
		                                           , "インテリア倉庫拡張"
		                                           , 21, 21
		                                           , ScriptPopupController.TextColor.White
		                                           , ScriptPopupController.TextColor.White
		                                           , ScriptPopupController.ButtonStyle.LightPink
		                                           , ScriptPopupController.ButtonStyle.LightPink
		                                           , ScriptPopupController.ButtonLayout.Middle_2
		                                           );
	}

	public static GameObject ShowDeviceFreeSpacePopup(
		bool reboot, 
		int panelDepth, 
		ScriptPopupButtonHandler callback
		) {

		// Unlike ShowDownloadErrorPopup, a line is always added here: false asks for the download
		// to be repeated and true asks for an app restart.
		string rebootStr = reboot == false ?
			"再度ダウンロードして下さい\n" : "アプリを再起動して下さい\n";

		CreatePopupParam param = CreateMiddleBaseParam();
		param.name = "toDeviceErrorPopup";
		param.title = "[0044b4]端末の空き容量不足です[-]";
		// The [RRGGBB] tags open label colour markup and [-] closes it. The body ends with two [-]
		// because the warning tag sits inside the outer one.
		param.body = "[000000]ダウンロードに必要な\n容量が不足しています\n十分な空き容量を確保して\n" 
			+ rebootStr + 
				"[FF0000]※注意※\n間違えて大切なアプリを\n削除しないようにして下さい[-][-]";
		param.bodySpaceY = 0;
		param.showIcon = false;
		param.panelDepth = panelDepth;
		param.bodyBottomAnchor = -17;
		param.bodySpaceY = 10;
		param.titleSpaceX = -2;
		param.titleFontSize = 26;
		param.callback = callback;

		GameObject obj = PopupUtility.ShowMiddleYesPopup(param);

		UIPanel popupPanel 
			= GameUtility.FindChildComponent<UIPanel>(obj, "ScriptPopupPanel");
		UILabel label
			= GameUtility.FindChildComponent<UILabel>(popupPanel.gameObject, "TitleLabel");
		// As in ShowDownloadErrorPopup, the title label anchors are replaced after the popup is
		// created.
		label.topAnchor.absolute = -79;
		label.bottomAnchor.absolute = -135;

		return obj;
	}
}
