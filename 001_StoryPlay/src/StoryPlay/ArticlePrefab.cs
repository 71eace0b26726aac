using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// Prefab by its Resources path. A far child puts it in front or behind.
	/// </summary>
	public class ArticlePrefab : Article
	{
		const string CLASS_NAME = "prefab";
		const string URI_KEY = "uri";

		public string Uri { get; set; }

		public static ArticlePrefab Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticlePrefab();
			ret.Uri = Unit.StringParse(d, URI_KEY);
			ret.RetrieveUnits(d, UNITS_KEY);
			return ret;
		}

		public override string ToTitle() { return "[prefab(" + Uri + ")]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = ToArticleHash(CLASS_NAME);
			hash.Add(URI_KEY, Uri);
			return hash;
		}
	}
}
