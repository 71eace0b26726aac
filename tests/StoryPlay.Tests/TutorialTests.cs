using UnityEngine;
using Xunit;

// The tutorial engine joins a scene's request for its flow and flags, and its script asks for
// the beginner lessons and sends a flag.
[Collection("GameServer")]
public class TutorialTests
{
	readonly GameServerHost server;

	// Any scene the engine joins.
	class AnyScene : SceneController { }

	public TutorialTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	[Fact]
	public void TheFlowScriptLoadsTheLessonsAndSendsAFlag() {
		// step_progress "4" is the value getScript returns afterwards.
		server.Respond("/tutorial/flow/get_list", "{\"status\":0,\"data\":[{\"finish_flag\":0,\"step_progress\":\"4\",\"tasks\":[{\"actions\":["
			+ "{\"conditions\":[{\"condition\":\"scene\",\"scene\":\"Test\"}],\"commands\":[{\"command\":\"tutorialLessonRequest\"}]},"
			+ "{\"commands\":[{\"command\":\"sendFlag\",\"setFlagNo\":3,\"flag\":1}]}]}]}]}");
		// The trigger id 12 under tutorial_status02 is the value GetTutorialId returns for
		// startGachaTutorial.
		server.Respond("/tutorial/flow/get_status", "{\"status\":0,\"data\":[{\"result\":0,\"tutorial_status\":{\"tutorial_status01\":0,\"tutorial_status02\":1},"
			+ "\"trigger_tutorial_id_list\":{\"tutorial_status02\":12}}]}");
		server.Respond("/tutorial/flow/set_status", "{\"status\":0,\"data\":[{\"result\":0,\"tutorial_status\":{\"tutorial_status01\":0,\"tutorial_status02\":1,\"tutorial_status03\":1},"
			+ "\"trigger_tutorial_id_list\":{}}]}");
		server.Respond("/tutorial/lesson/get_list", "{\"status\":0,\"data\":[{\"start_flag\":1,\"limit_text\":\"7 days\",\"list\":[{\"title\":\"dress up\",\"details\":\"d\","
			+ "\"m_chara_id\":2,\"chara_serif\":\"s\",\"jump_to_scene_name\":\"Closet\",\"jump_to_ui_name\":\"u\",\"m_item_id\":0,\"m_avatar_item_id\":0,"
			+ "\"m_avatar_room_item_id\":0,\"appli_point\":50,\"item_name\":\"i\",\"item_category_type\":0,\"clear_flag\":0,\"first_clear_flag\":1}]}]}");
		string log;
		// A Camera under a UI Root and a scene controller are built before BootTutorial, the same
		// setup the other scene tests use.
		bool done = SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			new GameObject("Scene").AddComponent<AnyScene>();
			TutorialEngine.BootTutorial();
		}, () => TutorialEngine.I.FlagArray[2] == 1, out log);
		Assert.True(done, log);
		Assert.Equal("4", TutorialEngine.I.getScript());
		Assert.Equal(12, TutorialEngine.I.GetTutorialId(TutorialConfig.ETutorialFlag.startGachaTutorial));
		Assert.Equal("dress up Closet 50 7 days", string.Join(" ", TutorialLessonDataManager.I.GetLessonData()[0].title,
			TutorialLessonDataManager.I.GetLessonData()[0].jump_to_scene_name, TutorialLessonDataManager.I.GetLessonData()[0].appli_point, TutorialLessonDataManager.I.GetLimitText()));
		Assert.True(TutorialLessonDataManager.I.IsLesson);
		Assert.Equal(new[] { 0 }, TutorialLessonDataManager.I.GetPopupRequest());
	}
}
