/*
 * Holds the current message-board posts parsed from a server JSON response. SetBoardData checks
 * the result code, then replaces the shared list with one MessageData per array entry. Each
 * MessageData reads a fixed set of keys from its JSON object.
 */
using LitJson;
using System;
using System.Collections.Generic;

/// <summary>
/// 掲示板情報のマネージャー
/// </summary>
public class BoardDataManager {
    /// <summary>掲示板メッセージ一覧</summary>
    public List<MessageData> messages;

    /// <summary>
    /// Created once when the class is first used; every caller reads and writes the same messages
    /// list through I.
    /// </summary>
    static BoardDataManager instance = new BoardDataManager();
    /// <summary>インスタンスを取得する</summary>
    public static BoardDataManager I { get { return instance; } }

    /// <summary>掲示板データをセットする</summary>
    public void SetBoardData(JsonData data) {
        // A null response or any nonzero result code throws before the list is touched, so the
        // previous messages stay in place.
        if (data == null || ((int)data["result"] != 0)) { throw new Exception("BoardDataManager.SetBoardData failed."); }

        // The list is replaced even when messages is not an array, which leaves it empty rather
        // than null.
        messages = new List<MessageData>();
        if (data["messages"].GetJsonType() == JsonType.Array) {
            foreach (JsonData d in data["messages"]) {
                messages.Add(new MessageData(d));
            }
        }
    }


    /// <summary>掲示板メッセージデータ</summary>
    public class MessageData {
        /// <summary>投稿者のSNSID</summary>
        public int posterID = 0;
        /// <summary>投稿者名</summary>
        public string name;
        /// <summary>メッセージID</summary>
        public int msgID = 0;
        /// <summary>本文</summary>
        public string text;
        /// <summary>投稿日時</summary>
        public DateTime postedDate = new DateTime();
        /// <summary>アバターURL</summary>
        public string avatar;
        /// <summary>スタンプID</summary>
        public int stampID = 0;

        /// <summary>
        /// Numeric fields are parsed from each value's string form, so a non-numeric value makes
        /// Parse throw; unixtime is converted by Utility.UnixTimestampToDatetime with its flag set
        /// to true.
        /// </summary>
        public MessageData(JsonData data) {
            posterID = int.Parse(data["writer_sns_id"].ToString());
            msgID = int.Parse(data["u_bbs_message_id"].ToString());
            text = data["message"].ToString();
            name = data["first_name"].ToString();
            postedDate = Utility.UnixTimestampToDatetime(double.Parse(data["unixtime"].ToString()), true);
            avatar = data["avatar_url"].ToString();
            stampID = int.Parse(data["m_stamp_id"].ToString());
        }

        public MessageData() { }
    }
}
