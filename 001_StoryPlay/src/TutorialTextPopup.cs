/*
 * Shows a tutorial text popup in friend or love-ticket mode by toggling the matching text object,
 * stores the callback in defaultAction, then opens through the base class.
 */
using UnityEngine;

public class TutorialTextPopup : CommonPopupBaseControllr
{
	public enum EPlayMode
	{
		eFriend,
		eLoveTicket,
	}

	[SerializeField]
	private GameObject friendText;
	[SerializeField]
	private GameObject loveTicket;

	public void Show(EPlayMode mode, System.Action<ScriptPopupButton> act)
	{
		friendText.SetActive(mode == EPlayMode.eFriend);
		loveTicket.SetActive(mode == EPlayMode.eLoveTicket);

		defaultAction = act;
		
		base.Show();
	}
}
