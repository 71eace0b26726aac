using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// One choice. Selecting it jumps to ToSheet and ToLabel (0 is the current sheet, null its
	/// first piece). A ToNextSheet above 0 is where the sheet's END jump goes afterwards.
	/// </summary>
	public class ArticleChoice : Article
	{
		const string CLASS_NAME = "choice";
		const string TEXT_KEY = "text";
		const string SHEET_KEY = "to_sheet";
		const string LABEL_KEY = "to_label";
		const string NEXT_SHEET_KEY = "to_next_sheet";

		public string Text { get; set; }
		public int ToSheet { get; set; }
		public string ToLabel { get; set; }
		public int ToNextSheet { get; set; }

		public static ArticleChoice Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticleChoice();
			ret.Text = Unit.StringParse(d, TEXT_KEY);
			ret.ToSheet = Unit.IntParse(d, SHEET_KEY);
			ret.ToLabel = Unit.StringParse(d, LABEL_KEY);
			ret.ToNextSheet = Unit.IntParse(d, NEXT_SHEET_KEY);
			ret.RetrieveUnits(d, UNITS_KEY);
			return ret;
		}

		public override string ToTitle() { return "[choice(" + Text + ")]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = ToArticleHash(CLASS_NAME);
			hash.Add(TEXT_KEY, Text);
			hash.Add(SHEET_KEY, ToSheet);
			hash.Add(LABEL_KEY, ToLabel);
			hash.Add(NEXT_SHEET_KEY, ToNextSheet);
			return hash;
		}
	}
}
