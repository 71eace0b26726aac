using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Issue 8, job 9: the lesson battle's user list and character comment, the dance's settings and lines, and the
// result, through the server stand-in.
[Collection("GameServer")]
public class BattleTests
{
	readonly GameServerHost server;

	public BattleTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	// A child object at `path` under `parent` (made along the way), with component T.
	static T Add<T>(GameObject parent, string path) where T : Component {
		Transform at = parent.transform;
		foreach (string name in path.Split('/')) {
			Transform next = at.Find(name);
			if (next == null) { next = new GameObject(name).transform; next.parent = at; }
			at = next;
		}
		return at.gameObject.GetComponent<T>() ?? at.gameObject.AddComponent<T>();
	}

	static Animation Clip(GameObject parent, string name) {
		Animation animation = Add<Animation>(parent, name);
		animation.AddClip(new AnimationClip(), name);
		animation.clip = animation.GetClip(name);
		return animation;
	}

	static string Data(string json) { return "{\"status\":0,\"data\":[{\"result\":0," + json + "}]}"; }

	[Fact]
	public void LessonGetsItsUsersCommentDanceAndResult() {
		server.Respond("/user/character/chat_point", Data("\"data\":{\"total_chat_point\":9,\"chat_point\":1}"));
		server.Respond("/item/self/get_list", Data("\"stamp_data\":[],\"item_data\":[]"));
		server.Respond("/user/character/get_character", Data("\"data\":[]"));
		server.Respond("/battle/dance/get_user_list", Data("\"rival_list\":[{\"sns_id\":\"44\",\"first_name\":\"mio\",\"loveness\":3}]"));
		server.Respond("/battle/dance/get_chara_comment", Data("\"display_message\":\"good luck\""));
		BattleTopController top = null;
		string log;
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject scene = new GameObject("Scene");
			top = scene.AddComponent<BattleTopController>();
			top.mainAnimation = Clip(scene, "Main");
			top.selectFriendPopup = Add<Transform>(scene, "Friend");
			GameObject rival = new GameObject("Rival");
			Add<UIPanel>(rival, "ScrollPanel").gameObject.AddComponent<UIScrollView>();
			Add<UIGrid>(rival, "ScrollPanel/Grid");
			Add<UIWidget>(rival, "ScrollPanel/Grid/BackToTopButton/Label");
			Add<UIWidget>(rival, "ScrollPanel/Grid/BackToTopButton");
			Add<RivalEntry>(rival, "ScrollPanel/Grid/RivalEntry").icon = Add<UITexture>(rival, "ScrollPanel/Grid/RivalEntry/Icon").gameObject.AddComponent<AvatarIconController>();
			rival.AddComponent<RivalPopupUnit>();
			top.selectRivalPopup = rival.transform;
			new GameObject("Boyfriend").AddComponent<BoyfriendController>();
		}, () => BattleDataManager.I.Rivals != null && BattleDataManager.I.CharaComment == "good luck", out log), log);
		Assert.Equal(new[] { "44" }, BattleDataManager.I.Rivals);
		Assert.Equal("mio", UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.Rival.FirstName);

		string serif = "{\"m_voice_album_id\":1,\"serif\":\"s\",\"voice_file_name\":\"v\"}";
		server.Respond("/battle/dance/get_setting", Data("\"normal_guide\":50,\"devil_guide\":20,\"point_table\":[],\"miss_point\":1,\"combo_bonus\":2,\"stage_file_name\":\"stage1\",\"dress_file_name\":\"dress1\""));
		server.Respond("/battle/dance/get_serif", Data("\"serif_list\":{" + string.Join(",", Array.ConvertAll(new[] { "congratulate", "left", "right", "devil_left", "devil_right", "no_guide", "devil_failed" }, k => "\"" + k + "\":" + serif))
			+ ",\"finish\":{\"m_voice_album_id\":2,\"serif\":\"the end\",\"voice_file_name\":\"f\"},\"success\":[" + serif + "," + serif + "],\"failed\":[" + serif + "," + serif + "]}"));
		DanceController dance = null;
		Func<string> finish = () => (string)typeof(DanceController).GetField("serifFinish", BindingFlags.NonPublic | BindingFlags.Instance).FieldType.GetField("text").GetValue(
			typeof(DanceController).GetField("serifFinish", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dance));
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			dance = new GameObject("Scene").AddComponent<DanceController>();
		}, () => finish() == "the end", out log), log);
		Assert.Equal("stage1/dress1", UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.stageFile + "/" + UserStatusManager.I.GetUserStatus(SaveData.I.UserID).danceStatus.dressFile);

		server.Respond("/battle/dance/enjoy_bonus_chance", Data("\"stage_open\":1,\"item_list\":[],\"stage_info\":{\"script_file_name\":\"lesson_end\"}"));
		BattleDataManager.I.BounsData.isPlayChanceGame = true;
		Assert.True(SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject scene = new GameObject("Scene");
			BattleResultController result = scene.AddComponent<BattleResultController>();
			result.battleResultAnimation = Clip(scene, "Result");
			result.greatSuccessStart = Clip(scene, "Great");
			result.itemGetPopup = Add<Transform>(scene, "Popup").gameObject;
		}, () => BattleDataManager.I.Data.isSet, out log), log);
		Assert.Equal("lesson_end", BattleDataManager.I.Data.script_file_name);
	}
}
