// Stand-in for the Growthy analytics client; plain: records and sends nothing.
namespace Growthy
{
	public static class Growthy
	{
		public enum UserLoginType { TYPE_NATIVE, TYPE_GUEST }

		private static bool started;

		public static void initialize(string appId, string configKey) { }
		public static void setLoginUser(string userName, UserLoginType type) { }
		public static void start() { started = true; }
		public static void stop() { started = false; }
		public static bool isStarted() { return started; }
		public static void trackSequentialEvent(string name, string step) { }
		public static void trackCustomEvent(string json, string logType) { }
		public static void flushCustomEvents() { }
		public static void sendProfile(string json, bool full) { }
	}
}
