/*
 * Keeps a fixed catalog of error entries keyed by numeric code, each with Japanese, English and
 * system text, and hands out copies of them. Get builds the catalog on first use and returns a
 * clone of the matching entry, or a blank entry with code -1 when none matches. A caller can
 * attach retry and finish handlers to its copy, and each handler list fires at most once because
 * invoking it also clears it. SafeConvert reshapes free text into a compact key:value form joined
 * by "&".
 */
using System;
using System.Collections.Generic;

namespace StoryPlay
{
	public class Error
	{
		public const int UNKNOWN        = 4000;
		public const int USER_PLAY_CHECK = 4001;
		public const int DOWNLOAD_STORY = 4002;
		public const int CONFIG_CLEAR = 4003;
		public const int CAN_NOT_WRITE  = 4004;
		public const int NEXT_SCENARIO  = 4100;
		
		/// <summary>
		/// Codes of errors raised by the device.
		/// </summary>
		public static class ErrorTypeSystem
		{
			/// <summary>No writable cache folder, shown as the storage shortage.</summary>
			public const int INTERNAL_CACHE_NOT_AVAILABLE = CAN_NOT_WRITE;
		}
		
		public delegate void RetryHandler(Item error);
		public delegate void FinishHandler(Item error);
		public delegate void ReceiveErrorHandler(object sender, Item error);
		
		public class Item
		{
			/// <summary>
			/// -1 marks the blank entry Get returns when no catalog code matches.
			/// </summary>
			public int Code = -1;
			public string ForJapanese;
			public string ForEnglish;
			public string ForSystem;
			public object Argument;
			private event RetryHandler ListenRetry = null;
			private event FinishHandler ListenFinish = null;
			
			public Item()
			{
			}
			
			public Item(int code, string forJapanese, string forEnglish, string forSystem)
			{
				this.Code = code;
				this.ForJapanese = forJapanese;
				this.ForEnglish = forEnglish;
				this.ForSystem = forSystem;
			}
			
			/// <summary>
			/// Uses one text for the Japanese, English and system fields alike, as the UNKNOWN
			/// entry does.
			/// </summary>
			public Item(int code, string forUserAndSystem) : this(code, forUserAndSystem, forUserAndSystem, forUserAndSystem)
			{
			}
			
			/// <summary>
			/// Shallow copy that also copies the handler fields; catalog entries never receive
			/// handlers, since only clones leave Get, so each copy starts with none.
			/// </summary>
			public Item Clone()
			{
				return (Item)this.MemberwiseClone();
			}
			
			public event RetryHandler OnRetry
			{
				add
				{
					ListenRetry += value;
				}
				remove
				{
					ListenRetry -= value;
				}
			}
			
			public event FinishHandler OnFinish
			{
				add
				{
					ListenFinish += value;
				}
				remove
				{
					ListenFinish -= value;
				}
			}
			
			public bool IsEnableFinish()
			{
				return ListenFinish != null;
			}
			
			public bool IsEnableRetry()
			{
				return ListenRetry != null;
			}
			
			/// <summary>
			/// Handlers are dropped after the call, so a second InvokeRetry does nothing unless new
			/// handlers were attached in between.
			/// </summary>
			public void InvokeRetry()
			{
				if (ListenRetry != null)
				{ // retry は一回のみを想定.
					ListenRetry.Invoke(this);
				}
				ListenRetry = null;;
			}
			
			public void InvokeFinish()
			{
				if (ListenFinish != null)
				{ // finishは一回のみを想定.
					ListenFinish.Invoke(this);
				}
				ListenFinish = null;
			}
		}
		
		private static Error _Instance;
		private List<Item> _Errors;
		
		private Error()
		{
			this._Errors = new List<Item>();
			this._Errors.Add(new Item(UNKNOWN, "Unknown error")); // 4000
			this._Errors.Add(new Item(USER_PLAY_CHECK,
				                      "通信エラーです。再度接続します。",
				                      "Failed to read data. Trying to reconnect.",
				                      "CanNotCheckUserPlay")); // 4001
			this._Errors.Add(new Item(DOWNLOAD_STORY,
				                      "通信エラーです。再度接続します。",
				                      "Failed to read data. Trying to reconnect.",
				                      "CanNotDownloadStory")); // 4002
			this._Errors.Add(new Item(CONFIG_CLEAR,
			                          "タイトルへ戻ります",
			                          "Return to the main menu.",
			                          "InvalidConfig")); // 4003
			this._Errors.Add(new Item(CAN_NOT_WRITE,
				                      "端末の空き容量が足りません。不要なデータを削除し、端末の空き領域を増やしてください。",
				                      "There isn’t enough free space on your device. Please delete unnecessary data.",
				                      "NotEnoughStorage")); // 4004
			this._Errors.Add(new Item(NEXT_SCENARIO,
				                      "取得できないシナリオです",
				                      "This story is not currently available.",
				                      "InvalidScenario")); // 4100
		}
		
		/// <summary>
		/// Builds the catalog on the first call; returning a clone keeps handlers attached by one
		/// caller off every other caller's copy.
		/// </summary>
		public static Item Get(int code)
		{
			if(_Instance == null)
			{
				_Instance = new Error();
			}
			foreach(Item item in _Instance._Errors)
			{
				if (item.Code == code)
				{
					return item.Clone();
				}
			}
			return new Item();
		}
		
		/// <summary>
		/// Removes all spaces, turns "=" into ":" and each comma, semicolon or newline into
		/// "&amp;"; e.g. "a = b, c" becomes "a:b&amp;c". The three regexes are rebuilt on every
		/// call.
		/// </summary>
		public static string SafeConvert(string str)
		{
			var spaceChar = new System.Text.RegularExpressions.Regex("[ ]+");
			var equalChar = new System.Text.RegularExpressions.Regex("[=]");
			var doubleQuateChar = new System.Text.RegularExpressions.Regex("[,;\n]");
			str = spaceChar.Replace(str, string.Empty);
			str = equalChar.Replace(str, ":");
			str = doubleQuateChar.Replace(str, "&");
			return str;
		}
	}
}
