/*
 * Shows an error with Retry and Finish buttons and passes the choice back to the Error.Item that
 * raised it. Finish also sends StoryHandler a critical message marked as finishing.
 */
using StoryPlay;
using System.Collections;
using UnityEngine;

public class NErrorDialog : UnityEngine.MonoBehaviour
{
	static NErrorDialog _Instance;

	/// <summary>
	/// It returns a singleton object.
	/// </summary>
	public static NErrorDialog Singleton()
	{
		if (_Instance == null)
		{
			_Instance = FindObjectOfType<NErrorDialog>();
		}
		return _Instance;
	}

	private Error.Item _Error;

	public UILabel LabelMessage;

	public UILabel LabelRetry;

	public UILabel LabelFinish;

	private void Start()
	{
		Singleton();

		Hide();
	}

	public void ShowAsync(Error.Item error)
	{
		// The object must be active first, because Unity does not start coroutines on an inactive
		// GameObject.
		this.gameObject.SetActive(true);
		StartCoroutine(this.Showing(error));
	}
	IEnumerator Showing(Error.Item error)
	{
		this._Error = error;

		string message = error.ForJapanese;
		string retry = (error.IsEnableRetry()) ? "リトライ" : null;
		string finish = (error.IsEnableFinish()) ? "終了" : null;

		// When only ASCII text can be shown, the English message and labels replace the Japanese
		// ones.
		if (StoryEnvironement.Singleton().IsAsciiCodeOnly)
		{
			message = error.ForEnglish;
			retry = error.IsEnableRetry() ? "Retry" : null;
			finish = error.IsEnableFinish() ? "Finish" : null;
		}

		this.LabelMessage.text = message;
		this.SetLabel(this.LabelRetry, retry);
		this.SetLabel(this.LabelFinish, finish);
		yield return null;

		// After one frame, the dialog is moved to its parent's origin and shown.
		this.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		this.gameObject.SetActive(true);
		yield return null;
	}

	/// <summary>
	/// A null text hides the label's parent, which removes that button from the dialog.
	/// </summary>
	private void SetLabel(UILabel label, string text)
	{
		if (text != null)
		{
			label.transform.parent.gameObject.SetActive(true);
			label.text = text;
		}
		else
		{
			label.transform.parent.gameObject.SetActive(false);
		}
	}

	public void OnPressRetry()
	{
		this._Error.InvokeRetry();
		this.Hide();
	}

	public void OnPressFinish()
	{
		this._Error.InvokeFinish();
		var message = new DialogMessage.Critical();
		message.IsFinishing = true;
		this.Hide();

		var handler = StoryHandler.Singleton();
		handler.OnReceiveMessage(this, message);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
