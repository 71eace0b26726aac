/// <summary>
/// Plain data holder for the avatar banner path and avatar item counts.
/// </summary>
public class AvatarStatus
{
	//バナー画像のパス
	public string AvatarUrl;
    //所持しているアバターアイテム数
    public int AvatarItemCount;
    //アバターアイテムの所持上限数
    public int AvatarItemCountMax;
}
