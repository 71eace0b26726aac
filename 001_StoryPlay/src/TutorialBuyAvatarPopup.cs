/*
 * Tutorial popup for buying an avatar item, stepped through by Subtask in Update. Show fills the
 * labels, sends an item put-on request and opens the popup. A successful reply leads Update to
 * load the preview avatar. Update then waits until the popup's panel is inactive and reopens it in
 * its finished form, with the start mission button. OnBuy invokes the callback with Yes only in
 * that finished state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialBuyAvatarPopup : UnitBehaviour
{
	private ScriptPopupButtonHandler callback;

	public UILabel itemNameLabel;
	public UILabel actionLabel;
	public UILabel diamondLabel;
	public UITexture avatarTexture;
	public GameObject buyButtons;
	public GameObject startMissionButton;
	private ApiRequest request;
	private Popup3DAnimator popupAnim;

	private enum Subtask
	{
		Idle = 0,
		ShowItem,
		LoadAvatar,
		ShowAvatar,
		Finish,
	}

	private Subtask subtask;
	private int itemID;

	private bool enoughCurrency = false;

	protected override void Awake()
	{
		popupAnim = GetComponent<Popup3DAnimator>();
		base.Awake();
	}
	
	/// <summary>
	/// The item is put on as soon as the popup is shown, before any buy press.
	/// </summary>
	public void Show(string itemName, int before, int cost, int itemID, ApiRequest request, ScriptPopupButtonHandler callback)
	{
		buyButtons.SetActive(true);
		startMissionButton.SetActive(false);
		this.itemID = itemID;
		this.request = request;

		// アイテムは装着後、別のAPIが返ってこないとアバターが正常に描画されない
		subtask = Subtask.ShowItem;

		UpdateContent(itemName, "を購入しますか？", "ダイヤ", before, cost, itemID, callback);
		popupAnim.showPopup (false, 0);
	}
	
	private void ShowEnd()
	{
		buyButtons.SetActive(false);
		startMissionButton.SetActive(true);
		actionLabel.text =  "に着替えました";
		popupAnim.showPopup (false, 0);
	}
	
	private void UpdateContent(string itemName, string action, string currency, int before, int cost, int itemID, ScriptPopupButtonHandler callback)
	{
		this.callback = callback;
		
		itemNameLabel.text	= itemName;
		actionLabel.text	= action;
		// Example: before 100 and cost 30 show "100⇒70" with enoughCurrency true. A cost of 120
		// gives -20 and false. The bracketed codes are NGUI colour tags.
		var after = before - cost;
		enoughCurrency = after >= 0;
		diamondLabel.text   = string.Format("[000000]所持{0}：[e10065]{1}⇒{2}", currency, before, after);
		
		if (subtask == Subtask.ShowItem) {
			AvatarManager.RequestItemPuton(request, new int[]{itemID});
			// The handler is attached after the put-on call is queued and before SendRequests
			// starts the send.
			request.ResultReceived += Request_ItemPuton;
			StartCoroutine(request.SendRequests());
		} else {
		   subtask = Subtask.LoadAvatar;
		}
	}
	
	private IEnumerator Request_ItemPuton(ApiRequest.ReceiveEvent evt)
	{
		// On failure the handler stays attached, so the reply to the retry that the scene's error
		// popup offers still loads the avatar.
		if (evt.Success) {
			// A successful reply leads the next Update to load the avatar image.
			subtask = Subtask.LoadAvatar;
			request.ResultReceived -= Request_ItemPuton;
		}

		yield break;
	}
	
	private void OnLoadTexture()
	{
		// 光ってるとこ用のアバターをロード
		var loadItems = new List<AvatarUtility.LoadItem>();
		// The image URL is built for the current user wearing itemID and loaded into
		// avatarTexture.
		var url = AvatarManager.GetSelfTmpImageUrl(SaveData.I.UserID, new int[]{itemID});
		loadItems.Add(new AvatarUtility.LoadItem() {imageURL = url, texture = avatarTexture});
		
		var textures = new UITexture[]{avatarTexture};
		StartCoroutine(AvatarUtility.LoadImage(loadItems, textures, null, false));
	}

	/// <summary>
	/// Keeps the request the base class passes in, which Show later replaces with its own argument.
	/// </summary>
	public override void PreRequest(ApiRequest request)
	{
		this.request = request;

		base.PreRequest(request);
	}

	protected override void Update()
	{
		base.Update();
		
		switch (subtask)
		{
		// LoadAvatar lasts one frame; ShowAvatar then waits until the popup's panel is no longer
		// active before showing the end state.
		case Subtask.LoadAvatar:
			OnLoadTexture();
			subtask = Subtask.ShowAvatar;
			break;
		case Subtask.ShowAvatar:
			if (popupAnim.targetPanel.gameObject.activeSelf) {
				break;
			}
			ShowEnd();
			subtask = Subtask.Finish;
			break;
		}
	}

	/// <summary>
	/// Before Finish this only hides the popup, which can end the ShowAvatar wait; in Finish it
	/// also reports Yes.
	/// </summary>
	public void OnBuy()
	{
		if (subtask == Subtask.Finish && callback != null) {
			callback(ScriptPopupButton.Yes);
		}
		popupAnim.hidePopup (); 
	}
	
	public void OnClose()
	{
	}
}
