/*
 * A test scene controller that, on its first Update, logs the display name, picture URL and mid of
 * every entry in the two friend lists from SOLBENEXDataManager, then moves to a state with no
 * work. Two public button handlers open an invite-list popup and a stamina popup.
 */
using UnityEngine;
using System.Collections.Generic;
using LGUnity;

public class IxnenixTestController : SceneController
{
	public LGFriendInvitePopup inviteListPopup;
	public LGGimmeStaminaPopup gimmeStaminaPopup;

	private enum SubTask
	{
		WaitingForApi,
		LoadingBundle,
		HidePanels,
		FadeIn,
		HeaderAnimation,
		Idle
	}

	private SubTask subTask;

	protected override void Start()
	{
		Debug.Log("IxnenixTestController::Start");

		// Set before base.Start() so that the first Update always takes the logging branch.
		this.subTask = SubTask.WaitingForApi;
		base.Start();
	}

	protected override void PreRequest(ApiRequest request)
	{
		Debug.Log("IxnenixTestController::PreRequest");

		// Adds the character-list endpoint to the batch before the request goes to the base
		// implementation.
		request.AddPreRequest("/user/character/get_all");
		base.PreRequest (request);
	}

	protected override void OnJsonParsed()
	{
		Debug.Log("IxnenixTestController::OnJsonParsed");
		base.OnJsonParsed();
	}
	
	protected override void Update()
	{
		base.Update ();

		// Only WaitingForApi does work. It runs once because it moves to LoadingBundle, whose case
		// is empty, and no code here sets any other value. After the first frame this switch does
		// nothing.
		switch (this.subTask) {
		case SubTask.WaitingForApi:
			Debug.Log("GetMyFriends");
			// Both lists are read straight from the data manager each time; nothing here waits for
			// an API result first.
			List<LGUnityFriendModel> friends = SOLBENEXDataManager.I.GetMyFriends();
			foreach (LGUnityFriendModel fd in friends)
			{
				Debug.Log("name : " + fd.displayName + ", url : " + fd.pictureUrl + ", mid : " + fd.mid);
			}

			Debug.Log("GetMyGameFriends");
			List<LGUnityFriendModel> gamefriends = SOLBENEXDataManager.I.GetMyGameFriends();
			foreach (LGUnityFriendModel fd in gamefriends)
			{
				Debug.Log("name : " + fd.displayName + ", url : " + fd.pictureUrl + ", mid : " + fd.mid);
			}
			this.subTask = SubTask.LoadingBundle;
			break;
		
		case SubTask.LoadingBundle:
			break;
		}
	}

	public void OnOpenFriendInviteListPopupButton()
	{
		// Shows the invite popup with an empty completion callback, so nothing happens here when
		// it closes.
		this.inviteListPopup.Show(() => {});
	}

	public void OnOpenGimmeStaminaPopupButton()
	{
		this.gimmeStaminaPopup.Show();
	}
}
