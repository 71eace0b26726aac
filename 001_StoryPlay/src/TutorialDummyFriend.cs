/*
 * Opens its Popup3DAnimator on Start, forces unit scale on the first Update and then disables
 * itself, and hides the popup on OnClick.
 */
using UnityEngine;

public class TutorialDummyFriend : MonoBehaviour {
	void Start() {
		var anim = GetComponent<Popup3DAnimator>();
		anim.showPopup(false, 0);
	}
	
	void Update() {
		transform.localScale = Vector3.one;
		enabled = false;
	}

	public void OnClick()
	{
		var anim = GetComponent<Popup3DAnimator>();
		anim.hidePopup();
	}
}
