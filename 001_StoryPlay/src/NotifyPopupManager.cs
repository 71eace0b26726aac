/*
 * Queues one notice popup per scene and shows it once that scene is loaded. NotifyPopupData
 * carries the text, colours, fonts, size and button layout. NotifyPopupManager stores entries
 * under the scene enum's name, and ShowPopup looks up Application.loadedLevelName, so an entry
 * appears only if that name matches the Unity scene name. Showing consumes the entry; until then,
 * a second Add for the same scene is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotifyPopupData {
	
	public GameScene.EScene NotifyScene {
		get {return this.notifyScene;}
		set {this.notifyScene=value;}
	}
	
	public ScriptPopupController.ScriptPopupSize WindowSize {
		get {return this.windowSize;}
		set {this.windowSize=value;}
	}
	public ScriptPopupController.ButtonLayout ButtonLayout {
		get {return this.btnLayout;}
		// Only Close and OK are kept, and any other layout is stored as OK, so ShowSmallPopup
		// always matches one of its two branches.
		set {
			if (value==ScriptPopupController.ButtonLayout.Close
			    || value==ScriptPopupController.ButtonLayout.OK) {
				this.btnLayout = value;
			}
			else {
				this.btnLayout = ScriptPopupController.ButtonLayout.OK;
			}
		}
	}
	
	public string TitleText {
		get {return this.titleText;}
		set {this.titleText=value;}
	}
	public ScriptPopupController.TextColor TitleColor {
		get {return this.titleColor;}
		set {this.titleColor=value;}
	}
	public EScriptPopupFont TitleFont {
		get {return this.titleFont;}
		set {this.titleFont=value;}
	}
	public int TitleFontSize {
		get {return this.titleFontSize;}
		set {this.titleFontSize=value;}
	}
	
	
	public string BodyText {
		get {return this.bodyText;}
		set {this.bodyText=value;}
	}
	public ScriptPopupController.TextColor BodyColor {
		get {return this.bodyColor;}
		set {this.bodyColor=value;}
	}
	public EScriptPopupFont BodyFont {
		get {return this.bodyFont;}
		set {this.bodyFont=value;}
	}
	public int BodyFontSize {
		get {return this.bodyFontSize;}
		set {this.bodyFontSize=value;}
	}
	
	GameScene.EScene notifyScene;
	ScriptPopupController.ScriptPopupSize windowSize;
	
	string titleText;
	ScriptPopupController.TextColor titleColor;
	EScriptPopupFont titleFont;
	int titleFontSize;
	
	string bodyText;
	ScriptPopupController.TextColor bodyColor;
	EScriptPopupFont bodyFont;
	int bodyFontSize;
	
	ScriptPopupController.ButtonLayout btnLayout;
}


public sealed class NotifyPopupManager {
	/// <summary>
	/// Keyed by GameScene.EScene.ToString(), so it holds at most one entry per scene.
	/// </summary>
	Dictionary<string, NotifyPopupData> list;
	private	NotifyPopupManager() {
		list = new Dictionary<string, NotifyPopupData>();
	}
	
	private static NotifyPopupManager instance = new NotifyPopupManager();
	public static NotifyPopupManager GetInstance() {
		return instance;
	}
	public static NotifyPopupManager I {
		get {return instance;}
	}
	
	//None... Midlle... Large... Auto... All
	public void Add(NotifyPopupData data) {
		
		// Null data is rejected here, before its scene is read.
		if (!Utility.VERIFY(data!=null)) {
			return;
		}
		
		// The first entry added for a scene is kept; later ones are dropped, not merged.
		if (!list.ContainsKey(data.NotifyScene.ToString())) {
			//ない場合はkvpのvに格納
			list.Add(data.NotifyScene.ToString(), data);
		}
	}
	
	public void Add(
		string title,
		string body,
		int titleFontSize,
		int bodyFontSize,
		GameScene.EScene scene,
		ScriptPopupController.ScriptPopupSize size,
		ScriptPopupController.ButtonLayout layout) {
		
		NotifyPopupData data = new NotifyPopupData();
		
		data.TitleText = title;
		data.BodyText = body;
		data.NotifyScene = scene;
		data.WindowSize = size;
		data.ButtonLayout = layout;
		// Colours and fonts are fixed here; only the text, font sizes, scene, size and layout come
		// from the caller.
		data.TitleColor = ScriptPopupController.TextColor.Positive;
		data.BodyColor = ScriptPopupController.TextColor.Black;
		data.TitleFont = EScriptPopupFont.Yugasou;
		data.TitleFontSize = titleFontSize;
		data.BodyFont = EScriptPopupFont.HeiseiMaruGothic;
		data.BodyFontSize = bodyFontSize;
		
		if (!list.ContainsKey(data.NotifyScene.ToString())) {
			//ない場合はkvpのvに格納
			list.Add(data.NotifyScene.ToString(), data);
		}
	}
	
	public int totalCount() {
		return list.Count;
	}
	
	/// <summary>
	/// Keys are unique, so this returns 0 or 1 for any scene name.
	/// </summary>
	public int Count(string scene) {
		int ret = 0;
		foreach (string s in list.Keys) {
			if (s == scene) {
				ret++;
			}
		}
		return ret;
	}
	
	public void ShowPopup() {
		
		// Application.loadedLevelName is the active scene's name, and it is compared with the
		// EScene names used as keys.
		if (Count(Application.loadedLevelName) <= 0) {
			//ポップアップデータがない場合
			return;
		}
		
		NotifyPopupData data;
		list.TryGetValue(Application.loadedLevelName, out data);
		//key でvalueを探索し取得
		
		if (data!=null) {
			// Only Small and AutoSmall draw a popup; Middle, Large and All show nothing.
			switch (data.WindowSize) {
			case ScriptPopupController.ScriptPopupSize.Small:
				ShowSmallPopup(data);
				break;
			case ScriptPopupController.ScriptPopupSize.Middle:
				break;
			case ScriptPopupController.ScriptPopupSize.Large:
				break;
			case ScriptPopupController.ScriptPopupSize.AutoSmall:
				ShowAutoSmallPopup(data);
				break;
			case ScriptPopupController.ScriptPopupSize.All:
				break;
			}
			// Removal happens after the switch for every size, so each queued entry is used once,
			// whether or not a popup appeared.
			list.Remove(Application.loadedLevelName);
		}
	}
	
	GameObject ShowSmallPopup(NotifyPopupData data) {
		
		if (data!=null) {
			if (data.ButtonLayout == ScriptPopupController.ButtonLayout.Close) {
				// The Close variant passes fonts and font sizes. The OK variant below passes only
				// text and colours, so those settings do not reach it.
				return PopupUtility.ShowSmallClosePopup("notifyPopup",
				                                        data.TitleText,
				                                        data.BodyText,
				                                        data.TitleColor,
				                                        data.BodyColor,
				                                        data.TitleFont,
				                                        data.BodyFont,
				                                        data.TitleFontSize,
				                                        data.BodyFontSize, null
				                                        );
			}
			else if (data.ButtonLayout == ScriptPopupController.ButtonLayout.OK) {
				return PopupUtility.ShowSmallOkPopup("notifyPopup",
				                                     data.TitleText,
				                                     data.BodyText,
				                                     data.TitleColor,
				                                     data.BodyColor,
				                                     null
				                                     );
			}
		}
		
		return null;
	}
	
	GameObject ShowAutoSmallPopup(NotifyPopupData data) {
		
		if (data!=null) {
			// The auto popup receives only the body text and body font size; the title fields are
			// not used.
			return PopupUtility.ShowAutoPopup ("notifyPopup", 
			                                   data.BodyText,
			                                   data.BodyFontSize,
			                                   null);
		}
		
		return null;
	}
}
