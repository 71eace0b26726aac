/*
 * Shows a backward-play indicator whose background stripes light one at a time while pulsing in
 * brightness.
 */
using UnityEngine;

class NBackwardDialog : MonoBehaviour
{

	private const int FRAME_LIMIT = 360;

	private static NBackwardDialog _Instance;

	public GameObject NguiObject;

	public UISprite[] NguiBackgrounds;
	
	private int _Frame;

	public static NBackwardDialog Singleton()
	{
		if (_Instance == null)
		{
			_Instance = FindObjectOfType(typeof(NBackwardDialog)) as NBackwardDialog;
		}
		
		return _Instance;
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

	private void Update()
	{
		if(!NguiObject.activeSelf)
		{
			return;
		}
		
		float delta = Mathf.Sin(_Frame * Mathf.PI / 180);
		float strength = delta * 0.25F + 0.75F;
		
		for (short stripeIndex = 0; stripeIndex < NguiBackgrounds.Length; stripeIndex++)
		{
			// Exactly one stripe is lit, moving on six times a second. With 3 stripes at Time.time
			// 1.2, (int)7.2 % 3 selects stripe 1.
			NguiBackgrounds[stripeIndex].enabled = (stripeIndex == (int)(Time.time * 6F) % NguiBackgrounds.Length);
			
			if (NguiBackgrounds[stripeIndex].enabled)
			{
				NguiBackgrounds[stripeIndex].color = new Color(strength, strength, strength);
			}
		}

		// Steps 10 degrees per frame, so the pulse repeats every 36 frames.
		_Frame += 10;
		_Frame %= FRAME_LIMIT;
	}
	
}
