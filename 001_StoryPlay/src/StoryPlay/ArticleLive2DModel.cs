/*
 * Story article for a Live2D character. Parse reads the config, motion and face asset names and
 * the child units from a dictionary tagged live2d. ToHash writes the three names back under the
 * same keys, so a round trip keeps them.
 */
using System.Collections.Generic;

namespace StoryPlay
{
	/// <summary>
	/// Live2D character by the names of its config, motion and face assets. A live2d child gives
	/// its side and depth.
	/// </summary>
	public class ArticleLive2DModel : Article
	{
		const string CLASS_NAME = "live2d";
		const string CONFIG_PATH_KEY = "config_path";
		const string MOTION_PATH_KEY = "motion_path";
		const string FACE_PATH_KEY = "face_path";

		public string ConfigPath { get; set; }
		public string MotionPath { get; set; }
		public string FacePath { get; set; }

		/// <summary>
		/// Any dictionary not tagged live2d gives null, so this Parse can be tried against every
		/// article dictionary.
		/// </summary>
		public static ArticleLive2DModel Parse(Dictionary<string, object> d) {
			if (!IsArticle(d, CLASS_NAME)) return null;

			var ret = new ArticleLive2DModel();
			ret.ConfigPath = Unit.StringParse(d, CONFIG_PATH_KEY);
			ret.MotionPath = Unit.StringParse(d, MOTION_PATH_KEY);
			ret.FacePath = Unit.StringParse(d, FACE_PATH_KEY);
			ret.RetrieveUnits(d, UNITS_KEY);
			return ret;
		}

		/// <summary>
		/// The title shows only the config name, not the motion or face names.
		/// </summary>
		public override string ToTitle() { return "[live2d(" + ConfigPath + ")]"; }
		public override Dictionary<string, object> ToHash() {
			var hash = ToArticleHash(CLASS_NAME);
			hash.Add(CONFIG_PATH_KEY, ConfigPath);
			hash.Add(MOTION_PATH_KEY, MotionPath);
			hash.Add(FACE_PATH_KEY, FacePath);
			return hash;
		}
	}
}
