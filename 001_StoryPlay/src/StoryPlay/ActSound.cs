/*
 * Sound act that selects a sound source. Parse returns null on a tag mismatch, and the title
 * includes the source's enum name.
 */
using System.Collections.Generic;

namespace StoryPlay
{
	public class ActSound : Act
	{
		const string CLASS_NAME = "sound";
		const string SOURCE_KEY = "source";

		public SoundSourceType Source {get; set;}

		public static ActSound Parse(Dictionary<string, object> d) {
			if (!d.ContainsKey(ACT_KEY) || d[ACT_KEY].ToString() != CLASS_NAME) return null;

			var ret = new ActSound();
			ret.Source = Unit.EnumParse<SoundSourceType>(d, SOURCE_KEY);
			return ret;
		}

		public override string ToTitle() { return "[sound(" + Source + ")]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = new Dictionary<string, object>();
			hash.Add(ACT_KEY, CLASS_NAME);
			hash.Add(SOURCE_KEY, Source.ToString());
			return hash;
		}
	}
}
