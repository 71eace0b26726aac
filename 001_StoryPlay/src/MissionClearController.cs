/*
 * Mission clear scene. It fades in, then queues a "/story/mission/clear" request carrying the
 * current avatar mission route. On a successful response it stores flags in PermanentMemory and
 * may change the next scene to StoryEnd. A tap starts uiAnime, and Update polls until the
 * animation stops, then loads nextScene with preload.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionClearController : SceneController
{
	/// <summary>
	/// Request parameter object that carries the route as an int; it derives from SnsId.
	/// </summary>
	private class ClearParam : SnsId {
		public int route;
		public ClearParam(int route) {
			this.route = route;
		}
	}

	private enum ESubTask {
		ESubTaskNone = 0,						// 開始待ち
		ESubTaskStartUIAnime,					// UIアニメ開始
		ESubTaskStartUIAnimeEnd,				// UIアニメ終了
		ESubTaskNum,
	};
	private ESubTask eSubTask;					// わかりやすくするためサブタスクに分割.

	public UISimpleAnimation uiAnime;

	protected GameScene.EScene nextScene;

	protected override void Start() {
		base.Start();

		eSubTask = ESubTask.ESubTaskNone;

		// This is the default destination; only a successful response with mission_type 1 changes
		// it.
		nextScene = GameScene.EScene.StoryLoad;

		HideLoadingIconAnime();
		FadeController.FadeIn(0.3f);
	}

	protected override void PreRequest(ApiRequest request) {
		EAvatarMissionRoute route = MissionTopAvatarBoxController.eCurrent;

		request.AddPreRequest("/story/mission/clear", new ClearParam((int)route));
	}

	protected override bool ProcResponse(ApiRequest.Response response) {
		if ("/story/mission/clear".Equals(response.method)) {
			bool result = false;
			// A result of 0 means success; any other value logs an error and leaves nextScene and
			// memory untouched.
			result = (int)response.data["result"] == 0 ? true : false;
			if (result) {
				// 高感度MAXアップフラグ.
				if ((int)response.data["mate_count_max_up_flag"] == 1) {
					PermanentMemory.Singleton().Set (StoryEndController.FRIEND_MAX_UP_CHECK, "1");
				}
				
				// For mission_type 1 it clears "UseTicket" to "0", stores the response's story
				// JSON as "NextStory", and stores an empty serialized dictionary as "StoryPoint".
				if ((int)response.data["mission_type"] == 1) {
					nextScene = GameScene.EScene.StoryEnd;
					PermanentMemory.Singleton().Set("UseTicket", "0");
					Dictionary<string, object> storyPoint = new Dictionary<string, object>();
					string nextStory = response.data["story"].ToJson();
					PermanentMemory.Singleton().Set("NextStory", nextStory);
					PermanentMemory.Singleton().Set("StoryPoint", Util.MiniJson.Serialize(storyPoint));
				}
			} else {
				Debug.LogError("MissionClear error.");
			}
		}
		// The base handling runs for every response, matching or not.
		return base.ProcResponse(response);
	}

	protected override void Update() {
		base.Update();

		switch (eSubTask) {
		case ESubTask.ESubTaskNone:				// 開始待ち.
			break;
		case ESubTask.ESubTaskStartUIAnime:		// UIアニメ開始.
			SubTaskStartUIAnime();
			break;
		case ESubTask.ESubTaskStartUIAnimeEnd:	// UIアニメ終了.
			break;
		}
	}

	/// <summary>
	/// サブタスク:UIアニメ開始.
	/// </summary>
	public void SubTaskStartUIAnime() {
		if (GameUtility.IsPlayUIAnime(uiAnime)) {
			return;
		}

		// 完了.
		eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;

		// The state is set to the end step first, so this load happens once.
		GameSceneController.loadScene (nextScene, /*preload*/ true);
	}

	/// <summary>
	/// タップした.
	/// </summary>
	public void OnTap() {
		// アニメーション中は無視する.
		if (GameUtility.IsPlayUIAnime(uiAnime) || eSubTask != ESubTask.ESubTaskNone) {
			return;
		}

		// UIアニメを開始.
		eSubTask = ESubTask.ESubTaskStartUIAnime;
		uiAnime.Play();
	}
}
