/*
 * Switches the stamp screen between list and detail views by toggling the two stampBtn objects. It
 * also relays buy requests from the detail controller upward, switching back to the list view
 * before forwarding them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopStampTop : MonoBehaviour 
{
	#region defines
	public enum Stamp
	{
		List    = 0,
		Detail    ,
	}
	#endregion
	public delegate void OnBuyBtnDelegate(ShopItem item, EShopBuyType type);
	public event OnBuyBtnDelegate OnBuyBtnEvent;
	
	/// <summary>
	/// Indexed by the Stamp enum, so it needs at least two entries: the list object at 0 and the
	/// detail object at 1.
	/// </summary>
	public GameObject[] stampBtn;

	public ShopStampDetailController stampDetailCtrl;

	private bool stampDetail = false;

	public void Awake()
	{
		stampDetailCtrl.OnBuyBtnEvent  += OnBuyBtnCallBack;
	}

	public void OnStampDetail(ShopItem item, ShopManager.StampData stampInfo)
	{
		stampDetail = true;
		stampBtn[(int)Stamp.List].SetActive(!stampDetail);
		stampBtn[(int)Stamp.Detail].SetActive(stampDetail);
		
		stampDetailCtrl.SetItem(item, stampInfo);
	}

	public void OnStampList()
	{
		stampDetail = false;
		stampBtn[(int)Stamp.List].SetActive(!stampDetail);
		stampBtn[(int)Stamp.Detail].SetActive(stampDetail);
	}
	
	public void OnBuyBtnCallBack(ShopItem item, EShopBuyType type)
	{
		if(OnBuyBtnEvent != null)
		{
			OnStampList();
			OnBuyBtnEvent(item, type);
		}
	}
}
