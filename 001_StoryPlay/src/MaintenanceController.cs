/*
 * Shows the maintenance web-view popup when the API reports maintenance; otherwise it runs the
 * base result handling, saves if a "/user/sign/create" response came back, and loads the top
 * scene. While the web view is disabled, Update queues a login and sends requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MaintenanceController : SceneController {
	private WebViewController webView;

	// Use this for initialization
	protected override void Awake() {
		base.Awake();

		webView = PopupUtility.CreateWebViewPopup(WebViewConfig.WEBVIEW_MAINTENANCE, false, "WebView", null, true, false);
	}

	/// <summary>
	/// On maintenance, this stops here, so neither the base handling nor the scene load runs.
	/// </summary>
	protected override IEnumerator OnResultReceived(ApiRequest.ReceiveEvent e) {
		if (e.Status == ApiRequest.ReceiveEvent.State.Maintenance) {
			// メンテ中.
			HideLoadingIconAnime();
			webView.show();
			enabled = true; //Awake後にOnResultReceiveが呼ばれるケースがあり、UpdateからSendRequestが呼ばれないので、応急処置しておく
			yield break;
		}
		// The base coroutine is stepped by hand so its yields pass through, and InvalidResponse is
		// only read after it has finished.
		IEnumerator coroutine = base.OnResultReceived(e);
		while (coroutine.MoveNext() == true) {
			yield return coroutine.Current;
		
		}
		

		if (!InvalidResponse) {
			foreach (ApiRequest.Response response in e) {
				if ("/user/sign/create".Equals(response.method)) {
					// セーブ.
					SaveData.I.Save();
					// Saves once even if several matching responses arrive.
					break;
				}
			}
			FadeController.loadTopScene();
		}

		yield break;
	}

	protected override void Update() {
		// 再ログインが必要.
		if (webView.enabled == false) {
			UserManager.RequestLogin(apiRequest);
			SendRequests();
		}
	}
}
