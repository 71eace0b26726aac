/// <summary>
/// Holds the settings for building a script popup in public, mutable fields, each given a default
/// by the constructor: the name "popup", an empty title and body, black text in
/// EScriptPopupFont.HeiseiMaruGothic at size 24, center alignment, no callbacks, no icon and no
/// close button, panel depth -1, and zero spacing and body anchors. Any field can be overwritten
/// after construction. The title anchor defaults of -139 and -173 are the same numbers
/// PopupController gives its title label when its icon is shown.
/// </summary>
public class CreatePopupParam
{
    public CreatePopupParam()
    {
        name = "popup";
        title = string.Empty;
        titleColor = ScriptPopupController.TextColor.Black;
        titleFont = global::EScriptPopupFont.HeiseiMaruGothic;
        titleFontSize = 24;
        titleAlignment = NGUIText.Alignment.Center;
        body = string.Empty;
        bodyColor = ScriptPopupController.TextColor.Black;
        bodyFont = global::EScriptPopupFont.HeiseiMaruGothic;
        bodyFontSize = 24;
        bodyAlignment = NGUIText.Alignment.Center;
        callback = null;
        showIcon = false;
        closeBtn = false;
        closeEndCallBack = null;
        panelDepth = -1;
		titleSpaceX = 0;
		titleSpaceY = 0;
		bodySpaceX = 0;
		bodySpaceY = 0;
		topAnchorOffset = -139;
		bottomAnchor = -173;
		bodyTopAnchorOffset = 0;
		bodyBottomAnchor = 0;
    }

    public string                                   name;
    public string                                   title;
    public ScriptPopupController.TextColor          titleColor;
    public EScriptPopupFont                         titleFont;
    public int                                      titleFontSize;
	public int									    titleSpaceX;
	public int											titleSpaceY;
    public NGUIText.Alignment                       titleAlignment;
    public string                                   body;
    public ScriptPopupController.TextColor          bodyColor;
    public EScriptPopupFont                         bodyFont;
    public int                                      bodyFontSize;
	public int                                      bodySpaceX;
	public int                                      bodySpaceY;
    public NGUIText.Alignment                       bodyAlignment;
    public ScriptPopupButtonHandler                 callback;
    public bool                                     showIcon;
    public bool                                     closeBtn;
    public System.Action                            closeEndCallBack;
    public int                                      panelDepth;
    public int topAnchorOffset;    
    public int  bottomAnchor;
    public int bodyTopAnchorOffset;
    public int  bodyBottomAnchor;
}
