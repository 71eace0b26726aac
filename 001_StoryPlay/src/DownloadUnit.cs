/*
 * Drives a content download for one group and route and reports its progress. PreRequest queues
 * the version request when IsAutoRequest is set. OnRequestCompleted compares the server list with
 * the saved local list, counts what is missing and starts DownloadItemUtility.LoadItem. Update
 * then recomputes the ratio each frame from the finished entries and, once all are done, saves the
 * list through DownloadManager.
 */
using UnityEngine;

public class DownloadUnit : UnitBehaviour
{
	private ApiRequest apiRequest;

	private DownloadItem downloadLocalFile;
	private int downloadFileCount;

	private bool request;
	private bool downloading;

	private float loadRatio;
	/// <summary>
	/// Defaults to group 1, the group whose matching set depends on the player's registration step.
	/// </summary>
	private int downloadGroup = 1;
	private int activeRouteId;
		
	public DownloadUnit()
	{
	}

	public float GetLoadRatio()
	{
		return loadRatio;
	}

	public void SetDownloadGroup(int group)
	{
		this.downloadGroup = group;
	}

	public void SetDownloadGroup(int group,int routeId)
	{
		this.downloadGroup = group;
		this.activeRouteId = routeId;
	}

	public bool IsDownLoading()
	{
		return downloading;
	}

	#region Runtime Methods

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
		
		// Runs only while a download started here is active; downloadFileCount holds the total
		// number of entries, not just the pending ones.
		if (downloading && downloadFileCount > 0) {
			DownloadItem dlItem = DownloadManager.I.GetDownloadItem;
			int downloadCount = DownloadItemUtility.DownloadedCount(dlItem,downloadGroup, activeRouteId);
			loadRatio = Mathf.Clamp01((float)downloadCount / (float)downloadFileCount);
			if (downloadCount >= downloadFileCount) {
				loadRatio = 1;
				downloading = false;
				OnDownloadComplete();
			}
		}
	}
	#endregion Runtime Methods

	#region UnitBehaviour

	public override void PreRequest(ApiRequest request)
	{
		apiRequest = request;
		if (IsAutoRequest) {
			AddLoadRequest();
		}
	}

	#endregion UnitBehaviour

	#region Public

	public bool IsAutoRequest { get; set; }

	public void AddLoadRequest()
	{
		request = true;
		DownloadManager.RequestVersion(this.apiRequest);
	}

	public override void OnRequestCompleted()
	{
		// 読み込み中は処理しない
		if(downloading || !request) {
			return;
		}

        PlayerPrefs.SetInt ("assetbundle_version", DownloadManager.I.assetbundleVersion);
        PlayerPrefs.Save ();

		DownloadItem dlItem = DownloadManager.I.GetDownloadItem;
		if (dlItem == null) {
			return;
		}

		if (LocalFileLoad()) {
			CheckList(dlItem, downloadLocalFile);
		}

		// The total includes already finished entries, so with 3 finished and 5 pending it is 8
		// and the ratio starts at 3/8 rather than 0.
		int downloadCount = DownloadItemUtility.DownloadedCount(dlItem, downloadGroup, activeRouteId);
		downloadFileCount = DownloadItemUtility.DownloadCount(dlItem, downloadGroup, activeRouteId);
		if (downloadFileCount > 0) {
			loadRatio = 0;
			downloading = true;
			downloadFileCount += downloadCount;
			StartCoroutine(DownloadItemUtility.LoadItem(Application.persistentDataPath, dlItem.dlcItems, downloadGroup, activeRouteId));
		}
		else {
			// With nothing pending the unit is ready at once, and Update stays idle because
			// downloading is never set.
			loadRatio = 1;
		}
		// リクエスト中止
		request = false;
	}

	public void OnDownloadComplete()
	{
		StartCoroutine(DownloadManager.I.WriteLocalFileList(DownloadManager.I.GetDownloadItem));
	}
	#endregion Public

	#region Local Methods

	private bool LocalFileLoad()
	{
		downloadLocalFile = DownloadManager.LoadLocalFileList();
		return downloadLocalFile != null;
	}

	/// <summary>
	/// Resets each server entry's flags from the saved list. An entry with no local record for its
	/// path ends up neither downloaded nor version-matched, so it is fetched again.
	/// </summary>
	private void CheckList(DownloadItem dlItem, DownloadItem locItem)
	{
		if (!Utility.VERIFY_MESS(dlItem != null, "InValid Data")) {
			return;
		}
		if (locItem == null) {
			Debug.Log("LocalFileList is Nothing");
            return;
        }

        
		int i = DownloadItemUtility.Count(dlItem);
		for (int n = 0; n < i; ++n) {
			DlcItem dlcItem = dlItem.dlcItems[n];
			DlcItem localDlcItem = DownloadItemUtility.Find(locItem, dlcItem.dlc_path);
			dlcItem.downloaded = DownloadItemUtility.IsDownLoad(dlcItem, localDlcItem);
			dlcItem.version_match_flag = DownloadItemUtility.IsVersionMatch(dlcItem, localDlcItem);
		}
	}
	#endregion Local Methods
}
