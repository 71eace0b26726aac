/*
 * A singleton that stores message board entries parsed from a LitJson response. SetBoardData
 * throws when the data is null or its result is nonzero. Otherwise it replaces messages with a new
 * list, which stays empty when "messages" is not an array.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class HouseBoardDataManager
{
    public List<MessageData> messages;

    // singleton
    private static HouseBoardDataManager instance = new HouseBoardDataManager();
    public static HouseBoardDataManager I { get { return instance; } }

    // method
    public void SetBoardData(JsonData data)
    {
        //エラーコードチェック
        if (data == null || (int)data["result"] != 0) {
            throw new Exception("HouseBoardDataManager.SetBoardData failed.");
        }

        // A fresh list each call, so earlier messages are discarded.
        this.messages = new List<MessageData>();
        if (data["messages"].GetJsonType() == JsonType.Array) {
            //メッセージをリスト化
            foreach (JsonData itemData in data["messages"])
            {
                // Each entry needs an m_chara_id that int.Parse accepts. A bad one throws mid-loop
                // and leaves messages partly filled.
                this.messages.Add(new MessageData(itemData));
            }
        }
    }
    /// <summary>
    /// メッセージデータ
    /// </summary>
    public class MessageData
    {
        public int charID;
        public string message;

        /// <summary>
        /// Json情報から作成
        /// </summary>
        public MessageData(JsonData data)
        {
            //キャラID
            charID = int.Parse(data["m_chara_id"].ToString());
            //メッセージ
            message = data["message_content"].ToString();
        }

        //参照型
        public MessageData() { }
    }
}
