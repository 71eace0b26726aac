/*
 * Holds a whole story: sheets keyed by number, speaker names used for token replacement, and named
 * resources. Parse and ToHash convert only the title and sheets, leaving each sheet to Sheet.
 * GarbageCollectResources trims the resources to those named by images.
 */
using System;
using System.Collections.Generic;

namespace StoryPlay
{
	public class StoryBody
	{
		const string TITLE_KEY = "title";
		const string SHEETS_KEY = "sheets";

		public Dictionary<string,Resource>	Resources = new Dictionary<string, Resource> ();
		public List<string> 	SpeakerNames = new List<string>();
		public Dictionary<int,Sheet>	Sheets = new Dictionary<int, Sheet> ();

		public StoryBody ()
		{
		}

		public string Title{ get; set; }
		public string Id{ get; set; }

		/// <summary>
		/// Numbers sheets 1, 2, 3 and on by count, overwriting the sheet's own number; if that
		/// number is already a key, as after parsing sheets with gaps, Dictionary.Add throws.
		/// </summary>
		public void AddSheet(Sheet s)
		{
			s.Number = Sheets.Count + 1;
			Sheets.Add(s.Number, s);
		}
			
		public Dictionary<string,object> ToHash()
		{
			try
			{
				var hash = new Dictionary<string,object>();
				hash.Add(TITLE_KEY, Title);
				var sheets = new List<Dictionary<string,object>>();
				foreach( var sheet in Sheets.Values)
				{
					var s = sheet.ToHash();
					if(s == null)
						continue;
					sheets.Add(s);
				}
				hash.Add(SHEETS_KEY, sheets);
				return hash;
			}
			catch(Exception e)
			{
				Log.Singleton().Error = e.Message;
				return null;
			}
		}

		/// <summary>
		/// A missing title or sheets key gives null, and a sheets value that is not a list gives a
		/// story with no sheets. A duplicate sheet number throws inside the try, so the whole parse
		/// returns null.
		/// </summary>
		public static StoryBody Parse(Dictionary<string,object> d)
		{
		
			try
			{
				var story = new StoryBody();
				if(!d.ContainsKey(TITLE_KEY) || !d.ContainsKey(SHEETS_KEY))
				{
					return null;
				}
				story.Title = d[TITLE_KEY].ToString();
				var sheets = d[SHEETS_KEY] as List<object>;
				if(sheets != null)
				{
					foreach(var s in sheets)
					{
						var h = s as Dictionary<string,object>;
						if(h == null)
							continue;
						var sheet = Sheet.Parse(h);
						if(sheet != null)
							story.Sheets.Add(sheet.Number, sheet);
					}
				}
				return story;
			}
			catch(Exception e)
			{
				Log.Singleton().Error = e.Message;
				return null;
			}
		}

		/// <summary>
		/// Keeps only resources whose name matches an ArticleImage name somewhere in the sheets,
		/// dropping unused names and null entries.
		/// </summary>
		public void GarbageCollectResources()
		{
			var usedList = new List<string>();
			var sheetsResources = new Dictionary<string, Resource>();
			foreach(var sheet in Sheets.Values)
			{
				this.AddImageName(sheet, usedList);
			}
			foreach(var name in usedList)
			{
				if(!Resources.ContainsKey(name))
					continue;
				var res = Resources[name];
				if(res == null)
					continue;
				sheetsResources.Add(name, res);
			}
			Resources = sheetsResources;
		}

		private void AddImageName(Unit parent, List<string> used)
		{
			foreach(var u in parent.Units)
			{
				var i = u as ArticleImage;
				if(i != null && !used.Contains(i.Name))
					used.Add(i.Name);
				this.AddImageName(u, used);
			}
		}

			
	}
}
