namespace StoryPlay {
/// <summary>
/// Holds the units of the top "act" array. It adds no behaviour to Unit.
/// </summary>
public class Act : Unit {
	// top array of <storyPlay>
	public const string ACT_KEY = "act";

	public Act() : base() { }
}
} // StoryPlay
