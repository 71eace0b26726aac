/*
 * Drives the house screen against canned server answers. It builds the scene by hand and waits
 * until the rank list has two entries and the avatar is visible. It then checks what the rank,
 * chat and user-status managers parsed, saves a put-on/put-off and sells an item. Closets replaces
 * the closet answer before each step, so every later reload of the closet list gets the state that
 * step expects. All other answers are registered before the scene is built, because the scene
 * sends its requests once it is activated.
 */
using UnityEngine;
using Xunit;

// The house screen loads its interior items, rank list and the devils' chats, saves a put-on /
// put-off and sells an item, each through the server.
[Collection("GameServer")]
public class HouseTests
{
	/// <summary>
	/// The server fixture shared through the GameServer collection; each Respond call sets the
	/// answer for one request path.
	/// </summary>
	readonly GameServerHost server;

	public HouseTests(GameServerHost server) {
		this.server = server;
		// Pointing the game at this server in the constructor gives every test in the class the
		// same addresses.
		SceneRun.UseServer(server);
	}

	/// <summary>
	/// Wraps the given closet rows in a closet_item_get answer with a sell rate of 0.5. The rows
	/// are spliced into a JSON array, so callers pass comma-joined objects without brackets.
	/// </summary>
	void Closets(string closets) {
		server.Respond("/avatar/house/closet_item_get", "{\"status\":0,\"data\":[{\"result\":0,\"house_avatar_sell_rate\":0.5,\"chara_action\":1,\"data\":[" + closets + "]}]}");
	}

	// The sale popup as its prefab holds it: the list with its cell prefab, the price label and the button.
	static GameObject SalePopupPrefab() {
		// The cell holds its label, texture and panel on one object, so each SaleItemUI field
		// points at a component of the cell itself; only the frame is a child.
		GameObject cell = PlayerLoop.CreatePrefab("Cell", typeof(SaleItemUI), typeof(UILabel), typeof(UITexture), typeof(UIPanel));
		SaleItemUI ui = cell.GetComponent<SaleItemUI>();
		ui.uiFrame = new GameObject("Frame");
		ui.uiFrame.transform.parent = cell.transform;
		ui.countLabel = cell.GetComponent<UILabel>();
		ui.itemTexture = cell.GetComponent<UITexture>();
		ui.panel = cell.GetComponent<UIPanel>();
		// One object carries the controller, list, scroll view, button selector, price label and
		// disable action, so GetComponent on the prefab fills every controller field.
		GameObject prefab = PlayerLoop.CreatePrefab("SalePopup", typeof(SalePopupController), typeof(SaleItemList), typeof(UIScrollView),
			typeof(UIButtonSelector), typeof(UILabel), typeof(UICommonButtonDisableAction));
		SaleItemList list = prefab.GetComponent<SaleItemList>();
		list.itemBase = cell;
		list.gridObj = PlayerLoop.CreatePrefab("Grid");
		list.itemListRoot = prefab;
		list.uiScrollView = prefab.GetComponent<UIScrollView>();
		SalePopupController sale = prefab.GetComponent<SalePopupController>();
		sale.itemList = list;
		sale.uiBtnSelector = prefab.GetComponent<UIButtonSelector>();
		sale.saleText = prefab.GetComponent<UILabel>();
		sale.disableBtn = prefab.GetComponent<UICommonButtonDisableAction>();
		return prefab;
	}

