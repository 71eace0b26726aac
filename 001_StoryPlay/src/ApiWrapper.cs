using LitJson;

/// <summary>
/// Checks API response data for the errors that the server reports in the data itself.
/// </summary>
public class ApiWrapper
{
	public enum ErrorType
	{
		/// <summary>A missing response or a "result" other than OK.</summary>
		ServerDefault,
	}

	/// <summary>
	/// Returns true when data holds an error of the given type.
	/// </summary>
	public static bool ErrorCheck(int errorType, JsonData data)
	{
		switch ((ErrorType)errorType)
		{
			case ErrorType.ServerDefault:
				return data == null || (int)data["result"] != (int)ApiManager.EResultCode.OK;
		}
		return false;
	}
}
