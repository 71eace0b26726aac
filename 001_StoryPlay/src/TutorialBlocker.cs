/*
 * Spotlights one target for the tutorial: each LateUpdate it moves the target and all its
 * descendants onto the "Tutorial" layer and shows a finger locator. The tutorial camera is enabled
 * only while FadeController.IsFadeIn() is true. SetTarget hooks OnClick onto every BoxCollider
 * under the target. A tap unhooks them, puts the layers back to "UI", clears the target and raises
 * OnClickTarget.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialBlocker : MonoBehaviour
{
	[SerializeField]
	GameObject	fingerLocator;
	[SerializeField]
	Camera		tutorialCamera;
	
	GameObject	target;
	/// <summary>
	/// Holds a layer index, not a bit mask.
	/// </summary>
	int			tutorialMask;
	/// <summary>
	/// Makes LateUpdate refresh the parent UIPanel once after a layer change; it stays set until
	/// such a panel is found.
	/// </summary>
	bool		dirty;

	public event System.Action OnClickTarget;
	
	void Awake()
	{
		tutorialMask = LayerMask.NameToLayer("Tutorial");
		fingerLocator.SetActive(false);
	}
	
	/// <summary>
	/// Temporarily switches to the UI layer and forces one LateUpdate with a refresh, which returns
	/// the target's layers to UI. It then restores the Tutorial index so the component can be
	/// reused.
	/// </summary>
	void OnDestroy()
	{
		tutorialMask = LayerMask.NameToLayer("UI");
		dirty = true;
		LateUpdate();
		tutorialMask = LayerMask.NameToLayer("Tutorial");
	}
	
	void Update()
	{
		if (tutorialCamera.enabled != FadeController.IsFadeIn()) {
			tutorialCamera.enabled = FadeController.IsFadeIn();
		}
	}

	void LateUpdate()
	{
		// attach to self and children
		if (!target) { return; }
		target.layer = tutorialMask;
		SetLayer (target.transform, tutorialMask);

		// HACK: 親スクロールビューのクリッピングと親クリッピングが影響を受けるので、スクロールビュー自体を再描画する。
		//       処理が頻繁に走るのが嫌なので、ターゲットのレイヤを書き換えたら１度だけリフレッシュ
		if (dirty) {
			var p = NGUITools.FindInParents<UIPanel>(target);
			if (p) {
				p.Refresh();
				dirty = false;
			}
		}
	}
	
	public GameObject GetTarget()
	{
		return target;
	}
	
	/// <summary>
	/// A null or destroyed value disables the component, which stops Update and LateUpdate, and
	/// hides the locator. pos and rotation are applied in the locator's parent space.
	/// </summary>
	public void SetTarget(GameObject value, Vector2 pos, float rotation)
	{
		target = value;
		var isEnable = (bool)value;
		this.enabled = isEnable;
		if (isEnable) 
		{
			fingerLocator.transform.localPosition = pos;
			fingerLocator.transform.localRotation = Quaternion.Euler(0, 0, rotation);
			dirty = true;
			target.transform.ForEachRecursive<BoxCollider>(AttachTrigger);
		}
		fingerLocator.SetActive(this.enabled);
	}

	void AttachTrigger(BoxCollider collider)
	{
		var go = collider.gameObject;
		var trigger = go.GetComponent<UIEventTrigger>() ?? go.AddComponent<UIEventTrigger>();
		EventDelegate.Add(trigger.onClick, OnClick);
	}
	void DettachTrigger(BoxCollider collider)
	{
		var go = collider.gameObject;
		var trigger = go.GetComponent<UIEventTrigger>() ?? go.AddComponent<UIEventTrigger>();
		EventDelegate.Remove(trigger.onClick, OnClick);
	}
	/// <summary>
	/// Detaching must come before SetTarget(null) because that clears target. OnDestroy is called
	/// while target is still set, so its layers are reset.
	/// </summary>
	void OnClick()
	{
		target.transform.ForEachRecursive<BoxCollider>(DettachTrigger);
		OnDestroy();
		SetTarget(null, Vector2.zero, 0);
		if (OnClickTarget != null) {
			OnClickTarget();
		}
	}

	/// <summary>
	/// Recurses over descendants only, not t itself, which is why LateUpdate also sets target.layer
	/// directly.
	/// </summary>
	public static void SetLayer(Transform t, int layer)
	{
		int count = t.childCount;
		for (int i = 0; i < count; i++)
		{
			var child = t.GetChild(i);
			child.gameObject.layer = layer;
			SetLayer(child, layer);
		}
	}
}
