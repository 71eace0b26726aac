/*
 * Mission start scene. Start sets the API-wait state and fades in, and PreRequest queues
 * "/story/mission/start" with no parameters. Once the JSON is parsed, init picks love or avatar
 * mission visuals from MissionStartManager.I.BootType and starts entry 0 of uiAnimeList, then the
 * state becomes None. A tap plays uiAnime, and Update polls until it stops, then loads the mission
 * top scene.
 */
using UnityEngine;
using LitJson;

public class MissionStartController : SceneController
{
	private enum ESubTask {
		ESubTaskNone = 0,						// 開始待ち
		ESubTaskWaitForAPI,						// API完了待ち
		ESubTaskStartUIAnime,					// UIアニメ開始
		ESubTaskStartUIAnimeEnd,				// UIアニメ終了
		ESubTaskNum,
	};
	private ESubTask eSubTask;					// わかりやすくするためサブタスクに分割.

	public UISimpleAnimation uiAnime;
	public UISimpleAnimationList uiAnimeList;

	protected override void Start() {
		// This is set before base.Start runs, so the state is defined from the first frame.
		eSubTask = ESubTask.ESubTaskWaitForAPI;
	
		FadeController.FadeIn( 0.3f );
		base.Start();
	}

	protected override void PreRequest(ApiRequest request) {
		request.AddPreRequest("/story/mission/start", null);
	}

	protected override void OnJsonParsed() {
		base.OnJsonParsed();

		init();
		// The API-wait state ends only here, after init has set up the visuals.
		eSubTask = ESubTask.ESubTaskNone;
	}

	protected void init() {
		MissionStartManager.EBootType eType = MissionStartManager.I.BootType;
		
		if( eType == MissionStartManager.EBootType.LoveMission ) {
			InitLoveMission();
		} else {
			InitAvatarMission();
		}

		uiAnimeList.StartAnime( 0 );
	}

	protected override void Update() {
		base.Update();
		
		switch (eSubTask) {
		case ESubTask.ESubTaskNone:				// 開始待ち.
		// Both wait states do nothing; progress comes from OnJsonParsed or OnTap.
		case ESubTask.ESubTaskWaitForAPI:		// API完了待ち.
			break;
		case ESubTask.ESubTaskStartUIAnime:		// UIアニメ開始.
			SubTaskStartUIAnime();
			break;
		case ESubTask.ESubTaskStartUIAnimeEnd:	// UIアニメ終了.
			break;
		}
	}
	
	private void InitLoveMission() {
		
		GameObject loveMissionTextInstnace = GameObject.Find( "LoveMissionText" );
		loveMissionTextInstnace.SetActive( true );
		
		GameObject avatarMissionTextInstnace = GameObject.Find( "AvatarMissionText" );
		avatarMissionTextInstnace.SetActive( false );
	}
	
	private void InitAvatarMission() {
		
		// init and next pair up by index, so they must stay the same length and order. For
		// example, the object "DecoMissionLetter3Red" gets the sprite "DecoMissionLetter3Violet".
		// A shorter next array throws IndexOutOfRangeException.
		string[] init = {
			"DecoMissionLetter3Red",
			"DecoMissionLetter4Red",
			"DecoMissionCardLoveMission",
			"DecoMissionLettarHorn4RedLeft",
			"DecoMissionLettarHorn3RedLeft",
			"DecoMissionLettarHorn2RedLeft",
			"DecoMissionLettarHorn1RedLeft",
			"LoveMissionFace",
		};
		string[] next = {
			"DecoMissionLetter3Violet",
			"DecoMissionLetter4Violet",
			"DecoMissionCardAvatarMission",
			"DecoMissionLettarHorn4Violet",
			"DecoMissionLettarHorn3Violet",
			"DecoMissionLettarHorn2Violet",
			"DecoMissionLettarHorn1Violet",
			"DecoMissionCardFaceAvatarMission",
		};
		
		int max = init.Length;
		for( int i = 0; i < max; i++ ) {
			// GameObject.Find returns only active objects, so each named object must be active
			// here or GetComponent is called on null.
			UISprite uiSprite = GameObject.Find( init[ i ] ).GetComponent< UISprite >();
			uiSprite.spriteName = next[ i ];
		}
		
		GameObject loveMissionTextInstnace = GameObject.Find( "LoveMissionText" );
		loveMissionTextInstnace.SetActive( false );
		
		GameObject avatarMissionTextInstnace = GameObject.Find( "AvatarMissionText" );
		avatarMissionTextInstnace.SetActive( true );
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

		GameSceneController.loadMissionTopScene ();
	}

	/// <summary>
	/// タップした.
	/// </summary>
	public void OnTap() {
		// アニメーション中は無視する.
		if (GameUtility.IsPlayUIAnime(uiAnime)) {
			return;
		}

		// UIアニメを開始.
		eSubTask = ESubTask.ESubTaskStartUIAnime;
		uiAnime.Play();
	}
}
