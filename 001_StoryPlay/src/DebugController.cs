/*
 * Debug menu scene controller: in debug builds it shows a top menu of button groups, switches
 * which group is visible when a handler runs, and jumps to other scenes with preset flags. Start
 * hides every group, shows the top menu only when the debug flag is set, fades in and arms a
 * one-shot subtask that the first Update runs to start the header and footer animations. Every
 * public handler except IsDebugMode checks the debug flag first, so in a release build they do
 * nothing. Scene jumps go through TestScene, which loads a scene by the name of a GameScene.EScene
 * member.
 */
using UnityEngine;

/// <summary>
/// デバッグクラス
/// </summary>
public class DebugController : SceneController
{
	// ボタンの名前
	private enum EBtn
	{
		/// <summary>
		/// Each member's name, via ToString, is the key passed to the button selector, so these
		/// names must match the group names it knows.
		/// </summary>
		TopMenu = 0,
		UIMenu,
		StatusMenu,
		AvatarMenu,
		ClosetAvatarMenu,
		AssetBundleLive2dTest,
		Live2dTest,
		ScriptTestMenu,
		StorageTest,
		Num,
	}

	// サブタスク
	private enum ESubTask
	{
		/// <summary>
		/// ESubTaskNum doubles as the finished state: Update's switch has no case for it, so
		/// setting it stops the subtask from running again.
		/// </summary>
		ESubTaskApiResult = 0,
		ESubTaskNum,
	}

	private ESubTask eSubTask;
	private UIButtonSelector select;
	private LoadingHowToController	howToCtrl;
	private LoadingManualController	manualCtrl;
	
	protected override void Start()
	{
		base.Start();

		// ボタン系の初期化
		select = GetComponent< UIButtonSelector >();
		select.SetAllDeActive();
		
		// Outside a debug build every group stays hidden after SetAllDeActive, so the screen shows
		// no menu.
		if ( IsDebugMode() ) {
			// TOP画面を開く
			select.SetActive( EBtn.TopMenu.ToString() );
		}
		
		// フェードイン
		FadeController.FadeIn(0.3f);
		// サブタスクの切り替え
		eSubTask = ESubTask.ESubTaskApiResult;
	}
	
	protected override void Update()
	{
		base.Update();
		
		// サブタスクの実行
		switch ( eSubTask ) {
		// Runs on the first Update only, because SubTaskApiResult switches the state to
		// ESubTaskNum before returning.
		case ESubTask.ESubTaskApiResult:
			SubTaskApiResult();
			break;
		}
	}
	
	/// <summary>
	/// API取得の処理
	/// </summary>
	private void SubTaskApiResult()
	{
		// ヘッダーアニメ開始
		StartHeaderAnime();
		// フッターアニメ開始
		StartFooterAnime();

		// 完了
		eSubTask = ESubTask.ESubTaskNum;
	}
	
	/// <summary>
	/// TOP画面の表示
	/// </summary>
	public void TopTest()
	{
		if ( IsDebugMode() ) {
			// Everything is hidden before the chosen group is shown, so groups opened earlier do
			// not stay on screen; the menu handlers below repeat this with their own EBtn member.
			select.SetAllDeActive();
			select.SetActive( EBtn.TopMenu.ToString() );
		}
	}

	/// <summary>
	/// UITestの表示
	/// </summary>
	public void UITest()
	{
		if ( IsDebugMode() ) {
			select.SetAllDeActive();
			select.SetActive( EBtn.UIMenu.ToString() );
		}
	}

	/// <summary>
	/// ユーザーステータス表示
	/// </summary>
	public void UserStatus()
	{
		if ( IsDebugMode() ) {
			select.SetAllDeActive();
			select.SetActive( EBtn.StatusMenu.ToString() );
		}
	}

