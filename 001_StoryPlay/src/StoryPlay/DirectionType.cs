/*
 * Directions: DEFAULT is 0, then HORIZONTAL is 1 and VERTICAL is 2.
 */
namespace StoryPlay
{
	public enum DirectionType
	{
		DEFAULT,
		HORIZONTAL,
		VERTICAL
	}
}
