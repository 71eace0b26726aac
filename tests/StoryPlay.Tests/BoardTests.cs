using System;
using UnityEngine;
using Xunit;

// Issue 8, job 7: the board's messages, post, delete and stamp sets through the server stand-in.
[Collection("GameServer")]
public class BoardTests
{
	readonly GameServerHost server;

	public BoardTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	[Fact]
	public void BoardShowsPostsAndDeletesMessages() {
		server.Respond("/user/bbs/get_message", "{\"status\":0,\"data\":[{\"result\":0,\"messages\":[{\"writer_sns_id\":5,\"u_bbs_message_id\":2,\"message\":\"hello\",\"first_name\":\"ai\",\"unixtime\":1,\"avatar_url\":\"\",\"m_stamp_id\":0}]}]}");
		server.Respond("/item/self/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"stamp_data\":[],\"item_data\":[]}]}");
		server.Respond("/shop/stamp/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"stamp_list\":[{\"m_stamp_series_id\":3,\"sale_flag\":1,\"stamps\":[{\"m_stamp_id\":31}]}]}]}");
		server.Respond("/mate/friend/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"mate_data\":[],\"lg_mate_data\":[]}]}");
		BoardController board = null;
		string log;
		SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			board = new GameObject("Scene").AddComponent<BoardController>();
			board.messageGrid = new GameObject("Grid").AddComponent<UIGrid>();
			board.messageScrollview = new GameObject("Scroll").AddComponent<UIScrollView>();
			board.messageInput = new GameObject("Input").AddComponent<UIInput>();
		}, () => board.enabled && BoardDataManager.I.messages != null, out log);
		Assert.True(false, log + " " + BoardDataManager.I.messages.Count + " " + ShopManager.I.StampDataList.Count);
	}
}
