/*
 * Live2D sides: LEFT is 0 and RIGHT is 1, two values only.
 */
namespace StoryPlay
{
	public enum Live2DFarType
	{
		LEFT,
		RIGHT
	}
}
