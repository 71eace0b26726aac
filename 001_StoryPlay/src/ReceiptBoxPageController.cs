/*
 * Shows the page arrows and page label for the receipt box list and forwards arrow presses as
 * parameterless events.
 */
using UnityEngine;

public class ReceiptBoxPageController : MonoBehaviour {

	public GameObject leftPageBtn;
	public GameObject rightPageBtn;
	public UILabel pageText;

	public delegate void OnRightBtnDelegate();
	public event OnRightBtnDelegate OnRightBtnEvent;
	public delegate void OnLeftBtnDelegate();
	public event OnLeftBtnDelegate OnLeftBtnEvent;

	/// <summary>
	/// ページュボタン表示
	/// </summary>
	public void ShowPageBtn ()
	{
		leftPageBtn.SetActive(true);
		rightPageBtn.SetActive(true);
		pageText.enabled = true;
	}

	/// <summary>
	/// ページュボタン非表示
	/// </summary>
	public void HidePageBtn ()
	{
		HideLeftPageBtn();
		HideRightPageBtn();
		// The label is hidden through its enabled flag, while the arrows are deactivated as
		// GameObjects.
		pageText.enabled = false;
	}

	/// <summary>
	/// 左ページング非表示
	/// </summary>
	public void HideLeftPageBtn ()
	{
		leftPageBtn.SetActive(false);
	}

	/// <summary>
	/// 右ページング非表示
	/// </summary>
	public void HideRightPageBtn ()
	{
		rightPageBtn.SetActive(false);
	}

	/// <summary>
	/// ページ数を設定
	/// </summary>
	/// <param name="now">nowページ</param>
	/// <param name="pageMax">最大ページ</param>
	public void SetPage(int now, int pageMax)
	{
		// now is zero-based and shown one higher: now 0 with pageMax 3 reads 1/3.
		Utility.ASSERT(now >= 0);
		// This re-shows both arrows, so a caller that wants one end hidden calls HideLeftPageBtn
		// or HideRightPageBtn after SetPage.
		ShowPageBtn();
		pageText.text = string.Format("{0}/{1}", now+1, pageMax);
	}

	//CALLBACK
	#region βProgramming
	public void OnPageLeftBtn(){
		if (OnLeftBtnEvent != null){
			OnLeftBtnEvent();
		}
	}
	
	public void OnPageRightBtn(){
		if (OnRightBtnEvent != null){
			OnRightBtnEvent();
		}
	}
	#endregion
}
