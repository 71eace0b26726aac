using UnityEngine;

#if false // CreatePopupParam is built from CreatePopupParam.cs, the copy its callers fit.
public class CreatePopupParam
{
	public string				name;
	public string				title;
	public ScriptPopupController.TextColor	titleColor;
	public EScriptPopupFont			titleFont;
	public int					titleFontSize;
	public int					titleSpaceX;
	public int					titleSpaceY;
	
	public string 			body;
	public ScriptPopupController.TextColor	bodyColor;
	public EScriptPopupFont			bodyFont;
	public int					bodyFontSize;
	public int					bodySpaceX;
	public int					bodySpaceY;
	public int					topAnchorOffset;
	public int					bodyTopAnchorOffset;
	public int					bottomAnchor;
	public int					bodyBottomAnchor;
	
	
	public ScriptPopupButtonHandler	callback;
	public CloseEndDelegate			closeEndCallBack;
	public bool				showIcon;	// ?アイコン表示フラグ
	public int				panelDepth;
	public bool				closeBtn;	//閉じるボタン表示フラグ

    public string btn1;
    public string btn2;
    public ScriptPopupController.TextColor btn1Color;   // ボタン１のテキストカラー
    public ScriptPopupController.TextColor btn2Color;	// ボタン２のテキストカラー
    public int btn1FontSize;
    public int btn2FontSize;
    public ScriptPopupController.ButtonStyle btn1Style;
    public ScriptPopupController.ButtonStyle btn2Style;
	
	
}
#endif


public static class PopupUtility 
{
	static ScriptPopupButtonHandler CallFunction;
	static ScriptPopupButtonHandler CallFunction2;

    public static GameObject ShowPositiveSmallOkPopup(string name, string title, string body, ScriptPopupButtonHandler callback = null)
    {
        // Passing -1 for both the size and the depth keeps the prefab's body font size and panel
        // depths.
        return ShowSmallOkPopup(name, title, body, ScriptPopupController.TextColor.Positive, ScriptPopupController.TextColor.Black, callback,-1,-1);
    }
    public static GameObject ShowNegativeSmallOkPopup(string name, string title, string body, ScriptPopupButtonHandler callback = null)
    {
        return ShowSmallOkPopup(name, title, body, ScriptPopupController.TextColor.Negative, ScriptPopupController.TextColor.Black, callback,-1,-1);
    }

    public static GameObject ShowSmallOkPopup(string name, string title, string body, ScriptPopupController.TextColor titleColor = ScriptPopupController.TextColor.Black, ScriptPopupController.TextColor bodyColor = ScriptPopupController.TextColor.Black, ScriptPopupButtonHandler callback = null,int bodyFontSize=-1,int paneldepth=-1)
    {
        GameObject obj = CreatePopupInstance(name);

        if (!Utility.VERIFY(obj))
            return null;

		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );

        if (paneldepth != -1)
        {
            UIPanel panel = GameUtility.FindChildComponent<UIPanel>(obj, "ScriptPopupPanel");
            // The panel depth replaces the prefab's value only when the caller passes something
            // other than -1. The script block's panel is set one below it, so the block sits
            // directly behind this popup. For example, depth 70 puts the block at 69.
            panel.depth = paneldepth;
            UIPanel script = popup.scriptBlock.GetComponent<UIPanel>();
            script.depth = paneldepth - 1;
        }

