/*
 * Controls the sale popup. initList stores the sale items, shows the sell price and hands the list
 * to GachaSaleList. Open and Clsoe play the start and end animations and track whether the popup
 * is open. Awake also creates the sale popup through PopupUtility before the base setup runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaSaleController : UnitBehaviour {

	public GachaSaleList itemList;
	List<SaleItem> saleList;

	public UILabel saleText;

	public int saleValue;

	private UIStartEndAnimation uiAnime;
	private GameObject salePopupInstance;

	bool isClose = true;

	protected override void Awake()
	{
		uiAnime = GetComponent<UIStartEndAnimation>();
		salePopupInstance = PopupUtility.CreateSalePopup();
		base.Awake ();
	}

	public void initList(List<SaleItem> list, int sellPrice){
		saleList = list;
		SetText(sellPrice);
		itemList.InitItemList(saleList);
	}

	/// <summary>
	/// UIに売却ポイント
	/// </summary>
	public void SetText(int value){
		saleValue = value;
		saleText.text = saleValue.ToString();
	}

	public void Open()
	{
		GameUtility.PlayUIStartAnime(uiAnime);
		isClose = false;
	}

	public void Clsoe()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
		isClose = true;
	}

	/// <summary>
	/// True while an animation plays or between Open and Clsoe; it becomes false only after Clsoe
	/// and its animation have finished.
	/// </summary>
	public bool IsClose()
	{
		return GameUtility.IsPlayUIAnime(uiAnime) || !isClose;
	}
}
