
/// <summary>
/// Queues the story route list request through StoryRouteManager; completion does nothing.
/// </summary>
public class StoryRouteUnit : UnitBehaviour
{
    public override void PreRequest(ApiRequest request)
    {
        StoryRouteManager.RequestStoryRoute(request);
    }

    public override void OnRequestCompleted()
    {
    }
}
