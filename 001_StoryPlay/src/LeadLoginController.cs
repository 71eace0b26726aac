/*
 * Handles the native side's game start and restart events for the lead login flow. A start event
 * zeroes and saves the stored user id, resets the login hash and destroys leftover objects named
 * in a config enum. After a one-second pause it fades back to the Start scene. A restart event
 * decodes the native response and shows an error popup when the status is 1. Both handlers are
 * subscribed in Start and removed in OnDestroy, so a destroyed instance stops receiving the static
 * listener events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeadLoginController : UnitBehaviour
{
	ApiRequest apiRequest ;
	Dictionary<string, string> requestData ;

	//-------------------------------
	//		Function
	//-------------------------------

	void Start()
	{
		SOLBENEXListener.EOnGameStart 	+= updateMid;
		SOLBENEXListener.EOnGameRestart 	+= onGameRestart;
	}

	void OnDestroy()
	{
		SOLBENEXListener.EOnGameStart 	-= updateMid;
		SOLBENEXListener.EOnGameRestart 	-= onGameRestart;
	}

	/// <summary>
	/// Keeps the request passed in by the base class so updateMidFunc can queue its call on it
	/// later; apiRequest stays null until this has run.
	/// </summary>
	public override void PreRequest( ApiRequest request )
	{
		apiRequest = request;
	}

	//middleware call
	public void updateMid( string aParam )
	{
		// Last Logion UserID Reset
		SaveData.I.SetUserId( 0 );
		SaveData.I.Save( );
		
		UserManager.I.ResetLoginHash ();
		
		// Each enum member's name is looked up as a scene object; a name with no match is skipped,
		// and only the first object found per name is destroyed.
		foreach( SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES temp in System.Enum.GetValues( typeof( SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES ) ) ) 
		{
			if( GameObject.Find( temp.ToString() ) )
			{
				Destroy( GameObject.Find( temp.ToString() ) );
			}
		}

		StartCoroutine( GoToStart() );
	}

	//middleware call
	public IEnumerator updateMidFunc( )
	{
		LoadingIconManager.I.ShowLoadingIconAnime();
		apiRequest.AddPreRequest( "/solbenex/lead/update_mid", requestData );
		
		// The handler is attached just before sending and removes itself when the first result
		// arrives, so each call leaves no subscription behind.
		apiRequest.ResultReceived += ResultReceived;

		yield return StartCoroutine( apiRequest.SendRequests( ) );

		LoadingIconManager.I.HideLoadingIconAnime();

		StartCoroutine( GoToStart() );
	}

	public IEnumerator GoToStart()
	{
		// Voice is stopped and the manager's data cleared before the one-second wait; after it the
		// scene fades out over 0.3 seconds and loads Start.
		VoiceManager.I.StopVoice( ); // ボイスを止める
		SOLBENEXDataManager.I.Clear();

		yield return new WaitForSeconds( 1.0f );
		FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.Start , 0.3f, false );
	}

	public void callLeadLineLogin()
	{
		Dictionary<string,object> nativeParam = new Dictionary<string, object>();
		// Asks the native side to begin the lead LINE login with an empty parameter set; the reply
		// callback ignores its argument.
		SOLBENEXDataManager.I.callNative( nativeParam, "leadLineLogin", ( string aParam ) => {

		} );
	}

	public void onGameRestart( string aParam )
	{
		LGUnity.LGUnityResponseModel resModel = SOLBENEXDataManager.I.GetResponseModel( aParam );
		
		// Status 1 shows the failure popup, while 10 and any other value do nothing.
		switch( resModel.status )
		{
		case 1:
			CreateLoginFailedPopup("[000000]ログインに失敗しました\n\nアカウント情報をご確認の上\n再度お試しください[-]");
			break;
		case 10:
			break;
		}
	}


	//--------------------------------
	//		Private Function
	//--------------------------------
	private void CreateLoginFailedPopup(string msg)
	{
		var param = new PopupCommon.CreatePopupParam();
		param.baseType = PopupCommon.E_PopupBaseType.MEDIUM;
		param.buttonLayout = ScriptPopupController.ButtonLayout.OK;
		param.callback = CreateLoginFailedOnOkBtn;
		param.name = "VerifyFailedPopup";
		param.title = "LINEログインエラー";
		param.body = msg;
		param.bodySpaceY = 10;
		param.bodyFontSize	= 21;
		param.bodyColor = ScriptPopupController.TextColor.White;
		// In the story scene the popup is parented under that scene's UI camera and put on its UI
		// layer; in other scenes parent and layer are left unset.
		if( Application.loadedLevelName == SOLBENEXConfig.STORY_SCENE_NAME )
		{
			param.parent = GameObject.Find( SOLBENEXConfig.STORY_SCENE_UI_CAMERA_NAME ).transform;
			param.layer = SOLBENEXConfig.STORY_SCENE_UI_LAYER; //UNITYNG-225 レイヤー指定
		}
		PopupCommon.CreatePopup( param, null );
	}
	private void CreateLoginFailedOnOkBtn(ScriptPopupButton button)
	{
	}

	IEnumerator ResultReceived(ApiRequest.ReceiveEvent e)
	{
		apiRequest.ResultReceived -= ResultReceived;
		
		if ( e.Success )
		{
			foreach( var response in e )
			{
				if ( response.method == "/solbenex/lead/update_mid" )
				{
					if( ( int )response.data["result"] != 0 )
					{
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Returns an empty string for 0, the name of the matching LGUnityStatus member for a known
	/// value, and "UNKNOWN ERROR" when no member has that value.
	/// </summary>
	string		ErrorCheck( int status )
	{
		if( status == 0 ) return System.String.Empty;
		
		foreach( LGUnity.LGUnityStatus  temp in System.Enum.GetValues( typeof( LGUnity.LGUnityStatus ) ) ) 
		{
			if( status == ( int )temp )
			{
				return temp.ToString();
			}
		}
		
		return "UNKNOWN ERROR";
	}

	/// <summary>
	/// Builds a response model from a JSON string, converting status and command to integers,
	/// taking transactionId and serviceId as read, and RstMsg as a JSON node.
	/// </summary>
	LGUnity.LGUnityResponseModel getResponseModel( string aParam )
	{
		UnityJson.LGUnityJSONUtil json = new UnityJson.LGUnityJSONUtil ();
		json.jsonString = aParam;
		json.makeReader ();
		
		LGUnity.LGUnityResponseModel resModel = new LGUnity.LGUnityResponseModel ();
		resModel.status = System.Convert.ToInt32( json.GetVal ( "status" ) );
		resModel.command = System.Convert.ToInt16( json.GetVal ( "command" ) );
		resModel.transactionId = ( json.GetVal ( "transactionId" ) );
		resModel.serviceId = ( json.GetVal ( "serviceId" ) );
		resModel.RstMsg = json.GetValJsonNode ( "RstMsg" );
		
		return resModel;
	}
}
