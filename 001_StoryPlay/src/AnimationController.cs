/*
 * Tracks a timed animation as a 0–1 progress ratio: SetParam sets the duration and resets, Start
 * records Time.time, and Update, called each frame, recomputes Ratio while running until End stops
 * it.
 */
using UnityEngine;

//アニメーションの制御を行うクラス
public class AnimationController
{
	//アニメーションの経過時間
	protected float AnimationTime = 0.0f;
	//アニメーション開始時間
	protected float AnimationStartTime = 0.0f;
	//アニメーション割合
	protected float Ratio = 0.0f;
	//アニメーションを実行しているかどうか
	protected bool ExecAnime = false;

	//アニメーションを実行しているかどうか
	public bool IsExecAnime()
	{
		return ExecAnime;
	}

	//アニメーションの割合を取得する
	public float GetRatio()
	{
		return Ratio;
	}

	//アニメーションが終わるまでの時間を設定する
	public virtual void SetParam( float SetTime )
	{
		AnimationTime = SetTime;
		Ratio = 0.0f;
		ExecAnime = false;
	}

	//アニメーションを開始する
	public virtual void Start()
	{
		ExecAnime = true;
		AnimationStartTime = Time.time;
	}

	//アニメーションを終了する
	public virtual void End()
	{
		ExecAnime = false;
	}

	//アニメーションを更新する
	public virtual void Update()
	{
		if ( IsExecAnime() )
		{
			// Elapsed time over duration, then clamped; e.g. started at 10 s with a 2 s duration,
			// at 11.5 s Ratio is 0.75 and it stays 1 from 12 s on.
			Ratio = (Time.time - AnimationStartTime) / AnimationTime;
			Ratio = Mathf.Clamp01( Ratio );
		}
	}
}
