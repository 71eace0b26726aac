/*
 * Runs the present scene's opening as a step machine that advances one step per frame. It fills
 * the header with fixed user values and starts a 0.3 s fade-in, waits for the fade to end, and
 * then starts the header and footer animations. Once both finish, it starts the header's news icon
 * animation and stays idle.
 */
using UnityEngine;
using System;

public class PresentController : SceneController
{
	private enum ESubTask {
		ESubTaskApiResult = 0,
		ESubTaskFadeIn,
		ESubTaskStartUIAnime,
		ESubTaskUpdate,
		
		ESubTaskNum
	}
	private ESubTask eSubTask ;
	
	/// <summary>
	/// メソッド
	/// </summary>
	protected override void Start()
	{
		// Set before base.Start so that the first Update begins at the header step.
		this.eSubTask = ESubTask.ESubTaskApiResult;
		
		base.Start();
	}
	
	protected override void Update()
	{
		base.Update();
		
		switch ( this.eSubTask ) {
		case ESubTask.ESubTaskApiResult:
			this.SubTaskApiResult();
			break;
		case ESubTask.ESubTaskFadeIn:
			this.SubTaskFadeIn();
			break;
		case ESubTask.ESubTaskStartUIAnime:
			this.SubTaskStartUIAnime();
			break;
		case ESubTask.ESubTaskUpdate:
			break;
		}
	}
	
	/// <summary>
	/// サブ処理
	/// </summary>
	private void SubTaskApiResult() {
		// Fixed values; String.Format("{0}", 9999) simply yields "9999".
		string userName = "文字数テスト";
		int userJewel   = 9999;
		int userCoin    = 99999;
		
		Header header = this.GetHeader();
		if (header != null) {
			header.SetUserName(userName);	// ユーザー名反映
			header.SetUserJewel(String.Format("{0}", userJewel));	// ジュエル値反映
			header.SetUserCoin(String.Format("{0}", userCoin));		// コイン値反映
		}

		// The state moves on before the fade starts, so from the next frame on only IsExecFade is
		// polled.
		this.eSubTask = ESubTask.ESubTaskFadeIn ;
		FadeController.FadeIn( 0.3f ) ;
	}
	
	private void SubTaskFadeIn() {
		if ( FadeController.IsExecFade() ) {
			return ;
		}
		
		this.StartHeaderAnime();
		this.StartFooterAnime();
		
		this.eSubTask = ESubTask.ESubTaskStartUIAnime ;
	}
	
	private void SubTaskStartUIAnime() {
		if ( IsExecHeaderAnime() || IsExecFooterAnime() ) {
			return ;
		}
		
		// ヘッダの新着アイコン処理を実行する
		Header header = this.GetHeader();
		if ( header != null ) {
			header.StartNewsIconAnime(); // 新着アイコン処理を実行
		}
		
		this.eSubTask = ESubTask.ESubTaskUpdate;
	}
}
