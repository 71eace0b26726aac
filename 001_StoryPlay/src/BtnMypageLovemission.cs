/*
 * Drives the "BackgroundArc" ArcMask as a progress arc, scaling a 0-to-1 ratio to a 0–360 theta
 * and re-applying it every frame.
 */
using UnityEngine;

public class BtnMypageLovemission : MonoBehaviour
{
    private ArcMask arcMask;
    private float   arcRatio = 0;	//  0->1

    public float ArcRatio
    {
		get { return arcRatio; }
		// Clamps at 0.99 so the arc never closes, e.g. 1.2 is stored as 0.99 and drawn as 356.4.
		set { arcRatio = (value > 0.99f) ? 0.99f : value; }
    }

    // Use this for initialization
    void Start()
    {
        GameObject obj = GameUtility.FindGameObject("BackgroundArc");
        arcMask = GameUtility.GetComponent<ArcMask>(obj);

        arcMask.Theta = 360;

        SetArcRatio(ArcRatio);
    }

    // Update is called once per frame
    void Update()
    {
        SetArcRatio(arcRatio);
    }


    //----------------------------------------------------------------------
    /// 0->1 のバーを表示
    /// 
    public void SetArcRatio(float ratio)
    {
        // Calls made before Start has found the mask are dropped, and the ratio is not stored.
        if (arcMask != null)
        {
            arcRatio = ratio;
            arcMask.Theta = arcRatio * 360.0f;
        }
    }

}
