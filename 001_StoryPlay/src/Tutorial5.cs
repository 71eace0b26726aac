using UnityEngine;

public class Tutorial5 : MonoBehaviour
{
	/// The progress bar has a special listener: UIProgressBar.current, which gives you a reference to the
	/// progress bar script that sent the notification. Assign this function as a FinishedListener in the
	/// inspector.

	public void SetDurationToCurrentProgress ()
	{
		UITweener[] tweeners = GetComponentsInChildren<UITweener>();

		for (int i = 0, imax = tweeners.Length; i < imax; ++i)
		{
			// Full bar gives 0.5 seconds, an empty bar 2, and half gives 1.25.
			tweeners[i].duration = Mathf.Lerp(2f, 0.5f, UIProgressBar.current.value);
		}
	}
}
