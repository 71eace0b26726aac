/*
 * Sound effects: NONE, FADE_IN, FADE_OUT and CROSS_FADE, numbered 0 to 3.
 */
namespace StoryPlay
{
	public enum SoundEffectType
	{
		NONE,
		FADE_IN,
		FADE_OUT,
		CROSS_FADE
	}
}
