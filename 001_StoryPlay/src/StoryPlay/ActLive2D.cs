/*
 * Live2D act that parses both Far and live2dType from the same "far" key, as two different enums.
 * ToHash writes only Far, and the title is the inherited "[far]".
 */
using System.Collections.Generic;

namespace StoryPlay
{
	public class ActLive2D : ActFar
	{
		const string CLASS_NAME = "live2d";

		public Live2DFarType live2dType { get;set; }

		public static new ActLive2D Parse(Dictionary<string, object> d) {
			if (!d.ContainsKey(ACT_KEY) || d[ACT_KEY].ToString() != CLASS_NAME) return null;

			var ret = new ActLive2D();
			ret.Far = Unit.EnumParse<TinyFarType>(d, FAR_KEY);
			ret.live2dType = Unit.EnumParse<Live2DFarType>(d, FAR_KEY);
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
