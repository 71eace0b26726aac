/*
 * Act that places something on a TinyFarType layer. Parse returns null unless the act tag is
 * "far". CLASS_NAME and FAR_KEY are protected so that subclasses can reuse the same layer key.
 */
using System.Collections.Generic;

namespace StoryPlay
{
	public class ActFar : Act
	{
		protected const string CLASS_NAME = "far";
		protected const string FAR_KEY = "far";

		public TinyFarType Far { get; set; }

		public static ActFar Parse(Dictionary<string, object> d) {
			if (!d.ContainsKey(ACT_KEY) || d[ACT_KEY].ToString() != CLASS_NAME) return null;

			var ret = new ActFar();
			ret.Far = Unit.EnumParse<TinyFarType>(d, FAR_KEY);
			return ret;
		}

		public override string ToTitle() { return "[far]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = new Dictionary<string, object>();
			hash.Add(ACT_KEY, CLASS_NAME);
			hash.Add(FAR_KEY, Far.ToString());
			return hash;
		}
	}
}
