/*
 * Top bar of the house screen: shows the chat point total formatted by GameUtility and turns a set
 * of chat-related objects on or off together.
 */
using UnityEngine;

public class HouseTopUI : UnitBehaviour {

	[SerializeField]
	UILabel		chatPoint;

	[SerializeField]
	GameObject[] chatObjects;

	protected override void Start()
	{
		base.Start();
	}

	public void SetChatPoint(int p)
	{
		chatPoint.text = GameUtility.MakeChatPointFormat(p);
	}

	public void ShowChatObject()
	{
		EnableChatObject(true);
	}

	public void HideChatObject()
	{
		EnableChatObject(false);
	}

	private void EnableChatObject(bool enable)
	{
		int length = chatObjects.Length;
		for(int i = 0; i < length; ++i)
		{
			// Unassigned slots in the serialized array are skipped.
			if(chatObjects[i] != null)
			{
				chatObjects[i].SetActive(enable);
			}
		}
	}
}
