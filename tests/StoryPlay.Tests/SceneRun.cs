using System;
using System.Reflection;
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
		return Logged(() => {
			PlayerLoop.Reset();
			PlayerLoop.AddScene("Test", build);
			PlayerLoop.LoadScene("Test");
			return Frames(done, seconds);
		}, out log);
	}

	// Runs more frames of the loaded scene until `done` holds (false after `seconds`).
	public static bool Frames(Func<bool> done, int seconds = 20) {
		for (DateTime end = DateTime.Now.AddSeconds(seconds); !done() && DateTime.Now < end; ) { PlayerLoop.Tick(); }
		return done();
	}

	// As Frames, with the warnings and errors the game logged meanwhile in `log`.
	public static bool Frames(Func<bool> done, out string log) {
		return Logged(() => Frames(done), out log);
	}

	// Runs `run`, keeping the warnings and errors logged meanwhile in `log`.
	static bool Logged(Func<bool> run, out string log) {
		string seen = "";
		Application.LogCallback keep = (message, trace, type) => { if (type != LogType.Log) { seen += type + ": " + message + "\n"; } };
		Application.logMessageReceived += keep;
		try {
			return run();
		} finally {
			Application.logMessageReceived -= keep;
			log = seen;
		}
	}

	// A new object `name` with component T.
	public static T Make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	// A child object at `path` under `parent` (made along the way), with component T.
	public static T Add<T>(GameObject parent, string path) where T : Component {
		Transform at = parent.transform;
		foreach (string name in path.Split('/')) {
			Transform next = at.Find(name);
			if (next == null) { next = new GameObject(name).transform; next.parent = at; }
			at = next;
		}
		return at.gameObject.GetComponent<T>() ?? at.gameObject.AddComponent<T>();
	}

	// The Animation at `path` under `parent`, holding one empty clip `name` as its clip.
	public static Animation Clip(GameObject parent, string path, string name) {
		Animation animation = Add<Animation>(parent, path);
		animation.AddClip(new AnimationClip(), name);
		animation.clip = animation.GetClip(name);
		return animation;
	}

	// Sets the field `field` of `target` (public or not), as the scene file's serialized values do.
	public static void Set(object target, string field, object value) {
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
	}
}
