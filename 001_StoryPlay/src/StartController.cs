/*
 * Runs the start scene. Awake shows the screen at once; Start plays a random logo voice, runs the
 * base setup with the loading icon held off, starts the logo animation and clears the stamina
 * notification. In debug builds, OnGUI offers a skip button while the scene is in the Started
 * state.
 */
using UnityEngine ;

/// <summary>
/// スタートシーンの処理
/// </summary>
public class StartController : SceneController
{
	private enum SubTask
	{
		Init,		// 起動してAPIの通信開始状態へ遷移する
		Started,	// ロゴ表示が終了
		Login		// ログイン通信中
	}
	
	private SubTask subTask ;
	
	/// <summary>
	/// シーンが起動した時の処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake() ;
		FadeController.FadeIn( 0.0f ) ;
		subTask = SubTask.Init ;
	}

	/// <summary>
	/// シーンの開始直前の処理
	/// </summary>
	protected override void Start()
	{
		// 起動時音声の再生
		string loadDir = Application.persistentDataPath + "/assets/sound/opening";
		VoiceManager.I.PlayRandomVoice( SoundConfig.GetLogoVoices(), loadDir );

		// The loading icon is off only while base.Start runs.
		LoadingIconManager.I.SetLoadEnable( false ) ;
		base.Start() ;
		LoadingIconManager.I.SetLoadEnable( true ) ;
		
		animation.Play() ;
		
		LocalNotificationManager.I.RemoveStaminaFillNotify();
		
		subTask = SubTask.Started ;
	}
	
	/// <summary>
	/// メニューシーンへ遷移する
	/// </summary>
	public void GotoTop()
	{
		GameSceneController.loadScene( GameScene.EScene.SOLBENEXLogin, true ) ;
	}
	
	///================================================================
	
	private void OnGUI()
	{
		if( !Debug.isDebugBuild )
			return ;
		
		if( subTask != SubTask.Started )
			return ;
		
		UIRootScale rootScale = RootScale ;
		// For example, a ratio of 0.5 gives a 15-point font.
		float fontScale = ( rootScale == null )? 30.0f : 30.0f * rootScale.ratio ;
		
		GUIStyle guiLabelStyle = GUI.skin.label ;
		// This writes into the shared GUI.skin, so the size also applies to other OnGUI code.
		guiLabelStyle.fontSize = GUI.skin.textField.fontSize =
		GUI.skin.button.fontSize = GUI.skin.box.fontSize = (int)fontScale;
		float h = Screen.height ;
		// With a screen height of 1000, the area starts at y 800.
		GUILayout.BeginArea( new Rect( 0, h * 0.8f, Screen.width, h * 0.4f ) ) ;
		GUILayout.BeginHorizontal() ;
		GUILayout.FlexibleSpace() ;
		if( GUILayout.Button( "スキップ" ) )
		{
			AnimationState state = animation[ animation.clip.name ] ;
			// Setting time to the clip's length jumps the logo animation to its end.
			state.time = state.length ;
		}
		GUILayout.FlexibleSpace() ;
		GUILayout.EndHorizontal() ;
		GUILayout.EndArea() ;
	}
}
