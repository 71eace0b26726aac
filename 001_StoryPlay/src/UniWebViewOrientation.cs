/// <summary>
/// Web view orientations: Portrait is 0 and LandScape is 1, two values only.
/// </summary>
public enum UniWebViewOrientation
{
	Portrait,
	LandScape
}
