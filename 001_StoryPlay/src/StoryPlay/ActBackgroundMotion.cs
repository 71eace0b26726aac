/*
 * Background-motion act that reuses ActFar's layer key under the tag "bgmotion" and inherits the
 * "[far]" title. Its Parse hides ActFar.Parse, so callers must call this type's Parse to get it.
 */
using System.Collections.Generic;

namespace StoryPlay
{
	public class ActBackgroundMotion : ActFar
	{
		const string CLASS_NAME = "bgmotion";

		public static new ActBackgroundMotion Parse(Dictionary<string, object> d) {
			if (!d.ContainsKey(ACT_KEY) || d[ACT_KEY].ToString() != CLASS_NAME) return null;

			var ret = new ActBackgroundMotion();
			ret.Far = Unit.EnumParse<TinyFarType>(d, FAR_KEY);
			return ret;
		}

		public override Dictionary<string, object> ToHash() {
			var hash = new Dictionary<string, object>();
			hash.Add(ACT_KEY, CLASS_NAME);
			hash.Add(FAR_KEY, Far.ToString());
			return hash;
		}
	};
}
