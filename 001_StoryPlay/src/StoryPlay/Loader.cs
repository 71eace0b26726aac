using System.Collections.Generic;
using System.Text;

namespace StoryPlay
{
	/// <summary>
	/// Turns the bytes of a story file, the story's JSON in UTF-8, into a StoryBody.
	/// </summary>
	public class Loader
	{
		/// <summary>
		/// Returns null and logs the error when the bytes are not a JSON object or not a story.
		/// </summary>
		public StoryBody TryLoad(byte[] bytes) {
			if (bytes == null || bytes.Length == 0) {
				Log.Singleton().Error = "Loader.TryLoad(): no data";
				return null;
			}
			// GetString keeps a byte order mark, which the JSON reader does not skip.
			string json = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
			var hash = Util.MiniJson.Deserialize(json) as Dictionary<string, object>;
			if (hash == null) {
				Log.Singleton().Error = "Loader.TryLoad(): broken story file";
				return null;
			}
			StoryBody story = StoryBody.Parse(hash);
			if (story == null)
				Log.Singleton().Error = "Loader.TryLoad(): not a story file";
			return story;
		}
	}
}
