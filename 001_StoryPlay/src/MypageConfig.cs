/// <summary>
/// Holds a one-member audio series enum and the local audio directory name.
/// </summary>
static public class MypageConfig {
	public enum AudioSeries
	{
		LessonSuccessfulVoice,
	}

	// 音を再生できるディレクトリ
	public const string LOCAL_AUDIO_DIR	= "Audio";
}
