/*
 * Runs whole request paths of the game against canned answers, each through its own scenes. The
 * paths are: the login scene creating and then logging in a user, the home page filling its
 * managers, the receipt-box count meeting a timeout and several error statuses, and the story load
 * handing a story to the player. Every success answer goes through Respond, which adds the shared
 * user block. RunUntil ticks the player loop in 1/30 s frames. Scenes are registered with
 * PlayerLoop.AddScene and started with Application.LoadLevel, so the game's own scene switching
 * drives each test.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's server round trip: each job's own request code through ApiRequest to the server stand-in and back.
[Collection("GameServer")]
public class RoundTripTests
{
	// The "user" part of an answer, as ApiRequest.Suffix reads it.
	const string USER = @"""user"":{""last_name"":""Sato"",""first_name"":""Aoi"",""welcome_comment"":"""",""appli_point"":120,""jewel_count"":30,""jewel_paid_count"":10,""jewel_free_count"":20,
""loveness"":5,""total_loveness"":50,""charm"":7,""max_charm"":100,""room_charm"":3,""max_room_charm"":90,""gacha_point"":4,""avatar_item_count"":11,""avatar_item_count_max"":200,
""avatar_room_item_count"":2,""avatar_room_item_count_max"":50,""mate_count"":1,""mate_count_max"":30,""ticket_count"":3,""charge_ticket_count"":0,""vitality"":8,
""rest_heal_stamina_time"":60,""avatar_url"":""a.png"",""reg_step"":10}";

	readonly GameServerHost server;

	public RoundTripTests(GameServerHost server) {
		this.server = server;
		// Resetting the loop before pointing at the server gives each test a fresh scene list and
		// request record, which the counts of Top requests rely on.
		PlayerLoop.Reset();
		SceneRun.UseServer(server);
	}

	void Respond(string path, string data) {
		// Each answer is status 0 with the given object as the data array's one element, followed
		// by the USER block. Every round trip therefore also refreshes the user fields, such as
		// jewel_count 30 and vitality 8.
		server.Respond(path, @"{""status"":0,""data"":[" + data + "]," + USER + "}");
	}

	// Runs frames of 1/30 s until the condition holds (at most 60 s of game time).
	static void RunUntil(Func<bool> done) {
		// 1800 frames of 1/30 s make 60 s of game time; the 2 ms sleep lets real time pass between
		// ticks, and the final assertion fails the test if the limit is hit.
		for (int i = 0; i < 1800 && !done(); i++) { PlayerLoop.Tick(1f / 30f); Thread.Sleep(2); }
		Assert.True(done());
	}

	// The open script popup whose body shows the text.
	static ScriptPopupController Popup(string text) {
		ScriptPopupController found = null;
		// Each open popup's BodyLabel text is searched, so a caller can wait for a popup by a
		// fragment of its message.
		RunUntil(() => (found = Array.Find(UnityEngine.Object.FindObjectsOfType<ScriptPopupController>(),
			p => p.transform.Find("ScriptPopupPanel/BodyLabel").GetComponent<UILabel>().text.Contains(text))) != null);
		return found;
	}

	[Fact]
	public void SignInCreatesANewPlayerThenLogsTheReturningOneIn() {
		// Clearing PlayerPrefs removes any saved user, so the first login takes the create path.
		PlayerPrefs.DeleteAll();
		// The server stand-in answers the verify with the txid the restarter sent.
		Respond("/solbenex/verify/verify", @"{""result"":0,""data"":{""statusCode"":0}}");
		Respond("/user/sign/create", @"{""result"":0,""user"":{""sns_id"":""1001"",""user_hash"":""uh"",""login_hash"":""created""}}");
		Respond("/user/sign/login", @"{""result"":0,""user"":{""login_hash"":""logged-in""}}");
		Respond("/user/notification/get_active_message_list", @"{""result"":0,""data"":[]}");
		// The login scene as built: AttachSceneController with the login unit's prefab (its UI under "Panel"), which holds the restarter's prefab.
		GameObject unit = PlayerLoop.CreatePrefab("SOLBENEXLoginUnit", typeof(SOLBENEXLoginUnit));
		// The unit's UI sits under a child Panel, attached without keeping its world position.
		PlayerLoop.CreatePrefab("Panel", typeof(UIPanel)).transform.SetParent(unit.transform, false);
		SceneRun.Set(unit.GetComponent<SOLBENEXLoginUnit>(), "SOLBENEXRestarter", PlayerLoop.CreatePrefab("SOLBENEXRestarter", typeof(SOLBENEXRestarter)));
		PlayerLoop.AddScene("SOLBENEXLogin", () => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject scene = new GameObject("SOLBENEXLogin");
			scene.SetActive(false);
			// The scene stays inactive while unitPrefabs is set, so AttachSceneController starts
			// with the login unit to attach.
			scene.AddComponent<AttachSceneController>().unitPrefabs = new[] { unit };
			scene.SetActive(true);
		});

		Application.LoadLevel("SOLBENEXLogin");
		// The first run ends when the login requests Top. After that the created hash, id 1001 and
		// the user block's jewel and vitality values are checked.
		RunUntil(() => PlayerLoop.sceneRequests.Contains("Top"));
		Assert.Equal("created", UserManager.I.LoginHash);
		Assert.Equal(1001, SaveData.I.UserID);
		Assert.Equal(1001, UserManager.I.Me.Id);
		Assert.Equal(30, UserManager.I.Me.Jewel);
		Assert.Equal(8, UserStatusManager.I.GetUserStatus(1001).danceStatus.Vitality);
		Assert.Equal("test-user", SOLBENEXDataManager.GetSavedMid());

		// The saved user signs in again as a returning player.
		SaveData.I.SetUserId(0);
		// The in-memory id is cleared and reloaded to show 1001 was persisted, so the second
		// LoadLevel takes the returning-player path.
		SaveData.I.Load();
		Assert.Equal(1001, SaveData.I.UserID);
		Application.LoadLevel("SOLBENEXLogin");
		// Waiting for a second Top request separates this login from the first; the login answer
		// sets the hash to logged-in.
		RunUntil(() => PlayerLoop.sceneRequests.Count(name => name == "Top") == 2);
		Assert.Equal("logged-in", UserManager.I.LoginHash);
	}

	[Fact]
	public void HomeScreenDataLandsInItsManagers() {
		Respond("/user/person/rank_name", @"{""result"":0,""data"":{""m_rank_id"":2,""charm"":7,""rank_name"":""Bronze"",""new_name_get_flag"":0,""effect_point"":1}}");
		Respond("/user/person/house_rank_name", @"{""result"":0,""data"":{""m_room_rank_id"":1,""room_charm"":3,""room_rank_name"":""Hut"",""new_name_get_flag"":0,""effect_point"":0}}");
		Respond("/story/route/get_active", @"{""result"":0,""data"":{""m_route_id"":2,""m_chara_id"":3,""m_story_id"":12,""ticket_use_flag"":0,""name"":""Ren""}}");
		Respond("/story/mission/get_current", @"{""result"":0,""type"":""loveness"",""mission_clear_score"":300}");
		Respond("/user/infomation/banner", @"{""result"":0,""banner_count"":1,""data"":[{""transit_type"":0,""banner_file_name"":""event_01.png"",""url"":""""}]}");
		Respond("/user/infomation/news", @"{""result"":0,""data"":[{""news"":""Spring event""}]}");
		Respond("/user/social/check_loginbonus", @"{""result"":0,""bonus_num"":1,""bonus_list"":[{""login_bonus_type"":1,""login_count"":3,""script_file_name"":"""",
""sheet_file_path"":""sheet_01"",""bonus_item_num"":1,""bonus_item_list"":[{""m_item_id"":5,""m_avatar_item_id"":0,""m_avatar_room_item_id"":0,""item_category_type"":1,
""name"":""Ticket"",""details"":"""",""item_file_name"":""ticket.png"",""appli_point"":0}]}]}");
		Respond("/user/person/recieveboxcount", @"{""result"":0,""data"":{""recieve_box_count"":4}}");
		PlayerLoop.AddScene("MyPage", () => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			// One object per home page unit, each carrying only its component, followed by the
			// page controller.
			foreach (Type unit in new[] { typeof(MypageMissionCurrentUnit), typeof(MypageStoryCurrentUnit), typeof(BannerController),
				typeof(InfoBarController), typeof(LoginBonus), typeof(NotReceiveCountUnit) }) { new GameObject(unit.Name).AddComponent(unit); }
			new GameObject("MyPage").AddComponent<MyPageController>();
		});

		Application.LoadLevel("MyPage");
		// The wait ends on the box count of 4, and the remaining checks rely on the other answers
		// having been parsed by then.
		RunUntil(() => PresentManager.I.GetInfo.recieveCount == 4);
		UserStatus status = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
		Assert.Equal("Bronze", status.rank.Name);
		Assert.Equal("Hut", status.houseRank.Name);
		Assert.Equal(2, StoryRouteManager.I.GetActiveRouteId());
		Assert.Equal(MypageMissionCurrentManager.EMissionType.loveness, MypageMissionCurrentManager.I.MissionType);
		Assert.Equal(300, MypageMissionCurrentManager.I.MissionClearScore);
		Assert.Equal("event_01.png", BannerManager.I.GetBanner(0).fileName);
		// News items are joined with a trailing space.
		Assert.Equal("Spring event ", NewsManager.I.GetNews);
		Assert.Equal(3, LoginBonusManager.I.Data.bonus_list[0].login_count);
		Assert.Equal(4, ReceiptBoxManager.I.NotReceiveCount);
	}

	[Fact]
	public void ServerErrorsLeadToThePopupOrTheRetryTheCodeChooses() {
		const string PATH = "/user/person/recieveboxcount";
		// count(n) builds a box count answer of n, so each recovery shows up as a new
		// NotReceiveCount.
		Func<int, string> count = n => @"{""result"":0,""data"":{""recieve_box_count"":" + n + "}}";
		PlayerLoop.AddScene("ReceiptBox", () => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			new GameObject("ReceiptBox").AddComponent<AttachSceneController>();
			new GameObject("NotReceiveCountUnit").AddComponent<NotReceiveCountUnit>();
		});

		// Timeout: the server stand-in waits on a pipe for its answer file; the popup's resend gets the answer.
		string file = Path.Combine(server.Folder, "user/person/recieveboxcount.json");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.Delete(file);
		Process.Start("mkfifo", file).WaitForExit();
		Application.LoadLevel("ReceiptBox");
		ScriptPopupController popup = Popup("20～30秒待ってから");
		// Writing {} releases the blocked read; the pipe is then removed and an answer of 1 is set
		// before the popup's resend.
		File.WriteAllText(file, "{}");
		File.Delete(file);
		Respond(PATH, count(1));
		// Closing the popup sends the request again, and it now gets count 1.
		popup.OnBtnClose();
		RunUntil(() => ReceiptBoxManager.I.NotReceiveCount == 1);

		// A failed status: the network popup, whose button sends again.
		server.Respond(PATH, @"{""status"":1,""error"":""db"",""data"":[]}");
		Application.LoadLevel("ReceiptBox");
		popup = Popup("インターネットが接続されていません");
		Respond(PATH, count(2));
		popup.OnBtnClose();
		RunUntil(() => ReceiptBoxManager.I.NotReceiveCount == 2);

		// 601: the reload popup sends again.
		server.Respond(PATH, @"{""status"":1,""error_code"":601,""error"":""reload please"",""data"":[{""status_code"":601,""display_category"":10000}]}");
		Application.LoadLevel("ReceiptBox");
		popup = Popup("reload please");
		Respond(PATH, count(3));
		popup.OnBtnClose();
		RunUntil(() => ReceiptBoxManager.I.NotReceiveCount == 3);

		// 600 during an update: the maintenance popup leads to the Maintenance scene.
		server.Respond(PATH, @"{""status"":1,""error_code"":600,""error"":""maintenance"",""data"":[{""status_code"":600,""display_category"":20000}]}");
		Application.LoadLevel("ReceiptBox");
		Popup("アップデート中です").OnBtnClose();
		RunUntil(() => PlayerLoop.sceneRequests.Contains("Maintenance"));

		// 602 with the BAN code: the server's message, whose OK goes back to Start.
		server.Respond(PATH, @"{""status"":1,""error_code"":602,""error"":""ban"",""data"":[{""status_code"":602,""error_code"":71001,""message"":""This account is suspended.""}]}");
		Application.LoadLevel("ReceiptBox");
		Popup("This account is suspended.").OnBtnOK();
		RunUntil(() => PlayerLoop.sceneRequests.Contains("Start"));
	}

	[Fact]
	public void StoryLoadHandsTheStoryOnAndItsScriptPlaysFromTheCdn() {
		// The load answer carries its own user block, whose first name ends up in the stored story
		// and fills [USER_FIRST_NAME].
		Respond("/story/play/load", @"{""result"":0,""story"":{""vid"":""1001"",""story_id"":7,""scenario_id"":""rt_story"",""story_type"":""3""},""user"":{""first_name"":""Aoi"",""last_name"":""Sato""}}");
		// The script bytes begin with the UTF-8 preamble, so loading has to accept a byte order
		// mark before the JSON.
		server.WriteBytes("assets/rt_story.bytes", System.Text.Encoding.UTF8.GetPreamble().Concat(System.Text.Encoding.UTF8.GetBytes(@"{""title"":""Tea"",""sheets"":[{""number"":1,""units"":[
 {""article"":""block"",""label"":""room"",""units"":[{""article"":""piece"",""label"":""hello"",""units"":[{""article"":""text"",""speaker"":""Ren"",""message"":""Hi [USER_FIRST_NAME].""}]},
 {""article"":""piece"",""label"":""bye"",""units"":[{""article"":""text"",""speaker"":""Ren"",""message"":""Bye.""}]}]}]}]}")).ToArray());
		PlayerLoop.AddScene("StoryLoad", () => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			new GameObject("StoryLoad").AddComponent<StoryLoadHandler>();
		});
		Application.LoadLevel("StoryLoad");
		RunUntil(() => PlayerLoop.sceneRequests.Contains("Story"));
		// The stored Story entry is JSON combining the story fields, the user's first name and a
		// return view of StoryPlayEnd.
		LitJson.JsonData story = LitJson.JsonMapper.ToObject(PermanentMemory.Singleton().Get("Story"));
		Assert.Equal("rt_story", (string)story["scenario_id"]);
		Assert.Equal("Aoi", (string)story["first_name"]);
		Assert.Equal("StoryPlayEnd", (string)story["return_view_name"]);
		// The Story scene's steps (StoryHandler needs its whole screen): the script from the CDN, loaded and played by the engine.
		string file = Path.Combine(Application.temporaryCachePath, "story", "rt_story.bytes");
		// The download enumerator is stepped by hand with 5 ms sleeps until it finishes writing
		// the file under the cache's story folder.
		for (IEnumerator download = new Downloader().StartDownload(GameConfig.APP_CDN_URL + "assets/rt_story.bytes", file); download.MoveNext(); ) { Thread.Sleep(5); }
		StoryPlay.Config config = StoryPlay.Config.Factory(PermanentMemory.Singleton().Get("Story"));
		StoryPlay.Player player = new StoryPlay.Player();
		player.SetConfig(config);
		// Loading starts at the first text, the hello piece's line, with [USER_FIRST_NAME]
		// replaced from the config.
		Assert.True(player.Load(new StoryPlay.StoryResource().LoadCurrentStory(File.ReadAllBytes(file)), config));
		Assert.Equal("Hi Aoi.", player.CurrentText.Message);
		// Next moves to the following piece, bye, and returns true because one exists.
		Assert.True(player.Next());
		Assert.Equal("Bye.", player.CurrentText.Message);
	}
}
