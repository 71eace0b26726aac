/*
 * Runs the recommended-friend step of the tutorial. Run queues and sends the random friend request
 * and shows loading. The result handler fills the body with the returned names and shows the
 * popup. endCb runs either when the popup closes or straight away when there is nothing to show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// おすすめフレンドチュートリアルのポップアップ
/// </summary>
public class TutorialFriendPopup : CommonPopupBaseControllr
{
    private ApiRequest apiRequest;
    private System.Action endCb;
    private List<FriendData> friendData = new List<FriendData>();

    #region Public func

    public void Run(ApiRequest request, System.Action end)
    {
        // 引数格納
        apiRequest = request;
        endCb = end;

        // プレリクエスト出力
        apiRequest.AddPreRequest("/mate/request/apply_random", null);

        // 通信結果受け取り
        apiRequest.ResultReceived += Request_ResultReceivedFriendRequest;
        StartCoroutine(apiRequest.SendRequests());

        // ローディング開始
        LoadingIconManager.I.ShowLoadingIconAnime();
        UIUtility.ShowBlocker(5000);
    }
    #endregion

    #region Private func
    private IEnumerator Request_ResultReceivedFriendRequest(ApiRequest.ReceiveEvent e)
    {
        // Unsubscribing first makes the handler run once per Run.
        apiRequest.ResultReceived -= Request_ResultReceivedFriendRequest;
        bool shown = false;

        if (e.Success)
        {
            foreach (var res in e)
            {
                if ("/mate/request/apply_random".Equals(res.method))
                {
                    friendData.Clear();

                    JsonData data = res.data["request_list"];

                    // お勧めフレンドデータが存在するか
                    if (data.IsArray)
                    {
                        // When request_list is not an array, the list stays empty and the popup
                        // still shows, with no names.
                        Utility.JsonToList(friendData, data);
                    }

                    // 文字列構築
                    System.Text.StringBuilder buidler  = new System.Text.StringBuilder();

                    buidler.Append("[E20065]");


                    int count       = 0;
                    int maxCount    = friendData.Count;

                    while(count < maxCount)
                    {
                        buidler.Append(friendData[count].first_name);
                        buidler.Append(" さん");

                        // Line breaks go only between names: A and B give the opening markup, A
                        // さん, a newline, then B さん and the closing markup.
                        count++;
                        // 改行
                        if(count < maxCount) buidler.AppendLine();
                    }

                    buidler.Append("[-]");

                    BodyLabel.text = buidler.ToString();


                    UIUtility.HideBlocker();
                    LoadingIconManager.I.HideLoadingIconAnime();

                    Show();
                    shown = true;
                }
            }
        }
        // Covers both a failed request and a batch without the apply_random result; in either case
        // the popup is skipped and the step ends at once.
        if (!shown)
        {
            UIUtility.HideBlocker();
            LoadingIconManager.I.HideLoadingIconAnime();
            endCb();
        }
        yield break;
    }

    #endregion

    #region overwrite Func
    public override void Close()
    {
        base.Close();
        // endCb runs after the base close, so every popup that was shown ends the step once it is
        // closed.
        endCb();
    }
    #endregion

    #region struct

    /// <summary>
    /// おすすめフレンドデータ格納構造体
    /// </summary>
    class FriendData
    {
        /// <summary> sns ID </summary>
        public string sns_id;

        /// <summary> ユーザ名 </summary>
        public string first_name, last_name;
    }
    #endregion
}
