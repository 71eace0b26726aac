using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// One step of play. The units shown at the step are its direct children.
	/// </summary>
	public class ArticlePiece : ArticleBlock
	{
		const string CLASS_NAME = "piece";

		public static new ArticlePiece Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticlePiece();
			ret.Retrieve(d);
			return ret;
		}

		public override string ToTitle() { return "[piece(" + Label + ")]"; }
		public override Dictionary<string, object> ToHash() { return ToHash(CLASS_NAME); }
	}
}
