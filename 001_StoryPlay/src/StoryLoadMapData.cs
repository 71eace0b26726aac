/// <summary>
/// Holds one route's map data as filled in by StoryLoadMapManager: an Info header, an active flag
/// and a list of story entries, each tagged with a branch type. StoryName and StoryDetail find a
/// story by matching both its id and its branch. GetRouteData and Count give indexed access to the
/// same list.
/// </summary>
public class StoryLoadMapData
{
    /// <summary>
    /// Info and StoryRouteData are structs, so a setter reached through a list element changes only
    /// a copy. The manager writes through the mapInfo field, which changes the stored value.
    /// </summary>
    public struct Info
    {
        public int routeId;
        public int stageId;
        public int characterId;
        public int choicePoint;
        public string title;
        public int RouteId
        {
            get { return routeId; }
            set { routeId = value; }
        }
        public int StageId
        {
            get { return stageId; }
            set { stageId = value; }
        }
        public int CharacterId
        {
            get { return characterId; }
            set { characterId = value; }
        }
        public int ChoicePoint
        {
            get { return choicePoint; }
            set { choicePoint = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
    }

    /// <summary>
    /// Num equals the number of values declared before it.
    /// </summary>
    public enum EBranchType : int
    {
        None = 0,
        Angel = 1,  //天使
        Devil = 2,  //小悪魔
        Num = 3,
    }

    public struct StoryRouteData
    {
        public int storyId;
        public int levelId;
        public EBranchType branchType;
        public string storyName;
        public string details;

        public int StoryId
        {
            get { return storyId; }
            set { storyId = value; }
        }
        public int LevelId
        {
            get { return levelId; }
            set { levelId = value; }
        }
        public EBranchType BranchType
        {
            get { return branchType; }
            set { branchType = value; }
        }
        public string StoryName
        {
            get { return storyName; }
            set { storyName = value; }
        }
        /// <summary>
        /// The StoryDetail property is backed by the field details.
        /// </summary>
        public string StoryDetail
        {
            get { return details; }
            set { details = value; }
        }
    }

    public Info mapInfo = new Info();
    public System.Collections.Generic.List<StoryRouteData> storyList = new System.Collections.Generic.List<StoryRouteData>();
    /// <summary>
    /// The manager sets this only when the route's id equals the player's current route id.
    /// </summary>
    public bool active;

    public string StoryName(int storyId,EBranchType type)
    {
        // Returns the first entry matching both id and branch, or null when none matches or the
        // list is empty.
        foreach (var _info in storyList)
        {
			if (_info.StoryId == storyId && _info.BranchType == type)
            {
                return _info.StoryName;
            }
        }
        return null;
    }
    /// <summary>
    /// Uses the same id-and-branch match as StoryName.
    /// </summary>
    public string StoryDetail(int storyId, EBranchType type)
    {
        foreach (var _info in storyList)
        {
			if (_info.StoryId == storyId && _info.BranchType == type)
            {
                return _info.StoryDetail;
            }
        }
        return null;
    }

    /// <summary>
    /// A negative index or one at or beyond Count goes to ASSERT_MESS. Once that call returns, a
    /// default struct comes back: zero ids, branch None and null strings.
    /// </summary>
    public StoryRouteData GetRouteData(int index)
    {
        try
        {
            return storyList[index];
        }
        catch (System.ArgumentOutOfRangeException ex)
        {
            Utility.ASSERT_MESS(false, ex.ToString());
        }
        return new StoryRouteData();
    }

    public int Count()
    {
        return storyList.Count;
    }
}
