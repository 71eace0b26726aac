/*
 * Builds the gacha select, top and scene controllers and walks three steps. Once the list has
 * loaded, series 7 is targeted and its collection sheet opened. Once the sheet holds one item, a
 * draw is played, and the run ends when the draw's result holds one item. The asserts then look up
 * series 7's play_num, its sheet item and the newly drawn item.
 */
using UnityEngine;
using Xunit;

// The gacha list, the collection sheet and a draw go through the server stand-in to GachaManager.
[Collection("GameServer")]
public class GachaTests
{
	readonly GameServerHost server;

	public GachaTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	[Fact]
	public void ListSheetAndPlayReachGachaManager() {
		server.Respond("/gacha/collection/get_list", "{\"status\":0,\"data\":[{\"result\":0,\"top_solicitation_text\":\"\",\"gacha_num\":1,\"gacha_data\":[{"
			+ "\"m_collection_series_id\":7,\"series_type\":2,\"charge_type\":2,\"expenditure\":0,\"play_num\":1,\"continuity_num\":0,\"continuity_expenditure\":0,"
			+ "\"ui_top_folder_path\":\"\",\"banner_file_path\":\"\",\"solicitation_text\":\"\",\"fever_flag\":0,\"new_flag\":0,\"sale_flag\":0,\"pickup_url\":\"\","
			+ "\"start_date\":\"\",\"end_date\":\"\",\"gacha_item\":[]}]}]}");
		server.Respond("/gacha/collection/get_collection_sheat", "{\"status\":0,\"data\":[{\"result\":0,\"item_num\":1,\"m_chara_id\":3,\"chara_comment\":\"hi\",\"item_data\":[{\"name\":\"ribbon\",\"rare\":3}]}]}");
		server.Respond("/gacha/collection/play", "{\"status\":0,\"data\":[{\"result\":0,\"item_num\":1,\"sell_price\":0,\"bonus_details\":\"\",\"item_data\":[{\"name\":\"hat\",\"new_flag\":1}],\"sale_data\":[]}]}");
		GachaTopControllr top = null;
		int step = 0;
		string log;
		bool done = SceneRun.Until(() => {
			new GameObject("Camera").transform.parent = new GameObject("UI Root").transform;
			new GameObject("Select").AddComponent<GachaSelectControllr>();
			top = new GameObject("Top").AddComponent<GachaTopControllr>();
			new GameObject("Scene").AddComponent<GachaController>();
		}, () => {
			// Step 0 waits for ListData.latest before acting on the list.
			if (step == 0 && GachaManager.I.ListData.latest) {
				step = 1;
				// The target ID is set before the sheet opens; 7 is the m_collection_series_id in
				// the list answer.
				GachaManager.I.GachaStatus.targetGachaId = 7;
				top.OnCollectionSheetPopup();
			} else if (step == 1 && GachaManager.I.CollectionData.item_num == 1) {
				step = 2;
				top.OnPlayGacha();
			}
			// Finishes only after the draw has been sent and its result holds one item.
			return step == 2 && GachaManager.I.ResultData.item_num == 1;
		}, out log);
		Assert.True(done, "step " + step + "\n" + log);
		Assert.Equal(1, GachaManager.I.FindGachaData(7).play_num);
		// The sheet answer's one item, "ribbon", is read through series 7.
		Assert.Equal("ribbon", GachaManager.I.getPremiumeItem(7)[0].name);
		// "hat" is the drawn item with new_flag 1 in the play answer.
		Assert.Equal("hat", GachaManager.I.getResultNewItemList()[0].name);
	}
}
