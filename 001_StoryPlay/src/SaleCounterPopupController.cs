/*
 * A popup that picks a quantity with the embedded counter and reports it to counterAction when Yes
 * is pressed.
 */
using UnityEngine;

public class SaleCounterPopupController : CommonPopupBaseControllr {

	public System.Action<ScriptPopupButton , int> counterAction;
	public UITexture iconTexture ;

	private CounterController _counterContr;

	protected override void Start ()
	{
		_counterContr             = this.gameObject.GetComponentInChildren<CounterController>();

		base.Start ();
	}

	protected override void Update(){
		base.Update ();
	}

	public void Set(System.Action<ScriptPopupButton , int> act, string title, int nowNum , string body , Texture texture){

		counterAction = act;

		TitleLabel.text = title;
		BodyLabel.text = body;

		_counterContr.unitStr       = string.Empty;
		// maxValue is assigned directly, so the counter's total label keeps the text formatted in
		// its Awake. The value 0 is set first and is accepted under any non-negative maximum.
		_counterContr.currentValue  = 0;
		_counterContr.maxValue      = nowNum;
		_counterContr.subValue      = 1;

		iconTexture.mainTexture     = texture;
		iconTexture.enabled         = true;
	}

	#region << pop up base >>

	public override void OnYesButton ()
	{
		int num = _counterContr.getCurrentValue ();

		counterAction.Invoke (ScriptPopupButton.Yes , num);
		Close ();
	}

	#endregion
}
