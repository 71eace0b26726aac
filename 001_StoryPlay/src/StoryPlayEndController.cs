/*
 * Reports a finished story to "/story/play/clear" and picks the next scene from the reply.
 * PreRequest builds the post from the story_id stored under "Story", adds choice_answer when the
 * "StoryLoad" entry has one, and clears halt status "1", the value StoryLoadHandler uses as
 * _MainStoryType. ProcResponse handles only that method's reply and passes every other reply to
 * the base class.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Util;

/// <summary>
/// Controller of scene 'StoryPlayEnd'
/// </summary>
public class StoryPlayEndController : SceneController
{
  protected override void PreRequest(ApiRequest request)
  {
    base.PreRequest(request);

    // Both PermanentMemory entries must deserialize to dictionaries, because they are indexed
    // directly below.
    var storyLoad = MiniJson.Deserialize(PermanentMemory.Singleton().Get("StoryLoad")) as Dictionary<string, object>;
    var storyHash = MiniJson.Deserialize(PermanentMemory.Singleton().Get("Story")) as Dictionary<string, object>;
    var post = new Dictionary<string, object>();
    post["story_id"] = storyHash["story_id"];

    StoryHandler.ClearHaltStatus("1");
    
    if (storyLoad.ContainsKey("choice_answer"))
    {
      post["choice_answer"] = storyLoad["choice_answer"];
    }
    request.AddPreRequest("/story/play/clear", post);
  }

  /// <summary>
  /// レスポンスの処理
  /// </summary>
  protected override bool ProcResponse(ApiRequest.Response response)
  {
    // ----------------------------------
    // Api Event
    // ----------------------------------
    if ("/story/play/clear".Equals(response.method))
    {
      var moveFlag = false;
      var nextScene = "StoryEnd";

      // The scene changes only when result is 0; the memory updates below happen either way.
      moveFlag = ((int)response.data["result"] == 0);

      PermanentMemory.Singleton().Set("UseTicket", response.data["ticket_use_flag"].ToString());

      // An Intercept entry replaces the default StoryEnd and is consumed here, but the is_mission
      // branch below can still override it.
      var intercept = PermanentMemory.Singleton().Get("Intercept");
      if (intercept != null)
      {
        // 次の画面へ移動前に、一時的に画面を記憶しておく（インターセプトポイント）用途
        nextScene = intercept;
        PermanentMemory.Singleton().Clear("Intercept");
      }

      // last_story is checked first, then is_mission, and only otherwise is the next story stored.
      if ((bool)response.data["last_story"])
      {
        // シナリオが終了した場合
        PermanentMemory.Singleton().Clear("NextStory");
        PermanentMemory.Singleton().Clear("StoryPoint");

        PermanentMemory.Singleton().Set("SweetClearFlag", response.data["is_sweet_clear_first"].ToString());
        PermanentMemory.Singleton().Set("EcstasyClearFlag", response.data["is_ecstasy_clear_first"].ToString());
        PermanentMemory.Singleton().Set("AllClearFlag", response.data["is_all_clear_first"].ToString());
      }
      else if ((bool)response.data["is_mission"])
      {
        // ミッション情報が発生、ミッション画面へ
        nextScene = "MissionStart";
      }
      else
      {
        // それ以外 = タップして次へ時
        LitJson.JsonData nextStory = response.data["next_story"];
        // 次のストーリデータ
        string nextStoryJson = nextStory.ToJson();
        // The next story and user JSON are stored under NextStory and StoryPoint, the same keys
        // StoryLoadHandler clears when a scenario ends.
        string nextUser = response.data["user"].ToJson();
        PermanentMemory.Singleton().Set("NextStory", nextStoryJson);
        PermanentMemory.Singleton().Set("StoryPoint", nextUser);
      }

      // 画面遷移
      if (moveFlag)
      {
        // nextScene goes through TutorialEngine.SceneChange before it is loaded.
        Application.LoadLevel(TutorialEngine.SceneChange(nextScene));
      }
      else
      {
        Debug.LogError("StoryPlayEnd error.");
      }

      // True is returned for a clear reply even when the scene did not change.
      return true;
    }
    // ----------------------------------

    return base.ProcResponse(response);
  }
}
