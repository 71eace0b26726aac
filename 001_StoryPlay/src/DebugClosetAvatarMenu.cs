/*
 * Debug screen for the player's own closet avatar items, following the same flow as the house
 * variant. PreRequest stores the shared ApiRequest, which both request methods need, so it must
 * run first. OnGetAvatarItemAll queues AvatarManager's category query and sends it.
 * OnGetClosetItemAddAll posts every loaded item ID to the self closet-add endpoint with puton set
 * to 0. OnRequestCompleted rebuilds the thumbnail grid from AvatarManager's item list and then
 * shows addItem; the request methods act only when Utility.IsDebugMode returns true.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class DebugClosetAvatarMenu : UnitBehaviour {
	private class api
	{
		[Index(0)]
		public int item_list = 0;
		[Index(0)]
		public int item_category_id = 0;
		public api (int items, int id)
		{
			item_list = items;
			item_category_id = id;
		}
	}
	
	/// <summary>
	/// Body for the closet-add call, holding the item IDs and the puton value; its one constructor
	/// call in this class passes 0 for puton.
	/// </summary>
	private class apiList
	{
		[Index(0)]
		public int[] item_list = null;
		[Index(1)]
		public int puton = 0;
		public apiList (int[] items,int put)
		{
			item_list = items;
			puton = put;
		}
	}

	private class apiCategory
	{
		[Index(0)]
		public int item_list = 0;
		[Index(1)]
		public int parent_item_category_id = 0;
		public apiCategory (int items,int put)
		{
			item_list = items;
			parent_item_category_id = put;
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
		// addItem stays hidden until a list has been built.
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
		AvatarItem item = AvatarManager.I.GetAvatarItem();
		
		// Without loaded items, no grid is built and addItem stays hidden.
		if(item == null)
			return;
		
		// A fresh grid is parented under menuList on every completion; the request methods destroy
		// the old one before sending.
		grldInstance = GameUtility.GameInstantiate(grld,
		                                           "GridInstance",
		                                           menuList.transform,
		                                           Vector3.zero,
		                                           Vector3.one);
		foreach (AvatarItem.Items items in item.items){
			GameObject itemObj = GameUtility.GameInstantiate(baseTexture,
			                                                 string.Format("items{0:D4}",
			                                               items.ITEM_ID),
			                                                 grldInstance.transform,
			                                                 Vector3.zero,
			                                                 Vector3.one);
			itemObj.SetActive(true);
			Transform trans = itemObj.transform;
			DebugClosetAvatarItem dbgItem = itemObj.GetComponent<DebugClosetAvatarItem>();
			dbgItem.SetItem(items);
			UITexture texture = itemObj.GetComponent<UITexture>();
			if(texture){
				// The thumbnail URL comes from the item ID alone, and the image loads with
				// persistentDataPath/avatar/ as its base.
				var layer = AvatarManager.GetThumbnailImageUrl(items.ITEM_ID);
				var loadItem = new List<AvatarUtility.LoadItem>();
				
				loadItem.Add(new AvatarUtility.LoadItem(){imageURL = layer, texture = texture});
				
				StartCoroutine(AvatarUtility.LoadImage(Application.persistentDataPath + "/avatar/",
				                                       loadItem,
				                                       new UITexture[]{texture}));
			}
		}
		UIGrid grlData = grldInstance.GetComponent<UIGrid>();
		grlData.Reposition();
		
		addItem.SetActive(true);
	}
	
	/// <summary>
	/// クローズットアバター情報全取得
	/// </summary>
	public void OnGetAvatarItemAll()
	{	
		if (Utility.IsDebugMode())
		{
			// The old grid is destroyed before the request, so the completion handler doesn't add
			// a second grid beside it.
			if(grldInstance != null)
				Destroy(grldInstance);
			
			// Unlike the house variant, no ID list is passed to this query.
			AvatarManager.GetCategoryItemGet(avatrRequest);
			
			StartCoroutine(avatrRequest.SendRequests());
		}
	}
	
	/// <summary>
	/// クローズットアバター取得分追加
	/// </summary>
	public void OnGetClosetItemAddAll()
	{
		if (Utility.IsDebugMode())
		{
			AvatarItem item = AvatarManager.I.GetAvatarItem();
			
			// With no loaded items there is nothing to add, so the current grid is kept.
			if(item == null)
				return;
			
			if(grldInstance != null)
				Destroy(grldInstance);
			
			int num = 0;
			// For example, loaded items with IDs 5, 9 and 12 give num2 = {5, 9, 12}.
			int[] num2 = new int[item.items.Count];
			foreach (AvatarItem.Items items in item.items){
				num2[num] = items.ITEM_ID;
				num++;
			}
			
			avatrRequest.AddPreRequest("/avatar/self/closet_item_add",
			                           new apiList(num2,0));
			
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
