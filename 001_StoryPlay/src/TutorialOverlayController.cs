/*
 * Drives a scripted tutorial by loading a target scene additively and then steering the player
 * onto one button. In Update, a small state machine runs: jumpToScene sets the scene, the next
 * frame loads it, and the frame after that finds "UI Root" and the UICamera and goes idle.
 * forceSelect lifts the target above a dimming blocker and covers it with an invisible tap region.
 * Tapping that region calls tapOverride, which puts everything back and fires the button's own
 * onClick. tempObjects carries the moved objects and their original parents between those two
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;


public class TutorialOverlayController : MonoBehaviour {

	enum Subtask {
		LoadTargetScene,
		LoadTargetSceneEnd,
		RunTest,
		Idle,
	}

	protected enum TapAction {
		OverridenAction,
	}
	
	public static string targetSceneName;
	
	private Subtask subtask;
	private GameObject uiRoot;
	private GameObject uiCamera;
	private Dictionary<string, object> tempObjects;
	TapAction action;
	
	// Use this for initialization
	void Start () {
		jumpToScene("Tutorial_1");
	}
	
	// Update is called once per frame
	void Update () {
		switch (subtask) {
		case Subtask.LoadTargetScene:
			Application.LoadLevelAdditive(targetSceneName);
			subtask = Subtask.LoadTargetSceneEnd;
			break;
		case Subtask.LoadTargetSceneEnd:
			// Runs on the frame after the load was requested, then moves to Idle so it happens
			// once.
			initTutorial();
			break;
		default:
			break;
		}
	}
	
	void initTutorial() {
		uiRoot = GameObject.Find("UI Root");
		uiCamera = FindObjectOfType<UICamera>().gameObject;
		
		subtask = Subtask.Idle;
	}
	
	#region public routines
	
	protected void jumpToScene(string sceneName) {
		// Each jump starts with a fresh tempObjects, dropping entries left by any earlier
		// forceSelect.
		tempObjects = new Dictionary<string, object>();
		targetSceneName = sceneName;
		subtask = Subtask.LoadTargetScene;
	}
	
	// 部品をグレイアウト
	protected void grayOut(string path) {
		// Nothing happens if the path finds no object; a UISprite and a UITexture on it are both
		// tinted gray.
		GameObject targetObject = tryFind(path);
		if (targetObject == null) return;
		UISprite sprite = targetObject.GetComponent<UISprite>();
		if (sprite != null) sprite.color = Color.gray;
		UITexture texture = targetObject.GetComponent<UITexture>();
		if (texture) texture.color = Color.gray;
	}
	
	// ボタンを強制的に起動（例：あつめるボタンを呼び出す）
	protected void forceSelect(string path, TapAction action) {
		this.action = action;
		
		GameObject targetObject = tryFind(path);
		if (targetObject == null) return;
		tempObjects["targetObject"] = targetObject;
		
		// 目標以外をタップできないように、ブロッカーやパネルを配置
		GameObject blocker = makeBlocker();
		NGUITools.BringForward(blocker);
		tempObjects["blocker"] = blocker;

		// ボタンの親パネルの変更
		UIWidget widget = this.findFirstComponent<UIWidget>(targetObject);
		if (widget != null) {
			tempObjects["widget"] = widget;
			tempObjects["originalPanel"] = widget.panel;
			blocker.GetComponent<UIPanel>().AddWidget(widget);
		}
		
		// ボタン本体をブロッカーの子に
		tempObjects["originalParent"] = targetObject.transform.parent;
		targetObject.transform.parent = blocker.transform;
		NGUITools.BringForward(targetObject);
		
		// タップ用のToachリージョンを作る
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(targetObject.transform);
		// Sized from the target's widget bounds and filled with fully transparent colour, the
		// region is invisible but catches the tap; its click calls tapOverride by name.
		GameObject tapRegion = makeTapRegion("tapRegion", (int)bounds.size.x, (int)bounds.size.y, new Color32(0x00, 0x00, 0x00, 0x00), "tapOverride");
		tempObjects["tapRegion"] = tapRegion;
		// The copied position is the target's local position, which after reparenting is relative
		// to the blocker.
		tapRegion.transform.localPosition = targetObject.transform.localPosition;
		NGUITools.BringForward(tapRegion);
	}
	
	private void tapOverride() {
		// 復元
		GameObject targetObject = (GameObject)tempObjects["targetObject"];
		tempObjects["targetObject"] = null;
		targetObject.transform.parent = (Transform)tempObjects["originalParent"];
		tempObjects["originalParent"] = null;
		
		UIWidget	widget;
		UIPanel		originalPanel;
		// The widget entries exist only if forceSelect found a UIWidget, so the panel is restored
		// only in that case.
		if (tempObjects.ContainsKey("widget")) {
			widget = (UIWidget)tempObjects["widget"];
			originalPanel = (UIPanel)tempObjects["originalPanel"];
			originalPanel.AddWidget(widget);
			tempObjects["widget"] = null;
			tempObjects["originalPanel"] = null;
		}
		
		NGUITools.Destroy((GameObject)tempObjects["blocker"]);
		tempObjects["blocker"] = null;
		NGUITools.Destroy((GameObject)tempObjects["tapRegion"]);
		tempObjects["tapRegion"] = null;

		// 成功ならOK的な動作をさせる(defaultは悪い動作)
		switch (action) {
		case TapAction.OverridenAction:
			executeOverridenAction(targetObject);
			break;
		default:
			break;
		}
	}
	
	// 保存してある正しい処理を実行する
	private void executeOverridenAction(GameObject target) {
		var button = findFirstComponent<UIButton>(target);
		if (button != null && button.onClick != null) {
			EventDelegate.Execute(button.onClick);
		}
	}
	
	#endregion
	#region utility
	
	// すべてのパーツを探して、見つけたものを返す
	protected GameObject tryFind(string path) {
		// Search order is below uiRoot, then below the camera object, then GameObject.Find
		// anywhere; the first hit wins.
		GameObject targetObject = null;
		if (uiRoot != null) {
			Transform target_camera = uiRoot.transform.Find(path);
			if (target_camera != null) {
				targetObject = target_camera.gameObject;
			}
		}
		if (targetObject == null && uiCamera != null) {
			Transform target_camera = uiCamera.transform.Find(path);
			if (target_camera != null) {
				targetObject = target_camera.gameObject;
			}
		}
		if (targetObject == null) {
			targetObject = GameObject.Find(path);
		}
		return targetObject;
	}
	
	// オブジェクト以下にあるコンポーネントを返す
	protected T findFirstComponent<T>(GameObject obj) where T : Component {
		// Depth-first: the object itself, then each child's whole subtree in order; null if
		// nothing matches.
		var component = obj.GetComponent<T>();
		if (component == null) {
			foreach (Transform child in obj.transform) {
				component = findFirstComponent<T>(child.gameObject);
				if (component != null) break;
			}
		}
		return component;
	}
	
	// みんなのタッチをブロックする
	protected GameObject makeBlocker() {
		Utility.ASSERT_MESS(!tempObjects.ContainsKey("blocker"), "Can't make 2 blockers!");

		// 480×852 matches the panel rect set in makeTapRegion; an alpha of 100 out of 255 dims the
		// screen to about 39% black.
		GameObject blocker = makeTapRegion("TutorialBlocker", 480, 852, new Color32(0, 0, 0, 100));
		tempObjects["blocker"] = blocker;
		return blocker;
	}
	
	// UIRoot以下にColliderと、少し穴を作る
	protected GameObject makeTapRegion(string name, int w, int h, Color32 color, string callbackName = null) {
		// Texture
		GameObject image = new GameObject("Texture");
		UITexture texture = image.AddComponent<UITexture>();
		texture.type = UIBasicSprite.Type.Sliced;
		texture.SetDimensions(w, h);
		
		// 透過カラーで塗りつぶすテクスチャとMaterialを作る
		// テクスチャ
		var shader = Shader.Find("Unlit/Transparent Colored");
		Utility.ASSERT(shader != null);
		texture.shader = shader;
		
		// A 1×1 texture of the given colour, point-filtered and clamped, which the UITexture
		// stretches to w×h.
		var tempTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
		tempTexture.wrapMode = TextureWrapMode.Clamp;
		tempTexture.filterMode = FilterMode.Point;
		tempTexture.SetPixel(0, 0, color);
		tempTexture.Apply();
		texture.mainTexture = tempTexture;
		
		// UIのルート
		var uiRootObj = new GameObject(name);
		// uiCamera must already have been found by initTutorial, since the root is parented under
		// it and takes its layer.
		uiRootObj.transform.parent = uiCamera.transform;
		uiRootObj.transform.localScale = new Vector3(1, 1, 1);
		
		// 画面サイズのパネル
		var blockerPanel = uiRootObj.AddComponent<UIPanel>();
		blockerPanel.SetRect(0, 0, 480, 852);
		blockerPanel.gameObject.layer = uiCamera.layer;
		
		// 黒テクスチャの登録
		image.transform.parent = uiRootObj.transform;
		image.transform.localScale = new Vector3(1, 1, 1);
		image.layer = uiCamera.layer;
		texture.MarkAsChanged();

		// タップ領域として登録
		NGUITools.AddWidgetCollider(texture.gameObject);
		// EventListener
		if (callbackName != null) {
			var collider = image.AddComponent<UIEventTrigger>();
			EventDelegate.Add(collider.onClick, new EventDelegate(this, callbackName));
		}
	
		return uiRootObj;
	}
	#endregion
}
