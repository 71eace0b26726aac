using System.Collections.Generic;

namespace StoryPlay {
public class Article: Unit {
	// called cell array
	public const string ARTICLE_KEY = "article";

	public Article() : base() { }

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
