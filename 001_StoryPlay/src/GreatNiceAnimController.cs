/*
 * Passes each of its five calls straight to battleMainController, with EndScene going to
 * PreEndScene; the field must be assigned before any call.
 */
using UnityEngine;

public class GreatNiceAnimController : MonoBehaviour {

	public BattleMainController battleMainController;
	
	public void StartDeco1() {
		battleMainController.StartDeco1();
	}

	public void StartDeco2() {
		battleMainController.StartDeco2();
	}
	
	public void StartDecoNote() {
		battleMainController.StartDecoNote();
	}

	public void StartPraise() {
		battleMainController.StartPraise();
	}

	public void EndScene() {
		battleMainController.PreEndScene ();
	}
}
