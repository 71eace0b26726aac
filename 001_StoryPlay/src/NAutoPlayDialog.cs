/*
 * Shows the current auto-play speed and lets the player cycle through the speeds. Each press
 * advances the speed on the shared Progress option, sends the option to StoryHandler and swaps the
 * icon.
 */
using UnityEngine;

class NAutoPlayDialog : MonoBehaviour
{

	private const int FRAME_LIMIT = 360;

	private static NAutoPlayDialog _Instance;
	
	public GameObject NguiObject;

	public UISprite SpriteSpeed;

	/// <summary>
	/// Set by Show, which must run before OnPressSpeed.
	/// </summary>
	private DialogMessage.Progress _Option;

	private int _Frame;

	public static NAutoPlayDialog Singleton()
	{
		if (_Instance == null)
		{
			_Instance = FindObjectOfType(typeof(NAutoPlayDialog)) as NAutoPlayDialog;
		}

		return _Instance;
	}

	public void Start()
	{
		Singleton();

		Hide();
	}

	public void Show(DialogMessage.Progress option)
	{
		_Option = option;
		
		SelectSpeedImage();
	}

	public void Hide()
	{
		NguiObject.SetActive(false);
	}

	public void OnPressSpeed()
	{
		StoryHandler handler = StoryHandler.Singleton();
		
		_Option.ChangeNextAuto();

		handler.OnReceiveMessage(this, _Option);

		SelectSpeedImage();
	}

	/// <summary>
	/// Also makes the dialog visible. A speed other than the three auto speeds keeps the previous
	/// sprite.
	/// </summary>
	private void SelectSpeedImage()
	{
		NguiObject.SetActive(true);

		switch(_Option.CurrentSpeed)
		{
			case DialogMessage.Speed.AutoLow:
				SpriteSpeed.spriteName = "DecoStoryAutoLow";

				break;
			
			case DialogMessage.Speed.AutoNormal:
				SpriteSpeed.spriteName = "DecoStoryAutoMiddle";

				break;
			
			case DialogMessage.Speed.AutoHigh:
				SpriteSpeed.spriteName = "DecoStoryAutoHign";

				break;				
		}
	}

	private void Update()
	{
		if(!NguiObject.activeSelf)
		{
			return;
		}

		// _Frame is an angle in degrees that steps by 3 each frame, so brightness swings between
		// 0.5 and 1.0 over 120 frames. For example, 90 gives 1.0 and 270 gives 0.5.
		float delta = Mathf.Sin(_Frame * Mathf.PI / 180);
		float strength = delta * 0.25f + 0.75f;

		SpriteSpeed.color = new Color(strength, strength, strength);

		_Frame += 3;
		_Frame %= FRAME_LIMIT;
	}

}
