/*
 * Fix act that anchors an element at an origin on a far layer, with optional width and height
 * scales. ActMove and ActShake extend it: they share Retrieve for the common fields, and their
 * ToHash calls the base version and then overwrites the act tag. Parse returns null when the tag
 * differs or when the origin or far key is missing.
 */
using System.Collections.Generic;

namespace StoryPlay
{
	public class ActFix : Act
	{
		protected const string CLASS_NAME = "fix";
		protected const string FAR_KEY = "far";
		protected const string ORIGIN_KEY = "origin";
		protected const string WIDTH_SCALE = "width_scale";
		protected const string HEIGHT_SCALE = "height_scale";

		public FarType Far { get; set; }
		public AnchorType Origin { get; set; }
			
		/// <summary>
		/// Scales are not set here, so they start at 0.
		/// </summary>
		public ActFix() {
			this.Far = FarType.BASE_C;
			this.Origin = AnchorType.CENTER;
		}

		public float WidthScale { get; set; }
		public float HeightScale { get; set; }

		public static ActFix Parse(Dictionary<string, object> d) {
			if (!d.ContainsKey(ACT_KEY) || d[ACT_KEY].ToString() != CLASS_NAME) return null;

			var ret = new ActFix();
			if (!ret.Retrieve(d)) return null;
			return ret;
		}
			
		/// <summary>
		/// Needs both origin and far keys; when either is missing it returns false and leaves every
		/// field unchanged.
		/// </summary>
		protected bool Retrieve(Dictionary<string, object> d) {
			if (!d.ContainsKey(ORIGIN_KEY) || !d.ContainsKey(FAR_KEY)) return false;

			Origin = Unit.EnumParse<AnchorType>(d, ORIGIN_KEY);
			Far = Unit.EnumParse<FarType>(d, FAR_KEY);

			// スケール指定はオプションなので、ないor数字が壊れていても大丈夫
			float fin = 0f;
			// Example: "1.5" sets WidthScale to 1.5, while a missing, null or non-numeric value
			// keeps the current value (0 on a new instance).
			if ( d.ContainsKey(WIDTH_SCALE) && d[WIDTH_SCALE] != null && float.TryParse(d[WIDTH_SCALE].ToString(), out fin) ) WidthScale = fin;
			fin = 0f;
			if ( d.ContainsKey(HEIGHT_SCALE) && d[HEIGHT_SCALE] != null && float.TryParse(d[HEIGHT_SCALE].ToString(), out fin) ) HeightScale = fin;

			return true;
		}

		public override string ToTitle() { return "[fix]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = new Dictionary<string, object>();
			hash.Add(ACT_KEY, CLASS_NAME);
			hash.Add(ORIGIN_KEY, Origin.ToString());
			hash.Add(FAR_KEY, Far.ToString());
			// Scales are stored as float values, while the enums are stored as their names.
			hash.Add(WIDTH_SCALE, WidthScale);
			hash.Add(HEIGHT_SCALE, HeightScale);
			return hash;
		}

		/// <summary>
		/// Copies the four shared fields into a plain ActFix, even when called on a subclass.
		/// </summary>
		public ActFix Clone() {
			ActFix fix = new ActFix();
			fix.Origin = this.Origin;
			fix.Far = this.Far;
			fix.WidthScale = this.WidthScale;
			fix.HeightScale = this.HeightScale;
			return fix;
		}
	}

	public class ActMove : ActFix
	{
		/// <summary>
		/// Hides the base tag, so this class's Parse and ToHash use "move".
		/// </summary>
		protected new const string CLASS_NAME = "move";
		protected const string DESTINATION_KEY = "destination";

		public AnchorType Destination { get; set; }

		public ActMove() { Destination = AnchorType.CENTER; }

		public static new ActMove Parse(Dictionary<string, object> d) {
			if (!d.ContainsKey(ACT_KEY) || d[ACT_KEY].ToString() != CLASS_NAME) return null;

			var ret = new ActMove();
			if (!ret.Retrieve(d)) return null;
			// Destination is read only after Retrieve succeeds, and its key is not required.
			ret.Destination = Unit.EnumParse<AnchorType>(d, DESTINATION_KEY);
			return ret;
		}

		public override string ToTitle() { return "[move]"; }
		public override Dictionary<string, object> ToHash() {
			// The base hash already holds origin, far and both scales, with tag "fix" replaced on
			// the next line.
			var hash = base.ToHash();
			hash[ACT_KEY] = CLASS_NAME;
			hash[DESTINATION_KEY] = Destination.ToString();
			return hash;
		}
	};

	public class ActShake : ActFix
	{
		protected new const string CLASS_NAME = "shake";
		protected const string DIRECTION_KEY = "direction";

		public DirectionType Direction { get; set; }

		public ActShake() {}
		/// <summary>
		/// Direction is set to HORIZONTAL even when fix is null; the parameterless constructor
		/// leaves it at the enum default.
		/// </summary>
		public ActShake(ActFix fix) {
			Direction = DirectionType.HORIZONTAL;
			if (fix == null) {
				return;
			}
			this.Far = fix.Far;
			this.Origin = fix.Origin;
			this.WidthScale = fix.WidthScale;
			this.HeightScale = fix.HeightScale;
		}

		public static new ActShake Parse(Dictionary<string, object> d) {
			if (!d.ContainsKey(ACT_KEY) || d[ACT_KEY].ToString() != CLASS_NAME) return null;

			var ret = new ActShake();
			if (!ret.Retrieve(d)) return null;
			ret.Direction = Unit.EnumParse<DirectionType>(d, DIRECTION_KEY);
			return ret;
		}

		public override string ToTitle() { return "[shake]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = base.ToHash();
			hash[ACT_KEY] = CLASS_NAME;
			hash[DIRECTION_KEY] = Direction.ToString();
			return hash;
		}
	};
}
