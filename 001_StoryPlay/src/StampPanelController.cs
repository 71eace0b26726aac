/*
 * Drives the stamp picker panel: a paged grid of stamps, one button per owned stamp series, and
 * buttons that sort or filter. The series buttons are built once, on the first completed item-list
 * request. drawStamps rebuilds the grid in pages of eight from UserItemsManager stamps, optionally
 * limited to one series. The purchase-date button rebuilds the series buttons ordered by each
 * series' first listed stamp date and flips direction on every press. The recent-use and series
 * buttons reorder the shared stamp list and then redraw.
 */
using System.Collections.Generic;
using UnityEngine;

public class StampPanelController : UnitBehaviour {

	#region Structs
	/// <summary>
	/// Pairs a series id with the purchase date of the first stamp of that series found in
	/// UserItemsManager.stamps; it is used as the sort key.
	/// </summary>
	struct StampSortData{
		public System.DateTime PurchaseDate;
		public int SeriesID;

		public StampSortData(System.DateTime tempData,int id)
		{
			PurchaseDate = tempData;
			SeriesID = id;
		}
	}
	#endregion
	#region PublicValues
	public UIScrollView scrollPanel;
	public UIGrid grid;
	public PageDotController pageDotsController;
	public UIButton recentButton;

	public GameObject defaultButton;//シリーズ並び用ボタン
	public UIGrid buttonGrid;		//シリーズナンバー並び制御
	#endregion

	#region SelfValues
	/// <summary>
	/// Template page of eight stamp slots, which drawStamps clones once per page.
	/// </summary>
	private GameObject subGrid;

	/// <summary>
	/// Keeps OnRequestCompleted from building the series buttons more than once.
	/// </summary>
	private bool initStamp;

	private List<SeriesButtonDownloader> seriesButttons = new List<SeriesButtonDownloader>();
	#endregion

	//構造体リストの作成
	private List<StampSortData> sortStampData = new List<StampSortData>();
	/// <summary>
	/// Direction of the next purchase-date sort, flipped after each press.
	/// </summary>
	private bool newestFirst = true;

	#region UnityEventFunctions
	void Awake() {
		subGrid = grid.transform.Find("SubGrid").gameObject;
		// Detaching the template keeps it out of the grid layout and out of the children that
		// drawStamps destroys.
		subGrid.transform.parent = null;
		subGrid.gameObject.SetActive(false);
		foreach (Transform t in subGrid.transform) {
			UITexture s = t.GetComponent<UITexture>();
			s.enabled = false;
		}

		grid.GetComponent<UICenterOnChild>().onCenter += delegate(GameObject centeredObject) {
			int page = -1;
			// Pages are named SubGrid_N, so the last character is read as the page number;
			// centering SubGrid_3 selects dot 3.
			page = int.Parse(centeredObject.name.Substring(centeredObject.name.Length-1));
			pageDotsController.setCurrentPage(page);
		};

		buttonGrid.onReposition = delegate() {
		};

		base.Start();
	}
	#endregion

	#region APIPreRequest
	public override void PreRequest(ApiRequest request) {
		// Asks for the user's item list before OnRequestCompleted runs.
		request.AddPreRequest("/item/self/get_list", null);
	}
	public override void OnRequestCompleted()
	{
		if(!initStamp){
			resetButtons();
			loadSeriesButtons ();
			
			initStamp = true;
		}

	}
	#endregion

	#region シリーズ指定ボタンの制御
	public void loadSeriesButtons()
	{
		int[]	temp_stamp_series	=	UserItemsManager.I.getStampSeries();
		List<UserItemsManager.StampData>	temp		=	UserItemsManager.I.stamps;

		if(temp_stamp_series != null)
		{
			foreach(int i in temp_stamp_series)
				{
					GameObject newButton = (GameObject)Instantiate(defaultButton);
					// onFilterBySeries parses this id_N name, and allDestroySeriesButton finds
					// buttons by it.
					newButton.name = string.Format("id_{0}",i);

					SeriesButtonDownloader currenstSeries = newButton.GetComponent<SeriesButtonDownloader> ();
					currenstSeries.load(i);

					buttonGrid.AddChild(newButton.transform);
					newButton.transform.localScale = new Vector3(1,1,1);
					seriesButttons.Add(currenstSeries);
				}

			buttonGrid.Reposition ();
		}
	}

