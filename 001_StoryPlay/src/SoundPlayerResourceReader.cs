using UnityEngine;
using System.Collections;

/// <summary>
/// Reads a sound that is not registered with a SoundPlayer from the directory where sounds can be
/// played, registers it there and plays it, then removes its own GameObject.
/// </summary>
public class SoundPlayerResourceReader : MonoBehaviour
{
	public void ReadStart(string sound, SoundPlayer.UseType useType, SoundPlayer player)
	{
		StartCoroutine(Read(sound, useType, player));
	}

	private IEnumerator Read(string sound, SoundPlayer.UseType useType, SoundPlayer player)
	{
		ResourceRequest request = Resources.LoadAsync(MypageConfig.LOCAL_AUDIO_DIR + "/" + sound, typeof(AudioClip));
		yield return request;

		AudioClip clip = request.asset as AudioClip;
		if (clip != null)
		{
			player.AddAudioClipInfo(sound, useType, clip);
			player.Play(sound, useType);
		}
		else
		{
			Debug.Log("not found : " + sound);
		}
		Destroy(gameObject);
	}
}
