/*
 * Particle kinds from NONE at 0 through FOG at 6, in order.
 */
namespace StoryPlay
{
	public enum ParticleType
	{
		NONE,
		DROP,
		SMOKE,
		RAIN,
		FIRE,
		SPARK,
		FOG
	}
}
