/*
 * Tracks the selected shop tab and drives its buttons, with each UIButtonSelector in btn indexed
 * by EShopCategory. Start asserts there is one button per category and turns them all Off. Each
 * category handler switches the previous button Off and the chosen one On, records the choice as
 * current, and raises OnCategoryBtnEvent so listeners can show that category.
 */
using UnityEngine;

/// <summary>
/// ショップのカテゴリの種類。
/// </summary>
public enum EShopCategory
{
	Top = 0,
	Dia = 1,
	Item = 2,
	Avatar = 3,
	Stamp = 4,

	Max,
};

/// <summary>
/// ショップのカテゴリ制御用クラス
/// </summary>
public class ShopCategory : MonoBehaviour
{
#region 定数
	/// <summary>
	/// The member names "On" and "Off" are used as UIButtonSelector state names.
	/// </summary>
	private enum EBtnType
	{
		On = 0,
		Off,
	}

	public UIButtonSelector[] btn;

#endregion

#region メンバ変数
	/// <summary>
	/// This defaults to Top (0) before any tab is chosen.
	/// </summary>
	private EShopCategory eCurrent;
#endregion

#region メソッド
	public event OnCategoryBtnDelegate OnCategoryBtnEvent;
	public delegate void OnCategoryBtnDelegate(EShopCategory category);

	public EShopCategory CurrentCategory
	{
		get { return eCurrent; }
		set { eCurrent = value; }
	}

	private void Start()
	{
		Utility.ASSERT_MESS(btn.Length == (int)(EShopCategory.Max), "InValid Param");
		SetAllDeactiveBtn();
	}

	public void SetAllDeactiveBtn()
	{
		foreach (UIButtonSelector btn in this.btn)
		{
			btn.SetAllDeActive();
			btn.SetActive(EBtnType.Off.ToString());
		}
	}

	public void SetBtnOn(EShopCategory eBtnId)
	{
		int nIndex = (int)eBtnId;
		// Only the upper bound is checked. An index past the array leaves the buttons and the
		// current category unchanged.
		if (nIndex < btn.Length)
		{
			// The previous button is turned off first so that only one stays On. On the first
			// call, eCurrent is still Top.
			SetBtnOff(eCurrent);
			eCurrent = eBtnId;
			btn[nIndex].SetDeActive(EBtnType.Off.ToString());
			btn[nIndex].SetActive(EBtnType.On.ToString());
		}
	}

	private void SetBtnOff(EShopCategory eBtnId)
	{
		int nIndex = (int)eBtnId;
		if (nIndex < btn.Length)
		{
			btn[nIndex].SetDeActive(EBtnType.On.ToString());
			btn[nIndex].SetActive(EBtnType.Off.ToString());
		}
	}

	public void OnCategoryTopOnBtn()
	{
		SetBtnOn(EShopCategory.Top);
		// The current category is stored here as well, so it is recorded even if SetBtnOn skipped
		// an index past the button array.
		CurrentCategory = EShopCategory.Top;
		if (OnCategoryBtnEvent != null)
		{
			OnCategoryBtnEvent(CurrentCategory);
		}
	}
	public void OnCategoryDiaOnBtn()
	{
		SetBtnOn(EShopCategory.Dia);
		CurrentCategory = EShopCategory.Dia;
		if (OnCategoryBtnEvent != null)
		{
			OnCategoryBtnEvent(CurrentCategory);
		}
	}

	public void OnCategoryItemOnBtn()
	{
		SetBtnOn(EShopCategory.Item);
		CurrentCategory = EShopCategory.Item;
		if (OnCategoryBtnEvent != null)
		{
			OnCategoryBtnEvent(CurrentCategory);
		}
	}

	public void OnCategoryAvatarOnBtn()
	{
		SetBtnOn(EShopCategory.Avatar);
		CurrentCategory = EShopCategory.Avatar;
		if (OnCategoryBtnEvent != null)
		{
			OnCategoryBtnEvent(CurrentCategory);
		}
	}

	public void OnCategoryStampOnBtn()
	{
		SetBtnOn(EShopCategory.Stamp);
		CurrentCategory = EShopCategory.Stamp;
		if (OnCategoryBtnEvent != null)
		{
			OnCategoryBtnEvent(CurrentCategory);
		}
	}

#endregion
}
