/*
 * Copies baseWidget's alpha each Update, then in LateUpdate applies it to the whole widget
 * hierarchy only when it differs from the last value applied.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HierarchyAlphaAnimation : MonoBehaviour {
	
	// public
	public UIWidget baseWidget;
	
	//変更を検出するための変数。
	private float alpha_ = 1;
	
	public float alpha = 1;
	
	void Update()
	{
		//親と同じアルファにする
		if(baseWidget)
		{
			alpha = baseWidget.alpha;
		}
	}
	
	void LateUpdate()
	{
		if(alpha_ != alpha)
		{
			alpha_ = alpha;
			GameUtility.SetWidgetAlphaHierarchy<UIWidget>(gameObject, alpha);
		}
	}
}
