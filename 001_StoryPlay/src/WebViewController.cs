/*
 * Shows a native web view inside an animated popup, fits it to a UI rectangle and turns messages
 * from the page into scene loads or forced script playback. show rebuilds the view and returns to
 * Init; Update then waits for a current camera and a finished popup animation, converts the
 * rectangle into native pixel margins, switches to Idle and loads any stored URL. loadURL loads at
 * once only when already Idle. hide removes the view and disables the component.
 */
using UnityEngine;
using System;

public class WebViewController : MonoBehaviour
{
	private enum SubTask
	{
		Init,
		Idle
	}
	private const string RESOUCES_NAME = "WebViewScriptController";
	private const string LOAD_SCENE = "LoadScene";
	private const string FORCE_SCRIPT_ID = "ForceScriptId";
	
	public WebViewLinkHandler onLinkClicked;

	private SubTask	subtask = SubTask.Init;
	private WebViewObject webViewObject;
	private GameObject viewObject;

	private Popup3DAnimator popupAnime;

	public GameObject viewRectObject;
	private string targetURL = null;
	/// <summary>
	/// Holds the URL as given, so AddGetParam rebuilds targetURL from it and never stacks a second
	/// auth parameter on repeated loads.
	/// </summary>
	private string baseURL = null;
	private bool bAuthParam = false;
	public bool bForceChangeScene = true;
	private GameScene.EScene nextScene = GameScene.EScene.Num;

	/// <summary>
	/// Messages from the page are split on commas: 'LoadScene,Title' gives command LoadScene and
	/// argument Title.
	/// </summary>
	private char[] delimiterChars = {','};
	private void Update()
	{
		switch (subtask)
		{
		case SubTask.Init:
			// Each early return keeps subtask at Init, so the measurement below is retried every
			// frame until a camera is current and the popup has stopped animating.
			Camera c = Camera.current;
			// カメラに描画されてない
			if (c == null)
			{
				return;
			}

			// Popup3DAnimator がアニメション中
			if (popupAnime.IsAnimating() == true)
			{
				return;
			}


			// 矩形取得
			Bounds rectBounds = NGUIMath.CalculateAbsoluteWidgetBounds(viewRectObject.transform);
			// スクリーンの座標を求める
			Vector3 startVec = UnityEngine.Camera.current.WorldToScreenPoint(rectBounds.min);
			Vector3 endVec = UnityEngine.Camera.current.WorldToScreenPoint(rectBounds.max);

			// ゲームのスクリーンサイズ
			Vector2 gameScreenSize = new Vector2(Screen.width, Screen.height);

			// ネイティブスクリーンとゲームスクリーンの比
			float nativeRatio_x = (float)UniWebViewHelper.screenWidth / (float)Screen.width;
			float nativeRatio_y = (float)UniWebViewHelper.screenHeight / (float)Screen.height;

			// ネイティブスクリーン上でのWebView描画矩形を求める
			float nTopMargin    = (gameScreenSize.y - endVec.y) * nativeRatio_y;
			// Screen y counts up from the bottom, so top is the gap above the max corner and
			// bottom is the min corner's height, scaled to native pixels and floored. Example: a
			// 720-high game screen on a 1080-high native one gives ratio 1.5, and corners at y 60
			// and 660 give top 90 and bottom 90.
			float nBottomMargin = startVec.y * nativeRatio_y;
			float nLeftMargin   = startVec.x * nativeRatio_y;
			float nRightMargin  = (gameScreenSize.x - endVec.x) * nativeRatio_y;

			// Margin設定
			webViewObject.SetMargins(
				Mathf.FloorToInt(nLeftMargin),
				Mathf.FloorToInt(nTopMargin),
				Mathf.FloorToInt(nRightMargin),
				Mathf.FloorToInt(nBottomMargin));
			// 背景透明
			webViewObject.SetTransparentBackground(true);

			subtask = SubTask.Idle;

			if(string.IsNullOrEmpty(targetURL) == false)
			{
				AddGetParam();
					
				// URLが指定されているならロード
				webViewObject.SetVisibility(true);
				webViewObject.LoadURL(targetURL);
				// Registers a load listener that defines window.Unity.call(msg), which appends and
				// removes an iframe whose src is 'unity:' plus msg; a message such as
				// 'LoadScene,Title' is the form the handler set in initView parses.
				webViewObject.EvaluateJS(
					@"window.addEventListener('load', function() {"
					+ @"	window.Unity = {"
					+ @"		call:function(msg) {"
					+ @"			var iframe = document.createElement('IFRAME');"
					+ @"			iframe.setAttribute('src', 'unity:' + msg);"
					+ @"			document.documentElement.appendChild(iframe);"
					+ @"			iframe.parentNode.removeChild(iframe);"
					+ @"			iframe = null;"
					+ @"		}"
					+ @"	}}, false);");
			}
			break;
		}
	}