	/// <summary>
	/// アバター表示テスト
	/// </summary>
	public void AvatarTest()
	{
		if ( IsDebugMode() ) {
			select.SetAllDeActive();
			select.SetActive( EBtn.AvatarMenu.ToString() );
		}
	}

	/// <summary>
	/// 着せ替えアバター表示テスト
	/// </summary>
	public void ClosetAvatarTest()
	{
		if ( IsDebugMode() ) {
			select.SetAllDeActive();
			select.SetActive( EBtn.ClosetAvatarMenu.ToString() );
		}
	}

	/// <summary>
	/// アセットバンドル第1版Live2Dテスト
	/// </summary>
	public void AssetBundleLive2dTest()
	{
		if ( IsDebugMode() ) {
			select.SetAllDeActive();
			select.SetActive( EBtn.AssetBundleLive2dTest.ToString() );
		}
	}

	/// <summary>
	/// Live2Dテスト
	/// </summary>
	public void Live2dTest()
	{
		if ( IsDebugMode() ) {
			select.SetAllDeActive();
			select.SetActive( EBtn.Live2dTest.ToString() );
		}
	}

	/// <summary>
	/// スクリプトテスト
	/// </summary>
	public void ScriptDebugTest()
	{
		if ( IsDebugMode() ) {
			// スクリプトテスト
			select.SetAllDeActive();
			select.SetActive( EBtn.ScriptTestMenu.ToString() );
		}
	}

	/// <summary>
	/// ストレージテスト
	/// </summary>
	public void StorageTest()
	{
		// Flips the shared storage flag instead of opening a group; DebugLogWindow.OnGUI reads the
		// same flag to decide whether to draw the storage panel.
		if ( IsDebugMode() ) {
			// ストレージデバッグモードの切り替え
			DebugGameManager.I.DebugStorageMode = !DebugGameManager.I.DebugStorageMode;
		}
	}
	
	/// <summary>
	/// 保存データの削除
	/// </summary>
	public void RemoveSaveData()
	{
		if ( IsDebugMode() ) {
			// TOP画面へ
			Application.LoadLevel( GameScene.EScene.Top.ToString() );
		}
	}

	/// <summary>
	/// キャッシュクリア
	/// </summary>
	public void CacheClear()
	{
		if ( IsDebugMode() ) {
			AssetManager.CleanCache();
			AssetManager.I.UnloadAssetBundleAll( true );
		}
	}
	
	/// <summary>
	/// ミッションクリア画面へ
	/// </summary>
	public void MissionClearTest()
	{
		if ( IsDebugMode() ) {
			TestScene( GameScene.EScene.MissionClear );
		}
	}
	
	/// <summary>
	/// ミッション画面へ
	/// </summary>
	public void AvatarMissionTest()
	{
		if ( IsDebugMode() ) {
			// The boot type is written to the shared MissionStartManager instance before the load,
			// so it is already set when the MissionStart scene is loaded.
			MissionStartManager.I.BootType = MissionStartManager.EBootType.AvatarMission;
			TestScene( GameScene.EScene.MissionStart );
		}
	}
	
	/// <summary>
	/// 恋話ミッション画面へ
	/// </summary>
	public void LoveMissionTest()
	{
		if ( IsDebugMode() ) {
			MissionStartManager.I.BootType = MissionStartManager.EBootType.LoveMission;
			TestScene( GameScene.EScene.MissionStart );
		}
	}
	
	/// <summary>
	/// 恋話ミッションTOP画面へ(未クリア)
	/// </summary>
	public void LoveMissionTopTest()
	{
		if ( IsDebugMode() ) {
			MissionStartManager.I.BootType = MissionStartManager.EBootType.LoveMission;
			// The unclear and clear love mission variants differ only in this ClearMission value.
			MissionStartManager.I.ClearMission = false;
			TestScene( GameScene.EScene.MissionTop );
		}
	}
	
