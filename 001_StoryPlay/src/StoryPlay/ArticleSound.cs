using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// Sound by file or cue name. A sound child gives the source and an effect child the fade.
	/// </summary>
	public class ArticleSound : Article
	{
		const string CLASS_NAME = "sound";
		const string NAME_KEY = "name";

		public string Name { get; set; }

		public static ArticleSound Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticleSound();
			ret.Name = Unit.StringParse(d, NAME_KEY);
			ret.RetrieveUnits(d, UNITS_KEY);
			return ret;
		}

		public override string ToTitle() { return "[sound(" + Name + ")]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = ToArticleHash(CLASS_NAME);
			hash.Add(NAME_KEY, Name);
			return hash;
		}
	}
}
