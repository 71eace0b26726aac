/*
 * Builds dialog popups from one Resources prefab and stacks them so each new one draws above the
 * last. CreatePopup gets an instance from CreatePopupInstance and copies the text, font and anchor
 * options from a CreatePopupParam into its ScriptPopupController. It can also re-parent caller
 * content and the popup itself, then offsets every nested UIPanel depth. The static popupObjects
 * list holds popups in creation order and is the only shared state; a button press pops its newest
 * entry through RemovePopup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupCommon : MonoBehaviour
{
	#region Variable
	// CreatePopupパラメータ
	public class CreatePopupParam
	{
		public string name = "popup";
		public string title = string.Empty;
		public ScriptPopupController.TextColor titleColor = ScriptPopupController.TextColor.Black;
		public EScriptPopupFont titleFont = EScriptPopupFont.HeiseiMaruGothic;
		public int titleFontSize = 24;
		public int titleSpaceX = 0;
		public int titleSpaceY = 0;
		public NGUIText.Alignment titleAlignment = NGUIText.Alignment.Center;

		public string body = string.Empty;
		public ScriptPopupController.TextColor bodyColor = ScriptPopupController.TextColor.Black;
		public EScriptPopupFont bodyFont = EScriptPopupFont.HeiseiMaruGothic;
		public int bodyFontSize = 24;
		public int bodySpaceX = 0;
		public int bodySpaceY = 0;
		public NGUIText.Alignment bodyAlignment = NGUIText.Alignment.Center;

		public ScriptPopupButtonHandler callback = null;
		public bool showIcon = false;
		public bool closeBtn = false;
		public System.Action closeEndCallBack = null;

		public int panelDepth = 0;

		//メインパネルの位置設定
		//[上部アンカーからの相対位置]
		public int topAnchorOffset = -139;
		//[下部アンカーからの相対位置]
		public int bottomAnchor = -173;

		//ボディ部分の領域調整
		//アンカー設定
		public int bodyTopAnchorOffset = 0;
		public int bodyBottomAnchor = 0;

		/// <summary>
		/// Any value other than SMALL or MEDIUM gets the large layout in CreatePopup.
		/// </summary>
		public E_PopupBaseType baseType = E_PopupBaseType.MEDIUM;

		public ScriptPopupController.ButtonLayout buttonLayout = ScriptPopupController.ButtonLayout.None;

		/// <summary>
		/// When null, the popup stays wherever CreatePopupInstance placed it.
		/// </summary>
		public Transform parent = null;
        //階層指定
        public int layer = -1; //-1 を指定するとscriptpop の階層に設定
	}
	#endregion

	#region Const
	/// <summary>
	/// Popups are placed from MIN_DEPTH upward, each slot MARGIN_DEPTH apart; these values are
	/// offsets added to the prefab's own panel depths.
	/// </summary>
	const int MIN_DEPTH = 10000;
	const int MAX_DEPTH = 15000;
	const int MARGIN_DEPTH = 100;
	const string POPUP_BASE_PREFAB_NAME = "ScriptPopup";
	const string POPUP_MAIN_PANEL_NAME = "ScriptPopupPanel";
	const string POPUP_BLOCK_NAME = "ScriptBlock";

	public enum E_PopupBaseType
	{
		SMALL,
		MEDIUM,
		LARGE,
	}
	#endregion

	//--------------------------------------------------------------------------------------------------
	#region StaticVariable
	static List<GameObject> popupObjects = new List<GameObject>();
	#endregion

	//--------------------------------------------------------------------------------------------------
	#region Private static method
	/// <summary>
	/// Depthの設定
	/// </summary>
	/// <param name="popup"></param>
	static void DepthSetting(GameObject popup)
	{
		if (popupObjects.Count != 0)
		{
			GameObject lastPopup = popupObjects.ToArray()[popupObjects.Count - 1];

			// The starting candidate grows with the count, then is pushed up in MARGIN_DEPTH steps
			// until it is at least the last popup's highest panel depth; e.g. with two popups and
			// a top depth of 10350, 10200 becomes 10300 and then 10400.
			int resultDepth = MIN_DEPTH + MARGIN_DEPTH * popupObjects.Count;

			//直前のポップアップのDepthを基準に結果Depthをオーバーしたら、MARGIN_DEPTHずつ足して結果値を格納する
			for (; getTopDepth(lastPopup) > resultDepth; resultDepth += MARGIN_DEPTH) ;

			setDepth(popup, resultDepth);
		}
		else
		{
			setDepth(popup, MIN_DEPTH);
		}
	}

	/// <summary>
	/// オブジェクトの子オブジェクトの最大値のdepthを取得する
	/// </summary>
	/// <param name="gameObject"></param>
	/// <returns></returns>
	static int getTopDepth(GameObject gameObject)
	{
		// Walks the whole hierarchy below the object, not the object itself, and returns 0 when no
		// descendant has a UIPanel; depths read here already include any offset from setDepth.
		int maxDepth = 0;

		//子オブジェクトのdepthを取得
		foreach (Transform child in gameObject.transform)
		{
			//UIPanel
			if (child.gameObject.GetComponent<UIPanel>() &&
				 child.gameObject.GetComponent<UIPanel>().depth > maxDepth)
			{
				maxDepth = child.gameObject.GetComponent<UIPanel>().depth;
			}
		}

		//子供のオブジェクトに再起
		foreach (Transform child in gameObject.transform)
		{
			int childMaxDepth = getTopDepth(child.gameObject);

			if (childMaxDepth > maxDepth)
			{
				maxDepth = childMaxDepth;
			}
		}

		return maxDepth;
	}

	/// <summary>
	/// Adds, rather than assigns, baseDepth to every UIPanel below the object at any level, so the
	/// prefab's relative panel order is kept; calling it twice on the same popup adds the offset
	/// twice.
	/// </summary>
	static void setDepth(GameObject gameObject, int baseDepth)
	{
		//子オブジェクトのDepthをベースのDepthを加算する
		foreach (Transform child in gameObject.transform)
		{
			//UIPanel
			if (child.gameObject.GetComponent<UIPanel>())
			{
				UIPanel panel = child.gameObject.GetComponent<UIPanel>();
				panel.depth += baseDepth;
			}

			//子供のオブジェクトに再帰
			setDepth(child.gameObject, baseDepth);
		}
	}
	#endregion

	//--------------------------------------------------------------------------------------------------
	#region Static Method for popup instance getter
	public static GameObject CreatePopup(CreatePopupParam param, GameObject inObject = null)
	{
		// Returns null without creating anything when the parameter set is missing, and also when
		// no instance could be made.
		if (!Utility.VERIFY(param != null))
		{
			return null;
		}

		GameObject popup = CreatePopupInstance(param.name);
		if (!Utility.VERIFY(popup))
		{
			return null;
		}

		ScriptPopupController popupController = popup.GetComponent<ScriptPopupController>();

		switch (param.baseType)
		{
		case E_PopupBaseType.SMALL:
			popupController.SetSmallPopup(false, true, param.buttonLayout, param.title, param.body);
			break;
		case E_PopupBaseType.MEDIUM:
			popupController.SetMiddlePopup(false, true, param.buttonLayout, param.title, param.body);
			break;
		case E_PopupBaseType.LARGE:
			popupController.SetLargePopup(false, true, param.buttonLayout, param.title, param.body);
			break;
		default:
			popupController.SetLargePopup(false, true, param.buttonLayout, param.title, param.body);
			break;
		}

		popupController.TitleTextColor = param.titleColor;
		popupController.TitleFontType = param.titleFont;
		popupController.TitleFontSize = param.titleFontSize;
		popupController.TitleSpaceX = param.titleSpaceX;
		popupController.TitleSpaceY = param.titleSpaceY;

		popupController.BodyTextColor = param.bodyColor;
		popupController.BodyFontType = param.bodyFont;
		popupController.BodyFontSize = param.bodyFontSize;
		popupController.BodySpaceX = param.bodySpaceX;
		popupController.BodySpaceY = param.bodySpaceY;

		popupController.BodyTopAnchorOffset = param.bodyTopAnchorOffset;
		popupController.BodyBottomAnchor = param.bodyBottomAnchor;

		popupController.SetCloseEndCallBack(param.closeEndCallBack);

		// The caller's handler is subscribed before RemovePopup, so it runs first while this popup
		// is still the last list entry.
		if (param.callback != null) {
			popupController.OnButton += param.callback;
		}
		popupController.OnButton += RemovePopup;

		// Caller content is moved under the main panel before depths are set, so its own UIPanels
		// also receive the stacking offset.
		if(inObject != null)
		{
			// メイン枠に入れたいUIがある場合
			// 親子関係を置き換える
			inObject.transform.parent = popup.transform.FindChild(POPUP_MAIN_PANEL_NAME);
			// ローカル座標等を初期化
			inObject.transform.localPosition = Vector3.zero;
			inObject.transform.localScale    = Vector3.one;
		}

		if( param.parent != null )
		{
			// 親の指定がある場合
			// 親子関係を置き換える
			popup.transform.parent = param.parent;
			// ローカル座標等を初期化
			popup.transform.localPosition = Vector3.zero;
			popup.transform.localScale    = Vector3.one;
		}
		
		// 階層指定がある場合、指定した階層に配置
        if( param.layer != -1 )
        {
            // Only the root, the main panel and the block get the layer; deeper children keep the
            // prefab's layer.
            popup.layer = param.layer;                                              // 自身
            popup.transform.FindChild( POPUP_MAIN_PANEL_NAME).gameObject.layer  = param.layer; // パネル
            popup.transform.FindChild( POPUP_BLOCK_NAME ).gameObject.layer      = param.layer;    // ブロック
        }

		//Depth設定
		DepthSetting(popup);

		//保持する
		popupObjects.Add(popup);

        //ポップアップのバランス（テキストエリアのサイズ変更、ポジション変更）を計算
		popupController.CalcPopup();

		//ポップアップ表示
		popupController.ShowPopUp();

		// The depth offset is computed before the popup joins popupObjects, so it is compared with
		// the previous popup rather than itself, and CalcPopup runs only after all text, anchor
		// and parent settings are in place.
		return popup;                                                                                                               
	}

	/// <summary>
	/// ポップアップのインスタンスを取得
	/// </summary>
	public static GameObject CreatePopupInstance(string popupName = POPUP_BASE_PREFAB_NAME)
	{
		//プレファブを読み込む
		GameObject popupPrefab = (GameObject)Resources.Load(POPUP_BASE_PREFAB_NAME);
		// The prefab loaded is always the base one; popupName only renames the created object.
		if (!Utility.VERIFY(popupPrefab != null)) { return null; }

		//UIRootを読み込む
        GameObject uiRootObj = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRootObj != null)) { return null; }

		//インスタンス生成
        GameObject instanceObj = GameUtility.GameInstantiate(popupPrefab);
		if (!Utility.VERIFY(instanceObj != null)) { return null; }

		//Cameraをルートオブジェクトにする
		if (uiRootObj.transform.FindChild("Camera") != null)
		{
			// Without a Camera child the instance keeps the parent it was instantiated with, yet
			// its local position and scale are still reset.
			instanceObj.transform.parent = uiRootObj.transform.FindChild("Camera");
		}

		instanceObj.name = popupName;

		instanceObj.transform.localPosition = Vector3.zero;
		instanceObj.transform.localScale = Vector3.one;

		return instanceObj;
	}

	/// <summary>
	/// ポップアップのリストから最後の生成物を削除
	/// </summary>
	/// <param name="scriptPopupButton"></param>
	public static void RemovePopup(ScriptPopupButton scriptPopupButton)
	{
		// Drops the newest entry whichever button or popup raised the call; on an empty list
		// nothing happens.
		if (popupObjects.Count != 0)
		{
			popupObjects.RemoveAt(popupObjects.Count - 1);
		}
	}
	#endregion
}
