/*
 * Runs three scenes in turn against canned answers. First, the mission controller fills
 * MissionStartManager and MypageMissionCurrentManager from the start and current answers. Next, a
 * footer whose story button requests MissionTop while a mission is set. Last, the mission clear
 * controller, which stores the next story and a friend-max-up flag in PermanentMemory. Each
 * SceneRun.Until resets the loop, so each scene is built from scratch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The mission top's start and current mission, and the mission clear, through the server
// stand-in.
[Collection("GameServer")]
public class MissionTests
{
	readonly GameServerHost server;

	public MissionTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	[Fact]
	public void MissionStartsShowsCurrentAndClears() {
		server.Respond("/story/mission/start", "{\"status\":0,\"data\":[{\"result\":0,\"mission_params\":{\"type\":\"loveness\",\"user_loveness\":7,\"clear_loveness\":30,\"can_start\":\"true\"}}]}");
		server.Respond("/story/mission/get_current", "{\"status\":0,\"data\":[{\"result\":0,\"type\":\"loveness\",\"mission_clear_score\":30}]}");
		// The shop list gets empty item lists and zero use counts, so that request also receives a
		// valid answer.
		server.Respond("/shop/item/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"shop_data\":{\"ticket_item_list\":[],\"set_item_list\":[],\"closet_item_list\":[],\"warehouse_item_list\":[]},"
			+ "\"closet_dia_use\":{\"use_count\":0,\"effect_count\":0},\"house_dia_use\":{\"use_count\":0,\"effect_count\":0}}]}");
		// MissionType is reset to none first, so the wait below can tell when the get_current
		// answer has been parsed.
		MypageMissionCurrentManager.I.MissionType = MypageMissionCurrentManager.EMissionType.none;
		string log;
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			new GameObject("Scene").AddComponent<MissionController>();
		}, () => MissionStartManager.I.IsDataReady && MypageMissionCurrentManager.I.MissionType != MypageMissionCurrentManager.EMissionType.none, out log), log);
		// Type loveness in the start answer gives the LoveMission boot type; user 7 of clear 30
		// become the love counts, and can_start "true" reads as ClearMission true.
		Assert.Equal(MissionStartManager.EBootType.LoveMission, MissionStartManager.I.BootType);
		Assert.Equal("7/30 True", MissionStartManager.I.LoveCurrent + "/" + MissionStartManager.I.LoveClear + " " + MissionStartManager.I.ClearMission);
		Assert.Equal(MypageMissionCurrentManager.EMissionType.loveness, MypageMissionCurrentManager.I.MissionType);
		Assert.Equal(30, MypageMissionCurrentManager.I.MissionClearScore);

		// With a mission set, the footer's story button opens the mission top and nothing else.
		Footer footer = null;
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			UnityEngine.Object.Instantiate(Resources.Load("Prefab/Common/FadeController"));
			GameObject host = new GameObject("Footer");
			// The footer stays inactive while its named button fields and ranking button children
			// are added, so its startup finds them.
			host.SetActive(false);
			footer = host.AddComponent<Footer>();
			foreach (string button in new[] { "EventTopButton", "BeginnerLessonButton" }) { SceneRun.Set(footer, button, new GameObject(button)); }
			SceneRun.Add<Transform>(host, "MenuIconPanel/MenuIconWindow/BtnMypagePopRankingButton");
			SceneRun.Add<Transform>(host, "MenuIconPanel/MenuIconWindow/BtnOffMypagePopRankingButton");
			host.SetActive(true);
		}, () => footer != null, out log), log);
		footer.OnSubMenuStoryButton();
		// Only the scene request is checked: the story button asks for MissionTop rather than
		// loading it within this loop.
		Assert.True(SceneRun.Frames(() => PlayerLoop.sceneRequests.Contains("MissionTop"), out log), log);

		server.Respond("/story/mission/clear", "{\"status\":0,\"data\":[{\"result\":0,\"mate_count_max_up_flag\":1,\"mission_type\":1,\"story\":{\"m_story_id\":12}}]}");
		// NextStory is emptied first, so the wait ends only once the clear controller has written
		// it.
		PermanentMemory.Singleton().Set("NextStory", "");
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			new GameObject("Scene").AddComponent<MissionClearController>();
		}, () => !string.IsNullOrEmpty(PermanentMemory.Singleton().Get("NextStory")), out log), log);
		// The story object is stored as its JSON text, and mate_count_max_up_flag 1 becomes the
		// string "1" under FRIEND_MAX_UP_CHECK.
		Assert.Equal("{\"m_story_id\":12}", PermanentMemory.Singleton().Get("NextStory"));
		Assert.Equal("1", PermanentMemory.Singleton().Get(StoryEndController.FRIEND_MAX_UP_CHECK));
	}
}
