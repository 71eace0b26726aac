// Stand-in for the ad tracking plugin (AdMobTracker, NetworkUtil); plain: sends nothing.
public static class AdMobTracker
{
	public enum AdMobLabel { AD_MOB_REQUEST_44, AD_MOB_REQUEST_45, AD_MOB_REQUEST_48 }
}

public static class NetworkUtil
{
	public static void pushViaDefaultNetworkContext(AdMobTracker.AdMobLabel label) { }
}
