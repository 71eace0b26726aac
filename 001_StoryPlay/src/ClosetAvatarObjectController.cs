/*
 * Lets a scene object carry a ClosetAvatarItem, set and read through Item.
 */
using UnityEngine;

public class ClosetAvatarObjectController : MonoBehaviour
{
	private ClosetAvatarItem thumbNailObject;

	public ClosetAvatarItem Item
	{
		get
		{
			return this.thumbNailObject;
		}
		set
		{
			this.thumbNailObject = value;
		}
	}

	public void OnClick()
	{
	}
}
