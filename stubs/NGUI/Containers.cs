// Stand-in for NGUI's panels and containers (UIPanel, UIScrollView, UIGrid, UITable, UICenterOnChild, UIWrapContent, SpringPanel, UIRoot); plain, for running the game's scripts without the UI kit.
// Layout does nothing; grids keep their children in the GameObject tree and call back after Reposition.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public static List<UIPanel> list = new List<UIPanel>();

	public List<UIWidget> widgets = new List<UIWidget>();

	public float alpha { get; set; } = 1f;
	public int depth { get; set; }
	public int sortingOrder { get; set; }
	public UIDrawCall.Clipping clipping { get; set; }
	public Vector2 clipOffset { get; set; }
	public Vector4 baseClipRegion { get; set; }
	public Vector2 clipSoftness { get; set; }
	public float width { get { return baseClipRegion.z; } }
	public float height { get { return baseClipRegion.w; } }

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public void AddWidget(UIWidget w) { if (w != null && !widgets.Contains(w)) widgets.Add(w); }
	public void Refresh() { }
	public Vector2 GetViewSize() { return new Vector2(width, height); }
	public bool IsVisible(UIWidget w) { return w != null && w.isActiveAndEnabled; }
	public void SetRect(float x, float y, float width, float height)
	{
		baseClipRegion = new Vector4(x + width * 0.5f, y + height * 0.5f, width, height);
	}
}

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar verticalScrollBar;
	public Action onDragStarted;
	public Action onDragFinished;

	public bool isDragging { get; protected set; }
	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	protected virtual void Start() { }

	public void ResetPosition() { }
	public void UpdateScrollbars(bool recalculateBounds) { }
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
}

public class UIGrid : MonoBehaviour
{
	public enum Sorting { None, Custom }

	public Sorting sorting;
	public float cellWidth;
	public float cellHeight;
	public int maxPerLine;
	public bool repositionNow;
	public Action onReposition;
	public Comparison<Transform> onCustomSort;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform) list.Add(t);
		if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	public void AddChild(Transform t) { if (t != null) t.parent = transform; }

	public void Reposition()
	{
		repositionNow = false;
		if (onReposition != null) onReposition();
	}
}

public class UITable : MonoBehaviour
{
	public void Reposition() { }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public void CenterOn(Transform target)
	{
		if (target != null && onCenter != null) onCenter(target.gameObject);
	}

	public void Recenter() { }
}

public class UIWrapContent : MonoBehaviour
{
	public int itemSize;
}

public class SpringPanel : MonoBehaviour
{
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		UIPanel p = go.GetComponent<UIPanel>();
		Vector3 before = go.transform.localPosition;
		go.transform.localPosition = pos;
		if (p != null) p.clipOffset = p.clipOffset - (Vector2)(pos - before);
		return sp;
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth;
	public int manualHeight;
	public bool fitWidth;
	public bool fitHeight;
	public int activeHeight { get { return manualHeight; } }
}
