/*
 * Sets the sweep of the ArcMask on the BackgroundArc object from the ratio, reapplying it each
 * frame as ratio times 360 degrees. The ArcRatio property caps values at 0.99, so 1.0 becomes
 * 356.4 degrees.
 */
using UnityEngine;

public class Fes1stMyPageLovemissionBtn : MonoBehaviour
{
    private ArcMask arcMask;
    private float arcRatio;
    public float ArcRatio
    {
        get { return arcRatio; }
        set {
            arcRatio = (value > 0.99f)? 0.99f: value; 
        }
    }

	// Use this for initialization
	void Start ()
    {
        GameObject g = GameUtility.FindGameObject("BackgroundArc");
        arcMask = GameUtility.GetComponent<ArcMask>(g);
        arcMask.Theta = 360f;
        SetArcRatio(ArcRatio);
	}
	
	// Update is called once per frame
	void Update ()
    {
        SetArcRatio(arcRatio);
	}

    public void SetArcRatio(float ratio)
    {
        if (arcMask != null)
        {
            arcRatio = ratio;
            arcMask.Theta = arcRatio * 360;
        }
    }

}
