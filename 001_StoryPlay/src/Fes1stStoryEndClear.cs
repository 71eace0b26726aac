/*
 * Shows the clear part of the story end screen only when the story has been cleared. PreRequest
 * queues a story load whose response sets the flags. After exclusion, a coroutine waits for that
 * response before releasing the lock. A response without clear_flag, or with a value other than
 * "1", hides the object.
 */
using UnityEngine;
using System.Collections;

public class Fes1stStoryEndClear : AttachUnitBehaviour {

	/// <summary>
	/// 通信を受け取るためのクラスインスタンスを生成.
	/// </summary>
	private ApiRequest		request;
	
	
	/// <summary>
	/// 終了フラグ
	/// </summary>
	private bool			requestCompletedFlag = false;
	private bool			enableFlag = true;
	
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
		// Polls each frame, so the lock stays until the story load response arrives.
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
		//終了判定処理
		AddPreRequest( this.request, "/fes1st/story/load" , null , (ApiRequest.Response response)=>{
			if (response.data["result"].ToString() != "0")
			{
				Utility.ASSERT_MESS( false ,response.data["error_msg"].ToString());
			}

			//シナリオ判別用
			if( !response.data.Keys.Contains( "clear_flag" ) || response.data["clear_flag"].ToString() != "1" )
			{
				// もし未クリアだった場合は表示しない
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
		Application.LoadLevel("Fes1stCharaSelect");
	}
}
