/*
 * Tracks which story button is highlighted, using the Fes1stMyPageButtonSelector on the same
 * object, and turns the previous button off before highlighting a new one. Start requires exactly
 * Num entries and turns all of them off. eCurrent starts as Story.
 */
using UnityEngine;

public class Fes1stMyPageStoryBtn : MonoBehaviour {
	private Fes1stMyPageButtonSelector btn;
	private EMypageStoryBtn eCurrent;

	public enum EMypageStoryBtn : int
	{
		Story = 0,
		Lovemission,
		Avatarmission,
		Select,
		Prologue,
		Ending,
		NoSelectCharacter,
		/// <summary>
		/// Num is the number of buttons, not a button itself.
		/// </summary>
		Num
	};
	// Use this for initialization
	private void Start () {
		btn = this.GetComponent<Fes1stMyPageButtonSelector>();
		Utility.ASSERT_MESS(btn != null && btn.GetCount() == (int)EMypageStoryBtn.Num, "InValid Param");
		btn.SetAllDeActive();
	}
	
	// Update is called once per frame
	private void Update () {
	
	}

	public EMypageStoryBtn GetCurrentBtn()
	{
		return eCurrent;
	}

	public void SetBtnOn(EMypageStoryBtn eBtnId)
	{
		int nIndex = (int)eBtnId;
		// Indices at or beyond the selector's count are ignored, so the current button stays
		// unchanged.
		if(nIndex < btn.GetCount())
		{
			SetBtnOff(eCurrent);
			eCurrent = eBtnId;
			btn.SetActive(nIndex);
		}
	}

	private void SetBtnOff(EMypageStoryBtn eBtnId)
	{
		int nIndex = (int)eBtnId;
		if(nIndex < btn.GetCount())
		{
			btn.SetDeActive(nIndex);
		}
	}
}
