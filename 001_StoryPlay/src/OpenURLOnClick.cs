using UnityEngine;

public class OpenURLOnClick : MonoBehaviour
{
	void OnClick ()
	{
		UILabel lbl = GetComponent<UILabel>();

		// Does the label have a hyperlink under the mouse?
		if (lbl != null)
		{
			string url = lbl.GetUrlAtPosition(UICamera.lastWorldPosition);
			// Clicks on plain text return no URL and are ignored.
			if (!string.IsNullOrEmpty(url)) Application.OpenURL(url);
		}
	}
}
