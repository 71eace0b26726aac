/*
 * Starts a forced-script request for the web view and, once a script is chosen, hands it to the
 * story scene. StartRequest instantiates the request prefab as a child, gives it the user id and
 * script id, and posts it; that child later calls ExecScript on this parent. ExecScript marks
 * ForceScriptManager's current script as executing, switches ForceScriptController off, stores
 * story parameters as JSON under "Story" in PermanentMemory and fades to the Story scene.
 */
using System.Collections.Generic;
using UnityEngine;

// WebView経由で強制スクリプト再生
public class WebViewScriptController : MonoBehaviour
{
	public GameObject prefab;
	protected WebviewScriptRequestController ctrl;

	void Awake()
	{
		// WebViewController renames the object after instantiation, overriding this name.
		name = "WebViewScript";
	}

	public virtual void StartRequest(string forceScriptId)
	{
		GameObject reqObj = Instantiate(prefab) as GameObject;
		reqObj.transform.parent = gameObject.transform;
		ctrl = reqObj.GetComponent<WebviewScriptRequestController>();
		Utility.ASSERT(ctrl != null);
		ctrl.SnsId				= SaveData.I.UserID;
		ctrl.ForceScriptId		= forceScriptId;
		ctrl.RequestUrl			= "/user/popup/webview_script_info";
		ctrl.PostRequest();
	}

	public bool IsConnecting()
	{
		if(ctrl.Status == SendRequestController.ERequestState.Send)
		{
			return true;
		}
		return false;
	}

	// スクリプト再生処理
	public virtual void ExecScript()
	{
		// 現在再生のスクリプトを取得
		var script = ForceScriptManager.I.Current;
		script.status = ForceScript.EState.Exec;
		GameObject hobj = GameObject.Find("ForceScriptController");
		ForceScriptController script_controller = hobj.GetComponent<ForceScriptController> ();
		script_controller.active = ForceScriptController.Active.OFF;
        
		Dictionary<string, System.Object> dic = new Dictionary<string, System.Object>() {
			{"vid", "0"},
			{"story_type", "3"},
			{"scenario_id", script.scriptId},
			{"sheet_number", 1},
			{"first_name", UserManager.I.Me.FirstName},
			{"last_name", UserManager.I.Me.LastName},
			{"return_view_name", "ForceScriptEnd"}
		};
		string jsonText = Util.MiniJson.Serialize(dic);
		
		PermanentMemory.Singleton().Set ("Story", jsonText);
		ForceScriptManager.I.ReturnSceneName = script.returnSceneName;

		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Story, 0.3f, true);
	}
}
