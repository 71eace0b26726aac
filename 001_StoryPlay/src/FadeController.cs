/*
 * Drives a full-screen black overlay that fades between clear and opaque and can load a scene once
 * an opaque fade ends. Awake builds the overlay on the first child and resets the shared static
 * state. The static FadeIn, FadeOut and FadeOutApplicationLoadLevel entry points only record a
 * target alpha, duration, start time and next scene. Update on the live instance then turns that
 * state into the texture's alpha each frame. When a fade completes, the input blocker is hidden,
 * the matching finish delegates run and any pending scene is loaded; the scene helpers at the end
 * are thin wrappers around a scene-changing fade out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// フェードコントローラ
/// </summary>
public class FadeController : MonoBehaviour
{
    /// <summary>
    /// Default fade length in seconds, measured against Time.unscaledTime so fades keep advancing
    /// even when the time scale is zero.
    /// </summary>
    public const float DEFAULT_FADE_TIME = 0.3f;

    // フェードテクスチャ
    static private UITexture Texture;

    // フェード時間
    static private float FadeTime;

    // フェード開始時間
    static private float FadeStartTime;

    // フェードアルファ
    static private float FadeAlpha;

    // 次のシーン
    static private GameScene.EScene eNextScene;

    // フェード開始フラグ
    static private bool StartFade;

    // フェード完了時処理
    public List<EventDelegate> OnFadeInFinish  = new List<EventDelegate>();
    /// <summary>
    /// Runs once when a fade toward alpha 1 ends, before any scene load that fade requested;
    /// OnFadeInFinish runs instead for fades toward alpha 0. Both lists belong to the instance,
    /// while the fade state itself is static.
    /// </summary>
    public List<EventDelegate> OnFadeOutFinish = new List<EventDelegate>();
    /// <summary>
    /// Passed to GameSceneController.loadScene after a scene-changing fade; set from the pushLog
    /// argument and put back to true after that load.
    /// </summary>
    static private bool pushBackLog;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        // GetChild(0) below needs at least one child, and that child must hold the UITexture used
        // as the overlay.
        Utility.ASSERT( transform.childCount != 0 );

        // 2×2ピクセルの黒で塗りつぶしたテクスチャを作成
        Texture2D tex = new Texture2D( 2,2 );
        // All four pixels are black, so how dark the screen gets depends only on the texture's
        // alpha.
        tex.SetPixel( 0,0, Color.black );
        tex.SetPixel( 1,0, Color.black );
        tex.SetPixel( 0,1, Color.black );
        tex.SetPixel( 1,1, Color.black );
        // Apply uploads the SetPixel changes; without it the texture would not show them.
        tex.Apply();

        Texture = transform.GetChild( 0 ).GetComponent< UITexture >();

        // フェードテクスチャを設定
        Texture.mainTexture = tex;

        // BoxColliderは不要なので削除
        BoxCollider collider = GetComponent< BoxCollider >();
        if ( collider ) Destroy( collider );

        // 画面サイズに合わせてスケールを設定
        transform.localScale = new Vector3( Screen.width, Screen.height, 1 );

        // Nothing here starts a fade, so this blocker stays up until some fade is started and
        // reaches its end in UpdateFade.
        UIUtility.ShowBlocker( 5000 );

        // EScene.Num is the "no scene pending" marker checked when a fade ends.
        eNextScene = GameScene.EScene.Num;
        FadeStartTime = 0.0f;
        FadeAlpha     = 0.0f;
        FadeTime      = 0.0f;
        // Resetting these static fields means a newly awakened instance discards any fade state
        // left from earlier.
        StartFade = false;
        pushBackLog = true;
    }

    /// <summary>
    /// 開始時処理
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    private void Update()
    {
        UpdateFade();
    }

    /// <summary>
    /// フェード制御
    /// </summary>
    private void UpdateFade()
    {
        // フェード中
        if ( IsExecFade() )
        {
            // どれだけフェードが進んだかを計算
            float t = ( FadeTime != 0.0f ) ? ( Time.unscaledTime - FadeStartTime ) / FadeTime : 1.0f;
            // t is the elapsed fraction of FadeTime, clamped to 0..1, and a zero FadeTime jumps
            // straight to 1 so the fade ends on the first update. Example: FadeTime 0.3 started at
            // 10.0 and updated at 10.15 gives t 0.5. A fade in then lerps from 1 toward 0, and a
            // fade out from 0 toward 1, so both give alpha 0.5.
            t = Mathf.Clamp01( t );

            // フェード開始アルファを求める
            float startAlpha = ( FadeAlpha != 0.0f ) ? 0.0f : 1.0f;

            // フェードアルファを求める
            float alpha = Mathf.Lerp( startAlpha, FadeAlpha, t );

            // フェードアルファを設定
            Texture.alpha = alpha;

            // フェード終了
            if ( t >= 1.0f )
            {
                // With t at 1, Lerp returns exactly FadeAlpha, which is the value the exact
                // comparisons in IsFadeIn and IsFadeOut rely on.
                FadeStartTime = 0.0f;
                StartFade     = false;
                UIUtility.HideBlocker();
                // FadeAlpha 0 means the fade that just ended was a fade in; the two checks exclude
                // each other, so only one list runs.
                if(FadeAlpha == 0.0f && OnFadeInFinish.Count > 0)
                {
                    EventDelegate.Execute(OnFadeInFinish);
                }

                if(FadeAlpha != 0.0f && OnFadeOutFinish.Count > 0)
                {
                    EventDelegate.Execute(OnFadeOutFinish);
                }

                // フェード終了後に次のシーン
                if ( eNextScene != GameScene.EScene.Num )
                {
	                // EScene.Back returns to the previous scene instead of loading a named one.
	                if ( eNextScene == GameScene.EScene.Back )
	                {
	                    GameSceneController.loadBackScene();
	                }
                    else
                    {
                        GameSceneController.loadScene( eNextScene, pushBackLog );
                        // Put back to true so a later load that doesn't set it records history by
                        // default.
                        pushBackLog = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// フェードインフェード開始
    /// </summary>
    static public void FadeIn( float FadeOutTime = DEFAULT_FADE_TIME )
    {
        // フェードテクスチャが未生成なら弾く
        if ( ! Texture ) return;

        // フェード中なら弾く
        if ( IsExecFade() ) return;

        // Target 0 with start alpha 1 in UpdateFade takes the overlay from opaque to clear, and
        // any pending scene is dropped.
        FadeAlpha     = 0.0f;
        eNextScene    = GameScene.EScene.Num;
        FadeTime      = FadeOutTime;
        FadeStartTime = Time.unscaledTime;
        StartFade     = true;

        // Input stays blocked until UpdateFade ends this fade and hides the blocker.
        UIUtility.ShowBlocker( 5000 );
    }

    /// <summary>
    /// フェードアウトフェード開始
    /// </summary>
    static public void FadeOut( float FadeOutTime = DEFAULT_FADE_TIME, bool forceFade = false )
    {
        // フェードテクスチャが未生成なら弾く
        if ( ! Texture ) return;

        // フェード中なら弾く
        if ( IsExecFade() && !forceFade ) return;

        // Unless forceFade is set, a running fade is left alone; with it, the running fade is
        // replaced and any scene it would have loaded is dropped.
        FadeAlpha     = 1.0f;
        eNextScene    = GameScene.EScene.Num;
        FadeTime      = FadeOutTime;
        FadeStartTime = Time.unscaledTime;
        StartFade     = true;

        UIUtility.ShowBlocker( 5000 );

        //1フレーム稼働させないと最後に描画したものが表示される
        Texture.alpha = 1.0f;
    }

    /// <summary>
    /// アプリケーション切替フェードアウトフェード開始
    /// </summary>
    static public void FadeOutApplicationLoadLevel( GameScene.EScene nextScene, float FadeOutTime = DEFAULT_FADE_TIME, bool pushLog = true )
    {
        // フェードテクスチャが未生成なら弾く
        if ( !Texture ) return;

        // フェード中なら弾く
        if ( IsExecFade() ) return;

        // Same state as FadeOut plus the scene to load and the history flag; the call is ignored,
        // not queued, while another fade runs.
        FadeAlpha     = 1.0f;
        eNextScene    = nextScene;
        FadeTime      = FadeOutTime;
        FadeStartTime = Time.unscaledTime;
        StartFade     = true;
        pushBackLog   = pushLog;

        UIUtility.ShowBlocker( 5000 );

        // Starting clear matches the value UpdateFade computes at t 0 for a fade toward 1, so the
        // first frame doesn't jump.
        Texture.alpha = 0.0f;
    }
    
    //フェード中でも開始する
    static public void FadeOutApplicationLoadLevelNoWait( GameScene.EScene nextScene, float FadeOutTime = DEFAULT_FADE_TIME, bool pushLog = true )
    {
        // フェードテクスチャが未生成なら弾く
        if ( !Texture ) return;
        
        // With no IsExecFade check, this replaces any running fade, including its target scene and
        // history flag.
        FadeAlpha     = 1.0f;
        eNextScene    = nextScene;
        FadeTime      = FadeOutTime;
        FadeStartTime = Time.unscaledTime;
        StartFade     = true;
        pushBackLog   = pushLog;
        
        UIUtility.ShowBlocker( 5000 );
        
        Texture.alpha = 0.0f;
    }
    
    /// <summary>
    /// フェード中か？
    /// </summary>
    static public bool IsExecFade()
    {
        // True from a fade's start until UpdateFade sees t reach 1.
        return StartFade;
    }


    /// <summary>
    /// フェードインの状態か？
    /// </summary>
    static public bool IsFadeIn()
    {
        // フェードテクスチャが未生成なら常にフェードイン中とする
        if ( !Texture ) return true;

        // フェードアルファで判定
        return Texture.alpha == 0.0f;
    }

    /// <summary>
    /// フェードアウトした状態か？
    /// </summary>
    static public bool IsFadeOut()
    {
        // フェードテクスチャが未生成ならフェードアウトしていないとする
        if ( !Texture ) return false;

        // フェードアルファで判定
        return Texture.alpha == 1.0f;
    }

    #region ScenesLoad
    // シーン切り替え
    static public void loadScene( string sceneString )
    {
        // Enum.Parse matches the name case-sensitively and throws for a name that isn't an EScene
        // member.
        GameScene.EScene scene = (GameScene.EScene)System.Enum.Parse( typeof( GameScene.EScene ) , sceneString );
        FadeOutApplicationLoadLevel( scene, DEFAULT_FADE_TIME, true );
    }

    // 各シーンへの切り替え
    static public void loadTopScene()
    {
        // Each helper below fades out with the default time, records back history, and does
        // nothing while another fade is running.
        FadeOutApplicationLoadLevel( GameScene.EScene.Top, DEFAULT_FADE_TIME, true );
    } // end loadTopScene()
    static public void loadMyPageScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.MyPage, DEFAULT_FADE_TIME, true );
    } // end loadMyPageScene()

    // ストーリーシーンへの切り替え
    static public void loadStroyScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.StoryLoad, DEFAULT_FADE_TIME, true );
    }// end loadStroyScene()

    // アルバムストーリートップシーンへの切り替え
    static public void loadAlbumStroyTopScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.AlbumStoryTop, DEFAULT_FADE_TIME, true );
    }// end loadAlbumStroyTopScene()

	// アルバムストーリーシーンへの切り替え
	static public void loadAlbumStroyLoadMapScene()
	{
		FadeOutApplicationLoadLevel( GameScene.EScene.StoryLoadMap, DEFAULT_FADE_TIME, true );
	}// end loadAlbumStroyLoadMapScene()

	// 家シーンへの切り替え
    static public void loadHouseScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.House, DEFAULT_FADE_TIME, true );
    }
    static public void loadHouseBoardScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.HouseBoard, DEFAULT_FADE_TIME, true );
    }

    // バトルトップシーンへの切り替え
    static public void loadBattleTopScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.BattleTop, DEFAULT_FADE_TIME, true );
    }

    // ダンスシーンへの切り替え
    static public void loadDanceScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Dance, DEFAULT_FADE_TIME, true );
    }

    // ガチャシーンへの切り替え
    static public void loadGachaScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Gacha, DEFAULT_FADE_TIME, true );
    }

    // イベントトップシーンへの切り替え
    static public void loadEventTopScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.EventTop, DEFAULT_FADE_TIME, true );
    }

    // クローゼットシーンへの切り替え
    static public void loadClosetScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Closet, DEFAULT_FADE_TIME, true );
    }

    // アバターショップシーンへの切り替え
    static public void loadAvatarShopScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.AvatarShop, DEFAULT_FADE_TIME, true );
    }

    // アイテムショップシーンへの切り替え
    static public void loadItemShopScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.ItemShop, DEFAULT_FADE_TIME, true );
    }

    // アイテムシーンへの切り替え
    static public void loadItemsScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Items, DEFAULT_FADE_TIME, true );
    }

    // メールシーン
    static public void loadMailScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Mail, DEFAULT_FADE_TIME, true );
    }

    // フレンドシーン
    static public void loadFriendScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Friend, DEFAULT_FADE_TIME, true );
    }
    static public void loadFriendMyPageScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.FriendMyPage, DEFAULT_FADE_TIME, true );
    }

    // ランキングシーン
    static public void loadRankingScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Ranking, DEFAULT_FADE_TIME, true );
    }

    // アルバムシーン
    static public void loadAlbumScene()
    {
        // The album entry loads EScene.AlbumTop, while loadAlbumStroyTopScene loads
        // EScene.AlbumStoryTop.
        FadeOutApplicationLoadLevel( GameScene.EScene.AlbumTop, DEFAULT_FADE_TIME, true );
    }

    // ボードシーン
    static public void loadBoardScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Board, DEFAULT_FADE_TIME, true );
    }

    // キャラ選択
    static public void loadCharaSelectScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.CharaSelect, DEFAULT_FADE_TIME, true );
    }
    static public void loadCharaSelectDetailScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.CharaSelectDetail, DEFAULT_FADE_TIME, true );
    }

    // オプション
    static public void loadOptionScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Option, DEFAULT_FADE_TIME, true );
    }

    // お困りの方へ
    static public void loadSupportScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Support, DEFAULT_FADE_TIME, true );
    }

    // 診断シーン
    static public void loadDiagnosisScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.Diagnosis, DEFAULT_FADE_TIME, true );
    }

    // ミッション画面
    static public void loadMissionTopScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.MissionTop, DEFAULT_FADE_TIME, true );
    }

    // 初期ダウンロード画面
    static public void loadInitialDownloadScene()
    {
        FadeOutApplicationLoadLevel( GameScene.EScene.InitialDownload, DEFAULT_FADE_TIME, true );
    }
    #endregion
} // class FadeController
