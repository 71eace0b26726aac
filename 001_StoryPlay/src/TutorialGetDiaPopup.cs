/*
 * A popup that queues the "/tutorial/flow/give_dia" pre-request on an ApiRequest and ignores its
 * OK button until SetStateDone is called; the OK tap then fires defaultAction with Ok and hides
 * the popup through Popup3DAnimator.
 */
using UnityEngine;

public class TutorialGetDiaPopup : UnitBehaviour
{
	private enum EState
	{
		eWaitRequest,
		eShowOkButton,
	}
	private EState nowState;

	public System.Action<ScriptPopupButton> defaultAction;

	// カスタム
	private Popup3DAnimator anim;

	// Use this for initialization
	void Start ()
	{
		anim = gameObject.GetComponent<Popup3DAnimator>();
	}

	public void Show(ApiRequest request)
	{
		request.AddPreRequest("/tutorial/flow/give_dia");
		nowState = EState.eWaitRequest;
	}

	public void SetStateDone()
	{
		nowState = EState.eShowOkButton;
	}

	public virtual void Close()
	{
		anim.hidePopup();
	}

	public virtual void OnOkButton()
	{
		if(nowState == EState.eShowOkButton)
		{
			// Dropping back to the waiting state means a second tap before the popup is gone does
			// nothing.
			nowState = EState.eWaitRequest;
			if(defaultAction != null)
				defaultAction(ScriptPopupButton.Ok);
			Close();
		}
	}
}
