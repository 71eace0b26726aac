/*
 * Debug screen that loads house avatar items and shows them as a grid of thumbnails. PreRequest
 * stores the shared ApiRequest, and both request methods use it, so PreRequest must run first.
 * OnGetHouseAvatarItemAll queues a create call and a category query for IDs 1 to 60, and
 * OnGetHouseClosetItemAddAll posts every loaded item ID to the closet-add endpoint.
 * OnRequestCompleted rebuilds the grid from HouseAvatarManager's item list, giving each entry a
 * DebugAvatarItem and a thumbnail load, and then shows addItem. Both request methods act only when
 * Utility.IsDebugMode returns true.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugAvatarMenu : UnitBehaviour {
	/// <summary>
	/// Request body for the closet-add call; params lets callers pass the IDs one by one or as a
	/// single array.
	/// </summary>
	private class api : SnsId
	{
		public int[] item_list = null;

		public api (params int[] items)
		{
			item_list = items;
		}
	}

	#region editor param 
	public GameObject menuList;
	public GameObject grld;
	public GameObject baseTexture;
	public GameObject addItem;
	#endregion editor param

	private ApiRequest avatrRequest;
	private GameObject grldInstance;

	protected override void Awake (){
		// addItem stays hidden until OnRequestCompleted has built a list.
		addItem.SetActive(false);
	}
	// Use this for initialization
	protected override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

	public override void PreRequest(ApiRequest request)
	{
		avatrRequest = request;
	}

	public override void OnRequestCompleted()
	{
		var item = HouseAvatarManager.I.GetHouseAvatarItem();

		// Without item data, no grid is built and addItem stays hidden.
		if(item == null)
			return;

		// A new grid is created on every completion; both request methods destroy the previous
		// grid first, so grids don't pile up under menuList.
		grldInstance = GameUtility.GameInstantiate(grld,
		                                           "GridInstance",
		                                           menuList.transform,
		                                           Vector3.zero,
		                                           Vector3.one);
		foreach (HouseAvatarItem.Items items in item.items){
			GameObject itemObj = GameUtility.GameInstantiate(baseTexture,
			                                                 string.Format("items{0:D4}",
			              items.ITEM_ID),
			                                                 grldInstance.transform,
			                                                 Vector3.zero,
			                                                 Vector3.one);
			itemObj.SetActive(true);
			Transform trans = itemObj.transform;
			DebugAvatarItem dbgItem = itemObj.GetComponent<DebugAvatarItem>();
			dbgItem.SetItem(items);
			UITexture texture = itemObj.GetComponent<UITexture>();
			if(texture){
				var layer = HouseAvatarManager.GetLayerImageUrl(items.ITEM_ID,HouseAvatarManager.ImageType.Thumb);
				var loadItem = new List<AvatarUtility.LoadItem>();

				loadItem.Add(new AvatarUtility.LoadItem(){imageURL = layer, texture = texture});

				// Each thumbnail loads in its own coroutine with persistentDataPath/house/ as the
				// base, so the grid is repositioned before the images arrive.
				StartCoroutine(AvatarUtility.LoadImage(Application.persistentDataPath + "/house/",
				                                       loadItem,
				                                       new UITexture[]{texture}));
			}
		}
		UIGrid grlData = grldInstance.GetComponent<UIGrid>();
		grlData.Reposition();

		addItem.SetActive(true);
	}

	/// <summary>
	/// ハウスアバター情報全取得
	/// </summary>
	public void OnGetHouseAvatarItemAll()
	{	
		if (Utility.IsDebugMode())
		{
			if (grldInstance != null)
				Destroy(grldInstance);

			// Fills the array with the IDs 1 to 60: i = 0 gives 1, and i = 59 gives 60.
			int[] id = new int[60];
			for(int i = 0; i < 60; i++)
				id[i] = i + 1;

			HouseAvatarManager.CreateHouseAvatar(avatrRequest);
			HouseAvatarManager.GetHouseCategoryItemGet(avatrRequest, id);
			
			StartCoroutine(avatrRequest.SendRequests());
		}
	}

	/// <summary>
	/// ハウスアバター取得分追加
	/// </summary>
	public void OnGetHouseClosetItemAddAll()
	{
		if (Utility.IsDebugMode())
		{
			var item = HouseAvatarManager.I.GetHouseAvatarItem();
			
			if(item == null)
				return;

			if(grldInstance != null)
				Destroy(grldInstance);

			int num = 0;
			// The array is sized to the item count, and num tracks the next slot to write.
			int[] num2 = new int[item.items.Count];
			foreach (HouseAvatarItem.Items items in item.items){
				num2[num] = items.ITEM_ID;
				num++;
			}

			avatrRequest.AddPreRequest("/avatar/house/closet_item_add",
			                       new api(num2));

			StartCoroutine(avatrRequest.SendRequests());
		}
	}

	/// <summary>
	/// Returns Unity's debug-build flag, which is true in the editor and in development builds.
	/// </summary>
	public bool IsDebugMode()
	{
		return Debug.isDebugBuild;
	}
}
