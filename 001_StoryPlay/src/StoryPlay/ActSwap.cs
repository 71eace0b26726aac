/*
 * Swap act that extends ActFix with a sub name and main and sub frame indices. The copying
 * constructor returns early on a null fix, so the swap fields also stay at their defaults. Parse
 * ignores Retrieve's result: unlike the other ActFix types, it returns an object even when origin
 * or far is missing.
 */
using System.Collections.Generic;

namespace StoryPlay
{
	public class ActSwap : ActFix
	{
		new const string CLASS_NAME = "swap";
		const string SUB_NAME_KEY = "sub_name_key";
		const string MAIN_KEY = "main_frame_key";
		const string SUB_KEY = "sub_frame_key";

		public ActSwap() {}
		public ActSwap(ActFix fix, string subname, int main, int sub) {
			if (fix == null) return;
			this.Far = fix.Far;
			this.Origin = fix.Origin;
			this.WidthScale = fix.WidthScale;
			this.HeightScale = fix.HeightScale;
			SubName = subname;
			MainFrame = main;
			SubFrame = sub;
		}
		public string SubName { get; set; }
		public int MainFrame { get; set; }
		public int SubFrame { get; set; }

		public static new ActSwap Parse(Dictionary<string, object> d) {
			if (!d.ContainsKey(ACT_KEY) || d[ACT_KEY].ToString() != CLASS_NAME) return null;
			var ret = new ActSwap();
			ret.Retrieve(d);

			ret.SubName		= Unit.StringParse(d, SUB_NAME_KEY);
			ret.MainFrame	= Unit.IntParse(d, MAIN_KEY);
			ret.SubFrame	= Unit.IntParse(d, SUB_KEY);
			return ret;
		}
		
		public override string ToTitle() { return "[swap]"; }
		public override Dictionary<string, object> ToHash() {
			// Starts from the base fix fields, then replaces the tag with "swap" and adds the
			// three swap fields.
			var hash = base.ToHash();
			hash[ACT_KEY] = CLASS_NAME;
			hash[SUB_NAME_KEY]	= SubName;
			hash[MAIN_KEY]	= MainFrame;
			hash[SUB_KEY] = SubFrame;
			return hash;
		}
	};
}
