/*
 * Shows the mission-clear screen: it waits for a tap, plays one UI animation, and loads the
 * "Fes1stStoryLoad" scene once that animation stops. PreRequest registers the avatar-start call
 * with an empty response handler. OnExclusion puts the screen back into the waiting state.
 */
using UnityEngine;

public class Fes1stMissionClear : AttachUnitBehaviour
{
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
		eSubTask = ESubTask.ESubTaskWaitForAPI;
	}

	public override void PreRequest(ApiRequest request) {
		this.request = request;
		AddPreRequest(this.request, "/fes1st/mission/avatar/start", null,
		              delegate(ApiRequest.Response response) {
		}
		);
	}

	public override void OnAttachRequestCompleted(){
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
	public void SubTaskStartUIAnime() {
		// Checked each frame after the tap; the scene loads on the first frame the animation is
		// not playing, and the End state keeps it from loading twice.
		if(GameUtility.IsPlayUIAnime(uiAnime)) {
			return;
		}
		eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;
		Application.LoadLevel("Fes1stStoryLoad");
	}
	
	public void OnTap()
	{
		// Taps during the animation or after the first tap are ignored so it is not restarted.
		if(!GameUtility.IsPlayUIAnime(uiAnime) && eSubTask == ESubTask.ESubTaskWaitForAPI) {
			eSubTask = ESubTask.ESubTaskStartUIAnime;
			uiAnime.Play();
		}
	}
}
