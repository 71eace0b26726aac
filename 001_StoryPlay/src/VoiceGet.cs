/*
 * Keeps a label showing the user's voice percentage and opens the voice album on request. Awake
 * adds a widget collider when album navigation is enabled. PreRequest adds a voice ratio call only
 * for a nonzero character id; OnRequestCompleted then writes the stored VoicePercentage plus '%'
 * into the label.
 */
using UnityEngine;

public class VoiceGet : UnitBehaviour
{
	// ボイス取得状況テキスト
	[SerializeField] UILabel label;
	[SerializeField] bool enableGotoVoiceAlbum = true;
	[SerializeField] bool enableAutoLabelUpdate = true;

	override protected void Awake()
	{
		base.Awake ();

		if(enableGotoVoiceAlbum)
		{
			NGUITools.AddWidgetCollider (gameObject);
		}
	}

	public override void PreRequest(ApiRequest request)
	{
		if (enableAutoLabelUpdate && CharacterManager.I.CharacterId != 0) {
			request.AddPreRequest("/user/character/voice_get_ratio", new CharacterManager.Param(CharacterManager.I.CharacterId));
		}
	}

	public override void OnRequestCompleted()
	{
		if (enableAutoLabelUpdate) {
			var user = UserManager.I.Me;
			var userStatus = UserStatusManager.I.GetUserStatus(user.Id);
			label.text = userStatus.danceStatus.VoicePercentage.ToString() + "%";
		}
	}

	public int Ratio
	{
		get
		{
			// Text '42%' trims to '42', which converts to 42.
			return System.Convert.ToInt32(label.text.TrimEnd(new char[] {'%'}));
		}
		set
		{
			label.text = value + "%";
		}

	}

	public void onGotoAlbum()
	{
		AlbumVoiceLessonController.characterID = CharacterManager.I.CharacterId;
		GameSceneController.loadAlbumVoiceLessonScene();
	}
}
