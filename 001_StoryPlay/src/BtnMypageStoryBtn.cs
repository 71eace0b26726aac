/*
 * Keeps one of the UIButtonSelector's buttons active, indexed by EMypageStoryBtn; the selector is
 * expected to hold exactly Num buttons.
 */
using UnityEngine;

public class BtnMypageStoryBtn : MonoBehaviour
{
    public enum EMypageStoryBtn
    {
        Story,
        Lovemission,
        Avatarmission,

        Select,

        /// <summary>
        /// Count of the real values; Start checks the selector's button count against it.
        /// </summary>
        Num
    }

    UIButtonSelector btn;
    EMypageStoryBtn eCurrent = EMypageStoryBtn.Story;

	void Start () {
        btn = GetComponent<UIButtonSelector>();
        Utility.ASSERT_MESS(btn != null && btn.GetCount() == (int)EMypageStoryBtn.Num, "InValid Param");
        btn.SetAllDeActive();
	}


	void Update () {
	
	}


    public EMypageStoryBtn GetCurrentBtn()
    {
        return eCurrent;
    }

    public void SetBtnOn(EMypageStoryBtn eBtnId)
    {
        int id = (int)eBtnId;
        // An id out of range leaves both the buttons and eCurrent unchanged.
        if (id < btn.GetCount())
        {
            // Turns off the previous choice first so only one stays on; Start has turned all of
            // them off, and eCurrent begins as Story.
            SetBtnOff(eCurrent);
            
            eCurrent = eBtnId;

            btn.SetActive(id);
        }
    }

    void SetBtnOff(EMypageStoryBtn eBtnId)
    {
        int id = (int)eBtnId;
        if (id < btn.GetCount())
        {
            btn.SetDeActive(id);
        }
    }
}
