/*
 * Forwards a message-reveal request to whichever chat controller is assigned, trying
 * DevilChatController first and asserting that one of the two casts succeeded.
 */
using UnityEngine;


public class DevilChatMessage : MonoBehaviour {
	public SceneController controller;

	public void playNextMessage()
	{
		DevilHeroChatController heroSceneCtrl 	= controller as DevilHeroChatController;
		DevilChatController devilSceneCtrl 	= controller as DevilChatController;
		
		Utility.ASSERT_MESS( heroSceneCtrl!=null || devilSceneCtrl!=null,"Wrong Scene Manager");
		if (devilSceneCtrl!=null)
		{
			devilSceneCtrl.playNextMessageAnimation();
		}
		else
		{
			heroSceneCtrl.playNextMessageAnimation();
		}
	}
}
