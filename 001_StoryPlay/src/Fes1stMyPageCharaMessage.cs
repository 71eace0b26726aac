/*
 * Stores character comment lines parsed from a server response and answers which line to play
 * next. SetCharacterMessage fills a dictionary keyed by id plus separate login, tap and auto
 * lists, sorts the auto list and marks the store ready. Each query first checks that ready flag
 * and returns false or null before it is set. EndMessage records played ids with their category,
 * and that record drives IsPlayedLoginMessage and GetAutoMessage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class Fes1stMyPageCharaMessage : MonoBehaviour
{
    public class MessageData
    {
        public enum ECategory
        {
            None,
            Login,
            TapChara,
            Auto,
            Timer,
        }

        public int messageId;
        public int messageCategory;
        public int messageSubCategory;
        public string messageText;
        public string live2d_file_name;
        public string motion_file_name;
        public string facial_file_name;
        public string voice_file_name;
    }

    private bool isInit;

    // 辞書/リスト関連
    private Dictionary<int, MessageData> list = new Dictionary<int, MessageData>();
    private List<MessageData> loginMsglist = new List<MessageData>();      // ログイン直後に表示されるメッセージ
    private List<MessageData> tapCharaMsglist = new List<MessageData>();   // キャラクリックで表示されるメッセージ
    private List<MessageData> autoMsglist = new List<MessageData>();       // 自動表示されるメッセージ
    /// <summary>
    /// Maps each played message id to its category, so login lines can be recognised by category.
    /// </summary>
    private Dictionary<int, int> playedList = new Dictionary<int, int>();

    public int MessageCount
    {
        get { return list.Count; }
    }

    public void Clear()
    {
        list.Clear();
        loginMsglist.Clear();
        tapCharaMsglist.Clear();
        autoMsglist.Clear();
        playedList.Clear();
    }

    public bool IsPlayedLoginMessage()
    {
        if (!Utility.VERIFY(isInit))
        {
            return false;
        }

        // With no login lines there is nothing to wait for, so login is treated as already played.
        if (loginMsglist.Count <= 0)
        {
            return true;
        }

        // Returns true as soon as any played entry has the Login category, whatever its id.
        foreach (int key in playedList.Keys)
        {
            if (playedList[key] == (int)MessageData.ECategory.Login)
            {
                return true;
            }
        }
        return false;
    }

    public MessageData GetLoginMessageData()
    {
        if (!Utility.VERIFY(isInit))
        {
            return null;
        }

        foreach (MessageData data in loginMsglist)
        {
            if (data.messageCategory == (int)MessageData.ECategory.Login)
            {
                return data;
            }
        }

        return null;
    }

    public MessageData GetAutoMessage()
    {
        if (!Utility.VERIFY(isInit))
        {
            return null;
        }

        MessageData data = null;
        // Walks the auto lines in sorted order and returns the first whose id is not yet in
        // playedList; the result is null once all have been played.
        foreach (MessageData message in autoMsglist)
        {
            bool bFind = false;

            foreach (int key in playedList.Keys)
            {
                if (message.messageId == key)
                {
                    bFind = true;
                    break;
                }
            }

            if (!bFind)
            {
                data = message;
                break;
            }
        }
        return data;
    }

    public void EndMessage(MessageData data)
    {
        if (!Utility.VERIFY(isInit))
        {
            return;
        }

        if (!Utility.VERIFY(data != null))
        {
            return;
        }

        // Ending the same line twice keeps the first record.
        if (!playedList.ContainsKey(data.messageId))
        {
            playedList.Add(data.messageId, data.messageCategory);
        }
    }

    public void SetCharacterMessage(JsonData data)
    {
        // A null response or a non-zero result throws. A response without the comment list returns
        // and leaves the existing data and the ready flag untouched.
        if (data == null || (int)data["result"] != 0)
        {
            throw new Exception("request is failed.");
        }

        JsonData jsonData = null;
        if (!data.TryGetValue("m_fes1st_char_comment_list", out jsonData))
        {
            return;
        }

        int count = jsonData.Count;

        // Clearing also empties playedList, so after a reload every line counts as unplayed again.
        this.Clear();

        for (int i = 0; i < count; ++i)
        {
            MessageData messageData = new MessageData();
            messageData.messageId = Utility.JsonToInt("m_fes1st_chara_comment_id", jsonData[i], string.Empty);
            messageData.messageText = Utility.JsonToString("message", jsonData[i], string.Empty);
            messageData.messageCategory = Utility.JsonToInt("message_category_type", jsonData[i], string.Empty);
            messageData.messageSubCategory = Utility.JsonToInt("message_subcategory_type", jsonData[i], string.Empty);
            messageData.live2d_file_name = Utility.JsonToString("live2d_file_name", jsonData[i], string.Empty);
            messageData.motion_file_name = Utility.JsonToString("motion_file_name", jsonData[i], string.Empty);
            messageData.facial_file_name = Utility.JsonToString("facial_file_name", jsonData[i], string.Empty);
            messageData.voice_file_name = Utility.JsonToString("voice_file_name", jsonData[i], string.Empty);


            // リストに管理情報を追加
            if (!list.ContainsKey(messageData.messageId))
            {
                list.Add(messageData.messageId, messageData);

                // Only Login, TapChara and Auto entries go into a category list; Timer and None
                // entries stay only in the id dictionary. For a repeated id the first entry is
                // kept.
                switch (messageData.messageCategory)
                {
                    case (int)MessageData.ECategory.Login:
                        loginMsglist.Add(messageData);
                        break;
                    case (int)MessageData.ECategory.TapChara:
                        tapCharaMsglist.Add(messageData);
                        break;
                    case (int)MessageData.ECategory.Auto:
                        autoMsglist.Add(messageData);
                        break;
                }
            }
        }

        if (autoMsglist.Count > 0)
        {
            // Sorts by subcategory, highest first, so subcategories 1, 3, 2 come out as 3, 2, 1.
            autoMsglist.Sort((a, b) => { return b.messageSubCategory - a.messageSubCategory; });
        }
        isInit = true;
    }
}
