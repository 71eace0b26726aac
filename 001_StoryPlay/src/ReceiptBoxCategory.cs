/*
 * Shows one category tab button per ReceiptBoxItem.ECategory value, keeps at most one of them in
 * the On state, and tells subscribers which category was picked. Each tab callback turns the
 * previously current button Off and the chosen one On, stores the category, then raises
 * OnCategoryBtnEvent with it.
 */
using UnityEngine;

public class ReceiptBoxCategory : MonoBehaviour {

	/// <summary>
	/// Indexed by the integer value of ECategory, so element 0 is the All tab; Start asserts there
	/// is one entry per category.
	/// </summary>
	public UIButtonSelector[] btn;
	public delegate void OnCategoryBtnDelegate(ReceiptBoxItem.ECategory category);
	public event OnCategoryBtnDelegate OnCategoryBtnEvent;

	enum EBtnType
	{
		On,
		Off,
	}
	/// <summary>
	/// Defaults to All, the first enum value, so the first SetBtnOn turns the All button Off before
	/// lighting its own button.
	/// </summary>
	private ReceiptBoxItem.ECategory eCurrent;

	public ReceiptBoxItem.ECategory CurrentCategory{
		set{
			eCurrent = value;
		}
		get{
			return eCurrent;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {
		Utility.ASSERT_MESS(btn.Length == (int)ReceiptBoxItem.ECategory.Num,"InValid Param");
		SetAllDeactiveBtn();
	}

	/// <summary>
	/// BtnをすべてOFFにする
	/// </summary>
	public void SetAllDeactiveBtn()
	{
		foreach(UIButtonSelector b in btn){
			// Clearing every state first leaves Off as the only active state; On and Off reach the
			// selector as their enum member names.
			b.SetAllDeActive();
			b.SetActive(EBtnType.Off.ToString());
		}
	}

	/// <summary>
	/// 指定のBtnを各部選択状態にする
	/// </summary>
	/// <param name="eBtnId">指定Btn</param>
	public void SetBtnOn(ReceiptBoxItem.ECategory eBtnId){
		int btnId = (int)eBtnId;
		if (btnId >= btn.Length){
			return;
		}
		// Turning the old button Off before eCurrent changes keeps at most one tab On; ids at or
		// past the array length return early and change nothing.
		SetBtnOff(eCurrent);
		eCurrent = eBtnId;
		btn[btnId].SetDeActive(EBtnType.Off.ToString());
		btn[btnId].SetActive(EBtnType.On.ToString());
	}

	/// <summary>
	/// 指定のBtnを各部即時状態にする
	/// </summary>
	/// <param name="eBtnId">指定Btn</param>
	private void SetBtnOff(ReceiptBoxItem.ECategory eBtnId){
		int btnId = (int)eBtnId;
		if (btnId >= btn.Length){
			return;
		}
		btn[btnId].SetDeActive(EBtnType.On.ToString());
		btn[btnId].SetActive(EBtnType.Off.ToString());
	}



	//CALLBACK
	#region onBtn

	public void OnCategoryAllOnBtn(){
		SetBtnOn(ReceiptBoxItem.ECategory.All);
		CurrentCategory = ReceiptBoxItem.ECategory.All;
		if (OnCategoryBtnEvent != null){
			OnCategoryBtnEvent(CurrentCategory);
		}
	}

	public void OnCategoryDiaOnBtn(){
		SetBtnOn(ReceiptBoxItem.ECategory.Dia);
		CurrentCategory = ReceiptBoxItem.ECategory.Dia;
		if (OnCategoryBtnEvent != null){
			OnCategoryBtnEvent(CurrentCategory);
		}
	}
	
	public void OnCategoryItemOnBtn(){
		SetBtnOn(ReceiptBoxItem.ECategory.Item);
		CurrentCategory = ReceiptBoxItem.ECategory.Item;
		if (OnCategoryBtnEvent != null){
			OnCategoryBtnEvent(CurrentCategory);
		}
	}
	
	public void OnCategoryAvatarOnBtn(){
		SetBtnOn(ReceiptBoxItem.ECategory.Avatar);
		CurrentCategory = ReceiptBoxItem.ECategory.Avatar;
		if (OnCategoryBtnEvent != null){
			OnCategoryBtnEvent(CurrentCategory);
		}
	}
	
	public void OnCategoryInteriorOnBtn(){
		SetBtnOn(ReceiptBoxItem.ECategory.Interior);
		CurrentCategory = ReceiptBoxItem.ECategory.Interior;
		if (OnCategoryBtnEvent != null){
			OnCategoryBtnEvent(CurrentCategory);
		}
	}
	#endregion
}
