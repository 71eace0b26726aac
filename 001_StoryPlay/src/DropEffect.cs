/*
 * Particle effect that accepts only drop-type settings. On copies texture, speed, volume, size and
 * front placement from an ActParticles into the inherited properties, and Start finds the
 * singleton and switches the effect off.
 */
using UnityEngine;
using StoryPlay;

/// <summary>
/// 粒を降らせるエフェクト
/// </summary>
class DropEffect : BaseParticleEffect
{
	// シングルトンでアクセス
	private static DropEffect _Instance = null;

	/// <summary>
	/// アクセスはシングルトンで
	/// </summary>
	public static DropEffect Singleton()
	{
		if (_Instance == null)
		{
			_Instance = GameObject.FindObjectOfType(typeof(DropEffect)) as
				DropEffect;
		}
		return _Instance;
	}

	/// <summary>
	/// 開始時に一度呼び出される：
	/// </summary>
	public void Start()
	{
		// インスタンスを取得
		DropEffect.Singleton();

		// エフェクトをオフにして終了
		Off();
	}

	/// <summary>
	/// エフェクトオン
	/// </summary>
	public override bool On(Texture t, ActParticles drop)
	{
		// きちんと設定が行われているか
		if (t == null || drop == null)
		{
			// A missing texture or missing settings switch the effect off and report failure.
			Off();
			return false;
		}

		// 指定が粒でなければ終了
		if (drop.Type != ParticleType.DROP)
		{
			// A wrong type returns false without switching off, leaving the current state
			// unchanged.
			return false;
		}

		// 設定を反映させる
		ParticleTexture = t;
		// The settings' Speed is stored as Gravity.
		Gravity = drop.Speed;
		Volume = drop.Volume;
		Size = drop.Size;
		SetActiveFront(drop.Far == TinyFarType.FRONT);

		return true;
	}

}
