/*
 * Two layers: BACK is 0 and FRONT is 1, nothing in between.
 */
namespace StoryPlay
{
	public enum TinyFarType
	{
		BACK,
		FRONT
	}
}
