using UnityEngine;
public class SOLBENEXLoadingUI : MonoBehaviour {


    /// <summary>
    /// Shared across all callers, so only one spinner and one blocker exist at a time.
    /// </summary>
    private static LoadingIconController loadingIcon;
    private static GameObject loadingIconObj;
    private static GameObject blocker;

	// ---------------------
	// Basic Functions.
	// ---------------------
    public static void IsLoadingAnimation(bool isVisible)
    {
        if (isVisible)
        {
            // Only a null instance is rebuilt. The hide branch clears the reference, because a
            // destroyed object still compares non-null until the end of the frame.
            if (loadingIconObj == null)
            {
                loadingIconObj = (GameObject)Object.Instantiate(Resources.Load("LoadingIcon"));
                blocker = (GameObject)Object.Instantiate(Resources.Load("SOLBENEXBlocker"));
                // Without a "UI Root", both objects stay unparented and the blocker's depth is
                // never raised above the spinner panel.
                if(GameObject.Find("UI Root"))
                {
                    GameObject find = GameObject.Find("UI Root");
                    loadingIconObj.transform.parent = find.transform;
                    blocker.transform.parent = loadingIconObj.transform;

                    // Ten above the spinner panel's depth keeps the blocker drawn over the icon so
                    // touches are caught.
                    blocker.GetComponent<UIPanel>().depth = loadingIconObj.transform.FindChild("LoadingIconPanel").GetComponent<UIPanel>().depth+10;
                }
            }

            loadingIconObj.transform.localPosition = Vector3.zero;
            loadingIconObj.transform.localScale = Vector3.one;

            blocker.transform.localPosition = Vector3.zero;
            blocker.transform.localScale = Vector3.one;


            loadingIcon  = loadingIconObj.GetComponent<LoadingIconController>();;
            // Deactivated here; ShowLoadingIconAnime is expected to re-enable it.
            loadingIconObj.SetActive(false);
            loadingIcon.ShowLoadingIconAnime();

        }
        else
        {
            if (loadingIconObj != null)
            {
                loadingIcon.HideLoadingIconAnime();
                // The blocker is only a child of loadingIconObj under a "UI Root", so it is destroyed on its own.
                Destroy(blocker);
                Destroy(loadingIconObj);
                loadingIconObj = null;
                blocker = null;
            }
        }
    }

}
