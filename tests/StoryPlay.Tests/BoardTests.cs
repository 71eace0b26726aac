/*
 * Builds the board scene from hand-made copies of its prefabs and stubs its endpoints. It checks
 * that one message is listed and that the sale icon shows, then buys the stamp on sale, posts a
 * message and deletes it again. Row, StampShop and Popup recreate the object layouts the
 * controllers look up by name. Texts reads the grid back as text, so each step's result can be
 * compared as one string. The steps share the board's grid, so each later wait counts rows left by
 * the earlier step.
 */
using UnityEngine;
using Xunit;

// The board's messages, post, delete and stamp sets through the server stand-in.
[Collection("GameServer")]
public class BoardTests
{
	readonly GameServerHost server;

	public BoardTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	// A message row as the board's prefab has it: the parts BoardMessageController.setValues fills.
	static GameObject Row() {
		// The same layout serves for both the own-message and the friend-message template.
		GameObject row = new GameObject("Row");
		row.AddComponent<BoardMessageController>();
		GameObject balloon = new GameObject("Balloon");
		balloon.transform.parent = row.transform;
		// Each label under Balloon gets a collider as well as its UILabel.
		foreach (string name in new[] { "TimeDate", "Message", "Name" }) {
			GameObject label = new GameObject(name);
			label.AddComponent<UILabel>();
			label.AddComponent<BoxCollider>();
			label.transform.parent = balloon.transform;
		}
		GameObject icon = new GameObject("AvatarIcon");
		icon.AddComponent<UITexture>();
		icon.AddComponent<AvatarIconController>().transform.parent = balloon.transform;
		return row;
	}

	// The stamp shop panel as its prefab has it: a grid whose first entry is the template, and the buy popup.
	static BoardBuyStampController StampShop() {
		GameObject shop = new GameObject("StampShop");
		// The shop stays inactive while its fields are assigned and is activated at the end, so
		// its components start with everything set.
		shop.SetActive(false);
		BoardBuyStampController buy = shop.AddComponent<BoardBuyStampController>();
		// The shop's own popup animator sits on the shop object; the buy popup gets a separate
		// one.
		Popup(shop);
		buy.grid = new GameObject("Grid").AddComponent<UIGrid>();
		buy.grid.transform.parent = shop.transform;
		GameObject entry = new GameObject("Entry");
		entry.transform.parent = buy.grid.transform;
		GameObject label = new GameObject("Label");
		label.AddComponent<UILabel>();
		// The template entry holds Box/Label and a Stamp texture with a StampDownloader.
		label.transform.parent = new GameObject("Box").transform;
		label.transform.parent.parent = entry.transform;
		GameObject stamp = new GameObject("Stamp");
		stamp.AddComponent<UITexture>();
		stamp.AddComponent<StampDownloader>();
		stamp.transform.parent = entry.transform;
		buy.stampBuyPopup = Popup(new GameObject("BuyPopup"));
		buy.buyStampTexture = new GameObject("BuyTexture").AddComponent<UITexture>();
		buy.buyStampPrice = new GameObject("Price").AddComponent<UILabel>();
		buy.buyStampName = new GameObject("Name").AddComponent<UILabel>();
		buy.buyStampDescription = new GameObject("Description").AddComponent<UILabel>();
		// An empty array, not null, for the other stamp textures.
		buy.otherStamp = new UITexture[0];
		shop.SetActive(true);
		return buy;
	}

	// A popup animator on `host`, showing a panel of its own.
	static Popup3DAnimator Popup(GameObject host) {
		Popup3DAnimator popup = host.AddComponent<Popup3DAnimator>();
		// The blocker is off, and the animator gets its own panel and camera instead of scene
		// ones.
		popup.enableBlocker = false;
		popup.targetPanel = new GameObject("Panel").AddComponent<UIPanel>();
		popup.UIRootCamera = new GameObject("PopupCamera").AddComponent<Camera>();
		return popup;
	}

	/// <summary>
	/// Joins each row's message label with a trailing ";", so rows "hello" and "hi" give
	/// "hello;hi;".
	/// </summary>
	static string Texts(BoardController board) {
		string texts = "";
		foreach (Transform row in board.messageGrid.transform) { texts += row.Find("Balloon/Message").GetComponent<UILabel>().text + ";"; }
		return texts;
	}

