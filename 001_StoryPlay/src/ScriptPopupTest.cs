/*
 * A test scene whose button methods each open one kind of popup, a web view or a notification with
 * fixed text, so their look and callbacks can be checked by hand. Popup buttons route to
 * PopupOnButton, which only logs which button was pressed. Web view link clicks go to
 * WebViewLinkProcess, which prints the link into the URLLink label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScriptPopupTest : SceneController {
	/// <summary>
	/// Holds only the latest popup; each test overwrites it.
	/// </summary>
	private GameObject popupInstance ;

	public void PopupOnButton( ScriptPopupButton button )
	{
		// Buttons not listed here are ignored.
		switch(button)
		{
			case ScriptPopupButton.Button_1:	Debug.Log( "Push Button1") ;	break;
			case ScriptPopupButton.Button_2:	Debug.Log( "Push Button2") ;	break;
			case ScriptPopupButton.Button_3:	Debug.Log( "Push Button3") ;	break;
			case ScriptPopupButton.Close:		Debug.Log( "Push ButtonClose") ;	break;
			case ScriptPopupButton.No:			Debug.Log( "Push ButtonNo") ;	break;
			case ScriptPopupButton.Ok:			Debug.Log( "Push ButtonOk") ;	break;
			case ScriptPopupButton.Yes:			Debug.Log( "Push ButtonYes") ;	break;
		}
	}

	public void OnTestBtn1()
	{
		// The bracketed codes are NGUI color tags, and [-] ends the most recent color.
		this.popupInstance = PopupUtility.ShowPositiveSmallOkPopup( "test",
			"[ff00ff]只今[-][ff0000]メンテナンス中[-][0000ff]です[-]",
			"[00ff11]しばらくお待ち下さい[-]", new ScriptPopupButtonHandler( PopupOnButton ) ) ;
	}

	public void OnTestBtn2()
	{
		this.popupInstance = PopupUtility.ShowNegativeSmallOkPopup( "test", "「ラベンダーのパーティドレス」", "をGETしました！",
			new ScriptPopupButtonHandler( PopupOnButton ) ) ;
	}

	public void OnTestBtn3()
	{
		this.popupInstance = PopupUtility.ShowNegativeMiddleYesNoPopup( "test",
			"クローゼット数が足りません", "クローゼット上限を拡張するか\n所持アバターを売却してから\n受け取ってください。",
			new ScriptPopupButtonHandler( PopupOnButton ) ) ;
	}
	
	public void OnTestBtn4()
	{
		this.popupInstance = PopupUtility.ShowNegativeMiddleButton2Popup( "test",
			"クローゼット数が足りません", "クローゼット上限を拡張するか\n所持アバターを売却してから\n受け取ってください。", "拡張", "売却",
			new ScriptPopupButtonHandler( PopupOnButton ) ) ;
	}
	
	public void OnTestBtn5()
	{
		this.popupInstance = PopupUtility.ShowNegativeLargeYesNoPopup("test",
			"クローゼット数が足りません", "クローゼット上限を拡張するか\n所持アバターを売却してから\n受け取ってください。",
			new ScriptPopupButtonHandler( PopupOnButton ) ) ;
	}
	
	public void OnTestBtn6()
	{
		this.popupInstance = PopupUtility.ShowAutoPopup( "test", "イベント仲間申請を拒否しました",
			20, new ScriptPopupButtonHandler( PopupOnButton ) ) ;
	}
	public void OnTestBtn7()
	{
		// Points at a page bundled in the Android app's assets.
		string url = "file:///android_asset/index.html"; 
		
		PopupUtility.CreateWebViewPopup( url, true, "webview", new WebViewLinkHandler( WebViewLinkProcess ), true, false );
		// Requires a scene object named URLLink that has a UILabel.
		GameObject.Find("URLLink").GetComponent<UILabel>().text = "loading...";
	}
	
	public void WebViewLinkProcess( string path, Dictionary<string, string> args )
	{
		// For example, path "p" with args {a: 1} gives "p:a=>1:".
		string debugTxt =path + ":";
		foreach( KeyValuePair<string,string> it in args){
			debugTxt += it.Key + "=>" + it.Value+ ":" ;
		}
		GameObject.Find("URLLink").GetComponent<UILabel>().text = debugTxt;
	}
	public void OnTestBtn8()
	{
		LocalPushNotification.PushNotify( 100, "テスト", "これはローカル通知になります！", DateTime.Now ) ;
	}
	public void OnTestDeviceFree(){
		// This call and the two after it pass null in place of a handler.
		this.popupInstance = LimitPopupUtility.ShowDeviceFreeSpacePopup( false, 50, null ); 
	}
	public void OnDatatransfer(){
		this.popupInstance = PopupUtility.ShowDatatransferPopup(null); 
	}
	public void OnTutorialTest1(){
		this.popupInstance = TutorialPopupUtility.ShowBeginnerLessonAllClear(null,70);
	}
}
