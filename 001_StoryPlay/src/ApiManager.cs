/// <summary>
/// Values of the "result" field that each API response carries.
/// </summary>
public class ApiManager
{
	public enum EResultCode
	{
		OK = 0,
	}
}
