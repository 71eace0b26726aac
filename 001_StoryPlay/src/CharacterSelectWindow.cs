/*
 * Drives one character's select window. The voice button plays that character's voice of the
 * current type, then switches kime to dere or back. The detail button stores the ID in
 * CharacterSelectManager and loads the detail scene.
 */
using UnityEngine;

public class CharacterSelectWindow : MonoBehaviour
{
	private int currentCharaId;
	private CharacterData.VoiceType voiceType;
	private string voiceFileName = string.Empty;
	public int CharaId
	{
		get
		{
			return this.currentCharaId;
		}
		set
		{
			this.currentCharaId = value;
		}
	}

	public void OnVoiceButton()
	{
		// Taps during playback are ignored and do not advance the type.
		if (!VoiceManager.I.IsPlaying())
		{
			this.voiceFileName = CharacterDataManager.I.GetCharacterData(this.CharaId).GetVoice(this.voiceType);
			if (this.voiceFileName != null)
			{
				VoiceManager.I.PlayVoice(this.voiceFileName);
			}
			switch (this.voiceType)
			{
			case CharacterData.VoiceType.EKime:
				this.voiceType = CharacterData.VoiceType.EDere;
				break;
			case CharacterData.VoiceType.EDere:
				this.voiceType = CharacterData.VoiceType.EKime;
				break;
			}
		}
	}

	public void OnDetailButton()
	{
		CharacterSelectManager.I.SelectId = this.CharaId;
		FadeController.loadCharaSelectDetailScene();
	}

	private void Start()
	{
	}
}
