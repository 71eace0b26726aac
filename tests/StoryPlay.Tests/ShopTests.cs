using System.Collections;
using UnityEngine;
using Xunit;

// The shop's top, avatar, item, stamp and diamond lists and a buy with diamonds go through the server stand-in
// to ShopManager and the player's User; a diamond purchase from the shop's own entry, which the billing stand-in answers unpaid, is not bought.
[Collection("GameServer")]
public class ShopTests
{
	readonly GameServerHost server;

	public ShopTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	// The "user" block every answer may carry (UserManager.SetUser and UserStatusManager.SetUserStatus read all of it).
	static string User(int jewel) {
		string json = "\"user\":{\"reg_step\":5,\"jewel_count\":" + jewel;
		foreach (string key in ("appli_point loveness total_loveness charm max_charm room_charm max_room_charm gacha_point avatar_item_count avatar_item_count_max"
			+ " avatar_room_item_count avatar_room_item_count_max mate_count mate_count_max jewel_paid_count jewel_free_count ticket_count charge_ticket_count vitality rest_heal_stamina_time").Split(' ')) {
			json += ",\"" + key + "\":0";
		}
		return json + "}";
	}

	[Fact]
	public void ListsAndADiamondBuyReachTheShopAndAnUnpaidPurchaseIsNotBought() {
		server.Respond("/item/self/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"stamp_data\":[],\"item_data\":[]}]," + User(50) + "}");
		server.Respond("/story/route/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"route_num\":0,\"route_data\":[]}]}");
		server.Respond("/shop/top/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"data\":{\"pickup\":{\"m_item_id\":0,\"item_category_type\":0,\"m_avatar_item_id\":0,"
			+ "\"m_avatar_room_item_id\":0,\"m_stamp_series_id\":0,\"name\":\"dress\",\"image_file_name\":\"\",\"buy_limit_count\":0,\"solicitation_text\":\"\",\"product_id\":\"\","
			+ "\"price\":{}},\"ranking_item\":[],\"banner\":[]}}]}");
		server.Respond("/shop/avatar/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"shop_data\":{\"mission_avatar_list\":[],\"dress_avatar_list\":[{\"NAME\":\"skirt\"}],"
			+ "\"beauty_avatar_list\":[],\"house_avatar_list\":[]}}]}");
		server.Respond("/shop/item/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"shop_data\":{\"ticket_item_list\":[{\"m_shop_id\":4,\"item_category_type\":2,\"name\":\"pass\","
			+ "\"price\":{\"diamond_price\":30}}],\"set_item_list\":[],\"closet_item_list\":[],\"warehouse_item_list\":[]},\"closet_dia_use\":{},\"house_dia_use\":{}}]}");
		server.Respond("/shop/stamp/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"stamp_list\":[{\"name\":\"cats\",\"stamps\":[]}]}]}");
		server.Respond("/shop/payment/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"shop_data\":{\"diamond_item_list\":[{\"m_shop_id\":8,\"item_category_type\":1,"
			+ "\"product_id\":\"dia_100\",\"price\":{\"platform_price\":120}}]}}]}");
		// The verify before an order; the server stand-in gives it the restarter's txid.
		server.Respond("/solbenex/verify/verify", "{\"status\":0,\"data\":[{\"result\":0,\"data\":{\"statusCode\":0}}]}");
		server.Respond("/solbenex/billing/purchase", "{\"status\":0,\"data\":[{\"result\":0,\"data\":{\"status\":0,\"orderId\":\"o1\",\"productId\":\"dia_100\","
			+ "\"price\":\"120\",\"currency\":\"JPY\",\"location\":\"JP\",\"cpId\":\"\"}}]}");
		server.Respond("/shop/item/buy", "{\"status\":0,\"data\":[{\"result\":0}]," + User(20) + "}");
		Shop shop = null;
		int step = 0;
		string log;
		bool done = SceneRun.Until(() => {
			GameObject camera = new GameObject("Camera");
			camera.transform.parent = new GameObject("UI Root").transform;
			// The footer's shop: the prefab, parked off screen under the camera.
			shop = ShopUtility.CreateShop(50, camera.transform, new Vector3(1000, 0, 0));
			new GameObject("Scene").AddComponent<SceneController>();
			// What the sign-in sets up for the billing: the SDK bridge with its purchase listener.
			GameObject sdk = new GameObject(LGUnity.LGUnityBehavior.gGameObjectName);
			sdk.AddComponent<SOLBENEXListener>();
			LGUnity.LGUnityBehavior bridge = sdk.AddComponent<LGUnity.LGUnityBehavior>();
			bridge.onInAppBillingResult = SOLBENEXListener.onInAppBillingResult;
			SOLBENEXDataManager.I.SetLGUnityBehavior(bridge);
			SOLBENEXBilling.I.Init();
			new GameObject("SOLBENEXRestarter").AddComponent<SOLBENEXRestarter>();
		}, () => {
			if (step == 0 && UserManager.I.Me.Jewel == 50) {
				step = 1;
				foreach (EShopCategory category in new[] { EShopCategory.Top, EShopCategory.Avatar, EShopCategory.Item, EShopCategory.Stamp, EShopCategory.Dia }) { shop.StartItemLoading(category); }
			} else if (step == 1 && ShopManager.I.PickUpItem.name == "dress" && ShopManager.I.DressAvatarCount == 1 && ShopManager.I.TicketCount == 1 && ShopManager.I.StampListCount == 1
					&& ShopManager.I.DiaItemCount == 1) {
				step = 2;
				shop.OnBuyBtnDelegate(ShopManager.I.TicketItems[0], EShopBuyType.Dia);
			} else if (step == 2 && UserManager.I.Me.Jewel == 20) {
				// The diamond item's store product, asked of the SDK and kept on the item as the diamond list does.
				step = 3;
				SOLBENEXBilling.I.GetProductsInfo(new ArrayList { ShopManager.I.DiaItems[0].ItemData.ProductCode },
					products => ShopManager.I.DiaItems[0].PurchaseModel = products.Find(p => p.productID == ShopManager.I.DiaItems[0].ItemData.ProductCode));
			} else if (step == 3 && ShopManager.I.DiaItems[0].PurchaseModel != null && !SOLBENEXBilling.I.IsProcessing) {
				// Its buy button: the shop's purchase entry runs the billing (verify, order, store), which answers unpaid.
				step = 4;
				shop.OnPurchaseBtnCallBack(ShopManager.I.DiaItems[0]);
			}
			return step == 4 && GameObject.Find("SOLBENEXBillingErrorPopup") != null;
		}, out log);
		Assert.True(done, "step " + step + "\n" + log);
		Assert.Equal("skirt", ShopManager.I.DressAvatarItems[0].NAME);
		Assert.Equal("cats", ShopManager.I.StampDataList[0].name);
		// The store's answer was taken as cancelled: its message is up and no diamonds were added.
		UILabel message = GameObject.Find("SOLBENEXBillingErrorPopup").transform.Find("ScriptPopupPanel/BodyLabel").GetComponent<UILabel>();
		Assert.Equal(SOLBENEXConfig.BILLING_API_ERROR_POP_MSG_DO_IN_APP_PURCHASE_CANCEL, message.text);
		Assert.Equal(20, UserManager.I.Me.Jewel);
	}
}
