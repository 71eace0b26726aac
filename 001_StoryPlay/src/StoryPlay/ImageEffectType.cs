/*
 * Image effects from NONE at 0 through GRAY at 12, in declaration order.
 */
namespace StoryPlay
{
	public enum ImageEffectType
	{
		NONE,
		FLASH,
		SHUTTER_IN,
		SHUTTER_OUT,
		FADE_IN,
		FADE_OUT,
		WHITE_IN,
		WHITE_OUT,
		DISSOLVE,
		TWIRL,
		NOISE,
		SEPIA,
		GRAY
	}
}
