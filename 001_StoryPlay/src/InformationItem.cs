/*
 * Holds one news row's link; pressing the row opens it in a web view popup.
 */
using UnityEngine;

public class InformationItem : MonoBehaviour
{
	#region property
	private string url;
	protected WebViewController webViewCtrl;
	#endregion

	#region プロパティ
	/// <summary>
	/// URLのゲッターセッター
	/// </summary>
	/// <value>The info UR.</value>
	public string InfoURL{
		get{
			return url;
		}
		
		set{
			this.url = value;
		}
	}
	#endregion

	#region private
	/// <summary>
	/// Shows the web view popup.
	/// </summary>
	/// <param name="url">URL.</param>
	public void ShowWebViewPopup(string url)
	{
		// Hides and destroys any popup this row opened earlier, so each row keeps at most one
		// popup.
		if( webViewCtrl != null )
		{
			webViewCtrl.hide();
			DestroyImmediate( webViewCtrl );
		}
		webViewCtrl = PopupUtility.CreateWebViewPopup(url,true,"webview",null,true,true);
	}
	#endregion
	#region Event Method

	public void OnButton()
	{
		ShowWebViewPopup(InfoURL);
		Debug.Log(InfoURL);
	}
	#endregion
		
}
