/*
 * Picks the scene that follows StoryLoad and hands story data to the Story scene through the
 * PermanentMemory key "Story". Start jumps straight to Story when a forced payload is present or a
 * halted story can be resumed, and it sets cancelAPIRequest so that PreRequest and OnJsonParsed
 * skip the load request. Otherwise the "/story/play/load" request proceeds. SetStoryData turns a
 * load response into PermanentMemory entries, including NextScene, and OnJsonParsed reads that
 * entry, clears it and loads the scene it names.
 */
using System.Collections.Generic;
using UnityEngine;
using Util;

/// <summary>
/// Controller of scene 'StoryLoad'
/// </summary>
public class StoryLoadHandler : SceneController
{
  private const string _MainStoryType = "1";
  public static Dictionary<string, object> forceStoryData = null;
  bool cancelAPIRequest = false;

  private string _StoryType = "3";

  /// <summary>
  /// 初期化
  /// </summary>
  protected override void Start()
  {
    // Every asset bundle is unloaded here, before either branch below can load another scene.
    AssetManager.I.UnloadAssetBundleAll(true);
    FadeController.FadeIn(0f);
	
    // A forced payload takes precedence over any halt status, and it is nulled once serialized so
    // a later visit does not replay it.
    if (forceStoryData != null)
    {
      PermanentMemory.Singleton().Set("Story", MiniJson.Serialize(forceStoryData));
      forceStoryData = null;
      cancelAPIRequest = true;
      Application.LoadLevel("Story");
      return;
    }

    StoryHandler.HaltStatus hs = StoryHandler.GetHaltStatus(_MainStoryType);
    if (hs != null)
    {
      print("StoryId :" + hs.StoryId);
      print("ScenarioId :" + hs.ScenarioId);
      print("SheetNumber :" + hs.SheetNumber);
    }

    // Resuming needs all three halt fields to be valid; for example, StoryId 0 or SheetNumber 0
    // falls through to base.Start.
    if (hs != null && hs.ScenarioId != null && hs.StoryId > 0 && hs.SheetNumber > 0)
    {
      Dictionary<string, object> post = new Dictionary<string, object>();
      post["vid"] = SaveData.I.UserID;
      post["story_id"] = hs.StoryId;
      post["scenario_id"] = hs.ScenarioId;
      post["sheet_number"] = hs.SheetNumber;
      post["choice_answer"] = hs.Choiced;
      post["first_name"] = UserManager.I.Me.FirstName;
      post["last_name"] = UserManager.I.Me.LastName;
      post["story_type"] = _MainStoryType;
      post["return_view_name"] = "StoryPlayEnd";

      PermanentMemory.Singleton().Set("Story", MiniJson.Serialize(post));
      post = null;

      cancelAPIRequest = true;
      Application.LoadLevel("Story");
      return;
    }

    // This point is reached only when no direct jump to Story has happened.
    base.Start();
  }

  /// <summary>
  /// API実行前処理
  /// </summary>
  protected override void PreRequest(ApiRequest request)
  {
    if (cancelAPIRequest == true)
    {
      return;
    }
		
    request.AddPreRequest("/story/play/load", null);
  }

  /// <summary>
  /// ストーリー情報をセットする
  /// </summary>
  public static void SetStoryData(LitJson.JsonData data)
  {
    // When result is anything other than "0", error_msg is passed to Utility.ASSERT_MESS.
    if (data["result"].ToString() != "0")
    {
      Utility.ASSERT_MESS (false, data["error_msg"].ToString());
    }

    LitJson.JsonData story;
    if (data.TryGetValue("story", out story))
    {
      LitJson.JsonData user = data["user"];

      // @note story_type must be set as _MainStoryType.
      // Transporting story to StoryScene programs is done with saving jsondata with PermanentMemory under the key "Story".
      // So, to ensure the story load success, we should write "_MainStoryType" in order to recognize it's playing story with branch.
      PermanentMemory.Singleton().Set("StoryType", story["story_type"].ToString());
      story["first_name"] = (string)user["first_name"];
      story["last_name"] = (string)user["last_name"];
      story["story_type"] = _MainStoryType;
      // Setting sheet_number to 1 starts playback at the first sheet.
      story["sheet_number"] = 1;
      story["return_view_name"] = "StoryPlayEnd";
			
      PermanentMemory.Singleton().Set("Story", story.ToJson());
      PermanentMemory.Singleton().Set("NextScene", "Story");

    }
    else
    {
      // With no story in the response, clear_flag 0 leads to MissionStart; any other value clears
      // NextStory and StoryPoint and leads to StoryEnd.
      if ((int)data["clear_flag"] == 0)
      {
        PermanentMemory.Singleton().Set("NextScene", "MissionStart");
      }
      else
      {
        PermanentMemory.Singleton().Clear("NextStory");
        PermanentMemory.Singleton().Clear("StoryPoint");
        PermanentMemory.Singleton().Set("NextScene", "StoryEnd");
      }
    }
  }

  protected override void OnJsonParsed()
  {
    if (cancelAPIRequest == true)
    {
      return;
    }
		
    string nextScene = PermanentMemory.Singleton().Get("NextScene");
    // NextScene is cleared before loading so a stale value cannot steer a later parse.
    PermanentMemory.Singleton().Clear("NextScene");
    Application.LoadLevel(nextScene);

    base.OnJsonParsed();
  }

  void OnGUI()
  {
  }
}
