/// <summary>
/// Adds a get_character pre-request to the API request this unit makes.
/// </summary>
public class CharacterUnit : UnitBehaviour
{
    override public void PreRequest(ApiRequest request)
    {
        request.AddPreRequest("/user/character/get_character", null);
    }
}
