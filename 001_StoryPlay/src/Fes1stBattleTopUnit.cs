/*
 * Runs the top screen of a battle event. PreRequest queues requests on a shared ApiRequest for
 * chat points, items, a character comment and friend and rival user lists, and stores that request
 * for later reuse. When they complete, OnJsonParsed copies player, friend and rival values from
 * the user's dance status into static fields, and initTop draws labels, avatars and the stamina
 * gauge from them. Update then steps the fade, the header and footer animations and the main
 * animation. User-list results are parsed in ResultReceived handlers that rebuild the selection
 * popups. The refill methods resend the same request, and a set stamina starts the battle after
 * the gauge animation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Fes1stBattleTopUnit : AttachUnitBehaviour {

	/// <summary>
	/// The friend and rival lookups both post to this endpoint, so each result handler picks its
	/// response out of the batch by comparing the response method with this string.
	/// </summary>
	private const string API_NAME_BATTLE_API_GET_USER_LIST = "/volwakabayashi/dance/get_user_list";
	/// <summary>
	/// Sent from PreRequest with messageType as display_type. Its response also sets the character
	/// id that setTexture uses to build the icon path.
	/// </summary>
	private const string API_NAME_BATTLE_API_GET_CHARA_COMMENT = "/volwakabayashi/dance/get_chara_comment";

	public Header header;
	public Footer footer;

	/// <summary>
	/// Sent as an integer display_type, so BattleTop is 1 and BattleResult is 2.
	/// </summary>
	public enum MessageType {
		BattleTop = 1,
		BattleResult,
	}

	/// <summary>
	/// These fields are static, so they outlive this component and other classes can read them
	/// without a reference. OnJsonParsed overwrites them from the dance status each time it runs.
	/// </summary>
	public static int friendId = 0;
	public static int rivalId = 0;
	/// <summary>
	/// Drives the gauge in refreshStamina and the zero check in OnBattleStart.
	/// </summary>
	public static int stamina = 0;

	//test
	public static int chatPoints = 10000;
	public static string playerName = "user1";
	public static int playerCharm = 2000;
	public static int playerLove = 7777;
	public static string friendName = "user2";
	public static int friendCharm = 1000;
	public static int friendLove = 1000;
	public static string rivalName = "user3";
	public static int rivalLove = 8888;
	//end test

	private enum SubTask {
		/// <summary>
		/// Steps advanced by Update. WaitingForAPI holds until OnJsonParsed sets FadingIn. FadingIn
		/// waits for the fade and HeaderFooterAnimation waits for both bars. MainScreenAnimation
		/// plays once and moves to Idling. Only OnBattleStart enters PlayingStamina.
		/// </summary>
		WaitingForAPI,
		FadingIn,
		HeaderFooterAnimation,
		MainScreenAnimation,
		PlayingStamina,
		Idling,
	}

	/// <summary>
	/// Assigned by setStaminaAnimation just before it plays. Update polls it while in
	/// PlayingStamina.
	/// </summary>
	private Animation staminaAnimation;
	public Animation mainAnimation;
	public Transform selectFriendPopup;
	public Transform selectRivalPopup;
	public GameObject staminaDisplay;
	public GameObject confimVoiceAlbum;

	private enum BoyfriendSubtask {
		/// <summary>
		/// While in LoadingBundle, Update polls assetUtility for assetKey and calls setTexture when
		/// the bundle is ready.
		/// </summary>
		LoadingBundle,
		Done
	}

	public Popup3DAnimator noStaminaPopup;
	public Popup3DAnimator refillDiamondPopup;
	/// <summary>
	/// initTop writes indexes 0, 1 and 2, so at least three labels are needed: the diamond and item
	/// summary, the diamond count, and the item counts.
	/// </summary>
	public UILabel[] popupLabels;
	/// <summary>
	/// Index 0 is the mini refill and index 1 the max refill; initTop enables each only when its
	/// count is above zero.
	/// </summary>
	public UIButton[] itemUseButtons;
	/// <summary>
	/// Index 0 spends one diamond and index 1 spends two; initTop enables each only when Jewel
	/// covers that many.
	/// </summary>
	public UIButton[] diaUseButtons;
	public AvatarIconController selfAvatar;
	public AvatarIconController friendAvatar;
	public AvatarIconController rivalAvatar;
	public UILabel friendPopupRivalName;
	public UILabel friendPopupRivalLoveness;
	public AvatarIconController friendPopupRivalAvatar;

	/// <summary>
	/// Holds the latest auto popup or yes/no popup so CreatePopUp and the shop callback can destroy
	/// it.
	/// </summary>
	private GameObject popupInstance;

	/// <summary>
	/// Set in PreRequest. The refill and load-more methods add to this same object and send it
	/// again, so they need PreRequest to have run first.
	/// </summary>
	private ApiRequest apiRequest;
	private SubTask subtask = SubTask.WaitingForAPI;
	/// <summary>
	/// False until the first OnJsonParsed, which fades in and then sets it. Later parses skip the
	/// fade and fire OnEndDialogEvent instead.
	/// </summary>
	private bool skipFade = false;

	/// <summary>
	/// Request body for the use_diamond endpoint: count is the number of diamonds to spend and
	/// usage is fixed at 2, on top of the SnsId fields.
	/// </summary>
	private class UseDiamondParam : SnsId
	{
		public int count;
		public int usage;
		public UseDiamondParam (int count)
		{
			this.usage = 2;
			this.count = count;
		}
	}

	/// フレンド選択リスト
	private GameObject friendEntry;
	/// <summary>
	/// The index matches selectedOrder and the case numbers in FriendSort. OnChangeSort shows the
	/// chosen entry on the collapsed pulldown label.
	/// </summary>
	private readonly string[] ORDER_STRINGS = new string[]{ "魅力が高い順", "お礼をあげられる順", "応援してもらった順", "応援を求められた順", "ラブ度が高い順" };
	/// フレンドの現在の並び順
	private int selectedOrder;
	/// <summary>
	/// LoadFriends replaces this with a new empty list, FriendLoadFromJson fills it, and
	/// friendLoadList builds one entry per item.
	/// </summary>
	private List<BattleSupporter> friends;
	[SerializeField]
	private GameObject friendPopup;
	[SerializeField]
	private GameObject collapsed;
	[SerializeField]
	private GameObject expanded;

	/// ライバル選択リスト
	private GameObject rivalEntry;
	private List<BattleSupporter> rivals;
	/// <summary>
	/// Set when a rival request is queued and cleared when its result arrives. While it is set,
	/// LoadRivals does nothing, so repeated taps queue no second rival request.
	/// </summary>
	private bool connecting;

	/// 彼氏選択テロップ
	[SerializeField]
	private UILabel label;

	/// T版実装はまだよくわからないのでテクスチャを使って実装
	[SerializeField]
	private UITexture texture;

	/// <summary>
	/// Starts as Done, so Update polls no bundle until loadAssetBundle switches it.
	/// </summary>
	private BoyfriendSubtask boyfriendSubtask = BoyfriendSubtask.Done;
	[SerializeField]
	private MessageType messageType;

	private string message;
	private AssetUtility assetUtility;
	private string assetKey;

	public delegate void OnEndDialogDelegate();
	/// <summary>
	/// The refill methods assign CreatePopUp here with = rather than +=, and CreatePopUp clears it,
	/// so each refill shows at most one confirmation through this event.
	/// </summary>
	public event OnEndDialogDelegate OnEndDialogEvent;

	/// <summary>
	/// Finds the header and footer, and hooks the two selection grids. The friend grid sorts with
	/// FriendSort, and both grids refresh their panel and scroll to the top after each reposition.
	/// Each template entry is detached from its grid and hidden. That way the child-clearing loops
	/// in friendLoadList and loadRivalList never destroy it and the grid never lays it out; it is
	/// only cloned.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		subtask = SubTask.WaitingForAPI;

		getGameObjectInstance ();

		selectedOrder = 0;

		// 選択リスト系UI
		UIGrid friendGrid = transform.Find("SelectFriendPopup/ScrollPanel/Grid").GetComponent<UIGrid>();
		friendGrid.onReposition += ResetFriendCollider;
		friendGrid.onCustomSort += FriendSort;
		friendGrid.sorting = UIGrid.Sorting.Custom;
		
		friendEntry = friendGrid.transform.Find("FriendEntry").gameObject;
		// Detaching must happen before the clear loops run, or the template would be destroyed
		// with the other grid children.
		friendEntry.transform.parent = null;
		friendEntry.SetActive(false);

		UIGrid rivalGrid = transform.Find("SelectRivalPopup/ScrollPanel/Grid").GetComponent<UIGrid>();
		rivalGrid.onReposition += ResetRivalCollider;
		
		rivalEntry = rivalGrid.transform.Find("RivalEntry").gameObject;
		rivalEntry.transform.parent = null;
		rivalEntry.SetActive(false);
	}

	protected override void Start() {
		subtask = SubTask.WaitingForAPI;

		// Clears friend and rival id arrays left from an earlier visit before the new lists
		// arrive.
		Fes1stBattleDataManager.I.Friends = Fes1stBattleDataManager.I.Rivals = null;

		selectRivalPopup.gameObject.SetActive (true);

		selectFriendPopup.gameObject.SetActive (true);

		base.Start ();

		header.SetHelpUrl(WebViewConfig.WEBVIEW_LESSON_TOP);

		// The order pulldown starts collapsed; OnOpenPullDown and OnClosePullDown toggle it
		// afterwards.
		expanded.SetActive(false);
	}

	private void getGameObjectInstance() {
		header = GameObject.Find ("Header").GetComponent<Header> ();
		footer = GameObject.Find ("Footer").GetComponent<Footer> ();
	}

	/// <summary>
	/// Clears the id arrays again so no later screen sees this screen's lists.
	/// </summary>
	protected override void OnDestroy ()
	{
		base.OnDestroy();

		Fes1stBattleDataManager.I.Friends = null;
		Fes1stBattleDataManager.I.Rivals = null;
	}

	/// <summary>
	/// Stores the request first, because LoadFriends and LoadRivals add to the apiRequest field
	/// rather than to the parameter. Unless DontUseBattleAPI is set, the batch carries chat_point,
	/// the item list, the character comment and two user-list requests, one for friends and one for
	/// rivals.
	/// </summary>
	public override void PreRequest (ApiRequest request)
	{
		apiRequest = request;

		this.AddPreRequest(request, "/user/character/chat_point", new SnsId(), response =>
		{
				UserStatusManager.I.SetChatPoint(response.data);
		});

		this.AddPreRequest(request, "/item/self/get_list", null, response => {
			UserItemsManager.I.SetItemsData (response.data);
		});

		this.AddPreRequest(request, API_NAME_BATTLE_API_GET_CHARA_COMMENT, new Dictionary<object, object>() { { "display_type", (int)messageType } }, response=>{
			Fes1stBattleDataManager.I.SetCharaComment(response.data);
			// int.Parse on the ToString form accepts the id whether the JSON holds it as a number
			// or as a numeric string; other text throws.
			int characterId = int.Parse(response.data["m_chara_id"].ToString());
			Fes1stCharactorManager.I.SetCharacterId(characterId);
		});

		LoadFriends ();
		LoadRivals ();

		base.PreRequest (request);

	}

	/// <summary>
	/// The comment label and the character texture are set before the user data is drawn.
	/// </summary>
	public override void OnAttachRequestCompleted() {
		updateBoyFriendValues();
		OnJsonParsed();
	}

	private void OnJsonParsed() {
		// If the item list has not reached UserItemsManager, nothing is drawn and subtask stays in
		// WaitingForAPI.
		if(UserItemsManager.I.items == null) {
			return;
		}

		User me = UserManager.I.Me;
		UserStatus userStatus = UserStatusManager.I.GetUserStatus(me.Id);

		playerName = me.FirstName;
		playerLove = me.Loveness;
		playerCharm = me.Charm;

		// Supporter and Rival are read with no null check, so both must already be set in the
		// dance status. friendLoadList and loadRivalList set them from the first entry of each
		// list.
		User friendUser = userStatus.danceStatus.Supporter;
		friendId = friendUser.Id;
		friendName = friendUser.FirstName;
		friendLove = friendUser.Loveness;
		friendCharm = friendUser.Charm;

		User rivalUser = userStatus.danceStatus.Rival;
		rivalId = rivalUser.Id;
		rivalName = rivalUser.FirstName;
		rivalLove = rivalUser.Loveness;

		chatPoints = userStatus.danceStatus.ChatPoint;
		stamina = userStatus.danceStatus.Vitality;

		// Draws the screen before the fade starts, so it is filled before it becomes visible.
		initTop();

		if(!skipFade) {
			FadeController.FadeIn(0.3f);
			subtask = SubTask.FadingIn;
			skipFade = true;
		}
		else {
			if(OnEndDialogEvent != null) {
				OnEndDialogEvent();
			}
		}
	}

	/// <summary>
	/// Adds a one-diamond use_diamond request to the shared batch and sends it; its own callback
	/// also shows the popup. Because CreatePopUp destroys any earlier popupInstance, a second call
	/// replaces that popup rather than stacking a new one.
	/// </summary>
	public void staminaRefill_Diamond_1() {
		this.AddPreRequest(apiRequest,
			"/item/self/use_diamond",
			new UseDiamondParam(1),
			responce=>{
			CreatePopUp();
		});
		StartCoroutine(apiRequest.SendRequests());
		OnEndDialogEvent = CreatePopUp;
	}

	/// <summary>
	/// Spends two diamonds. The callback is empty, so the confirmation appears only when
	/// OnJsonParsed later fires OnEndDialogEvent.
	/// </summary>
	public void staminaRefill_Diamond_2() {
		this.AddPreRequest (apiRequest, "/item/self/use_diamond",
			new UseDiamondParam(2),
			responce=>{
		});
		StartCoroutine(apiRequest.SendRequests());
		OnEndDialogEvent = CreatePopUp;
	}

	/// <summary>
	/// UserItemsManager adds its own item-use request to the shared batch. The confirmation comes
	/// through OnEndDialogEvent.
	/// </summary>
	public void staminaRefill_Item_Mini() {
		UserItemsManager.I.UseRefillStaminaMini(apiRequest);

		StartCoroutine(apiRequest.SendRequests());
		OnEndDialogEvent = CreatePopUp;
	}

	public void staminaRefill_Item_Max() {
		UserItemsManager.I.UseRefillStaminaMax(apiRequest);

		StartCoroutine(apiRequest.SendRequests());
		OnEndDialogEvent = CreatePopUp;
	}

	protected override void Update ()
	{
		// Each waiting case returns early, so the state changes only on the frame its wait ends.
		switch(subtask) {
			case SubTask.FadingIn:
				if(FadeController.IsExecFade()) {
					return;
				}

				StartHeaderAnime();
				StartFooterAnime();

				TutorialEngine.FireEvent (TutorialConfig.ETutorialMessage.lessonTop.ToString ());

				subtask = SubTask.HeaderFooterAnimation;

				break;

			case SubTask.HeaderFooterAnimation:
				if(IsExecHeaderAnime() || IsExecFooterAnime()) {
					return;
				}

				subtask = SubTask.MainScreenAnimation;
				break;

			case SubTask.MainScreenAnimation:
				mainAnimation.Play ();
				// Speed is set after Play so the clip runs forward at normal speed whatever speed
				// was set before.
				mainAnimation [mainAnimation.clip.name].speed = 1.0f;

				subtask = SubTask.Idling;
				break;

			case SubTask.PlayingStamina:
				if (staminaAnimation.isPlaying) {
					return;
				} else {
					// Switching to Idling before the scene load keeps the next frame from starting
					// the load again.
					subtask = SubTask.Idling;
					GameSceneController.loadFes1stBattleMainScene();
				}
				break;

		}
		// setTexture sets Done again, which ends this polling.
		if (boyfriendSubtask != BoyfriendSubtask.LoadingBundle) {
			return;
		}
		if(assetUtility.IsDone(assetKey)) {
			setTexture();
		}

		base.Update ();
	}

	/// <summary>
	/// The rival summary in the friend popup comes from the static rival fields, i.e. from the last
	/// OnJsonParsed.
	/// </summary>
	public void OnSelectFriendShow() {
		selectFriendPopup.GetComponent<Popup3DAnimator>().showPopup(false);

		friendPopupRivalName.text = rivalName;
		friendPopupRivalLoveness.text = string.Format("ラブ度:{0}", rivalLove);
		friendPopupRivalAvatar.load(rivalId);
	}
	public void OnSelectRivalShow() {
		selectRivalPopup.GetComponent<Popup3DAnimator>().showPopup(false);
	}

	public void OnSelectFriendHide() {
		selectFriendPopup.GetComponent<Popup3DAnimator>().hidePopup();
	}
	public void OnFriendSelected()
	{
		// Redraws the top screen from the static fields, then closes the popup.
		initTop();
		OnSelectFriendHide();
	}

	public void OnSelectRivalHide() {
		selectRivalPopup.GetComponent<Popup3DAnimator>().hidePopup();
	}

	public void OnRivalSelect()
	{
		initTop();
		OnSelectRivalHide();
	}

	/// <summary>
	/// With zero stamina this opens the no-stamina popup. Otherwise it clears the persisted battle
	/// key and the manager's bonus, data and status so the battle starts fresh, then plays the
	/// gauge segment. Update loads the main scene when that animation ends.
	/// </summary>
	public void OnBattleStart() {
		if (stamina == 0) {
			noStaminaPopup.showPopup(false);
		} else {	// 体力残あり
			PermanentMemory.Singleton().Clear(Fes1stBattleDataManager.KEY_NAME);
			Fes1stBattleDataManager.I.BounsData.Clear();
			Fes1stBattleDataManager.I.Data.Clear();
			Fes1stBattleDataManager.I.Status.Clear();
			setStaminaAnimation();
			staminaAnimation.Play();
			subtask = SubTask.PlayingStamina;
		}
	}

	/// <summary>
	/// GameObject.Find searches the whole scene by hierarchy path and does not return inactive
	/// objects, so each target label must be active when this runs.
	/// </summary>
	private void setUILabelText(string objectName, string text) {
		GameObject obj = GameObject.Find(objectName);
		Utility.ASSERT_MESS(obj != null, "Invalid objectName");
		UILabel label = obj.GetComponent<UILabel> ();
		Utility.ASSERT_MESS(label != null, objectName + " does not have a UILabel component");
		label.text = text;
	}

	/// <summary>
	/// Transform.Find searches only below root by relative path and also finds inactive children.
	/// </summary>
	private void setUILabelText(GameObject root, string objectName, string text) {
		GameObject obj = root.transform.Find(objectName).gameObject;
		Utility.ASSERT_MESS(obj != null, "Invalid objectName");
		UILabel label = obj.GetComponent<UILabel> ();
		Utility.ASSERT_MESS(label != null, objectName + " does not have a UILabel component");
		label.text = text;
	}

	/// <summary>
	/// Redraws the whole top screen from UserManager, UserItemsManager and the static fields: popup
	/// texts, refill button states, labels, avatars and the stamina gauge.
	/// </summary>
	public void initTop() {
		//ポップアップテキスト
		string popupText = string.Format("[000000]ダイヤ１個で２回分回復できます\n所持ダイヤ：[e10065]{0}個[000000]\n所持体力アイテム：[e10065]{1}個[000000]", UserManager.I.Me.Jewel ,UserItemsManager.I.RefillTotalCount);
		popupLabels[0].text = popupText;
		popupText = string.Format("[000000]ダイヤ所持：[e10065]{0}個[000000]", UserManager.I.Me.Jewel);
		popupLabels[1].text = popupText;
		// Example: with Jewel 1, only the one-diamond button is enabled; with Jewel 2 or more,
		// both are.
		diaUseButtons[0].isEnabled = UserManager.I.Me.Jewel >= 1;
		diaUseButtons[1].isEnabled = UserManager.I.Me.Jewel >= 2;

		int miniCount = UserItemsManager.I.RefillMiniCount;
		int maxCount = UserItemsManager.I.RefillMaxCount;
		popupText = string.Format("[000000]体力回復mini（１回分回復）\n所持：[e10065]{0}個[000000]\n体力回復max（全回復）\n所持：[e10065]{1}個[000000]",miniCount, maxCount);
		popupLabels[2].text = popupText;
		itemUseButtons [0].isEnabled = miniCount > 0;
		itemUseButtons [1].isEnabled = maxCount > 0;

		//画面上部右の現在のチャットポイント数表示
		setUILabelText("ChatPoints/Label", chatPoints.ToString() + "pt");

		//左上の自分情報
		setUILabelText("AvatarBlock/SelfAvatar/Name/Label", playerName);
		// Total appeal adds the friend's charm to the player's. With 2000 and 1000 this shows
		// 3000, and the next label shows "(2000+1000)".
		setUILabelText("AvatarBlock/SelfInfo/Appeal_0", (playerCharm+friendCharm).ToString());
		setUILabelText("AvatarBlock/SelfInfo/Appeal_1", "(" +playerCharm.ToString() +"+"+ friendCharm.ToString()+")");
		setUILabelText("AvatarBlock/SelfInfo/Love", playerLove.ToString());

		//右上の通信で取ってきたフレンド情報
		setUILabelText("AvatarBlock/ChangeFriendButton/FriendAvatar/Name/Label", friendName);

		setUILabelText("AvatarBlock/ChangeRivalButton/RivalAvatar/Name/Label", rivalName);
		setUILabelText("AvatarBlock/RivalInfo/Love", rivalLove.ToString());

		selfAvatar.load();

		Texture2D friendTexture = Fes1stBattleDataManager.I.FriendTexture;
		// A Texture2D tests false when it is null or destroyed. In that case the avatar is loaded
		// by id rather than taken from the cached texture.
		if (friendTexture)
		{
			friendAvatar.set(friendTexture);
		}
		else
		{
			friendAvatar.load(friendId);
		}

		Texture2D rivalTexture = Fes1stBattleDataManager.I.RivalTexture;
		if (rivalTexture)
		{
			rivalAvatar.set(rivalTexture);
		}
		else
		{
			rivalAvatar.load(rivalId);
		}

		refreshStamina();
	}

	private void refreshStamina() {
		// Segment i is shown when stamina is at least i. Stamina 3 shows Lvl1 to Lvl3 and hides
		// Lvl4 and Lvl5; 0 hides all five, and 7 shows all five.
		for (int i = 1; i <= 5; i++) {
			string name = "Lvl" + i.ToString();
			GameObject lvl = staminaDisplay.transform.Find(name).gameObject;
			if(stamina >= i) {
				lvl.SetActive(true);
			}
			else {
				lvl.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Picks the gauge segment named after the current stamina (for example Lvl3 when stamina is 3)
	/// to play its animation; stamina above 5 uses Lvl5. This needs stamina to be at least 1.
	/// </summary>
	private void setStaminaAnimation() {
		staminaAnimation = staminaDisplay.transform.Find ("Lvl" + Mathf.Min(stamina, GameConfig.STAMINA_MAX).ToString ()).animation;  
	}

	/// <summary>
	/// Replaces any open popup with the recovery message. It clears OnEndDialogEvent so a later
	/// parse with no refill shows nothing.
	/// </summary>
	public void CreatePopUp() {
		if (popupInstance != null) {
			Destroy (popupInstance);
		}
		string message = string.Format("[000000]体力を回復しました！[-]");
		popupInstance = PopupUtility.ShowAutoPopup(" ", message, 18, 70, null);

		OnEndDialogEvent = null;
	}

	/// <summary>
	/// Fades out to MyPage and resets the battle manager's overrides.
	/// </summary>
	public void onBack(){
		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.MyPage, 0.3f, true);
		Fes1stBattleDataManager.I.ResetOverrides();
	}

	/// <summary>
	/// With any diamonds, the refill popup opens. Otherwise a yes/no popup offers the shop: Yes
	/// opens its diamond category and then destroys the yes/no popup.
	/// </summary>
	public void checkHaveDiamond() {
		if (UserManager.I.Me.Jewel > 0) {
			refillDiamondPopup.showPopup(false);
		} else {
			popupInstance = PopupUtility.ShowNegativeMiddleYesNoPopup("toShopPopup", "ダイヤが不足しています", "今すぐショップでダイヤを購入しますか？", (btn) => {
				if (btn == ScriptPopupButton.Yes) {
					GameObject footerObj = GameObject.Find ("Footer");
					Footer footer = footerObj.GetComponent<Footer> ();
					footer.OnShopButton (EShopCategory.Dia, null, null);
					if (popupInstance != null) {
						Destroy (popupInstance);
					}
				}
			});
		}
	}

	/// <summary>
	/// 友達リストを表示する
	/// </summary>
	private void friendLoadList() {
		GameObject gridObject = selectFriendPopup.Find("ScrollPanel/Grid").gameObject;
		// The back-to-top button is detached before the clear loops and put back after the new
		// entries, so it is the one non-entry child that survives. FriendSort then places it after
		// every entry.
		Transform topButton = gridObject.transform.Find("BackToTopButton");
		topButton.parent = null;

		// 全部消したら掃除
		List<GameObject> list = new List<GameObject>();
		// Children are collected into a list first, because reparenting changes the child
		// collection that the loop is walking.
		foreach(Transform tf in gridObject.transform) {
			list.Add(tf.gameObject);
		}
		foreach(GameObject obj in list) {
			// Destroy runs at the end of the frame, so the object is detached first; otherwise it
			// would still count as a grid child during Reposition.
			obj.transform.parent = null;
			GameObject.Destroy(obj);
		}

		foreach(BattleSupporter item in friends) {
			GameObject obj = (GameObject)Instantiate(friendEntry);
			Fes1stFriendEntry entry = obj.GetComponent<Fes1stFriendEntry>();

			obj.SetActive(true);
			obj.transform.parent = gridObject.transform;
			// Reparenting can change the local scale, so it is reset to one.
			obj.transform.localScale = Vector3.one;

			entry.friendID = item.Id;
			entry.name = item.FirstName + "さん";		// 仕様書の 2.1(1)
			entry.appeal = item.Charm;
			entry.love = item.Loveness;
			entry.gotSupportCount = item.SupportReceiveTime;		// 受けた応援
			entry.supportRequestedCount = item.SupportGiveTime;	//あげた応援
			entry.isFriend = item.IsFriend;
			entry.coinPresent = item.Present;
			entry.battleTop = this;
			entry.icon.load(item.Id);	// エントリーアイコン読み込み開始
			entry.FriendIconUpdate();
		}

		topButton.parent = gridObject.transform;
		gridObject.GetComponent<UIGrid>().Reposition();

		//選んだプレイヤーを次調査データに格納
		UserStatus userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
		// If the list is empty, the child at index 0 is the button, which has no
		// Fes1stFriendEntry; the supporter is then left as it was.
		Fes1stFriendEntry firstEntry = gridObject.transform.GetChild (0).GetComponent<Fes1stFriendEntry>();
		if (firstEntry != null) {
			int friendID = firstEntry.friendID;
			userStatus.danceStatus.Supporter = friends.Find (f => f.Id == friendID);
		}
	}

	/// <summary>
	/// Sorts in descending order of the chosen key, and transforms with no friend entry go last.
	/// Example for order 0: a has appeal 1000 and b has 2000, so 2000 - 1000 = 1 000 is positive
	/// and a goes after b, putting the higher appeal first.
	/// </summary>
	private int FriendSort(Transform a, Transform b) {
		Fes1stFriendEntry af = a.GetComponent<Fes1stFriendEntry>();
		Fes1stFriendEntry bf = b.GetComponent<Fes1stFriendEntry>();

		if(af == null) return 1;
		if(bf == null) return -1;

		switch(selectedOrder) {
		case 0:		//おすすめ
			return bf.appeal - af.appeal;
		case 1:		//渡せる場合
			return (bf.coinPresent + bf.chatPointPresent) - (af.coinPresent + af.chatPointPresent);
		case 2:		//受けた応援
			return bf.gotSupportCount - af.gotSupportCount;
		case 3:		//あげた応援
			return bf.supportRequestedCount - af.supportRequestedCount;
		case 4:		//ラブ
			return bf.love - af.love;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Called by the grid after each reposition. Marking every widget as changed and refreshing the
	/// panel redraws the entries at their new positions; the scroll then goes back to the top.
	/// </summary>
	private void ResetFriendCollider() {
		UIPanel panel = selectFriendPopup.Find("ScrollPanel").GetComponent<UIPanel>();
		foreach(UIWidget widget in panel.widgets) {
			widget.MarkAsChanged();
		}
		panel.Refresh();

		OnBackToTopFriend();
	}

	private void ResetRivalCollider() {
		UIPanel panel = selectRivalPopup.Find("ScrollPanel").GetComponent<UIPanel>();
		foreach(UIWidget widget in panel.widgets) {
			widget.MarkAsChanged();
		}
		panel.Refresh();

		OnBackToTopRival();
	}

	public void OnBackToTopFriend() {
		UIScrollView scroll = selectFriendPopup.Find("ScrollPanel").GetComponent<UIScrollView>();
		scroll.ResetPosition();
	}

	public void OnBackToTopRival() {
		UIScrollView scroll = selectRivalPopup.Find("ScrollPanel").GetComponent<UIScrollView>();
		scroll.ResetPosition();
	}

	/// <summary>
	/// 追加読み込みボタン
	/// </summary>
	public void OnLoadMoreFriends() {
		// LoadFriends replaces the friends list, so the result rebuilds the popup from the new
		// response.
		LoadFriends();
		StartCoroutine(apiRequest.SendRequests());
	}

	private void LoadFriends() {
		friends = new List<BattleSupporter>();
		if(!Fes1stBattleDataManager.I.DontUseBattleAPI) {
			this.AddPreRequest(apiRequest, API_NAME_BATTLE_API_GET_USER_LIST, Fes1stBattleDataManager.UserListParam.Create(), response => {
				// データの保存はレスポンスハンドラでやる
			});
			// Removing the handler before adding it keeps exactly one subscription, even if
			// LoadFriends runs again before a result arrives.
			apiRequest.ResultReceived -= request_FriendResultReceived;
			apiRequest.ResultReceived += request_FriendResultReceived;
		}
	}

	/// <summary>
	/// プルダウンで並び順が変更された時のイベントハンドラ
	/// </summary>
	public void OnChangeSort(GameObject obj) {
		// The order index is the last character of the clicked object's name, so Option_3 gives 3.
		// That character must be a digit from 0 to 4 to parse and to index ORDER_STRINGS.
		selectedOrder = int.Parse(obj.name.Substring(obj.name.Length - 1, 1));
		// Repositioning runs FriendSort again with the new order.
		friendPopup.transform.Find("ScrollPanel/Grid").GetComponent<UIGrid>().Reposition();
		friendPopup.transform.Find("OrderSelect/Collapsed/Label").GetComponent<UILabel>().text = ORDER_STRINGS[selectedOrder];
		OnClosePullDown();
	}

	/// <summary>
	/// プルダウンを開く
	/// </summary>
	public void OnOpenPullDown() {
		// The selected option is shown in this pink and the other four in black.
		Color e = new Color(0.886f, 0.0f, 0.396f);
		string title = "OrderSelect/Expanded/Option_";
		for(int i = 0; i < 5; i++) {
			string s = title + i.ToString();
			friendPopup.transform.Find(s).GetComponent<UILabel>().color = (selectedOrder == i) ? e : Color.black;
		}
		collapsed.SetActive(false);
		expanded.SetActive(true);
	}

	/// <summary>
	/// プルダウンを閉じる
	/// </summary>
	public void OnClosePullDown() {
		collapsed.SetActive(true);
		expanded.SetActive(false);
	}

	private IEnumerator request_FriendResultReceived(ApiRequest.ReceiveEvent evt) {
		// The handler unsubscribes first, so it handles only the batch it was registered for.
		// After a failure it does nothing further.
		apiRequest.ResultReceived -= request_FriendResultReceived;
		if(!evt.Success) {
			// すでにエラーポップアップは表示されているので何もしない
			yield break;
		}

		foreach(ApiRequest.Response response in evt) {
			if(!API_NAME_BATTLE_API_GET_USER_LIST.Equals(response.method)) continue;

			LitJson.JsonData data = response.data;
			// A nonzero result or a missing supporter_list raises the assert. When the list is
			// found, TryGetValue replaces data with it.
			if((int)data["result"] != 0 || !data.TryGetValue("supporter_list", out data)) {
				Utility.ASSERT_MESS(false, data["error_msg"].ToString());
				break;
			}

			FriendLoadFromJson(data);

			break;
		}
	}

	/// <summary>
	/// An array is parsed into BattleSupporter objects, added to friends, and published as an id
	/// array. Any other type is asserted to be None and clears the published ids. In both cases the
	/// popup list is rebuilt.
	/// </summary>
	private void FriendLoadFromJson(LitJson.JsonData data) {
		if(data.GetJsonType() == LitJson.JsonType.Array) {
			foreach(LitJson.JsonData supporter in data) {
				BattleSupporter battleSupporter = new BattleSupporter();
				battleSupporter.Id = int.Parse(supporter["sns_id"].ToString());
				battleSupporter.FirstName = supporter["first_name"].ToString();
				battleSupporter.LastName = supporter["last_name"].ToString();
				battleSupporter.Charm = int.Parse(supporter["charm"].ToString());
				battleSupporter.Loveness = int.Parse(supporter["loveness"].ToString());
				battleSupporter.TotalLoveness = int.Parse(supporter["total_loveness"].ToString());
				// support_me_count becomes SupportGiveTime and support_you_count becomes
				// SupportReceiveTime; friendLoadList passes these on as supportRequestedCount and
				// gotSupportCount.
				battleSupporter.SupportGiveTime = int.Parse(supporter["support_me_count"].ToString());
				battleSupporter.SupportReceiveTime = int.Parse(supporter["support_you_count"].ToString());
				LitJson.JsonData present;
				if(supporter.TryGetValue("present", out present)) {
					battleSupporter.Present = int.Parse(present.ToString());
				}
				else {
					battleSupporter.Present = UnityEngine.Random.Range(0, 100);
				}
				// Only a mate_flag of exactly 1 marks the user as a friend.
				battleSupporter.IsFriend = int.Parse(supporter["mate_flag"].ToString()) == 1;
				friends.Add(battleSupporter);
			}
			Fes1stBattleDataManager.I.Friends = friends.ConvertAll<int>(user => user.Id).ToArray();
		}
		else {
			Utility.ASSERT(data.GetJsonType() == LitJson.JsonType.None);
			Fes1stBattleDataManager.I.Friends = null;
		}

		// 個々で下のリストを作る
		friendLoadList();
	}

	/// <summary>
	/// ライバルリストを表示する
	/// </summary>
	private void loadRivalList() {
		// Clears and rebuilds the rival grid in the same way friendLoadList does for friends, then
		// takes the first rival entry as the current rival.
		GameObject gridObject = selectRivalPopup.Find("ScrollPanel/Grid").gameObject;
		Transform topButton = gridObject.transform.Find("BackToTopButton");
		topButton.parent = null;
		
		// 全部消したら掃除
		List<GameObject> list = new List<GameObject>();
		foreach(Transform tf in gridObject.transform) {
			list.Add(tf.gameObject);
		}
		foreach(GameObject obj in list) {
			obj.transform.parent = null;
			GameObject.Destroy(obj);
		}
		
		foreach(BattleSupporter item in rivals) {
			GameObject obj = (GameObject)Instantiate(rivalEntry);
			Fes1stRivalEntry entry = obj.GetComponent<Fes1stRivalEntry>();
			
			obj.SetActive(true);
			obj.transform.parent = gridObject.transform;
			obj.transform.localScale = Vector3.one;
			entry.rivalID = item.Id;
			entry.name = item.FirstName + "さん";		// 仕様書の 2.1(1)
			entry.love = item.Loveness;
			entry.battleTop = this;
			entry.icon.load(item.Id);		// エントリーアイコン読み込み開始
		}
		
		topButton.parent = gridObject.transform;

		// Marks the reattached button as changed and puts its label back at its local origin
		// before the grid lays out.
		topButton.GetComponent<UIWidget>().MarkAsChanged();
		topButton.Find("Label").transform.localPosition = new Vector3(0, 0, 0);
		gridObject.GetComponent<UIGrid>().Reposition();
		
		//選んだプレイヤーを次調査データに格納
		UserStatus userStatus = UserStatusManager.I.GetUserStatus(SaveData.I.UserID);
		// With no rivals, index 0 is the button, so the rival is left unchanged.
		Fes1stRivalEntry firstEntry = gridObject.transform.GetChild (0).GetComponent<Fes1stRivalEntry>();
		if (firstEntry != null) {
			int rivalID = firstEntry.rivalID;
			userStatus.danceStatus.Rival = rivals.Find (f => f.Id == rivalID);
		}
	}

	/// <summary>
	/// 追加読み込みボタン
	/// </summary>
	public void OnLoadMoreRivals() {
		LoadRivals();
		StartCoroutine(apiRequest.SendRequests());
	}

	private void LoadRivals() {
		// Skips everything, including the list reset, while a rival request is still pending.
		if(connecting) return;
		
		rivals = new List<BattleSupporter>();
		if(!Fes1stBattleDataManager.I.DontUseBattleAPI) {
			this.AddPreRequest(apiRequest, API_NAME_BATTLE_API_GET_USER_LIST, Fes1stBattleDataManager.UserListParam.Create(), response => {
				// データの保存はレスポンスハンドラでやる
			});
			apiRequest.ResultReceived -= request_RivalResultReceived;
			apiRequest.ResultReceived += request_RivalResultReceived;
			connecting = true;
		}
	}
	
	private IEnumerator request_RivalResultReceived(ApiRequest.ReceiveEvent evt) {
		apiRequest.ResultReceived -= request_RivalResultReceived;
		// connecting is cleared even after a failure, so the load-more button works again.
		connecting = false;
		if(!evt.Success) {
			// すでにエラーポップアップは表示されているので何もしない
			yield break;
		}
		
		foreach(ApiRequest.Response response in evt) {
			if(!API_NAME_BATTLE_API_GET_USER_LIST.Equals(response.method)) continue;
			
			LitJson.JsonData data = response.data;
			if((int)data["result"] != 0) {
				Utility.ASSERT_MESS(false, data["error_msg"].ToString());
				break;
			}
			
			data.TryGetValue("rival_list", out data);
			// If rival_list is missing, an empty JsonData takes the place of null. Its type is
			// None, so RivalLoadFromJson clears the published rival ids.
			RivalLoadFromJson(data ?? new LitJson.JsonData());

			break;
		}
	}

	/// <summary>
	/// Reads only the id, first name and loveness of each rival, which is all loadRivalList uses.
	/// </summary>
	private void RivalLoadFromJson(LitJson.JsonData data) {
		if(data.GetJsonType() == LitJson.JsonType.Array) {
			foreach(LitJson.JsonData rival in data) {
				BattleSupporter battleRival = new BattleSupporter();
				battleRival.Id = int.Parse(rival["sns_id"].ToString());
				battleRival.FirstName = rival["first_name"].ToString();
				battleRival.Loveness = int.Parse(rival["loveness"].ToString());
				rivals.Add(battleRival);
			}
			Fes1stBattleDataManager.I.Rivals = rivals.ConvertAll<int>(user => user.Id).ToArray();
		}
		else {
			Utility.ASSERT(data.GetJsonType() == LitJson.JsonType.None);
			Fes1stBattleDataManager.I.Rivals = null;
		}

		// 中で下のリストを作る
		loadRivalList();
	}

	// ヘッダアニメーションの表示
	public void StartHeaderAnime() {
		if(header) {
			header.StartHeaderAnime();
		}
	}

	// ヘッダアニメーションの表示(TAP表示から、ヘッダ表示アニメを再生)
	public void EndHeaderAnime() {
		if(header) {
			header.EndHeaderAnime();
		}
	}

	// フッタアニメーションの表示
	public void StartFooterAnime() {
		if(footer) {
			footer.StartFooterAnime();
		}
	}

	// フッタアニメーションの表示(TAP表示から、フッタ表示アニメを再生)
	public void EndFooterAnime() {
		if(footer) {
			footer.EndFooterAnime();
		}
	}
	
	/// <summary>
	/// A missing header counts as not animating, so Update does not wait on it forever.
	/// </summary>
	public bool IsExecHeaderAnime() {
		if(!header) {
			return false;
		}
		return header.IsExecHeaderAnime();
	}

	public bool IsExecFooterAnime() {
		if(!footer) {
			return false;
		}
		return footer.IsExecFooterAnime();
	}

	/// <summary>
	/// Gets the AssetUtility component, then either draws the texture at once or switches to
	/// LoadingBundle so Update polls until the bundle is ready.
	/// </summary>
	private void loadAssetBundle() {
		assetUtility = GetComponent<AssetUtility>();
		AssetBundle bundle;
		bundle = new AssetBundle();

		boyfriendSubtask = BoyfriendSubtask.Done;
		if(bundle == null) {
			boyfriendSubtask = BoyfriendSubtask.LoadingBundle;
		}
		if(boyfriendSubtask == BoyfriendSubtask.Done) {
			setTexture();
		}
	}

	/// <summary>
	/// Builds the image name from the character id set by the comment response. For id 7 this gives
	/// character007_ui_battleicon, loaded as a .png. It then sets Done so Update stops polling.
	/// </summary>
	private void setTexture() {
		AssetBundle bundle = assetUtility.GetAssetBundle(assetKey);
		Utility.ASSERT_MESS(bundle != null, "InValidAccess");
		
		string scenePath = AssetUtility.CreateExternalSourceCharacterPath(Fes1stCharactorManager.I.CharacterId);
		string imageName = string.Format("character{0:D3}_ui_battleicon", Fes1stCharactorManager.I.CharacterId);
		Texture2D sceneTexture = AssetBundleUtility.LoadTextureFromAssetBundle(bundle, scenePath, imageName, ".png");
		
		texture.mainTexture = sceneTexture;

		boyfriendSubtask = BoyfriendSubtask.Done;
	}

	/// <summary>
	/// Both steps rely on the comment response: it supplies the comment text and the character id.
	/// </summary>
	public void updateBoyFriendValues() {
		if(label != null) {
			label.text = Fes1stBattleDataManager.I.CharaComment;
		}
		loadAssetBundle();
	}
}
