/*
 * Moves between Unity scenes and keeps a history stack so that a back action can return to the
 * previous scene. Every load goes through loadScene. It lets the tutorial engine replace the
 * requested scene name and records the resulting name on the stack when it names an EScene member.
 * It then clears the downloader's URL list and loads the level by that name. The stack and the
 * back flag live in one lazily created instance that is reached only through static methods. The
 * many load*Scene helpers each call loadScene with a fixed scene and logging on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 各シーン管理
/// </summary>
public class GameSceneController
{
	/// <summary>
	/// Created on the first GetInstance call and then reused, so the history survives scene loads.
	/// </summary>
	private static GameSceneController				instance;

	/// <summary>
	/// Becomes true only after loadBackScene and returns to false on the next push.
	/// </summary>
	private bool					isBackScene		= false;
	/// <summary>
	/// The top entry is the scene most recently loaded with logging on. After loading Top, MyPage,
	/// then Gacha, the stack holds Gacha above MyPage above Top.
	/// </summary>
	private Stack<GameScene.EScene>	sceneStack		= new Stack<GameScene.EScene>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GameSceneController()
	{
	}

	/// <summary>
	/// 戻るシーン遷移かの真偽値を確認する
	/// </summary>
	/// <returns></returns>
	public static bool IsBackScene()
	{
		GameSceneController sceneController = GetInstance();
		return sceneController.isBackScene;
	}

	/// <summary>
	/// シーン管理クラスを取得する
	/// </summary>
	/// <returns></returns>
	private static GameSceneController GetInstance()
	{
		if (instance == null) {
			instance = new GameSceneController();
		}
		return instance;
	}

	/// <summary>
	/// シーン遷移情報を積む
	/// </summary>
	/// <param name='eScene'>
	/// E scene.
	/// </param>
	private void PushSceneLog( GameScene.EScene eScene )
	{
		this.sceneStack.Push(eScene);
	}

	/// <summary>
	/// 前画面を取得する
	/// </summary>
	/// <returns>
	/// The prev scene.
	/// </returns>
	private GameScene.EScene GetPrevScene()
	{
		// Pops the current scene, then pops and returns the one below it. With Gacha over MyPage
		// over Top, this returns MyPage and leaves only Top, and loadScene pushes MyPage back on.
		if ( this.sceneStack.Count > 1 ) {
			this.sceneStack.Pop();
			return this.sceneStack.Pop();
		}
		// With fewer than two entries nothing is popped and Top is returned. loadScene then pushes
		// Top again.
		return GameScene.EScene.Top;
	}

	/// <summary>
	/// シーン遷移処理を行う
	/// </summary>
	/// <param name='nextScene'>
	/// Next scene
	/// </param>
	public static void loadScene( GameScene.EScene nextScene , bool pushLog = true )
	{
		string next = string.Empty;

		if( nextScene == GameScene.EScene.Start )
		{
            foreach ( SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES v in Enum.GetValues(typeof(SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES)) ) 
			{
                // GameObject.Find returns at most one object per name, so each pass destroys one
                // object of that name. Destroy also takes effect only after the current update
                // loop.
                if ( GameObject.Find(v.ToString()) )
				{
					//渡された引数のゲームオブジェクトを削除する
					UnityEngine.Object.Destroy( GameObject.Find(v.ToString()) );
                }
            }
			//次に呼ぶページをタイトルにする
            next = GameScene.GetSceneName(nextScene);
			
		} else {
			// チュートリアルの実装により追記
			next = TutorialEngine.SceneChange( GameScene.GetSceneName(nextScene) );

		}

        // Enum.IsDefined with a string needs an exact, case-sensitive member name. A returned name
        // outside EScene is still loaded but not logged, so back navigation skips it.
        if ( Enum.IsDefined(typeof(GameScene.EScene) , next) )
		{
            if (pushLog)
			{
				//シーンのスタック
		        GameSceneController.PushBackScene(next);
			}
		}
		//ページ遷移前にロードURLリストをクリアする
        Downloader.LoadUrlListClear();
		// Loads by string, so the scene's name in the build must equal this name exactly.
		Application.LoadLevel( next );
	}

    /// <summary>
    /// Enum.Parse throws for a name that is not an EScene member. loadScene guards this call with
    /// IsDefined, but direct callers must pass a valid name.
    /// </summary>
    public static void PushBackScene( string newNextScene )
	{
		GameSceneController sceneController = GetInstance();
		
		sceneController.isBackScene = false;
		sceneController.PushSceneLog( (GameScene.EScene)Enum.Parse( typeof(GameScene.EScene) , newNextScene ) );
	}

	public static void loadBackScene()
	{
		GameSceneController sceneController = GetInstance();

		// The scene returned by GetPrevScene is pushed again here, so it becomes the new top of
		// the history.
		loadScene( sceneController.GetPrevScene() , true );
		// Set after loadScene returns, because the push inside loadScene resets the flag to false.
		sceneController.isBackScene = true;
	}

	public static void loadTopScene()
	{
		loadScene( GameScene.EScene.Top , true );
	}

	public static void loadMyPageScene()
	{
		loadScene( GameScene.EScene.MyPage , true );
	}

	public static void loadStroyScene()
	{
		loadScene( GameScene.EScene.Story, true );
	}

	public static void loadAlbumStroyTopScene()
	{
		loadScene( GameScene.EScene.AlbumStoryTop , true );
	}

	public static void loadAlbumStroyLoadMapScene()
	{
		loadScene( GameScene.EScene.StoryLoadMap, true );
	}

	public static void loadAlbumVoiceMainScene()
	{
		loadScene( GameScene.EScene.AlbumVoiceMain , true );
	}

	public static void loadAlbumVoiceLessonScene()
	{
		loadScene( GameScene.EScene.AlbumVoiceLesson , true );
	}

	public static void loadAlbumLive2DMainScene()
	{
		loadScene( GameScene.EScene.AlbumLive2DMain , true );
	}

	public static void loadAlbumTheaterTopScene()
	{
		loadScene( GameScene.EScene.AlbumTheaterTop , true );
	}

	public static void loadAlbumTheaterMainScene()
	{
		loadScene( GameScene.EScene.AlbumTheaterMain , true );
	}

	public static void loadHouseScene()
	{
		loadScene( GameScene.EScene.House, true );
	}

	public static void loadHouseBoardScene()
	{
		loadScene( GameScene.EScene.HouseBoard, true );
	}

	public static void loadBattleTopScene()
	{
		loadScene( GameScene.EScene.BattleTop , true );
	}

	public static void loadBattleMainScene()
	{
		loadScene( GameScene.EScene.BattleMain , true );
	}

	public static void loadBattleResultScene()
	{
		loadScene( GameScene.EScene.BattleResult, true );
	}
	
	public static void loadDanceScene()
	{
		loadScene( GameScene.EScene.Dance, true );
	}
	
	public static void loadGachaScene()
	{
		loadScene( GameScene.EScene.Gacha, true );
	}
	
	public static void loadEventTopScene()
	{
		loadScene( GameScene.EScene.EventTop, true );
	}

	public static void loadClosetScene()
	{
		loadScene( GameScene.EScene.Closet, true );
	}	

	public static void loadAvatarShopScene()
	{
		loadScene( GameScene.EScene.AvatarShop, true );
	}

	public static void loadItemShopScene()
	{
		loadScene( GameScene.EScene.ItemShop, true );
	}
	public static void loadItemsScene()
	{
		loadScene( GameScene.EScene.Items, true );
	}

	public static void loadMailScene()
	{
		loadScene( GameScene.EScene.Mail, true );
	}

	public static void loadFriendScene()
	{
		loadScene( GameScene.EScene.Friend, true );
	}

	public static void loadFriendMyPageScene()
	{
		loadScene( GameScene.EScene.FriendMyPage, true );
	}

	public static void loadRankingScene()
	{
		loadScene( GameScene.EScene.Ranking, true );
	}

	public static void loadAlbumTopScene()
	{
		loadScene( GameScene.EScene.AlbumTop , true );
	}

	public static void loadAlbumCharSelect()
	{
		loadScene( GameScene.EScene.AlbumCharSelect , true );
	}

	public static void loadAlbumIllustMainScene()
	{
		loadScene( GameScene.EScene.AlbumIllustMain , true );
	}

	public static void loadAlbumIllustShowScene()
	{
		loadScene( GameScene.EScene.AlbumIllustShow , true );
	}

	public static void loadBoardScene()
	{
		loadScene( GameScene.EScene.Board, true );
	}

	public static void loadCharaSelectScene()
	{
		loadScene( GameScene.EScene.CharaSelect, true );
	}

	public static void loadCharaSelectDetailScene()
	{
		loadScene( GameScene.EScene.CharaSelectDetail, true );
	}
	
    public static void loadOptionScene()
    {
        loadScene(GameScene.EScene.Option, true);
    }

    public static void loadSupportScene()
    {
        loadScene(GameScene.EScene.Support, true);
    }

	public static void loadDiagnosisTopScene() {
		loadScene(GameScene.EScene.Diagnosis, true);
	}
	public static void loadMissionTopScene() {
		loadScene(GameScene.EScene.MissionTop, true);
	}
	public static void loadDevilHeroChatScene() {
		loadScene(GameScene.EScene.DevilHeroChat, true);
	}

    public static void loadDevilChatScene()
    {
        loadScene(GameScene.EScene.DevilChat, true);
    }

	public static void loadStartScene()
	{
		loadScene( GameScene.EScene.Start , true );
	}
	//フェス用追加
	public static void loadFes1stBattleMainScene(){
		loadScene( GameScene.EScene.Fes1stBattleMain, true );
	}

	public static void loadFes1stDanceScene(){
		loadScene( GameScene.EScene.Fes1stBattleDance, true );
	}

	public static void loadFes1stBattleResultScene(){
		loadScene( GameScene.EScene.Fes1stBattleResult, true );
	}
}
