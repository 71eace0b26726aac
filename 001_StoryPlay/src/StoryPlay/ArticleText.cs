using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// Speaker and message of a step. An effect child sets the text effect.
	/// </summary>
	public class ArticleText : Article
	{
		const string CLASS_NAME = "text";
		const string SPEAKER_KEY = "speaker";
		const string MESSAGE_KEY = "message";

		public string Speaker { get; set; }
		public string Message { get; set; }

		public static ArticleText Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticleText();
			ret.Speaker = Unit.StringParse(d, SPEAKER_KEY);
			ret.Message = Unit.StringParse(d, MESSAGE_KEY);
			ret.RetrieveUnits(d, UNITS_KEY);
			return ret;
		}

		/// <summary>
		/// Copies the speaker and the message only, so effects are not replayed.
		/// </summary>
		public ArticleText Clone() {
			var text = new ArticleText();
			text.Speaker = this.Speaker;
			text.Message = this.Message;
			return text;
		}

		public override string ToTitle() { return "[text]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = ToArticleHash(CLASS_NAME);
			hash.Add(SPEAKER_KEY, Speaker);
			hash.Add(MESSAGE_KEY, Message);
			return hash;
		}
	}
}
