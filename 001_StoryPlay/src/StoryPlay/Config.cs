/*
 * Holds the player's launch settings, read from a JSON object of named parameters, and moves them
 * between that form, a merged working copy and a saved record for each story type. Parse and the
 * Factory methods fill fields through the AssignFromDictionary overloads, which leave a field
 * unchanged when its key is missing, except the int fields, which reset to a given default. Merge
 * layers one parsed Config over another, taking only values that count as given. SaveLocal encodes
 * the story position and choices into PlayerPrefs under a key built from the story type, and
 * LoadLocal and ClearLocal must be given that same type to find it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography; 

namespace StoryPlay
{
	public class Config
	{
		/// <summary>コマンドライン引数（ローカル設定）</summary>
		private const string LOCAL_KEY = "StoryPlay.Config.Local";
		/// <summary>コマンドライン引数（dLアプリＩＤ）</summary>
		public const string  DLAP_UID_PARAM = "vid";
		/// <summary>コマンドライン引数（ビジュアルノベルタイプＩＤ）</summary>
		public const string  GSTORY_TYPE_PARAM = "story_type";
		/// <summary>コマンドライン引数（作業ディレクトリ）</summary>
		public const string  TEMP_DIR = "temp_dir";
		/// <summary>コマンドライン引数（接続先ドメイン）</summary>
		public const string  DOMAIN_PARAM = "domain";
		/// <summary>コマンドライン引数（ウインドウサイズ）</summary>
		public const string  DISPLAY_FIT_PARAM = "display_fit";
		// ↓コマンドライン引数およびローカル設定に保存される引数
		/// <summary>コマンドライン引数（ストーリＩＤ）</summary>
		public const string  STORY_PARAM = "story_id";
		/// <summary>コマンドライン引数（シナリオＩＤ）</summary>
		public const string  SCENARIO_PARAM = "scenario_id";
		/// <summary>コマンドライン引数（シート番号）</summary>
		public const string  SHEET_PARAM = "sheet_number";
		/// <summary>コマンドライン引数（シナリオ選択肢）</summary>
		public const string  CHOICE_PARAM = "choice_answer";
		public const string  RETURN_VIEW_PARAM = "return_view_name";
		/// <summary>コマンドライン引数（ユーザ姓）</summary>
		public const string FIRST_NAME_PARAM = "first_name";
		/// <summary>コマンドライン引数（ユーザ名）</summary>
		public const string  LAST_NAME_PARAM = "last_name";
		/// <summary>コマンドライン引数（BGM設定）</summary>
		public const string  ENABLE_BGM_PARAM = "bgm_flag";
		/// <summary>コマンドライン引数（リザルトスコア）</summary>
		public const string SCORE_PARAM = "score";
		public const string BRANCH_PARAM = "branch_score";
		/// <summary>コマンドライン引数（エラーコード）</summary>
		public const string  ERROR_PARAM = "error_code";
		/// <summary>エラーレポート引数（スタックトレース）</summary>
		public const string  ERROR_REPORT_PARAM = "stack_traces";
		
		/// <summary>
		/// Three-state flag, so a parsed value can be "not given" (NONE) as well as on or off;
		/// FALSE is -1, which makes the zero value of the enum NONE.
		/// </summary>
		public enum Tribool
		{
			NONE = 0,
			TRUE = 1,
			FALSE = -1
		}
		
		#region fields
		/// <summary>
		/// Window fitting mode picked by the display_fit parameter; Parse matches the lowercased
		/// member name, so "width_height" selects WIDTH_HEIGHT, and Merge treats NONE as not given.
		/// </summary>
		public enum DisplayFitCode
		{
			NONE  = 0,
			WIDTH = 1,
			HEIGHT = 2,
			WIDTH_HEIGHT = 3,
			NO_NEED = 4,
		}

		/// <summary>
		/// Separator used by ToString and GetAudioFiles; it comes from the platform, so it is
		/// "\r\n" on Windows and "\n" elsewhere.
		/// </summary>
		public readonly string LINE_BREAK = Environment.NewLine;
		public string TempDir;
		public string BaseUrl;
		public string DlapUid;
		public int StoryId;
		public string GstoryTypeId;
		public string ScenarioId;
		public string GotoScenarioId;
		public int SheetNumber;
		public string ReturnViewId;
		public string Error;
		public string VersionInfo;
		public string UserFirstName;
		public string UserLastName;
		/// <summary>
		/// Starts at WIDTH rather than NONE, so a Config built by Factory without display_fit still
		/// carries WIDTH, and Merge copies that onto its target.
		/// </summary>
		public DisplayFitCode DisplayFit = DisplayFitCode.WIDTH;
		/// <summary>
		/// Scenario choice answers as a nested JSON object; Clone and Merge share this same
		/// dictionary instance rather than copying it.
		/// </summary>
		public Dictionary<string, object> Choiced = new Dictionary<string, object>();
		/// <summary>
		/// Starts at TRUE; Parse changes it only when bgm_flag holds an integer string.
		/// </summary>
		public Tribool EnableBgm = Tribool.TRUE;
		/// <summary>
		/// Parse resets Score to int.MinValue and BranchScore to 9 when their keys are absent, and
		/// Merge copies both unconditionally, so merging a Config without them puts these defaults
		/// into the target.
		/// </summary>
		public int Score;
		public int BranchScore;
		#endregion
		
		#region public methods
		/// <summary>
		/// Shallow copy: value fields are independent, but Choiced still refers to the same
		/// dictionary, so changing choices through the clone changes the original as well.
		/// </summary>
		public Config Clone()
		{
			return (Config)this.MemberwiseClone();
		}
		
		/// <summary>
		/// Summary for logging; the width and height come from the current Unity screen, not from
		/// any stored field.
		/// </summary>
		public override string ToString ()
		{
			return "base_url=" + BaseUrl + ", width=" + Screen.width + ", height=" + Screen.height + ", fit=" + DisplayFit + LINE_BREAK
				 + "\ttemp_dir=" + TempDir + LINE_BREAK
				 + "\tdlap=" + DlapUid + ", type=" + GstoryTypeId + ", scenario=" + ScenarioId + LINE_BREAK;
		}
		
		/// <summary>
		/// Lists the .mp3 files directly inside TempDir, one per line after the "audio_files="
		/// prefix; Directory.GetFiles throws if TempDir is null or missing, and nothing here
		/// catches that.
		/// </summary>
		public string GetAudioFiles()
		{
			string[] ls = Directory.GetFiles(this.TempDir, "*.mp3");
			return "audio_files=" + string.Join(LINE_BREAK, ls);
		}
		
		/// <summary>
		/// Resets only the scenario position; domain, folders, user names, choices, BGM flag and
		/// scores are kept, and Error becomes the string "0" rather than null.
		/// </summary>
		public void ClearScenario()
		{
			this.StoryId = 0;
			this.GstoryTypeId = null;
			this.ScenarioId = null;
			this.GotoScenarioId = null;
			this.SheetNumber = 0;
			this.ReturnViewId = null;
			this.Error = "0";
		}
		
		/// <summary>
		/// Skips null or empty strings, negative ints and an empty choice map, but zero ints are
		/// still written, so a StoryId of 0 is included.
		/// </summary>
		public string ToJson()
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			this.AssignToDictionary(dic, Config.DLAP_UID_PARAM, this.DlapUid);
			this.AssignToDictionary(dic, Config.GSTORY_TYPE_PARAM, this.GstoryTypeId);
			this.AssignToDictionary(dic, Config.STORY_PARAM, this.StoryId);
			this.AssignToDictionary(dic, Config.SCENARIO_PARAM, this.ScenarioId);
			this.AssignToDictionary(dic, Config.SHEET_PARAM, this.SheetNumber);
			this.AssignToDictionary(dic, Config.RETURN_VIEW_PARAM, this.ReturnViewId);
			this.AssignToDictionary(dic, Config.CHOICE_PARAM, this.Choiced);
			return Util.MiniJson.Serialize(dic);
		}
		
		/// <summary>
		/// For example, type "abc" gives "StoryPlay.Config.Local.abc", so each story type keeps its
		/// own saved record.
		/// </summary>
		private static string GetPreferenceKey(string type)
		{
			return LOCAL_KEY + "." + type;
		}
		
		/// <summary>
		/// Only story, scenario, sheet and choices are stored; the record is replaced each time and
		/// PlayerPrefs.Save writes it out at once. The key uses GstoryTypeId, so that must be set
		/// first.
		/// </summary>
		public void SaveLocal()
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			this.AssignToDictionary(dic, Config.STORY_PARAM, this.StoryId);
			this.AssignToDictionary(dic, Config.SCENARIO_PARAM, this.ScenarioId);
			this.AssignToDictionary(dic, Config.SHEET_PARAM, this.SheetNumber);
			this.AssignToDictionary(dic, Config.CHOICE_PARAM, this.Choiced);
			var json = Util.MiniJson.Serialize(dic);
			var safe = VLSecurityUtil.Encode(json);
			string key = GetPreferenceKey(this.GstoryTypeId);
			PlayerPrefs.SetString(key, safe);
			PlayerPrefs.Save();
		}
		
		/// <summary>
		/// Returns null when nothing is stored, when decoding yields nothing, or when any step
		/// throws; otherwise it returns a fresh Config holding the saved fields, with every other
		/// field at its initial or Parse default.
		/// </summary>
		public static Config LoadLocal(string storyType)
		{
			try
			{
				string key = GetPreferenceKey(storyType);
				string safe = PlayerPrefs.GetString(key, string.Empty);
				if (string.IsNullOrEmpty(safe))
				{
					return null;
				}
				var json = VLSecurityUtil.Decode(safe);
				if (string.IsNullOrEmpty(json))
				{
					return null;
				}
				Config config = new Config();
				config.Parse(json);
				return config;
			}
			catch
			{
				return null;
			}
		}
		
		public static void ClearLocal(string storyType)
		{
			string key = GetPreferenceKey(storyType);
			PlayerPrefs.DeleteKey(key);
		}
		
		/// <summary>
		/// If the text does not deserialize to a JSON object, the as-cast gives null and the
		/// dictionary overload returns without changing anything.
		/// </summary>
		public void Parse(string jsonstr)
		{
			this.Parse(Util.MiniJson.Deserialize(jsonstr) as Dictionary<string, object>);
		}
		
		public static Config Factory(string jsonstr)
		{ // Factory Pattern
			Config config = new Config();
			config.Parse(jsonstr);
			return config;
		}

		/// <summary>
		/// Applies each known key over the current values, so Parse on an existing Config acts as
		/// an update, except that StoryId, SheetNumber, Score and BranchScore fall back to their
		/// defaults when their keys are missing.
		/// </summary>
		public void Parse(Dictionary<string,object> dic)
		{
			if(dic == null)
			{
				return;
			}
			this.AssignFromDictionary(dic, Config.TEMP_DIR, ref this.TempDir);
			this.AssignFromDictionary(dic, Config.DOMAIN_PARAM, ref this.BaseUrl);
			this.AssignFromDictionary(dic, Config.DLAP_UID_PARAM, ref this.DlapUid);
			this.AssignFromDictionary(dic, Config.GSTORY_TYPE_PARAM, ref this.GstoryTypeId);
			this.AssignFromDictionary(dic, Config.STORY_PARAM, ref this.StoryId, 0);
			this.AssignFromDictionary(dic, Config.SCENARIO_PARAM, ref this.ScenarioId);
			this.AssignFromDictionary(dic, Config.SHEET_PARAM, ref this.SheetNumber, 0);
			this.AssignFromDictionary(dic, Config.RETURN_VIEW_PARAM, ref this.ReturnViewId);
			// display_fit is read into a local string and compared with each member's lowercased
			// name; a value that matches none leaves DisplayFit as it was.
			string fitstr = null;
			this.AssignFromDictionary(dic, Config.DISPLAY_FIT_PARAM, ref fitstr);
			if (!string.IsNullOrEmpty(fitstr))
			{
				foreach(DisplayFitCode dfit in Enum.GetValues(typeof(DisplayFitCode)))
				{
					if (fitstr == dfit.ToString().ToLower())
					{
						this.DisplayFit = dfit;
					}
				}
			}
			// A choice_answer value that is not a JSON object sets Choiced to null through the
			// as-cast.
			this.AssignFromDictionary(dic, Config.CHOICE_PARAM, ref this.Choiced);
			this.AssignFromDictionary(dic, Config.FIRST_NAME_PARAM, ref this.UserFirstName);
			this.AssignFromDictionary(dic, Config.LAST_NAME_PARAM, ref this.UserLastName);
			this.AssignFromDictionary(dic, Config.ENABLE_BGM_PARAM, ref this.EnableBgm);
			this.AssignFromDictionary(dic, Config.SCORE_PARAM, ref this.Score, int.MinValue);
			this.AssignFromDictionary(dic, Config.BRANCH_PARAM, ref this.BranchScore, 9);
		}

		public static Config Factory(Dictionary<string,object> dic)
		{ // Factory Pattern
			Config config = new Config();
			config.Parse(dic);
			return config;
		}
		
		/// <summary>
		/// Null or empty strings, ints of 0 or less, NONE enums and empty choice maps in c count as
		/// not given and keep this Config's current value.
		/// </summary>
		public void Merge(Config c)
		{
			if (c == null)
			{
				return;
			}
			if(!string.IsNullOrEmpty(c.TempDir))
			{
				this.TempDir = c.TempDir;
			}
			if(!string.IsNullOrEmpty(c.BaseUrl))
			{
				this.BaseUrl = c.BaseUrl;
			}
			if(!string.IsNullOrEmpty(c.DlapUid))
			{
				this.DlapUid = c.DlapUid;
			}
			if(!string.IsNullOrEmpty(c.GstoryTypeId))
			{
				this.GstoryTypeId = c.GstoryTypeId;
			}
			if(c.StoryId > 0)
			{
				this.StoryId = c.StoryId;
			}
			if(!string.IsNullOrEmpty(c.ScenarioId))
			{
				this.ScenarioId = c.ScenarioId;
			}
			if(c.SheetNumber > 0)
			{
				this.SheetNumber = c.SheetNumber;
			}
			if(!string.IsNullOrEmpty(c.ReturnViewId))
			{
				this.ReturnViewId = c.ReturnViewId;
			}
			if(c.DisplayFit != DisplayFitCode.NONE)
			{
				this.DisplayFit = c.DisplayFit;
			}
			if(c.Choiced != null && c.Choiced.Count > 0)
			{
				this.Choiced = c.Choiced;
			}
			if(!string.IsNullOrEmpty(c.UserFirstName))
			{
				this.UserFirstName = c.UserFirstName;
			}
			if(!string.IsNullOrEmpty(c.UserLastName))
			{
				this.UserLastName = c.UserLastName;
			}
			if(c.EnableBgm != Tribool.NONE)
			{
				this.EnableBgm = c.EnableBgm;
			}
			this.Score = c.Score;
			this.BranchScore = c.BranchScore;
		}

		/// <summary>
		/// Each AssignToDictionary overload adds the pair only when the value counts as present;
		/// Dictionary.Add throws on a repeated key, so each key is written once per map.
		/// </summary>
		private void AssignToDictionary(Dictionary<string,object> d, string key, Dictionary<string,object> value)
		{
			if(value == null || value.Count == 0)
			{
				return;
			}
			d.Add(key, value);
		}
		
		private void AssignToDictionary(Dictionary<string,object> d, string key, string value)
		{
			if(string.IsNullOrEmpty(value))
			{
				return;
			}
			d.Add(key, value);
		}
		
		/// <summary>
		/// Writes TRUE as "1" and FALSE as "0", the same strings the Tribool reader maps back.
		/// </summary>
		private void AssignToDictionary(Dictionary<string,object> d, string key, Tribool value)
		{
			if(value == Tribool.NONE)
			{
				return;
			}
			d.Add(key, value == Tribool.TRUE ? "1" : "0");
		}
		
		/// <summary>
		/// Negative values are dropped, so 0 is written but -1 is not.
		/// </summary>
		private void AssignToDictionary(Dictionary<string,object> d, string key, int value)
		{
			if(value < 0)
			{
				return;
			}
			d.Add(key, value);
		}
		
		/// <summary>
		/// Missing, null and empty values leave the field unchanged; other values are stored
		/// through ToString, so a number 5 becomes "5".
		/// </summary>
		private void AssignFromDictionary(Dictionary<string,object> d, string key, ref string value)
		{
			if(!d.ContainsKey(key) || d[key] == null)
			{
				return;
			}
			string val = d[key].ToString();
			if(val.Length > 0)
			{
				value = val;
			}
		}
		
		/// <summary>
		/// Accepts any value whose text parses as an integer: "0" gives FALSE, "1" gives TRUE, "2"
		/// gives NONE, while non-numeric text leaves the field unchanged.
		/// </summary>
		private void AssignFromDictionary(Dictionary<string,object> d, string key, ref Tribool value)
		{
			if(!d.ContainsKey(key) || d[key] == null)
			{
				return;
			}
			string str = d[key].ToString();
			int val;
			if (int.TryParse(str, out val))
			{
				switch (val)
				{
				case 0: value = Tribool.FALSE; break;
				case 1: value = Tribool.TRUE; break;
				default: value = Tribool.NONE; break;
				}
			}
		}
		
		/// <summary>
		/// Unlike the other readers this one first resets the field to first; int.TryParse writes 0
		/// on failure, so "abc" yields 0, while a missing key yields first.
		/// </summary>
		private void AssignFromDictionary(Dictionary<string,object> d, string key, ref int value, int first)
		{
			value = first;
			if(!d.ContainsKey(key) || d[key] == null || string.IsNullOrEmpty(d[key].ToString()))
			{
				return;
			}
			string val = d[key].ToString();
			int.TryParse(val, out value);
		}
		
		/// <summary>
		/// Only a nested JSON object survives the as-cast; any other value type sets the field to
		/// null.
		/// </summary>
		private void AssignFromDictionary(Dictionary<string,object> d, string key, ref Dictionary<string,object> dic)
		{
			if(!d.ContainsKey(key) || d[key] == null)
			{
				return;
			}
			dic = d[key] as Dictionary<string,object>;
		}
		
		/// <summary>
		/// Only the story type and scenario are required, and both must be non-empty.
		/// </summary>
		public bool IsParametersValid()
		{
			return !string.IsNullOrEmpty(this.GstoryTypeId) && !string.IsNullOrEmpty(this.ScenarioId);
		}
		
		public bool IsGoingToFinish()
		{
			return false;
		}
		
		private static string _PackageName = null;
		/// <summary>
		/// True when either the domain or the app package name contains one of the debug markers.
		/// </summary>
		public bool IsDebug()
		{
			return this.IsDebugUrl() || this.IsDebugPackageName();
		}
		
		private bool IsDebugUrl()
		{
			if (this.BaseUrl == null)
			{
				return false;
			}
			// Plain substring search anywhere in BaseUrl, not a parsed host comparison.
			return this.BaseUrl.IndexOf("debughost.example/") != -1 || this.BaseUrl.IndexOf("staginghost.example/") != -1;
		}
		
		/// <summary>
		/// The package name is read once from the Android activity and cached in a static field
		/// shared by all instances; on any failure, such as running outside Android, a name without
		/// the debug marker is cached, so later calls return false without retrying.
		/// </summary>
		private bool IsDebugPackageName()
		{
			try
			{
				if (_PackageName == null)
				{
					AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
					_PackageName = currentActivity.Call<string>("getPackageName");
				}
			}
			catch (Exception)
			{
				_PackageName = "com.releasehost";
			}
			if (_PackageName == null)
			{
				return false;
			}
			return _PackageName.IndexOf("com.debughost") != -1;
		}
		#endregion		 
		
	}
}
