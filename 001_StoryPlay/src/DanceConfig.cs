/*
 * Holds fixed settings for a dance minigame: audio folder paths, the game mode and level enums,
 * combo display switches, volumes, sound, sprite and comment names, and reward ranges. The const
 * members are fixed when the code is compiled. The public static fields can be reassigned at
 * runtime, and every reader sees the change.
 */
using System.ComponentModel;

/** ダンス用コンフィグファイル */
public static class DanceConfig
{
	/** 音声ファイルはResouces/Audio を設置しています。
	 * 戻り値はAudioClip型になります。Audio/以下へのパスは省略"しない"ようにしてください。
	 * 
	 * 例：Return.Assets.Resouces.Audio.Voice.voice_se01.wav  */
	public const string LOCAL_AUDIO_DIR = "Audio";
	/// <summary>
	/// Built from LOCAL_AUDIO_DIR, so it resolves to Audio/Voice and follows any change to the base
	/// folder.
	/// </summary>
	public const string LOCAL_VOICE_DIR = LOCAL_AUDIO_DIR + "/Voice";

	// ゼロはここで設定するのでダメです。
	public const float FloatZero = 0f;
	public const int IntZero = 0;

	/// <summary>
	/// System.ComponentModel is imported for the Description attributes on these members.
	/// </summary>
	public enum GameMode
	{
		[Description("オートモード")]
		Auto,
		[Description("半オートモード")]
		SemiAuto,
		[Description("マニュアルモード")]
		Manual
	};

	/// <summary>
	/// Each level carries an explicit value that drops as difficulty rises. Casting a level to int
	/// therefore yields 100, 80, 60, 40, 20 or 3, not the member's position in the list.
	/// </summary>
	public enum GameLevel
	{
		VeryEasy = 100,
		Easy = 80,
		Normal = 60,
		Hard = 40,
		VeryHard = 20,
		Extreme = 3,
	};

	public static int ClearCount = 3;
	public static int MinLotRate = 0;
	public static int MaxLotRate = 100;

	public static int AnswerSuccessRate = 80;

	public enum ComboSeries
	{
		None,
		Sprite,
		Particle,
		Both,
	}

	// シーン上のコンポーネントから書き換えたい場合は下のstaticな変数を使ってください。
	public static bool isComboParticle = true;
	public static bool isComboSprite = true;
	/// <summary>
	/// These defaults agree with the two flags above: both flags are true and ComboSetting is Both.
	/// </summary>
	public static ComboSeries ComboSetting = ComboSeries.Both;
	public static bool isComboSettingsChange = false;

	// ゲームモード
	public static GameMode UserGameMode = GameMode.SemiAuto;

	// BGM volume
	public const float BGMVolume = 0.7f;

	// SE volume
	public const float SEVolume = 1.0f;

	// 音声ファイル
	public enum AudioSeries
	{
		LessonBGM,              // ダンス：ＢＧＭ
		LessonSuccess,          // ダンス：ゲーム終了時の成功
		LessonSuccessfulVoice,  // ダンス：大成功
		LessonSuccessVoice,     // ダンス：成功
		combo00,                // ダンス：成功２回目
		combo01,                // ダンス：成功３回目
		combo02,                // ダンス：成功４回目
		combo03,                // ダンス：成功5回目
		StepFailed,             // ダンス：失敗効果音
		StepSelect,             // ダンス：マニュアルのSE
		StepSuccess,            // ダンス：成功効果音
	};

	// スワイプリズム画面の音声
	public const string SwipeSelectSE = "StepSelect";
	/// <summary>
	/// These strings equal the StepSelect, StepSuccess and StepFailed member names of AudioSeries.
	/// </summary>
	public const string SwipeSuccessSE = "StepSuccess";
	public const string SwipeFailedSE = "StepFailed";

	public const string SwipeSuccessChara = "ImgLessonChara01c";
	public const string SwipeFailedChara = "ImgLessonChara01d";
	public const string SwipeSuccessComment = "...その調子";
	public const string SwipeFailedComment = "...そっちじゃない";
	public const string SwipeSelectComment = "...次はこっち";

	// ゲームリザルトのツッコミ
	public const string GameResultCongComment = "...その格好、\n綺麗だな.";
	public const string GameResultSuccessComment = "...楽しかった";

	#region -- 愛情ポイント、コイン --

	// 愛情ポイント
	public const int MinLovePoint = 50;
	public const int MaxLovePoint = 100;

	// コイン
	public const int MinGetCoin = 80;
	public const int MaxGetCoin = 120;

	#endregion

	#region -- リザルトシーンの画像 --

	public const string ResultCong = "大成功";
	public const string ResultSuccess = "成功";

	#endregion
}
