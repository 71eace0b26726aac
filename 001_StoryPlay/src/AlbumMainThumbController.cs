/*
 * Sends this thumbnail's illust id, and whether its frame is currently hidden, to the owning
 * controller.
 */
using UnityEngine;


public class AlbumMainThumbController : MonoBehaviour {

	public int illustID;
	public AlbumIllustMainController controller;
	
	public void onSelected()
	{
		bool goingTo = !this.transform.Find("Illust/Frame").gameObject.activeInHierarchy;
		controller.onSelected(illustID, goingTo);
	}
}
