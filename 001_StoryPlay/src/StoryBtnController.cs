/*
 * Represents one story button on the story load map. It swaps between its on and off objects to
 * show whether the story is reached, and it keeps the name and detail text that
 * StoryMapBtnRootController assigns. When tapped, it builds a small popup showing that text and
 * attaches it under the scene's PopupRoot object. While an earlier popup instance still exists, a
 * tap creates nothing.
 */
using UnityEngine;

public class StoryBtnController : MonoBehaviour
{
    public GameObject onBtn;
    public GameObject offBtn;

    public UISimpleAnimation uiSimpleAnime;

    private GameObject popupInstance;

    /// <summary>
    /// StoryMapBtnRootController compares story and eType, through StoryId and BranchType, against
    /// each route entry to find this button.
    /// </summary>
    public int story;
    public StoryLoadMapData.EBranchType eType;

    private string storyName;
    private string storyDetail;

    private bool isActive;
    public bool IsActive { get { return isActive; } set { isActive = value; } }

    public int StoryId { get { return story; } }
    public StoryLoadMapData.EBranchType BranchType { get { return eType; } }

    /// <summary>
    /// This keeps isActive in step with which object is shown. The root controller's GetActiveCount
    /// counts that flag.
    /// </summary>
    public void SetActiveBtn(bool enable)
    {
        isActive = enable;
        onBtn.SetActive(enable);
        offBtn.SetActive(!enable);
    }

    public void PlayAnime()
    {
        GameUtility.PlayUIAnime(uiSimpleAnime);
	}

    public string StoryName
    {
        get { return storyName; }
        set { storyName = value; }        
    }

    public string StoryDetail
    {
        get { return storyDetail; }
        set { storyDetail = value; }        
    }

    
    /** ボタンタップ時の処理 */
    public void OnClick()
    {
        // A held popup that still exists blocks a new one. Once it is destroyed, Unity's
        // overloaded null check treats the field as null, so the next tap builds a fresh popup.
        if (popupInstance == null)
        {
            popupInstance = PopupUtility.CreatePopupInstance("storyDetailPopup");

            if(Utility.VERIFY(popupInstance) == false)
            {
                return;
            }

            ScriptPopupController popupCtrl = popupInstance.GetComponent<ScriptPopupController>();

            UIPanel uiPanel = GameUtility.FindChildComponent<UIPanel>(popupInstance, "ScriptPopupPanel");
            uiPanel.depth = 70;

            UILabel uiLabel = GameUtility.FindChildComponent<UILabel>(uiPanel.gameObject, "BodyLabel");
            uiLabel.width = 325;
            uiLabel.height = 50;

            UIPanel uiBlockPanel = popupCtrl.scriptBlock.GetComponent<UIPanel>();
            // The block panel sits one depth below the popup panel, 69 under 70, so it is drawn
            // behind the popup.
            uiBlockPanel.depth = uiPanel.depth - 1;

            // The title is StoryName wrapped in colour tags, and the body is StoryDetail.
            popupCtrl.SetSmallPopup(false, true, ScriptPopupController.ButtonLayout.None,
                "[e20065]"+StoryName+"[-]", StoryDetail);

            popupCtrl.TitleFontType = EScriptPopupFont.Yugasou;
            popupCtrl.TitleFontSize = 23;
            popupCtrl.TitleSpaceX = 0;
            popupCtrl.TitleSpaceY = 0;
            popupCtrl.TitleAlignment = NGUIText.Alignment.Center;

            popupCtrl.BodyFontType = EScriptPopupFont.HeiseiMaruGothic;
            popupCtrl.BodyFontSize = 18;
            popupCtrl.BodySpaceX = 0;
            popupCtrl.BodySpaceY = 2;
            popupCtrl.BodyTopAnchorOffset = -4;
            popupCtrl.BodyBottomAnchor = -36;
            popupCtrl.BodyAlignment = NGUIText.Alignment.Left;

            popupCtrl.TitleTextColor = ScriptPopupController.TextColor.White;
            popupCtrl.BodyTextColor =  ScriptPopupController.TextColor.White;

            // CalcPopup runs after all the title and body settings above, so it works from their
            // final values before the popup is shown.
            popupCtrl.CalcPopup();
            popupCtrl.ShowPopUp();

            GameObject popupRoot = GameObject.Find("PopupRoot");

            popupInstance.transform.parent = popupRoot.transform;
        }
    }
}
