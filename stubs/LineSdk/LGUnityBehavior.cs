// Stand-in for the LINE game SDK's bridge (LGUnityBehavior); plain: signs in one test user with no friends, lists the products asked for, and every purchase comes back cancelled (not paid).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LGUnity
{
	public class LGUnityBehavior : MonoBehaviour
	{
		public const string gGameObjectName = "LGUnityBehavior";

		public static string Mid { get; set; } = "test-user";
		public static string DisplayName { get; set; } = "Test User";
		// The setting STORYPLAY_SERVER ("host:port", e.g. the server stand-in's) is the game, API and CDN server.
		static readonly string Server = Environment.GetEnvironmentVariable("STORYPLAY_SERVER");
		// "SANDBOX", "ALPHA" or "REAL", reported by init.
		public static string Phase { get; set; } = Server == null ? "SANDBOX" : "ALPHA";
		// Reported with the notice result ("web,api" and the CDN); the game points its servers at them outside SANDBOX.
		public static string GameServerIP { get; set; } = Server == null ? "" : Server + "," + Server;
		public static string CdnServerIP { get; set; } = Server ?? "";
		// Nothing in the program sets this; only a test may make a purchase come back paid.
		public static bool AnswerPurchasePaid { get; set; }

		public Action<string> onGameStart;
		public Action<string> onGamePause;
		public Action<string> onGameResume;
		public Action<string> onGameRestart;
		public Action<string> onGameExit;
		public Action<string> onNoticeResult;
		public Action<string> onInAppBillingResult;
		public Action<string> reverseCallbackFromCore;

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		public void callNative(Action<string> callback, LGUnityRequestDataModel model)
		{
			string id = model.serviceId;
			string tx = model.transactionId;
			object rst = new Dictionary<string, object>();
			int command = 0;
			switch (id)
			{
				case "init":
					command = (int)LGUnityCommand.LGUNITY_LISTENER_COMMAND_INIT;
					rst = new Dictionary<string, object> { { "countryCode", "JP" }, { "languageCode", "ja" }, { "phase", Phase } };
					break;
				case "showNotice":
					var extras = new Dictionary<string, object> { { "gameServerIP", GameServerIP }, { "cdnServerIP", CdnServerIP } };
					var info = new Dictionary<string, object> { { "appInfo", new Dictionary<string, object> { { "extras", extras } } } };
					// The server addresses come in a successful (status 0) result, before the one that finishes the notice.
					if (GameServerIP != "")
						StartCoroutine(Later(() => onNoticeResult, Answer(0, 0, id, tx, info)));
					StartCoroutine(Later(() => onNoticeResult, Answer((int)LGUnityStatus.LGUNITY_LISTENER_STAT_FINISH_SHOW_NOTIFICATIONS, 0, id, tx, info)));
					break;
				case "login":
					var signIn = new Dictionary<string, object> { { "verifyToken", "test-token" }, { "authType", "LINE" }, { "profile", Profile() } };
					StartCoroutine(Later(() => onGameStart, Answer(0, (int)LGUnityCommand.LGUNITY_LISTENER_COMMAND_LOGIN, id, tx, signIn)));
					break;
				case "getMyProfile":
					rst = Profile();
					break;
				case "getMyFriends":
				case "getMyGameFriends":
					rst = new Dictionary<string, object> { { "total", "0" }, { "userList", new List<object>() } };
					break;
				case "getProductsInfo":
					// The store knows every product the game asks for, by its id alone (no price or currency).
					var products = new List<object>();
					foreach (LitJson.JsonData productId in LitJson.JsonMapper.ToObject(model.request)["productIds"])
						products.Add(new Dictionary<string, object> { { "productId", productId.ToString() } });
					rst = products;
					break;
				case "doInAppPurchase":
					command = (int)LGUnityCommand.LGUNITY_LISTENER_COMMAND_BILLING;
					var result = AnswerPurchasePaid
						? Answer(0, command, id, tx, new Dictionary<string, object>())
						: Answer((int)LGUnityStatus.LGUNITY_LISTENER_STAT_FAILURE, command, id, tx,
							new Dictionary<string, object> { { "code", (int)LGUnityError.LGUNITY_ERROR_PURCHASE_APP_STORE_CANCEL } });
					StartCoroutine(Later(() => onInAppBillingResult, result));
					break;
			}
			StartCoroutine(Reply(callback, Answer(0, command, id, tx, rst)));
		}

		private static Dictionary<string, object> Profile()
		{
			return new Dictionary<string, object> { { "mid", Mid }, { "displayName", DisplayName }, { "pictureUrl", "" }, { "statusMessage", "" } };
		}

		private static string Answer(int status, int command, string serviceId, string transactionId, object rstMsg)
		{
			return LitJson.JsonMapper.ToJson(new Dictionary<string, object> {
				{ "status", status }, { "command", command }, { "serviceId", serviceId }, { "transactionId", transactionId }, { "RstMsg", rstMsg } });
		}

		private IEnumerator Reply(Action<string> callback, string json)
		{
			yield return null;
			if (callback != null) callback(json);
		}

		// Platform events come later than the call's own answer, as they do on a device.
		private IEnumerator Later(Func<Action<string>> listener, string json)
		{
			yield return new WaitForSeconds(0.5f);
			Action<string> action = listener();
			if (action != null) action(json);
		}
	}
}
