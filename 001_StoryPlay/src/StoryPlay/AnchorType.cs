/*
 * Anchor positions from MORE_RIGHT at 0 up to MORE_BOTTOM at 8.
 */
namespace StoryPlay
{
	public enum AnchorType
	{
		MORE_RIGHT,
		RIGHT,
		LEFT,
		MORE_LEFT,
		CENTER,
		MORE_TOP,
		TOP,
		BOTTOM,
		MORE_BOTTOM
	}
}
