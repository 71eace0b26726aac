/*
 * Moves a transform's local position linearly between two points. SetParam must be called first to
 * supply the time and the transform. Each Update uses the base controller's ratio and calls End
 * once it reaches 1.
 */
using UnityEngine;

/// <summary>
/// 位置のアニメーションクラス
/// </summary>
public class PositionAnimation : AnimationController
{
	private Vector3 FromPosition;
	private Vector3 ToPosition;
	private Transform AnimeTrans;

	public void SetParam( float SetTime , Vector3 FromPos , Vector3 ToPos , Transform Trans )
	{
		base.SetParam( SetTime );
		FromPosition = FromPos;
		ToPosition = ToPos;
		AnimeTrans = Trans;
	}

	public override void Start()
	{
		base.Start();
	}

	public override void Update()
	{
		base.Update();

		if ( IsExecAnime() )
		{
			float ratio = GetRatio();
			Vector3 LerpPosition = Vector3.Lerp(FromPosition, ToPosition, ratio);
			GameUtility.SetLocalPosition(AnimeTrans, LerpPosition.x, LerpPosition.y, LerpPosition.z);
			
			if ( ratio >= 1f ){
				End();
			}
		}
	}
}
