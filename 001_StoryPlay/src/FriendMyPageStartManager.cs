public sealed class FriendMyPageStartManager
{
    FriendMyPageStartManager()
    {
        // The viewed id starts at 0 until a caller assigns it.
        view_sns_id = 0;
    }
    static FriendMyPageStartManager instance = new FriendMyPageStartManager();

    int view_sns_id;

    int characterId;
    string name;
    string fullName;
    int charam;
    int loveness;
    int totalLoveness;
    string rankName;
    string houseRankName;
    bool friendEnable;
    bool alreadyFriendFlag;
    string welcome_comment;
    bool isGreetingDone;

    public int GetViewSnsId
    {
        set{ view_sns_id = value; }
        get{ return view_sns_id; }
    }

    public int CharacterId
    {
        set{ characterId = value; }
        get{ return characterId; }
    }

    public string Name{
        set{ name = value; }
        get{ return name; }
    }
    public string FullName{
        set{ fullName = value; }
        get{ return fullName; }
    }

    public int Charam{
        set{ charam = value; }
        get{ return charam; }
    }
    public int Loveness{
        set{ loveness = value; }
        get{ return loveness; }
    }
    public int TotalLoveness{
        set{ totalLoveness = value; }
        get{ return totalLoveness; }
    }
    public string RankName{
        set{ rankName = value; }
        get{ return rankName; }
    }
    public string HouseRankName{
        set{ houseRankName = value; }
        get{ return houseRankName; }
    }
    public bool FriendEnable{
        set{ friendEnable = value; }
        get{ return friendEnable; }
    }
    // すでに仲間になっているかどうか
    // 表示の切り替えに使う
    public bool AlreadyFriendFlag{
        set{ alreadyFriendFlag = value; }
        get{ return alreadyFriendFlag; }
    }
    public string Welcome_comment{
        set{ welcome_comment = value; }
        get{ return welcome_comment; }
    }
    public bool IsGreetingDone{
        set{ isGreetingDone = value; }
        get{ return isGreetingDone; }
    }

    /// <summary>
    /// bFriend becomes FriendEnable, which decides whether the page shows greeting or the friend
    /// request button.
    /// </summary>
    public void SetFriendEntry(FriendListController.Entry entry, bool bFriend)
    {
        GetViewSnsId = entry.Id;
        CharacterId = entry.CharID;
        FriendEnable = bFriend;
        Name   = entry.Name;
        // Example: LastName "A" and Name "B" give "A Bさん".
        FullName   = string.Format("{0} {1}さん",entry.LastName,entry.Name);
        Charam = entry.Charm;
        Loveness = entry.BattleGameScore;
        TotalLoveness = entry.TotalBattleGameScore;
        RankName = entry.RankName;
        HouseRankName = entry.HouseRankName;
        Welcome_comment = entry.WelcomeComment;
        IsGreetingDone = entry.GreetingDone;
    }

    /// <summary>
    /// Returns the same instance as I.
    /// </summary>
    public static FriendMyPageStartManager GetInstance() {
        return FriendMyPageStartManager.instance;
    }

    public static FriendMyPageStartManager I
    {
        get{ return instance; }
    }
}
