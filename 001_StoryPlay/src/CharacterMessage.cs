/// <summary>
/// One message with category codes, text and the Live2D, motion, facial and voice file names to
/// play.
/// </summary>
public class CharacterMessage
{
	public int messageId;
	public int messageCategory;
	public int messageSubCategory;
	public string messageText;
	public string live2d_file_name;
	public string motion_file_name;
	public string facial_file_name;
	public string voice_file_name;

	public enum ECategory
	{
		None,
		Login,
		TapChara,
		Auto
	}
}
