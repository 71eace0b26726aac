/*
 * Shows a filled NGUI sprite on the same object as an arc from startAngle to endAngle: the sprite
 * is rotated by startAngle and filled by the span. The values are reapplied on validation and, in
 * play mode, every late frame.
 */
using UnityEngine;

//円弧状のマスクを行います. Create arc mask.
[ExecuteInEditMode]
public class ArcMask : MonoBehaviour {
	
	// 中心にセットしておくテクスチャ（円グラフで言うメモリが振ってあるもの）
	UIBasicSprite texture;
	public float startAngle, endAngle;
	
	
	public float Theta{
		get{ return endAngle - startAngle; }
		// Setting the span keeps startAngle and moves endAngle, then reapplies rotation and fill
		// at once.
		set{
			endAngle = value + startAngle;
			OnValidate();
		}
	}
	
	void Start()
	{
		texture = GetComponent<UIBasicSprite>();
	}
	
	void OnEnable()
	{
		if(texture)texture.enabled = true;
	}

	void OnDisable()
	{
		if(texture)texture.enabled = false;
	}

	void OnValidate()
	{
		if(texture){
			texture.transform.localRotation = Quaternion.Euler( 0, 0, (texture.invert? -1: 1) * startAngle );

			// FillメソッドだとRight固定のため, amountに Theta(maskの値を設定する。これは回転方向に依存しない。)
			texture.fillAmount = 1 - Theta / 360;
			// The fill is the span over a full turn; start 30 and end 120 give 0.25.
			texture.fillAmount = Theta / 360;
		}else{
			texture = GetComponent<UIBasicSprite>();
		}
	}
	
	void LateUpdate()
	{
		if( Application.isPlaying ){
			OnValidate();
		}
	}
}
