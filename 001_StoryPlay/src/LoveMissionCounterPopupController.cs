/// <summary>
/// A popup for choosing how many diamonds to spend on love points. Set fills the texts, resets the
/// embedded counter to 0 with the diamond count as its maximum, and switches the buttons. Update
/// redraws the before-and-after preview whenever the counter's value changes. Button 1 reports the
/// chosen amount through counterAction, and the other buttons report 0.
/// </summary>
public class LoveMissionCounterPopupController : CommonPopupBaseControllr {

	public System.Action<ScriptPopupButton , int> counterAction;
	public UITexture iconTexture ;
	public UILabel upText;
	public UILabel bodyText;
	public UIButtonSelector plusSelecter;
	public UIButtonSelector minusSelecter;
	public UIButtonSelector loveUpSelecter;

	private CounterController _counterContr;

	int diaToLove;
	int nowLove;
	int nowDia;

	int preNum;

	void Awake(){
		_counterContr             = this.gameObject.GetComponentInChildren<CounterController>();

		base.Awake ();
	}

	protected override void Update(){
		base.Update ();

		int num = _counterContr.getCurrentValue ();

		if (num != preNum) {
			// Example: with diaToLove 10, nowLove 50, nowDia 3 and a count of 2, the preview shows
			// love 50 ⇒ 70 and diamonds 3 ⇒ 1. A count of 0 shows the plain values.
			setBodyText (nowLove,nowLove + diaToLove * num,nowDia,nowDia - num);
			preNum = num;
		}
	}

	public void Set(System.Action<ScriptPopupButton , int> act, int reNum, int diaToLoveP,int nowLoveP,int nowDiamond){
	
		diaToLove = diaToLoveP; nowLove = nowLoveP; nowDia = nowDiamond;
		counterAction = act;

		BodyLabel.text = string.Format("[000000]ミッションクリアまで\nあと[E20065]{0}[-][-]",reNum);

		_counterContr.unitStr       = string.Empty;

		_counterContr.setCurrentValue (0);
		_counterContr.setMaxValue (nowDia);

		_counterContr.subValue = 1;

		upText.text = string.Format("[000000]※ダイヤ一個で[E20065]ラブ度{0}[-]アップします[-]",diaToLove);

		bodyText.text = string.Format("[000000]ラブ度：[E20065]{0}[-]\n[000000]所持ダイヤ：[E20065]{1}[-]",nowLove,nowDia);

		// The same key goes to all three selectors: off when there are no diamonds, on otherwise.
		string trg = nowDia <= 0 ? "off" : "on";

		plusSelecter.SetAllDeActive ();
		minusSelecter.SetAllDeActive ();
		loveUpSelecter.SetAllDeActive ();
		plusSelecter.SetActive (trg); 
		minusSelecter.SetActive (trg); 
		loveUpSelecter.SetActive (trg); 
	}

	void setBodyText(int nowLove , int nextLove , int nowDia , int nextDia){
		if (nowDia == nextDia) {
			
			bodyText.text = string.Format("[000000]ラブ度：[E20065]{0}[-]\n[000000]所持ダイヤ：[E20065]{1}[-]",nowLove ,nowDia);

		} else {
			
			bodyText.text = string.Format("[000000]ラブ度：[E20065]{0} ⇒ {1}[-]\n[000000]所持ダイヤ：[E20065]{2} ⇒ {3}[-]",nowLove, nextLove ,nowDia ,nextDia);
		}
	}



	#region << pop up base >>

	public override void OnBtn1Button ()
	{
		int num = _counterContr.getCurrentValue ();

		// counterAction must have been set by Set before any button is pressed.
		counterAction.Invoke (ScriptPopupButton.Button_1 , num);

		Close ();
	}

	public override void OnBtn2Button ()
	{
		counterAction.Invoke (ScriptPopupButton.Button_2 , 0);
		Close ();
	}

	public override void OnBtn3Button ()
	{
		counterAction.Invoke (ScriptPopupButton.Button_3 , 0);
		Close ();
	}

	public override void OnCrossButton ()
	{
		counterAction.Invoke (ScriptPopupButton.Close , 0);
		Close ();
	}

	#endregion
}
