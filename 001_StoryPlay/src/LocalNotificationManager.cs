/*
 * Schedules and cancels one local notification that fires when the player's stamina refills.
 * SetStaminaNotifyText must run first, because it stores the server text of type 1 and scheduling
 * does nothing without it. The static NotifyStaminaFill looks up the current user's status and
 * passes the refill time on when vitality is below 5. Both scheduling and RemoveStaminaFillNotify
 * use the fixed id 1.
 */
using System;
using System.Collections.Generic;

using LitJson;

/// <summary>
/// ローカルプッシュ通知クラスマネージャー
/// </summary>
public class LocalNotificationManager
{
    private const int STAMINA_NOTIFY_ID = 1;

    private NotificationInfo staminaMessage = null;

    private class NotificationInfo
    {
        public int notification_type;
        public string notification_message;

        private static void SuppressWarning()
        {
            new NotificationInfo();
        }
    }

    public LocalNotificationManager()
    {
    }

    private static LocalNotificationManager instance = new LocalNotificationManager();

    /// <summary>
    /// インスタンス
    /// </summary>
    public static LocalNotificationManager I
    {
        get { return instance; }
    }

    /// <summary>
    /// ローカルプッシュ通知スタミナフル通知
    /// </summary>
    public static void NotifyStaminaFill()
    {
        // userID取得
        var userId = SaveData.I.UserID;
        // ユーザーステータスの取得
        var us = UserStatusManager.I.FindUserStatus(userId);
        // nullなら何もしない
        if (us != null)
        {
            // スタミナフルじゃなければ
            if (us.danceStatus.Vitality < 5)
            {
                // プッシュ通知登録
                LocalNotificationManager.I.NotifyStaminaFill(us.danceStatus.staminaFillTime);
            }
        }
    }

    /// <summary>
    /// ローカルプッシュ通知スタミナフル
    /// </summary>
    public void NotifyStaminaFill(DateTime fillTime)
    {
        // No type-1 text is stored, either not loaded yet or missing from the last response, so
        // nothing is scheduled.
        if (staminaMessage == null) return;

        LocalPushNotification.PushNotify(STAMINA_NOTIFY_ID, "LINE 悪魔と恋する10日間", staminaMessage.notification_message, fillTime);
    }

    /// <summary>
    /// ローカルプッシュ通知キャンセル
    /// </summary>
    public void RemoveStaminaFillNotify()
    {
        // ローカルプッシュ削除
        LocalPushNotification.RemoveNotification(STAMINA_NOTIFY_ID);
    }

    /// <summary>
    /// ローカルプッシュ通知テキスト取得
    /// </summary>
    public void SetStaminaNotifyText(JsonData data)
    {
        if (data != null)
        {
            JsonData result;
            if (data.TryGetValue("result", out result))
            {
                // A missing or non-integer result, or any value other than 0, keeps the previously
                // stored text.
                if (result.IsInt && (int)result == 0)
                {
                    // With result 0 the stored text is always replaced. A missing or non-array
                    // list leaves this empty, so Find yields null and scheduling stops.
                    List<NotificationInfo> notificationList = new List<NotificationInfo>();
                    JsonData list;
                    if (data.TryGetValue("push_notification_list", out list))
                    {
                        if (list.IsArray)
                        {
                            Utility.JsonToList<NotificationInfo>(notificationList, list);
                        }
                    }
                    // スタミナ用プッシュ通知を取得
                    staminaMessage = notificationList.Find(n => n.notification_type == 1);
                }
            }
        }
    }

}
