/*
 * Closure steps: START_END is 0, START is 1, END is 2.
 */
namespace StoryPlay
{
	public enum ClosureStepType
	{
		START_END,
		START,
		END
	}
}
