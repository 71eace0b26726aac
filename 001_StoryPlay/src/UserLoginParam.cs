using LitJson;

/// <summary>
/// Parameters of /user/sign/login: the device id.
/// </summary>
public class UserLoginParam<TVid>
{
	[Index(0)]
	public TVid vid;

	public UserLoginParam(TVid vid)
	{
		this.vid = vid;
	}
}
