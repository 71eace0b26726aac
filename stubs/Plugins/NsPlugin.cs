// Stand-in for the native device plugin (NsPlugin); plain: returns settable values.
public static class NsPlugin
{
	public static string SecureUDID { get; set; } = "test-device";
	public static string Accd { get; set; } = "";
	public static string AppliVersion { get; set; } = "1.0.0";

	public static string GetSecureUDID() { return SecureUDID; }
	public static string GetAccd() { return Accd; }
	public static string GetAppliVersion() { return AppliVersion; }
}
