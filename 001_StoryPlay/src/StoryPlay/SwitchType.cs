/*
 * Switch kinds: DEFAULT is 0 and END is 1, two values only.
 */
namespace StoryPlay
{
	public enum SwitchType
	{
		DEFAULT,
		END
	}
}
