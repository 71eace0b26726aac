using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// Block of a sheet. Its units other than pieces are shown with each of its pieces, and a
	/// label on it names its first piece.
	/// </summary>
	public class ArticleBlock : Article
	{
		const string CLASS_NAME = "block";
		protected const string LABEL_KEY = "label";

		public string Label { get; set; }

		public static ArticleBlock Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticleBlock();
			ret.Retrieve(d);
			return ret;
		}

		protected void Retrieve(Dictionary<string, object> d) {
			Label = Unit.StringParse(d, LABEL_KEY);
			RetrieveUnits(d, UNITS_KEY);
		}

		public override string ToTitle() { return "[block(" + Label + ")]"; }
		public override Dictionary<string, object> ToHash() { return ToHash(CLASS_NAME); }

		protected Dictionary<string, object> ToHash(string name) {
			var hash = ToArticleHash(name);
			hash.Add(LABEL_KEY, Label);
			return hash;
		}
	}
}
