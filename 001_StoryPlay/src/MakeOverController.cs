/*
 * Runs a scene intro as a state machine that advances one step per Update, after base.Update. It
 * writes fixed name, jewel and coin values into the header and starts a 0.3 s fade-in. It waits
 * for the fade to end, starts the header and footer animations, and waits for both. Then it starts
 * the news icon animation and idles. Each step sets eSubTask itself, so the state only moves
 * forward.
 */
using UnityEngine;

public class MakeOverController : SceneController
{
	private enum ESubTask {
		ESubTaskApiResult = 0,			// API完了待ち
		ESubTaskFadeIn,					// フェードイン
		ESubTaskStartUIAnime,			// UIアニメ開始
		ESubTaskUpdate,					// 更新
		ESubTaskNum,
	};
	private ESubTask eSubTask;			// わかりやすくするためサブタスクに分割.

	protected override void Start() {
		// 指定したサブタスクから始める.
		eSubTask = ESubTask.ESubTaskApiResult;
		// The first state is set before base.Start, so it is defined before the first Update.
		base.Start();
	}

	protected override void Update() {
		base.Update();

		// サブタスク管理.
		switch (eSubTask) {
		case ESubTask.ESubTaskApiResult:			// API完了待ち.
			SubTaskApiResult();
			break;
		case ESubTask.ESubTaskFadeIn:				// フェードイン.
			SubTaskFadeIn();
			break;
		case ESubTask.ESubTaskStartUIAnime:			// UIアニメ開始.
			SubTaskStartUIAnime();
			break;
		case ESubTask.ESubTaskUpdate:				// 更新.
			// This final state does nothing each frame.
			break;
		}
	}

	/// <summary>
	/// サブタスク:API完了待ち.
	/// ・API完了後、ヘッダーやフッターの設定を行う.
	/// </summary>
	private void SubTaskApiResult() {
		// ヘッダーの文字数オーバーテスト.
		string UserName = "文字数テスト";
		int UserJewel = 9999;
		int UserCoin = 99999;

		Header OutputHeader = GetHeader ();
		// With no header, the values are skipped, but the state still advances to the fade-in.
		if (OutputHeader) {
			OutputHeader.SetUserName(UserName);
			// The numbers are passed as text, e.g. 9999 becomes "9999".
			OutputHeader.SetUserJewel(UserJewel.ToString());
			OutputHeader.SetUserCoin(UserCoin.ToString());
		}

		// サブタスクの終了. => 次のタスク開始.
		eSubTask = ESubTask.ESubTaskFadeIn;
		FadeController.FadeIn(0.3f);
	}

	/// <summary>
	/// サブタスク:フェードイン.
	/// </summary>
	private void SubTaskFadeIn() {
		// フェードイン中.
		if (FadeController.IsExecFade()) {
			// Returns without changing the state, so the check repeats next frame.
			return;
		}

		// ヘッダー・フッターのUIアニメ開始.
		StartHeaderAnime ();
		StartFooterAnime ();
		eSubTask = ESubTask.ESubTaskStartUIAnime;
	}

	/// <summary>
	/// サブタスク:UIアニメ開始.
	/// </summary>
	private void SubTaskStartUIAnime() {
		// ヘッダー・フッターのアニメーション中.
		if (IsExecHeaderAnime () || IsExecFooterAnime ()) {
			return;
		}

		// ヘッダーのニュースアイコンアニメ開始.
		Header hOutputHeader = GetHeader ();
		// A missing header skips the icon animation, but the state still moves to the idle step.
		if (hOutputHeader) {
			hOutputHeader.StartNewsIconAnime();
		}

		// サブタスクの終了. => 何もしないタスクへ移行
		eSubTask = ESubTask.ESubTaskUpdate;
	}
}
