/*
 * Loads a two-sheet story the way a downloaded file is read and drives a Player through it: text
 * with the user's name filled in, background and BGM, a selector, jumps, Back and Next over the
 * history, and the Finished state. It then resumes from the halt point that Config.SaveLocal
 * leaves for StoryHandler.GetHaltStatus. Other tests call each Article subclass's own static Parse
 * by reflection, check that Unit.Parse dispatches and ToHash round-trips, and cover broken files
 * and MiniJson. Start sets the config on the Player before Load, and every story test starts from
 * the same STORY text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using StoryPlay;
using Util;
using Xunit;

public class StoryTests
{
	// Sheet 1: a block with a background and BGM; hello, a selector (tea/coffee by label), tea,
	// a jump piece to sheet 2, coffee (the chain end leads on to sheet 2). Sheet 2: one piece.
	const string STORY = @"{""title"":""Tea"",""sheets"":[
 {""number"":1,""units"":[{""article"":""block"",""label"":""room"",""units"":[
  {""article"":""image"",""name"":""bg_room.png"",""units"":[{""act"":""fix"",""far"":""BACKGROUND"",""origin"":""CENTER""}]},
  {""article"":""sound"",""name"":""bgm_01.mp3"",""units"":[{""act"":""sound"",""source"":""BGM""}]},
  {""article"":""piece"",""label"":""hello"",""units"":[{""article"":""text"",""speaker"":""Ren"",""message"":""Hi [USER_FIRST_NAME].""}]},
  {""article"":""piece"",""label"":""ask"",""units"":[{""article"":""text"",""speaker"":""Ren"",""message"":""Tea or coffee?""},
   {""article"":""selector"",""units"":[{""article"":""choice"",""text"":""Tea"",""to_label"":""tea""},{""article"":""choice"",""text"":""Coffee"",""to_label"":""coffee""}]}]},
  {""article"":""piece"",""label"":""tea"",""units"":[{""article"":""text"",""speaker"":""Ren"",""message"":""Tea it is.""}]},
  {""article"":""piece"",""label"":""tea_end"",""units"":[{""act"":""jump"",""to_sheet"":2}]},
  {""article"":""piece"",""label"":""coffee"",""units"":[{""article"":""text"",""speaker"":""Ren"",""message"":""Coffee it is.""}]}]}]},
 {""number"":2,""units"":[{""article"":""block"",""label"":""cafe"",""units"":[
  {""article"":""piece"",""label"":""bye"",""units"":[{""article"":""text"",""speaker"":"""",""message"":""The end.""}]}]}]}]}";

	/// <summary>
	/// History joins speaker and message with the platform newline, so expected entries are built
	/// with it; an empty speaker leaves only the newline before the message.
	/// </summary>
	static readonly string NL = Environment.NewLine;

	// As StoryHandler reads a downloaded story file: its bytes go through StoryResource.
	static StoryBody LoadFile(string json) {
		// A fresh Guid in the name keeps each load's temporary file apart from any other.
		string path = Path.Combine(Path.GetTempPath(), "story-" + Guid.NewGuid().ToString("N") + ".bytes");
		// The UTF-8 preamble goes in front of the JSON, so the loader gets the same leading
		// byte-order mark that a saved file carries.
		File.WriteAllBytes(path, Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(json)).ToArray());
		// The file is removed in the finally block even when loading throws. A broken story comes
		// back as null rather than as an exception.
		try { return new StoryResource().LoadCurrentStory(File.ReadAllBytes(path)); }
		finally { File.Delete(path); }
	}

	/// <summary>
	/// Fails the test at once if Load rejects the story. On success the player is already showing
	/// the first piece's text.
	/// </summary>
	static Player Start(Config config) {
		var player = new Player();
		player.SetConfig(config);
		Assert.True(player.Load(LoadFile(STORY), config));
		return player;
	}

	/// <summary>
	/// The first_name value replaces [USER_FIRST_NAME], so "Hi [USER_FIRST_NAME]." becomes "Hi
	/// Aoi.". The story_type value "3" is the key GetHaltStatus is later asked with.
	/// </summary>
	static Config NewConfig() { return Config.Factory(@"{""vid"":""1"",""story_type"":""3"",""scenario_id"":""s1"",""first_name"":""Aoi""}"); }

	[Fact]
	public void StoryPlaysToTheEndAndResumesFromTheSavedConfig() {
		var config = NewConfig();
		Assert.Equal("3", config.GstoryTypeId);
		var player = Start(config);
		Assert.Equal(Player.StatusType.Playing, player.Status);
		Assert.Equal("Hi Aoi.", player.CurrentText.Message);
		// Image and sound slots are arrays indexed by the int value of the far and source enums.
		Assert.Equal("bg_room.png", player.CurrentImages[(int)FarType.BACKGROUND].Name);
		Assert.Equal("bgm_01.mp3", player.Sounds[(int)SoundSourceType.BGM].Name);

		Assert.True(player.Next());
		Assert.Equal(new[] { "Tea", "Coffee" }, player.CurrentSelector.Units.Select(u => ((ArticleChoice)u).Text));
		Assert.False(player.AreAllChoicesFilled());
		// While a choice is pending, Next and Back both refuse to move. The pointer string gives
		// the sheet number, the label and a bracketed pair.
		Assert.False(player.Next());
		Assert.False(player.Back());
		Assert.Equal("1.ask[1/2]", player.CurrentPointerString);

		// Choice 0 has to_label "tea", so the selector is cleared and the tea piece's text is
		// shown.
		player.SelectChoice(0);
		Assert.Null(player.CurrentSelector);
		Assert.Equal("Tea it is.", player.CurrentText.Message);
		// The answer is kept in Choiced, the map saved with the config and handed back on resume.
		Assert.Equal("1", player.Choiced["1"]);
		Assert.True(player.AreAllChoicesFilled());

		// tea_end jumps to sheet 2, which declares no background and no BGM.
		Assert.True(player.Next());
		Assert.Equal(2, player.CurrentSheetNumber);
		Assert.Equal("The end.", player.CurrentText.Message);
		// Changing sheets clears the background and BGM slots that the new sheet does not set
		// again.
		Assert.Null(player.CurrentImages[(int)FarType.BACKGROUND]);
		Assert.Null(player.Sounds[(int)SoundSourceType.BGM]);
		// What StoryHandler saves after each step.
		config.SheetNumber = player.CurrentSheetNumber;
		config.Choiced = player.Choiced;
		config.SaveLocal();

		// bye is the last piece: Next returns false and the status becomes Finished. Later Next
		// and Back calls stay false.
		Assert.False(player.Next());
		Assert.Equal(Player.StatusType.Finished, player.Status);
		Assert.False(player.Next());
		Assert.False(player.Back());
		Assert.Equal(Player.StatusType.Finished, player.Status);
		// Only text pieces add to History. The selector and the jump piece add nothing, and the
		// empty speaker of "The end." leaves a bare leading newline.
		Assert.Equal(new[] { "Ren" + NL + "Hi Aoi.", "Ren" + NL + "Tea or coffee?", "Ren" + NL + "Tea it is.", NL + "The end." }, player.History);

		// The halt point the story load sends back to resume from.
		StoryHandler.HaltStatus halt = StoryHandler.GetHaltStatus("3");
		Assert.Equal(2, halt.SheetNumber);
		var resumed = NewConfig();
		resumed.SheetNumber = halt.SheetNumber;
		resumed.Choiced = halt.Choiced;
		// The resumed config starts at sheet 2 and carries the old answers, so all choices count
		// as filled although the selector is never shown again.
		var again = Start(resumed);
		Assert.Equal("2.bye[0/1]", again.CurrentPointerString);
		Assert.Equal("1", again.Choiced["1"]);
		Assert.True(again.AreAllChoicesFilled());
		Assert.False(again.Next());
		Assert.Equal(Player.StatusType.Finished, again.Status);
	}

	// Each input is accepted by exactly one article Parse (by its own "article" value) and by
	// Unit.Parse as that type; its keys come back from ToHash with the same values.
	[Theory]
	[InlineData("ArticleBlock", @"{""article"":""block"",""label"":""b""}")]
	[InlineData("ArticlePiece", @"{""article"":""piece"",""label"":""p""}")]
	[InlineData("ArticleText", @"{""article"":""text"",""speaker"":""S"",""message"":""M""}")]
	[InlineData("ArticleImage", @"{""article"":""image"",""name"":""a.png""}")]
	[InlineData("ArticleSound", @"{""article"":""sound"",""name"":""b.mp3""}")]
	[InlineData("ArticleCamera", @"{""article"":""camera""}")]
	[InlineData("ArticleMovie", @"{""article"":""movie"",""name"":""op.mp4""}")]
	[InlineData("ArticlePrefab", @"{""article"":""prefab"",""uri"":""Prefabs/Heart""}")]
	[InlineData("ArticleSelector", @"{""article"":""selector""}")]
	[InlineData("ArticleChoice", @"{""article"":""choice"",""text"":""T"",""to_sheet"":2,""to_label"":""l"",""to_next_sheet"":3}")]
	[InlineData("ArticleBackgroundMotion", @"{""article"":""bgmotion"",""path"":""mv01""}")]
	[InlineData("ArticleLive2DModel", @"{""article"":""live2d"",""config_path"":""c012"",""motion_path"":""m"",""face_path"":""f""}")]
	[InlineData("ActBackgroundMotion", @"{""act"":""bgmotion"",""far"":""FRONT""}")]
	[InlineData("ActLive2D", @"{""act"":""live2d"",""far"":""RIGHT""}")]
	[InlineData("ActSound", @"{""act"":""sound"",""name"":""x"",""units"":[]}")]
	[InlineData(null, @"{""article"":""nothing"",""name"":""x"",""units"":[]}")]
	[InlineData(null, @"{""article"":null}")]
	public void EachParseAcceptsOnlyItsOwnRecord(string type, string json) {
		// MiniJson gives back a string-keyed dictionary, which is the form both Parse and
		// Unit.Parse take.
		var hash = (Dictionary<string, object>)MiniJson.Deserialize(json);
		// Only types deriving from Article are tried. DeclaredOnly makes each type answer with its
		// own Parse, not one it inherits.
		var accepted = typeof(Article).Assembly.GetTypes()
			.Where(t => t.IsSubclassOf(typeof(Article)))
			.Where(t => t.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly).Invoke(null, new object[] { hash }) != null)
			.Select(t => t.Name);
		// Act records and unknown or null article values must be refused by every Article Parse;
		// an article record must be accepted by exactly its own type.
		Assert.Equal(type != null && type.StartsWith("Article") ? new[] { type } : new string[0], accepted);
		// Unit.Parse handles both article and act records and returns null when nothing matches,
		// so the null rows compare as a null type name.
		var unit = Unit.Parse(hash);
		Assert.Equal(type, unit?.GetType().Name);
		if (type == null || !type.StartsWith("Article")) return;
		var back = unit.ToHash();
		// Values are compared as serialized JSON text, so numbers that deserialized as long and
		// nested lists compare by content, not by runtime type.
		foreach (var key in hash.Keys)
			Assert.Equal(MiniJson.Serialize(hash[key]), MiniJson.Serialize(back[key]));
	}

	[Fact]
	public void ChildrenAreKeptAndTheSelectorKeepsOnlyChoices() {
		var block = Unit.Parse((Dictionary<string, object>)MiniJson.Deserialize(@"{""article"":""block"",""units"":[
			{""article"":""bgmotion"",""path"":""mv"",""units"":[{""act"":""bgmotion"",""far"":""FRONT""}]},
			{""article"":""live2d"",""config_path"":""c"",""units"":[{""act"":""live2d"",""far"":""LEFT""}]},
			{""article"":""selector"",""units"":[{""article"":""choice""},{""article"":""text""},{""act"":""jump""}]},
			{""article"":""unknown""}]}"));
		// Children keep their order, and the unknown article is dropped from the block.
		Assert.Equal(new[] { "ArticleBackgroundMotion", "ArticleLive2DModel", "ArticleSelector" }, block.Units.Select(u => u.GetType().Name));
		Assert.Equal(TinyFarType.FRONT, ((ActBackgroundMotion)block.Units[0].Units.Single()).Far);
		Assert.IsType<ActLive2D>(block.Units[1].Units.Single());
		// Of the selector's three children, only the choice survives; the text and the jump are
		// dropped.
		Assert.IsType<ArticleChoice>(block.Units[2].Units.Single());
	}

	[Fact]
	public void LabelsAndJumpsSelectTheirPieces() {
		var player = Start(NewConfig());
		// Without ToSheet the label is looked up in the current sheet.
		player.JumpToLabel(new ActJump { ToLabel = "coffee" });
		Assert.Equal("Coffee it is.", player.CurrentText.Message);
		// The chain ends at coffee, so Next goes on to the next sheet.
		Assert.True(player.Next());
		Assert.Equal("2.bye[2/3]", player.CurrentPointerString);
		// A block's label selects its first piece; ToSheet alone starts a sheet.
		player.JumpToLabel(new ActJump { ToSheet = 1, ToLabel = "room" });
		Assert.Equal("1.hello[3/4]", player.CurrentPointerString);
		// Jumping to a sheet shows its first piece and sets NeedToClean.
		player.JumpToSheet(2);
		Assert.Equal("The end.", player.CurrentText.Message);
		Assert.True(player.NeedToClean);
		// A label on a jump piece: the piece is kept in history before the jump's target.
		player.JumpToLabel(new ActJump { ToSheet = 1, ToLabel = "tea_end" });
		Assert.Equal("The end.", player.CurrentText.Message);
		// Back returns to tea_end, the jump piece, which has no text of its own.
		Assert.True(player.Back());
		Assert.Null(player.CurrentText);
	}

	[Fact]
	public void BackThenForwardReplaysWithoutFiringJumps() {
		var player = Start(NewConfig());
		player.Next();
		player.SelectChoice(0);
		player.Next();
		// This path is tea, then the jump to sheet 2.
		Assert.Equal("2.bye[4/5]", player.CurrentPointerString);

		// Back onto the jump piece: no text, the block's background still shown, textures cleaned.
		Assert.True(player.Back());
		Assert.Null(player.CurrentText);
		Assert.Equal("bg_room.png", player.CurrentImages[(int)FarType.BACKGROUND].Name);
		Assert.True(player.NeedToClean);
		Assert.True(player.Back());
		Assert.Equal("Tea it is.", player.CurrentText.Message);
		// Back stops at the piece a choice led to and does not go back into the answered selector.
		Assert.False(player.Back());

		// Going forward again replays the history: the jump piece shows without a cleanup.
		Assert.True(player.Next());
		Assert.Null(player.CurrentText);
		Assert.False(player.NeedToClean);
		Assert.True(player.Next());
		Assert.Equal("The end.", player.CurrentText.Message);
		// The pointer matches the one before the two Backs, so the replay has not fired the jump
		// again or added steps.
		Assert.Equal("2.bye[4/5]", player.CurrentPointerString);
		Assert.False(player.Next());
		Assert.Equal(Player.StatusType.Finished, player.Status);
	}

	[Fact]
	public void ChoiceLeadingToAnotherSelectorKeepsIt() {
		var player = Start(NewConfig());
		player.Next();
		// Pointing the first choice back at "ask" makes the answer lead to the selector's own
		// piece.
		player.CurrentSelector.Units.Cast<ArticleChoice>().First().ToLabel = "ask";
		player.SelectChoice(0);
		Assert.NotNull(player.CurrentSelector);
		Assert.False(player.Next());
	}

	// A resume whose choice_answer came as an empty array (as the story load parses and merges it) still takes choices.
	[Fact]
	public void ResumeWithAnEmptyChoiceArrayTakesChoices() {
		var config = Config.Factory(@"{""vid"":""1"",""story_type"":""3"",""scenario_id"":""s1"",""sheet_number"":1,""choice_answer"":[]}");
		NewConfig().Merge(config);
		var player = Start(config);
		player.Next();
		player.SelectChoice(0);
		// Even with the empty choice array from the resume, the answer is recorded under the same
		// key as in a fresh run.
		Assert.Equal("1", player.Choiced["1"]);
	}

	/// <summary>
	/// The three inputs are truncated JSON, an array at the top level, and a story with no sheets;
	/// each one must give null.
	/// </summary>
	[Theory]
	[InlineData(@"{""title"":""t"",""sheets"":[")]
	[InlineData(@"[1,2]")]
	[InlineData(@"{""sheets"":[]}")]
	public void BrokenFileGivesNullAndLogsTheError(string json) {
		// The shared log is reset first, so the prefix check sees only this load's error.
		Log.Singleton().Error = "";
		Assert.Null(LoadFile(json));
		Assert.StartsWith("Loader.TryLoad()", Log.Singleton().Error);
	}

	[Fact]
	public void MiniJsonReadsAndWritesTheStoryShapes() {
		// Whitespace around the value is accepted.
		var d = (Dictionary<string, object>)MiniJson.Deserialize(@" {""a"":[1,-2.5,""x\u00e9\n"",true,null,{}]} ");
		var list = (List<object>)d["a"];
		Assert.Equal(new object[] { 1L, -2.5, "x\u00e9\n", true, null }, list.Take(5));
		Assert.IsType<Dictionary<string, object>>(list[5]);
		// Serialize writes no spaces, escapes the newline but writes é as itself.
		Assert.Equal(@"{""a"":[1,-2.5,""x\u00e9\n"",true,null,{}]}".Replace("\\u00e9", "\u00e9"), MiniJson.Serialize(d));
		// Text left over after a complete value makes the whole read give null.
		Assert.Null(MiniJson.Deserialize("{\"a\":1} x"));
	}
}