		// The icon and close button are both off, so the OK button is the only way out.
		popup.SetSmallPopup( false, false, ScriptPopupController.ButtonLayout.OK, title, body );
        // -1 keeps the prefab's body size. Any other value overrides it after SetSmallPopup has
        // run.
        if (bodyFontSize != -1)
        {
            popup.BodyFontSize = bodyFontSize;
        }
		Show( popup, titleColor, bodyColor, callback );
        return obj;
    }

    public static GameObject ShowSmallPopup(CreatePopupParam param, ScriptPopupController.ButtonLayout layout)
    {
        if (!Utility.VERIFY(param != null)) return null;

        GameObject obj = CreatePopupInstance(param.name);

        if (!Utility.VERIFY(obj)) return null;

        ScriptPopupController popup = obj.GetComponent<ScriptPopupController>();

        // -1 means keep the prefab's depths. Any other value sets the popup panel to that depth
        // and the script block panel to one less, so the block stays just beneath the popup's own
        // panel.
        if (param.panelDepth != -1)
        {
            UIPanel panel = GameUtility.FindChildComponent<UIPanel>(obj, "ScriptPopupPanel");
            panel.depth = param.panelDepth;
            UIPanel script = popup.scriptBlock.GetComponent<UIPanel>();
            script.depth = param.panelDepth - 1;
        }

        // Every font, size, spacing and anchor field is copied, even when the caller left it
        // unset. An untouched CreatePopupParam therefore passes zeros, such as a font size of 0,
        // rather than keeping the prefab's values.
        popup.SetSmallPopup(param.showIcon, param.closeBtn, layout, param.title, param.body);

        popup.TitleFontType = param.titleFont;
        popup.TitleFontSize = param.titleFontSize;
        popup.TitleSpaceX = param.titleSpaceX;
        popup.TitleSpaceY = param.titleSpaceY;

        popup.BodyFontType = param.bodyFont;
        popup.BodyFontSize = param.bodyFontSize;
        popup.BodySpaceX = param.bodySpaceX;
        popup.BodySpaceY = param.bodySpaceY;
        popup.BodyTopAnchorOffset = param.bodyTopAnchorOffset;
        popup.BodyBottomAnchor = param.bodyBottomAnchor;

        popup.SetCloseEndCallBack(param.closeEndCallBack);

        Show(popup, param.titleColor, param.bodyColor, param.callback);
        return obj;
    }

    public static GameObject ShowSmallYesNoPopup(CreatePopupParam param)
    {
        if (!Utility.VERIFY(param != null)) return null;

        GameObject obj = CreatePopupInstance(param.name);

        if (!Utility.VERIFY(obj)) return null;

        ScriptPopupController popup = obj.GetComponent<ScriptPopupController>();

        if (param.panelDepth != -1)
        {
            UIPanel panel = GameUtility.FindChildComponent<UIPanel>(obj, "ScriptPopupPanel");
            panel.depth = param.panelDepth;
            UIPanel script = popup.scriptBlock.GetComponent<UIPanel>();
            script.depth = param.panelDepth - 1;
        }

        // The close button is always shown and the icon always hidden in this overload, regardless
        // of param.showIcon and param.closeBtn.
        popup.SetSmallPopup( false, true, ScriptPopupController.ButtonLayout.YesNo, param.title, param.body);

        popup.TitleFontType = param.titleFont;
        popup.TitleFontSize = param.titleFontSize;
        popup.TitleSpaceX = param.titleSpaceX;
        popup.TitleSpaceY = param.titleSpaceY;

        popup.BodyFontType = param.bodyFont;
        popup.BodyFontSize = param.bodyFontSize;
        popup.BodySpaceX = param.bodySpaceX;
        popup.BodySpaceY = param.bodySpaceY;
        popup.BodyTopAnchorOffset = param.bodyTopAnchorOffset;
        popup.BodyBottomAnchor = param.bodyBottomAnchor;

        popup.SetCloseEndCallBack(param.closeEndCallBack);

        Show(popup, param.titleColor, param.bodyColor, param.callback);


        return obj;
    }

 
    public static GameObject ShowSmallYesNoPopup(string name, string title, string body, ScriptPopupController.TextColor titleColor, ScriptPopupController.TextColor bodyColor, ScriptPopupButtonHandler callback ,int  paneldepth =-1)
    {
		GameObject obj = CreatePopupInstance( name );

		if( !Utility.VERIFY( obj ) )
			return null;

		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );

        if (paneldepth != -1)
        {
            UIPanel panel = GameUtility.FindChildComponent<UIPanel>(obj, "ScriptPopupPanel");
            panel.depth = paneldepth;
            UIPanel script = popup.scriptBlock.GetComponent<UIPanel>();
            script.depth = paneldepth - 1;
        }
		popup.SetSmallPopup( false, true, ScriptPopupController.ButtonLayout.YesNo, title, body );
		Show( popup, titleColor, bodyColor, callback );
		return obj;
	}
	
	
	
	/// <summary>
	/// The title is Positive in Yugasou and the body is black in HeiseiMaruGothic. The font sizes
	/// come from the caller.
	/// </summary>
	public static GameObject ShowPositiveSmallClosePopup(string name , string title ,string body , int titleFontSize , int bodyFontSize,  ScriptPopupButtonHandler callback=null){
		return ShowSmallClosePopup(name , title, body , ScriptPopupController.TextColor.Positive , ScriptPopupController.TextColor.Black , EScriptPopupFont.Yugasou , EScriptPopupFont.HeiseiMaruGothic, titleFontSize  , bodyFontSize , callback);
		
	}
	
	public static GameObject ShowSmallClosePopup(string name , string title ,string body,ScriptPopupController.TextColor titleColor , ScriptPopupController.TextColor bodyColor , EScriptPopupFont titleType ,EScriptPopupFont bodyType, int titleFontSize , int bodyFontSize , ScriptPopupButtonHandler callback ){
		GameObject obj = CreatePopupInstance( name );
		if( !Utility.VERIFY( obj ) )
			return null;
		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );

		// The None layout means no action buttons. The close button is shown, so it is the way to
		// dismiss the popup.
		popup.SetSmallPopup( false, true, ScriptPopupController.ButtonLayout.None,title,body);

		popup.TitleFontType		= titleType;
		popup.BodyFontType   	= bodyType;
		popup.TitleFontSize		= titleFontSize;
		popup.BodyFontSize		= bodyFontSize;
		
		Show( popup, titleColor, bodyColor, callback );
		return obj;
	}
	
	public static GameObject ShowNegativeMiddleYesNoPopup(string name, string title, string body, ScriptPopupButtonHandler callback)
	{
		// The Negative variant shows the icon and the Positive one does not.
		return ShowMiddleYesNoPopup(name, title, body, ScriptPopupController.TextColor.Negative, ScriptPopupController.TextColor.Black, callback, true);
	}

    public static GameObject ShowNegativeMiddleYesPopup(string name, string title, string body, 
                                                        ScriptPopupController.TextColor titleColor = ScriptPopupController.TextColor.Negative, 
                                                        ScriptPopupController.TextColor bodyColor = ScriptPopupController.TextColor.Black, 
                                                        ScriptPopupButtonHandler callback = null)
    {
        // The icon is always shown in this variant, whatever colours are passed.
        return ShowMiddleYesPopup(name, title, body, titleColor, bodyColor, callback, true);
    }
	
	public static GameObject ShowPositiveMiddleYesNoPopup(string name, string title, string body, ScriptPopupButtonHandler callback)
	{
		return ShowMiddleYesNoPopup(name, title, body, ScriptPopupController.TextColor.Positive, ScriptPopupController.TextColor.Black, callback, false);
	}


	public static GameObject ShowMiddleYesNoPopup(string name, string title, string body, ScriptPopupController.TextColor titleColor, ScriptPopupController.TextColor bodyColor, ScriptPopupButtonHandler callback, bool showIcon ,int paneldepth = -1)
	{
		GameObject obj = CreatePopupInstance( name );

		if( !Utility.VERIFY( obj ) )
			return null;
        // Only the popup panel's depth changes here. The script block panel keeps its prefab
        // depth, unlike the overloads that take a CreatePopupParam.
        if (paneldepth != -1)
        {
            UIPanel panel=GameUtility.FindChildComponent<UIPanel>( obj, "ScriptPopupPanel"  );
            panel.depth=paneldepth;
        }
		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );
		popup.SetMiddlePopup( showIcon, true, ScriptPopupController.ButtonLayout.YesNo, title, body );
		Show( popup, titleColor, bodyColor, callback );
		return obj;
	}

    public static GameObject ShowMiddleYesNoPopup(CreatePopupParam param)
    {
        if (!Utility.VERIFY(param != null)) return null;

        GameObject obj = CreatePopupInstance(param.name);

        if (!Utility.VERIFY(obj)) return null;

        ScriptPopupController popup = obj.GetComponent<ScriptPopupController>();

        if (param.panelDepth != -1)
        {
            UIPanel panel = GameUtility.FindChildComponent<UIPanel>(obj, "ScriptPopupPanel");
            panel.depth = param.panelDepth;
            UIPanel script = popup.scriptBlock.GetComponent<UIPanel>();
            script.depth = param.panelDepth - 1;
        }

        // These fields are copied without checks, so any field left unset in the param reaches the
        // controller as zero or the enum's first value.
        popup.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.YesNo, param.title, param.body);

        popup.TitleFontType = param.titleFont;
        popup.TitleFontSize = param.titleFontSize;
        popup.TitleSpaceX = param.titleSpaceX;
        popup.TitleSpaceY = param.titleSpaceY;

        popup.BodyFontType = param.bodyFont;
        popup.BodyFontSize = param.bodyFontSize;
        popup.BodySpaceX = param.bodySpaceX;
        popup.BodySpaceY = param.bodySpaceY;
        popup.TopAnchorOffset = param.topAnchorOffset;
        popup.BottomAnchor = param.bottomAnchor;

        popup.SetCloseEndCallBack(param.closeEndCallBack);

        Show(popup, param.titleColor, param.bodyColor, param.callback);
        return obj;
    }


    public static GameObject ShowMiddleYesPopup(CreatePopupParam param)
    {
        if (!Utility.VERIFY(param != null)) return null;

        GameObject obj = CreatePopupInstance(param.name);

        if (!Utility.VERIFY(obj)) return null;

        ScriptPopupController popup = obj.GetComponent<ScriptPopupController>();

        if (param.panelDepth != -1)
        {
            UIPanel panel = GameUtility.FindChildComponent<UIPanel>(obj, "ScriptPopupPanel");
            panel.depth = param.panelDepth;
            UIPanel script = popup.scriptBlock.GetComponent<UIPanel>();
            script.depth = param.panelDepth - 1;
        }

        popup.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.OK, param.title, param.body);

        popup.TitleFontType = param.titleFont;
        popup.TitleFontSize = param.titleFontSize;
        popup.TitleSpaceX = param.titleSpaceX;
        popup.TitleSpaceY = param.titleSpaceY;

        popup.BodyFontType = param.bodyFont;
        popup.BodyFontSize = param.bodyFontSize;
        popup.BodySpaceX = param.bodySpaceX;
        popup.BodySpaceY = param.bodySpaceY;
        popup.TopAnchorOffset = param.topAnchorOffset;
        popup.BottomAnchor = param.bottomAnchor;

        popup.SetCloseEndCallBack(param.closeEndCallBack);

        Show(popup, param.titleColor, param.bodyColor, param.callback);
        return obj;
    }


	public static GameObject ShowMiddleYesPopup(string name, string title, string body, ScriptPopupController.TextColor titleColor, ScriptPopupController.TextColor bodyColor, ScriptPopupButtonHandler callback, bool showIcon = false,int paneldepth=-1)
	{
		GameObject obj = CreatePopupInstance( name );

		if( !Utility.VERIFY( obj ) )
			return null;
        // As in the yes/no variant, only the popup panel's depth is set, and the script block's
        // panel is left as the prefab has it.
        if (paneldepth != -1)
        {
            UIPanel panel = GameUtility.FindChildComponent<UIPanel>(obj, "ScriptPopupPanel");
            panel.depth = paneldepth;

        }
		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );
		popup.SetMiddlePopup( showIcon, true, ScriptPopupController.ButtonLayout.OK, title, body );
		Show( popup, titleColor, bodyColor, callback );
		return obj;
	}


    public static GameObject ShowNegativeMiddleButton2Popup(string name, string title, string body, string btn1, string btn2, ScriptPopupButtonHandler callback, int paneldepth)
    {
        return ShowMiddleButton2Popup(name, title, body, btn1, btn2, ScriptPopupController.TextColor.Negative, ScriptPopupController.TextColor.Black,
                                ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, callback, paneldepth);
    }

    public static GameObject ShowNegativeMiddleButton2Popup(string name, string title, string body, string btn1, string btn2, ScriptPopupButtonHandler callback)
    {
        // Without a depth argument this overload uses 35.
        return ShowMiddleButton2Popup(name, title, body, btn1, btn2, ScriptPopupController.TextColor.Negative, ScriptPopupController.TextColor.Black,
                                ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, callback, 35);
    }


	public static GameObject ShowMiddleButton2Popup(string name, string title, string body, string btn1, string btn2, ScriptPopupController.TextColor titleColor, ScriptPopupController.TextColor bodyColor, 
                                                    ScriptPopupController.TextColor btn1Color, ScriptPopupController.TextColor btn2Color , ScriptPopupButtonHandler callback ,int paneldepth)
	{
		GameObject obj = CreatePopupInstance( name );

		if( !Utility.VERIFY( obj ) )
			return null;

        // The depth is always applied here, with no -1 check, so callers must pass a real depth.
        // The short Negative overload uses 35.
        UIPanel panel = GameUtility.FindChildComponent<UIPanel>(obj, "ScriptPopupPanel");
        panel.depth = paneldepth;
		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );

		popup.SetMiddlePopup( true, true, ScriptPopupController.ButtonLayout.Small_2, title, body );

		// The first button is DarkPink and the second Black, both size 24. The callback is told
		// which one was pressed.
		popup.SetButtonParam(0, btn1, ScriptPopupController.ButtonStyle.DarkPink, btn1Color, EScriptPopupFont.HeiseiMaruGothic, 24 );
		popup.SetButtonParam(1, btn2, ScriptPopupController.ButtonStyle.Black,   btn2Color, EScriptPopupFont.HeiseiMaruGothic, 24 );

		Show( popup, titleColor, bodyColor, callback );

		return obj;
	}

    public static GameObject ShowMiddleButton2Popup(CreatePopupParam param, string btn1, string btn2, ScriptPopupController.TextColor btn1Color, ScriptPopupController.TextColor btn2Color)
    {
        if (!Utility.VERIFY(param != null))
            return null;

        GameObject obj = CreatePopupInstance(param.name);

        if (!Utility.VERIFY(obj))
            return null;

        // In this overload only the popup panel takes the depth, and the script block's depth is
        // not lowered with it.
        if( param.panelDepth != -1 ){
			UIPanel panel = GameUtility.FindChildComponent<UIPanel>( obj, "ScriptPopupPanel" );
			panel.depth = param.panelDepth;
		}

        ScriptPopupController popup = obj.GetComponent<ScriptPopupController>();
        popup.SetMiddlePopup(param.showIcon, param.closeBtn, ScriptPopupController.ButtonLayout.Small_2, param.title, param.body);

        popup.TitleFontType = param.titleFont;
        popup.TitleFontSize = param.titleFontSize;
        popup.TitleSpaceX = param.titleSpaceX;
        popup.TitleSpaceY = param.titleSpaceY;

        popup.BodyFontType = param.bodyFont;
        popup.BodyFontSize = param.bodyFontSize;
        popup.BodySpaceX = param.bodySpaceX;
        popup.BodySpaceY = param.bodySpaceY;
        popup.TopAnchorOffset = param.topAnchorOffset;
        popup.BottomAnchor = param.bottomAnchor;

        // Button 0 is always the DarkPink style and button 1 the Black style, both at size 24 in
        // HeiseiMaruGothic. Only the text and the colour come from the caller.
        popup.SetButtonParam(0, btn1, ScriptPopupController.ButtonStyle.DarkPink, btn1Color, EScriptPopupFont.HeiseiMaruGothic, 24);
        popup.SetButtonParam(1, btn2, ScriptPopupController.ButtonStyle.Black, btn2Color, EScriptPopupFont.HeiseiMaruGothic, 24);

        popup.SetCloseEndCallBack(param.closeEndCallBack);

        Show(popup, param.titleColor, param.bodyColor, param.callback);

        return obj;
    }

    public static GameObject ShowMiddleButton2Popup(CreatePopupParam param, string btn1, string btn2, int btn1FontSize, int btn2FontSize, ScriptPopupController.TextColor btn1Color, ScriptPopupController.TextColor btn2Color, ScriptPopupController.ButtonStyle btn1Style, ScriptPopupController.ButtonStyle btn2Style, ScriptPopupController.ButtonLayout btnLayout =ScriptPopupController.ButtonLayout.Small_2)
    {
        if (!Utility.VERIFY(param != null))
            return null;

        GameObject obj = CreatePopupInstance(param.name);

        if (!Utility.VERIFY(obj))
            return null;


        ScriptPopupController popup = obj.GetComponent<ScriptPopupController>();

        if (param.panelDepth != -1)
        {
            UIPanel panel = GameUtility.FindChildComponent<UIPanel>(obj, "ScriptPopupPanel");
            panel.depth = param.panelDepth;
            UIPanel script = popup.scriptBlock.GetComponent<UIPanel>();
            script.depth = param.panelDepth - 1;
            
        }

        // The layout defaults to Small_2, but a caller can choose another layout. Button text,
        // style, colour and size apply to indices 0 and 1 in either case.
        popup.SetMiddlePopup(param.showIcon, param.closeBtn, btnLayout, param.title, param.body);

        popup.TitleFontType = param.titleFont;
        popup.TitleFontSize = param.titleFontSize;
        popup.TitleSpaceX = param.titleSpaceX;
        popup.TitleSpaceY = param.titleSpaceY;

        popup.BodyFontType = param.bodyFont;
        popup.BodyFontSize = param.bodyFontSize;
        popup.BodySpaceX = param.bodySpaceX;
        popup.BodySpaceY = param.bodySpaceY;
        popup.TopAnchorOffset = param.topAnchorOffset;
        popup.BottomAnchor = param.bottomAnchor;

        popup.SetButtonParam(0, btn1, btn1Style, btn1Color, EScriptPopupFont.HeiseiMaruGothic, btn1FontSize);
        popup.SetButtonParam(1, btn2, btn2Style, btn2Color, EScriptPopupFont.HeiseiMaruGothic, btn2FontSize);

        popup.SetCloseEndCallBack(param.closeEndCallBack);

        Show(popup, param.titleColor, param.bodyColor, param.callback);

        return obj;
    }

	
	
	//大ポップアップのはいいいえ
	public static GameObject ShowNegativeLargeYesNoPopup(string name, string title,string body  , ScriptPopupButtonHandler callback )
	{
		return ShowLargeYesNoPopup( name, title, body, ScriptPopupController.TextColor.Negative, ScriptPopupController.TextColor.Black, callback );
	}
	
	public static GameObject ShowLargeYesNoPopup(string name, string title, string body, ScriptPopupController.TextColor titleColor, ScriptPopupController.TextColor bodyColor, ScriptPopupButtonHandler callback )
	{
		GameObject obj = CreatePopupInstance( name );

		if( !Utility.VERIFY( obj ) )
			return null;
		
		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );
		// The icon and close button are both shown, together with the Yes and No buttons.
		popup.SetLargePopup( true, true, ScriptPopupController.ButtonLayout.YesNo, title, body );
		Show( popup, titleColor, bodyColor, callback );
		return obj;
	}
	
	public static GameObject ShowLargeButton2Popup(string name, string title, string body, string btn1, string btn2, ScriptPopupController.TextColor titleColor, ScriptPopupController.TextColor bodyColor, 
                                                    ScriptPopupController.TextColor btn1Color, ScriptPopupController.TextColor btn2Color , ScriptPopupButtonHandler callback )
	{
		GameObject obj = CreatePopupInstance( name );
		
		if( !Utility.VERIFY( obj ) )
			return null;
		
		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );
		
		// The icon is hidden here, unlike the yes/no large popup.
		popup.SetLargePopup( false, true, ScriptPopupController.ButtonLayout.Small_2, title, body );
		
		popup.SetButtonParam(0, btn1, ScriptPopupController.ButtonStyle.DarkPink, btn1Color, EScriptPopupFont.HeiseiMaruGothic, 24 );
		popup.SetButtonParam(1, btn2, ScriptPopupController.ButtonStyle.Black,   btn2Color, EScriptPopupFont.HeiseiMaruGothic, 24 );
		
		Show( popup, titleColor, bodyColor, callback );
		
		return obj;
	}

	//大ポップアップの閉じるのみ
	public static GameObject ShowLargeClosePopup(string name, string title,string body, ScriptPopupButtonHandler callback =null)
	{
		
		GameObject obj = CreatePopupInstance( name );
		
		if( !Utility.VERIFY( obj ) )
			return null;
		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );
		
		// The None layout with the close button on means the popup is dismissed by closing it.
		popup.SetLargePopup( false, true, ScriptPopupController.ButtonLayout.None, title, body );

		Show( popup, ScriptPopupController.TextColor.Black, ScriptPopupController.TextColor.Black, callback );
		return obj;
		
	}

    //自動消滅のポップアップ
    public static GameObject ShowAutoPopup(string name, string body,int bodyFontSize ,ScriptPopupButtonHandler callback)
    {

        GameObject obj = CreatePopupInstance(name);

        if (!Utility.VERIFY(obj))
            return null;
        ScriptPopupController popup = obj.GetComponent<ScriptPopupController>();

		// A full-width space is used as the title, so the title is not empty. The body size is
		// applied after SetAutoPopup.
		popup.SetAutoPopup(false, true,ScriptPopupController.ButtonLayout.None, "　", body);
        popup.BodyFontSize = bodyFontSize;

        Show(popup, ScriptPopupController.TextColor.Black, ScriptPopupController.TextColor.Black, callback);
        return obj;

    }

	// 完了通知などの標準の自動消滅ポップアップ(本文22・depth70).
	public static GameObject ShowAutoPopup(string name, string body)
	{
		return ShowAutoPopup(name, body, 22, 70);
	}

	public static GameObject ShowAutoPopup(string name, string body,int bodyFontSize ,int paneldepth,ScriptPopupButtonHandler callback = null)
	{
		
		GameObject obj = CreatePopupInstance( name );
		
		if( !Utility.VERIFY( obj ) )
			return null;
		// In this overload the depth is always applied, with no -1 check.
		UIPanel panel=GameUtility.FindChildComponent<UIPanel>( obj, "ScriptPopupPanel"  );
		panel.depth=paneldepth;
		
		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );
		
		popup.SetAutoPopup(false, true,ScriptPopupController.ButtonLayout.None ,"　" , body);
		popup.BodyFontSize = bodyFontSize;
		
		Show( popup, ScriptPopupController.TextColor.Black, ScriptPopupController.TextColor.Black, callback );
		return obj;
		
	}


    //全テクスチャポップアップ
	public static GameObject ShowAllPopup(string name, Texture2D texture , GameObject gameObject = null, ScriptPopupButtonHandler callback =null)
	{
		
		GameObject obj = CreatePopupInstance( name );
		
		if( !Utility.VERIFY( obj ) )
			return null;

		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );

        // The texture is checked first, so when both are given the GameObject is ignored. When
        // neither is given, only an error is logged and the popup is still shown.
        if (texture != null)
        {
            popup.SetTexture(texture);
        }
        else if (gameObject != null)
        {
            popup.SetGameObject(gameObject);
        }
        else
        {
            Debug.LogError("Don't Set PopUpObject");
        }

		// The title and body are placeholder spaces, because this popup shows only the texture or
		// object.
		popup.SetAllPopup(false, true,ScriptPopupController.ButtonLayout.All ,"　" , " ");
		
		Show( popup, ScriptPopupController.TextColor.Black, ScriptPopupController.TextColor.Black, callback );
		return obj;
		
	}
	
	
    /// <summary>
    /// Colours are set before CalcPopup and ShowPopUp, so the layout pass and the first visible
    /// frame already use them. The callback is only added when it is not null. Because it is added
    /// with +=, reusing a popup object through this method more than once adds the handler again
    /// each time.
    /// </summary>
    private static void Show(ScriptPopupController popup, ScriptPopupController.TextColor titleColor, ScriptPopupController.TextColor bodyColor, ScriptPopupButtonHandler callback)
    {
        popup.TitleTextColor = titleColor;
        popup.BodyTextColor = bodyColor;
        // With a null callback no handler is attached, so pressing a button invokes nothing from
        // this class.
        if (callback != null)
        {
            //ポップアップで使う処理
            popup.OnButton += callback;
        }
        //各ポップアップの処理
        popup.CalcPopup( );
        popup.ShowPopUp( );
    }


    //prefabからインスタンス作成
    public static GameObject CreatePopupInstance(GameObject prefab)
    {
        if (!Utility.VERIFY(prefab != null))
        {
            return null;
        }

        GameObject uiRoot = GameObject.Find("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }
        // This parents the popup under the UI Root's "Camera" child instead of under the root
        // itself.
        uiRoot = uiRoot.transform.FindChild("Camera").gameObject;
        GameObject popup = GameUtility.GameInstantiate(prefab);
        Utility.ASSERT(uiRoot != null && popup != null);
        // Transform setup only happens when instantiation succeeded. A null result is still
        // returned to the caller.
        if (popup)
        {
            popup.name = "scriptpopup";
            // Zero position and unit scale are set after reparenting, so the prefab sits at the
            // camera's origin at normal size.
            popup.transform.parent = uiRoot.transform;
            popup.transform.localPosition = new Vector3(0, 0, 0);
            popup.transform.localScale = new Vector3(1, 1, 1);
            
        }

        return popup;
    }

   

    //スクリプトポップアップのインスタンス作成する関数
    public static GameObject CreatePopupInstance(string popupName = "scriptpopup")
	{
		// The "ScriptPopup" resource is loaded twice: once to check that it exists and once to
		// instantiate it.
		if (!Utility.VERIFY(Resources.Load("ScriptPopup") != null))
		{
			return null;
		}
		
		GameObject uiRoot = GameUtility.FindGameObject("UI Root");
		if (!Utility.VERIFY(uiRoot != null))
		{
			return null;
		}

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("ScriptPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            // The parent is set before the local position and scale, so those values are relative
            // to the UI camera.
            gameObject.transform.parent = uiRootCamera.transform;
        }

        // The name given here is only the scene object's name. The same ScriptPopup prefab is used
        // for every name.
        gameObject.name = popupName;
        gameObject.transform.localPosition = new Vector3(0, 0, 0);
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    public static WebViewController CreateWebViewPopup(string url, bool showImmediately = true, string popupName = "WebView", WebViewLinkHandler linkCallback = null, bool forceChangeScene = true, bool bAuthParam = false)
    {
        if (!Utility.VERIFY(Resources.Load("WebViewPopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("WebViewPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = popupName;
        gameObject.transform.localScale = new Vector3(1, 1, 1);
        Popup3DAnimator myPopupAnimator = gameObject.GetComponent<Popup3DAnimator>();
        // The animator is given the UI camera. It must exist on the WebViewPopup prefab, or this
        // line throws.
        myPopupAnimator.UIRootCamera = uiRootCamera.camera;

        WebViewController webViewPopup = gameObject.GetComponent<WebViewController>();
        // Without immediate display the controller is disabled, but the URL is still loaded, so
        // the page can be ready before the popup is shown.
        if (showImmediately)
        {
            webViewPopup.show();
        }
        else
        {
            webViewPopup.enabled = false;
        }
        // The link handler is assigned before loadURL, so links on the first loaded page already
        // reach it.
        webViewPopup.onLinkClicked = linkCallback;

        webViewPopup.loadURL(url, bAuthParam);

        webViewPopup.bForceChangeScene = forceChangeScene;

        return webViewPopup;
    }

	#region ShowPopup

    //掲示板投稿
    public static GameObject CreateBulletinBoardPopup()
    {
        if (!Utility.VERIFY(Resources.Load("Prefab/BulletinBoardPopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/BulletinBoardPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = "BulletinBoard";
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    public static void ShowBulletinBoardPopup(GameObject obj, System.Action<ScriptPopupButton> act, string title, string body, Texture texture, bool isMine, string words = null)
    {
        // The title is wrapped in an NGUI colour tag. Tags already inside the title stay nested
        // within it.
        string titleText = string.Format("[e20065]{0}[-]", title);

        GameUtility.FindChildComponent<UILabel>(obj, "TitleLabel").text = titleText;
        GameUtility.FindChildComponent<UILabel>(obj, "BodyLabel").text = body;

        // A stamp texture hides both message bubbles. Without one, only the bubble matching isMine
        // is shown and given the words.
        if (texture != null)
        {
            UITexture tex = GameUtility.FindChildComponent<UITexture>(obj, "Stamp");
            tex.enabled = true;
            tex.mainTexture = texture;

            GameUtility.FindChildComponent<UISprite>(obj,"Message/Mine").enabled = false;
            GameUtility.FindChildComponent<UISprite>(obj,"Message/Friend").enabled = false;
        }
        else
        {
            GameUtility.FindChildComponent<UITexture>(obj, "Stamp").enabled = false;
            if (isMine)
            {
                GameUtility.FindChildComponent<UISprite>(obj, "Message/Mine").enabled = true;
                GameUtility.FindChildComponent<UILabel>(obj, "Message/Mine/MessageText").text = words;


                GameUtility.FindChildComponent<UISprite>(obj, "Message/Friend").enabled = false;
                // The friend's text label is disabled as well as its bubble, so no stale text
                // shows.
                GameUtility.FindChildComponent<UILabel>(obj, "Message/Friend/MessageText").enabled = false;
            }
            else
            {
                GameUtility.FindChildComponent<UISprite>(obj, "Message/Mine").enabled = false;
                GameUtility.FindChildComponent<UILabel>(obj, "Message/Mine/MessageText").enabled = false;


                GameUtility.FindChildComponent<UISprite>(obj, "Message/Friend").enabled = true;
                GameUtility.FindChildComponent<UILabel>(obj, "Message/Friend/MessageText").text = words;

            }
        }


        CommonPopupBaseControllr bull = obj.GetComponent<CommonPopupBaseControllr>();

        bull.defaultAction = act;

        bull.Show();
    }


    //チャットPTポップアップ
    public static GameObject CreateChatPtPopup()
    {
        GameObject obj = PopupUtility.CreatePopupInstance("ChatPtPopup");

        if (!Utility.VERIFY(obj)) return null;

        // The popup is created inactive and only becomes visible when ShowChatPtPopup activates
        // it.
        obj.SetActive(false);

        return obj;
    }

    public static void ShowChatPtPopup(GameObject obj, int chatPt, System.Action<ScriptPopupButton> act)
    {
        // The object must be activated before GetComponent and Show so that the controller runs.
        obj.SetActive(true);
        ChatPtPopup popup = obj.GetComponent<ChatPtPopup>();
        popup.SetText(chatPt);

        popup.defaultAction = act;
        popup.Show();
    }


    //２択ポップアップ作成
    public static GameObject CreateBattlePopup()
    {
		GameObject obj=PopupUtility.CreatePopupInstance("Battle");
		
		if( !Utility.VERIFY( obj ) )
		{
			return null;
		}
		// The popup stays hidden until ShowBattlePopup fills it in and activates it.
		obj.SetActive( false);
		return obj;
	}
	
    //２択ポップアップ表示
	public static void ShowBattlePopup(GameObject obj, System.Action<ScriptPopupButton> act ,string title , string body , string button1 , string button2 , ScriptPopupController.ButtonStyle buttonColor1 ,  ScriptPopupController.ButtonStyle buttonColor2 )
	{
		obj.SetActive( true );
		ScriptPopupController battle=obj.GetComponent<ScriptPopupController>();
		// The title is coloured through a markup tag, because the colour passed to Show is White
		// for both title and body.
		string titleText=string.Format("[0044b4]{0}[-]",  title );
		battle.SetMiddlePopup( true,true, ScriptPopupController.ButtonLayout.Middle_2, titleText ,body );
		battle.TitleFontType = EScriptPopupFont.Yugasou;
		battle.BodyFontType   = EScriptPopupFont.HeiseiMaruGothic;
		// These font settings are fixed: title 28 in Yugasou and body 21 in HeiseiMaruGothic. Both
		// buttons use white text at size 21.
		battle.TitleFontSize		= 28;
		battle.BodyFontSize		= 21;
		battle.SetButtonParam(0, button1, buttonColor1, ScriptPopupController.TextColor.White, EScriptPopupFont.HeiseiMaruGothic, 21 );
		battle.SetButtonParam(1, button2, buttonColor2, ScriptPopupController.TextColor.White, EScriptPopupFont.HeiseiMaruGothic, 21 );
		
		// The wrapper forwards the pressed button to act. act must be non-null, or a press throws.
		Show(battle, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White,delegate (ScriptPopupButton btn) {
			act(btn);
		});
		
	}

   
    //警告ポップアップ表示
    public static void ShowWarningPopup(string title, string body ,ScriptPopupButtonHandler act =null)
    {
		// The title uses Yugasou at 28 with -3 letter spacing. The body is 21 with -1 and 10
		// spacing, and both texts are white.
		CreatePopupParam param = new CreatePopupParam();
		param.name = "popup";
		param.title = title;
		param.titleFont = EScriptPopupFont.Yugasou;
		param.titleSpaceX = -3;
		param.titleFontSize = 28;
		param.body = body;
		param.bodyColor = ScriptPopupController.TextColor.White;
		param.bodyFontSize = 21;
		param.bodySpaceX = -1;
		param.bodySpaceY = 10;
		param.titleColor = ScriptPopupController.TextColor.White;

        // When no callback is given, the default only hides the blocker. This lets the warning
        // close out of a blocked screen without the caller supplying a handler.
        if (act==null)
        {
            // The default handler ignores which button was pressed.
            act = (btn) =>
            {
                UIUtility.HideBlocker();
                
            };
        }

		param.callback = act;
		param.showIcon = true;
		// Depth 70 with anchors -175 and -203 sets this warning's fixed layout. The script block
		// panel ends up at 69.
		param.panelDepth = 70;
		param.bodySpaceY = 10;
		param.topAnchorOffset = -175;
		param.bottomAnchor = -203;
		ShowMiddleYesPopup(param);
    }

    /// <summary>
    /// The obj parameter is passed by ref but is never reassigned, so the caller's reference is
    /// unchanged.
    /// </summary>
    private static void SettingDeleteMessage(ref GameObject obj,string title, string body)
    {

        string titleText = string.Format("[0044b4]{0}[-]", title);

        GameUtility.FindChildComponent<UILabel>(obj, "TitleLabel").text = titleText;
        GameUtility.FindChildComponent<UILabel>(obj, "BodyLabel").text = body;

        // The stamp starts hidden. Only the stamp variant turns it back on.
        GameUtility.FindChildComponent<UITexture>(obj, "Stamp").enabled = false;

    }

    private static void SettingDeleteShowPopup(GameObject obj,System.Action<ScriptPopupButton> act)
    {
        CommonPopupBaseControllr del = obj.GetComponent<CommonPopupBaseControllr>();

        del.defaultAction = act;

        del.Show();
    }


    //メッセージ削除ポップアップ表示（自分）
    public static void ShowDeleteMyMessagePopup(GameObject obj, System.Action<ScriptPopupButton> act, string title, string body, string words)
    {
        SettingDeleteMessage(ref obj, title, body);

        GameUtility.FindChildComponent<UISprite>(obj, "Message/Mine").enabled = true;
        GameUtility.FindChildComponent<UILabel>(obj, "Message/Mine/MessageText").enabled = true;
        GameUtility.FindChildComponent<UILabel>(obj, "Message/Mine/MessageText").text = words;

        GameUtility.FindChildComponent<UISprite>(obj, "Message/Friend").enabled = false;
        GameUtility.FindChildComponent<UILabel>(obj, "Message/Friend/MessageText").enabled = false;

        SettingDeleteShowPopup(obj, act);

    }

    //メッセージ削除ポップアップ表示（友達）
    public static void ShowDeleteFriendMessagePopup(GameObject obj, System.Action<ScriptPopupButton> act, string title, string body, string words)
    {

        SettingDeleteMessage(ref obj, title, body);

        GameUtility.FindChildComponent<UISprite>(obj, "Message/Mine").enabled = false;
        GameUtility.FindChildComponent<UILabel>(obj, "Message/Mine/MessageText").enabled = false;

        GameUtility.FindChildComponent<UISprite>(obj, "Message/Friend").enabled = true;
        GameUtility.FindChildComponent<UILabel>(obj, "Message/Friend/MessageText").enabled = true;
        GameUtility.FindChildComponent<UILabel>(obj, "Message/Friend/MessageText").text = words;

        SettingDeleteShowPopup(obj, act);
    }

    //スタンプ削除ポップアップ表示
    public static void ShowDeleteStampPopup(GameObject obj, System.Action<ScriptPopupButton> act, string title, string body, Texture texture)
    {

        SettingDeleteMessage(ref obj, title, body);

        // A null texture leaves the stamp hidden and the message bubbles as the prefab had them.
        if (texture != null)
        {
            GameUtility.FindChildComponent<UITexture>(obj, "Stamp").enabled = true;

            UITexture tex = GameUtility.FindChildComponent<UITexture>(obj, "Stamp");
            tex.enabled = true;
            tex.mainTexture = texture;

            GameUtility.FindChildComponent<UISprite>(obj, "Message/Mine").enabled = false;
            GameUtility.FindChildComponent<UISprite>(obj, "Message/Friend").enabled = false;
            GameUtility.FindChildComponent<UILabel>(obj, "Message/Friend/MessageText").enabled = false;
        }

        SettingDeleteShowPopup(obj, act);

    }

    //アイドルデータ送信用ポップアップ
    public static GameObject CreateAlbumPopup()
    {
        GameObject obj = PopupUtility.CreatePopupInstance("Album");

        if (!Utility.VERIFY(obj))
        {
            return null;
        }

        obj.SetActive(false);

        return obj;
    }


    //アイドルデータ送信用ポップアップ
    public static void ShowAlbumPopup(GameObject obj, System.Action act,string body)
    {
        obj.SetActive(true);
        ScriptPopupController popup = obj.GetComponent<ScriptPopupController>();
        // The title is empty and the close button is off, so OK is the only exit.
        popup.SetMiddlePopup(true, false, ScriptPopupController.ButtonLayout.OK , string.Empty, body);
        popup.BodyFontSize = 21;

        // The pressed button is discarded and act is called with no argument. act must be
        // non-null.
        Show(popup, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, delegate(ScriptPopupButton btn)
        {
            act();
        });
    }

    //イベントストーリー開放ポップアップ
    public static GameObject CreateEventStoryReleasePopup()
    {
        GameObject obj = PopupUtility.CreatePopupInstance("EventStoryRelease");

        if (!Utility.VERIFY(obj))
        {
            return null;
        }

        obj.SetActive(false);

        return obj;
    }

    //イベントストーリー開放ポップアップ
    public static void ShowEventStoryReleasePopup(GameObject obj, System.Action<ScriptPopupButton> act, string title, int consumeDiaNum,int ownDiaNum)
    {
        obj.SetActive(true);

        ScriptPopupController script = obj.GetComponent<ScriptPopupController>();

        // The body mixes NGUI colour tags around the title and the two diamond counts. Each
        // opening colour is closed with [-].
        string body = string.Format("[E20065]{0}[-]\n[000000]をダイヤで解放しますか？\n\n消費ダイヤ：[-][E20065]{1}個[-]\n\n[000000]所持ダイヤ：[-][E20065]{2}個[-]\n\n[00BFFF]※イベントクリア特典は付与されません。[-]",
                                                title,consumeDiaNum.ToString(),ownDiaNum.ToString());

        script.SetMiddlePopup(false, true, ScriptPopupController.ButtonLayout.YesNo, string.Empty, body);
        script.TitleFontType = EScriptPopupFont.HeiseiMaruGothic;
        script.TitleFontSize = 21;
        script.BodyFontSize = 21;

        Show(script, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, delegate (ScriptPopupButton btn)
        {
            act(btn);
        });
    }
    
    
    //郵便箱 全部受け取りポップアップ
    public static GameObject CreateReceipBoxPopup()
    {
        GameObject obj = PopupUtility.CreatePopupInstance("ReceipBox");

        if (!Utility.VERIFY(obj))
        {
            return null;
        }

        obj.SetActive(false);

        return obj;
    }
    
    public static void ShowReceipBoxPopup(GameObject obj, System.Action act, int num, string body,int panelDepth)
    {
        obj.SetActive(true);


        ScriptPopupController script = obj.GetComponent<ScriptPopupController>();

		// The depth is always applied, and the script block is set to one less, so it lies just
		// beneath the popup panel.
		UIPanel panel = GameUtility.FindChildComponent<UIPanel>( obj, "ScriptPopupPanel" );
		panel.depth = panelDepth;

		UIPanel scriptpanel = script.scriptBlock.GetComponent<UIPanel>();
		scriptpanel.depth = panelDepth - 1;

        // The opening black tag is closed by the final [-] after the body text, so body's own tags
        // nest inside it.
        string text = string.Format("[000000]一括で[E20065]{0}件[-]受け取りました\n\n{1}[-]",num.ToString(),body);

        // The close button is off and the layout is OK, so OK is the only exit.
        script.SetMiddlePopup(false , false, ScriptPopupController.ButtonLayout.OK, string.Empty, text);
        script.BodyFontType = EScriptPopupFont.HeiseiMaruGothic;
        script.BodyFontSize = 21;


        Show(script, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White,delegate (ScriptPopupButton btn)
        {
            act();
        });
    }
    
    //アイテム使用
    public static GameObject CreateUseItemPopup()
    {
        if (!Utility.VERIFY(Resources.Load("Prefab/CounterPopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/CounterPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = "useItemPopup";
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    public static GameObject CreateUseItemCustomPopup()
    {
        if (!Utility.VERIFY(Resources.Load("Prefab/CounterCustomPopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/CounterCustomPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = "useItemPopupCustom";
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    public static void ShowUseItemPopup(GameObject obj, System.Action<ScriptPopupButton, int> act, string title, Item.EItem type, string unitName, int nowNum,int saleNum, string body, UITexture texture = null, int maxValue = -1)
    {
        // The controller is expected on the CounterPopup prefab. maxValue -1 is passed through
        // unchanged.
        CounterPopupController script = obj.GetComponent<CounterPopupController>();

        script.Set(act, title, type, unitName, nowNum, saleNum, body, texture , maxValue);

        script.Show();
    }

    public static void ShowUseItemPopupCustom(GameObject obj, System.Action<ScriptPopupButton, int> act,
                                      string title, Item.EItem type, string unitName, int nowNum, int current, 
                                      int useCount, int effectCount, string body, UITexture texture = null)
    {
        // The controller is expected on the CounterCustomPopup prefab created by
        // CreateUseItemCustomPopup.
        CounterPopupCustomController script = obj.GetComponent<CounterPopupCustomController>();

        script.Set(act, title, type, unitName, nowNum, current, useCount, effectCount, body, texture);

        script.Show();
    }

    //売却
    public static GameObject CreateSalePopup()
    {
        if (!Utility.VERIFY(Resources.Load("Prefab/SalePopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/SalePopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = "Sale";
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    public static void ShowSalePopup(GameObject obj, System.Action<ScriptPopupButton,int> act, string title, string body, Texture texture, int charm , int nowNum)
    {
        SaleCounterPopupController script = obj.GetComponent<SaleCounterPopupController>();

		// The charm value is not passed to Set. It is written straight into the Counter/Total
		// label after Set runs.
		script.Set(act, title, nowNum, body, texture);

		GameUtility.FindChildComponent<UILabel>( obj, "Counter/Total").text = string.Format("魅力 : {0}", charm.ToString() );
        script.Show();
    }

    //売却チェック
    public static GameObject CreateSaleCheckPopup()
    {
        if (!Utility.VERIFY(Resources.Load("Prefab/SaleCheckPopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/SaleCheckPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = "SaleCheck";
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    public static void ShowSaleCheckPopup(GameObject obj, System.Action<ScriptPopupButton> act, string title, Texture texture, int salePrice, int charm)
    {
        CommonPopupBaseControllr check = obj.GetComponent<CommonPopupBaseControllr>();

        GameUtility.FindChildComponent<UILabel>(obj, "TitleLabel").text = title;
        // These format strings only add the value, so the label shows the plain number.
        GameUtility.FindChildComponent<UILabel>(obj, "CoinText").text = string.Format("{0}", salePrice.ToString());
        GameUtility.FindChildComponent<UILabel>(obj, "CharmText").text = string.Format("{0}", charm.ToString());

        GameUtility.FindChildComponent<UITexture>(obj, "Image").mainTexture = texture;

        check.defaultAction = act;

        check.Show();

    }

    public static void ShowSaleCheckPopup(GameObject obj, System.Action<ScriptPopupButton> act, string title, string body, Texture texture, int salePrice, int charm)
    {
        CommonPopupBaseControllr check = obj.GetComponent<CommonPopupBaseControllr>();

        GameUtility.FindChildComponent<UILabel>(obj, "TitleLabel").text = title;
        GameUtility.FindChildComponent<UILabel>(obj, "BodyLabel").text = body;
        GameUtility.FindChildComponent<UILabel>(obj, "CoinText").text = string.Format("{0}", salePrice.ToString());
        GameUtility.FindChildComponent<UILabel>(obj, "CharmText").text = string.Format("{0}", charm.ToString());

        GameUtility.FindChildComponent<UITexture>(obj, "Image").mainTexture = texture;

        check.defaultAction = act;

        check.Show();

    }


    //掲示板警告ポップアップ
    public static GameObject CreateBulletinBoardWarningPopup()
    {
        if (!Utility.VERIFY(Resources.Load("Prefab/CautionPopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/CautionPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = "BulletinBoardWarning";
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    /// <summary>
    /// Only the callback is set here. All text comes from the CautionPopup prefab.
    /// </summary>
    public static void ShowBulletinBoardWarnningPopup(GameObject obj, System.Action<ScriptPopupButton> act)
    {
        CommonPopupBaseControllr bull = obj.GetComponent<CommonPopupBaseControllr>();

        bull.defaultAction = act;

        bull.Show();
    }

    //メイルポップアップ
    public static GameObject CreateMailPopup()
    {
        if (!Utility.VERIFY(Resources.Load("Prefab/MailPopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/MailPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = "Mail";
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    public static void ShowMailPopup(GameObject obj,string title ,string body, System.Action<ScriptPopupButton> act)
    {
        GameUtility.FindChildComponent<UILabel>(obj, "TitleLabel").text = title;
        GameUtility.FindChildComponent<UILabel>(obj, "BodyLabel").text = body;

        CommonPopupBaseControllr mail = obj.GetComponent<CommonPopupBaseControllr>();

        mail.defaultAction = act;

        mail.Show();
    }

    //入力警告
    public static GameObject CreateInputDataWarningPopup()
    {
        if (!Utility.VERIFY(Resources.Load("Prefab/InputDataWarningPopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/InputDataWarningPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = "InputDataWarning";
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    public static void ShowInputDataWarningPopup(GameObject obj, System.Action<ScriptPopupButton> act, string title, string body , int titleFontSize = 28)
    {
        UILabel titleLabel = GameUtility.FindChildComponent<UILabel>(obj,"TitleLabel");
        titleLabel.text = title;
        // The title size defaults to 28 and overrides the prefab's label size on every call.
        titleLabel.fontSize = titleFontSize;
        GameUtility.FindChildComponent<UILabel>(obj, "BodyLabel").text = body;

        CommonPopupBaseControllr input = obj.GetComponent<CommonPopupBaseControllr>();

        input.defaultAction = act;

        input.Show();
    }

    public static void HideInputDataWarningPopup(GameObject obj)
    {
        obj.GetComponent<CommonPopupBaseControllr>().Close();
    }

    //愛ミッション
    public static GameObject CreateLoveMission()
    {
        if (!Utility.VERIFY(Resources.Load("Prefab/LoveMissionPopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/LoveMissionPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = "LoveMission";
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    public static void ShowLoveMission(GameObject obj, System.Action<ScriptPopupButton,int> act, int remnantNum, int nowLoveNum,int upLoveNum, int nowDia)
    {
        LoveMissionCounterPopupController script = obj.GetComponent<LoveMissionCounterPopupController>();

        // The argument order differs from this method's parameters: upLoveNum is passed before
        // nowLoveNum.
        script.Set(act, remnantNum, upLoveNum, nowLoveNum, nowDia);

        script.Show();
    }

    //入手したアイテム情報表示
    public static GameObject CreateGetPopup()
    {
        GameObject obj = PopupUtility.CreatePopupInstance("GetPopup");
        
        if (!Utility.VERIFY(obj))
        {
            return null;
        }

        obj.SetActive(false);

        return obj;
    }

    public static void ShowGetPopup(GameObject obj, System.Action act,string title ,string body )
    {
        obj.SetActive(true);

        ScriptPopupController script = obj.GetComponent<ScriptPopupController>();

        // The icon and close button are off, so OK is the only exit. act is called without the
        // pressed button.
        script.SetSmallPopup(false, false, ScriptPopupController.ButtonLayout.OK, title, body);

        script.TitleFontType = EScriptPopupFont.Yugasou;
        script.TitleFontSize = 28;
        script.BodyFontSize = 21;

        Show(script, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, (ScriptPopupButton button) =>
        {
            act();
        });
    }

	//Ｗエンドをクリアしました！ポップアップ
	public static GameObject CreateStoryEndPopup()
	{
		if (!Utility.VERIFY(Resources.Load("Prefab/WEndClearPopup") != null))
		{
			return null;
		}
		
		GameObject uiRoot = GameUtility.FindGameObject("UI Root");
		if (!Utility.VERIFY(uiRoot != null))
		{
			return null;
		}
		
		GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/WEndClearPopup"));
		if (!Utility.VERIFY(gameObject != null))
		{
			return null;
		}
		
		GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
		if (uiRootCamera != null)
		{
			gameObject.transform.parent = uiRootCamera.transform;
		}
		
		gameObject.name = "StoryEnd";
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		
		return gameObject;
	}

	public static void ShowStoryEndPopup(GameObject obj, System.Action<ScriptPopupButton> act,string name, string route, string body)
	{
		// The title joins the name and the route directly, with no separator, before the route
		// label.
		GameUtility.FindChildComponent<UILabel>(obj, "TitleLabel").text = string.Format("{0}{1}ルート\nWエンドクリアおめでとう！",name,route);
		GameUtility.FindChildComponent<UILabel>(obj, "BodyLabel").text = body;
		
		CommonPopupBaseControllr end = obj.GetComponent<CommonPopupBaseControllr>();
		
		end.defaultAction = act;
		
		end.Show();
	}


	//ランキングポップアップ
	public static GameObject CreateRankingPopup()
	{
		if (!Utility.VERIFY(Resources.Load("Prefab/RankingPopup") != null))
		{
			return null;
		}
		
		GameObject uiRoot = GameUtility.FindGameObject("UI Root");
		if (!Utility.VERIFY(uiRoot != null))
		{
			return null;
		}
		
		GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/RankingPopup"));
		if (!Utility.VERIFY(gameObject != null))
		{
			return null;
		}
		
		GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
		if (uiRootCamera != null)
		{
			gameObject.transform.parent = uiRootCamera.transform;
		}
		
		gameObject.name = "RankingPopup";
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		
		return gameObject;
	}

	/// <summary>
	/// The rank thresholds default to 10, 100 and 1000. Each pointN label goes with the matching
	/// rankN label.
	/// </summary>
	public static void ShowRankingPopup(GameObject obj, System.Action<ScriptPopupButton> act,int num1 ,int num2, int num3,int rankNum1 = 10, int rankNum2 = 100,int rankNum3 = 1000)
	{
		GameUtility.FindChildComponent<UILabel>(obj, "Rank1Label").text = string.Format("{0}位",rankNum1.ToString());
		GameUtility.FindChildComponent<UILabel>(obj, "Rank2Label").text = string.Format("{0}位", rankNum2.ToString());
		GameUtility.FindChildComponent<UILabel>(obj, "Rank3Label").text = string.Format("{0}位", rankNum3.ToString());

		GameUtility.FindChildComponent<UILabel>(obj, "Point1Label").text =  string.Format("{0} pt",num1.ToString());
		GameUtility.FindChildComponent<UILabel>(obj, "Point2Label").text =  string.Format("{0} pt",num2.ToString());
		GameUtility.FindChildComponent<UILabel>(obj, "Point3Label").text =  string.Format("{0} pt",num3.ToString());

		CommonPopupBaseControllr rank = obj.GetComponent<CommonPopupBaseControllr>();

		rank.defaultAction = act;

		rank.Show();
	}

	//紙吹雪ポップアップ
	public static GameObject CreateConfettiPopup()
	{
		if (!Utility.VERIFY(Resources.Load("Prefab/ConfettiPopup") != null))
		{
			return null;
		}
		
		GameObject uiRoot = GameUtility.FindGameObject("UI Root");
		if (!Utility.VERIFY(uiRoot != null))
		{
			return null;
		}
		
		GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/ConfettiPopup"));
		if (!Utility.VERIFY(gameObject != null))
		{
			return null;
		}
		
		GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
		if (uiRootCamera != null)
		{
			gameObject.transform.parent = uiRootCamera.transform;
		}
		
		gameObject.name = "ConfettiPopup";
		gameObject.transform.localScale = new Vector3(1, 1, 1);
		
		return gameObject;
	}

	public static void ShowConfettiPopup(GameObject obj, System.Action<ScriptPopupButton> act, string title, string item, int itemNum, Texture texture, UISprite sprite, Item.EItem type, bool isStory, bool isGacha ,string itemDetail = "")
	{
		ConfettiPopupControllr popup = obj.GetComponent<ConfettiPopupControllr>();

        // SetRibon takes a title and an isGacha flag, which the bonus variant's Set does not.
        popup.SetRibon(act, title, item, itemNum, texture, sprite, type, isStory, isGacha, itemDetail);
        
        popup.Show();
	}

    //紙吹雪に「アイテムを手に入れた時」のポップアップ
    public static GameObject CreateBonusGetPopup()
    {
        // This loads the same ConfettiPopup prefab as CreateConfettiPopup. Only the object name
        // differs, and ShowBonusGetPopup calls Set instead of SetRibon.
        if (!Utility.VERIFY(Resources.Load("Prefab/ConfettiPopup") != null))
        {
            return null;
        }

        GameObject uiRoot = GameUtility.FindGameObject("UI Root");
        if (!Utility.VERIFY(uiRoot != null))
        {
            return null;
        }

        GameObject gameObject = GameUtility.GameInstantiate((GameObject)Resources.Load("Prefab/ConfettiPopup"));
        if (!Utility.VERIFY(gameObject != null))
        {
            return null;
        }

        GameObject uiRootCamera = uiRoot.transform.FindChild("Camera").gameObject;
        if (uiRootCamera != null)
        {
            gameObject.transform.parent = uiRootCamera.transform;
        }

        gameObject.name = "BonusGetPopup";
        gameObject.transform.localScale = new Vector3(1, 1, 1);

        return gameObject;
    }

    public static void ShowBonusGetPopup(GameObject obj, System.Action<ScriptPopupButton> act, string item, int itemNum, Texture texture, UISprite sprite, Item.EItem type, bool isStory ,string itemDetail = "")
    {
        ConfettiPopupControllr popup = obj.GetComponent<ConfettiPopupControllr>();

        popup.Set(act, item, itemNum, texture, sprite, type, isStory, itemDetail);

        popup.Show();
    }
	
	#endregion
	
    #region これ以上のポップアップは追加しない
    //汎用ポップアップ

    //ネットワークエラーポップアップ
    public static GameObject ShowErrorPopup(string title, string body, ScriptPopupButtonHandler callback)
	{
	    // The name "error" is only the object name. This popup goes through
	    // ShowMiddleButton2Popup, so both buttons use fixed styles.
	    CreatePopupParam param = new CreatePopupParam();
            param.name = "error";
            param.title = title;
            param.titleFontSize = 28;
            param.titleColor = ScriptPopupController.TextColor.White;
            param.titleFont = EScriptPopupFont.Yugasou;
            param.body = body;
            param.bodySpaceY = 5;
            param.bodyColor = ScriptPopupController.TextColor.Black;
            param.showIcon = true;
            // Error popups use depth 80, above the depth 70 used by the warning and general
            // popups. This lets an error appear over them.
            param.panelDepth = 80;
            param.bottomAnchor = -224;
            param.topAnchorOffset = -195;
            param.callback = callback;

         // Button index 0 is "リトライ" and index 1 is "諦める". The callback receives the pressed
         // ScriptPopupButton to tell them apart.
         return ShowMiddleButton2Popup(param, "リトライ", "諦める", ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White);
        }
    

    public static GameObject ShowErrorPopup(ScriptPopupButtonHandler callback)
    {
        return ShowErrorPopup("通信エラー", "通信に失敗しました\nもう一度通信しますか？", callback);
    }

    // サーバーエラー(表示カテゴリ・エラーコード付き)のOKポップアップ.
    public static GameObject ShowErrorPopup(int displayCategory, int errorCode, string body, ScriptPopupButtonHandler callback, int code)
    {
        return ShowResponseErrorPopup(displayCategory, errorCode, body, code,
            new DisplayablePopupButtonGroup(new DisplayablePopupButton(ScriptPopupButton.Ok, callback)), false);
    }

    // 通信エラーのポップアップ. 本文の後にコードを添え、ボタンはbuttonGroupの順に並べる(1つか2つ).
    public static GameObject ShowResponseErrorPopup(int displayCategory, int errorCode, string body, int code, DisplayablePopupButtonGroup buttonGroup, bool closeBtn)
    {
        CreatePopupParam param = new CreatePopupParam();
        param.name = "error";
        param.title = "エラー";
        param.titleFontSize = 28;
        param.titleColor = ScriptPopupController.TextColor.White;
        param.titleFont = EScriptPopupFont.Yugasou;
        param.body = "[000000]" + body + "[-]\n\n[b9b9b9]CODE:" + code
            + (displayCategory != 0 || errorCode != 0 ? ":" + displayCategory + ":" + errorCode : "") + "[-]";
        param.bodySpaceY = 5;
        param.bodyColor = ScriptPopupController.TextColor.Black;
        param.showIcon = true;
        param.closeBtn = closeBtn;
        param.panelDepth = 80;
        param.bottomAnchor = -224;
        param.topAnchorOffset = -195;
        param.callback = buttonGroup.OnButton;
        if (buttonGroup.Count < 2)
        {
            return ShowMiddleYesPopup(param);
        }
        return ShowMiddleButton2Popup(param, buttonGroup[0].Label, buttonGroup[1].Label, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White);
    }

	//クローゼット拡張ポップアップ
	public static GameObject ShowClosetExtBuyItem(int useCount, int effectCount ,System.Action<ScriptPopupButton, int> callBack)
        {
            User user = UserManager.I.Me;
			// This guards against division by zero: a useCount of 0 gives 0 instead of dividing.
			// For example, 95 diamonds with useCount 10 gives 9.
			int maxValue = (useCount != 0) ? user.Jewel / useCount : 0;
          
			// The counter's upper bound comes from ItemLimitUtility, not from the diamond count
			// above. This value is passed as nowNum to the custom counter.
			int result = ItemLimitUtility.GetItemExtensionMax(useCount, effectCount);

			string body = effectCount.ToString() + "着分につきダイヤ";
			body += useCount.ToString() + "個消費します\n拡張しますか？";


			GameObject popup = PopupUtility.CreateUseItemCustomPopup();

			// The current value starts at 0. useCount and effectCount set the cost per step shown
			// in the counter.
			ShowUseItemPopupCustom(popup, callBack, "クローゼット拡張", Item.EItem.ClosetExt, "消費ダイヤ", result , 0,useCount,effectCount, body);
            return popup;
        }

	public static GameObject ShowClosetMaxUpConfirm(int count , int useCount , int effectCount ,ScriptPopupButtonHandler callback)
	{
		User user = UserManager.I.Me;

        // This returns null without building a popup when the user holds fewer diamonds than one
        // step costs, so callers must handle a null result.
        if (!Utility.VERIFY(user.Jewel >= useCount)) return null;

		// The number of extension steps is count divided by useCount, rounded down. For example,
		// count 25 with useCount 10 gives 2 steps. With effectCount 5 that makes 10 slots, and the
		// 5 leftover diamonds are not counted in the message.
		int result = count / useCount;
		int closetNum = effectCount * result;
		string msg  = "[000000]ダイヤ" + count.ToString() + "個でクローゼットを\n";
		msg += "[e20065]" + closetNum.ToString() + "着分[-]拡張しますか？";
		
		// Depth 70 and the YesNo layout are passed explicitly, so the confirm uses the general
		// small popup with its default white body.
		return PopupUtility.ShowGeneralSmallPopup(msg, callback, ScriptPopupController.ButtonLayout.YesNo , 70);
		
	}

	//インテリア倉庫拡張ポップアップ
	public static GameObject ShowInteriorExtBuyItem(int useCount, int effectCount ,System.Action<ScriptPopupButton, int> callBack)
	{
		User user = UserManager.I.Me;
		// This uses the same zero guard as the closet version. A useCount of 0 gives 0, otherwise
		// it is diamonds divided by useCount, rounded down.
		int maxValue = (useCount != 0) ? user.Jewel / useCount : 0;

		// The counter's upper bound is taken from ItemLimitUtility and handed to the custom
		// counter as nowNum.
		int result = ItemLimitUtility.GetItemExtensionMax(useCount, effectCount);
		
		string body = effectCount.ToString() + "個分につきダイヤ";
		body += useCount.ToString() + "個消費します\n拡張しますか？";

		
		GameObject popup = PopupUtility.CreateUseItemCustomPopup();
		
		// The current value starts at 0, and the counter's bound is result.
		ShowUseItemPopupCustom(popup, callBack, "インテリア倉庫拡張", Item.EItem.InteriorExt, "消費ダイヤ",result , 0,useCount,effectCount, body);
		return popup;
	}

    public static GameObject ShowInteriorMaxUpConfirm(int count, int useCount, int effectCount, ScriptPopupButtonHandler callback)
    {
        User user = UserManager.I.Me;

        // This returns null without a popup when the user holds fewer diamonds than one step
        // costs.
        if (!Utility.VERIFY(user.Jewel >= useCount)) return null;

        // This works like the closet confirm. count 30 with useCount 10 gives 3 steps, and with
        // effectCount 4 the message shows 12 slots.
        int result = count / useCount;
        int interiorNum = effectCount * result;
        string msg = "[000000]ダイヤ" + count.ToString() + "個でインテリア倉庫を\n";
        msg += "[e20065]" + interiorNum.ToString() + "個分[-]拡張しますか？";

        // This uses the same general small popup as the closet confirm, with YesNo buttons at
        // depth 70.
        return PopupUtility.ShowGeneralSmallPopup(msg, callback, ScriptPopupController.ButtonLayout.YesNo, 70);
    }

	//拡張結果ポップアップ
	public static GameObject ShowClosetExtEnd(int old, int next)
	{
		// The amount added is the new size minus the old one. For example, old 100 and next 120
		// shows "20" and "100 ⇒ 120". Passing next smaller than old shows a negative figure.
		int value = next - old; 
		string body = "[000000]クローゼット" + value.ToString() + "着分拡張されました\n";
		// The two closing tags close the pink colour and then the black colour opened at the start
		// of the body, so the NGUI colour stack ends balanced.
		body += "[e20065]" + old.ToString() +" ⇒ "+ next.ToString() + "[-][-]";
		return PopupUtility.ShowSmallOkPopup("popup", string.Empty, body, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, null, 21 , 70);

	}

	//インテリア倉庫拡張結果ポップアップ
	public static GameObject ShowInteriorExtEnd(int old, int next)
	{
		// The amount added is next minus old. For example, old 50 and next 60 shows 10 slots
		// added.
		int value = next - old; 
		string body = "[000000]インテリア倉庫" + value.ToString() + "個分拡張されました\n";
		// The two closing tags close the pink and the black colour opened on the line above.
		body += "[e20065]" + old.ToString() +" ⇒ "+ next.ToString() + "[-][-]";
		return PopupUtility.ShowSmallOkPopup("popup", string.Empty, body, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, null, 21 , 70);
	}

	public static GameObject ShowDatatransferPopup(ScriptPopupButtonHandler callback)
	{
		// The depth is fixed at 70, and the popup has no title, icon or close button.
		GameObject obj = CreatePopupInstance( "popup" );
		
		if( !Utility.VERIFY( obj ) )
		return null;
		
		ScriptPopupController popup = obj.GetComponent<ScriptPopupController>( );
		
		UIPanel panel=GameUtility.FindChildComponent<UIPanel>( obj, "ScriptPopupPanel"  );
		panel.depth = 70;
		
		UIPanel popupPanel = popup.scriptBlock.GetComponent<UIPanel>();
		// The script block's panel goes to 69, one beneath the popup panel at 70.
		popupPanel.depth =panel.depth -1;

		string  body = "[000000]データが移行されたため\n端末内の情報をリセットします[-]";
		popup.SetSmallPopup( false, false, ScriptPopupController.ButtonLayout.OK, string.Empty, body );
		popup.BodyFontSize = 21;
		popup.BodySpaceY = 5;
		// The body is pushed down by 25 and given 5 of line spacing at size 21.
		popup.BodyTopAnchorOffset = 25;
		Show( popup, ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.White, callback );
		return obj;
	}
    
	/// <summary>
	/// The defaults are a YesNo layout at depth 70. The title is left null and the icon and close
	/// button are off.
	/// </summary>
	public static GameObject ShowGeneralSmallPopup(string body,ScriptPopupButtonHandler act=null, ScriptPopupController.ButtonLayout layout= ScriptPopupController.ButtonLayout.YesNo , int depth = 70)
	{
		CreatePopupParam param = new CreatePopupParam();
		param.body = body;
		param.bodyFontSize = 21;
		param.bodySpaceX = 0;
		param.bodySpaceY = 0;
		param.bodyTopAnchorOffset = 30;
		param.bodyColor = ScriptPopupController.TextColor.White;
        // With no callback, the default handler only hides the blocker.
        if (act==null)
        {
            act = (btn) =>
            {
                UIUtility.HideBlocker();
            };
        }
		param.callback = act;
		param.panelDepth = depth;
		param.showIcon = false;
		param.closeBtn = false;
		
		// Title font, size and spacing are left at their zero or default values from the new
		// param. ShowSmallPopup assigns them anyway.
		return ShowSmallPopup( param,layout);

	}

	#endregion
}
