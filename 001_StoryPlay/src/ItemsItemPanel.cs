/*
 * Lists the player's regular items in a grid and sends item-use requests to the server. Start
 * clears the grid and creates a love-path popup whose callback triggers a list refresh. PreRequest
 * stores the ApiRequest that every later send reuses, so it must run before any use or refresh.
 * onUseItem opens either the love-path popup or a yes/no popup, and onConfirmYesNo or
 * onConfirmCount then queue "/item/self/use" and start the send. OnRequestCompleted closes the use
 * popup, shows a completion notice if one was requested, and always rebuilds the grid from
 * UserItemsManager.
 */
using UnityEngine;

[AddComponentMenu("Scripts/SchoolIdol/Items/ItemPanel")]
public class ItemsItemPanel : UnitBehaviour
{
	public GameObject defaultEntry;
	public UIGrid grid;

	private int selectedItemID;
	private GameObject selectedEntry;
	private GameObject itemUsePopup;
	private ApiRequest request;
	private bool showRestoreOKPopup;
	private GameObject popupInstance;
	private bool useItem;
	public GameObject lovePathPrefab;
	private LovePathPopupController lovePathPopupCtrl;

    /// <summary>
    /// Body of the "/item/self/use" request, holding the item ID and how many to use.
    /// </summary>
    public class ItemUseParam : SnsId
	{
		public int m_item_id;
		public int count;

		public ItemUseParam(int itemID, int count)
		{
			this.m_item_id = itemID;
			this.count = count;
		}
	}

	protected override void Start()
	{
		grid.onReposition = delegate()
		{
			NGUITools.AddWidgetCollider(grid.gameObject);
		};
		emptyGrid();

		GameObject wk = PopupUtility.CreatePopupInstance(lovePathPrefab);
		wk.transform.localPosition = new Vector3(500, 0, 0);
		lovePathPopupCtrl = wk.GetComponent<LovePathPopupController>();
		// After the love-path popup finishes, OnLovePathCallBack refreshes the item list from the
		// server.
		lovePathPopupCtrl.lovePathCallBack += OnLovePathCallBack;

		base.Start();
	}

	public void OnLovePathCallBack()
	{
		// Setting useItem makes OnRequestCompleted hide the blocker and destroy itemUsePopup once
		// this refresh completes.
		useItem = true;
		request.AddPreRequest("/item/self/get_list", null);
		StartCoroutine(request.SendRequests());
		UIUtility.ShowBlocker(5000);
		LoadingIconManager.I.ShowLoadingIconAnime();
	}

	public override void PreRequest(ApiRequest request)
	{
		this.request = request;
		base.PreRequest(request);
	}

	protected override void OnEnable()
	{
		if (grid != null)
		{
			grid.Reposition();
		}
	}

	public void initUI()
	{
		foreach (UserItemsManager.ItemData item in UserItemsManager.I.items)
		{
			// A button starts enabled only when the player holds at least one of the item.
			bool btnEnableFlag = item.count > 0;

			UserStatus wkStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
			switch ((Item.EItem)item.category)
			{
			case Item.EItem.LovePath:
				// Love-path items stay usable only while story points are below 5, and
				// battle-point items only while vitality is below 5; any other category depends on
				// the count alone.
				btnEnableFlag = btnEnableFlag && wkStatus.storyStatus.StoryPoint < 5;
				break;
			case Item.EItem.BattlePoint:
				btnEnableFlag = btnEnableFlag && wkStatus.danceStatus.Vitality < 5;
				break;
			}

			// The item ID goes into the entry name, which is how onUseItem finds the item again
			// later.
			addEntry(item.id, item.category, item.name, item.details, item.count, btnEnableFlag);
		}
	}

	/// <summary>
	/// アイテムの一覧を空にする
	/// </summary>
	private void emptyGrid()
	{
		Utility.DestroyChildrenImmediate(grid.gameObject);
	}

	private void addEntry(int itemID, int category, string name, string description, int count, bool enableButton)
	{
		GameObject entry = Object.Instantiate(defaultEntry) as GameObject;
        entry.SetActive(true);
		entry.name = "id_" + itemID.ToString();

        GameUtility.FindChildComponent<UILabel>(entry, "Name").text = name;
        GameUtility.FindChildComponent<UILabel>(entry, "Description").text = description;
        GameUtility.FindChildComponent<UILabel>(entry, "Count/Label").text = string.Format("× {0}", count);
        // Disabling the collider, not the button, is what stops taps on items that cannot be used.
        GameUtility.FindChildComponent<UIButton>(entry, "Button").collider.enabled = enableButton;

        UIUtility.SetItemIcon((Item.EItem)category, GameUtility.FindChildComponent<UISprite>(entry, "Icon"));

		grid.AddChild(entry.transform);

		entry.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		entry.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		grid.Reposition();
	}

