// Host program, standing in for the Unity player: loads a scene by name (default: the boot scene "Start"),
// runs the player loop frame by frame (UnityEngine.PlayerLoop), follows the scene loads the game asks for,
// and stops after the frame limit. Start: dotnet run --project stubs/UnityHost -- [Scene] [frames]
using System;
using System.Reflection;
using UnityEngine;

static class Program
{
	// Build list: scene = controller class, or AttachSceneController + its unit prefabs for unit-prefab scenes.
	// Index 0 (the first) is the boot scene. An empty entry is a scene whose controller is not in the source.
	const string SceneTable = @"
		Start = StartController
		SOLBENEXLogin = AttachSceneController + SOLBENEXLoginUnit
		Top = TopController
		MyPage = MyPageController
		Story = StoryHandler
		StoryLoad = StoryLoadHandler
		StoryPlayEnd = StoryPlayEndController
		StoryEnd = StoryEndController
		House = HouseController
		HouseBoard = HouseBoardController
		BattleTop = BattleTopController
		BattleMain = BattleMainController
		BattleResult = BattleResultController
		Dance = DanceController
		Gacha = GachaController
		EventTop = EventTopController
		Closet = ClosetController
		Items = ItemsController
		Mail = MailController
		Friend = FriendController
		FriendMyPage = FriendMyPageController
		Ranking = RankingController
		AlbumTop = AlbumTopController
		AlbumCharSelect = AlbumCharSelectController
		AlbumIllustMain = AlbumIllustMainController
		AlbumIllustShow = AlbumIllustShowController
		AlbumStoryTop = AlbumStoryTopController
		AlbumVoiceMain = AlbumVoiceMainController
		AlbumVoiceLesson = AlbumVoiceLessonController
		AlbumTheaterMain = AlbumTheatreMainController
		AlbumTheaterTop = AlbumTheatreTopController
		AlbumLive2DMain = AlbumLive2DMainController
		StoryLoadMap = StoryLoadMapController
		Board = BoardController
		CharaSelect = CharaSelectController
		CharaSelectDetail = CharacterSelectDetailController
		Option = OptionController
		Support = SupportController
		MailAddressSave = MailAddressController
		DataTransfer = DataTransferController
		AgreementTop = AgreementTopController
		MissionTop = MissionController
		MissionStart = MissionStartController
		MissionClear = MissionClearController
		ForceScriptEnd = ForceScriptEnd
		Diagnosis = DiagnosisController
		DevilHeroChat = DevilHeroChatController
		DevilChat = DevilChatController
		InputName = InputNameController
		AvatarCreate = AvatarCreateController
		Prologue = PrologueController
		Debug = DebugController
		InitialDownload = InitialDownloadController
		Maintenance = MaintenanceController
		TutorialReload = TutorialReload
		TutorialConnect = TutorialConnect
		Fes1stBattleTop = AttachSceneController + Fes1stBattleTopUnit
		Fes1stBattleMain = AttachSceneController + Fes1stBattleMainUnit
		Fes1stBattleDance = Fes1stDanceController
		Fes1stBattleResult = AttachSceneController + Fes1stBattleResultUnit
		Fes1stFriend = AttachSceneController + Fes1stFriendUnit
		Fes1stMyPage = AttachSceneController + Fes1stHeader + Fes1stMyPageUnit + Fes1stFooter
		Fes1stCharaSelect =
		Fes1stCharaSelectDetail = AttachSceneController + Fes1stCharaSelectDetailUnit
		Fes1stStoryLoad = AttachSceneController + Fes1stStoryLoading
		Fes1stStoryPlayEnd = AttachSceneController + Fes1stStoryPlayEnd
		Fes1stStoryEnd = AttachSceneController + Fes1stStoryEnd
		Fes1stMissionStart = AttachSceneController + Fes1stMissionStart
		Fes1stMissionTop = AttachSceneController + Fes1stMissionTop
		Fes1stMissionClear = AttachSceneController + Fes1stMissionClear";