	[Fact]
	public void BoardListsPostsDeletesAndBuysStamps() {
		// One message from writer 5 with id 2 and no stamp.
		server.Respond("/user/bbs/get_message", "{\"status\":0,\"data\":[{\"result\":0,\"messages\":[{\"writer_sns_id\":5,\"u_bbs_message_id\":2,\"message\":\"hello\",\"first_name\":\"ai\",\"unixtime\":1,\"avatar_url\":\"\",\"m_stamp_id\":0}]}]}");
		server.Respond("/item/self/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"stamp_data\":[],\"item_data\":[]}]}");
		// Series 3 has sale_flag 1, which is what the active sale icon is checked against.
		server.Respond("/shop/stamp/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"stamp_list\":[{\"m_stamp_series_id\":3,\"sale_flag\":1,\"stamps\":[{\"m_stamp_id\":31,\"stamp_file_name\":\"s31.png\"}]}]}]}");
		server.Respond("/mate/friend/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"mate_data\":[],\"lg_mate_data\":[]}]}");
		server.Respond("/user/bbs/post_message", "{\"status\":0,\"data\":[{\"result\":0,\"u_bbs_message_id\":7}]}");
		server.Respond("/user/bbs/delete_message", "{\"status\":0,\"data\":[{\"result\":0}]}");
		BoardController board = null;
		BoardBuyStampController buy = null;
		GameObject sale = new GameObject("Sale");
		string log;
		SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			board = new GameObject("Scene").AddComponent<BoardController>();
			board.messageGrid = new GameObject("Grid").AddComponent<UIGrid>();
			GameObject scroll = new GameObject("Scroll");
			scroll.AddComponent<UIPanel>();
			board.messageScrollview = scroll.AddComponent<UIScrollView>();
			board.messageInput = new GameObject("Input").AddComponent<UIInput>();
			board.selfMessage = Row();
			board.friendMessage = Row();
			// The sale icon is assigned by name through SceneRun.Set, and the test keeps its own
			// reference to check activeSelf.
			SceneRun.Set(board, "SaleIcon", sale);
			buy = StampShop();
		}, () => board.enabled && board.messageGrid.transform.childCount == 1, out log);
		Assert.True(Texts(board) == "hello;", log);
		Assert.Equal(31, ShopManager.I.StampDataList[0].stamp_series_list[0].m_stamp_id);
		Assert.True(sale.activeSelf);

		// Buying the stamp set on sale: the item list fetched with the purchase holds its stamp.
		server.Respond("/shop/stamp/buy", "{\"status\":0,\"data\":[{\"result\":0}]}");
		server.Respond("/item/self/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"stamp_data\":[{\"m_stamp_id\":31,\"name\":\"n\",\"details\":\"d\",\"stamp_file_name\":\"s31.png\",\"reg_date\":0,\"stamp_date\":0}],\"item_data\":[]}]}");
		buy.onStampSelected(buy.grid.GetChild(0).gameObject);
		buy.onConfirmBuy();
		// The purchase counts as done when one stamp is held and the buy popup's panel is hidden.
		Assert.True(SceneRun.Frames(() => UserItemsManager.I.stamps.Count == 1 && !buy.stampBuyPopup.targetPanel.gameObject.activeSelf));

		// Posting "hi" with Yes; post_message answers with message id 7.
		board.messageInput.value = "hi";
		board.onSendPopup(ScriptPopupButton.Yes);
		// The wait uses at least two rows, the listed "hello" plus the posted "hi".
		SceneRun.Frames(() => board.enabled && board.messageGrid.transform.childCount >= 2);
		Assert.Equal("hello;hi;", Texts(board));

		// Deletes by id 7 from the post answer, as the current user, on the second row, which
		// holds "hi".
		board.OnDeleteMessage(7, SaveData.I.UserID, 0, board.messageGrid.transform.GetChild(1).gameObject);
		board.onDeletePopup(ScriptPopupButton.Yes);
		SceneRun.Frames(() => board.enabled && board.messageGrid.transform.childCount == 1);
		Assert.Equal("hello;", Texts(board));
	}
}
