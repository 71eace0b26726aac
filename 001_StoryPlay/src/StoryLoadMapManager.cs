/*
 * Singleton that parses a story-map JSON response into StoryLoadMapData entries and keeps them in
 * two lists. Routes with a nonzero display_flag go to list, and the rest go to hidelist.
 * SetStoryLoadMapData first clears all earlier state, then reads the player's route, score,
 * scenario number and clear flag from act_u_game, then builds one entry per route. Lookups by
 * character id return the first match and assert on a miss.
 */
using System.Collections.Generic;
using LitJson;

public sealed class StoryLoadMapManager
{
	private List<StoryLoadMapData> list = new List<StoryLoadMapData>();
	private List<StoryLoadMapData> hidelist = new List<StoryLoadMapData>();

	/// <summary>
	/// Only Clear ever sets choice_point; parsing stores the score on the active route instead.
	/// </summary>
	public int choice_point{ get; private set; }
	public int scenario_number{ get; private set; }
	public bool clear_flag{ get; private set; }

	#region [singleton]
	static StoryLoadMapManager instance = new StoryLoadMapManager ();

	private StoryLoadMapManager(){}

	public static StoryLoadMapManager GetInstance()
	{
		return instance;
	}

	public static StoryLoadMapManager I
	{
		get { return instance; }
	}
    #endregion

	public int Count
	{
		get { return list.Count; }
	}

    /// <summary>
    /// Searches only the visible list. It returns 0 both on a miss and for an inactive route, since
    /// inactive routes get ChoicePoint 0.
    /// </summary>
    public int GetChoicePoint(int characterId) {
        foreach (var storyMapData in list)
        {
			if (storyMapData.mapInfo.CharacterId == characterId)
			{
				return storyMapData.mapInfo.ChoicePoint;
			}
		}
        return 0;
    }

    public StoryLoadMapData GetRouteData(int characterId) {
        foreach (var storyMapData in list)
        {
			if (storyMapData.mapInfo.CharacterId == characterId)
			{
				return storyMapData;
			}
		}
        // Hidden routes are not searched here. Once ASSERT returns, null comes back.
        Utility.ASSERT (false);
		return null;
    }

	public int HideCount
	{
		get { return hidelist.Count; }
	}

	public StoryLoadMapData GetHideRouteData(int characterId) {
		foreach(var storyMapData in hidelist)
		{
			if (storyMapData.mapInfo.CharacterId == characterId) 
			{
				return storyMapData;
			}
		}
        Utility.ASSERT (false);
		return null;
	}

	public void Clear()
	{
		list.Clear();
		hidelist.Clear ();
		choice_point = 0;
		scenario_number = 0;
		clear_flag = false;
	}

	public void SetStoryLoadMapData(JsonData data)
	{
		// A null response or a nonzero result throws before Clear, so the earlier data is kept.
		if (data == null || (int)data["result"] != 0){ throw new System.Exception( "request is failed." ); }

		try
		{
			// Because clearing happens inside the try, a missing key partway through leaves only
			// the routes parsed so far.
			Clear ();

			int score = 0;
			int rootid = 0;

			JsonData status_info = data ["act_u_game"];
			// Without act_u_game, score and rootid stay 0, so only a route whose id is 0 would be
			// active.
			if( status_info != null )
			{
				score = Utility.JsonToInt("story_game_score", status_info);
				rootid = Utility.JsonToInt("m_route_id", status_info);
				scenario_number = Utility.JsonToInt("scenario_number", status_info);
				clear_flag = Utility.JsonToInt("clear_flag", status_info) == 1;
			}

            // route_num drives the loop, so route_data must hold at least that many entries.
            int routeNum = int.Parse (data ["route_num"].ToString ());

            JsonData route_infos = data ["route_data"];

            for (int r = 0; r < routeNum; ++r) {
                JsonData route = route_infos [r];
				JsonData info = route ["info"];
				JsonData storys = route ["story"];

                StoryLoadMapData storyMapData = new StoryLoadMapData ();
                storyMapData.mapInfo.RouteId = Utility.JsonToInt( "m_route_id",info);
				JsonData stagedata;
				// m_stage_id is optional; when it is absent, the stage is 0.
				if( info.TryGetValue("m_stage_id", out stagedata) )
				{
					storyMapData.mapInfo.StageId = Utility.JsonToInt ("m_stage_id", info);
				}
				else
				{
					storyMapData.mapInfo.StageId = 0;
				}
                storyMapData.mapInfo.CharacterId = Utility.JsonToInt("m_chara_id",info );

                // The title is the route id as text.
                storyMapData.mapInfo.Title = info ["m_route_id"].ToString ();
                // For example, with rootid 3, the route whose m_route_id is 3 becomes active and
                // carries the score as its ChoicePoint; every other route gets 0.
                storyMapData.active = storyMapData.mapInfo.RouteId == rootid ? true : false;
                storyMapData.mapInfo.ChoicePoint = storyMapData.active? score : 0;

				int displayflag = Utility.JsonToInt("display_flag", info);

                // A story value that is not an array adds no stories.
                if (storys.IsArray)
                {
                    int count = storys.Count;
                    for (int s = 0; s < count; ++s)
                    {
                        JsonData story = storys [s];
                        JsonData json = story;
						StoryLoadMapData.StoryRouteData data1 = new StoryLoadMapData.StoryRouteData();
						int btype = Utility.JsonToInt("story_branch_type",json);
						data1.StoryId = Utility.JsonToInt("m_story_id",json);
						// The integer is cast without a range check: 1 gives Angel and 2 gives
						// Devil.
						data1.BranchType = (StoryLoadMapData.EBranchType)btype;
						data1.StoryName = json ["name"].ToString ();
						// Every detail string gets the [000000] prefix put in front.
						data1.StoryDetail = "[000000]" + json ["details"].ToString ();
						data1.LevelId = Utility.JsonToInt("level_id",json);
						storyMapData.storyList.Add(data1);
                    }
                }

				if( displayflag != 0 )
				{
					list.Add (storyMapData);
				}
				else
				{
					hidelist.Add (storyMapData);
				}
            }
		}
		catch(System.Collections.Generic.KeyNotFoundException e)
		{
			// Only missing keys are caught here; other exceptions, such as a failed route_num
			// parse, propagate.
			Utility.ASSERT_MESS(false,e.ToString());
		}
	}
}
