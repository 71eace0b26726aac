/*
 * Builds the closet thumbnail grid after requests complete. It makes one clone of thumbNailBase
 * per closet entry of the current user and gives each to an AvatarDownLoader with the item's
 * thumbnail URL and its Background texture. Awake creates that downloader on a new GameObject and
 * subscribes OnLoadCallBack.
 */
using UnityEngine;

public class ClosetAvatarThumbNailListController : UnitBehaviour
{
	public GameObject ListRoot;
	public GameObject gridObject;
	private UIGrid grid;
	public GameObject thumbNailBase;
	private int totalThumbNail;
	private GameObject downloadObject;
	private AvatarDownLoader downLoader;

	protected override void Awake()
	{
		this.grid = this.gridObject.GetComponent<UIGrid>();
		this.downloadObject = new GameObject();
		this.downloadObject.name = "AvatarThumbNailDownloadObject";
		this.downLoader = this.downloadObject.AddComponent<AvatarDownLoader>();
		this.downLoader.loadCallBack += new AvatarDownLoader.OnLoadCallBack(this.OnLoadCallBack);
	}

	public override void PreRequest(ApiRequest request)
	{
	}

	public override void OnRequestCompleted()
	{
		UserStatus status = UserStatusManager.I.GetUserStatus(UserManager.I.Me.Id);
		foreach (Avatar.Closet closet in status.avatar.closets)
		{
			GameObject thumbNail = UnityEngine.Object.Instantiate(this.thumbNailBase) as GameObject;
			thumbNail.name = string.Format("{0:D4}_item_{0:D4}", closet.ITEM_ID);
			// Placed under the grid with zero position and unit scale, so UIGrid's Reposition
			// below decides the layout.
			thumbNail.transform.parent = this.gridObject.transform;
			thumbNail.transform.localPosition = new Vector3(0f, 0f, 0f);
			thumbNail.transform.localScale = new Vector3(1f, 1f, 1f);
			thumbNail.SetActive(true);
			UITexture texture = GameUtility.FindChildComponent<UITexture>(thumbNail, "Background");
			string url = AvatarManager.GetThumbnailImageUrl(closet.ITEM_ID);
			this.downLoader.GatAvatarThumbNailTexture(texture, url, closet.ITEM_ID, thumbNail);
		}
		// Destroy takes effect at frame end, so the template is detached first to drop it from its
		// parent before Reposition runs.
		this.thumbNailBase.transform.parent = null;
		UnityEngine.Object.Destroy(this.thumbNailBase);
		this.grid.Reposition();
	}

	public void OnLoadCallBack(GameObject loadObject, bool bLoadEnd, bool bSetTexture)
	{
	}
}