	static int Main(string[] args)
	{
		string first = args.Length > 0 ? args[0] : "Start";
		int frames = 600;
		if (args.Length > 2 || (args.Length > 1 && !int.TryParse(args[1], out frames)))
		{
			Console.Error.WriteLine("usage: UnityHost [Scene] [frames]   (default: Start 600)");
			return 2;
		}

		foreach (string line in SceneTable.Split('\n'))
		{
			string[] kv = line.Split('=');
			if (kv.Length != 2) continue;
			string scene = kv[0].Trim();
			string[] parts = kv[1].Split('+', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			PlayerLoop.AddScene(scene, () => BuildScene(scene, parts));
		}
		PlayerLoop.sceneLoaded += name => Console.WriteLine("[Host] scene " + name + " loaded (frame " + Time.frameCount + ")");

		if (!PlayerLoop.LoadScene(first)) return 1;
		int ran = PlayerLoop.Run(frames);
		Application.Quit();
		Console.WriteLine("[Host] stopped after " + ran + " frames in scene " + PlayerLoop.loadedSceneName);
		return 0;
	}

	/// <summary>What the scene file holds: the NGUI root with its camera, and the controller's GameObject.</summary>
	static void BuildScene(string scene, string[] parts)
	{
		GameObject root = new GameObject("UI Root");
		GameObject cam = new GameObject("Camera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.parent = root.transform;
		Camera camera = cam.GetComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 1f;

		Type controller = parts.Length > 0 ? PlayerLoop.FindType(parts[0]) : null;
		if (controller == null)
		{
			UnityEngine.Debug.LogWarning("[Host] scene " + scene + ": controller " + (parts.Length > 0 ? parts[0] + " is not in this build" : "missing from the source"));
			return;
		}
		GameObject go = new GameObject(parts[0]);
		go.SetActive(false);   // fields are set before Awake, as Unity deserializes a scene
		if (scene == "Start") AddLogoAnimation(go);
		Component c = go.AddComponent(controller);
		if (parts.Length > 1)
		{
			GameObject[] prefabs = new GameObject[parts.Length - 1];
			for (int i = 1; i < parts.Length; i++)
			{
				Type unit = PlayerLoop.FindType(parts[i]);
				if (unit == null) continue;
				// A unit prefab holds its UI under a "Panel" child (AttachUnitBehaviour.InitUnit looks for it).
				prefabs[i - 1] = PlayerLoop.CreatePrefab(parts[i], unit);
				Type panel = PlayerLoop.FindType("UIPanel");
				GameObject child = PlayerLoop.CreatePrefab("Panel", panel != null ? new[] { panel } : new Type[0]);
				child.transform.SetParent(prefabs[i - 1].transform, false);
				if (parts[i] == "SOLBENEXLoginUnit") AddLoginObjects(prefabs[i - 1]);
			}
			FieldInfo field = controller.GetField("unitPrefabs");
			if (field != null) field.SetValue(c, prefabs);
		}
		go.SetActive(true);
	}

	/// <summary>What the login unit's prefab holds: its state label under Panel, and the restarter's prefab.</summary>
	static void AddLoginObjects(GameObject unit)
	{
		UILabel label = PlayerLoop.CreatePrefab("StateLabel", typeof(UILabel)).GetComponent<UILabel>();
		label.transform.SetParent(unit.transform.Find("Panel"), false);
		SOLBENEXLoginUnit login = unit.GetComponent<SOLBENEXLoginUnit>();
		const BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
		typeof(SOLBENEXLoginUnit).GetField("stateLabel", field).SetValue(login, label);
		typeof(SOLBENEXLoginUnit).GetField("SOLBENEXRestarter", field).SetValue(login, PlayerLoop.CreatePrefab("SOLBENEXRestarter", typeof(SOLBENEXRestarter)));
	}

	/// <summary>Start's logo animation: a 5-second clip whose last frame calls StartController.GotoTop.</summary>
	static void AddLogoAnimation(GameObject go)
	{
		AnimationClip clip = new AnimationClip { name = "Start" };
		clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0f, 0f, 5f, 0f));
		clip.AddEvent(new AnimationEvent { time = 5f, functionName = "GotoTop" });
		Animation animation = go.AddComponent<Animation>();
		animation.playAutomatically = false;
		animation.AddClip(clip, clip.name);
		animation.clip = clip;
	}
}
