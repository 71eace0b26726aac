/*
 * Opens the detail popup for this button's row, using the Entry on its parent object.
 */
using UnityEngine;

public class MailListItem : MonoBehaviour
{
	void OnClick()
	{
		MailListController.Entry entryScript = gameObject.transform.parent.GetComponent<MailListController.Entry>( );
		GameObject.Find ( "MailController" ).GetComponent<MailController> (  ).onPreMailDetail ( entryScript );
	}
}
