/*
 * Shows the next-story part of the end screen only while the story is neither cleared nor at a
 * mission. The story load response sets enableFlag. After exclusion, a coroutine waits for that
 * response, releases the lock and hides the object if it is disabled. Its button loads
 * Fes1stStoryLoad.
 */
using UnityEngine;
using System.Collections;

public class Fes1stStoryEndNext : AttachUnitBehaviour {

	/// <summary>
	/// 通信を受け取るためのクラスインスタンスを生成.
	/// </summary>
	private ApiRequest			request;
	
	/// <summary>
	/// 終了フラグ
	/// </summary>
	private bool				requestCompletedFlag = false;
	private bool				enddingFlag = false;

	private bool				enableFlag = true;

	public override void OnExclusion()
	{
		base.OnExclusion();

		StartCoroutine( WaitPreRequestCompleted() );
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
		OffExclusion();

		// 初回準備中表記以外下部はとりあえず非表示
		if( !enableFlag )
		{
			this.gameObject.SetActive( false );
		}

	}
	
	/// <summary>
	/// 通信前処理
	/// </summary>
	/// <param name="request"></param>
	public override void PreRequest(ApiRequest request)
	{
		
		this.request = request;
		//次へ判定処理
		AddPreRequest( this.request, "/fes1st/story/load" , null , (ApiRequest.Response response)=>{
			if (response.data["result"].ToString() != "0")
			{
				Utility.ASSERT_MESS( false ,response.data["error_msg"].ToString());
			}

			//シナリオ判別用
			if( response.data.Keys.Contains( "clear_flag" ) && response.data["clear_flag"].ToString() == "1" )
			{
				// A clear_flag of "1" hides this part, whatever mission_flag says.
				enableFlag = false;
			}
			else if( response.data["mission_flag"].ToString() != "0" )
			{
				// Reached when the story is not cleared. mission_flag is read without a key check,
				// and any value other than "0" hides this part.
				enableFlag = false;
			}

			requestCompletedFlag = true;
		});


	}
	
	/// <summary>
	/// 通信
	/// </summary>
	public override void OnAttachRequestCompleted()
	{
		
	}
	
	public void OnNextStory()
	{
		Application.LoadLevel("Fes1stStoryLoad");
	}
}
