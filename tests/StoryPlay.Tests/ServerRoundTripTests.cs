using System;
using System.Collections;
using UnityEngine;
using Xunit;

// A scene's request goes to the server stand-in and each answer reaches its manager before the
// units' OnRequestCompleted runs.
[Collection("GameServer")]
public class ServerRoundTripTests
{
	readonly GameServerHost server;

	// A scene whose one unit asks for the given paths and records what it sees.
	class ProbeScene : SceneController { }
	class ProbeUnit : UnitBehaviour
	{
		public string[] paths = new string[0];
		public ApiRequest.ReceiveEvent received;
		public bool completed;
		public Action onCompleted = () => { };
		public override void PreRequest(ApiRequest request) {
			foreach (string path in paths) { request.AddPreRequest(path); }
			request.ResultReceived += e => { received = e; return Empty(); };
		}
		public override void OnRequestCompleted() { onCompleted(); completed = true; }
		static IEnumerator Empty() { yield break; }
	}

	public ServerRoundTripTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	// Runs the scene until the unit has its answer (and, on success, its OnRequestCompleted).
	static ProbeUnit Run(Action onCompleted, params string[] paths) {
		ProbeUnit unit = null;
		string log;
		SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			unit = new GameObject("Unit").AddComponent<ProbeUnit>();
			unit.paths = paths;
			unit.onCompleted = onCompleted;
			new GameObject("Scene").AddComponent<ProbeScene>();
		}, () => unit.received != null && (unit.completed || !unit.received.Success), out log);
		Assert.True(unit.received != null, log);
		return unit;
	}

	[Fact]
	public void EachAnswerReachesItsManagerBeforeTheUnitsRun() {
		server.Respond("/mate/request/get_count", "{\"status\":0,\"data\":[{\"result\":0,\"recieve_friend_request_count\":4,\"accept_friend_request_count\":2}]}");
		server.Respond("/story/route/get_active", "{\"status\":0,\"data\":[{\"result\":0,\"data\":{\"m_route_id\":0,\"m_chara_id\":3,\"m_story_id\":12,\"ticket_use_flag\":1,\"name\":\"ren\"}}]}");
		string seen = null;
		ProbeUnit unit = Run(() => seen = FriendRequestManager.I.GetInfo.recieveCount + "/" + FriendRequestManager.I.GetInfo.acceptCcount
			+ " " + StoryRouteManager.I.GetCharacterId() + " " + StoryRouteManager.I.Name + " " + StoryRouteManager.I.IsStoryUseTicket(),
			"/mate/request/get_count", "/story/route/get_active");
		Assert.True(unit.received.Success, unit.received.ErrorMessage);
		Assert.True(unit.completed);
		Assert.Equal("4/2 3 ren True", seen);
	}
}
