using LitJson;

/// <summary>
/// Parameters of /user/sign/create: the device id and the agreement code.
/// </summary>
public class UserCreateParam<TVid, TAccd>
{
	[Index(0)]
	public TVid vid;
	[Index(1)]
	public TAccd accd;

	public UserCreateParam(TVid vid, TAccd accd)
	{
		this.vid = vid;
		this.accd = accd;
	}
}
