/*
 * Shows the profile scene through a step machine that advances once per frame after base.Update.
 * It sets the header values and begins a fade-in, then starts the header and footer animations
 * once the fade ends. When both animations stop, it starts the news icon animation and rests in
 * ESubTaskUpdate.
 */
using UnityEngine;

public class ProfileController : SceneController {
	
	// SCENE毎のサブ処理定義
	private enum ESubTask {
		ESubTaskApiResult = 0,		// Api(ユーザーのサーバーデータ収集)結果待ち
		ESubTaskFadeIn,				// フェードイン待ち
		ESubTaskStartUIAnime,		// ヘッダやフッタのアニメ開始
		ESubTaskUpdate,
		
		/// <summary>
		/// Only counts the steps; Update never reaches this value.
		/// </summary>
		ESubTaskNum
	};
	
	private ESubTask eSubTask ;
	
	// Use this for initialization
	protected override void Start () {
		this.eSubTask = ESubTask.ESubTaskApiResult ;
		
		base.Start() ;
	}
	
	protected override void Update() {
		base.Update() ;
		
		switch ( this.eSubTask ) {
		case ESubTask.ESubTaskApiResult:	this.SubTaskApiResult()  ; break ;
		case ESubTask.ESubTaskFadeIn:		this.SubTaskFadeIn()     ; break ;
		case ESubTask.ESubTaskStartUIAnime:	this.SubTaskStartUIAnime() ; break ;
		case ESubTask.ESubTaskUpdate:											break ;
		}
	}
	
	// API通信結果待ちのサンプル
	private void SubTaskApiResult() {
		string userName = "文字数テスト" ;
		int    userJewel   = 9999 ;
		int    userCoin    = 99999 ;
		
		Header header = this.GetHeader() ;
		// Without a header the values are skipped, but the fade still starts.
		if ( header != null ) {
			header.SetUserName( userName ) ;	// ユーザー名反映
			header.SetUserJewel( System.String.Format( "{0}", userJewel ) ) ;	// ジュエル値反映
			header.SetUserCoin( System.String.Format( "{0}", userCoin ) ) ;	// コイン値反映
		}

		this.eSubTask = ESubTask.ESubTaskFadeIn;
		FadeController.FadeIn( 0.3f ) ;
	}
	
	// FadeIn待ちのサンプル
	private void SubTaskFadeIn() {
		if ( FadeController.IsExecFade() ) {
			return ;
		}
		
		this.StartHeaderAnime() ;
		this.StartFooterAnime() ;
		
		this.eSubTask = ESubTask.ESubTaskStartUIAnime;
	}
	
	// ヘッダ・フッダのアニメーション待ちのサンプル
	private void SubTaskStartUIAnime() {
		// Returns every frame until both animations have stopped.
		if ( this.IsExecHeaderAnime() || IsExecFooterAnime() ) {
			return ;
		}
		
		// ヘッダの新着アイコン処理を実行する
		Header header = this.GetHeader();
		if ( header != null ) {
			header.StartNewsIconAnime();
		}
		
		this.eSubTask = ESubTask.ESubTaskUpdate;
	}
}
