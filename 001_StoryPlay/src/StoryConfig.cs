/// <summary>
/// Story enums: stage kind and branch type, whose values jump from 2 to 11.
/// </summary>
public class StoryConfig
{
	public enum EStageType
	{
		eStageMain = 0,
		eStageNext = 1
	};

	public enum EStoryBranchType
	{
		eTypeNormal = 0,
		eTypeSweet = 1,
		eTypeEcstasy = 2,
		eTypeSpStorySweet = 11,
		eTypeSpStoryNormal = 12,
	};
}
