/*
 * Shows the mission-start screen after two server calls, avatar and loveness, whose callbacks set
 * the mission type. OnExclusion waits in a coroutine until the loveness callback sets
 * requestCompletedFlag, then init picks the path. With no mission it loads "Fes1stStoryEnd" at
 * once; otherwise it swaps text and sprites for the mission kind and starts the first animation. A
 * tap plays uiAnime, and when that stops, Update loads "Fes1stStoryEnd".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fes1stMissionStart : AttachUnitBehaviour
{
	/// <summary>
	/// Server mission_type values are compared as strings; only "9" is tested, so any other value
	/// counts as a mission.
	/// </summary>
	private	const string	MISSION_TYPE_NONE		= "9";
	private const string MISSION_TYPE_MISSION	= "1"; 
	private const string MISSION_TYPE_BRANCH		= "2"; 
	
	private enum ESubTask {
		ESubTaskWaitForAPI,
		ESubTaskStartUIAnime,
		ESubTaskStartUIAnimeEnd,
	}
	private enum EMissionType {
		EMissionTypeNone,
		EMissionTypeLaveness,
		EMissionTypeAvatar,
	}
	private ApiRequest request;
	private bool requestCompletedFlag;
	private EMissionType eMissionType;
	private ESubTask eSubTask;
	public UISimpleAnimation uiAnime;
	public UISimpleAnimationList uiAnimeList;
	
	public override void OnExclusion()
	{
		base.OnExclusion();
		StartCoroutine( WaitPreRequestCompleted() );
	}

	private IEnumerator WaitPreRequestCompleted() {
		// Checked once per frame until the flag is set.
		while( requestCompletedFlag == false ){
			yield return null;
		}
		eSubTask = ESubTask.ESubTaskWaitForAPI;
		init();
	}
	
	public override void PreRequest(ApiRequest request)
	{
		this.request = request;
		AddPreRequest(this.request, "/fes1st/mission/avatar/start", null,
		              delegate(ApiRequest.Response response) {
			//err
			if(response.data["result"].ToString() != "0") {
				// A non-"0" result asserts with the server's message and leaves eMissionType
				// unchanged.
				Utility.ASSERT_MESS(false, response.data["error_msg"].ToString());
				return;
			}

			// If both calls report a mission, the callback that runs later decides eMissionType.
			if (response.data["mission_type"].ToString() != MISSION_TYPE_NONE) {
				//avatarあり
				eMissionType = EMissionType.EMissionTypeAvatar;
			}
		}
		);
		AddPreRequest(this.request, "/fes1st/mission/loveness/start", null,
		              delegate(ApiRequest.Response response) {
			//err
			if(response.data["result"].ToString() != "0") {
				Utility.ASSERT_MESS(false, response.data["error_msg"].ToString());
				requestCompletedFlag = true;
				return;
			}
			if (response.data["mission_type"].ToString() != MISSION_TYPE_NONE) {
				//lovenessあり
				eMissionType = EMissionType.EMissionTypeLaveness;
			}
			// Set only in this callback; the avatar callback alone does not finish the wait.
			requestCompletedFlag = true;
		}
		);
	}

	public override void OnAttachRequestCompleted(){
	}

	protected void init() {
		if(eMissionType == EMissionType.EMissionTypeNone) {
			Application.LoadLevel("Fes1stStoryEnd");
			return;
		}
		else if(eMissionType == EMissionType.EMissionTypeLaveness) {
			InitLoveMission();
		}
		else {
			InitAvatarMission();
		}
		// Reached only when a mission exists.
		uiAnimeList.StartAnime(0);
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();
		switch(eSubTask) {
		case ESubTask.ESubTaskWaitForAPI:
			break;
		case ESubTask.ESubTaskStartUIAnime:
			SubTaskStartUIAnime();
			break;
		case ESubTask.ESubTaskStartUIAnimeEnd:
			break;
		}
	}

	private void InitLoveMission() {
		// GameObject.Find returns only active objects, so both text objects must be active in the
		// scene beforehand.
		GameObject go = GameObject.Find("LoveMissionText");
		go.SetActive(true);
		GameObject goAvatar = GameObject.Find("AvatarMissionText");
		goAvatar.SetActive(false);
	}

	private void InitAvatarMission() {
		// Parallel tables: the object at index i gets the sprite name at index i, and both hold
		// eight entries.
		string[]	replaceObjTable = new string[]{
			"DecoMissionLetter3Red",
			"DecoMissionLetter4Red",
			"DecoMissionCardLoveMission",
			"DecoMissionLettarHorn4RedLeft",
			"DecoMissionLettarHorn3RedLeft",
			"DecoMissionLettarHorn2RedLeft",
			"DecoMissionLettarHorn1RedLeft",
			"LoveMissionFace",
		};
		
		string[]	replaceTexTable = new string[]{
			"DecoMissionLetter3Violet",
			"DecoMissionLetter4Violet",
			"DecoMissionCardAvatarMission",
			"DecoMissionLettarHorn4Violet",
			"DecoMissionLettarHorn3Violet",
			"DecoMissionLettarHorn2Violet",
			"DecoMissionLettarHorn1Violet",
			"DecoMissionCardFaceAvatarMission",
		};
		
		for(int i = 0, max = replaceObjTable.Length; i < max; i++) {
			GameObject replaceObj = GameObject.Find(replaceObjTable[i]);
			UISprite	uiSprite = replaceObj.GetComponent<UISprite>();
			uiSprite.spriteName = replaceTexTable[i];
		}
		
		GameObject go = GameObject.Find("LoveMissionText");
		go.SetActive(false);
		GameObject goAvatar = GameObject.Find("AvatarMissionText");
		goAvatar.SetActive(true);
	}
	
	public void SubTaskStartUIAnime() {
		if(GameUtility.IsPlayUIAnime(uiAnime)) {
			return;
		}
		eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;
		Application.LoadLevel("Fes1stStoryEnd");
	}
	
	public void OnTap()
	{
		// Only a playing animation blocks a replay; the current state is not checked.
		if(!GameUtility.IsPlayUIAnime(uiAnime)) {
			eSubTask = ESubTask.ESubTaskStartUIAnime;
			uiAnime.Play();
		}
	}
}
