namespace StoryPlay
{
	/// <summary>
	/// Base of the particle presets. The presets themselves are ParticleConfig's nested classes.
	/// </summary>
	public class BaseParticleConfig
	{
	}
}
