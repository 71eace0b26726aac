/*
 * Smoke particle effect, looked up as a scene singleton. On copies speed, volume, size and front
 * or back placement from an ActParticles into the base effect.
 */
using UnityEngine ;
using StoryPlay ;

internal class SmokeEffect : BaseParticleEffect
{
	private static SmokeEffect _Instance ;

	public static SmokeEffect Singleton()
	{
		if ( _Instance == null )
		{
			_Instance = FindObjectOfType( typeof( SmokeEffect ) ) as SmokeEffect ;
		}
		return _Instance ;
	}

	public void Start()
	{
		Singleton() ;
		Off() ;
	}
	
	public override bool On( Texture t , ActParticles drop )
	{
		if ( ( t == null ) || ( drop == null ) )
		{
			Off() ;
			return false ;
		}
		// A non-smoke entry returns false and leaves the current state untouched. Null input
		// switches the effect off instead.
		if ( drop.Type != ParticleType.SMOKE )
		{
			return false ;
		}
		ParticleTexture = t ;
		Gravity = drop.Speed ;
		Volume = drop.Volume ;
		Size = drop.Size ;
		SetActiveFront( drop.Far == TinyFarType.FRONT ) ;
		return true ;
	}
}
