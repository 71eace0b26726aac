/*
 * Device effects: NONE is 0 and VIBRATION is 1, nothing else.
 */
namespace StoryPlay
{
	public enum DeviceEffectType
	{
		NONE,
		VIBRATION
	}
}
