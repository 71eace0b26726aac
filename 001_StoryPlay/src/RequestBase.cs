using UnityEngine;


/// <summary>
/// リクエスト基底クラス
/// </summary>
public class RequestBase : UnitBehaviour
{
    /// <summary>
    /// URL
    /// </summary>
    [HideInInspector]
    public string requestUrl;

    /// <summary>
    /// リクエスト番号
    /// </summary>
    [HideInInspector]
    public int requestIndex;

}//public class RequestBase : UnitBehaviour
