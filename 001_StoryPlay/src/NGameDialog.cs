/*
 * Forwards presses on the story dialog to OnPressDialog subscribers; only the press-down reaches
 * them, not the release.
 */
using UnityEngine;

class NGameDialog : UnityEngine.MonoBehaviour
{

	public delegate void PressHandler();

	public event PressHandler OnPressDialog;

	private static NGameDialog _Instance;

	public static NGameDialog Singleton()
	{
		if (_Instance == null)
		{
			_Instance = FindObjectOfType(typeof(NGameDialog)) as NGameDialog;
		}

		return _Instance;
	}

	private void Start()
	{
	}

	public void OnPress(bool isDown)
	{
		if (isDown)
		{
			OnPressDialog();
		}
	}
	
}
