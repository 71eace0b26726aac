/*
 * Spark particle effect, looked up as a scene singleton. On copies speed, volume, size and front
 * or back placement from an ActParticles into the base effect.
 */
using UnityEngine ;
using StoryPlay ;

internal class SparkEffect : BaseParticleEffect
{
	private static SparkEffect _Instance ;

	public static SparkEffect Singleton()
	{
		if ( _Instance == null )
		{
			_Instance = FindObjectOfType( typeof( SparkEffect ) ) as SparkEffect ;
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
		// A non-spark entry returns false and leaves the current state untouched. Null input
		// switches the effect off instead.
		if ( drop.Type != ParticleType.SPARK )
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
