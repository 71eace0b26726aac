/*
 * Pushes the public clipRegion onto the sibling UIPanel's base clip region each frame, copying
 * only the components that changed since they were last written, so changes made elsewhere to the
 * other components are kept.
 */
using UnityEngine;

//スクロール範囲アニメーション
[ExecuteInEditMode]
public class ClipRegionAnimation : MonoBehaviour {

	// public
	public Vector4 clipRegion;
	
	// Private
	Vector4 savedRegion;
	UIPanel panel;
	
	void Start()
	{
		panel = GetComponent<UIPanel>();

		enabled = panel;
				
		if(panel)
			savedRegion = clipRegion = panel.baseClipRegion;
	}
	
	void Update()
	{
		Vector4 temp = panel.baseClipRegion;
		
		if(savedRegion.x != clipRegion.x){temp.x = savedRegion.x = clipRegion.x;}
		if(savedRegion.y != clipRegion.y){temp.y = savedRegion.y = clipRegion.y;}
		if(savedRegion.z != clipRegion.z){temp.z = savedRegion.z = clipRegion.z;}
		if(savedRegion.w != clipRegion.w){temp.w = savedRegion.w = clipRegion.w;}
		
		panel.baseClipRegion = temp;
	}
}
