namespace StoryPlay
{
	/// <summary>
	/// Keeps the latest info and the latest error message. Download threads write them too, so
	/// access is locked. Both start empty and are never null.
	/// </summary>
	public class Log
	{
		private static readonly Log _Instance = new Log();
		private readonly object _Lock = new object();
		private string _Info = string.Empty;
		private string _Error = string.Empty;

		private Log() {}

		public static Log Singleton() { return _Instance; }

		public string Info
		{
			get { lock (_Lock) { return _Info; } }
			set { lock (_Lock) { _Info = value ?? string.Empty; } }
		}

		public string Error
		{
			get { lock (_Lock) { return _Error; } }
			set { lock (_Lock) { _Error = value ?? string.Empty; } }
		}
	}
}
