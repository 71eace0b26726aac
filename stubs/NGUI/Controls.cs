// Stand-in for NGUI's input controls and camera (UIButton, UIEventTrigger, UIInput, UIProgressBar, UISlider, UIScrollBar, UIPopupList, UICamera); plain, for running the game's scripts without the UI kit.
// A click (the OnClick message, sent by the engine stand-in or a test) runs the control's onClick delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public GameObject tweenTarget;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	public bool isEnabled { get; set; } = true;

	internal override void ResetForClone(GameObject owner)
	{
		base.ResetForClone(owner);
		onClick = EventDelegate.CopyList(onClick);
	}

	void OnClick()
	{
		if (!enabled || !isEnabled) return;
		UIButton previous = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = previous; }
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	internal override void ResetForClone(GameObject owner)
	{
		base.ResetForClone(owner);
		onClick = EventDelegate.CopyList(onClick);
	}

	void OnClick() { if (enabled) EventDelegate.Execute(onClick); }
}

public class UIInput : MonoBehaviour
{
	public string value { get; set; } = "";
	public string defaultText { get; set; } = "";
}

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft }

	public static UIProgressBar current;

	public FillDirection fillDirection;
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;

	public float value { get; set; }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar { }

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public string value { get; set; }
}

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }
	public enum ClickNotification { None, Always }

	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static Vector3 lastWorldPosition;
}
