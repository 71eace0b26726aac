/// <summary>
/// Empty class with no fields or methods; it carries no state.
/// </summary>
public class Closet
{
}
