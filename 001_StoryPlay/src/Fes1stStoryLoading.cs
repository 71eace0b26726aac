/*
 * Fetches the next festival story and picks the scene to load. PreRequest queues
 * /fes1st/story/load, and its response does one of three things. It stores a playable story under
 * "Story", sends the player to the story end when a mission is reached, or clears the story keys
 * when nothing remains. After exclusion, a coroutine checks once a second for that response and
 * then loads the chosen scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Util;
using LitJson;

public class Fes1stStoryLoading : AttachUnitBehaviour
{
	//サーバーのストーリータイプ一覧を見ると、これがフェス用のストーリータイプ・・・という消去法
	private const string _FesStoryType = "2";

	private ApiRequest	request;
	private bool		requestCompletedFlag = false;
	private string nextScene = "Story";

	public override void OnExclusion()
	{
		base.OnExclusion();
		
		StartCoroutine(WaitPreRequestCompleted());
	}

	/// <summary>
	/// 終了待ち
	/// </summary>
	/// <returns></returns>
	IEnumerator WaitPreRequestCompleted()
	{
		while (!requestCompletedFlag)
		{
			// Checked once a second, so the scene change can lag the response by up to one second.
			yield return new WaitForSeconds(1.0f);
		}
		Application.LoadLevel(nextScene);
	}

	public override void PreRequest(ApiRequest request)
	{
		// 通信情報を格納
		this.request = request;
		
		// ストーリー読み込み処理
		AddPreRequest( this.request, "/fes1st/story/load" , null , (ApiRequest.Response response)=>{
            if (response.data["result"].ToString() != "0")
			{
				Utility.ASSERT_MESS( false ,response.data["error_msg"].ToString());
			}
			
            //シナリオ
			JsonData story;
            if( response.data.TryGetValue("next_story" ,out story) )
            {
				story["first_name"]			= UserManager.I.Me.FirstName;
				story["last_name"]			= UserManager.I.Me.LastName;
				
                // server側ストーリータイプの内、フェス用のストーリータイプで上書き
				story["story_type"]			= _FesStoryType;
				story["sheet_number"]		= 1;
                story["return_view_name"]	= "Fes1stStoryPlayEnd";
                // The scenario id is taken from the story file name, and the story type above is
                // forced to the festival value.
                story["scenario_id"]        = story["story_file_name"];
				story["vid"]				= SaveData.I.UserID;
				// Fes1stStoryPlayEnd.PreRequest later reads this "Story" entry for the story id
				// and type.
				PermanentMemory.Singleton().Set("Story", story.ToJson());
				PermanentMemory.Singleton().Set("NextScene", "Fes1stStoryPlayEnd");
				
				nextScene = "Story";
				
            }
            else if( (int)response.data["mission_flag"] == 1 )
            {
                //story分岐終了

				PermanentMemory.Singleton().Set("NextScene", "Fes1stStoryEnd");

				nextScene = "Fes1stStoryEnd";

            }
            else
            {
                //ストーリが無くなった場合
                PermanentMemory.Singleton().Clear("NextStory"   );
			    PermanentMemory.Singleton().Clear("StoryPoint" );
				PermanentMemory.Singleton().Set("NextScene", "Fes1stStoryPlayEnd");
				nextScene = "Fes1stStoryPlayEnd";
            }
			
			
			requestCompletedFlag = true;
		} );
	}
	

	public override void OnAttachRequestCompleted()
	{
		
	}
}
