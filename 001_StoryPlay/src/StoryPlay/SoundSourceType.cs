/*
 * Sound sources: BGM is 0, SE is 1 and VOICE is 2.
 */
namespace StoryPlay
{
	public enum SoundSourceType
	{
		BGM,
		SE,
		VOICE
	}
}
