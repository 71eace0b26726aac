/*
 * Drives the terms-of-service scene. Start begins a 0.3 second fade-in, and each Update frame
 * moves a small state machine along: it waits for the fade, starts the header and footer
 * animations, waits for them to finish, then idles. The button handler opens a web view popup
 * chosen by the pressed object's name, and onBack fades out toward the previous scene.
 */
using UnityEngine;

/// <summary> 利用規約トップシーンのコントローラクラス </summary>
public class AgreementTopController : SceneController
{
    enum SubTask
    {
        FadeIn = 0,         // フェードイン中
        HeaderAnimation,    // ヘッダー表示アニメ中
        Idle,               // アイドル中
    }
    /// <summary>
    /// It starts at FadeIn so the first Update frames wait for the fade before any header animation
    /// begins.
    /// </summary>
    private SubTask subTask = SubTask.FadeIn;

    protected override void Start()
    {
		FadeController.FadeIn(0.3f);
        subTask = SubTask.FadeIn;

        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // The cases return early instead of breaking, which leaves the state unchanged until the
        // fade or animations finish, so the same case is checked again on the next frame.
        switch (subTask)
        {
	        case SubTask.FadeIn:
	            if (FadeController.IsExecFade()) {
	                return;	// フェードイン演出中
			    }

	            StartHeaderAnime();
	            StartFooterAnime();
	            subTask = SubTask.HeaderAnimation;
	            break;
	        case SubTask.HeaderAnimation:
	            if (IsExecFooterAnime() || IsExecHeaderAnime())
	            {
	                return;
	            }

	            subTask = SubTask.Idle;
	            break;
	        default:
		        break;
        }
    }
    //　ボタン用関数
    public void onButton(GameObject obj)
    {
        string name = obj.name;

        // The choice depends on the GameObject name, so a button whose name is not one of these
        // three falls into the default branch and does nothing.
        switch (name) {
        case "Button1":
            PopupUtility.CreateWebViewPopup(LGWeb.GetTermUrl(), true, "WebView", null, true, false);
            break;
        case "Button2":
            PopupUtility.CreateWebViewPopup(LGWeb.GetEbizRulesUrl(), true, "WebView", null, true, false);
            break;
        case "Button3":
            PopupUtility.CreateWebViewPopup(LGWeb.GetShikinUrl(), true, "WebView", null, true, false);
            break;
        default:
            break;
        }
    }
    public void onBack()
    {
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Back , 0.3f, true);
    }
}
