/*
 * Shows an NGUI popup window and animates it in and out. A caller first picks a size with one of
 * the Set*Popup methods, which store the texts and layout and find the ScriptPopupPanel child. The
 * caller may then adjust properties and button parameters, calls CalcPopup to push everything onto
 * the child labels and sprites, and calls ShowPopUp. Update runs each animation. Most sizes turn
 * about the Y axis from 90 to 0 degrees; AutoSmall slides down from y 125 to 0 and hides itself
 * after a delay. Button handlers raise OnButton and may start the close animation; when it ends,
 * OnClose fires once and the GameObject is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ScriptPopupController : MonoBehaviour
{
	/// <summary>
	/// CalcPopup indexes its layout array with (int)buttons, so the members from None through
	/// Large_3 must keep the same order as that array.
	/// </summary>
	public enum ButtonLayout
	{
		None,
		All,
		OK,
		YesNo,
		Small_2,
		Middle_1,
		Middle_2,
		Middle_3,
		Large_1,
		Large_2,
		Large_3,
		// ボタンエリアなし、閉じるボタンのみ (NotifyPopupManager が使う)
		Close,
	}

	/// <summary>
	/// Used as an index into COLOR_MAP, so the order must match its four colours.
	/// </summary>
	public enum TextColor
	{
		Black,
		White,
		Positive,
		Negative,
	}

	/// <summary>
	/// CalcPopup turns a style into a digit, (int)style + 1, that replaces the last character of
	/// the button sprite name. DarkPink gives 1 and White gives 5.
	/// </summary>
	public enum ButtonStyle
	{
		DarkPink,
		LightPink,
		Black,
		Gold,
		White,
	}

	/// <summary>
	/// Picks the background sprite and the animation. AutoSmall slides instead of rotating and
	/// closes itself.
	/// </summary>
	public enum ScriptPopupSize
	{
		Large,
		Middle,
		Small,
		All,
		AutoSmall,
	}

	/// <summary>
	/// None means idle. Open and Close mean an animation is running, and ShowPopUp and HidePopUp
	/// ignore calls in those states.
	/// </summary>
	private enum EState
	{
		None,
		Open,
		Close,
	}

	private bool showIcon = true;
	// 表示済みで再表示しないポップアップの種別
	private static readonly HashSet<string> blacklist = new HashSet<string>();

	public static void AddBlacklist(string type)
	{
		blacklist.Add(type);
	}

	private bool showCloseButton = true;
	private bool autoClose = true;
	/// <summary>
	/// Invoked by CloseCallBack when the close animation finishes, then set to null.
	/// </summary>
	public System.Action OnClose;
	private ScriptPopupSize size = ScriptPopupSize.Large;
	private string titleText = "Title";
	private TextColor titleColor = TextColor.Black;

	[Multiline]
	private string bodyText = string.Empty;
	private TextColor bodyColor = TextColor.Black;

	private ButtonLayout buttons = ButtonLayout.None;

	private string button1Text = string.Empty;
	private TextColor button1Color = TextColor.Black;
	private ButtonStyle button1Style = ButtonStyle.DarkPink;
	private int button1Size = 24;
	private EScriptPopupFont button1FontType = EScriptPopupFont.HeiseiMaruGothic;

	private string button2Text = string.Empty;
	private TextColor button2Color = TextColor.Black;
	private ButtonStyle button2Style = ButtonStyle.Black;
	private int button2Size = 24;
	private EScriptPopupFont button2FontType = EScriptPopupFont.HeiseiMaruGothic;

	private string button3Text = string.Empty;
	private TextColor button3Color = TextColor.Black;
	private ButtonStyle button3Style = ButtonStyle.Black;
	private int button3Size = 24;
	private EScriptPopupFont button3FontType = EScriptPopupFont.HeiseiMaruGothic;

	/// <summary>
	/// Indexed by (int)EScriptPopupFont for the title, the body and each button, so it needs an
	/// entry for every font value in use.
	/// </summary>
	public UIFont[] uiFont;
	/// <summary>
	/// Entries follow TextColor order: black, white, then the Positive and Negative colours.
	/// </summary>
	private readonly Color[] COLOR_MAP = { new Color(0f, 0f, 0f, 1), new Color(1f, 1f, 1f, 1), new Color(0.886f, 0f, 0.396f, 1), new Color(0f, 0.267f, 0.705f, 1) };

	EScriptPopupFont titleFontType = EScriptPopupFont.HeiseiMaruGothic;
	EScriptPopupFont bodyFontType = EScriptPopupFont.HeiseiMaruGothic;

	private int titleFontSize = 24;
	private int titleSpaceX = 0;
	private int titleSpaceY = 0;
	private NGUIText.Alignment titleAlignment = NGUIText.Alignment.Center;
	/// <summary>
	/// The title anchors below are applied only when showIcon is true; without the icon, CalcPopup
	/// uses -68 and -102 instead.
	/// </summary>
	private int topAnchorOffset = -139;
	private int bottomAnchor = -173;

	private int bodyFontSize = 24;
	private int bodySpaceX = 0;
	private int bodySpaceY = 0;
	private NGUIText.Alignment bodyAlignment = NGUIText.Alignment.Center;
	/// <summary>
	/// CalcPopup overrides both body anchors for AutoSmall, setting them to -57 and -52.
	/// </summary>
	private int bodyTopAnchorOffset = 0;
	private int bodyBottomAnchor = 0;
	/// <summary>
	/// Seconds an AutoSmall popup stays up, counted from ShowPopUp, so the time includes its 0.3
	/// second slide-in.
	/// </summary>
	private float autoShowTime = 3.0f;

	GameObject panel = null;
	/// <summary>
	/// Start time of the auto-hide countdown; 0 means no countdown is running.
	/// </summary>
	private float autoShowTimer = 0;
	/// <summary>
	/// Start time of the current open or close animation; 0 means none is running. rotTime is that
	/// animation's length in seconds.
	/// </summary>
	private float rotTimer = 0;
	private float rotTime = 0.3f;
	/// <summary>
	/// AutoSmall slides between the two positions; every other size turns between the two
	/// rotations, starting edge-on at 90 degrees.
	/// </summary>
	private Vector3 fromPos = new Vector3(0, 125, 0);
	private Vector3 toPos = new Vector3(0, 0, 0);
	private Vector3 fromRot = new Vector3(0, 90, 0);
	private Vector3 toRot = new Vector3(0, 0, 0);

	EState eState = EState.None;
	private GameObject allPopupGameObject;
	/// <summary>
	/// Starts as a 2x2 texture, so it stays non-null until SetGameObject clears it or SetTexture
	/// replaces it.
	/// </summary>
	private Texture2D allPopupTex = new Texture2D(2, 2);
	public GameObject scriptBlock;
	/// <summary>
	/// Filled once by SetCollider and includes inactive children.
	/// </summary>
	private BoxCollider[] listBoxCollider = null;

	private bool unscaledTime = false;

	/// <summary>
	/// With unscaledTime set, timing uses Time.unscaledTime, so animations and the auto-hide
	/// continue while Time.timeScale is 0.
	/// </summary>
	public float CurrentTime
	{
		get
		{
			return unscaledTime ? Time.unscaledTime : Time.time;
		}
	}

	private void Awake()
	{
		// Caches the colliders at creation so ShowPopUp and HidePopUp can toggle them.
		SetCollider();
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		// Runs only while an animation has a start time and a state other than None.
		if (rotTimer != 0.0f && eState != EState.None)
		{
			Vector3 src = size == ScriptPopupSize.AutoSmall ? fromPos : fromRot;
			Vector3 dst = size == ScriptPopupSize.AutoSmall ? toPos : toRot;
			if (eState == EState.Close)
			{
				// Closing swaps the endpoints, so the same interpolation plays in reverse.
				src = size == ScriptPopupSize.AutoSmall ? toPos : toRot;
				dst = size == ScriptPopupSize.AutoSmall ? fromPos : fromRot;
			}

			// With rotTime 0.3 and 0.15 seconds gone, t is 0.5, so an opening popup sits at
			// rotation (0, 45, 0); Clamp01 stops overshoot on a late frame.
			float t = Mathf.Clamp01((this.CurrentTime - rotTimer) / rotTime);
			Vector3 rot = Vector3.Lerp(src, dst, t);
			if (size == ScriptPopupSize.AutoSmall)
			{
				panel.transform.localPosition = rot;
			}
			else
			{
				panel.transform.localEulerAngles = rot;
			}

			if (t >= 1.0f)
			{
				// Clearing the timer ends the animation. On close the callback runs before
				// Destroy, and the return skips the auto-hide check for this object.
				rotTimer = 0.0f;

				if (eState == EState.Close)
				{
					CloseCallBack();
					Destroy(gameObject);

					return;
				}
				else
				{
					// Back to None so ShowPopUp and HidePopUp are accepted again and the AutoSmall
					// countdown below can fire.
					eState = EState.None;
				}
			}
		}

		// Checked only once the slide-in has finished. With autoShowTime 3 and a show at time
		// 10.0, HidePopUp runs on the first frame at or after 13.0.
		if (size == ScriptPopupSize.AutoSmall && eState == EState.None && autoShowTimer != 0.0f)
		{
			if (this.CurrentTime - autoShowTimer >= autoShowTime)
			{
				autoShowTimer = 0.0f;
				HidePopUp();
			}
		}
	}

	public TextColor TitleTextColor
	{
		set { titleColor = value; }
		get { return titleColor; }
	}
	public EScriptPopupFont TitleFontType
	{
		set { titleFontType = value; }
		get { return titleFontType; }
	}
	public int TitleFontSize
	{
		set { titleFontSize = value; }
		get { return titleFontSize; }
	}

	public int TitleSpaceX
	{
		set { titleSpaceX = value; }
		get { return titleSpaceX; }
	}
	
	public int TitleSpaceY
	{
		set { titleSpaceY = value; }
		get { return titleSpaceY; }
	}

	public NGUIText.Alignment TitleAlignment
	{
		set { titleAlignment = value; }
		get { return titleAlignment; }
	}

	public TextColor BodyTextColor
	{
		set { bodyColor = value; }
		get { return bodyColor; }
	}
	public EScriptPopupFont BodyFontType
	{
		set { bodyFontType = value; }
		get { return bodyFontType; }
	}
	public int BodyFontSize
	{
		set { bodyFontSize = value; }
		get { return bodyFontSize; }
	}
	
	public int BodySpaceX
	{
		set { bodySpaceX = value; }
		get { return bodySpaceX; }
	}
	
	public int BodySpaceY
	{
		set { bodySpaceY = value; }
		get { return bodySpaceY; }
	}

	public NGUIText.Alignment BodyAlignment
	{
		set { bodyAlignment = value; }
		get { return bodyAlignment; }
	}

	public int TopAnchorOffset
	{
		set { topAnchorOffset = value; }
		get { return topAnchorOffset; }
	}

	public int BottomAnchor
	{
		set { bottomAnchor = value; }
		get { return bottomAnchor; }
	}

	public int BodyTopAnchorOffset
	{
		set { bodyTopAnchorOffset = value; }
		get { return bodyTopAnchorOffset; }
	}

	public int BodyBottomAnchor
	{
		set { bodyBottomAnchor = value; }
		get { return bodyBottomAnchor; }
	}


	public bool AutoClose
	{
		set { autoClose = value; }
		get { return autoClose; }
	}

	public bool UnscaledTime
	{
		set { unscaledTime = value; }
		get { return unscaledTime; }
	}

	public event ScriptPopupButtonHandler OnButton;

	/// <summary>
	/// Uses +=, so several callbacks can be stacked; all of them are dropped together after the
	/// single call in CloseCallBack.
	/// </summary>
	public void SetCloseEndCallBack(Action CloseCallback)
	{
		OnClose += CloseCallback;
	}

	/// <summary>
	/// The texture and the GameObject are alternative contents for the full-screen popup. This call
	/// drops any stored GameObject even when texture is null, and in that case the old texture is
	/// kept.
	/// </summary>
	public void SetTexture(Texture2D texture)
	{
		if (null != allPopupGameObject)
		{
			allPopupGameObject = null;
		}

		if (null != texture)
		{
			if (null != allPopupTex)
			{
				allPopupTex = null;
			}
			allPopupTex = texture;
		}
	}

	/// <summary>
	/// Drops the stored texture even when the argument is null.
	/// </summary>
	public void SetGameObject(GameObject gameObject)
	{
		if (null != allPopupTex)
		{
			allPopupTex = null;
		}

		if (null != gameObject)
		{
			if (null != allPopupGameObject)
			{
				allPopupGameObject = null;
			}
			allPopupGameObject = gameObject;
		}
	}

	/// <summary>
	/// Index 0, 1 or 2 sets button 1, 2 or 3. Any other index changes nothing through the default
	/// case, and an index of 3 or more also fails the ASSERT_MESS check.
	/// </summary>
	public void SetButtonParam(int index, string text, ButtonStyle style = ButtonStyle.Black, TextColor color = TextColor.Black, EScriptPopupFont type = EScriptPopupFont.HeiseiMaruGothic, int size = 24)
	{
		Utility.ASSERT_MESS(index < 3, "InValidAccess");

		switch (index)
		{
			case 0:
				button1Text = text;
				button1Color = color;
				button1Style = style;
				button1FontType = type;
				button1Size = size;
				break;
			case 1:
				button2Text = text;
				button2Color = color;
				button2Style = style;
				button2FontType = type;
				button2Size = size;
				break;
			case 2:
				button3Text = text;
				button3Color = color;
				button3Style = style;
				button3FontType = type;
				button3Size = size;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 大型ポップアップの作成
	/// </summary>
	/// <param name="bShowIcon">アイコンの表示</param>
	/// <param name="bCloseBtn">閉じるボタンの表示</param>
	/// <param name="layOut">ボタンレイアウト</param>
	/// <param name="title">タイトル</param>
	/// <param name="body">本文</param>
	public void SetLargePopup(bool bShowIcon, bool bCloseBtn, ButtonLayout layOut, string title = "", string body = "")
	{
		SetPopup(ScriptPopupSize.Large, bShowIcon, bCloseBtn, layOut, title, body);
	}

	/// <summary>
	/// 中型ポップアップの作成
	/// </summary>
	/// <param name="bShowIcon">アイコンの表示</param>
	/// <param name="bCloseBtn">閉じるボタンの表示</param>
	/// <param name="layOut">ボタンレイアウト</param>
	/// <param name="title">タイトル</param>
	/// <param name="body">本文</param>
	public void SetMiddlePopup(bool bShowIcon, bool bCloseBtn, ButtonLayout layOut, string title = "", string body = "")
	{
		SetPopup(ScriptPopupSize.Middle, bShowIcon, bCloseBtn, layOut, title, body);
	}

	/// <summary>
	/// 小型ポップアップの作成
	/// </summary>
	/// <param name="bShowIcon">アイコンの表示</param>
	/// <param name="bCloseBtn">閉じるボタンの表示</param>
	/// <param name="layOut">ボタンレイアウト</param>
	/// <param name="title">タイトル</param>
	/// <param name="body">本文</param>
	public void SetSmallPopup(bool bShowIcon, bool bCloseBtn, ButtonLayout layOut, string title = "", string body = "")
	{
		SetPopup(ScriptPopupSize.Small, bShowIcon, bCloseBtn, layOut, title, body);
	}

	/// <summary>
	/// 全面ポップアップの作成
	/// </summary>
	/// <param name="bShowIcon">アイコンの表示</param>
	/// <param name="bCloseBtn">閉じるボタンの表示</param>
	/// <param name="layOut">ボタンレイアウト</param>
	/// <param name="title">タイトル</param>
	/// <param name="body">本文</param>
	public void SetAllPopup(bool bShowIcon, bool bCloseBtn, ButtonLayout layOut, string title = "", string body = "")
	{
		SetPopup(ScriptPopupSize.All, bShowIcon, bCloseBtn, layOut, title, body);
	}

	/// <summary>
	/// 自動消えポップアップの作成
	/// </summary>
	/// <param name="bShowIcon">アイコンの表示</param>
	/// <param name="bCloseBtn">閉じるボタンの表示</param>
	/// <param name="layOut">ボタンレイアウト</param>
	/// <param name="title">タイトル</param>
	/// <param name="body">本文</param>
	public void SetAutoPopup(bool bShowIcon, bool bCloseBtn, ButtonLayout layOut, string title = "", string body = "")
	{
		SetPopup(ScriptPopupSize.AutoSmall, bShowIcon, bCloseBtn, layOut, title, body);
	}

	/// <summary>
	/// ポップアップの作成
	/// </summary>
	/// <param name="eSize">サイズタイプ</param>
	/// <param name="bShowIcon">アイコンの有効</param>
	/// <param name="bCloseBtn">とじるボタンの有効</param>
	/// <param name="LayOut">ボタンのレイアウトの有効</param>
	/// <param name="title">タイトル</param>
	/// <param name="body">本文</param>
	private void SetPopup(ScriptPopupSize eSize, bool bShowIcon, bool bCloseBtn, ButtonLayout layOut, string title = "", string body = "")
	{
		/// データを整理
		size = eSize;
		showIcon = bShowIcon;
		showCloseButton = bCloseBtn;
		buttons = layOut;
		titleText = title;
		bodyText = body;

		// Fonts and sizes are reset here, so changes made through TitleFontType, BodyFontSize and
		// similar properties must come after the Set*Popup call.
		titleFontType = EScriptPopupFont.HeiseiMaruGothic;
		bodyFontType = EScriptPopupFont.HeiseiMaruGothic;
		titleFontSize = 24;
		bodyFontSize = 24;

		// panel is assigned only here, so ShowPopUp, HidePopUp and CalcPopup depend on a Set*Popup
		// call having run first.
		panel = transform.FindChild("ScriptPopupPanel").gameObject;
		Utility.ASSERT(null != panel);
	}

	public void ShowPopUp()
	{
		// Ignored while an open or close animation is running.
		if (eState != EState.None)
		{
			return;
		}

		if (size == ScriptPopupSize.AutoSmall)
		{
			// Starts above the final position, and autoShowTimer begins the auto-hide countdown.
			panel.transform.localPosition = fromPos;
			autoShowTimer = this.CurrentTime;
		}
		else
		{
			// Starts edge-on, and the colliders are enabled again so the buttons accept input.
			panel.transform.localEulerAngles = fromRot;
			SetCollider();
			foreach (BoxCollider col in listBoxCollider)
			{
				col.enabled = true;
			}
		}

		// Activating the object makes sure Update runs and the animation plays.
		gameObject.SetActive(true);

		rotTimer = this.CurrentTime;
		eState = EState.Open;
	}

	public void HidePopUp()
	{
		// Also ignored during an animation, so a button press while the popup is still opening
		// does not close it.
		if (eState != EState.None)
		{
			return;
		}
		if (size == ScriptPopupSize.AutoSmall)
		{
			// Snaps to the shown pose before reversing. The colliders are disabled so nothing can
			// be pressed while the popup closes.
			panel.transform.localPosition = toPos;
		}
		else
		{
			panel.transform.localEulerAngles = toRot;
			SetCollider();
			foreach (BoxCollider col in listBoxCollider)
			{
				col.enabled = false;
			}
		}
		rotTimer = this.CurrentTime;
		eState = EState.Close;
	}

	/// <summary>
	/// Puts the stored texture on the AllPopupImage UITexture and shows that image; CalcPopup calls
	/// it only for the All size.
	/// </summary>
	private void SetTexture()
	{
		if (null != allPopupTex)
		{
			GameObject allPopup = panel.transform.FindChild("AllPopupImage").gameObject;

			UITexture pAllPopup = allPopup.GetComponent<UITexture>();
			if (null != pAllPopup.mainTexture)
			{
				pAllPopup.mainTexture = null;
			}
			pAllPopup.mainTexture = allPopupTex;
			allPopup.SetActive(true);
		}
	}

	/// <summary>
	/// Reparents the supplied object under the panel so it rotates with the window, and resets its
	/// local position and scale.
	/// </summary>
	private void SetGameObject()
	{
		if (null != allPopupGameObject)
		{
			// ポップアップの子に指定したGameObjectを入れる
			allPopupGameObject.transform.parent = panel.transform;
			// 座標を調整
			allPopupGameObject.transform.localPosition = new Vector3(0, 0, 0);
			allPopupGameObject.transform.localScale = new Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// ポップアップのパーツを設定
	/// </summary>
	public void CalcPopup()
	{
		// Returns without doing anything if no Set*Popup call has run yet.
		if (null == panel)
		{
			return;
		}

		// window分を計算する
		GameObject window = panel.transform.FindChild("Background").gameObject;
		UISprite back = window.GetComponent<UISprite>();
		GameObject tex = panel.transform.FindChild("AllPopupImage").gameObject;
		// The image stays hidden unless the All case below turns it back on.
		tex.SetActive(false);

		switch (size)
		{
			case ScriptPopupSize.Large:
				back.spriteName = "BtnPopUpBig";
				break;
			case ScriptPopupSize.Middle:
				back.spriteName = "BtnPopUpMiddle";
				break;
			case ScriptPopupSize.Small:
				back.spriteName = "BtnPopUpsmall";
				break;
			case ScriptPopupSize.All:
				back.spriteName = "BgPopUpImg";
				if (null != allPopupTex)
				{
					this.SetTexture();
				}
				if (null != allPopupGameObject)
				{
					this.SetGameObject();
				}
				break;
			case ScriptPopupSize.AutoSmall:
				back.spriteName = "BgPopUpAuto";
				// AutoSmall moves the background, hides scriptBlock (which must be assigned) and
				// disables the panel's own collider.
				window.transform.localPosition = new Vector3(6, 451, 0);
				scriptBlock.SetActive(false);
				BoxCollider col = panel.GetComponent<BoxCollider>();
				col.enabled = false;
				break;
			default:
				break;
		}


		// Resizes the background to the native size of the sprite chosen above.
		back.MakePixelPerfect();

		// タイトルの文字モデル
		UILabel titleModel = panel.transform.Find("TitleLabel").GetComponent<UILabel>();
		titleModel.text = titleText;
		titleModel.color = COLOR_MAP[(int)titleColor];

		titleModel.bitmapFont = uiFont[(int)titleFontType];
		titleModel.fontSize = titleFontSize;
		titleModel.spacingX = TitleSpaceX;
		titleModel.spacingY = TitleSpaceY;
		titleModel.alignment = TitleAlignment;

		// 本文の文字モデル
		UILabel bodyModel = panel.transform.Find("BodyLabel").GetComponent<UILabel>();
		bodyModel.text = bodyText;
		bodyModel.color = COLOR_MAP[(int)bodyColor];
		bodyModel.bitmapFont = uiFont[(int)bodyFontType];
		bodyModel.fontSize = bodyFontSize;
		bodyModel.spacingX = BodySpaceX;
		bodyModel.spacingY = BodySpaceY;
		bodyModel.alignment = BodyAlignment;
		bodyModel.topAnchor.absolute = BodyTopAnchorOffset;
		bodyModel.bottomAnchor.absolute = BodyBottomAnchor;

		// AutoSmall uses fixed body anchors, overriding the BodyTopAnchorOffset and
		// BodyBottomAnchor values set just above.
		if (size == ScriptPopupSize.AutoSmall)
		{
			// autosmallは行数固定
			bodyModel.topAnchor.absolute = -57;
			bodyModel.bottomAnchor.absolute = -52;
		}

		//タイトルのレイアウト
		if (showIcon)
		{
			panel.transform.Find("WarningIcon").gameObject.SetActive(true);

			titleModel.topAnchor.absolute = (topAnchorOffset);
			titleModel.bottomAnchor.absolute = (bottomAnchor);

		}
		else
		{
			panel.transform.Find("WarningIcon").gameObject.SetActive(false);

			titleModel.topAnchor.absolute = -68;
			titleModel.bottomAnchor.absolute = -102;
		}

		GameObject closeBtn = panel.transform.Find("CloseButton").gameObject;
		closeBtn.SetActive(showCloseButton);

		// AutoSmall and All move the close button to their own corner anchors; other sizes keep
		// the prefab's anchors.
		if (size == ScriptPopupSize.AutoSmall)
		{
			UISprite close = closeBtn.GetComponent<UISprite>();
			close.bottomAnchor.absolute = -257;
			close.topAnchor.absolute = -203;
			close.leftAnchor.absolute = -70;
			close.rightAnchor.absolute = -16;
		}

		if (size == ScriptPopupSize.All)
		{
			UISprite close = closeBtn.GetComponent<UISprite>();
			close.bottomAnchor.absolute = -46;
			close.topAnchor.absolute = 8;
			close.leftAnchor.absolute = -48;
			close.rightAnchor.absolute = 6;
		}

		//全部表示
		GameObject buttonArea = panel.transform.Find("ButtonArea").gameObject;
		foreach (Transform child in buttonArea.transform)
		{
			//子オブジェクトの表示ON
			child.gameObject.SetActive(true);
		}

		// The order matches ButtonLayout ordinals, from None to Large_3, because the array is
		// indexed by (int)buttons.
		GameObject[] layout = { 
		                      	panel.transform.Find("ButtonArea/None").gameObject,
								panel.transform.Find("ButtonArea/All").gameObject,
		                      	panel.transform.Find("ButtonArea/OKButton").gameObject,
		                      	panel.transform.Find("ButtonArea/YesNo").gameObject, 
		                      	panel.transform.Find("ButtonArea/Small_2").gameObject,
		                      	panel.transform.Find("ButtonArea/Middle_1").gameObject, 
		                      	panel.transform.Find("ButtonArea/Middle_2").gameObject, 
		                      	panel.transform.Find("ButtonArea/Middle_3").gameObject,
		                      	panel.transform.Find("ButtonArea/Large_1").gameObject, 
		                      	panel.transform.Find("ButtonArea/Large_2").gameObject, 
		                      	panel.transform.Find("ButtonArea/Large_3").gameObject,
		                      };
		GameObject[] label = { panel.transform.Find("ButtonArea/Labels/Button_1_Text").gameObject, panel.transform.Find("ButtonArea/Labels/Button_2_Text").gameObject, panel.transform.Find("ButtonArea/Labels/Button_3_Text").gameObject };
		String[] labelText = { button1Text, button2Text, button3Text };
		Color[] labelColor = { COLOR_MAP[(int)button1Color], COLOR_MAP[(int)button2Color], COLOR_MAP[(int)button3Color] };
		// The +1 turns a style into the digit used in sprite names. Gold (3) gives 4, so a sprite
		// name ending in 1 becomes the same name ending in 4.
		int[] style = { (int)button1Style + 1, (int)button2Style + 1, (int)button3Style + 1 };
		UIFont[] fontType = { uiFont[(int)button1FontType], uiFont[(int)button2FontType], uiFont[(int)button3FontType] };
		int[] fontSize = { button1Size, button2Size, button3Size };
		// 子オブジェクトを留めにする
		foreach (Transform child in buttonArea.transform)
		{
			if (child.gameObject.name == "AnchorRef" || child.gameObject.name == "Labels")
			{
				continue;
			}
			child.gameObject.SetActive(false);
		}

		//必要なレイアウトを表示
		layout[(int)buttons].SetActive(true);

		// Layouts with no case here (All, OK, YesNo) keep count 0, so none of the three text
		// labels is placed or shown.
		int count = 0;
		switch (buttons)
		{
			case ButtonLayout.None:
				count = 0;
				break;
			case ButtonLayout.Small_2:
			case ButtonLayout.Middle_2:
			case ButtonLayout.Large_2:
				count = 2;
				break;
			case ButtonLayout.Middle_1:
			case ButtonLayout.Large_1:
				count = 1;
				break;
			case ButtonLayout.Middle_3:
			case ButtonLayout.Large_3:
				count = 3;
				break;
		}

		//アンカーポイント設定
		for (int i = 0; i < 3; ++i)
		{
			if (i < count)
			{
				label[i].SetActive(true);

				string name = "Button_" + (i + 1);
				GameObject btn = layout[(int)buttons].transform.Find(name).gameObject;
				// Each label moves under its button and anchors to it, so the label follows the
				// button's position and size.
				label[i].transform.parent = btn.transform;

				// ボタンを見た目変える
				UISprite buttonUiSprite = btn.GetComponent<UISprite>();
				// Only the last character is replaced, so this assumes the sprite name ends in a
				// single style digit.
				buttonUiSprite.spriteName = buttonUiSprite.spriteName.Remove(buttonUiSprite.spriteName.Length - 1) + style[i];

				UIWidget bg = label[i].GetComponent<UIWidget>();
				bg.SetAnchor(btn);

				UILabel mName = label[i].GetComponent<UILabel>();
				mName.text = labelText[i];
				mName.color = labelColor[i];
				mName.bitmapFont = fontType[i];
				mName.fontSize = fontSize[i];
			}
			else
			{
				label[i].SetActive(false);
			}
		}

		// Runs last, after the button and label visibility is final, because the bounds it
		// measures depend on that visibility.
		resizeAnchorReference();
	}

	/// <summary>
	/// Searches only on the first call, so colliders added after that are never toggled.
	/// </summary>
	private void SetCollider()
	{
		if (null == listBoxCollider)
		{
			listBoxCollider = gameObject.GetComponentsInChildren<BoxCollider>(true);
		}
	}

	/// <summary>
	/// Walks the ButtonArea hierarchy depth-first with a stack. It takes the four corners of every
	/// active widget other than AnchorRef, in ButtonArea space, and gives AnchorRef their bounding
	/// box. For example, widgets spanning x -100 to 100 and y -30 to 30 give SetRect(-100, -30,
	/// 200, 60).
	/// </summary>
	private void resizeAnchorReference()
	{
		GameObject buttonArea = panel.transform.Find("ButtonArea").gameObject;
		UIWidget ancherRef = buttonArea.transform.Find("AnchorRef").GetComponent<UIWidget>();
		if (null == ancherRef || null == buttonArea)
		{
			return;
		}

		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, 0);
		Vector3 max = new Vector3(float.MinValue, float.MinValue, 0);
		Stack<Transform> trans = new Stack<Transform>();
		trans.Push(buttonArea.transform);
		while (trans.Count > 0)
		{
			Transform t = trans.Pop();
			foreach (Transform child in t)
			{
				if (child.gameObject.transform.childCount > 0)
				{
					trans.Push(child.gameObject.transform);
				}

				UIWidget w = child.GetComponent<UIWidget>();
				if (null == w || w == ancherRef || !w.gameObject.activeInHierarchy)
				{
					continue;
				}
				// Refreshes the anchors first so GetSides reflects the reparenting and anchoring
				// just done in CalcPopup.
				w.ResetAndUpdateAnchors();

				Vector3[] sides = w.GetSides(buttonArea.transform);

				for (int i = 0; i < 4; i++)
				{
					min.x = Mathf.Min(min.x, sides[i].x);
					min.y = Mathf.Min(min.y, sides[i].y);
					max.x = Mathf.Max(max.x, sides[i].x);
					max.y = Mathf.Max(max.y, sides[i].y);
				}
			}
		}
		//webplayerだとなぜかアンカーポイントがずれるため計算で調整
		ancherRef.SetRect(min.x, min.y, max.x - min.x, max.y - min.y);
	}

	// ボタンアクション
	public void OnBtnClose()
	{
		// Each button handler raises OnButton with its own ScriptPopupButton value, then closes
		// the popup if AutoClose is set.
		if (this.OnButton != null)
		{
			OnButton(ScriptPopupButton.Close);
		}
		AutoClosePopup();
	}

	public void OnBtnOK()
	{
		if (this.OnButton != null)
		{
			OnButton(ScriptPopupButton.Ok);
		}
		AutoClosePopup();
	}

	public void OnBtnYes()
	{
		if (this.OnButton != null)
		{
			OnButton(ScriptPopupButton.Yes);
		}
		AutoClosePopup();
	}

	public void OnBtnNo()
	{
		if (this.OnButton != null)
		{
			OnButton(ScriptPopupButton.No);
		}
		AutoClosePopup();
	}

	public void OnBtn1()
	{
		if (this.OnButton != null)
		{
			OnButton(ScriptPopupButton.Button_1);
		}
		AutoClosePopup();
	}

	public void OnBtn2()
	{
		if (this.OnButton != null)
		{
			OnButton(ScriptPopupButton.Button_2);
		}
		AutoClosePopup();
	}

	public void OnBtn3()
	{
		if (this.OnButton != null)
		{
			OnButton(ScriptPopupButton.Button_3);
		}
		AutoClosePopup();
	}

	/// <summary>
	/// Unlike the other handlers, this one only raises the event and never closes the popup.
	/// </summary>
	public void OnBtnAll()
	{
		if (this.OnButton != null)
		{
			OnButton(ScriptPopupButton.All);
		}
	}


	/// <summary>
	/// With AutoClose off, the popup stays open until the caller calls HidePopUp.
	/// </summary>
	private void AutoClosePopup()
	{
		if (autoClose)
		{
			HidePopUp();
		}
	}

	/// <summary>
	/// Cleared after the call so that a second close cannot run the same callbacks again.
	/// </summary>
	private void CloseCallBack()
	{
		if (OnClose != null)
		{
			OnClose();

			//重複を防ぐためにClose用コールバック削除
			OnClose = null;
		}
	}
}
