using System.Collections.Generic;

namespace StoryPlay {
public class Article: Unit {
	// called cell array
	public const string ARTICLE_KEY = "article";

	public Article() : base() { }

	/// <summary>
	/// True only when the record's article is name. A missing or null value is no match, so the
	/// parsers never throw on it.
	/// </summary>
	protected static bool IsArticle(Dictionary<string, object> d, string name) {
		return d != null && d.ContainsKey(ARTICLE_KEY) && d[ARTICLE_KEY] != null && d[ARTICLE_KEY].ToString() == name;
	}

	/// <summary>
	/// The article name and the children. Each article adds its own keys to it.
	/// </summary>
	protected Dictionary<string, object> ToArticleHash(string name) {
		var hash = new Dictionary<string, object>();
		hash.Add(ARTICLE_KEY, name);
		hash.Add(UNITS_KEY, ToChildrenHash());
		return hash;
	}

	/// <summary>
	/// Unit.ToHash returns null by default, so null entries can appear in this list.
	/// </summary>
	public virtual List<Dictionary<string, object>> ToChildrenHash() {
		var children = new List<Dictionary<string, object>>();
		foreach (var u in Units) {
			children.Add(u.ToHash());
		}
		return children;
	}
}
} // StoryPlay