	/// <summary>
	/// 恋話ミッションTOP画面へ(クリア済み)
	/// </summary>
	public void LoveMissionClearTopTest()
	{
		if ( IsDebugMode() ) {
			MissionStartManager.I.BootType = MissionStartManager.EBootType.LoveMission;
			MissionStartManager.I.ClearMission = true;
			TestScene( GameScene.EScene.MissionTop );
		}
	}
	
	/// <summary>
	/// アバターミッションTOP画面へ(未クリア)
	/// </summary>
	public void AvatarMissionTopTest()
	{
		if ( IsDebugMode() ) {
			MissionStartManager.I.BootType = MissionStartManager.EBootType.AvatarMission;
			MissionStartManager.I.ClearMission = false;
			TestScene( GameScene.EScene.MissionTop );
		}
	}
	
	/// <summary>
	/// アパートTOP画面へ
	/// </summary>
	public void HouseBoardTopTest()
	{
		if ( IsDebugMode() ) {
			TestScene( GameScene.EScene.HouseBoard );
		}
	}
	
	/// <summary>
	/// 服装選択のコメント演出テスト
	/// </summary>
	public void TipsLoadingTest()
	{
		if ( IsDebugMode() ) {
			GameObject parent = GameUtility.FindGameObject( "UI Root" );
			// Stops without creating anything when no object named UI Root is found; otherwise the
			// loading instance is parented to it at Vector3.zero.
			if ( !Utility.VERIFY( parent != null ) ) {
				return;
			}
			
			GameObject obj = LoadingUtility.CreateLoadingHowToInstance( "howToLoad", 
			                                                            2, 
			                                                            parent.transform, 
			                                                            Vector3.zero );
			howToCtrl = obj.GetComponent< LoadingHowToController >();
		}
	}
	
	/// <summary>
	/// 容姿選択のコメント演出テスト
	/// </summary>
	public void CharacterLoadingTest()
	{
		if ( IsDebugMode() ) {
			GameObject parent = GameUtility.FindGameObject( "UI Root" );
			if ( !Utility.VERIFY( parent != null ) ) {
				return;
			}
			
			GameObject obj = LoadingUtility.CreateLoadingManualInstance( "manualLoad", 
			                                                             2, 
			                                                             parent.transform, 
			                                                             Vector3.zero );
			manualCtrl = obj.GetComponent< LoadingManualController >();
		}
	}
	
	/// <summary>
	/// 友達のマイページテスト
	/// </summary>
	public void FriendMyPageTest()
	{
		if ( IsDebugMode() ) {
			User me = UserManager.I.Me;
			// The viewed ID is the player's own UserID minus one, e.g. a UserID of 100 sets 99.
			FriendMyPageStartManager.I.GetViewSnsId = (SaveData.I.UserID - 1);
			FriendMyPageStartManager.I.FriendEnable = true;
			// 友達のマイページ
			TestScene( GameScene.EScene.FriendMyPage );
		}
	}

	/// <summary>
	/// ボーナスチャンスへ
	/// </summary>
	public void BonusChanceTest()
	{
		if ( IsDebugMode() ) {
			// Static fields keep their value across a scene change, so this assignment is in place
			// when the Dance scene runs.
			DanceController.nextScene = GameScene.EScene.Debug;
			TestScene( GameScene.EScene.Dance );
		}
	}
	
	/// <summary>
	/// 指定した画面へ
	/// </summary>
	public void TestScene( GameScene.EScene eScene )
	{
		// Application.LoadLevel with a string loads by scene name, so the EScene member name must
		// equal the name of a scene included in the build.
		if ( IsDebugMode() ) {
			// 指定した画面へ
			Application.LoadLevel( eScene.ToString() );
		}
	}
	
	/// <summary>
	/// デバッグモード
	/// </summary>
	public bool IsDebugMode()
	{
		// isDebugBuild is true in the editor and in development builds, false in release builds.
		return UnityEngine.Debug.isDebugBuild;
	}
}
