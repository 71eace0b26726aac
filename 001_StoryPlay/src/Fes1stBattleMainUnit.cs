using UnityEngine;

/// <summary>
/// フェス用ダンスバトル再生. Fes1stBattleMainAnimController forwards the animation events that
/// switch the music, show the decorations, the white-out, the praise and the result, and end the
/// scene, going on to the bonus chance.
/// </summary>
public class Fes1stBattleMainUnit : AttachUnitBehaviour
{
	public SoundConfig.BGM music1;
	public SoundConfig.BGM music2;
	public GameObject deco1;
	public GameObject deco2;
	public GameObject decoNote;
	public GameObject whiteOut;
	public GameObject praise;
	public GameObject result;

	public void StartMusic1()
	{
		SoundManager.I.PlaySound(music1);
	}

	public void StartMusic2()
	{
		SoundManager.I.PlaySound(music2);
	}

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

	public void StartWhiteOut()
	{
		whiteOut.SetActive(true);
	}

	public void StartPraise()
	{
		praise.SetActive(true);
	}

	public void StartResult()
	{
		result.SetActive(true);
	}

	/// <summary>
	/// Fades out and goes on to the bonus chance (Fes1stBattleDance), which then leads to the result.
	/// </summary>
	public void EndScene()
	{
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Fes1stBattleDance);
	}
}
