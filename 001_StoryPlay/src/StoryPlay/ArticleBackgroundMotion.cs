using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// Background movie by its path. A bgmotion child puts it in front or behind.
	/// </summary>
	public class ArticleBackgroundMotion : Article
	{
		const string CLASS_NAME = "bgmotion";
		const string PATH_KEY = "path";

		public string Path { get; set; }

		public static ArticleBackgroundMotion Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticleBackgroundMotion();
			ret.Path = Unit.StringParse(d, PATH_KEY);
			ret.RetrieveUnits(d, UNITS_KEY);
			return ret;
		}

		public override string ToTitle() { return "[bgmotion(" + Path + ")]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = ToArticleHash(CLASS_NAME);
			hash.Add(PATH_KEY, Path);
			return hash;
		}
	}
}
