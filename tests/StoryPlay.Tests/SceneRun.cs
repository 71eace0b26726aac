using System;
using LitJson;
using UnityEngine;

// Test helper: points the game at the server stand-in and runs a scene through the engine stand-in's player loop.
public static class SceneRun
{
	// The debug-server hook (Domain.SetDomain) works outside the SDK's SANDBOX phase, as the login does with the
	// notice's server addresses.
	public static void UseServer(GameServerHost server) {
		SOLBENEXDataManager.I.SetData(new LGUnity.LGUnityResponseModel {
			serviceId = "init",
			RstMsg = new UnityJson.JSONNode(JsonMapper.ToObject("{\"countryCode\":\"JP\",\"languageCode\":\"ja\",\"phase\":\"ALPHA\"}")),
		});
		Domain.SetDomain(server.Address, server.Address, server.Address);
	}

	// Loads a scene whose objects `build` creates and runs frames until `done` holds (false after `seconds`).
	// `log` gets the warnings and errors the game logged meanwhile, for the assertion messages.
	public static bool Until(Action build, Func<bool> done, out string log, int seconds = 20) {
		string seen = "";
		Application.LogCallback keep = (message, trace, type) => { if (type != LogType.Log) { seen += type + ": " + message + "\n"; } };
		Application.logMessageReceived += keep;
		try {
			PlayerLoop.Reset();
			PlayerLoop.AddScene("Test", build);
			PlayerLoop.LoadScene("Test");
			for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; PlayerLoop.Tick()) {
				if (done()) { return true; }
			}
			return done();
		} finally {
			Application.logMessageReceived -= keep;
			log = seen;
		}
	}
}
