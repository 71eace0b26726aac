/*
 * Ends a festival story screen. The exclusion lock is released right away, and the next-story
 * button either returns to character select or loads StoryLoad, depending on the ending flag.
 */
using UnityEngine;
using System.Collections;

public class Fes1stStoryEnd : AttachUnitBehaviour {

	/// <summary>
	/// 通信を受け取るためのクラスインスタンスを生成.
	/// </summary>
	private ApiRequest			request;
	
	/// <summary>
	/// 終了フラグ
	/// </summary>
	private bool				requestCompletedFlag = false;
	private bool				enddingFlag = false;

	public override void OnExclusion()
	{
		base.OnExclusion();
		OffExclusion();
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
	}

	/// <summary>
	/// 通信前処理
	/// </summary>
	/// <param name="request"></param>
	public override void PreRequest(ApiRequest request)
	{

		this.request = request;


	}

	/// <summary>
	/// 通信
	/// </summary>
	public override void OnAttachRequestCompleted()
	{

	}

	/// <summary>
	/// A set ending flag leads to character select; otherwise the StoryLoad scene is loaded to
	/// fetch the next part.
	/// </summary>
	public void OnNextStory()
	{
		if( enddingFlag )
		{
			FadeController.loadCharaSelectScene();
		}
		else
		{
			DebugLogManager.I.DebugLog("StoryLoad--------------------------------");
			Debug.Log("StoryLoad----------------------------");
			Application.LoadLevel("StoryLoad");
		}

	}
}
