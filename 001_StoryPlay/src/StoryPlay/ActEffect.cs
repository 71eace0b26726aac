/*
 * Effect act holding four independent channels (image, sound, device, text), each NONE by default.
 * Parse reads every channel from its own key. ToHash writes only the channels that are not NONE,
 * so an empty effect serializes to just its act tag.
 */
using System.Collections.Generic;

namespace StoryPlay
{
	public class ActEffect : Act
	{
		const string CLASS_NAME = "effect";
		const string IMAGE_KEY = "image";
		const string SOUND_KEY = "sound";
		const string DEVICE_KEY = "device";
		const string TEXT_KEY = "text";

		/// <summary>
		/// These defaults let an instance built in code, without Parse, report no effect on any
		/// channel.
		/// </summary>
		public ActEffect() {
			Image = ImageEffectType.NONE;
			Sound = SoundEffectType.NONE;
			Device = DeviceEffectType.NONE;
			Text = TextEffectType.NONE;
		}

		public ImageEffectType	Image { get; set; }
		public SoundEffectType	Sound { get; set; }
		public DeviceEffectType	Device { get; set; }
		public TextEffectType	Text { get; set; }

		public static ActEffect Parse(Dictionary<string, object> d) {
			if (!d.ContainsKey(ACT_KEY) || d[ACT_KEY].ToString() != CLASS_NAME) return null;

			var ret = new ActEffect();
			ret.Image = Unit.EnumParse<ImageEffectType>(d, IMAGE_KEY);
			ret.Sound = Unit.EnumParse<SoundEffectType>(d, SOUND_KEY);
			ret.Device = Unit.EnumParse<DeviceEffectType>(d, DEVICE_KEY);
			ret.Text = Unit.EnumParse<TextEffectType>(d, TEXT_KEY);
			return ret;
		}

		public override string ToTitle() { return "[effect]"; }
		public override Dictionary<string, object> ToHash() {
			// Starts with only the act tag; each non-NONE channel is then added as its enum name.
			var hash = new Dictionary<string, object>() {{ACT_KEY,CLASS_NAME}};
			if (Image != ImageEffectType.NONE)	hash[IMAGE_KEY] = Image.ToString();
			if (Sound != SoundEffectType.NONE)	hash[SOUND_KEY] = Sound.ToString();
			if (Device != DeviceEffectType.NONE)	hash[DEVICE_KEY] = Device.ToString();
			if (Text != TextEffectType.NONE)	hash[TEXT_KEY] = Text.ToString();
			return hash;
		}
	};
}
