using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The player loop is one per process: tests that drive it run alone.</summary>
[CollectionDefinition("PlayerLoop", DisableParallelization = true)]
public class PlayerLoopCollection { }

/// <summary>The boot: the Start scene's own code runs through the player loop and moves on to the login scene.</summary>
[Collection("PlayerLoop")]
public class BootTests
{
	[Fact]
	public void StartSceneRunsStartControllerAndAsksForTheLoginScene()
	{
		PlayerLoop.Reset();
		PlayerLoop.ClearScenes();
		string dataFolder = PlayerLoop.dataFolder;
		PlayerLoop.dataFolder = Path.Combine(Path.GetTempPath(), "storyplay-boot-" + Guid.NewGuid().ToString("N"));
		List<string> exceptions = new List<string>();
		Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
		Application.logMessageReceived += onLog;
		try
		{
			// The Start scene as in the host: the NGUI root with its camera, and StartController with its
			// logo animation, whose last frame calls GotoTop.
			PlayerLoop.AddScene("Start", () =>
			{
				GameObject root = new GameObject("UI Root");
				new GameObject("Camera", typeof(Camera)).transform.parent = root.transform;
				GameObject go = new GameObject("StartController");
				go.SetActive(false);
				AnimationClip clip = new AnimationClip { name = "Start" };
				clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0f, 0f, 2f, 0f));
				clip.AddEvent(new AnimationEvent { time = 2f, functionName = "GotoTop" });
				Animation animation = go.AddComponent<Animation>();
				animation.AddClip(clip, clip.name);
				animation.clip = clip;
				animation.playAutomatically = false;
				go.AddComponent<StartController>();
				go.SetActive(true);
			});
			PlayerLoop.AddScene("SOLBENEXLogin", null);

			PlayerLoop.LoadScene("Start");
			StartController start = UnityEngine.Object.FindObjectOfType<StartController>();
			Assert.True(start);
			Assert.True(UnityEngine.Object.FindObjectOfType<SoundManager>());   // made by SceneController.Awake

			PlayerLoop.Tick(1f / 30f);
			Assert.True(start.GetComponent<Animation>().isPlaying);             // played by StartController.Start

			for (int frame = 0; frame < 120 && PlayerLoop.loadedSceneName == "Start"; frame++) PlayerLoop.Tick(1f / 30f);
			Assert.Contains("SOLBENEXLogin", PlayerLoop.sceneRequests);
			Assert.Equal("SOLBENEXLogin", PlayerLoop.loadedSceneName);
			Assert.False(start);                                                // the Start scene is gone
			Assert.Empty(exceptions);
		}
		finally
		{
			Application.logMessageReceived -= onLog;
			PlayerLoop.Reset();
			if (Directory.Exists(PlayerLoop.dataFolder)) Directory.Delete(PlayerLoop.dataFolder, true);
			PlayerLoop.dataFolder = dataFolder;
		}
	}
}
