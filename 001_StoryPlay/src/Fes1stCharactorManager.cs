/// <summary>
/// Holds the character of the festival battle, set from the character comment response.
/// </summary>
public sealed class Fes1stCharactorManager
{
	private static Fes1stCharactorManager instance = new Fes1stCharactorManager();

	public static Fes1stCharactorManager I
	{
		get { return instance; }
	}

	//キャラクターID
	public int CharacterId { get; private set; }

	private Fes1stCharactorManager()
	{
		CharacterId = 0;
	}

	public void SetCharacterId(int id)
	{
		CharacterId = id;
	}
}
