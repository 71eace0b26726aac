/*
 * Sends one API call through ApiRequest as a coroutine and hands the response whose method matches
 * the requested path to the caller's callback. When the reply carries a user status, it also
 * updates the user managers. On failure it shows a Yes/No error popup: Yes replays the stored
 * path, data and callback, and No loads the restart scene. The path, data and callback are kept in
 * fields so that a retry can rebuild the same request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// BaasApiRequestをラップするだけ
/// </summary>
public class SOLBENEXApiRequest:MonoBehaviour{
	
	const string FILLTER_INSTATIATE_TARGET_OBJECT = "Camera";
	
	private ApiRequest apiRequest;

	private string apiPath;
	private Action<ApiRequest.Response> callback;
	private Dictionary<string, object> reqDic;
	
	public void Init(){
		apiPath = string.Empty;
		callback = null;
		reqDic = null;
	}

    public void RequestStart(
		string apiPath,
		Dictionary<string, object> reqDic,
		Action<ApiRequest.Response> callback = null
	)
    {
		this.apiPath = apiPath;
		this.reqDic = reqDic;
		// A null callback keeps the previously stored one, so a retry that passes the stored
		// callback back in loses nothing.
		if (callback != null) this.callback = callback;
        {
			// A new ApiRequest is built for each call, so each call and each retry starts from a
			// fresh request object.
			apiRequest = new ApiRequest("SOLBENEXApiRequest");
			apiRequest.AddPreRequest(apiPath , reqDic);
		}

        apiRequest.ResultReceived += Response;

        StartCoroutine(apiRequest.SendRequests());
    }
	
	private IEnumerator Response(ApiRequest.ReceiveEvent evt)
	{
		// Unsubscribing first makes this handler run once per request; a retry subscribes again on
		// its new object.
		apiRequest.ResultReceived -= Response;
		
		if (evt.Success) {
			// Only responses whose method equals the requested path reach the callback; other
			// responses in the event are skipped.
			foreach (ApiRequest.Response response in evt) {
				if (response.method == apiPath) {
					if (callback != null) {
						callback.Invoke(response);
					}
				}
			}
			if (evt.UserStatus != null) {
				UserManager.I.SetUser(evt.UserStatus);
				UserStatusManager.I.SetUserStatus(evt.UserStatus);
			}

		} else {
	        // Timeout and other failures differ only in the message; both paths end the coroutine
	        // after showing the popup.
	        switch(evt.Status) {
	        case ApiRequest.ReceiveEvent.State.Timeout:
				FailedCreatePopup("[000000]通信がタイムアウトしました\nもう一度通信しますか？[-]");
				yield break;
			default:
				FailedCreatePopup("[000000]通信に失敗しました\nもう一度通信しますか？[-]");
				break;
			}
		}
	}
	
	private void FailedCreatePopup(string msg){
		PopupCommon.CreatePopupParam param = new PopupCommon.CreatePopupParam();
		param.baseType = PopupCommon.E_PopupBaseType.MEDIUM;
		param.buttonLayout = ScriptPopupController.ButtonLayout.YesNo;
		param.callback = FailedPopupOnBtn;
		param.name = "SOLBENEXApiRequestFailedPopup";
		param.title = "通信エラー";
		param.body = msg;
		param.bodySpaceY = 10;
		param.bodyFontSize = 21;
		param.bodyColor = ScriptPopupController.TextColor.White;
		
		PopupCommon.CreatePopup(param , null);
	}
	
	private void FailedPopupOnBtn(ScriptPopupButton button){
		switch (button) {
		case ScriptPopupButton.Yes:
			// Retries with the fields saved by the last RequestStart.
			RequestStart(apiPath, reqDic, callback);
			break;
		case ScriptPopupButton.No:
			Application.LoadLevel(SOLBENEXConfig.RESTART_SCENE_NAME);
			break;
		default:
			break;
		}
	}
}
