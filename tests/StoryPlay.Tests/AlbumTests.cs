/*
 * Stubs every album endpoint, then builds the character-select scene once per AlbumType and waits
 * until that type's list is filled, and checks the filenames parsed from the stubbed records. It
 * then builds the theatre scene, waits for its story panel to get a button, and starts that story
 * to check the StoryLoad request and the data handed to it. The constructor points SceneRun at the
 * shared server, so every scene built here talks to the stubbed responses.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The album's illustration, voice, Live2D and story lists, and opening a story, through the
// server stand-in.
[Collection("GameServer")]
public class AlbumTests
{
	readonly GameServerHost server;

	public AlbumTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	/// <summary>
	/// Builds a one-record album answer whose id field `key` is 5, with chara id 1 and category
	/// type 1 fixed. For example, Album("m_voice_album_id", "\"voice_file_name\":\"v.ogg\"") gives
	/// a record with m_voice_album_id 5, which is why findVoiceDataByID(5) finds "v.ogg" later.
	/// </summary>
	static string Album(string key, string extra) {
		return "{\"status\":0,\"data\":[{\"result\":0,\"album_data\":[{\"title\":\"t\",\"m_chara_id\":1,\"category_type\":1,\"lock_flag\":0,"
			+ "\"" + key + "\":5," + extra + "}]}]}";
	}

	[Fact]
	public void AlbumListsArriveAndAStoryOpens() {
		server.Respond("/user/character/get_all", "{\"status\":0,\"data\":[{\"result\":0,\"capture_target_list\":[],\"all_chara_list\":[]}]}");
		server.Respond("/album/illustration/get_list", Album("m_illust_album_id", "\"illust_file_name\":\"i.png\",\"description\":\"d\""));
		server.Respond("/album/voice/get_list", Album("m_voice_album_id", "\"voice_file_name\":\"v.ogg\""));
		server.Respond("/album/live2d/get_list", Album("m_live2d_album_id", "\"script_file_name\":\"l.txt\""));
		server.Respond("/album/story/get_list", Album("m_story_album_id", "\"story_file_name\":\"s.txt\",\"new_flag\":1"));
		server.Respond("/album/story/open", "{\"status\":0,\"data\":[{\"result\":0}]}");
		// The list each album type asks for (AlbumType order).
		Func<object>[] lists = { () => AlbumDataManager.I.illustDataList, () => AlbumDataManager.I.voiceDataList, () => AlbumDataManager.I.live2DDataList };
		// Clearing the lists first means each wait can only pass once the scene has fetched its
		// list again, not on data left by an earlier run.
		AlbumDataManager.I.illustDataList = null;
		AlbumDataManager.I.voiceDataList = null;
		AlbumDataManager.I.live2DDataList = null;
		string log;
		// The lists array is indexed by each value's integer, so every AlbumType value needs a
		// getter at that position.
		foreach (AlbumCharSelectController.AlbumType type in Enum.GetValues(typeof(AlbumCharSelectController.AlbumType))) {
			AlbumCharSelectController.albumType = type;
			// The build delegate lays out what the controller's fields point to: a camera under UI
			// Root, three tabs with sprites, the icon list with a Grid/000 child, the main
			// animation and the title label.
			bool done = SceneRun.Until(() => {
				new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
				GameObject scene = new GameObject("Scene");
				AlbumCharSelectController select = scene.AddComponent<AlbumCharSelectController>();
				select.tab_A = SceneRun.Add<UIButton>(scene, "A").gameObject;
				select.tab_B = SceneRun.Add<UIButton>(scene, "B").gameObject;
				select.tab_C = SceneRun.Add<UIButton>(scene, "C").gameObject;
				foreach (GameObject tab in new[] { select.tab_A, select.tab_B, select.tab_C }) { tab.AddComponent<UISprite>(); }
				select.selectIcons = SceneRun.Add<AlbumCharaSelectIcons>(scene, "Icons");
				SceneRun.Add<Transform>(select.selectIcons.gameObject, "Grid/000");
				select.mainAnimation = SceneRun.Clip(scene, "Animation", "Main");
				select.titleLabel = SceneRun.Add<UILabel>(scene, "Title");
			}, () => lists[(int)type]() != null, out log);
			// Naming the type in the message shows which list never arrived.
			Assert.True(done, type + ": " + log);
		}
		Assert.Equal("i.png", AlbumDataManager.I.getCharIllust(1, 1).Single().filename);
		Assert.Equal("v.ogg", AlbumDataManager.I.findVoiceDataByID(5).filename);
		Assert.Equal("l.txt", AlbumDataManager.I.findLive2DDataByID(5).filename);

		// These static fields are set before the scene is built; character 1 matches the chara id
		// in the stubbed story record.
		AlbumTheatreMainController.characterID = 1;
		AlbumTheatreMainController.albumType = AlbumTheatreMainController.AlbumType.Main;
		AlbumTheatreMainController theatre = null;
		AlbumSelectPanel panel = null;
		SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject scene = new GameObject("Scene");
			theatre = scene.AddComponent<AlbumTheatreMainController>();
			theatre.character = SceneRun.Add<AlbumCharaSelectBig>(scene, "Character").gameObject;
			theatre.common = SceneRun.Add<Transform>(scene, "Common").gameObject;
			theatre.selectPanelNormal = (panel = SceneRun.Add<AlbumSelectPanel>(scene, "Normal")).gameObject;
			theatre.selectPanelEvent = SceneRun.Add<AlbumSelectPanel>(scene, "Event").gameObject;
			theatre.eventBanner = SceneRun.Add<UITexture>(scene, "Banner").gameObject;
			theatre.NextArrow = SceneRun.Add<Transform>(scene, "Next").gameObject;
			theatre.PrevArrow = SceneRun.Add<Transform>(scene, "Prev").gameObject;
			theatre.mainAnimation = SceneRun.Clip(scene, "Animation", "AlbumEventMain_Main");
		}, () => theatre.enabled && panel.buttons != null, out log);
		// The one button's id 5 and isNew come from the story record's m_story_album_id 5 and
		// new_flag 1.
		Assert.True(panel.buttons != null && panel.buttons.Length == 1 && panel.buttons[0].id == 5 && panel.buttons[0].isNew, log);

		// The 5 passed here matches the stubbed story's m_story_album_id.
		theatre.onTheaterStart(0, false, 5);
		Assert.True(SceneRun.Frames(() => PlayerLoop.sceneRequests.Contains("StoryLoad")));
		// The story load data carries the stubbed scenario file and the name of the scene to
		// return to.
		Assert.Equal("s.txt", StoryLoadHandler.forceStoryData["scenario_id"]);
		Assert.Equal("AlbumTheaterMain", StoryLoadHandler.forceStoryData["return_view_name"]);
	}
}
