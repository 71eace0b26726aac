/*
 * Base for particle effects drawn by a front and a back particle system. Each setter writes the
 * same value to both. SetActiveFront shows one of the two, and Off clears and hides both.
 */
using UnityEngine;
using StoryPlay;

/// <summary>
/// 魔法陣等パーティクル演出用ベースクラス
/// </summary>
public abstract class BaseParticleEffect : MonoBehaviour {
	
	public ParticleSystem FrontObject;
	public ParticleSystem BackObject;
	/// <summary>
	/// After this, both fields refer to the same system.
	/// </summary>
	public ParticleSystem System{set{FrontObject = value; BackObject = value;}}
	public Texture ParticleTexture{set{FrontObject.renderer.material.mainTexture = value; BackObject.renderer.material.mainTexture = value;}}
	public float Volume{set{FrontObject.emissionRate = value; BackObject.emissionRate = value;}}
	public float StartSpeed{set{FrontObject.startSpeed = value; BackObject.startSpeed = value;}}
	public float Gravity{set{FrontObject.gravityModifier = value; BackObject.gravityModifier = value;}}
	public float Size{set{FrontObject.startSize = value; BackObject.startSize = value;}}
	
	/// <summary>
	/// Activates exactly one side: true shows the front and hides the back, false does the reverse.
	/// </summary>
	public void SetActiveFront(bool front)
	{
		FrontObject.gameObject.SetActive(front);
		BackObject.gameObject.SetActive(!front);
	}
	
	public bool IsActive()
	{
		return FrontObject.gameObject.activeSelf || BackObject.gameObject.activeSelf;
	}
	
	public void Off()
	{
		FrontObject.Clear();
		BackObject.Clear();
		FrontObject.gameObject.SetActive(false);
		BackObject.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Subclasses start the effect from a texture and ActParticles settings and return a bool.
	/// </summary>
	public abstract bool On(Texture t, ActParticles drop);

}
