/*
 * Drives the closet scene against canned server answers in four steps: the closet loads, item 11
 * is put on and 12 taken off, coordinate 1 is saved, and the remaining item is sold. Before each
 * action, the test rewrites the answer that the following reload reads. The step counter makes
 * each action fire only once, and the run ends when step 3 sees a single closet. The final asserts
 * check the item info, the saved coordinate and the closet ID that was kept.
 */
using UnityEngine;
using Xunit;

// The closet's items, their info, putting on and off, the coordinates and a sale go through the server
// stand-in to AvatarManager and the player's UserStatus.
[Collection("GameServer")]
public class ClosetTests
{
	readonly GameServerHost server;

	public ClosetTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	/// <summary>
	/// Wraps the given closet entries in the status/data/result envelope and registers it as the
	/// closet_item_get answer, replacing any earlier answer for that path.
	/// </summary>
	void Closets(string json) { server.Respond("/avatar/self/closet_item_get", "{\"status\":0,\"data\":[{\"result\":0,\"data\":[" + json + "]}]}"); }

	[Fact]
	public void ItemsInfoPutOnOffCoordinatesAndSellReachTheCloset() {
		const string ok = "{\"status\":0,\"data\":[{\"result\":0}]}";
		Closets("{\"CLOSET_ID\":11,\"ITEM_ID\":100,\"SET_FLAG\":0},{\"CLOSET_ID\":12,\"ITEM_ID\":101,\"SET_FLAG\":1}");
		server.Respond("/avatar/self/item_info_all", "{\"status\":0,\"data\":[{\"result\":0,\"data\":{\"2\":{},\"4\":{},\"6\":{},\"8\":{},\"63\":{},\"100\":{\"NAME\":\"cap\"}}}]}");
		server.Respond("/avatar/self/coordinate_get", "{\"status\":0,\"data\":[{\"result\":0,\"data\":[]}]}");
		server.Respond("/avatar/self/coordinate_add", ok);
		server.Respond("/avatar/self/closet_item_puton", ok);
		server.Respond("/avatar/self/closet_item_putoff", ok);
		server.Respond("/avatar/self/closet_item_sell", ok);
		UserStatus status = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
		status.reg_step = UserStatus.RegistryStep.REG_STEP_AVATAR_REGISTED;
		ClosetController closet = null;
		CoordinatePopupConfirmController coordinate = null;
		SalePopupController sale = null;
		int step = 0;
		string log;
		// The first lambda builds the objects the controllers are given: a UI Root with a Camera
		// child, the avatar panel, the coordinate popup, a sale list with one cell as its row
		// prototype, and the closet controller wired to the avatar unit and a loading mask.
		bool done = SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			GameObject avatar = new GameObject("Avatar");
			avatar.AddComponent<UIPanel>();
			GameObject popup = new GameObject("Coordinate");
			popup.AddComponent<UIStartEndAnimation>();
			coordinate = popup.AddComponent<CoordinatePopupConfirmController>();
			GameObject cell = new GameObject("Cell");
			SaleItemUI ui = cell.AddComponent<SaleItemUI>();
			ui.uiFrame = new GameObject("Frame");
			ui.countLabel = cell.AddComponent<UILabel>();
			ui.itemTexture = cell.AddComponent<UITexture>();
			GameObject popupSale = new GameObject("Sale");
			sale = popupSale.AddComponent<SalePopupController>();
			sale.saleText = popupSale.AddComponent<UILabel>();
			sale.disableBtn = popupSale.AddComponent<UICommonButtonDisableAction>();
			sale.itemList = popupSale.AddComponent<SaleItemList>();
			sale.itemList.itemBase = cell;
			sale.itemList.gridObj = sale.itemList.itemListRoot = new GameObject("Grid");
			sale.itemList.uiScrollView = popupSale.AddComponent<UIScrollView>();
			closet = new GameObject("Scene").AddComponent<ClosetController>();
			closet.avatarUnit = avatar.AddComponent<AvatarUnit>();
			closet.LoadingMask = new GameObject("Mask");
		}, () => {
			// Step 0 waits for the first load (two closets, the first not set). The closet answer
			// is swapped before OnClosetItemPuton, so the reload sees SET_FLAG 1 on closet 11 and
			// 0 on closet 12.
			if (step == 0 && status.avatar.closets.Count == 2 && status.avatar.closets[0].SET_FLAG == 0) {
				step = 1;
				Closets("{\"CLOSET_ID\":11,\"ITEM_ID\":100,\"SET_FLAG\":1},{\"CLOSET_ID\":12,\"ITEM_ID\":101,\"SET_FLAG\":0}");
				closet.OnClosetItemPuton(new[] { 11 }, new[] { 12 });
			} else if (step == 1 && status.avatar.closets[0].SET_FLAG == 1) {
				step = 2;
				server.Respond("/avatar/self/coordinate_get", "{\"status\":0,\"data\":[{\"result\":0,\"data\":[{\"COORDINATE_NUMBER\":1,\"CLOSET_ID\":11,\"ITEM_ID\":100}]}]}");
				coordinate.StartCoroutine(coordinate.OnEndCoordinateAnime(1));
			} else if (step == 2 && status.avatarCoordinate.closets.Count == 1) {
				step = 3;
				// The closet answer now lists only closet 11, the state expected after the sale.
				Closets("{\"CLOSET_ID\":11,\"ITEM_ID\":100,\"SET_FLAG\":1}");
				var items = SaleItemListUtility.createSaleItemList(status.avatar.closets, AvatarManager.I.GetAvatarSellRate());
				sale.initList(items);
				// The first item of the sale list is flagged for sale with Num 0, and the sale is
				// confirmed with Yes.
				items[0].SellFlag = true;
				items[0].Num = 0;
				sale.OnConfirmResult(ScriptPopupButton.Yes);
			}
			// Finishes only after step 3 has run and the reloaded closet holds one entry.
			return step == 3 && status.avatar.closets.Count == 1;
		}, out log);
		// A failure message gives the step reached and the run's log.
		Assert.True(done, "step " + step + "\n" + log);
		Assert.Equal("cap", AvatarManager.I.GetItemInfo(100).NAME);
		Assert.Equal(100, status.avatarCoordinate.closets[0].ITEM_ID);
		Assert.Equal(11, status.avatar.closets[0].CLOSET_ID);
	}
}
