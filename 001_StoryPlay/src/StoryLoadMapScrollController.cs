/*
 * Reads this object's local Y each frame. Once it is below cloudStart, the distance past that
 * point is turned into a 0 to 1 ratio and passed to StoryLoadMapCloudController. The script also
 * runs in the editor.
 */
using UnityEngine;

// オフラインで編集する時は消してください
[ExecuteInEditMode]

public class StoryLoadMapScrollController : MonoBehaviour
{
    float animeRatio;
    public float cloudStart;    
    public float cloudHeight;
    
    public StoryLoadMapCloudController ctrl;

	// Use this for initialization
	void Start ()
    {
	    Utility.ASSERT(ctrl != null);
        Utility.ASSERT(cloudHeight != 0.0f);
	}

	
	// Update is called once per frame
	void Update ()
    {
        float py = this.transform.localPosition.y;

        // At or above cloudStart, the cloud ratio keeps its last value.
        if(cloudStart <= py)
        {
            return;
        }

        // Example: with cloudStart -100, cloudHeight 200 and y -200, the ratio is (200 - 100) /
        // 200 = 0.5. The clamp holds the result between 0 and 1.
        float cloudRatio = Mathf.Clamp01((Mathf.Abs(py) - Mathf.Abs(cloudStart))/ cloudHeight);

        ctrl.animeRatio = cloudRatio;
    }
}
