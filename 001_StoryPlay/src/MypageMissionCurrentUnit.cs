using UnityEngine;

/// <summary>
/// マイページミッション取得.
/// </summary>
public class MypageMissionCurrentUnit : UnitBehaviour
{
    /// <summary>
    /// リクエスト前処理
    /// </summary>
    /// <param name="request"></param>
    public override void PreRequest(ApiRequest request)
    {
        // Sends an empty SnsId body; the result is handled elsewhere.
        request.AddPreRequest("/story/mission/get_current", new SnsId());
    }

    /// <summary>
    /// リクエスト後処理
    /// </summary>
    public override void OnRequestCompleted()
    {
        base.OnRequestCompleted();
    }
}
