/// <summary>
/// Holds the config, body motion and face motion asset names for one character.
/// </summary>
public class Live2DPath
{
	public Live2DPath() { }
	public string ConfigPath { get; set; }
	public string MotionPath { get; set; }
	public string FacePath { get; set; }
}
