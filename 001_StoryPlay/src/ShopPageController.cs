/*
 * Drives a pager: SetPage shows or hides the left and right buttons and writes the page label, and
 * the two button handlers forward clicks to whatever subscribed to OnLeftBtnEvent or
 * OnRightBtnEvent.
 */
using UnityEngine;

public class ShopPageController : MonoBehaviour
{
    public delegate void OnRightBtnDelegate();
    public delegate void OnLeftBtnDelegate();

    public GameObject leftPageBtn;
    public GameObject rightPageBtn;
    public UILabel pageText;


    public event OnRightBtnDelegate OnRightBtnEvent;
    public event OnLeftBtnDelegate OnLeftBtnEvent;

    public void ShowPageBtn()
    {
        leftPageBtn.SetActive(true);
        rightPageBtn.SetActive(true);
        pageText.enabled = true;
    }
    public void HidePageBtn()
    {
        HideLeftPageBtn();
        HideRightPageBtn();
        pageText.enabled = false;
    }
    public void HideLeftPageBtn()
    {
        leftPageBtn.SetActive(false);
    }
    public void HideRightPageBtn()
    {
        rightPageBtn.SetActive(false);
    }

    /// <summary>
    /// now and pageMax are zero-based; e.g. now 0 with pageMax 2 hides left and shows "1/3", and
    /// pageMax 0 hides both and shows "1/1".
    /// </summary>
    public void SetPage(int now, int pageMax)
    {
        Utility.ASSERT((now >= 0));

        ShowPageBtn();

        //0~で初期化されていることが前提。
        if (now == 0)
        {
            HideLeftPageBtn();
        }
        if (now == pageMax)
        {
            HideRightPageBtn();
        }

        pageText.text = string.Format("{0}/{1}", now + 1, pageMax + 1);
    }

    public void OnPageLeftBtn()
    {
        if (OnLeftBtnEvent != null)
        {
            OnLeftBtnEvent();
        }
    }

    public void OnPageRightBtn()
    {
        if (OnRightBtnEvent != null)
        {
            OnRightBtnEvent();
        }
    }
}
