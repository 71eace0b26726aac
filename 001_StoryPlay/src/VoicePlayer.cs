/*
 * Plays one voice with a title and a 'Playing' animation, then resets the display when it ends.
 * onPlay starts both; Update polls VoiceManager and, once it reports silence, calls onStopPressed,
 * which hides Pattern_A, shows Pattern_B, stops audio and fires onStop.
 */
using UnityEngine;

public class VoicePlayer : MonoBehaviour
{
	public System.Action onStop;
	private Animation playingAnimation;
	private GameObject pattern_A;
	private GameObject pattern_B;
	private UILabel title;
	private bool isPlaying;

	public void Awake()
	{
		playingAnimation = transform.Find("Playing").animation;
		pattern_A = transform.Find("Playing/Pattern_A").gameObject;
		pattern_B = transform.Find("Playing/Pattern_B").gameObject;
		title = GameUtility.FindChildComponent<UILabel>(gameObject, "Title");
		isPlaying = false;
	}

	public void Update()
	{
		// isPlaying gates polling so the stop path and onStop run once per playback.
		if(isPlaying == false)
			return;

		if(VoiceManager.I.IsPlaying() == false)
		{
			playingAnimation.Stop();
			isPlaying = false;
			onStopPressed();
		}
	}

	public void onPlay(string title, string filename)
	{
		this.title.text = title;
		playingAnimation.Play();
		isPlaying = true;
		VoiceManager.I.PlayVoice(filename);
	}

	public void onStopPressed()
	{
		pattern_A.SetActive(false);
		pattern_B.SetActive(true);
		playingAnimation.Stop();
		VoiceManager.I.StopVoice();
		isPlaying = false;

		if(onStop != null)
			onStop();
	}
}
