/*
 * Drives a pair of ON/OFF option buttons. setOn and setOff first ask the onSwitch handler, which
 * can block the change by returning false, and then swap which button can be clicked and which
 * sprites both show. Turning on the LGPublishSetting option as a guest opens a login prompt
 * instead and leaves the buttons as they are.
 */
using UnityEngine;

public class OptionOnOffController : MonoBehaviour {
	public delegate bool		OnOffButtonHandler( string param, bool isOn );
	
	public UISprite				onButton;
	public UISprite				offButton;
	public string				callbackParameter;
	public LGLeadLoginPopup		lgLeadLoginPopup;
	
	public OnOffButtonHandler	onSwitch;
	
	private bool 				isOn = true;

	/// <summary>
	/// 無効化ボタンを設定する
	/// </summary>
	public void setOff()
	{
		// In setOff, the switch goes ahead whenever no handler is set.
		if( onSwitch != null && onSwitch( callbackParameter, false ) == false )
			return;
		
		// While OFF is the current choice, the ON button stays clickable; the button for the
		// current choice loses its collider so it can't be pressed again.
		onButton.collider.enabled 	= true ;
		onButton.spriteName 		= "BtnOptionONOff" ;
		
		UIButton btn 				= onButton.GetComponent("UIButton") as UIButton ;
		// Every UIButton state gets the same sprite, so the button looks the same when hovered or
		// pressed.
		btn.normalSprite 			= onButton.spriteName ;
		btn.pressedSprite 			= onButton.spriteName ;
		btn.hoverSprite 			= onButton.spriteName ;
		btn.disabledSprite 			= onButton.spriteName ;
		
		offButton.collider.enabled 	= false ;
		offButton.spriteName 		= "BtnOptionOFFOn" ;
		
		btn 						= offButton.GetComponent("UIButton") as UIButton ;
		btn.normalSprite 			= offButton.spriteName ;
		btn.pressedSprite 			= offButton.spriteName ;
		btn.hoverSprite 			= offButton.spriteName ;
		btn.disabledSprite 			= offButton.spriteName ;
	}
	
	/// <summary>
	/// 有効化ボタンを設定する
	/// </summary>
	public void setOn()
	{
		// This branch returns before onSwitch is called, so the handler never hears of the
		// attempt.
		if( callbackParameter == "LGPublishSetting" && SOLBENEXDataManager.I.IsGuest() )
		{
			lgLeadLoginPopup.ShowSwitchConfirmPopup( LineLoginHandler, 50 ) ;
			return;
		}
		else if( onSwitch != null && onSwitch( callbackParameter, true ) == false )
		{
			return;
		}
		
		onButton.collider.enabled 	= false ;
		onButton.spriteName 		= "BtnOptionONOn" ;
		
		UIButton btn 				= onButton.GetComponent("UIButton") as UIButton ;
		btn.normalSprite 			= onButton.spriteName ;
		btn.pressedSprite 			= onButton.spriteName ;
		btn.hoverSprite 			= onButton.spriteName ;
		btn.disabledSprite 			= onButton.spriteName ;
		
		offButton.collider.enabled 	= true ;
		offButton.spriteName 		= "BtnOptionOFFOff" ;
		
		btn 						= offButton.GetComponent("UIButton") as UIButton ;
		btn.normalSprite 			= offButton.spriteName ;
		btn.pressedSprite 			= offButton.spriteName ;
		btn.hoverSprite 			= offButton.spriteName ;
		btn.disabledSprite 			= offButton.spriteName ;
	}

	
	/**
	 *  LINEログインコールハンドラ
	 */
	private void	LineLoginHandler( ScriptPopupButton button )
	{
		switch( button )
		{
		// Only Yes does anything: it calls callLeadLineLogin on the scene object named
		// LeadLoginController, which must exist. Other buttons do nothing here, and the toggle
		// stays as it was either way.
		case ScriptPopupButton.Yes:	
			GameObject.Find( "LeadLoginController" ).GetComponent<LeadLoginController>().callLeadLineLogin() ;
			break ;
		}
		
		return ;
	}
}
