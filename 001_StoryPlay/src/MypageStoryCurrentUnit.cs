/*
 * Queues the active-route request and, when a TutorialEngine object reports a step from 0 to 20,
 * shows the blocker both before the request and again after it completes.
 */
using UnityEngine;

/// <summary>
/// マイページストーリー取得.
/// </summary>
public class MypageStoryCurrentUnit : UnitBehaviour
{
    private int processingStepProgress;

    /// <summary>
    /// リクエスト前処理
    /// </summary>
    /// <param name="request"></param>
    public override void PreRequest(ApiRequest request)
    {
        GameObject tutorial = GameObject.Find("TutorialEngine");
        if (tutorial != null)
        {
            // int.Parse throws if getScript returns text that is not a whole number.
            processingStepProgress = int.Parse(tutorial.GetComponent<TutorialEngine>().getScript());
            if (processingStepProgress >= 0 && processingStepProgress < 21)
            {
                UIUtility.ShowBlocker(5000);
            }
        }

        // The route request is added whether or not a tutorial is running.
        StoryRouteManager.I.GetActiveRoute(request);
    }

    /// <summary>
    /// リクエスト後処理
    /// </summary>
    public override void OnRequestCompleted()
    {
        base.OnRequestCompleted();

        GameObject tutorial = GameObject.Find("TutorialEngine");
        if (tutorial != null)
        {
            processingStepProgress = int.Parse(tutorial.GetComponent<TutorialEngine>().getScript());
            if (processingStepProgress >= 0 && processingStepProgress < 21)
            {
                UIUtility.ShowBlocker(5000);
            }
        }
    }
}
