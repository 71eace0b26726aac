/*
 * Keeps the current My Page mission in one shared instance: RegistMissionType checks a response's
 * result, parses its type string into EMissionType and, for loveness missions, reads the clear
 * score.
 */
using System;
using LitJson;

/// <summary>
/// マイページミッション取得結果クラス.
/// </summary>
public class MypageMissionCurrentManager
{
    private MypageMissionCurrentManager()
    {
    }

    /// <summary>
    /// Created when the class is first used; with the constructor private, this is the instance
    /// every caller gets.
    /// </summary>
    private static MypageMissionCurrentManager instance = new MypageMissionCurrentManager();

    /// <summary>
    /// インスタンス取得
    /// </summary>
    /// <returns></returns>
    public static MypageMissionCurrentManager GetInstance()
    {
        return instance;
    }

    public static MypageMissionCurrentManager I
    {
        get { return GetInstance(); }
    }

    /// <summary>
    /// ミッションタイプ
    /// </summary>
    public enum EMissionType
    {
        /// <summary>
        /// なし
        /// </summary>
        none,
        /// <summary>
        /// 好感度
        /// </summary>
        loveness,
        /// <summary>
        /// アバター
        /// </summary>
        avatar,
    }

    /// <summary>
    /// ミッションタイプ.
    /// </summary>
    private EMissionType missionType;

    /// <summary>
    /// ミッションタイププロパティ.
    /// </summary>
    public EMissionType MissionType
    {
        get { return missionType; }
        set { missionType = value; }
    }

    /// <summary>
    /// 好感度ミッション達成スコア.
    /// </summary>
    public int MissionClearScore
    {
        get; set;
    }

    /// <summary>
    /// リクエスト成功時の処理を行う
    /// </summary>
    /// <param name="data"></param>
    public void RegistMissionType(JsonData data)
    {
        if (data == null || (int)data["result"] != 0)
        {
            // A null response or a non-zero result throws, with error_msg appended when data is
            // present.
            throw new Exception("request is failed." + (data == null ? string.Empty : data["error_msg"].ToString()));
        }

        string missionTypeStr = Utility.JsonToString("type", data, "");
        // 文字列を列挙型に変換
        missionType = (EMissionType)Enum.Parse(typeof(EMissionType), missionTypeStr);

        if (missionType == EMissionType.loveness)
        {
            // Other types leave MissionClearScore at whatever it held before.
            MissionClearScore = Utility.JsonToInt("mission_clear_score", data, "");
        }

    }

}
