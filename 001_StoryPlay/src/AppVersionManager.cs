/*
 * Holds the web project version as a process-wide singleton. Set parses it from a JSON value, so
 * "3" becomes 3, and IsPending reports true for anything below 1, including before Set runs.
 */
using System;

using LitJson;

public sealed class AppVersionManager
{	
	private int webProjectVersion;
	private static AppVersionManager instance = new AppVersionManager();
	
	private AppVersionManager(){}

	public static AppVersionManager GetInstance(){ 
		return instance; 
	}
	
	public static AppVersionManager I { 
		get{ 
			return instance; 
		} 
	}
	
	public void Set(JsonData data)
	{
		if (data == null)
			throw new Exception("AppVersionManager request is failed.");

		webProjectVersion = int.Parse(data.ToString());
	}
	
	public bool IsPending()
	{
		return webProjectVersion < 1;
	}
}
