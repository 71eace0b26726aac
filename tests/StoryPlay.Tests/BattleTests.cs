/*
 * Runs three battle scenes in order against stubbed endpoints: the battle top scene fetches rivals
 * and the character comment, the dance scene fetches its settings and lines, and the result scene
 * handles the bonus-chance answer. State passes between the stages through singletons such as
 * BattleDataManager and UserStatusManager. Because of this the order matters; for example, the
 * rival's name is read from the user's dance status after the first scene. Between the first two
 * stages, OnBattleStart is called with stamina 7 on a five-level gauge.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The lesson battle's user list and character comment, the dance's settings and lines, and the
// result, through the server stand-in.
[Collection("GameServer")]
public class BattleTests
{
	readonly GameServerHost server;

	public BattleTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	/// <summary>
	/// Wraps fields in the success envelope; Data("\"display_message\":\"good luck\"") gives
	/// {"status":0,"data":[{"result":0,"display_message":"good luck"}]}.
	/// </summary>
	static string Data(string json) { return "{\"status\":0,\"data\":[{\"result\":0," + json + "}]}"; }

	[Fact]
	public void LessonGetsItsUsersCommentDanceAndResult() {
		server.Respond("/user/character/chat_point", Data("\"data\":{\"total_chat_point\":9,\"chat_point\":1}"));
		server.Respond("/item/self/get_list", Data("\"stamp_data\":[],\"item_data\":[]"));
		server.Respond("/user/character/get_character", Data("\"data\":[]"));
		// The single rival's sns_id "44" and first_name "mio" are what the two assertions after
		// the wait expect.
		server.Respond("/battle/dance/get_user_list", Data("\"rival_list\":[{\"sns_id\":\"44\",\"first_name\":\"mio\",\"loveness\":3}]"));
		server.Respond("/battle/dance/get_chara_comment", Data("\"display_message\":\"good luck\""));
		BattleTopController top = null;
		string log;
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject scene = new GameObject("Scene");
			top = scene.AddComponent<BattleTopController>();
			top.mainAnimation = SceneRun.Clip(scene, "Main", "Main");
			top.selectFriendPopup = SceneRun.Add<Transform>(scene, "Friend");
			// The paths mirror the rival popup's layout: a scroll panel with a grid holding a
			// back-to-top button and a RivalEntry whose icon carries an AvatarIconController.
			GameObject rival = new GameObject("Rival");
			SceneRun.Add<UIPanel>(rival, "ScrollPanel").gameObject.AddComponent<UIScrollView>();
			SceneRun.Add<UIGrid>(rival, "ScrollPanel/Grid");
			SceneRun.Add<UIWidget>(rival, "ScrollPanel/Grid/BackToTopButton/Label");
			SceneRun.Add<UIWidget>(rival, "ScrollPanel/Grid/BackToTopButton");
			SceneRun.Add<RivalEntry>(rival, "ScrollPanel/Grid/RivalEntry").icon = SceneRun.Add<UITexture>(rival, "ScrollPanel/Grid/RivalEntry/Icon").gameObject.AddComponent<AvatarIconController>();
			rival.AddComponent<RivalPopupUnit>();
			top.selectRivalPopup = rival.transform;
			new GameObject("Boyfriend").AddComponent<BoyfriendController>();
		}, () => BattleDataManager.I.Rivals != null && BattleDataManager.I.CharaComment == "good luck", out log), log);
		Assert.Equal(new[] { "44" }, BattleDataManager.I.Rivals);
		Assert.Equal("mio", UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.Rival.FirstName);
		// Starting the battle with more than five stamina plays the full gauge's use animation.
		GameObject gauge = new GameObject("Stamina");
		// Each level Lvl1 to Lvl5 gets its own "Use" clip, but only Lvl5 is checked.
		for (int i = 1; i <= 5; i++) { SceneRun.Clip(gauge, "Lvl" + i, "Use"); }
		top.staminaDisplay = gauge;
		BattleTopController.stamina = 7;
		top.OnBattleStart();
		Assert.True(gauge.transform.Find("Lvl5").GetComponent<Animation>().isPlaying);

		// One line record is reused for every key except finish, which has the distinct text the
		// dance wait looks for.
		string serif = "{\"m_voice_album_id\":1,\"serif\":\"s\",\"voice_file_name\":\"v\"}";
		server.Respond("/battle/dance/get_setting", Data("\"normal_guide\":50,\"devil_guide\":20,\"point_table\":[],\"miss_point\":1,\"combo_bonus\":2,\"stage_file_name\":\"stage1\",\"dress_file_name\":\"dress1\""));
		// serif_list holds seven single-line keys, a finish line "the end", and two-entry success
		// and failed arrays.
		server.Respond("/battle/dance/get_serif", Data("\"serif_list\":{" + string.Join(",", Array.ConvertAll(new[] { "congratulate", "left", "right", "devil_left", "devil_right", "no_guide", "devil_failed" }, k => "\"" + k + "\":" + serif))
			+ ",\"finish\":{\"m_voice_album_id\":2,\"serif\":\"the end\",\"voice_file_name\":\"f\"},\"success\":[" + serif + "," + serif + "],\"failed\":[" + serif + "," + serif + "]}"));
		DanceController dance = null;
		// serifFinish is private and its type is not named here, so the text field is reached
		// through the field's own FieldType. The value is read from the current dance instance at
		// each call.
		Func<string> finish = () => (string)typeof(DanceController).GetField("serifFinish", BindingFlags.NonPublic | BindingFlags.Instance).FieldType.GetField("text").GetValue(
			typeof(DanceController).GetField("serifFinish", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dance));
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			dance = new GameObject("Scene").AddComponent<DanceController>();
		}, () => finish() == "the end", out log), log);
		// The stage and dress names from the stubbed settings end up in the user's dance status.
		Assert.Equal("stage1/dress1", UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.stageFile + "/" + UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.dressFile);

		server.Respond("/battle/dance/enjoy_bonus_chance", Data("\"stage_open\":1,\"item_list\":[],\"stage_info\":{\"script_file_name\":\"lesson_end\"}"));
		// The flag is set before the result scene is built. The wait then checks Data.isSet, and
		// the script name from the bonus-chance answer's stage_info is expected in Data.
		BattleDataManager.I.BounsData.isPlayChanceGame = true;
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject scene = new GameObject("Scene");
			BattleResultController result = scene.AddComponent<BattleResultController>();
			result.battleResultAnimation = SceneRun.Clip(scene, "Result", "Result");
			result.greatSuccessStart = SceneRun.Clip(scene, "Great", "Great");
			result.itemGetPopup = SceneRun.Add<Transform>(scene, "Popup").gameObject;
		}, () => BattleDataManager.I.Data.isSet, out log), log);
		Assert.Equal("lesson_end", BattleDataManager.I.Data.script_file_name);
	}
}
