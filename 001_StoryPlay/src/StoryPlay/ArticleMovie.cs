/*
 * Story article for a full-screen movie. Parse reads its file name and child units from a
 * dictionary tagged movie, and ToHash writes the name back under the same name key.
 */
using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// Full-screen movie by file name.
	/// </summary>
	public class ArticleMovie : Article
	{
		const string CLASS_NAME = "movie";
		const string NAME_KEY = "name";

		public string Name { get; set; }

		public static ArticleMovie Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticleMovie();
			ret.Name = Unit.StringParse(d, NAME_KEY);
			ret.RetrieveUnits(d, UNITS_KEY);
			return ret;
		}

		public override string ToTitle() { return "[movie(" + Name + ")]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = ToArticleHash(CLASS_NAME);
			hash.Add(NAME_KEY, Name);
			return hash;
		}
	}
}
