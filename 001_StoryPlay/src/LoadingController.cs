/*
 * Sets a gauge sprite's width to a clamped progress ratio of its original full width.
 */
using UnityEngine;

public class LoadingController : MonoBehaviour
{
#region Attribute
	private float loadRatio=0;
	public UISprite	loadGauge;
	
	private float width;
#endregion
#region Instance methods
	// ゲージ更新
	public void SetLoadRatio( float ratio )
	{
		// A width of 0 marks the first call: the full width is stored and the gauge is emptied.
		if( width == 0 )
		{
			width = loadGauge.width;
			loadGauge.width = 0;
		}
		
		// With a full width of 200, a ratio of 0.5 gives 100 and a ratio of 1.4 is clamped to give
		// 200.
		loadRatio = Mathf.Clamp01(ratio);
		float realRatio = Mathf.Lerp(0,width,loadRatio);
		
		loadGauge.width = (int)realRatio;
	}
	
	public float GetLoadRatio()
	{
		return loadRatio;
	}
#endregion
}
