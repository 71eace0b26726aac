/*
 * Runs three scenes against stubbed endpoints: character select lists one character, the detail
 * screen sets its route and switches route voice files, and the story load map reads the route's
 * stories and score. Character id 3 and route id 7 link the stages, so each stage relies on the
 * data the one before it left in the managers. Scene builds the UI Root camera before each scene
 * object.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The character select's list, the detail screen's route choice and the story map, through the
// server stand-in.
[Collection("GameServer")]
public class CharacterRouteTests
{
	readonly GameServerHost server;

	public CharacterRouteTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	static void Scene(Action<GameObject> build) {
		new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
		build(new GameObject("Scene"));
	}

	[Fact]
	public void CharacterIsListedRouteSetAndMapLoaded() {
		// One capture target, id 3 named "ren", with zero avatar ids and empty voice file names.
		server.Respond("/user/character/get_all", "{\"status\":0,\"data\":[{\"result\":0,\"capture_target_list\":[{\"m_chara_id\":3,\"name\":\"ren\",\"avatar_background_id\":0,\"avatar_in_wall_id\":0,"
			+ "\"avatar_in_main_floor_id\":0,\"avatar_roof_id\":0,\"avatar_out_wall_id\":0,\"avatar_out_main_floor_id\":0,\"kime_voice_file_name\":\"\",\"dere_voice_file_name\":\"\","
			+ "\"intro_voice_file_name\":\"\",\"selected_voice_file_name\":\"\"}],\"all_chara_list\":[{\"m_chara_id\":3,\"name\":\"ren\"}]}]}");
		string log;
		Assert.True(SceneRun.Until(() => Scene(scene => {
			scene.AddComponent<CharaSelectController>();
			// A CharacterDataUnit is created next to the scene.
			new GameObject("Unit").AddComponent<CharacterDataUnit>();
		}), () => CharacterDataManager.I.Count == 1, out log), log);
		Assert.Equal("ren", CharacterDataManager.I.GetCharacterData(3).name);

		server.Respond("/avatar/house/closet_item_get", "{\"status\":0,\"data\":[{\"result\":0,\"chara_action\":0}]}");
		server.Respond("/user/character/get_character", "{\"status\":0,\"data\":[{\"result\":0,\"data\":[]}]}");
		server.Respond("/story/route/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"route_num\":1,\"route_data\":[{\"m_route_id\":7,\"m_chara_id\":3}]}]}");
		server.Respond("/story/route/set_active", "{\"status\":0,\"data\":[{\"result\":0}]}");
		// Two empty route voice files are written, route_1 and route_7; the route list answers
		// with route 7, so route_1 is the one expected to go.
		string voices = Application.persistentDataPath + "/assets/sound/route/";
		Directory.CreateDirectory(voices);
		File.WriteAllText(voices + "route_1.acb", "");
		File.WriteAllText(voices + "route_7.acb", "");
		// The selected id must be set before the detail scene is built, and it matches the stubbed
		// character and route.
		CharacterSelectManager.I.SelectId = 3;
		CharacterSelectDetailController detail = null;
		Assert.True(SceneRun.Until(() => Scene(scene => {
			detail = scene.AddComponent<CharacterSelectDetailController>();
			new GameObject("Unit").AddComponent<StoryRouteUnit>();
		}), () => detail.enabled && StoryRouteManager.I.GetRouteId(3) == 7, out log), log);
		// The confirmation popup's Yes and its close animation's end, as the popup calls them.
		typeof(CharacterSelectDetailController).GetMethod("CharacterSelectPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(detail, new object[] { ScriptPopupButton.Yes });
		typeof(CharacterSelectDetailController).GetMethod("SelectPopupEnd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(detail, null);
		// The answer to set_active switches the route's voices: the other route's file goes.
		Assert.True(SceneRun.Frames(() => !File.Exists(voices + "route_1.acb") && detail.enabled));
		Assert.True(File.Exists(voices + "route_7.acb"));

		server.Respond("/story/play/get_info", "{\"status\":0,\"data\":[{\"result\":0,\"act_u_game\":{\"story_game_score\":40,\"m_route_id\":7},\"route_num\":1,"
			+ "\"route_data\":[{\"info\":{\"m_route_id\":7,\"m_chara_id\":3,\"display_flag\":1},\"story\":[{\"m_story_id\":12,\"name\":\"first date\",\"details\":\"d\"}]}]}]}");
		// Clearing the map first keeps the wait from passing on route data already held.
		StoryLoadMapManager.I.Clear();
		Assert.True(SceneRun.Until(() => Scene(scene => scene.AddComponent<StoryLoadMapController>()), () => StoryLoadMapManager.I.GetRouteData(3) != null, out log), log);
		// The choice point 40 is the story_game_score from act_u_game.
		Assert.Equal(40, StoryLoadMapManager.I.GetChoicePoint(3));
		Assert.Equal("first date", StoryLoadMapManager.I.GetRouteData(3).storyList[0].StoryName);
	}
}
