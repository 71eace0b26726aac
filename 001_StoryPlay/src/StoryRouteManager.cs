/*
 * Holds one shared set of story route data, built from server JSON responses. Static helpers queue
 * requests to fetch the route list, set the active route and fetch the active route. The matching
 * response handlers throw unless result is 0. They then refill the route list or update the active
 * route, story id, ticket flag and name. Lookups search the route list linearly by character and
 * stage id. Cleared routes live in a separate list that SetClearRouteData replaces and callers
 * read by index.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// シナリオルートマネージャ
/// </summary>
public sealed class StoryRouteManager
{
    /// <summary>
    /// ストーリールートデータ一覧
    /// </summary>
    private List<StoryRouteData> list = null;
	
    /// <summary>
    /// Both ids start at 0 and change only in RegistActiveRoute, and only when its response holds a
    /// data object.
    /// </summary>
    private int activeRouteId;
    private int activeCharacterId;
    /// <summary>ストーリーID</summary>
    private int storyId = 0;
    /// <summary>チケット使用フラグ</summary>
    private bool useTiketFlag = false;
    /// <summary>
    /// Character management name from the active-route response; emptied on each successful
    /// RegistActiveRoute call before parsing.
    /// </summary>
    private string name = string.Empty;

    /// <summary>コンストラクタ</summary>
    private StoryRouteManager()
    {
        list = new List<StoryRouteData>();
        this.activeRouteId = 0;
        this.activeCharacterId = 0;
    }

    // シングルトンパターンのコード
    private static StoryRouteManager instance = new StoryRouteManager();
	
    /// <summary>シングルトンのインスタンスを取得</summary>
    /// <returns>インスタンス</returns>
    public static StoryRouteManager GetInstance()
    {
        return instance;
    }
	
	/// <summary>シングルトンのインスタンスを取得</summary>
	/// <returns>インスタンス</returns>
	public static StoryRouteManager I
	{
		get { return instance; }
	}
	
	/// <summary>
	/// Number of route entries loaded by the last SetStoryRouteMapData call; 0 before any call.
	/// </summary>
	public int Count
	{
		get
		{
			return list.Count;
		}
	}
	
    /// <summary>現在のストーリールート設定取得</summary>
    /// <returns>現在のストーリールート設定ID</returns>
    public int GetActiveRouteId()
    {
        return this.activeRouteId;
    }

    /// <summary>キャラID取得</summary>
    /// <returns>キャラID</returns>
    public int GetCharacterId()
    {
        return this.activeCharacterId;
    }
	
    /// <summary>インデックス指定でのデータ取得</summary>
    /// <param name="index">インデックス</param>
    /// <returns>データ</returns>
    public StoryRouteData GetRouteData(int index)
    {
        StoryRouteData data = null;
        try
        {
            // A negative or too-large index makes List throw ArgumentOutOfRangeException, which is
            // handled below.
            data = this.list[index];
        }
        catch (System.ArgumentOutOfRangeException e)
        {
            Utility.ASSERT_MESS(false, e.ToString());
            // Callers get a new empty StoryRouteData rather than null, so they can read its fields
            // without a null check.
            return new StoryRouteData();
        }

        return data;
    }
	
	/// <summary>ストーリールートIDの取得</summary>
    /// <returns>ID</returns>
    public int GetRouteId(int characterId)
    {
        // Returns the route id of the first entry for the character; later entries for the same
        // character are never reached.
        foreach (StoryRouteData data in this.list)
        {
            if (data.m_chara_id == characterId)
            {
                return data.m_route_id;
            }
        }
        // 0 is the same value the constructor starts activeRouteId with, and for that value
        // RegistActiveRoute loads no voices.
        return 0;
    }
	
    /// <summary>ストーリーが終了しているかどうか</summary>
    public bool StoryEnded
    {
        // Also true before any active-route response and after a response without m_story_id,
        // because RegistActiveRoute resets storyId to 0 first.
        get { return this.storyId == 0; }
    }
	
    /// <summary>
    /// Counts list entries with this character id; for example, three entries with m_chara_id 5
    /// give 3 for characterId 5.
    /// </summary>
    public int GetStageCount(int characterId)
    {
        int count = 0;
        foreach (StoryRouteData data in this.list)
        {
            if (data.m_chara_id == characterId)
            {
                count++;
            }
        }
        return count;
    }
    
    /// <summary>
    /// ステージ情報の取得
    /// </summary>
    /// <param name="characterId"></param>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public StoryRouteData GetStageData(int characterId, int stageId)
    {
        // The first entry matching both ids wins; returns null when none match, unlike
        // GetRouteData, which returns an empty object.
        foreach (StoryRouteData data in this.list)
        {
            if (data.m_chara_id == characterId && data.m_stage_id == stageId)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>APIリクエスト発行</summary>
    public static void RequestStoryRoute(ApiRequest request)
    {
        // Static, so it can be queued without the instance; this request sends no parameters.
        request.AddPreRequest("/story/route/get_list", (object)null);
    }

    /// <summary>リクエスト応答からデータセットの構築</summary>
    /// <param name="data">データ</param>
    public void SetStoryRouteMapData(LitJson.JsonData data)
    {
        // A null response or non-zero result throws before Clear runs, so the existing list stays
        // as it was.
        if (null == data || 0 != (int)data["result"])
        {
            throw new Exception("request is failed.");
        }

        try
        {
            // The old entries are cleared before parsing, so if a key is missing partway through,
            // the entries read so far remain and the rest are dropped.
            this.list.Clear();
            int routeNum = int.Parse(data["route_num"].ToString());
            JsonData routeData = data["route_data"];
            if (routeData.IsArray)
            {
                // route_num, not the array length, decides how many elements are read; for
                // example, route_num 2 reads routeData[0] and routeData[1].
                for (int i = 0; i < routeNum; ++i)
                {
                    StoryRouteData setData = new StoryRouteData();

                    setData.m_route_id = Utility.JsonToInt("m_route_id", routeData[i], string.Empty);

                    JsonData tmpData;
                    if (routeData[i].TryGetValue("m_stage_id", out tmpData) == true)
                    {
                        setData.m_stage_id = Utility.JsonToInt("m_stage_id", routeData[i], string.Empty);
                    }
                    else
                    {
                        // m_stage_id存在しない場合は0を設定しておく
                        setData.m_stage_id = 0;
                    }
                    setData.m_chara_id = Utility.JsonToInt("m_chara_id", routeData[i], string.Empty);

                    setData.title = Utility.JsonToString("title", routeData[i], string.Empty);
                    setData.display_flag = Utility.JsonToInt("display_flag", routeData[i], string.Empty);
                    setData.sweet_clear = Utility.JsonToInt("sweet_clear", routeData[i], string.Empty);
                    setData.ecstasy_clear = Utility.JsonToInt("ecstasy_clear", routeData[i], string.Empty);
                    setData.sweet_script_file = Utility.JsonToString("sweet_script_file", routeData[i], string.Empty);
                    setData.ecstasy_script_file = Utility.JsonToString("ecstasy_script_file", routeData[i], string.Empty);

                    list.Add(setData);
                }
            }
        }
        catch (KeyNotFoundException e)
        {
            // A missing key is reported through the assert and then swallowed, so the caller sees
            // no exception.
            Utility.ASSERT_MESS(false, e.ToString());
        }
    }

    /// <summary>ストーリールート設定申請</summary>
    /// <param name="request">リクエスト</param>
    /// <param name="routeId">設定ID</param>
    public static void SetStoryRoute(ApiRequest request, int routeId)
    {
        // Sends the chosen id as m_route_id. RegistStoryRoute only checks the result, so
        // activeRouteId changes only after GetActiveRoute and RegistActiveRoute run again.
        request.AddPreRequest(
            "/story/route/set_active",
            new Dictionary<string, int>
            {
                { "m_route_id", routeId }
            }
        );
    }

    /// <summary>ストーリールート設定申請結果応答</summary>
    /// <param name="data">申請結果</param>
    public void RegistStoryRoute(LitJson.JsonData data)
    {
        if (null == data || 0 != (int)data["result"])
        {
            throw new Exception("error");
        }
    }
	
    /// <summary>ストーリールート設定取得申請</summary>
    /// <param name="request">リクエスト</param>
    public void GetActiveRoute(ApiRequest request)
    {
        // An instance method, unlike the other request helpers, though it reads no instance state.
        request.AddPreRequest("/story/route/get_active", (object)null);
    }

    /// <summary>ストーリールート設定取得結果応答</summary>
    /// <param name="data">申請結果</param>
    public void RegistActiveRoute(LitJson.JsonData data)
    {
        if (null == data || 0 != (int)data["result"])
        {
            throw new Exception("error");
        }

        // インスタンス内データの更新
        storyId = 0;
        useTiketFlag = false;
        name = string.Empty;

        // Because the reset happens before this check, a response without data clears the story,
        // ticket and name values but keeps the previous route and character ids.
        JsonData responseData;
        if (data.TryGetValue("data", out responseData) == false)
        {
            return;
        }

        this.activeRouteId = Utility.JsonToInt("m_route_id", responseData, string.Empty);

        // Voices are loaded only for a non-zero route id.
        if (this.activeRouteId != 0)
        {
            //ボイスをロード
            VoiceManager.I.LoadRouteVoice(this.activeRouteId);
        }

        this.activeCharacterId = Utility.JsonToInt("m_chara_id", responseData, string.Empty);
        if (null == responseData)
        {
            return;
        }

        JsonData tmp;
        if (responseData.TryGetValue("m_story_id", out tmp) == true)
        {
            // m_story_id is parsed only when present; otherwise storyId stays 0 and StoryEnded
            // reports true.
            storyId = int.Parse(responseData["m_story_id"].ToString());
        }

        if (responseData.TryGetValue("ticket_use_flag", out tmp) == true)
        {
            // Only the value 1 sets the flag; 0 or any other number leaves it false.
            useTiketFlag = (int.Parse(responseData["ticket_use_flag"].ToString()) == 1);
        }

        name = Utility.JsonToString("name", responseData, string.Empty);
    }

    /// <summary>ストーリーチケット使用のストーリーを再生しているか</summary>
    /// <returns>再生しているかどうか</returns>
    public bool IsStoryUseTicket()
    {
        // Both conditions must hold, so a ticket flag from a response without a story id still
        // gives false.
        return storyId > 0 && useTiketFlag == true;
    }

    /// <summary>取得したキャラ管理名</summary>
    public string Name
    {
        get { return name; }
    }
	
    List<ClearRouteData> clearRouteData = new List<ClearRouteData>();

    /// <summary>クリアルート取得結果応答から内部データセットの構築</summary>
    /// <param name="data">データ</param>
    public void SetClearRouteData(JsonData data)
    {
        // A new list is built and then swapped in whole, so readers never see a half-filled list.
        List<ClearRouteData> clear_route_data = new List<ClearRouteData>();
        JsonData p_clear_route_num;
        if (data.TryGetValue("clear_route_num", out p_clear_route_num) == true)
        {
            int clear_route_num = int.Parse(p_clear_route_num.ToString());

            if (clear_route_num > 0)
            {
                JsonData p_clear_route_data;
                if (data.TryGetValue("clear_route_data", out p_clear_route_data) == true)
                {
                    if (p_clear_route_data.IsArray)
                    {
                        Utility.JsonToList(clear_route_data, p_clear_route_data);
                    }
                }
            }
            // Reached whenever clear_route_num exists. A count of 0, or a missing or non-array
            // clear_route_data, replaces the old data with an empty list. Without a
            // clear_route_num key, the previous list is kept.
            clearRouteData = clear_route_data;
        }
    }

    /// <summary>クリアルートデータの設定データ件数取得</summary>
    public int ClearRouteDataCount
    {
        get { return this.clearRouteData.Count; }
    }

    /// <summary>インデックスよりクリアルートデータを取得</summary>
    /// <param name="index">インデックス</param>
    /// <returns>クリアルートデータ</returns>
    public ClearRouteData GetClearRouteDataByIndex(int index)
    {
        try
        {
            // An index out of range is reported through the assert, and null is returned below.
            return this.clearRouteData[index];
        }
        catch (System.ArgumentOutOfRangeException e)
        {
            Utility.ASSERT_MESS(false, e.ToString());
        }

        return null;
    }

    /// <summary>クリアルートデータ</summary>
    public class ClearRouteData
    {
        public int m_route_id;
        public int story_branch_type;
        public int scenario_number;
    }
}
