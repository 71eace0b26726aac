/*
 * Checks that letters from get_letter_list are sorted into MailDataManager by mail type and
 * character. Letter 1, category 1, goes under MainStory for chara 3; letter 2, category 2, goes
 * under Event for chara 5. The mail scene is built from its tab, filter and pager components and
 * runs until the filter's first option is filled.
 */
using UnityEngine;
using Xunit;

// The Mail scene's letter list goes through the server stand-in to MailDataManager, which the screen
// reads per character.
[Collection("GameServer")]
public class MailTests
{
	readonly GameServerHost server;

	public MailTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	[Fact]
	public void LettersReachTheMailScenePerCharacter() {
		// get_all and get_user_info get empty result-0 answers so the scene's other requests
		// succeed too.
		server.Respond("/user/character/get_all", "{\"status\":0,\"data\":[{\"result\":0,\"capture_target_list\":[],\"all_chara_list\":[]}]}");
		server.Respond("/user/sign/get_user_info", "{\"status\":0,\"data\":[{\"result\":0}]}");
		server.Respond("/user/character/get_letter_list", "{\"status\":0,\"data\":[{\"result\":0,\"letter_list\":["
			+ "{\"m_chara_letter_id\":1,\"send_time\":0,\"title\":\"hello\",\"from\":\"ren\",\"body\":\"\",\"m_chara_id\":3,\"letter_category\":\"1\"},"
			+ "{\"m_chara_letter_id\":2,\"send_time\":0,\"title\":\"party\",\"from\":\"kai\",\"body\":\"\",\"m_chara_id\":5,\"letter_category\":\"2\"}]}]}");
		MailController mail = null;
		string log;
		bool done = SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject scene = new GameObject("Scene");
			mail = scene.AddComponent<MailController>();
			mail.tabs = scene.AddComponent<MailTabController>();
			mail.mailFilter = scene.AddComponent<PullDownMenu>();
			mail.pager = scene.AddComponent<PagerController>();
		}, () => mail.mailFilter.optionList[0] == "すべて", out log); // the screen's initUI has run on the parsed answers
		Assert.True(done, log);
		Assert.Equal("hello", MailDataManager.I.getCharaMail(MailDataManager.MailType.MainStory, 3)[0].title);
		Assert.Equal("party", MailDataManager.I.getCharaMail(MailDataManager.MailType.Event, 5)[0].title);
		// Character 5's only letter is an event letter, so its MainStory list is empty; this shows
		// the type filter applies.
		Assert.Empty(MailDataManager.I.getCharaMail(MailDataManager.MailType.MainStory, 5));
	}
}
