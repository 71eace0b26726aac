/*
 * Shows, schedules and cancels Android local notifications through a Java class reached with
 * AndroidJavaClass. Each call creates its own class handle and disposes it when done.
 */
using UnityEngine;
using System;

public static class LocalPushNotification
{
	/// <summary>
	/// 通知管理に登録する
	/// </summary>
	public static void PushNotify (int id, string title, string message, DateTime when) {
        // When the saved setting is off, the notification is only logged, not scheduled.
        if (!SaveData.I.pushNotifications)
        {
            Debug.Log("Enable Local push:[" + title + "]" + message);
            return;
        }
	    using (AndroidJavaClass lib = GetNotifyLib()) {
			// A time now or already past is sent at once rather than scheduled.
			if(when <= DateTime.Now) {
				lib.CallStatic("sendNotification", title, message, title, null, id);
			} else {
				// The delay is whole seconds, truncated by the long cast: a time 90.7 seconds
				// ahead gives 90.
				lib.CallStatic("setNotifyAlarm", title, message, title, null, id, (long)(when - DateTime.Now).TotalSeconds);
			}
	    }
	}

	/// <summary>
	/// 通知を全てクリアする
	/// </summary>
	public static void ClearAllNotification() {
	    using (AndroidJavaClass lib = GetNotifyLib()) {
	        lib.CallStatic("cancelAll");
	    }
	}

	/// <summary>
	/// 通知を削除する
	/// </summary>
	public static void RemoveNotification(int id) {
		using (AndroidJavaClass lib = GetNotifyLib()) {
	        lib.CallStatic("cancel",id);
	    }
	}

    /// <summary>
    /// 通知管理Javaクラスを取得する
    /// </summary>
    /// <returns>The notify library.</returns>
	private static AndroidJavaClass GetNotifyLib ()
	{
		return new AndroidJavaClass ("unitylib.solrorio.com.notifylib.NotifyLib");
	}
}
