/*
 * Drives the news screen. Open plays the start animation, sends the information request, and
 * starts a coroutine that waits for both to finish before it builds the banner carousel and the
 * news list. requestFlag marks a request whose results have not been shown yet. Close plays the
 * end animation and hides both views.
 */
using UnityEngine;
using System.Collections;

//新着情報のコントールークラス
public class InformationController : MonoBehaviour
{
#region Attribute

	//通信オブジェクト生成用プレハブ
	public GameObject requestPrefab;

	//通信コントローラー
	protected InformationRequest ctrl;

	//アニメータコントローラー
	private UIStartEndAnimation uiAnime;

	//バナーオブジェクト
	public GameObject bannerObject;
	protected InformationBannerController bannerCtrl;

	//新着情報リスト
	public GameObject InfolistObject;
	protected InformationListController infoListCtrl;

	//通信フラグ
	private bool requestFlag;

#endregion
#region MonoBehaviour methods

	// Use this for initialization
	public void Awake () 
	{
		uiAnime = GetComponent<UIStartEndAnimation>();
		bannerCtrl = bannerObject.GetComponent<InformationBannerController>();
		infoListCtrl = InfolistObject.GetComponent<InformationListController>();
	}

#endregion
#region Methods

	public void Open()
	{
		GameUtility.PlayUIStartAnime(uiAnime);
		StartCoroutine(OnEndAnime());
		
		StartRequest();
	}

	public void Close()
	{
		GameUtility.PlayUIEndAnime(uiAnime);
		bannerCtrl.Active(false);
		infoListCtrl.Active(false);
	}

	private IEnumerator OnEndAnime()
	{
		while(GameUtility.IsPlayUIAnime(uiAnime))
		{
			yield return null;
		}

		// OnEndAnime waits until the request is no longer sending before the views are built.
		while (requestFlag && IsConnecting())
		{
			yield return null;
		}

		// The views are built only while the flag is set, and clearing it means one request fills
		// them once.
		if (requestFlag && !IsConnecting())
		{
			bannerCtrl.init();
			infoListCtrl.OpenInfoList();
			requestFlag = false;
		}
	}

	// 通信開始
	public virtual void StartRequest()
	{	
		// 通信コントロールオブジェクトの生成
		GameObject obj = Instantiate(requestPrefab) as GameObject;
		ctrl = obj.GetComponent<InformationRequest>();
		Utility.ASSERT(ctrl != null);
		
		// 送信URLの設定と、送信

		ctrl.RequestUrl = "/user/infomation/information";
		ctrl.PostRequest();
		// The flag is set after PostRequest has already put the status into Send.
		requestFlag = true;		
		
	}
	
	/// <summary>
	/// Only the Send state counts as connecting, so any other status, including a failed one, ends
	/// the wait in OnEndAnime.
	/// </summary>
	public bool IsConnecting()
	{
		if(ctrl.Status == SendRequestController.ERequestState.Send)
			return true;
		return false;
	}
#endregion
}
