/*
 * Compile-time constants for application and channel identifiers, a bundle identifier, feature
 * switches for ranking, presents and push, iOS and Android store links, and Android push and
 * activity settings. As const values they are copied into each caller at build time, so changing
 * one requires rebuilding callers.
 */
namespace LGCUnity
{
	public static class GameInfo
	{
		public const string ApplicationId = "YOUR_APPLICATION_ID";

		public const string ChannelId = "YOUR_CHANNEL_ID";

		public const bool UseSCC = false;

		public const bool UseRanking = true;

		public const bool UsePresent = true;

		public const bool UsePush = true;

		public const string BundleId = "com.lantezo.LGDEVIL";

		public const string IosMarketAppLink = "itms-app://itunes.apple.com/en/app/line/id443904275";

		public const string IosMarketBrowserLink = "https://itunes.apple.com/en/app/line/id443904275";

		public const bool IosEnableAppController = true;

		public const string AndroidMarketAppLink = "market://details?id=jp.naver.line.android";

		public const string AndroidMarketBrowserLink = "https://play.google.com/store/apps/details?id=jp.naver.line.android";

		public const string AndroidPushTitle = "[LINE]LGDEVIL";

		/// <summary>
		/// Stored as a string, not a number, so any numeric use must parse it.
		/// </summary>
		public const string AndroidCacheHitTime = "1000";

		public const string AndroidWelcomeViewClass = "com.lantezo.lgcore.login.WelcomeViewActivity";

		public const bool AndroidUsePushSample = true;
	}
}
