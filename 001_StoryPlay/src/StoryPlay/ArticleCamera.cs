using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// Holds the screen and device effects of a step as effect children.
	/// </summary>
	public class ArticleCamera : Article
	{
		const string CLASS_NAME = "camera";

		public static ArticleCamera Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticleCamera();
			ret.RetrieveUnits(d, UNITS_KEY);
			return ret;
		}

		public override string ToTitle() { return "[camera]"; }
		public override Dictionary<string, object> ToHash() { return ToArticleHash(CLASS_NAME); }
	}
}
