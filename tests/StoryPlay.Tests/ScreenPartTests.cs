using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Screen parts that need no server: the story's text dialog and composite textures, and the dance character's face.
[Collection("PlayerLoop")]
public class ScreenPartTests
{
	// A vibrating line shown while the dialog is hidden, as it is after Hide, starts its shake.
	[Fact]
	public void AVibratingLineShakesTheHiddenDialog() {
		PlayerLoop.Reset();
		new GameObject("Gui").AddComponent<GuiConfig>();
		NTextSocialDialog dialog = SceneRun.Make<NTextSocialDialog>("Dialog");
		dialog.LabelName = SceneRun.Make<UILabel>("Name");
		dialog.GridText = SceneRun.Make<UIGrid>("Grid");
		SceneRun.Set(dialog, "_Characters", new UILabel[0]);
		dialog.Hide();
		StoryPlay.ArticleText text = new StoryPlay.ArticleText { Speaker = "Ren", Message = "Oh!" };
		text.UnitsAdd(new StoryPlay.ActEffect { Text = StoryPlay.TextEffectType.VIBRATION });
		string errors = "";
		Application.LogCallback keep = (message, trace, type) => { if (type != LogType.Log) { errors += message; } };
		Application.logMessageReceived += keep;
		try { dialog.Show(text); } finally { Application.logMessageReceived -= keep; }
		Assert.Equal("", errors);
	}

	// "vt+1+2" stacks vt1 above vt2; texture rows count up from the bottom.
	[Fact]
	public void AVerticalCompositePutsItsFirstHalfOnTop() {
		Type manager = typeof(NTextSocialDialog).Assembly.GetType("TextureManager");
		object textures = manager.GetMethod("Singleton").Invoke(null, null);
		foreach (Color color in new[] { Color.white, Color.black }) {
			Texture2D half = new Texture2D(2, 2);
			half.SetPixels(new[] { color, color, color, color });
			manager.GetMethod("StaticRegister").Invoke(textures, new object[] { half, color == Color.white ? "vt1.png" : "vt2.png" });
		}
		Texture2D both = (Texture2D)manager.GetMethod("Get").Invoke(textures, new object[] { "vt+1+2" });
		Assert.Equal(Color.white, both.GetPixel(0, 3));
		Assert.Equal(Color.black, both.GetPixel(0, 0));
	}

	// Each emotion shows its own eyes.
	[Fact]
	public void TheSmileShowsTheSmileEyes() {
		PlayerLoop.Reset();
		CharaAction chara = SceneRun.Make<CharaAction>("Chara");
		GameObject normal = new GameObject("NormalEye"), smile = new GameObject("SmileEye");
		smile.SetActive(false);
		SceneRun.Set(chara, "normalEye", normal);
		SceneRun.Set(chara, "smileEye", smile);
		chara.SetEmotion(CharaAction.Emotion.Smile);
		Assert.True(smile.activeSelf);
		chara.SetEmotion(CharaAction.Emotion.Normal);
		Assert.False(smile.activeSelf);
		Assert.True(normal.activeSelf);
	}

	// An empty animated part of the footer, with its raise and lower clips.
	static UIStartEndAnimation Anime(string name) {
		GameObject part = new GameObject(name);
		part.AddComponent<Animation>();
		UIStartEndAnimation anime = part.AddComponent<UIStartEndAnimation>();
		anime.startAnimeClip = new AnimationClip { name = name + "In" };
		anime.endAnimeClip = new AnimationClip { name = name + "Out" };
		return anime;
	}

	// In storage mode the pull-down raises the footer with the closet animation, and lowering it ends the mode.
	[Fact]
	public void ThePullDownRaisesTheStorageFooterAndLoweringEndsTheMode() {
		Fes1stFooter footer = null;
		UIStartEndAnimation normal = null, closet = null;
		string log;
		Assert.True(SceneRun.Until(() => {
			normal = Anime("Normal");
			closet = Anime("Closet");
			GameObject host = new GameObject("Footer");
			host.SetActive(false);
			footer = host.AddComponent<Fes1stFooter>();
			SceneRun.Set(footer, "uiAnime", normal);
			SceneRun.Set(footer, "uiAnimeCloset", closet);
		}, () => typeof(UIStartEndAnimation).GetField("animation", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(closet) != null, out log), log);
		footer.IsStorageMode = true;
		footer.OnPullDownButton();
		Assert.True(closet.IsPlay() && !normal.IsPlay());
		Assert.True(footer.IsStorageMode);
		Assert.True(SceneRun.Frames(() => !footer.IsExecFooterAnime()));
		footer.OnPullDownButton();
		Assert.False(footer.IsStorageMode);
	}
}
