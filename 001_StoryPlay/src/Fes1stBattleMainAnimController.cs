/*
 * Relays animation events from this object to the linked Fes1stBattleMainUnit, so clips here can
 * drive the battle's decorations, music, white-out, result and scene end; battleMainController
 * must be assigned before any event fires.
 */
using UnityEngine;


public class Fes1stBattleMainAnimController : MonoBehaviour
{
	public Fes1stBattleMainUnit battleMainController;
	
	public void StartDeco1()
	{
		battleMainController.StartDeco1();
	}
	
	public void StartDeco2()
	{
		battleMainController.StartDeco2();
	}

	public void StartDecoNote()
	{
		battleMainController.StartDecoNote();
	}

	public void StartPraise()
	{
		battleMainController.StartPraise();
	}
	
	public void EndScene()
	{
		battleMainController.EndScene();
	}
	
	public void StartMusic1()
	{
		battleMainController.StartMusic1();
	}
	
	public void StartMusic2()
	{
		battleMainController.StartMusic2();
	}
	
	public void StartWhiteOut()
	{
		battleMainController.StartWhiteOut();
	}
	
	public void StartResult()
	{
		battleMainController.StartResult();
	}
}
