/*
 * Holds the map's story buttons. SetDeActive turns every button off, and SetActive lights the
 * button matching one route entry and copies its texts. GetActiveCount counts the lit buttons so
 * StoryLoadMapController can set the scroll bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryMapBtnRootController : MonoBehaviour
{
    public List<StoryBtnController> btnList;

    public void SetDeActive()
    {
        foreach(var btn in btnList)
        {
            btn.SetActiveBtn(false);
        }
    }

    public void SetActive(StoryLoadMapData.StoryRouteData  routeData)
    {
        foreach(var btn in btnList)
        {
            // Only the first match is updated because of the break. A route entry with no matching
            // button changes nothing.
            if (btn.StoryId == routeData.LevelId && btn.BranchType == routeData.BranchType)
            {
                btn.StoryName   = routeData.StoryName;
                btn.StoryDetail = routeData.StoryDetail;
                btn.SetActiveBtn(true);
                btn.PlayAnime();
                break;
            }
        }
    }

    public int GetActiveCount()
    {
        int count = 0;

        foreach (var btn in btnList)
        {
            // This counts the IsActive flag set by SetActiveBtn, not whether the object is
            // visible.
            if(btn.IsActive == true)
            {
                count++;
            }
        }

        return count;
    }
}
