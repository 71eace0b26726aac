/*
 * Blends a transform's rotation angles linearly from one vector to another, using the time given
 * to SetParam, which must run first. Each Update applies the base controller's ratio and stops at
 * 1.
 */
using UnityEngine;

/// <summary>
/// 回転度のアニメーションクラス
/// </summary>
public class RotationAnimation : AnimationController
{
	private Vector3 FromRotation;
	private Vector3 ToRotation;
	private Transform AnimeTrans;

	public void SetParam( float SetTime , Vector3 FromRot , Vector3 ToRot , Transform Trans )
	{
		base.SetParam( SetTime );
		FromRotation = FromRot;
		ToRotation = ToRot;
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
			Vector3 LerpRotation = Vector3.Lerp(FromRotation, ToRotation, ratio);
			GameUtility.SetRotation(AnimeTrans, LerpRotation.x, LerpRotation.y, LerpRotation.z);
			
			if ( ratio >= 1f ){
				End();
			}

		}
	}

}
