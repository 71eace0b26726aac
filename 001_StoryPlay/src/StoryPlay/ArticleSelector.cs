using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// The choices of a step, in display order. Play waits on it until one is selected.
	/// </summary>
	public class ArticleSelector : Article
	{
		const string CLASS_NAME = "selector";

		/// <summary>
		/// Only choices are kept, so a unit's index is the index of the selected choice.
		/// </summary>
		public static ArticleSelector Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticleSelector();
			ret.RetrieveUnits(d, UNITS_KEY);
			ret.Units.RemoveAll(u => !(u is ArticleChoice));
			return ret;
		}

		public override string ToTitle() { return "[selector]"; }
		public override Dictionary<string, object> ToHash() { return ToArticleHash(CLASS_NAME); }
	}
}
