/*
 * Jump act that carries a switch type, a target sheet number and a target label. Parse returns
 * null on a tag mismatch, and ToHash writes all three fields.
 */
using System.Collections.Generic;

namespace StoryPlay
{
	public class ActJump : Act
	{
		const string CLASS_NAME = "jump";
		const string SWITCH_KEY = "switch";
		const string SHEET_KEY = "to_sheet";
		const string LABEL_KEY = "to_label";

		public SwitchType Switch { get; set; }
		public int ToSheet { get; set; }
		public string ToLabel { get; set; }

		public static ActJump Parse(Dictionary<string, object> d) {
			if (d.ContainsKey(ACT_KEY) && d[ACT_KEY].ToString() == CLASS_NAME) {
				var jump = new ActJump();
				jump.Switch = Unit.EnumParse<SwitchType>(d, SWITCH_KEY);
				jump.ToSheet = Unit.IntParse(d, SHEET_KEY);
				jump.ToLabel = Unit.StringParse(d, LABEL_KEY);
				return jump;
			} else {
				return null;
			}
		}

		public override string ToTitle() {
			return "[jump]";
		}
		public override Dictionary<string, object> ToHash() {
			var hash = new Dictionary<string, object>();
			hash.Add(ACT_KEY, CLASS_NAME);
			hash.Add(SWITCH_KEY, Switch.ToString());
			hash.Add(SHEET_KEY, ToSheet);
			hash.Add(LABEL_KEY, ToLabel);
			return hash;
		}

		// 上書き。不整合状態を作ると予期せぬ挙動を起こす可能性もあるけど...
		public void Merge(ActJump jump) {
			if (jump.ToSheet > 0) ToSheet = jump.ToSheet;
			if (jump.ToLabel != null) ToLabel = jump.ToLabel;
		}
	}
}
