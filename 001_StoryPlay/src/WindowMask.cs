/*
 * Sizes and places four mask objects around an NGUI root's design area so they cover the screen
 * space outside its manual size. Start finds the root, shows top and bottom masks when it fits
 * width and left and right masks when it fits height, then sizes one pair; if both fit flags are
 * set, only the top and bottom pair is sized.
 */
using UnityEngine;

public class WindowMask : MonoBehaviour
{
    private UIRoot uiRoot;

    public GameObject maskTop;
    public GameObject maskLeft;
    public GameObject maskRight;
    public GameObject maskBottom;

	// Use this for initialization
	void Start ()
    {
        uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);

        // If the root or any mask is missing, every mask keeps its scene state.
        if(!uiRoot || !maskTop || !maskLeft || !maskRight || !maskBottom)
        {
            return;
        }
        maskLeft.SetActive(uiRoot.fitHeight);
        maskRight.SetActive(uiRoot.fitHeight);
        maskTop.SetActive(uiRoot.fitWidth);
        maskBottom.SetActive(uiRoot.fitWidth);

        if(uiRoot.fitWidth)
        {
            SetHeightMask();
        }
        else if(uiRoot.fitHeight)
        {
            SetWidthMask();
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    private void SetHeightMask()
    {
        if(!uiRoot.fitWidth )
        {
            return;
        }
        // The mask height is half the gap between the screen height scaled to the manual width
        // (integer maths) and the manual height. For example, a 1080x1920 screen with a 1080x1600
        // manual size gives 1920-1600=320, so the mask height is 160, and each mask sits
        // 800+80=880 from the centre.
        float maskHeight = Mathf.Abs((Screen.height * uiRoot.manualWidth / Screen.width - uiRoot.manualHeight) * 0.5f);
        float maskYPosition = uiRoot.manualHeight * 0.5f + (maskHeight* 0.5f);

        Vector3 topPosition = maskTop.transform.localPosition;
        Vector3 bottomPosition = maskBottom.transform.localPosition;

        SetPosition(maskTop, topPosition.x, maskYPosition * -1, topPosition.z);
        SetPosition(maskBottom, bottomPosition.x, maskYPosition, bottomPosition.z);

        SetScale(maskTop, uiRoot.manualWidth, maskHeight, 1);
        SetScale(maskBottom, uiRoot.manualWidth, maskHeight, 1);
    }

    private void SetWidthMask()
    {
        if(!uiRoot.fitHeight)
        {
            return;
        }
        // This is the same calculation on the horizontal axis, using the screen width scaled to
        // the manual height.
        float maskWidth = Mathf.Abs((Screen.width * uiRoot.manualHeight / Screen.height - uiRoot.manualWidth) * 0.5f);
        float maskXPosition = uiRoot.manualWidth * 0.5f + (maskWidth * 0.5f);

        Vector3 leftPosition = maskLeft.transform.localPosition;
        Vector3 rightPosition = maskRight.transform.localPosition;

        SetPosition(maskLeft, maskXPosition * -1, leftPosition.y, leftPosition.z);
        SetPosition(maskRight, maskXPosition, rightPosition.y, rightPosition.z);

        SetScale(maskLeft, maskWidth, uiRoot.manualHeight, 1);
        SetScale(maskRight, maskWidth, uiRoot.manualHeight, 1);
    }

    private void SetPosition(GameObject maskObject, float xPosition, float yPosition, float zPosition)
    {
        if(!maskObject)
        {
            return;
        }
        maskObject.transform.localPosition = new Vector3(xPosition, yPosition, zPosition);
    }

    private void SetScale(GameObject maskObject,float xScale,float yScale,float zScale)
    {
        if(!maskObject)
        {
            return;
        }
        maskObject.transform.localScale = new Vector3(xScale, yScale, zScale);
    }
}
