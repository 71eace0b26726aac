/*
 * Drives the support menu scene. Start begins a 0.3-second fade-in, and Update waits for it to
 * finish, runs the header and footer animations, waits for both, and settles in Idle. A shared
 * button handler picks its action from the pressed object's name: two buttons open web-view popups
 * and one asks the native layer to show the help board. Back fades to the my-page scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class SupportController : SceneController
{
	private enum SubTask
	{
		FadeIn,
		HeaderAnimation,
		Idle
	}
	
	private SubTask subTask;

	protected override void Start()
	{
		// ゲーム画面にフェードイン.
		FadeController.FadeIn(0.3f);
		// Set right after the fade starts, so the first Update waits on that fade.
		this.subTask = SubTask.FadeIn;
		base.Start();
	}

	protected override void Update()
	{
		base.Update ();

		switch(this.subTask)
		{
		case SubTask.FadeIn:
			// フェードが終わるまで待つ.
			if (FadeController.IsExecFade()) {
				return;
			}
			// ヘッダーとフッターのアニメーション開始.
			this.StartHeaderAnime ();
			this.StartFooterAnime ();
			this.subTask = SubTask.HeaderAnimation;
			break;
			
		case SubTask.HeaderAnimation:
			// ヘッダーとフッターのアニメーションが終わるまで待ち不可.
			if(this.IsExecFooterAnime() || this.IsExecHeaderAnime())
			{
				return;
			}
			this.subTask = SubTask.Idle;
			break;
		}
	}

	#region method
	/// <summary>ボタンを押した時の処理</summary>
	public void onButton(GameObject obj)
	{
		// Dispatch uses the GameObject name, so renaming a button in the scene breaks its action.
		// Unknown names do nothing.
		string btnName = obj.name;
		
		switch( btnName)
		{
			case "Button1":
				// Both web-view buttons use the same popup settings and differ only in the config
				// key.
				PopupUtility.CreateWebViewPopup( WebViewConfig.WEBVIEW_SUPPORT_BEGINNER, true, "WebView", null, true, false );
				break;
			case "Button2":
				showHelpFAQ();
				break;
			case "Button3":
				PopupUtility.CreateWebViewPopup( WebViewConfig.WEBVIEW_SUPPORT_CREDIT, true, "WebView", null, true, false );
				break;
		}
	}

	// ヘルプFAQ画面を開く.
	private void showHelpFAQ()
	{
		// The native showBoard call gets the help category with an empty termId and title, and its
		// result callback is empty.
		Dictionary<string, System.Object> callData = new Dictionary<string, System.Object>();
		callData.Add("category", "help");
		callData.Add("termId", string.Empty);
		callData.Add("title", string.Empty);
		SOLBENEXDataManager.I.callNative(callData, "showBoard", (aParam) => {
		});
	}
	
	// 戻るボタン.
	public void onBack()
	{
		// Always goes to MyPage, not to the previous scene.
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.MyPage, 0.3f, true);
	}
	#endregion
}
