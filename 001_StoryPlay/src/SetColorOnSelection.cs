using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/Examples/Set Color on Selection")]
public class SetColorOnSelection : MonoBehaviour
{
	UIWidget mWidget;

	/// <summary>
	/// UI event listener function calls should have the same function parameters as a delegate they will be used with.
	/// </summary>

	public void SetSpriteBySelection ()
	{
		// Only acts when a popup list has raised the current change notification.
		if (UIPopupList.current == null) return;

		if (mWidget == null) mWidget = GetComponent<UIWidget>();
		string s = UIPopupList.current.value;

		// Matching is case-sensitive on the item text; any other value leaves the colour
		// unchanged.
		switch (s)
		{
			case "White":
				mWidget.color = Color.white;
				break;
			case "Red":
				mWidget.color = Color.red;
				break;
			case "Green":
				mWidget.color = Color.green;
				break;
			case "Blue":
				mWidget.color = Color.blue;
				break;
			case "Yellow":
				mWidget.color = Color.yellow;
				break;
			case "Cyan":
				mWidget.color = Color.cyan;
				break;
			case "Magenta":
				mWidget.color = Color.magenta;
				break;
		}
	}
}
