// Stand-in for the native web view plugin (WebViewObject, UniWebDemo); plain: shows no page and runs no script.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public void Init(Action<string> callback) { }
	public void LoadURL(string url) { }
	public void EvaluateJS(string js) { }
	public void SetMargins(int left, int top, int right, int bottom) { }
	public void SetVisibility(bool visible) { }
	public void SetTransparentBackground(bool transparent) { }
}

public class UniWebDemo : MonoBehaviour
{
	public void ShowAlertInWebview(float time, bool first) { }
}
