/*
 * Re-verifies a stored token with the server when the app returns from the background, and resets
 * the game when that check fails or the app was away too long. A resume within 30 minutes calls
 * AppTaskRestart, which shows a waiting filter and runs Verify; a longer absence calls Restart
 * directly. Response removes the filter and routes the result to VerifyJudgment, the maintenance
 * web view or a failure path. Restart clears data, destroys objects named by an enum and loads the
 * restart scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class SOLBENEXRestarter : MonoBehaviour {
#region API通信キー
	private const string API_KEY_DATA				= "data";
	private const string API_KEY_RESULT				= "result";
	private const string API_KEY_TXID				= "txid";
	private const string API_KEY_ACCEPTLANGUAGE		= "acceptLanguage";
	private const string API_KEY_COUNTRYCODE		= "countryCode";
	private const string API_KEY_REQSTR				= "reqStr";
	private const string API_KEY_STATUSCODE			= "statusCode";
#endregion
#region フィルター生成先オブジェクト名
	private const string FILLTER_INSTATIATE_TARGET_OBJECT = "Camera";
#endregion

	private ApiRequest	apiRequest;
	/// <summary>
	/// Random id sent with each verify; VerifyJudgment acts only on a response that echoes it back.
	/// </summary>
	private string		txid;

	[Header("LoadingIcon")]
	[SerializeField] private GameObject LoadingIcon;
	[Header("API通信待機中表示オブジェクト")]
	[SerializeField] private GameObject RestartFilterTmp;

	private GameObject RestartFilter;

	private WebViewController maintenanceWebView;
	/// <summary>
	/// Set only when Verify gets a non-null callback, so it stays pending across later calls
	/// without one; it is cleared after running on status 0.
	/// </summary>
	private Action verifyCallbak;
	/// <summary>
	/// Left at DateTime's default until the first pause, so a resume with no recorded pause looks
	/// long enough to force Restart.
	/// </summary>
	private DateTime taskBackTime;
	private bool inMaintenanse;

	private System.Random random = new System.Random();
	/// <summary>
	/// Starts true so the first AppTaskRestart may begin; cleared while a verify is pending and set
	/// again by VerifyJudgment or the failure popup's OK handler.
	/// </summary>
	private bool isDone = true;


	public void AppTaskRestart()
	{
		if(isDone)
		{
			RestartFilterStart();
			isDone = false;
			Verify();
		}
	}

	public void Verify(Action SuccessCallbak = null)
	{
		if(SuccessCallbak != null)
		{
			verifyCallbak = SuccessCallbak;
		}

		apiRequest = new ApiRequest ("SOLBENEXServerApiRequest");

		var t		= random.Next(0, 100000000);
		txid		= t.ToString();
		var lang	= SOLBENEXDataManager.I.GetLanguageCode ();
		var loc		= SOLBENEXDataManager.I.GetLocationISO3166 ();
		var reqstr	= SOLBENEXDataManager.I.GetVerifyToken ();

		apiRequest.AddPreRequest ("/solbenex/verify/verify", new Dictionary<string, object> () {
			{ API_KEY_TXID,				txid },
			{ API_KEY_ACCEPTLANGUAGE,	lang },
			{ API_KEY_COUNTRYCODE,		loc  },
			{ API_KEY_REQSTR,			reqstr }
		});
		StartCoroutine(apiRequest.SendRequests());

		apiRequest.ResultReceived += Response;
	}

	private IEnumerator Response(ApiRequest.ReceiveEvent evt)
	{
		// Started by name so that Restart can stop it with StopCoroutine("RestartFilterEnd"),
		// which only stops coroutines started with a string.
		StartCoroutine("RestartFilterEnd");
		apiRequest.ResultReceived -= Response;

		if (evt.Success) {
			foreach (ApiRequest.Response response in evt) {
				if (response.method == "/solbenex/verify/verify")
				{
					VerifyJudgment(response);
				}
			}
		}
		else if (evt.Status == ApiRequest.ReceiveEvent.State.Maintenance)
		{
			VerifyMaintenanceCreatePopup();
		}
		else
		{
			// 失敗は再スタート
			if(Application.loadedLevelName == SOLBENEXConfig.VLGLOGIN_SCENE_NAME)
			{
				// In the login scene the failure waits on a popup whose OK restarts; in other
				// scenes the game restarts at once.
				VerifyFailedCreatePopup("[000000]通信に失敗しました\n\n通信状況の良い所で\nもう一度お試しください[-]");
			}
			else
			{
				Restart();
			}

		}
		yield break;
	}

	private void VerifyFailedCreatePopup(string msg)
	{
		PopupCommon.CreatePopupParam popupInfo = new PopupCommon.CreatePopupParam ();
		popupInfo.baseType = PopupCommon.E_PopupBaseType.MEDIUM;
		popupInfo.buttonLayout = ScriptPopupController.ButtonLayout.OK;
		popupInfo.callback = new ScriptPopupButtonHandler (VerifyFailedOnOkBtn);
		popupInfo.name = "VerifyFailedPopup";

		// ポップアップ情報.
		popupInfo.title = "認証通信エラー";
		popupInfo.body = msg;
		popupInfo.bodySpaceY = 10;
		popupInfo.bodyFontSize = 21;
		popupInfo.bodyColor = ScriptPopupController.TextColor.White;

		// Only in the story scene is the popup placed under that scene's UI camera and layer;
		// elsewhere parent and layer are left unset.
		if(Application.loadedLevelName == SOLBENEXConfig.STORY_SCENE_NAME)
		{
			popupInfo.parent = GameObject.Find(SOLBENEXConfig.STORY_SCENE_UI_CAMERA_NAME).transform;
			popupInfo.layer = SOLBENEXConfig.STORY_SCENE_UI_LAYER;
		}
		PopupCommon.CreatePopup (popupInfo);
	}

	void VerifyFailedOnOkBtn(ScriptPopupButton button) {
		Restart ();
		isDone = true;
	}

	private void VerifyMaintenanceCreatePopup()
	{
		maintenanceWebView = PopupUtility.CreateWebViewPopup(
			WebViewConfig.WEBVIEW_MAINTENANCE,
			false,
			"WebView"
			);
		maintenanceWebView.show();
		inMaintenanse = true;
		// Enables this component so Update runs and can watch for the maintenance view closing.
		enabled = true;
	}

	private void VerifyJudgment(ApiRequest.Response response)
	{
		if (int.Parse(response.data[API_KEY_RESULT].ToString()) == 0) {
			LitJson.JsonData body = response.data[API_KEY_DATA];
			int statusCode = int.Parse(body[API_KEY_STATUSCODE].ToString());
			string resTxid = body[API_KEY_TXID].ToString();

			// Status 0 runs and clears the pending callback; 401, 412, 26000 and 26100 delete auth
			// info natively and then restart; any other code restarts.
			if (resTxid == txid) {
				switch (statusCode) {
				case 0:
					if (verifyCallbak != null) {
						verifyCallbak ();
						verifyCallbak = null;
					}
					break;
				case 401:
				case 412:
				case 26000:
				case 26100:
					DeleteAuthInfo ();
					break;
				default:
					// 失敗は再スタート
					Restart ();
					break;
				}
				isDone = true;
			} else {
				// A response carrying another txid is stale: isDone is reset first so
				// AppTaskRestart passes its guard and sends a fresh verify.
				isDone = true;
				AppTaskRestart ();
			}
		}
		else
		{
			// 失敗は再スタート
			if(Application.loadedLevelName == SOLBENEXConfig.VLGLOGIN_SCENE_NAME)
			{
				VerifyFailedCreatePopup("[000000]通信に失敗しました\n\n通信状況の良い所で\nもう一度お試しください[-]");
			}
			else
			{
				Restart();
			}
		}

	}

	private void DeleteAuthInfo()
	{
		var sb = new System.Text.StringBuilder ();
		var js = new LitJson.JsonWriter (sb);
		js.WriteObjectStart ();
		js.WritePropertyName ("isLine");
		js.Write (true);
		js.WriteObjectEnd ();
		// Sends the JSON {"isLine":true} to the native deleteAuthInfo call with Restart as its
		// callback, which is why Restart takes an optional string.
		SOLBENEXDataManager.I.callNative (sb, "deleteAuthInfo", Restart);
	}

	private void Restart(string aParam = null)
	{
		SOLBENEXDataManager.I.Clear();

		StopCoroutine("RestartFilterEnd");

		// 全オブジェクト削除
		DestroyObject ();

		// ルートシーンに飛ばす
		Application.LoadLevel(SOLBENEXConfig.RESTART_SCENE_NAME);
	}

	private void DestroyObject()
	{
		// Each enum member's name is looked up as a GameObject name; GameObject.Find returns only
		// the first active match, so one object per name is destroyed.
		foreach (SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES obj in Enum.GetValues(typeof(SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES)))
		{
			if(GameObject.Find(obj.ToString()))
			{
				Destroy (GameObject.Find(obj.ToString()));
			}
		}
	}



	private void RestartFilterStart()
	{
		// Reuses an existing filter so repeated calls don't stack copies; after Destroy, Unity's
		// overloaded null check lets a new one be made.
		if(RestartFilter == null)
		{
			RestartFilter = (GameObject)Instantiate(RestartFilterTmp);
			if(Application.loadedLevelName != SOLBENEXConfig.STORY_SCENE_NAME)
			{
				RestartFilter.transform.parent = GameObject.Find(FILLTER_INSTATIATE_TARGET_OBJECT).transform;
			}
			else
			{
				RestartFilter.transform.parent = GameObject.Find(SOLBENEXConfig.STORY_SCENE_UI_CAMERA_NAME).transform;
				RestartFilter.layer = SOLBENEXConfig.STORY_SCENE_UI_LAYER;
			}
		}
	}

	private IEnumerator RestartFilterEnd()
	{
		if(RestartFilter != null)
		{
			RestartFilter.animation.Play();
			while(RestartFilter.animation.isPlaying)
			{
				// アニメーションが再生中の間処理をここで止める
				yield return null;
			}
			// アニメ終了処理
			RestartFilterAnimEnd();
		}
	}

	public void RestartFilterAnimEnd()
	{
		if(RestartFilter != null)
		{
			Destroy(RestartFilter);
		}
	}

	// バックグラウンドまわり
	private void OnApplicationPause(bool pauseStatus)
	{
		foreach (SOLBENEXConfig.EVerifySkipSceneName scene in Enum.GetValues(typeof(SOLBENEXConfig.EVerifySkipSceneName)))
		{
			if(scene.ToString() == Application.loadedLevelName)
			{
				// ロード中、再スタートシーンはチェックを行わない
				return;
			}
		}

		if (pauseStatus)
		{
			Debug.Log("-----------------------------------------------");
			Debug.Log("applicationWillResignActive or onPause");
			Debug.Log("-----------------------------------------------");
			taskBackTime = DateTime.Now;

			if(Growthy.Growthy.isStarted ()){
				Growthy.Growthy.stop ();
			}
		}
		else
		{
			Debug.Log("-----------------------------------------------");
			Debug.Log("applicationDidBecomeActive or onResume");
			Debug.Log("-----------------------------------------------");

			if(SOLBENEXGrowthy.IsInitialized() && !Growthy.Growthy.isStarted ()){
				Growthy.Growthy.start ();
			}

			Time.timeScale = 1;
			// アプリから離れた時刻との差分から、再スタート処理
			TimeSpan diff= DateTime.Now - taskBackTime;

			// Away for 31 minutes gives TotalMinutes 31 and restarts; exactly 30 is not over 30,
			// so only a verify runs.
			if (diff.TotalMinutes > 30)
			{
				Restart();
			}
			else
			{
				AppTaskRestart();
			}
		}
	}


	protected virtual void Update()
	{
		// Checked each frame once enabled; clearing inMaintenanse before Restart makes the restart
		// fire only once.
		if(inMaintenanse && maintenanceWebView.enabled == false)
		{
			inMaintenanse = false;
			Restart();
		}
	}
}
