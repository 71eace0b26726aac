/*
 * Shows one story stage in the character window. SetStageData records the stage id, shows or hides
 * the change control and sets the sweet and ecstasy clear marks. The check and clear buttons open
 * the popups for that stage, and ChangeStage forwards to an optional callback.
 */
using UnityEngine;

public class CharacterWindowBoxController : MonoBehaviour
{
    public enum ClearStatus
    {
        off = 0,
        on,
    };

    public enum ClearType
    {
        Sweet = 0,
        Ecstasy= 1,
    };

    public delegate void OnChangeClickDelegate();

    /// <summary>
    /// Indexed by ClearType, so element 0 is the sweet mark and element 1 the ecstasy mark; each
    /// switches between states named off and on.
    /// </summary>
    public UIButtonSelector[] clearStatusBtn;
    public GameObject       changeStageObject;

    public ClearPopupController clearPopup;
    public StoryDetailPopupController detailPopup;

    int stageId;
    bool changeStageFlag;
    event OnChangeClickDelegate    onStageChangeEvent;

	public void Start()
	{
        changeStageFlag = false;
        onStageChangeEvent = null;
	}

    public void SetStageData(int id, int sweetClear, int ecstasyClear, bool change, OnChangeClickDelegate callback)
    {
        stageId = id;
        changeStageFlag = change;
        changeStageObject.SetActive(changeStageFlag);
        onStageChangeEvent = callback;

        clearStatusBtn[(int)ClearType.Sweet].SetAllDeActive();
        // Only a clear value of exactly 1 shows on; 0, 2 or any other value shows off.
        clearStatusBtn[(int)ClearType.Sweet].SetActive((sweetClear == 1) ? ClearStatus.on.ToString() : ClearStatus.off.ToString());

        clearStatusBtn[(int)ClearType.Ecstasy].SetAllDeActive();
        clearStatusBtn[(int)ClearType.Ecstasy].SetActive((ecstasyClear == 1) ? ClearStatus.on.ToString() : ClearStatus.off.ToString());
    }

    public void ChangeStage()
    {
        // Does nothing unless the stage was set up as changeable and a callback was given.
        if(changeStageFlag)
        {
            if( onStageChangeEvent != null)
            {
                onStageChangeEvent();
            }
        }
    }

    public void OnCheckBtn()
    {
        if (detailPopup != null)
        {
            detailPopup.SetStageId(stageId);
            detailPopup.Open();
        }
    }

    public void OnClearBtn()
    {
        if (clearPopup != null)
        {
            clearPopup.SetStageId(stageId);
            clearPopup.Open();
        }
    }
}
