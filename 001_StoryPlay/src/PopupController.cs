/*
 * Builds an NGUI popup from inspector fields and passes its button clicks on as events. Awake
 * finds the PopupPanel child and runs OnValidate, which Unity also calls in the editor when a
 * field changes, and [ExecuteInEditMode] makes those edits visible in the scene. OnValidate picks
 * the background sprite for the size, sets the title and body text and colors, toggles the icon
 * and close button, and shows one button layout, restyling and labelling its buttons. It then
 * calls resizeAnchorReference, which fits AnchorRef around the visible button widgets. The OnBtn
 * methods raise OnButton with the matching PopupButton value.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PopupController : MonoBehaviour
{
	public enum PopupSize
	{
		Large,
		Middle,
		Small
	}

	public enum ButtonLayout
	{
		OK,
		YesNo,
		Small_2,
		Middle_1,
		Middle_2,
		Middle_3,
		Large_1,
		Large_2,
		Large_3
	}

	public enum TextColor
	{
		Black,
		White,
		Positive,
		Negative
	}

	public enum ButtonStyle
	{
		DarkPink,
		LightPink,
		Black,
		Gold,
		White
	}

	public PopupSize size;

	public TextColor titleColor;
	public bool showIcon = true;
	public bool showCloseButton = true;
	public string titleText = "Title";
	[Multiline]
	public string bodyText;
	public TextColor bodyColor;
	public ButtonLayout buttons;
	
	public string button1Text;
	public TextColor button1Color;
	public ButtonStyle button1Style;
	public string button2Text;
	public TextColor button2Color;
	public ButtonStyle button2Style = ButtonStyle.Black;
	public string button3Text;
	public TextColor button3Color;
	public ButtonStyle button3Style = ButtonStyle.Black;



	private GameObject panel;
	/// <summary>
	/// Indexed by (int)TextColor, so the four entries must stay in the order Black, White,
	/// Positive, Negative; a TextColor with no matching entry throws IndexOutOfRangeException in
	/// OnValidate.
	/// </summary>
	private readonly Color[] COLOR_MAP = {
		new Color(0,0,0,1),
		new Color(1,1,1,1),
		new Color(0.886f,0,0.396f, 1),
		new Color(0,0.267f,0.705f, 1)
	};

	public event PopupButtonHandler OnButton;

	// Use this for initialization
	void Awake ()
	{
		panel = transform.Find("PopupPanel").gameObject;
		OnValidate();
	}

	void Update ()
	{
	}

    void OnValidate()
    {
        // OnValidate can run in the editor before Awake has set panel, and every lookup below goes
        // through panel, so it stops here until then.
        if (!gameObject.activeInHierarchy || panel == null)
        {
            return;
        }
		//size
		GameObject Background = panel.transform.FindChild ("Background").gameObject;
		UISprite backgroundSprite = Background.GetComponent<UISprite> ();
		switch (size) {
		case PopupSize.Large:
			backgroundSprite.spriteName = "BtnPopUpBig";
			break;
		case PopupSize.Middle:
			backgroundSprite.spriteName = "BtnPopUpMiddle";
			break;
		case PopupSize.Small:
			backgroundSprite.spriteName = "BtnPopUpsmall";
			break;
		default:
			break;
		}
		UIWidget backgroundWidget = Background.GetComponent<UIWidget>();
		// Resizes the background to the native size of the chosen sprite, so changing size also
		// changes the panel's dimensions.
		backgroundSprite.MakePixelPerfect();


		UILabel titleLabel = panel.transform.Find ("TitleLabel").GetComponent <UILabel>();
		titleLabel.text = titleText;
		titleLabel.color = COLOR_MAP [(int)titleColor];

		UILabel bodyLabel = panel.transform.Find ("BodyLabel").GetComponent <UILabel>();
		bodyLabel.text = bodyText;
		bodyLabel.color = COLOR_MAP [(int)bodyColor];

		// With the icon shown, the title's anchors move down from -68/-102 to -139/-173.
		if (showIcon) {
			panel.transform.Find ("WarningIcon").gameObject.SetActive (true);
			titleLabel.topAnchor.absolute = -139;
			titleLabel.bottomAnchor.absolute = -173;
		} else {
			panel.transform.Find ("WarningIcon").gameObject.SetActive (false);
			titleLabel.topAnchor.absolute = -68;
			titleLabel.bottomAnchor.absolute = -102;
		}
		panel.transform.Find ("CloseButton").gameObject.SetActive (showCloseButton);
		//button
		GameObject ButtonArea = panel.transform.Find ("ButtonArea").gameObject;
		foreach (Transform child in ButtonArea.transform) {
			child.gameObject.SetActive (true);
		}
		// The order must match ButtonLayout, since the array is indexed by (int)buttons.
		GameObject[] Layouts = new GameObject[]{
			panel.transform.Find ("ButtonArea/OKButton").gameObject,
			panel.transform.Find ("ButtonArea/YesNo").gameObject,
					panel.transform.Find ("ButtonArea/Small_2").gameObject,
					panel.transform.Find ("ButtonArea/Middle_1").gameObject,
					panel.transform.Find ("ButtonArea/Middle_2").gameObject,
					panel.transform.Find ("ButtonArea/Middle_3").gameObject,
					panel.transform.Find ("ButtonArea/Large_1").gameObject,
					panel.transform.Find ("ButtonArea/Large_2").gameObject,
					panel.transform.Find ("ButtonArea/Large_3").gameObject
				};
				// The three text labels are shared by all layouts and are re-anchored below onto
				// whichever layout is active.
				GameObject[] labels = new GameObject[]{
			panel.transform.Find ("ButtonArea/Labels/Button_1_Text").gameObject,
					panel.transform.Find ("ButtonArea/Labels/Button_2_Text").gameObject,
					panel.transform.Find ("ButtonArea/Labels/Button_3_Text").gameObject
				};
				string[] texts = new string[]{ button1Text, button2Text, button3Text};
				Color[] colors = new Color[]{ COLOR_MAP [(int)button1Color], COLOR_MAP [(int)button2Color], COLOR_MAP [(int)button3Color] };
				// Styles become 1-based here: DarkPink is 1 and White is 5.
				int[] styles = new int[]{ (int)button1Style + 1, (int)button2Style + 1, (int)button3Style + 1 };
				// Turns off every layout, leaving AnchorRef and Labels active, so that only the
				// layout chosen next is visible.
				foreach (Transform child in ButtonArea.transform) {
						if (child.gameObject.name == "AnchorRef" || child.gameObject.name == "Labels") {
							continue;
						}
			child.gameObject.SetActive (false);
				}
			Layouts [(int)buttons].SetActive (true);
				// OK and YesNo fall to the default and keep btnCount 0, so all three shared labels
				// are hidden and none of those buttons is restyled.
				int btnCount = 0;
				switch (buttons) {
				case ButtonLayout.Middle_1:
				case ButtonLayout.Large_1:
					btnCount = 1;
					break;
				case ButtonLayout.Small_2:
				case ButtonLayout.Middle_2:
				case ButtonLayout.Large_2:
					btnCount = 2;
					break;
				case ButtonLayout.Middle_3:
				case ButtonLayout.Large_3:
					btnCount = 3;
					break;
				default:
					break;
				}
				for (int i = 0; i < 3; i++) {
					if (i >= btnCount) {
			labels [i].SetActive (false);
					} else {
			labels [i].SetActive (true);
			string btnName = "Button_" + (i + 1);
			GameObject go = Layouts [(int)buttons].transform.Find (btnName).gameObject;
			UISprite btnSprite = go.GetComponent <UISprite>();
			// Replaces the last character of the sprite name with the style number; for example, a
			// name ending in "1" ends in "4" when the style is Gold. Every button sprite name must
			// therefore end in a one-character style suffix.
			btnSprite.spriteName = btnSprite.spriteName.Remove(btnSprite.spriteName.Length - 1) + styles[i];

			UIWidget btnLabelWidget = labels [i].GetComponent <UIWidget>();
			// Anchors the shared label to this button so that it follows the button's position and
			// size.
			btnLabelWidget.SetAnchor (go);
			UILabel btnlabel = labels [i].GetComponent <UILabel> ();
			btnlabel.text = texts [i];
			btnlabel.color = colors [i];
							
		}
				}
		resizeAnchorReference ();
	}
	/// <summary>
	/// Walks the whole ButtonArea subtree with an explicit stack and grows a box over every active
	/// widget except AnchorRef, in ButtonArea's local space. It then sets AnchorRef's rect to that
	/// box.
	/// </summary>
	void resizeAnchorReference() {

		GameObject buttons = panel.transform.Find ("ButtonArea").gameObject;

		UIWidget reference = buttons.transform.Find("AnchorRef").GetComponent<UIWidget> ();
		if (reference == null || buttons == null) {
			return;
		}
		Vector3 min = new Vector3 (float.MaxValue, float.MaxValue, 0);
		Vector3 max = new Vector3 (float.MinValue, float.MinValue, 0);
		Stack<Transform> stack = new Stack<Transform>();
		stack.Push (buttons.transform);
		while (stack.Count > 0) {
			Transform parent = stack.Pop ();
			foreach (Transform child in parent) {
				// Children are pushed before the widget check, so the subtrees of non-widget
				// objects are still searched; inactive widgets are then skipped through
				// activeInHierarchy.
				if (child.gameObject.transform.childCount > 0) {
					stack.Push (child.gameObject.transform);
				}
				UIWidget widget = child.GetComponent<UIWidget> ();
				if (widget == null || widget == reference || !widget.gameObject.activeInHierarchy) {
					continue;
				}

				// GetSides gives the four side points relative to ButtonArea, and their minimum
				// and maximum give the widget's extent.
				Vector3 [] sides = widget.GetSides (buttons.transform);
				for (int i = 0; i < 4; i++) {
					min.x = Mathf.Min(min.x, sides[i].x);
					min.y = Mathf.Min(min.y, sides[i].y);
					max.x = Mathf.Max(max.x, sides[i].x);
					max.y = Mathf.Max(max.y, sides[i].y);
				}
			}
		}
		reference.SetRect (min.x, min.y, max.x - min.x, max.y - min.y);
	}

	// Button click events
	// Close button
	public void OnBtnClose() {
		// Raises Close first and then hides the popup, which requires a Popup3DAnimator on the
		// same GameObject.
		if (OnButton != null) {
			OnButton(PopupButton.Close);
		}
		gameObject.GetComponent<Popup3DAnimator> ().hidePopup ();
	}
	/// <summary>
	/// The other buttons only raise OnButton and leave the popup open. When nothing is subscribed,
	/// nothing happens.
	/// </summary>
	public void OnBtnOK() {
		if (OnButton != null) {
			OnButton(PopupButton.Ok);
		}
	}
	public void OnBtnYes() {
		if (OnButton != null) {
			OnButton(PopupButton.Yes);
		}
	}
	public void OnBtnNo() {
		if (OnButton != null) {
			OnButton(PopupButton.No);
		}
	}
	public void OnBtn1() {
		if (OnButton != null) {
			OnButton(PopupButton.Button_1);
		}
	}
	public void OnBtn2() {
		if (OnButton != null) {
			OnButton(PopupButton.Button_2);
		}
	}
	public void OnBtn3() {
		if (OnButton != null) {
			OnButton(PopupButton.Button_3);
		}
	}
}
