/*
 * Runs the data transfer scene twice with the same builder, choosing the mode through the static
 * DataTransferController.type before each run. In SavePassword mode, the shown transfer ID comes
 * from get_user_info's invite code. A three-character password brings up a warning, and a
 * six-character one reaches the password API. In DataTransfer mode, a non-numeric ID is refused
 * and a numeric one fetches the transfer user into the confirm popup. Confirming imports user 82
 * into UserManager and SaveData.
 */
using System;
using UnityEngine;
using Xunit;

// The data transfer screen sets a transfer password and imports a user through the server.
[Collection("GameServer")]
public class DataTransferTests
{
	readonly GameServerHost server;

	public DataTransferTests(GameServerHost server) {
		this.server = server;
		SceneRun.UseServer(server);
	}

	[Fact]
	public void ThePasswordIsSetAndTheUserImported() {
		server.Respond("/user/sign/get_user_info", "{\"status\":0,\"data\":[{\"result\":0,\"invite_code\":4711,\"has_password\":0}]}");
		server.Respond("/user/sign/set_password", "{\"status\":0,\"data\":[{\"result\":0}]}");
		server.Respond("/user/sign/get_transfer_user", "{\"status\":0,\"data\":[{\"user\":{\"sns_id\":82,\"appli_point\":300,\"jewel_count\":5,\"character_id\":2,\"first_name\":\"hana\",\"last_name\":\"oka\"}}]}");
		server.Respond("/user/sign/transfer", "{\"status\":0,\"data\":[{\"result\":0,\"user\":{\"sns_id\":82,\"user_hash\":\"uh82\",\"login_hash\":\"lh82\"}}]}");
		server.Respond("/tutorial/flow/get_list", "{\"status\":0,\"data\":[{\"finish_flag\":1}]}");
		server.Respond("/tutorial/flow/get_status", "{\"status\":0,\"data\":[{\"result\":1}]}");
		server.Respond("/user/notification/get_active_message_list", "{\"status\":0,\"data\":[{\"result\":0}]}");
		DataTransferController scene = null;
		DataImportConfirmPopup confirm = null;
		// The builder is shared by both runs. The confirm popup stays inactive while its fields
		// are set, so its start-up runs only once it is activated. The scene's input pairs use
		// index 0 in password mode and index 1 in transfer mode.
		Action build = () => {
			SceneRun.Add<UICamera>(new GameObject("UI Root"), "Camera").gameObject.AddComponent<Camera>();
			GameObject popup = new GameObject("DataImportConfirm");
			popup.SetActive(false);
			confirm = popup.AddComponent<DataImportConfirmPopup>();
			confirm.thumbNail = SceneRun.Make<UITexture>("Thumb");
			confirm.iconTexture = SceneRun.Make<UITexture>("Icon");
			confirm.iconLoader = SceneRun.Make<CharacterIconLoader>("IconLoader");
			confirm.labels = new[] { SceneRun.Make<UILabel>("Name"), SceneRun.Make<UILabel>("Coin"), SceneRun.Make<UILabel>("Dia") };
			popup.SetActive(true);
			scene = SceneRun.Make<DataTransferController>("Scene");
			scene.panels = new[] { SceneRun.Make<UIPanel>("Save"), SceneRun.Make<UIPanel>("Transfer") };
			scene.password = new[] { SceneRun.Make<UIInput>("Password0"), SceneRun.Make<UIInput>("Password1") };
			scene.transferID = new[] { SceneRun.Make<UIInput>("Id0"), SceneRun.Make<UIInput>("Id1") };
			scene.title = SceneRun.Make<UILabel>("Title");
			scene.dataImportConfirm = confirm;
		};
		string log;

		// Password mode: the user info comes first, then the password is sent.
		DataTransferController.type = DataTransferController.Type.SavePassword;
		// Password mode is ready once the first ID field shows the invite code 4711 from
		// get_user_info.
		Assert.True(SceneRun.Until(build, () => scene.transferID[0].value == "4711", out log), log);
		Assert.Equal("未登録", scene.password[0].defaultText);
		// This three-character password is refused with the warning popup, whose body text is
		// checked next, and no password request is waited for.
		scene.password[0].value = "abc";
		scene.onSavePassword();
		Assert.Equal("[000000]パスワードは[E20065]半角英数字\n4～10文字[-]で入力してください[-]", GameUtility.FindChildComponent<UILabel>(GameObject.Find("InputDataWarning"), "BodyLabel").text);
		scene.password[0].value = "abc123";
		scene.onSavePassword();
		// Waits until DataImportManager reports the set_password result.
		Assert.True(SceneRun.Frames(() => DataImportManager.I.PasswordApiResult, out log), log);

		// Transfer mode: the ID and password find the user, and the confirmation imports it.
		DataTransferController.type = DataTransferController.Type.DataTransfer;
		// The transfer mode run is detected by the title text; its result is not asserted.
		SceneRun.Until(build, () => scene.title.text == "データ引き継ぎ", out log);
		scene.password[1].value = "pw99";
		scene.transferID[1].value = "47a2"; // not a number: refused as an unknown ID
		scene.onTransferData();
		Assert.Equal("[000000]入力した引き継ぎIDとパスワードを\nよくご確認下さい[-]", GameUtility.FindChildComponent<UILabel>(GameObject.Find("InputDataWarning"), "BodyLabel").text);
		scene.transferID[1].value = "4712";
		scene.onTransferData();
		// The name label shows last then first name, "oka hana", from the get_transfer_user
		// answer.
		Assert.True(SceneRun.Frames(() => confirm.labels[0].text == "oka hana", out log), log);
		confirm.OnBtnOk();
		// The completion notice for the top screen waits for the transfer's answer.
		Assert.Equal(0, NotifyPopupManager.I.Count("Top"));
		// Waits for the imported user 82 and exactly one notice queued for Top.
		Assert.True(SceneRun.Frames(() => UserManager.I.Me.Id == 82 && NotifyPopupManager.I.Count("Top") == 1, out log), log);
		// SaveData then holds the transfer answer's sns_id and user_hash.
		Assert.Equal(82, SaveData.I.UserID);
		Assert.Equal("uh82", SaveData.I.user_hash);
	}
}
