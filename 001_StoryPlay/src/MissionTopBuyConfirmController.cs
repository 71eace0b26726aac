/*
 * Confirmation popup for buying an item with diamonds or coins, later reused to say the avatar was
 * changed. showDiamondBuy and showCoinBuy record the currency, fill the labels with the balance
 * before and after or with the shortfall, and queue LoadAvatar so the next Update loads a preview
 * texture. onBuy offers a top-up when the balance is short, or a closet expansion paid in diamonds
 * when the avatar item count is at its maximum, or otherwise passes Yes to the stored callback;
 * onClose passes No. PreRequest must run first so the expansion has an ApiRequest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionTopBuyConfirmController : UnitBehaviour
{
#region define

	/// <summary>
	/// Only LoadAvatar does work in Update; ShowItem is set but not handled there.
	/// </summary>
	enum Subtask
	{
		Idle,
		ShowItem,
		LoadAvatar,
	};

#endregion

#region object

	public UILabel itemNameLabel;
	public UILabel actionLabel;
	public UILabel diamondLabel;
	public UITexture avatarTexture;
	public GameObject buyButtons;
	public GameObject startMissionButton;
	ScriptPopupButtonHandler callback;
	ApiRequest request;

#endregion

#region variable

	Subtask subtask;

	int itemID;
	/// <summary>
	/// Set by updateContent; decides whether onBuy goes ahead or offers a top-up.
	/// </summary>
	bool enoughCurrency;

	enum BuyItemProcess
	{
		None,
		Dia,
		Coin,
		Max
	}

	/// <summary>
	/// Chooses the diamond or coin shortfall wording and which top-up popup onBuy shows.
	/// </summary>
	BuyItemProcess buy_item_process = BuyItemProcess.None;

	GameObject popupInstance;
	GameObject popupExtInstance;
#endregion

#region public method

	private void SetBuyItemProcess(BuyItemProcess process)
	{
		// Max only marks the bound and is rejected.
		if(process < BuyItemProcess.Max)
		{
			buy_item_process = process;
		}
	}

	// 引き継ぎ
	private BuyItemProcess GetBuyItemProcess()
	{
		return (buy_item_process);
	}

    public void showDiamondBuy(string itemName, int before, int cost,int itemID, ScriptPopupButtonHandler callback)
    {
		buyButtons.SetActive(true);
		startMissionButton.SetActive(false);
		this.itemID = itemID;

		//ダイヤ足りない処理のため
		subtask = Subtask.ShowItem;
		// Must be set before updateContent, which reads it to word the shortfall.
		buy_item_process = BuyItemProcess.Dia;

		updateContent(itemName, "を購入しますか？", "ダイヤ", before, cost, itemID, callback);
		GetComponent<Popup3DAnimator>().showPopup(false, 0);
		
		//チュートリアル用え
		TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.launchBuyConfirmController.ToString());
	}

    public void showCoinBuy(string itemName, int before, int cost,int itemID, ScriptPopupButtonHandler callback)
    {
		buyButtons.SetActive(true);
		startMissionButton.SetActive(false);
		this.itemID = itemID;

		//ダイヤ足りない処理のため
		subtask = Subtask.ShowItem;
		buy_item_process = BuyItemProcess.Coin;

		updateContent(itemName, "を購入しますか？", "コイン", before, cost, itemID, callback);
		GetComponent<Popup3DAnimator>().showPopup(false, 0);
		
	}

	public void showEnd(ScriptPopupButtonHandler callback)
    {
		buyButtons.SetActive(false);
		startMissionButton.SetActive(true);
		// Leaves the item name, balance and texture from the previous show in place, and only
		// swaps the action text and the buttons.
		this.callback = callback;
		
		actionLabel.text = "に着替えました";
		GetComponent<Popup3DAnimator>().showPopup(false, 0);
	}

	//元の処理
	private void updateContent(string itemName, string action, string currency,
									int before, int cost, int itemID, ScriptPopupButtonHandler callback)
	{
		this.callback = callback;
		itemNameLabel.text = itemName;
		actionLabel.text = action;
		// e.g. before 100 and cost 30 shows 100⇒70; before 20 and cost 30 gives after -10, shown
		// as 10 short.
		int after = before - cost;
		enoughCurrency = after >= 0;
		if (enoughCurrency)
		{
			diamondLabel.text = string.Format("[000000]所持{0}：[e10065]{1}⇒{2}", currency, before, after);
		}
		else
		{
			if (buy_item_process == BuyItemProcess.Dia)
			{
				diamondLabel.text = string.Format("[000000]所持{0}：[e10065]{1}個[-][000000]足りません[-]",
															currency, -after);
			}
			else if (buy_item_process == BuyItemProcess.Coin)
			{
				diamondLabel.text = string.Format("[000000]所持{0}：[e10065]{1}枚[-][000000]足りません[-]",
															currency, -after);
			}
		}
		
		// Update picks this up on the next frame and starts loading the preview.
		subtask = Subtask.LoadAvatar;		// 現行
	}

	IEnumerator request_ItemPuton(ApiRequest.ReceiveEvent evt)
	{
		if (evt.Success)
		{
			subtask = Subtask.LoadAvatar;
		}
		// Unsubscribes itself, so it handles a single response.
		request.ResultReceived -= request_ItemPuton;
		yield break;
	}

	public void OnLoadTexture()
	{
		List<AvatarUtility.LoadItem> list = new List<AvatarUtility.LoadItem>();
		
		//仮実装
		string url = AvatarManager.GetSelfTmpImageUrl(SaveData.I.UserID, new int[]{itemID});
		list.Add(new AvatarUtility.LoadItem()
		{
			imageURL = url,
			texture = avatarTexture
		});
		UITexture[] texArray = {avatarTexture};
		
		// Loads the image into avatarTexture as a coroutine on this component.
		StartCoroutine(AvatarUtility.LoadImage(list, texArray));
	}

	public override void PreRequest(ApiRequest request)
	{
		this.request = request;
		base.PreRequest(request);
	}

#endregion

#region MonoBehaviour methods

	protected override void Update()
	{
		base.Update();

		switch(subtask)
		{
			case Subtask.Idle:
				break;

			case Subtask.LoadAvatar:
				OnLoadTexture();
				// Goes back to Idle so the texture loads once per show.
				subtask = Subtask.Idle;
				break;
		}
	}

#endregion

#region callback

	public void onBuy()
	{
		User me = UserManager.I.Me;

		//足りないない場合
		if (!enoughCurrency)
		{
			if (buy_item_process == BuyItemProcess.Dia)		// dia.
			{
				LimitPopupUtility.ShowNoneDiaPopup((btn) =>
				{
					// Yes on the shortage popup opens the diamond tab of the shop through the
					// Footer and hides this popup.
					if (btn == ScriptPopupButton.Yes)
					{
					    GameObject footer = GameObject.Find("Footer");
					    Footer foot = footer.GetComponent<Footer>();
						foot.OnShopButton(EShopCategory.Dia);
						GetComponent<Popup3DAnimator>().hidePopup();
					}
				}, 50);
			}
			else if (buy_item_process == BuyItemProcess.Coin)	// coin.
			{
				LimitPopupUtility.ShowNoneCoinPopup(50);
			}
		}
		else if (me.AvatarItemCount >= me.AvatarItemCountMax)
		{
			// Kept so the closet popup can be destroyed once the expansion popup replaces it.
			popupInstance = LimitPopupUtility.ShowNoneClosetPopup((btn) =>
			{
				if (btn == ScriptPopupButton.Yes)
				{
					// アイテム拡張
					var userParam = ShopManager.I.ClosetExtParam;
					popupExtInstance = PopupUtility.ShowClosetExtBuyItem(userParam.UseCount, userParam.EffectCount, OnClosetExtCallBack);
					Destroy(popupInstance);
				}
			}, UIUtility.GetMaxPanelDepth());
		}
		else
		{
			// Enough currency and closet room: Yes goes to the caller, and the callback is cleared
			// so it fires at most once.
			if (callback != null)
			{
				callback(ScriptPopupButton.Yes);
			}
			callback = null;
		}
		// This popup hides in every branch, whatever follow-up popup is shown.
		GetComponent<Popup3DAnimator>().hidePopup();
	}

	public void OnClosetExtCallBack(ScriptPopupButton popupBtn, int count)
	{
		// Any button but Yes, or a count of zero, just closes the expansion popup.
		if (popupBtn != ScriptPopupButton.Yes || count <= 0)
		{
			Destroy(popupExtInstance);
			return;
		}

		var userParam = ShopManager.I.ClosetExtParam;
		popupInstance = PopupUtility.ShowClosetMaxUpConfirm(count, userParam.UseCount, userParam.EffectCount, (btnType) =>
		{
			if (btnType == ScriptPopupButton.Yes)
			{
				OnItemExtBtnDelegate(Item.EItem.Avatar, count);
			}
		});

		Destroy(popupExtInstance);
	}

	private void OnItemExtBtnDelegate(Item.EItem type, int itemNum)
	{
		ShopManager.I.RequestUseDiaItem(request, itemNum, 3);
		// Subscribed after queuing and before sending, so ResponseUseItem sees the results of this
		// send.
		request.ResultReceived += ResponseUseItem;
		LoadingIconManager.I.ShowLoadingIconAnime();
		StartCoroutine(request.SendRequests());

		// Disabling the component stops its Update from running.
		enabled = false;
	}

	private IEnumerator ResponseUseItem(ApiRequest.ReceiveEvent evt)
	{
		// Unsubscribes first so later sends on the shared request no longer reach it.
		request.ResultReceived -= ResponseUseItem;

		foreach (ApiRequest.Response response in evt)
		{
			// The message appears only when a use_diamond response is present.
			if ((response.method == "/item/self/use_diamond"))
			{
				PopupUtility.ShowAutoPopup(" ", "クローゼットを拡張しました", 22, 70, null);
			}
		}
		yield break;
	}

	public void onClose()
	{
		if (callback != null)
		{
			// Closing reports No and clears the callback, so a later onBuy can't report Yes for
			// this show.
			callback(ScriptPopupButton.No);
		}
		GetComponent<Popup3DAnimator>().hidePopup();
		callback = null;
	}

#endregion
}