	public void onUseItem(GameObject entry)
	{
		showRestoreOKPopup = false;
		// Entry names are "id_" plus the ID, so Substring(3) recovers it; for example "id_7" gives
		// 7.
		selectedItemID = int.Parse(entry.name.Substring(3));
		selectedEntry = entry;

		// The dictionary indexer throws KeyNotFoundException if the ID is not among the loaded
		// items.
		UserItemsManager.ItemData itemData = UserItemsManager.I.itemsByID[selectedItemID];
		UserStatus status = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
		int maxTicket = status.storyStatus.TicketCount;

		switch ((Item.EItem)itemData.category)
		{
		case Item.EItem.LovePath:
			lovePathPopupCtrl.ShowChargeLovePath();
			break;
		case Item.EItem.BattlePoint:
			// Mini and max stamina items are told apart only by whether the name contains "mini".
			// Only the mini message shows effectPoint, while the other message promises a full
			// restore.
			if (itemData.name.Contains("mini"))
			{
				string message = string.Format("[e10065]体力回復mini[000000]でレッスン体力\n[e10065]{0}回復[000000]しますか？"
					                               , itemData.effectPoint);
				itemUsePopup = PopupUtility.ShowSmallYesNoPopup("MiniPopup"
					                                          , string.Empty
					                                          , message
					                                          , ScriptPopupController.TextColor.Black
					                                          , ScriptPopupController.TextColor.White
					                                          , onConfirmYesNo);
			}
			else
			{
				itemUsePopup = PopupUtility.ShowSmallYesNoPopup("MaxPopup"
					                                          , string.Empty
					                                          , "[e10065]体力回復max[000000]でレッスン体力\n[e10065]全回復[000000]しますか？"
					                                          , ScriptPopupController.TextColor.Black
					                                          , ScriptPopupController.TextColor.White
					                                          , onConfirmYesNo);
			}
			break;
		}
	}

	public void onConfirmYesNo(ScriptPopupButton btn)
	{
		// Choices other than Yes do nothing, and the popup stays open.
		if (btn == ScriptPopupButton.Yes)
		{
			useItem = true;
			request.AddPreRequest("/item/self/use", new ItemUseParam(selectedItemID, 1));
			StartCoroutine(request.SendRequests());
			UIUtility.ShowBlocker(5000);
			LoadingIconManager.I.ShowLoadingIconAnime();
			// Requests the completion notice from OnRequestCompleted; onUseItem resets this flag
			// to false on each new selection.
			showRestoreOKPopup = true;
		}
	}


	public void onConfirmCount(ScriptPopupButton btn, int count)
	{
		// A count of zero or less sends nothing.
		if (count > 0)
		{
			useItem = true;
			request.AddPreRequest("/item/self/use", new ItemUseParam(selectedItemID, count));

			StartCoroutine(request.SendRequests());
			UIUtility.ShowBlocker(5000);
			LoadingIconManager.I.ShowLoadingIconAnime();
		}
	}

	/// <summary>
	/// POST通信完了時処理
	/// </summary>
	public override void OnRequestCompleted()
	{
		// useItem separates completions this panel started from other ones; only those hide the
		// blocker and close itemUsePopup.
		if (useItem)
		{
			useItem = false;
			UIUtility.HideBlocker();
			if (showRestoreOKPopup)
			{
				CreatePopUp();//回復アイテム使用の完了OKPopupを作る
			}
			NGUITools.Destroy(itemUsePopup);
		}

		// The grid is emptied before initUI so that rebuilding after each completion does not
		// duplicate entries.
		emptyGrid();
		initUI();
		base.OnRequestCompleted();
	}
	public void CreatePopUp()
	{
		// Keeps at most one completion notice alive at a time.
		if (popupInstance != null)
			Destroy(popupInstance);
		
		string message = string.Format("[000000]体力を回復しました！[-]");
		
		popupInstance = PopupUtility.ShowAutoPopup(" ",
		                                           message, 18, 70);
	}
}
