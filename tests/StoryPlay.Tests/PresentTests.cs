/*
 * Lists and receives one present. After the scene has started, the test asks the receipt box to
 * load and waits until the manager holds one unreceived item. It then receives that item by stock
 * id 7 and waits until the box is empty. The done callback acts as a small state machine, and step
 * reports how far it got in the failure message.
 */
using UnityEngine;
using Xunit;

// The receipt box list and receiving a present go through the server stand-in to ReceiptBoxManager.
[Collection("GameServer")]
public class PresentTests
{
	readonly GameServerHost server;

	public PresentTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	[Fact]
	public void ListAndReceiveReachTheReceiptBox() {
		server.Respond("/user/stock/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"stock_num\":1,\"stock_total\":1,\"closet_dia_use\":{},\"house_dia_use\":{},"
			+ "\"stock_data\":[{\"u_stock_id\":7,\"send_m_item_id\":3,\"item_category_type\":2,\"send_info\":\"\",\"send_m_item_name\":\"pass\",\"item_get_type\":0,\"receive_end_date\":0}]}]}");
		server.Respond("/user/person/recieveboxcount", "{\"status\":0,\"data\":[{\"result\":0,\"data\":{\"recieve_box_count\":1}}]}");
		server.Respond("/user/stock/receive", "{\"status\":0,\"data\":[{\"result\":0,\"stock_list\":{\"0\":{\"u_stock_id\":7,\"send_m_item_id\":3,\"item_category_type\":2,"
			+ "\"send_m_avatar_item_id\":0}},\"get_total_count\":1,\"get_item_count_list\":{}}]}");
		ReceiptBox box = null;
		// step is 0 before loading, 1 while waiting for the list and 2 after receiving; frames
		// counts polls while in step 0.
		int step = 0, frames = 0;
		string log;
		bool done = SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			// The footer's present box: the prefab, parked off screen under the UI root.
			box = ReceiptBoxUtility.CreateReceiptBox(new Vector3(1000, 0, 0));
			new GameObject("Scene").AddComponent<SceneController>();
		}, () => {
			if (step == 0 && ++frames > 1) { // the scene's Start has handed the box its request
				step = 1;
				box.StartItemLoading();
			} else if (step == 1 && ReceiptBoxManager.I.Count == 1 && ReceiptBoxManager.I.NotReceiveCount == 1) {
				step = 2;
				Assert.Equal("pass", ReceiptBoxManager.I.GetReceiptBoxItem(7).ItemData.ItemName);
				box.OnReceiveBtn(ReceiptBoxManager.I.GetReceiptBoxItem(7));
			}
			// Count reaching 0 only counts once step 2 is reached, so an empty box before loading
			// cannot end the wait.
			return step == 2 && ReceiptBoxManager.I.Count == 0;
		}, out log);
		Assert.True(done, "step " + step + "\n" + log);
		Assert.Equal(0, ReceiptBoxManager.I.NotReceiveCount);
		// get_total_count 1 comes from the receive answer, and recieveCount 1 from the box count
		// answer.
		Assert.Equal(1, ReceiptBoxManager.I.GetReceiveResult().get_total_count);
		Assert.Equal(1, PresentManager.I.GetInfo.recieveCount);
	}
}
