/*
 * Builds the Fes1st unit prefabs by hand and sets their private serialized fields through
 * SceneRun.Set and the Child helper. The units are then handed to an AttachSceneController, and
 * the first test ends when NextScene becomes Fes1stStoryPlayEnd. Its asserts read private fields
 * by reflection and label texts by path, checking that each unit took its values from the matching
 * canned answer. The second test gives the mission start unit a failing loveness answer and
 * expects a request for the Fes1stStoryEnd scene.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The festival units ask for their paths in one scene and their own handlers read the answers.
[Collection("GameServer")]
public class FestivalTests
{
	readonly GameServerHost server;

	public FestivalTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	// A unit prefab as the scene's unit list holds it: the unit with its "Panel" child.
	static T Unit<T>(params Type[] more) where T : AttachUnitBehaviour {
		// types[0] is T and `more` is copied after it. So Unit<Fes1stFriendUnit>(typeof(UILabel))
		// makes a prefab named Fes1stFriendUnit holding that unit and a UILabel.
		Type[] types = new Type[more.Length + 1];
		types[0] = typeof(T);
		more.CopyTo(types, 1);
		GameObject prefab = PlayerLoop.CreatePrefab(typeof(T).Name, types);
		GameObject panel = PlayerLoop.CreatePrefab("Panel", typeof(UIPanel));
		panel.transform.parent = prefab.transform;
		return prefab.GetComponent<T>();
	}

	// The objects on `path` under `parent` (created as needed), the last with the given components.
	static Transform Child(Transform parent, string path, params Type[] components) {
		// Each segment reuses an existing child of that name or makes a new one, so paths with a
		// shared prefix share objects. For example, the two BackToTopButton calls below both hang
		// under the same Grid. Components are added only to the last object.
		foreach (string name in path.Split('/')) {
			Transform next = parent.Find(name);
			if (next == null) {
				next = PlayerLoop.CreatePrefab(name).transform;
				next.parent = parent;
			}
			parent = next;
		}
		foreach (Type t in components) { parent.gameObject.AddComponent(t); }
		return parent;
	}

	static object Get(string unit, string field) {
		// Looks up the scene object named after the unit and takes its component by that type
		// name. It then reads a non-public instance field declared on that component's type.
		Component c = GameObject.Find(unit).GetComponent(unit);
		return c.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
	}

	// The text of the label at `path` under the scene's unit (".": the unit's own).
	static string Label(string unit, string path) {
		Transform t = GameObject.Find(unit).transform;
		// For ".", the unit's own UILabel is read; any other path goes through Transform.Find with
		// its slash-separated names.
		return (path == "." ? t : t.Find(path)).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TheFestivalUnitsReadTheirAnswers() {
		// User 6 is the ID whose danceStatus chat point is asserted. Route ID 4 in PlayerPrefs
		// matches the route titled "b" in the route list answer.
		SaveData.I.SetUserId(6);
		PlayerPrefs.SetInt("EVENT_CHARA_SELECT_UNIT__ROUTE_ID", 4);
		server.Respond("/fes1st/mypage/get", "{\"status\":0,\"data\":[{\"result\":0,\"m_chara_id\":3,\"rest_stamina\":7,\"recieve_box_count\":2,\"recieve_friend_request_count\":1,\"accept_friend_request_count\":3,\"mission_type\":\"loveness\"}]}");
		server.Respond("/fes1st/status/get", "{\"status\":0,\"data\":[{\"u_fes1st_stage\":{\"fes_point\":5,\"total_game_score\":120},\"m_fes1st_route\":{\"title\":\"summer\"}}]}");
		server.Respond("/fes1st/route/get_list", "{\"status\":0,\"data\":[{\"route_num\":2,\"route_data\":[{\"m_fes1st_route_id\":3,\"title\":\"a\"},{\"m_fes1st_route_id\":4,\"title\":\"b\",\"m_chara_id\":2}]}]}");
		server.Respond("/fes1st/story/load", "{\"status\":0,\"data\":[{\"result\":0,\"next_story\":{\"story_file_name\":\"fes_01\"}}]}");
		server.Respond("/user/character/chat_point", "{\"status\":0,\"data\":[{\"result\":0,\"data\":{\"total_chat_point\":9,\"chat_point\":1}}]}");
		server.Respond("/item/self/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"stamp_data\":[],\"item_data\":[]}]}");
		server.Respond("/volwakabayashi/dance/get_chara_comment", "{\"status\":0,\"data\":[{\"result\":0,\"display_message\":\"dance!\",\"m_chara_id\":5}]}");
		server.Respond("/volwakabayashi/dance/get_user_list", "{\"status\":0,\"data\":[{\"result\":0,\"supporter_list\":[],\"rival_list\":[]}]}");
		server.Respond("/user/character/get_all", "{\"status\":0,\"data\":[{\"result\":0,\"capture_target_list\":[],\"all_chara_list\":[]}]}");
		// One mate entry serves as both the friend and the pending request, so the first entry of
		// both lists has sns_id 41.
		string mate = "{\"sns_id\":41,\"first_name\":\"f\",\"last_name\":\"l\",\"charm\":1,\"last_login\":0,\"m_chara_id\":1,\"mate_count\":1,\"mate_count_max\":9}";
		server.Respond("/volwakabayashi/friend/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"mate_data\":[" + mate + "],\"lg_mate_data\":[]}]}");
		server.Respond("/volwakabayashi/friend/get_candidate_list", "{\"status\":0,\"data\":[{\"result\":0,\"mate_data\":[],\"my_invite_code\":\"1234\"}]}");
		server.Respond("/volwakabayashi/request/get_pending_list", "{\"status\":0,\"data\":[{\"result\":0,\"u_mate_request_data\":[" + mate + "]}]}");
		server.Respond("/volwakabayashi/request/get_wait_accept_list", "{\"status\":0,\"data\":[{\"result\":0,\"u_mate_request_data\":[]}]}");

		// The slide menu and chara message sit on the unit's own object and are set into its
		// fields below.
		Fes1stMyPageUnit myPage = Unit<Fes1stMyPageUnit>(typeof(Fes1stMyPageSlideMenu), typeof(Fes1stMyPageCharaMessage));
		Fes1stMyPageSlideMenu menu = myPage.GetComponent<Fes1stMyPageSlideMenu>();
		SceneRun.Set(myPage, "mypageSlideMenu", menu);
		SceneRun.Set(menu, "viewMax", 99);
		// Each badge gets an object and a Label child, set into the fields named badge + "Object"
		// and badge + "Label". The assert later expects 2 and 4 on these labels, against
		// recieve_box_count 2 and friend request counts 1 and 3.
		foreach (string badge in new[] { "notReceiveCount", "friendCount" }) {
			SceneRun.Set(menu, badge + "Object", Child(myPage.transform, badge).gameObject);
			SceneRun.Set(menu, badge + "Label", Child(myPage.transform, badge + "/Label", typeof(UILabel)).GetComponent<UILabel>());
		}
		SceneRun.Set(myPage, "mypageCharaMessage", myPage.GetComponent<Fes1stMyPageCharaMessage>());
		SceneRun.Set(myPage, "mypageChara", Child(myPage.transform, "Chara", typeof(Fes1stMyPageChara)).GetComponent<Fes1stMyPageChara>());
		Fes1stMyPageStatusPopupUnit status = Unit<Fes1stMyPageStatusPopupUnit>(typeof(UILabel), typeof(UITexture));
		// Each name becomes a child with a UILabel, set into the status unit's field of the same
		// name.
		foreach (string label in new[] { "statusPopupRouteValueLabel", "statusPopupLoveRankLabel", "statusPopupHeartCatchRankLabel", "statusPopupRouteNameLabel", "heartShopFesPointLabel" }) {
			GameObject child = PlayerLoop.CreatePrefab(label, typeof(UILabel));
			child.transform.parent = status.transform;
			SceneRun.Set(status, label, child.GetComponent<UILabel>());
		}
		SceneRun.Set(status, "playerThumbNail", status.GetComponent<UITexture>());
		Fes1stBattleTopUnit battle = Unit<Fes1stBattleTopUnit>();
		foreach (string popup in new[] { "SelectFriendPopup", "SelectRivalPopup" }) {
			// The Label child is created before the button gets its UIWidget, and both land under
			// the same Grid.
			Child(battle.transform, popup + "/ScrollPanel/Grid", typeof(UIGrid));
			Child(battle.transform, popup + "/ScrollPanel/Grid/BackToTopButton/Label");
			Child(battle.transform, popup + "/ScrollPanel/Grid/BackToTopButton", typeof(UIWidget));
		}
		// The popup fields take the trees just built, found by name under the battle unit.
		battle.selectFriendPopup = battle.transform.Find("SelectFriendPopup");
		battle.selectRivalPopup = battle.transform.Find("SelectRivalPopup");
		Fes1stFriendUnit friends = Unit<Fes1stFriendUnit>(typeof(UILabel));
		SceneRun.Set(friends, "selfID", friends.GetComponent<UILabel>());
		AttachSceneController scene = null;
		string log;
		bool done = SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject go = new GameObject("Scene");
			// The scene object stays inactive until unitPrefabs is set, so the controller's
			// start-up sees the list.
			go.SetActive(false);
			scene = go.AddComponent<AttachSceneController>();
			// The battle unit, shown first, keeps the others waiting (their set-up needs the screen's art).
			scene.unitPrefabs = new[] { battle.gameObject, myPage.gameObject, status.gameObject,
				Unit<Fes1stCharaSelectDetailUnit>().gameObject, friends.gameObject, Unit<Fes1stStoryLoading>().gameObject };
			go.SetActive(true);
		}, () => PermanentMemory.Singleton().Get("NextScene") == "Fes1stStoryPlayEnd", out log);
		Assert.True(done, log);
		// Expects m_chara_id 3, rest_stamina 7 and mission_type "loveness" from the mypage answer.
		Assert.Equal("3 7 loveness", Get("Fes1stMyPageUnit", "characterId") + " " + Get("Fes1stMyPageUnit", "statusVitality") + " " + Get("Fes1stMyPageUnit", "missionType"));
		Assert.Equal("2 4", Label("Fes1stMyPageUnit", "notReceiveCount/Label") + " " + Label("Fes1stMyPageUnit", "friendCount/Label"));
		// The selected character is the one the character view is set up with.
		Fes1stMyPageChara chara = GameObject.Find("Fes1stMyPageUnit").transform.Find("Chara").GetComponent<Fes1stMyPageChara>();
		Assert.Equal(3, typeof(Fes1stMyPageChara).GetField("characterId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chara));
		// The route value label is expected to combine total_game_score 120 and fes_point 5, and
		// the route name label to show the status answer's title "summer".
		Assert.Equal("120pt / 5個 summer", Label("Fes1stMyPageStatusPopupUnit", "statusPopupRouteValueLabel") + " "
			+ Label("Fes1stMyPageStatusPopupUnit", "statusPopupRouteNameLabel"));
		// The selected route is "b", the entry whose m_fes1st_route_id is the 4 stored in
		// PlayerPrefs.
		Assert.Equal("b", ((Fes1stCharaSelectDetailUnit.EventStoryRouteData)Get("Fes1stCharaSelectDetailUnit", "selectRoute")).title);
		// Expects the comment and m_chara_id 5 from the dance comment answer, and total_chat_point
		// 9 for user 6.
		Assert.Equal("dance! 5 9", Fes1stBattleDataManager.I.CharaComment + " " + Fes1stCharactorManager.I.CharacterId + " "
			+ UserStatusManager.I.GetUserStatus(6).danceStatus.ChatPoint);
		// Expects sns_id 41 in both lists, and the self ID label to show my_invite_code 1234.
		Assert.Equal("41 41 1234", FriendDataManager.I.friendList[0].snsid + " " + FriendDataManager.I.requestList[0].snsid + " "
			+ Label("Fes1stFriendUnit", "."));
		// The stored Story entry names fes_01, the story_file_name of the story load answer.
		Assert.Contains("\"scenario_id\":\"fes_01\"", PermanentMemory.Singleton().Get("Story"));
	}

	// A failed love mission start still ends the mission start's wait: with no avatar mission either, it goes on to the story end.
	[Fact]
	public void MissionStartGoesOnAfterAFailedLoveStart() {
		server.Respond("/fes1st/mission/avatar/start", "{\"status\":0,\"data\":[{\"result\":0,\"mission_type\":\"9\"}]}");
		// A result of 1 with an error message is the failed love start.
		server.Respond("/fes1st/mission/loveness/start", "{\"status\":0,\"data\":[{\"result\":1,\"error_msg\":\"closed\"}]}");
		Fes1stMissionStart start = Unit<Fes1stMissionStart>();
		string log;
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject go = new GameObject("Scene");
			go.SetActive(false);
			go.AddComponent<AttachSceneController>().unitPrefabs = new[] { start.gameObject };
			go.SetActive(true);
		}, () => PlayerLoop.sceneRequests.Contains("Fes1stStoryEnd"), out log), log);
	}
}
