/*
 * Base component for a paged shop list. Subclasses fill boxItemList with item boxes under a
 * freshly made grid, and button clicks from those boxes are passed outward through three events.
 * InitItemList runs the one-time Init, destroys the previous boxes and grid, then builds an empty
 * grid for the subclass to fill. Page state lives in currentPage and pageMax, and assigning either
 * property pushes both to pageCtrl. pageCtrl's left and right buttons step the page and rebuild
 * the whole list. StartTimer and EndTimer bracket a rebuild under PerformanceKey and write the
 * elapsed-time log to the debug log.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemListBase : MonoBehaviour
{
	public delegate void OnBuyBtnDelegate(ShopItem item, EShopBuyType type);
	public delegate void OnItemExtBtnDelegate(ShopItem item, EShopBuyType type, int itemNum);
	public delegate void OnPurchaseBtnDelegate(ShopItem item);

	protected bool						isValid		=	false;
	public GameObject					itemBase;
	public GameObject					itemListRoot;
	public GameObject					gridObj;
	protected GameObject				gridInstacnce;
	public UIScrollView					uiScrollView;
	public ShopPageController			pageCtrl;
	public GameObject					noText;
	protected string					performanceKey	=	"itemList";
	private int							currentPage		=	0;
	private int							pageMax			=	0;
	/// <summary>
	/// Spawned item boxes keyed by item id. ClearList destroys and empties it, and because
	/// Dictionary.Add throws on a repeated key, each id may appear only once per build.
	/// </summary>
	protected Dictionary<int, GameObject>boxItemList	=	new Dictionary<int, GameObject>();
	public ShopBlocker					shopBlocker;

	public event OnPurchaseBtnDelegate OnPurchaseBtnEvent;		// Kakinの購入
	public event OnBuyBtnDelegate OnBuyBtnEvent;					// アイテム購入
	public event OnItemExtBtnDelegate OnItemExtBtnEvent;			// クローゼット＆インテリア拡張
	

	protected virtual bool IsValid
	{
		get {return isValid;}
		set {isValid = value;}
	}
	protected virtual string PerformanceKey
	{
		get { return performanceKey; }
		set { performanceKey = value; }
	}
	protected virtual int PageMax
	{
		get { return pageMax; }
		set {
			pageMax = value;
			// Setting the maximum refreshes pageCtrl at once, so assigning PageMax after the item
			// count is known is what shows or hides the page buttons.
			SetPage(CurrentPage, PageMax);
		}
	}
	protected virtual int CurrentPage
	{
		get { return currentPage; }
		set {
			if(value >= 0 || PageMax > value)
			{
				currentPage = value;
				SetPage(CurrentPage, PageMax);
			}
		}
	}
	//=========================================================================
	//-------------------------------------------------
	public virtual void InitItemList()
	{
		Init();
		ClearList();
		// The grid is rebuilt every time because ClearList has just destroyed the previous one.
		// Subclasses parent their boxes to gridInstacnce.
		gridInstacnce = GameUtility.GameInstantiate(gridObj, "itemgrid", itemListRoot.transform, Vector3.zero, Vector3.one);
		gridInstacnce.transform.localEulerAngles = Vector3.zero;
		gridInstacnce.SetActive(true);
	}
	//-------------------------------------------------
	protected virtual void CreateItemList(int page)
	{
	}
	//-------------------------------------------------
	public virtual int GetListCount()
	{
		return 0;
	}
	// プルダウン初期化
	protected virtual void InitPullDown()
	{
	}
	//-------------------------------------------------
	public virtual void ClearList()
	{
		foreach(var item in boxItemList.Values)
		{
			Destroy(item);
		}
		if(pageCtrl != null)
		{
			pageCtrl.HidePageBtn();
		}
		boxItemList.Clear();
		Destroy(gridInstacnce);
	}
	//-------------------------------------------------
	protected virtual void SetPage(int current, int max)
	{
		if(pageCtrl == null)
		{
			return;
		}
		// The buttons are hidden first, so a list with a single page (max 0) leaves them hidden.
		pageCtrl.HidePageBtn();
		if(max > 0)
		{
			pageCtrl.SetPage(current, max);
		}
	}
	protected virtual void OnLeftPageBtn()
	{
		// A page change rebuilds from scratch: InitItemList clears every box and recreates the
		// boxes for the new page.
		CurrentPage--;
		InitItemList();
	}
	protected virtual void OnRightPageBtn()
	{
		CurrentPage++;
		InitItemList();
	}
	//-------------------------------------------------
	protected virtual void SetNoItemText(bool enable)
	{
		noText.SetActive(enable);
	}
	//-------------------------------------------------
	// EventCallBack
	//-------------------------------------------------
	protected virtual void PurchaseEvent(ShopItem item)
	{
		if (OnPurchaseBtnEvent != null)
		{
			OnPurchaseBtnEvent(item);
		}
	}
	protected virtual void BuyBtnEvent(ShopItem item, EShopBuyType type)
	{
		if(OnBuyBtnEvent != null)
		{
			OnBuyBtnEvent(item, type);
		}
	}
	protected virtual void ItemExtBtnEvent(ShopItem item, EShopBuyType type, int itemNum)
	{
		if (OnItemExtBtnEvent != null)
		{
			OnItemExtBtnEvent(item, type, itemNum);
		}
	}
	//=========================================================================
	protected virtual void Init()
	{
		// This guard makes setup run once per component, so the page-button handlers and the
		// pull-down subscription are not added again on each rebuild.
		if(IsValid)
		{
			return;
		}
		InitPullDown();
		CurrentPage = 0;
		PageMax		= 0;
		if(pageCtrl != null)
		{
			pageCtrl.OnLeftBtnEvent += new ShopPageController.OnLeftBtnDelegate(OnLeftPageBtn);
			pageCtrl.OnRightBtnEvent += new ShopPageController.OnRightBtnDelegate(OnRightPageBtn);
		}
		IsValid = true;
	}
	protected void ShowBlocker()
	{
		shopBlocker.ShowBlocker(62);
	}
	protected void HideBlocker()
	{
		shopBlocker.HideBlocker();
	}
	protected void StartTimer()
	{
		// デバッグ機能
		DebugLogManager.I.ClearLog();
		PerformanceTimer.I.StartTime(PerformanceKey);
	}
	protected void EndTimer()
	{
		string log = PerformanceTimer.I.EndTime(PerformanceKey, true);
		DebugLogManager.I.DebugPerformanceLog(log);
	}
}
