/*
 * Reports a finished festival story and chooses the next scene. PreRequest takes the story id from
 * the stored "Story" entry and any choice answer from "StoryLoad", then posts the clear. It also
 * reads the choice bonus and branch flags from the response. After exclusion, a coroutine waits
 * for that response. A changed choice point shows a bonus popup whose button loads the next scene;
 * otherwise the scene loads at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Util;
using LitJson;

/// <summary>
/// Fes1stストーリー再生終了処理
/// </summary>
public class Fes1stStoryPlayEnd : AttachUnitBehaviour
{
	//サーバーのストーリータイプ一覧を見ると、これがフェス用のストーリータイプ・・・という消去法
	private const string _FesStoryType = "2";

	private ApiRequest request;
	private bool requestCompletedFlag = false;
	private string choice_point;
	private string choice_point_before;
	private int choice_point_result;

	private string nextScene = "Fes1stStoryEnd";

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
		while( !requestCompletedFlag )
		{
			yield return null;
		}
		// The bonus is the new value minus the previous one, so "15" and "10" give 5. When the
		// response lacked them, both strings stay null. Convert.ToInt32 turns null into 0, so the
		// difference is 0 and no popup appears.
		choice_point_result = System.Convert.ToInt32(choice_point) - System.Convert.ToInt32(choice_point_before);
		if( choice_point_result != 0 )
		{
			PopupUtility.ShowMiddleYesPopup("choicePopup" , "選択肢ボーナスGET♪" , "良い選択肢を選んだので、イベントラブ度が" + choice_point_result + "ポイントアップしました♪" , ScriptPopupController.TextColor.Black , ScriptPopupController.TextColor.Black,
			                                popupButton);
		}
		else
		{
			//Secene遷移
			Application.LoadLevel(nextScene);
		}
	}

	//popup
	void popupButton( ScriptPopupButton button)
	{
		Application.LoadLevel(nextScene);
	}

	public override void PreRequest(ApiRequest request)
	{
		this.request = request;

        //ストーリー読み込み
        Dictionary<string, object> _storyLoadDic = MiniJson.Deserialize( PermanentMemory.Singleton().Get( "StoryLoad" ) ) as Dictionary<string, object>;
        Dictionary<string, object> _storyDic     = MiniJson.Deserialize( PermanentMemory.Singleton().Get( "Story"    ) ) as Dictionary<string, object>;
        
        Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["m_fes1st_story_id"] = _storyDic["m_fes1st_story_id"];
		
		// Copies the story type into the "StoryType" key before the clear request is queued.
		PermanentMemory.Singleton().Set("StoryType" , _storyDic["story_type"].ToString());

		// choice_answer is sent only when the stored StoryLoad entry has one.
		if(_storyLoadDic.ContainsKey("choice_answer")){
			dic["choice_answer"] = _storyLoadDic["choice_answer"];
		}

		AddPreRequest( this.request, "fes1st/story/clear" , dic , (ApiRequest.Response response)=>{
			
			if (response.data["result"].ToString() != "0")
			{
				Utility.ASSERT_MESS( false ,response.data["error_msg"].ToString());
			}
			
			
			//選択肢ボーナスの処理

			if(response.data.Keys.Contains( "choice_point" ) && response.data.Keys.Contains( "choice_point_before")){
				// Both values are kept as strings and compared only after the wait in
				// WaitPreRequestCompleted.
				choice_point = System.Convert.ToString(response.data["choice_point"]);
				choice_point_before = System.Convert.ToString(response.data["choice_point_before"]);
				Debug.Log (choice_point);
				Debug.Log (choice_point_before);
			}
			
			//通常どおり
			
			nextScene = "Fes1stStoryEnd";
			
			//Popupから起動したstoryがあるかを調べる
			string next = PermanentMemory.Singleton().Get("Intercept");
			// An interrupting scene stored under "Intercept" replaces the default and is then
			// cleared. The clear and mission branches below still override it, so it survives only
			// when more story remains. For example, with Intercept set and is_mission true, the
			// result is Fes1stMissionStart.
			if( next != null )
			{
				nextScene = next;
				PermanentMemory.Singleton().Clear("Intercept");
			}
			

			
			//1st式シナリオ分岐処理
            if( response.data.Keys.Contains( "clear_flag" ) && response.data["clear_flag"].ToString() == "1" )
            {
                // ストーリー終了画面へ
                nextScene = "Fes1stStoryEnd";
            }
            else if( (bool)response.data["is_mission"] )
            { 
                // ミッション開始へ
                nextScene = "Fes1stMissionStart";
            }
            else
            {
                //storyがまだある場合
                string str = response.data["m_fes1st_story_next"].ToJson();

				// The next story segment is saved as JSON under "NextStory", while nextScene keeps
				// its default or the intercept value.
				PermanentMemory.Singleton().Set("NextStory" , str);

            }
			
			requestCompletedFlag = true;
		} );
	}
	
	
	public override void OnAttachRequestCompleted()
	{
		
	}

}