	public void updateSeriesButtons()
	{
		int[]	temp_stamp_series	=	UserItemsManager.I.getStampSeries();
		List<UserItemsManager.StampData>	temp		=	UserItemsManager.I.stamps;
		
		if(temp_stamp_series != null)
		{
			foreach(int i in temp_stamp_series)
			{
				GameObject newButton = (GameObject)Instantiate(defaultButton);
				newButton.name = string.Format("id_{0}",i);
				
				// isNotAdded is true when a child with the same id_N name already exists; only
				// series without a button are added, and the new duplicate is destroyed.
				bool isNotAdded = buttonGrid.GetChildList().Exists(d => d.name == newButton.name);
				if (!isNotAdded) {
					SeriesButtonDownloader currenstSeries = newButton.GetComponent<SeriesButtonDownloader> ();
					currenstSeries.load(i);
	
					buttonGrid.AddChild(newButton.transform);
					newButton.transform.localScale = new Vector3(1,1,1);
					buttonGrid.Reposition ();
					
					seriesButttons.Add(currenstSeries);
				} else {
					Destroy(newButton);
				}
			}
		}
	}

	#endregion

	public void drawStamps(int filterSeries) {
		drawStamps(true, filterSeries);
	}

	public void drawStamps(bool noUseStampActive, int filterSeries = 0) {
		// Children are collected before unparenting so the loop over grid.transform is not
		// disturbed; unparenting also keeps objects pending destruction out of Reposition below.
		List<GameObject> childObjList = new List<GameObject>();
		foreach (Transform child in grid.transform) { childObjList.Add(child.gameObject); }
		foreach(GameObject child in childObjList) { child.transform.parent = null; Destroy(child); }

		List<UserItemsManager.StampData> s = null;
		// Series 0 means all stamps, in the current UserItemsManager order.
		if (filterSeries == 0) { s = UserItemsManager.I.stamps; }
		else { s = UserItemsManager.I.getStampsBySeries(filterSeries); }

		GameObject subGridInstance = null;
		for (int i=0;i < s.Count; i++) {
			// Eight stamps per page, so stamp 10 goes into slot 2 of SubGrid_1.
			int subGridNum = i/8;
			int innerID = i % 8;
			if (innerID == 0) {
				subGridInstance = GameObject.Instantiate(subGrid) as GameObject;

				subGridInstance.name = "SubGrid_" + subGridNum;
				subGridInstance.transform.parent = grid.transform;
				subGridInstance.SetActive(true);
			}

            StampDownloader stamp = GameUtility.FindChildComponent<StampDownloader>(subGridInstance, "Stamp_" + innerID);
            stamp.load(s[i].id, s[i].stamp_file_name);

			bool isInUse = true;
			// When noUseStampActive is false, stamps that IsUsedStamp rejects are hidden but keep
			// their slot.
			if(!noUseStampActive){
				isInUse = s[i].IsUsedStamp();
			}
			stamp.GetComponent<UITexture>().enabled = isInUse;
		}
		grid.Reposition();

		// Integer division plus one, so 7 stamps give 1 page dot and 9 give 2.
		int gridnum = s.Count/8+1;
		pageDotsController.setPageCount(gridnum);
	}

	#region useFullFuctions
	private void resetButtons() {
		// Restores the recent button and every series button to their unselected images.
		recentButton.pressedSprite = "BtnChatStampUseRecently";
		recentButton.normalSprite = "BtnChatStampUseRecently";
		recentButton.hoverSprite = "BtnChatStampUseRecently";

		foreach(SeriesButtonDownloader s in seriesButttons) {
			s.setTexture(0);
		}
	}
	#endregion

	#region ForSort
	private void sortStampDataReset()
	{
		//初期化
		sortStampData.Clear ();

		int[] temp_stamp_series	=	UserItemsManager.I.getStampSeries();

		if (temp_stamp_series != null) {
			List<UserItemsManager.StampData>	temp	=	UserItemsManager.I.stamps;
			int j = 0;
			// For each series, only the first matching stamp in the current list supplies the
			// date, so the result depends on the order of UserItemsManager.stamps.
			for(int i = 0;i < temp_stamp_series.Length;i++)
			{
				for(j = 0;j < temp.Count;j++)
				{
					if(temp_stamp_series[i] == temp[j].getSeries())
					{
						StampSortData tempdata = new StampSortData(temp[j].purchaseDate,temp_stamp_series[i]);
						sortStampData.Add(tempdata);

						break;
					}
				}
			}
		}
	}