	// URL の指定はこの関数で行う
	public void loadURL(string url, bool bAuthParam = false)
	{
		targetURL = url;
		baseURL = url;
		this.bAuthParam = bAuthParam;
		if(subtask == SubTask.Idle)
		{
			AddGetParam();
			
			// すでに初期化されているなら即座にロード
			webViewObject.SetVisibility(true);
			webViewObject.LoadURL(targetURL);
			webViewObject.EvaluateJS(
				@"window.addEventListener('load', function() {"
				+ @"	window.Unity = {"
				+ @"		call:function(msg) {"
				+ @"			var iframe = document.createElement('IFRAME');"
				+ @"			iframe.setAttribute('src', 'unity:' + msg);"
				+ @"			document.documentElement.appendChild(iframe);"
				+ @"			iframe.parentNode.removeChild(iframe);"
				+ @"			iframe = null;"
				+ @"		}"
				+ @"	}}, false);");
		}
	}

	public void show()
	{
		// Destroying first lets initView's assertion hold and makes a second show replace the view
		// rather than add another.
		Destroy();

		// WebView作り直し
		initView();
		subtask = SubTask.Init;
		enabled = true;

		GetAnimator();

		// アニメ付きのポップアップ
		popupAnime.showPopup(false);
	}

	public void hide()
	{
		Destroy();

		GetAnimator();
		popupAnime.hidePopup();
		// SOLBENEXRestarter watches this enabled flag to detect the maintenance page closing.
		enabled = false;
	}

	public void initView()
	{
		Utility.ASSERT (viewObject == null);
		
		viewObject = new GameObject();
		viewObject.name = "WebViewObject_" + Time.time;
		webViewObject = viewObject.AddComponent<WebViewObject>();
		
		webViewObject.Init((string msg) =>
		                   {
			string[] parsedString = msg.Split(delimiterChars);
			string command = parsedString[0];
			
			switch(command)
			{
			case LOAD_SCENE:
				// シーン遷移
				FadeController.loadScene(parsedString[1]);
				break;
			case FORCE_SCRIPT_ID:
				// 強制スクリプト
				GameObject resources;
				if (GameObject.Find(RESOUCES_NAME))
				{
					resources = GameObject.Find(RESOUCES_NAME);
				}
				else
				{
					resources = Instantiate(Resources.Load(RESOUCES_NAME)) as GameObject;
				}
				// Instantiate runs WebViewScriptController's Awake, which renames the object, so
				// setting the name here is what lets the Find above reuse it on the next message.
				resources.name = RESOUCES_NAME;
				var webViewScriptController = resources.GetComponent<WebViewScriptController>();
				webViewScriptController.StartRequest(parsedString[1]);

				break;
			default:
				Debug.LogError("The command does not exist!");
				break;
			}
			
			Debug.Log(string.Format("CallFromJS[{0}]", msg));
			
			return;
		});
	}

	public void Destroy()
	{
		if (viewObject != null)
		{
			// viewObject stays assigned, but once destroyed Unity's overloaded equality makes it
			// compare equal to null, which the check above and initView's assertion rely on;
			// DestroyImmediate makes that hold before show calls initView.
			DestroyImmediate(viewObject);
			webViewObject = null;
		}
	}

	public void GetAnimator()
	{
		if(popupAnime == null)
		{
			popupAnime = GetComponent<Popup3DAnimator>();
		}
	}

	private void AddGetParam()
	{
		if(bAuthParam)
		{
			targetURL = baseURL;
			// Rebuilt from baseURL on every load: 'page' becomes 'page?a=' plus the escaped auth
			// value, and 'page?k=1' gets '&a=' instead.
			char delimiter = targetURL.Contains("?")? '&' : '?';
			// クエリつけ
			targetURL+= delimiter + "a=" + WWW.EscapeURL(GameUtility.MakeAuthParam());
		}

	}
}
