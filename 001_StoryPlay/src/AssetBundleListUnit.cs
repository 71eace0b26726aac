/*
 * Queues one call, akuma/assetbundlelist/list, with a single sns_id parameter set to "1", onto the
 * ApiRequest given to PreRequest.
 */
using System.Collections.Generic;




/** APIをラップしてインターフェース化 */
public class AssetBundleListUnit : UnitBehaviour
{

    /// <summary>
    /// APIリクエストの追加
    ///  注意事項
    ///   接続時に一回だけ呼ぶリクエストは明示的に指定しない
    /// </summary>
    /// <param name="request">APIクラス</param>
    public override void PreRequest( ApiRequest request )
    {
        // A new dictionary each call, so AddPreRequest's duplicate check compares it by reference.
        Dictionary<string, string> paramSet = new Dictionary<string, string>();
        paramSet.Add( "sns_id", "1" );

        //          リクエスト先の関数名     必須パラメータ
        request.AddPreRequest( "akuma/assetbundlelist/list", paramSet );
    }

}
