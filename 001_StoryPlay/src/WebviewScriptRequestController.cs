/*
 * Posts a forced script id to the server and plays each script the response lists. PostRequest
 * adds the id to an ApiRequest, subscribes to its result, marks the state as Send and starts
 * sending. OnPostRequestComplete validates the JSON; an empty list hides the web view and shows a
 * popup whose OK reopens it, otherwise each entry becomes ForceScriptManager's current script and
 * the parent WebViewScriptController's ExecScript runs.
 */
using System.Collections.Generic;
using LitJson;
using Json = Util.MiniJson;
using UnityEngine;

// WebView経由で強制スクリプト再生
public class WebviewScriptRequestController : SendRequestController
{
	private int sns_id = 0;
	// WebView経由で再生する強制スクリプトのID
	private string force_script_id = "0";

	public int SnsId{
		get{ return sns_id; }
		set{ sns_id = value; }
	}

	public string ForceScriptId{
		get{ return force_script_id; }
		set{ force_script_id = value; }
	}

	private ForceScript forceScript;

	private WebViewController webViewController;

	public override void PostRequest()
	{
		Utility.ASSERT(this.SnsId > 0);
		Utility.ASSERT(Status != ERequestState.Send);
		
		var request = GetApiRequest();
		request.AddPreRequest(RequestUrl, new Dictionary<string, string>() {
			{ "force_script_id", ForceScriptId }
		});
		apiRequest.ResultReceived += OnResultReceived;
		Status = ERequestState.Send;
		
		StartCoroutine (request.SendRequests ());
	}
	
	protected override void OnPostRequestComplete(JsonData data)
	{
		//リザルトを取得する
		if(data == null || (int)data["result"] != 0) {
			// Missing data or a nonzero result code ends processing with an exception, so no
			// script is played.
			throw new System.Exception("request is failed.");
		}

		data = data["data"];
		if(data.IsArray == false) {
			return;
		}
		
		var count = data.Count;
		if(count == 0) {
			//　強制スクリプトが見つからない場合もここに飛んでくる
			//　この場合エラーを出してWebViewを閉じられても困るのでポップアップをだす
			webViewController = GameObject.Find("webview" ).GetComponent<WebViewController>();
			// The web view is hidden while the popup is up and kept in webViewController so that
			// ReopenPopup can show it again.
			webViewController.hide();

			var popup = PopupUtility.ShowNegativeSmallOkPopup(
				"nothingScriptPopup",
				string.Empty,
				"再生できるスクリプトがありません。",
				new ScriptPopupButtonHandler(ReopenPopup)
				);

			popup.transform.FindChild("ScriptPopupPanel").GetComponent<UIPanel>().depth = 1010;
			popup.transform.FindChild("ScriptBlock" ).GetComponent<UIPanel>().depth = 1009;
		}
		
		for (int cnt = 0; cnt < count; cnt++)
		{
			forceScript = new ForceScript ();
			// Values go through ToString and int.Parse, so a JSON 12 or "12" both give 12.
			forceScript.execScriptId = int.Parse (data[cnt]["m_force_exec_script_id"].ToString());
			forceScript.scriptId = int.Parse (data[cnt]["script_id"].ToString());
			forceScript.returnSceneName = data[cnt]["return_scene"].ToString();
			forceScript.status = ForceScript.EState.None;
			ForceScriptManager.I.Current = forceScript;

			// 実際にスクリプトを再生するメソッドを呼ぶ
			var scriptController = gameObject.transform.parent.GetComponent<WebViewScriptController>();
			scriptController.ExecScript();
		}
	}

	void ReopenPopup(ScriptPopupButton button)
	{
		// Only OK reopens; show rebuilds the view, and its Init step reloads the stored URL.
		if(button == ScriptPopupButton.Ok) {
			webViewController.show();
		}
	}
}
