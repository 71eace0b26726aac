/*
 * Sends one request that links a character id to an sns id. Callers set SnsId and CharacterId,
 * then call PostRequest. It queues both values as string parameters, registers the result handler
 * and starts the send coroutine.
 */
using System.Collections.Generic;

public class SetCharacterIdRequestController : SendRequestController
{
    #region Member Variable

    //-------------------------------------------------------------------------
    private int sns_id;
    private int character_id;

    #endregion

    #region MonoBehaviour Message

    #endregion

    #region Local Function

    /// <summary>
    /// 送信
    /// </summary>
    public override void PostRequest()
    {
        // SnsId must be positive and no send may be in progress. Both rules are checked by
        // assertion before anything is queued.
        Utility.ASSERT(SnsId > 0);

        // 送信中はリクエストを受け付けない
        Utility.ASSERT(Status != ERequestState.Send);

        ApiRequest api = GetApiRequest();
        api.AddPreRequest(RequestUrl, new Dictionary<string, string>() {
            {"sns_id", SnsId.ToString()},
            {"character_id", CharacterId.ToString()},
        });

        apiRequest.ResultReceived += OnResultReceived;

        // Status becomes Send before the coroutine starts, so calling again while it is still Send
        // fails the assertion above.
        Status = ERequestState.Send;
        StartCoroutine(api.SendRequests());
    }

    #endregion

    #region Public Function

    //-------------------------------------------------------------------------
    public int SnsId {
        get { return sns_id; }
        set { sns_id = value; }
    }

    public int CharacterId {
        get { return character_id; }
        set { character_id = value; }
    }

    #endregion
}
