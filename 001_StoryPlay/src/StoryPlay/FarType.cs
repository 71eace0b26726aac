/*
 * Layer depth names from BACKGROUND at 0 through TEMPORARY at 9.
 */
namespace StoryPlay
{
	public enum FarType
	{
		BACKGROUND,
		FAR_BACK,
		BACK,
		BASE_R,
		BASE_C,
		BASE_L,
		FRONT,
		NEAR_FRONT,
		PARTICLES,
		TEMPORARY
	}
}