	[Fact]
	public void TheItemsArePutOnAndOffAndSold() {
		// User 5 is both the saved id and the current user, so GetUserStatus(5) and
		// GetClosetItem(5, …) read what the screen stored for this player.
		SaveData.I.SetUserId(5);
		UserManager.I.Me.Id = 5;
		server.Respond("/user/character/chat_point", "{\"status\":0,\"data\":[{\"result\":0,\"data\":{\"total_chat_point\":40,\"chat_point\":3}}]}");
		server.Respond("/chat/boys/check_occurrence", "{\"status\":0,\"data\":[{\"result\":0,\"bgm_filename\":\"0\",\"m_chara_id\":3,\"m_avatar_room_item_id\":0,"
			+ "\"m_chat_boys_id\":21,\"already_read_flag\":1,\"visit_boys\":[{\"m_chara_id\":4,\"m_avatar_room_item_id\":0}]}]}");
		server.Respond("/chat/heroine/check_occurrence", "{\"status\":0,\"data\":[{\"result\":0,\"bgm_filename\":\"b1\",\"m_chat_heroine_id\":31,\"m_chara_id\":2,\"use_chat_point\":10}]}");
		server.Respond("/user/character/get_character", "{\"status\":0,\"data\":[{\"result\":0,\"data\":[]}]}");
		server.Respond("/user/person/house_rank_list", "{\"status\":0,\"data\":[{\"result\":0,\"rank\":[{\"charm\":0,\"rank_name\":\"hut\"},{\"charm\":500,\"rank_name\":\"villa\"}]}]}");
		server.Respond("/avatar/house/closet_item_puton", "{\"status\":0,\"data\":[{\"result\":0}]}");
		server.Respond("/avatar/house/closet_item_putoff", "{\"status\":0,\"data\":[{\"result\":0}]}");
		server.Respond("/avatar/house/closet_item_sell", "{\"status\":0,\"data\":[{\"result\":0}]}");
		// At the start item 11 is set (SET_FLAG 1) and item 12 is not; both are on layer 60.
		Closets("{\"CLOSET_ID\":11,\"ITEM_ID\":101,\"SET_FLAG\":1,\"LAYER_ID\":60},{\"CLOSET_ID\":12,\"ITEM_ID\":102,\"SET_FLAG\":0,\"LAYER_ID\":60}");
		HouseController house = null;
		HouseAvatarUnit avatar = null;
		string log;
		// Until resets the loop, loads a Test scene built by this lambda and ticks frames until
		// the rank list holds two entries and the avatar is visible.
		bool loaded = SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject unit = new GameObject("HouseAvatar");
			unit.AddComponent<UIPanel>();
			avatar = unit.AddComponent<HouseAvatarUnit>();
			// Each named part field of the avatar unit is filled by reflection with a new empty
			// object, as a scene file would fill it.
			foreach (string part in new[] { "Background", "Roof", "Sf1", "Interior", "Exterior", "Others" }) { SceneRun.Set(avatar, part, new GameObject(part)); }
			SceneRun.Make<HouseMainUI>("HouseMainUI");
			GameObject scene = new GameObject("Scene");
			// The scene stays inactive while its fields are filled, so the controller's Awake runs
			// only once the prefabs and avatar are in place.
			scene.SetActive(false);
			house = scene.AddComponent<HouseController>();
			house.headerPrefab = PlayerLoop.CreatePrefab("Header", typeof(Header));
			house.footerPrefab = PlayerLoop.CreatePrefab("Footer", typeof(Footer));
			house.fadePrefab = PlayerLoop.CreatePrefab("Fade", typeof(UIPanel));
			SceneRun.Set(house, "houseAvatar", avatar);
			SceneRun.Set(house, "salePopupPrefab", SalePopupPrefab());
			scene.SetActive(true);
		}, () => RankManager.I.HouseCount == 2 && avatar.Visible, out log);
		Assert.True(loaded, log);
		// Charm 100 is past the 0 threshold but not the 500 one, giving hut; 600 is past 500,
		// giving villa.
		Assert.Equal("hut villa", RankManager.I.GetHouseRankName(100) + " " + RankManager.I.GetHouseRankName(600));
		// Joins the parsed chat fields into one string: boys chat 21, already_read_flag 1 read as
		// True, first visitor chara 4, heroine chat 31 using 10 chat points with bgm b1.
		Assert.Equal("21 True 4 31 10 b1", string.Join(" ", DevilChatDataManager.I.devilAndDevil.chatID, DevilChatDataManager.I.devilAndDevil.isAlreadyRead,
			DevilChatDataManager.I.devilAndDevil.visit_boys[0].hisId, DevilChatDataManager.I.devilAndHero.chatID, DevilChatDataManager.I.devilAndHero.useChatPoint,
			DevilChatDataManager.I.devilAndHero.bgmFilename));
		// ChatPoint carries total_chat_point (40), not chat_point (3).
		Assert.Equal(40, UserStatusManager.I.GetUserStatus(5).danceStatus.ChatPoint);
		Assert.Equal(2, UserStatusManager.I.GetUserStatus(5).houseAvatar.closets.Count);

		// Saving the room: 12 is put on, 11 taken off, and the items come back from the server.
		Closets("{\"CLOSET_ID\":11,\"ITEM_ID\":101,\"SET_FLAG\":0,\"LAYER_ID\":60},{\"CLOSET_ID\":12,\"ITEM_ID\":102,\"SET_FLAG\":1,\"LAYER_ID\":60}");
		// The arrays are the ids to put on, their layers, a third array of zeros and the ids to
		// take off. The new closet answer is set first, so the reload after saving reads 12 set
		// and 11 cleared.
		house.OnClosetItemPuton(new[] { 12 }, new[] { 60 }, new[] { 0 }, new[] { 11 });
		Assert.True(SceneRun.Frames(() => HouseAvatarManager.I.GetClosetItem(5, 12).SET_FLAG == 1, out log), log);
		Assert.Equal(0, HouseAvatarManager.I.GetClosetItem(5, 11).SET_FLAG);

		// Selling 11, the one item not set, through the house's sale popup.
		Closets("{\"CLOSET_ID\":12,\"ITEM_ID\":102,\"SET_FLAG\":1,\"LAYER_ID\":60}");
		SalePopupController sale = UnityEngine.Object.FindObjectOfType<SalePopupController>();
		// The sale list is built from the current closets at the sell rate from the closet answer,
		// 0.5.
		sale.initList(SaleItemListUtility.createSaleItemList(UserStatusManager.I.GetUserStatus(5).houseAvatar.closets, HouseAvatarManager.I.GetAvatarSellRate()));
		// The one SaleItemUI found is clicked to select its item, and Yes then confirms the sale.
		UnityEngine.Object.FindObjectOfType<SaleItemUI>().OnClick();
		sale.OnConfirmResult(ScriptPopupButton.Yes);
		// The closet answer now holds only 12, so after the sale's reload the count falls to 1 and
		// the manager no longer knows item 11.
		Assert.True(SceneRun.Frames(() => UserStatusManager.I.GetUserStatus(5).houseAvatar.closets.Count == 1, out log), log);
		Assert.Null(HouseAvatarManager.I.GetClosetItem(5, 11));
	}
}
