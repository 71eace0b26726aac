/// <summary>
/// Holds one user's story, dance, avatar and rank state plus the registration step. The constructor
/// gives every object field a fresh instance, so none starts null, while reg_step starts at 0,
/// below every named step.
/// </summary>
public class UserStatus
{
    /// <summary>
    /// Steps are compared by number, as in reg_step &lt;= REG_STEP_AVATAR_REGISTED, so the order of
    /// values matters; because of the gaps, a cast from a server number can produce an unnamed
    /// value.
    /// </summary>
    public enum RegistryStep {
        REG_STEP_INITIAL = 0x01,
        REG_STEP_NAME_REGISTED = 0x02,
        REG_STEP_AVATAR_REGISTED = 0x05,
        REG_STEP_COMMON_ROUTE_CLEARD = 0x06,
        REG_STEP_MATE_REQUESTED = 0x07,
        REG_STEP_TOP_DOWNLOADED = 0x08,
        REG_STEP_GAME = 0x0A,
        // 登録完了(ゲーム開始済み)
        end = REG_STEP_GAME
    }

    public StoryStatus storyStatus;
    public StoryStatus prevStoryStatus;
    public DanceStatus danceStatus;
    public readonly Avatar avatar;
    public readonly AvatarCoordinate avatarCoordinate;
    public readonly HouseAvatar houseAvatar;
    public AvatarStatus avatarStatus;
    public Rank rank;
    public HouseRank houseRank;
    public RegistryStep reg_step;

    public UserStatus()
    {
        this.prevStoryStatus = new StoryStatus();
        this.storyStatus = new StoryStatus();
        this.danceStatus = new DanceStatus();
        this.avatar = new Avatar();
        this.avatarCoordinate = new AvatarCoordinate();
        this.houseAvatar = new HouseAvatar();
        this.avatarStatus = new AvatarStatus();
        this.rank = new Rank();
        this.houseRank = new HouseRank();
    }
}
