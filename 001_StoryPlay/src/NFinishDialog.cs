/*
 * Asks where to go when the story ends. OnStory and OnHome send StoryHandler a Finish message with
 * SELECT or HOME and then hide; OnCancel only hides.
 */
using UnityEngine;

class NFinishDialog : UnityEngine.MonoBehaviour
{

	private static NFinishDialog _Instance;

	public GameObject NguiObject;

	/// <summary>
	/// Found in the scene on the first call and cached; Start calls it so the cache is filled
	/// early.
	/// </summary>
	public static NFinishDialog Singleton()
	{
		if (_Instance == null)
		{
			_Instance = FindObjectOfType(typeof(NFinishDialog)) as NFinishDialog;
		}

		return _Instance;
	}

	/// <summary>
	/// Reports whether the NGUI panel is active, not this component's own object.
	/// </summary>
	public bool IsShown()
	{
		return NguiObject.activeSelf;
	}
	
	public void Start()
	{
		Singleton();

		Hide();
	}
	
	public void Show()
	{
		NguiObject.SetActive(true);
	}

	public void Hide()
	{
		NguiObject.SetActive(false);
	}
	
	public void OnStory()
	{
		StoryHandler handler = StoryHandler.Singleton();

		handler.OnReceiveMessage(this, new DialogMessage.Finish { Destination = DialogMessage.FinishDestination.SELECT });

		Hide();
	}
	
	public void OnHome()
	{
		StoryHandler handler = StoryHandler.Singleton();
		
		handler.OnReceiveMessage(this, new DialogMessage.Finish { Destination = DialogMessage.FinishDestination.HOME });
		
		Hide();
	}
	
	public void OnCancel()
	{
		Hide();
	}
	
}
