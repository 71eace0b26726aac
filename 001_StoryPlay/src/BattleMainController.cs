using UnityEngine;

/// <summary>
/// The dance battle's playback screen. GreatNiceAnimController forwards the animation events that show
/// the decorations and the praise, and the last event ends the scene, going on to the bonus chance.
/// </summary>
public class BattleMainController : SceneController
{
	public GameObject deco1;
	public GameObject deco2;
	public GameObject decoNote;
	public GameObject praise;

	public void StartDeco1()
	{
		deco1.SetActive(true);
	}

	public void StartDeco2()
	{
		deco2.SetActive(true);
	}

	public void StartDecoNote()
	{
		decoNote.SetActive(true);
	}

	public void StartPraise()
	{
		praise.SetActive(true);
	}

	/// <summary>
	/// Fades out and goes on to the bonus chance (Dance), which then leads to the result.
	/// </summary>
	public void PreEndScene()
	{
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Dance);
	}
}
