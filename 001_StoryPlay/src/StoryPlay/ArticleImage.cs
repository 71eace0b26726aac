using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// Image by file name. Its fix, move, shake and swap children place it, and a particles child
	/// uses it as the particle texture.
	/// </summary>
	public class ArticleImage : Article
	{
		const string CLASS_NAME = "image";
		const string NAME_KEY = "name";

		public string Name { get; set; }

		public static ArticleImage Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticleImage();
			ret.Name = Unit.StringParse(d, NAME_KEY);
			ret.RetrieveUnits(d, UNITS_KEY);
			return ret;
		}

		/// <summary>
		/// Copies the name without the children.
		/// </summary>
		public ArticleImage Clone() {
			var image = new ArticleImage();
			image.Name = this.Name;
			return image;
		}

		public override string ToTitle() { return "[image(" + Name + ")]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = ToArticleHash(CLASS_NAME);
			hash.Add(NAME_KEY, Name);
			return hash;
		}
	}
}