	private void sortSeriesButton(bool NewPurchase)
	{
		//InitStampData
		sortStampDataReset ();

		int temp_sort_number = 0;

		// Newest first sorts later dates first and breaks ties by higher series id; the other
		// branch reverses both.
		if (NewPurchase) {
			sortStampData.Sort((StampSortData s1, StampSortData s2) => {
				temp_sort_number = s2.PurchaseDate.CompareTo(s1.PurchaseDate);
				
				if (temp_sort_number == 0) {
					temp_sort_number = s2.SeriesID-s1.SeriesID;
				}
				return temp_sort_number;
			});	
		} else {
			sortStampData.Sort((StampSortData s1, StampSortData s2) => {
				temp_sort_number = s1.PurchaseDate.CompareTo(s2.PurchaseDate);
				
				if (temp_sort_number == 0) {
					temp_sort_number = s1.SeriesID-s2.SeriesID;
				}
				return temp_sort_number;
			});	
		}
	}

	//SeriesButton 関係のReset
	private void resetSeriesButton()
	{
		//Destroy
		allDestroySeriesButton ();

		//create
		loadSeriesButtonsAgain ();
	}

	//Destroy
	private void allDestroySeriesButton()
	{
		int[]	temp_stamp	=	UserItemsManager.I.getStampSeries();

		if (temp_stamp != null) {
			foreach(int i in temp_stamp)
			{
				string buttonName = string.Format("id_{0}",i);
				// Only buttons for series currently owned are looked up by name; DestroyImmediate
				// removes them before new buttons with the same names are created.
				Transform currentTransform = buttonGrid.transform.FindChild(buttonName);
				if(currentTransform != null)
				{
					DestroyImmediate(currentTransform.gameObject);
				}
			}

			seriesButttons.Clear();
		}
	}

	private void loadSeriesButtonsAgain()
	{
		List<UserItemsManager.StampData>	temp		=	UserItemsManager.I.stamps;
		
		foreach(StampSortData i in sortStampData)
		{
			GameObject newButton = (GameObject)Instantiate(defaultButton);
			newButton.name = string.Format("id_{0}",i.SeriesID);
			
			SeriesButtonDownloader currenstSeries = newButton.GetComponent<SeriesButtonDownloader> ();
			currenstSeries.load(i.SeriesID);

			// Added without Reposition; onSortByPurchaseDate repositions after the stamps are
			// redrawn.
			newButton.transform.parent = buttonGrid.transform;
			newButton.transform.localScale = new Vector3(1,1,1);
			
			seriesButttons.Add(currenstSeries);
		}

	}
	#endregion

#region PressMethod
	public void onSortByPurchaseDate() {
		resetButtons();

		// The first press sorts newest first, the next oldest first, and so on alternately.
		sortSeriesButton (newestFirst);
		newestFirst = !newestFirst;
		resetSeriesButton ();

		// Redraws all stamps without a series filter; only the series buttons are reordered.
		drawStamps(true);

		buttonGrid.Reposition ();
	}

	public void onSortByRecentlyUsed() {
		resetButtons();

		// Reorders the shared stamp list, then shows only the stamps that IsUsedStamp accepts.
		UserItemsManager.I.sortStamps(UserItemsManager.SortOrder.RecentlyUsed);
		drawStamps(false);
		
		recentButton.pressedSprite = "BtnChatStampUseRecentlyOn";
		recentButton.normalSprite = "BtnChatStampUseRecentlyOn";
		recentButton.hoverSprite = "BtnChatStampUseRecentlyOn";
	}

	public void onFilterBySeries(GameObject button) {
		resetButtons ();
		// Image 1 marks the pressed series as selected after resetButtons has cleared the others.
		button.GetComponent<SeriesButtonDownloader>().setTexture(1);
		
		// Skips the id_ prefix, so id_12 gives series 12.
		int seriesNumber = int.Parse(button.name.Substring(3));
		UserItemsManager.I.sortStamps(UserItemsManager.SortOrder.NewPurchase);
		drawStamps(seriesNumber);
	}
#endregion

}
