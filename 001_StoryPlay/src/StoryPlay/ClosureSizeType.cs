/*
 * Closure sizes: NONE is 0, BLOCK is 1 and PIECE is 2.
 */
namespace StoryPlay
{
	public enum ClosureSizeType
	{
		NONE,
		BLOCK,
		PIECE
	}
}
