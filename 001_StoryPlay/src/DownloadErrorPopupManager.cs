/*
 * Shows at most one download-error popup at a time. When its button is pressed, the code either
 * quits the app or returns to the top scene, depending on the BootType given to ShowPopup. A
 * single static instance keeps the open popup object and that BootType between ShowPopup and
 * OnBtnCallBack. OnBtnCallBack then clears both, so a later ShowPopup can open a new popup.
 */
using UnityEngine;

public sealed class DownloadErrorPopupManager {
	/// <summary>
	/// RetryType and RetryTitle share the values of RebootType and TopType, so the code cannot tell
	/// them apart from those two.
	/// </summary>
	public enum BootType {
		None = 0,
		RebootType,
		TopType,
		// 起動時データの再取得失敗は再起動、それ以外はタイトルへ
		RetryType = RebootType,
		RetryTitle = TopType,
	}


	private GameObject popupInstance;
	private BootType bootType;

	private DownloadErrorPopupManager() {
		popupInstance = null;
		bootType = BootType.None;
	}
	private static DownloadErrorPopupManager instance
		= new DownloadErrorPopupManager();

	public static DownloadErrorPopupManager GetInstance() {
		return instance;
	}
	public static DownloadErrorPopupManager I {
		get { return instance; }
	}

	public bool IsShowPopup {
		get {
			return popupInstance!=null ? true : false;
		}
	}

	public void ShowPopup(BootType type) {

		if (type == BootType.None) {
			return;
		}

		// While a popup is open, further calls are ignored, and the first BootType stays in
		// effect.
		if (IsShowPopup) {
			return;
		}

		UIUtility.HideBlocker();

		bootType = type;

		// Only RebootType, or its alias RetryType, adds the restart line to the body and makes the
		// button quit the app.
		bool isReboot = bootType==BootType.RebootType ? true : false;
		popupInstance
		= ShowDownloadErrorPopup(
			isReboot,
			70,
			OnBtnCallBack
			);
	}

	public void OnBtnCallBack(ScriptPopupButton btn) {

		if (bootType == BootType.RebootType) {
			GameUtility.Quit();
		}
		else {
			GameSceneController.loadTopScene();
		}

		GameObject.Destroy (popupInstance);
		popupInstance = null;
		bootType = BootType.None;
	}

	public static GameObject ShowDownloadErrorPopup(  
		bool reboot,
		int panelDepth, 
		ScriptPopupButtonHandler callback
		) {

		string rebootStr = reboot == true ?
			"\n\nエラーが解消されない場合は\nアプリを再起動して下さい\n" : string.Empty;

		CreatePopupParam param = LimitPopupUtility.CreateMiddleBaseParam();
		param.name = "downloadkErrorPopup";
		param.title = "[0044b4]データ更新エラー[-]";
		param.body = "[000000]通信状況の良い場所で\n再度通信を行ってください" + rebootStr;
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
		// The title label anchors are overwritten after the popup exists, replacing the layout
		// that ShowMiddleYesPopup applied.
		label.topAnchor.absolute = -79;
		label.bottomAnchor.absolute = -135;

		return obj;
	}
}
