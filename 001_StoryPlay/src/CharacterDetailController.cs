/*
 * Switches between two stage boxes on each callback: the current one is hidden and the other is
 * shown, so stageBox needs at least two entries.
 */
using UnityEngine;

public class CharacterDetailController : MonoBehaviour 
{
	public enum Stage
	{
	    Current = 0,
	    Next,
	    Num,
	}
	
	public CharacterWindowBoxController[] stageBox;
	
	private Stage currentStage;

	// stageControlerからのコールバック.
	public void OnStageCallBack()
	{
		int nCurrentStage = (int)currentStage;
		currentStage = (currentStage == Stage.Current) ? Stage.Next : Stage.Current;
		
		stageBox[nCurrentStage].gameObject.SetActive(false);
		stageBox[(int)currentStage].gameObject.SetActive(true);
	}
}
