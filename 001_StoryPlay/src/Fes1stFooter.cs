/*
 * Runs the event screen's footer. Its buttons either fade to other scenes or open a shop, present
 * box or profile popup; Awake builds these popups and parks them off-screen at x = 1000. Start
 * lifts the shop and present box panels above this unit's panel and hides the pull-down button.
 * The footer slides with one of two start/end animations, chosen by storage mode, and isRaised
 * records whether the last start or end call succeeded. OnPullDownButton toggles the footer and
 * schedules an automatic close.
 */
using UnityEngine;

public class Fes1stFooter : AttachUnitBehaviour
{
	public GameObject menuIconPanelWindow = null;

	/// <summary> ラブパスポップアップ </summary>
	public GameObject lovePathPrefab;
	public GameObject profilePopupPrefab;
	public GameObject pullDownButton;

	private UIStartEndAnimation uiMypageLovePathPopupAnime;
	private UIStartEndAnimation uiPanelAnime = null;

	/// <summary> フッターアニメーション </summary>
	[SerializeField] private UIStartEndAnimation uiAnime;

	/// <summary> フッターアニメーション(クローゼット) </summary>
	[SerializeField] private UIStartEndAnimation uiAnimeCloset;

	/// <summary> フッターアニメーション(途中から) </summary>
	[SerializeField] private UIStartEndAnimation uiAnimeMiddleOut;

	/// <summary> フッター開閉状態 </summary>
	private bool bActive = false;

	/// <summary> プルダウンボタン有効化状態 </summary>
	private bool isStorageMode = false;

	/// <summary>フッター展開状態 </summary>
	private bool isRaised = false;

	private Shop shopInstance;
	private ReceiptBox receiptBoxInstance;
	public GameObject profilePopupInstance;

	/// <summary>
	/// Storage mode switches every start, end and playing check to the closet animation.
	/// </summary>
	private UIStartEndAnimation CurrentAnime
	{
		get { return this.isStorageMode == false ? this.uiAnime : this.uiAnimeCloset; }
	}

#region private function

	/// <summary>
	/// ユニットの初期化
	/// </summary>
	public override void OnExclusion()
	{
		base.OnExclusion();
		// 一度OFFにしないとExclusionが何度も呼ばれるため
		OffExclusion();
	}

	/// <summary>
	/// Awake関数です
	/// </summary>
	public void Awake()
	{
		GameObject cameraObj = GameUtility.FindGameObject("Camera");
		// Both instances are created once and reused by every shop or present button; placing them
		// at x = 1000 keeps them out of view until shown.
		this.shopInstance = ShopUtility.CreateShop(50, cameraObj.transform, new Vector3(1000, 0, 0 ));
		this.receiptBoxInstance = ReceiptBoxUtility.CreateReceiptBox( new Vector3( 1000, 0, 0 ) );

		// The profile popup exists only when its prefab is assigned, and OnSubMenuProfileButton
		// expects the instance to exist.
		if (this.profilePopupPrefab) {
			this.profilePopupInstance = PopupUtility.CreatePopupInstance(this.profilePopupPrefab);
			this.profilePopupInstance.transform.localPosition = new Vector3(1000, 0, 0);
		}
	}

	/// <summary>
	/// Start関数です
	/// </summary>
	private void Start ()
	{
#region これ以下こっちのみ処理
		// Each panel becomes the base depth + 5000 + its own depth; with a base of 10, a panel at
		// 3 moves to 5013. max only holds that panel's original depth.
		int baseDepth = this.BaseUiPanel.depth + 5000;
		int max = 0;
		UIPanel[] panels0 = this.shopInstance.GetComponentsInChildren<UIPanel> ();
		foreach (UIPanel panel in panels0) {
			max = panel.depth;
			panel.depth = baseDepth + max;
		}

		max = 0;
		UIPanel[] panels1 = this.receiptBoxInstance.GetComponentsInChildren<UIPanel> ();
		foreach (UIPanel panel in panels1) {
			max = panel.depth;
			panel.depth = baseDepth + max;
		}
#endregion

		if(menuIconPanelWindow) {
			uiPanelAnime = menuIconPanelWindow.GetComponent<UIStartEndAnimation>();
		}

		//　プルダウンボタンを一旦止める
		if (this.pullDownButton != null) {
			this.pullDownButton.SetActive(false);
		}

		//　はじめはフッターは登場しない
		bActive = false;
		isStorageMode = false;
		isRaised = false;

		// uiMypageLovePathPopupAnime stays null without this prefab, and OnSubMenuStoryButton uses
		// it when the love-path check fails.
		if(lovePathPrefab) {
			GameObject obj = PopupUtility.CreatePopupInstance(this.lovePathPrefab);
			obj.transform.localPosition = new Vector3(1000, 0, 0);
			uiMypageLovePathPopupAnime = obj.GetComponent<UIStartEndAnimation>();
		}
	}
	
	private void Update () {}

	/// <summary>
	/// マイページに遷移する
	/// </summary>
	public void OnMyPageButton()
	{
		FadeController.loadMyPageScene ();
	}

	/// <summary>
	/// ショップに遷移する
	/// </summary>
	public void OnShopButton(EShopCategory category=EShopCategory.Top)
	{
		// The category defaults to Top, and the popup opens for the saved user id.
		this.shopInstance.SetOpenCategory( category );
		this.shopInstance.OnShowPopup( SaveData.I.UserID );
	}

	/// <summary>
	/// ストーリーに遷移する
	/// </summary>
	public void OnStoryButton()
	{
		FadeController.loadAlbumStroyTopScene ();
	}

	/// <summary>
	/// ガシャ画面に遷移する
	/// </summary>
	public void OnGachaButton()
	{
		FadeController.loadGachaScene ();
	}

	/// <summary>
	/// ストーリ遷移
	/// </summary>
	public void OnSubMenuStoryButton()
	{
		if (GameUtility.IsLovePath() == false) {
			uiMypageLovePathPopupAnime.StartAnime();
		} else {
			FadeController.loadStroyScene ();
		}
	}

	public void OnSubMenuDanceButton()
	{
		FadeController.loadDanceScene ();
	}

	/// <summary>
	/// ルームシーンにSceneに遷移する
	/// </summary>
	public void OnSubMenuHouseButton()
	{
		// BootType is set before loading; it is House here and Make in OnSubMenuMakeOverButton,
		// for the same scene.
		HouseStartManager.I.BootType = HouseStartManager.EBootType.House;
		FadeController.loadHouseScene ();
	}

	/// <summary>
	/// イベントシーンに遷移する
	/// </summary>
	public void OnSubMenuEventTopButton()
	{
		FadeController.loadEventTopScene ();
	}

	/// <summary>
	/// クローゼットに遷移する
	/// </summary>
	public void OnSubMenuClosetButton()
	{
		FadeController.loadClosetScene ();
	}

	/// <summary>
	/// メイクオーバーへ遷移します
	/// </summary>
	public void OnSubMenuMakeOverButton()
	{
		HouseStartManager.I.BootType = HouseStartManager.EBootType.Make;
		FadeController.loadHouseScene ();
	}

	/// <summary>
	/// ガシャ画面に遷移する
	/// </summary>
	public void OnSubMenuGachaButton()
	{
		FadeController.loadGachaScene ();
	}

	/// <summary>
	/// アバターショップ画面に遷移する
	/// </summary>
	public void OnSubMenuAvatarShopButton()
	{
		this.shopInstance.SetOpenCategory( EShopCategory.Avatar );
		this.shopInstance.OnShowPopup( SaveData.I.UserID );
	}
	
	/// <summary>
	/// アイテムショップ画面に遷移する
	/// </summary>
	public void OnSubMenuItemShopButton()
	{
		this.shopInstance.SetOpenCategory( EShopCategory.Item );
		this.shopInstance.OnShowPopup( SaveData.I.UserID );
	}
	
	
	/// <summary>
	/// アイテム保管庫に遷移する
	/// </summary>
	public void OnSubMenuItemsButton()
	{
		FadeController.loadItemsScene ();
	}

	/// <summary>
	/// プレゼントBOXを開く(Mypageと同じもの)
	/// </summary>
	public void OnSubMenuPresentButton()
	{
		this.receiptBoxInstance.SetOpenCategory( ReceiptBoxItem.ECategory.All );
		this.receiptBoxInstance.OnShowPopup( SaveData.I.UserID );
	}

	/// <summary>
	/// メール画面に遷移する
	/// </summary>
	public void OnSubMenuMailButton()
	{
		FadeController.loadMailScene ();
	}

	/// <summary>
	/// フレンド画面に遷移する
	/// </summary>
	public void OnSubMenuFriendButton()
	{
		FadeController.loadFriendScene ();
	}

	/// <summary>
	/// ランキング画面に遷移する
	/// </summary>
	public void OnSubMenuRankingButton()
	{
		FadeController.loadRankingScene ();
	}

	/// <summary>
	/// アルバム画面に遷移する
	/// </summary>
	public void OnSubMenuAlbumButton()
	{
		FadeController.loadAlbumScene ();
	}

	/// <summary>
	/// 掲示板に遷移する
	/// </summary>
	public void OnSubMenuBoardButton()
	{
		// The board owner is set to the current user before the scene loads.
		BoardController.boardOwnerID = SaveData.I.UserID;
		
		FadeController.loadBoardScene ();
	}
	
	/// <summary>
	/// キャラクターを設定する
	/// </summary>
	public void OnSubMenuCharaSelectButton()
	{
		FadeController.loadCharaSelectScene ();
	}
	
	/// <summary>
	 /// プロフィールシーンに遷移する
	 /// </summary>
	 public void OnSubMenuProfileButton()
	 {
		this.profilePopupInstance.GetComponent<MyProfilePopupController>().onShowPopup();
	 }

	/// <summary>
	/// オプションシーンに遷移する
	/// </summary>
	public void OnSubMenuOptionButton()
	{
		FadeController.loadOptionScene ();
	}

	/// <summary>
	/// サポートシーンに遷移する
	/// </summary>
	public void OnSubMenuSupportButton()
	{
		FadeController.loadSupportScene ();
	}
	
	/// <summary>
	/// 一時保管庫/通常モードの切り替え
	/// </summary>
	public void OnPullDownButton()
	{	
		// Ignored unless storage mode is on and no footer animation is playing.
		if (this.IsStorageMode == false 	// 格納アイテムがない
		    || this.IsExecFooterAnime() == true) {	//アニメーション中はボタンを無効化	
			return;
		}
		
		// A raised footer is closed; otherwise it opens, and EndFooterAnime is invoked after 3
		// seconds to close it again.
		if (this.isRaised == true) {
			this.EndFooterAnime();
		} else {
			this.StartFooterAnime();
			Invoke("EndFooterAnime", 3f);
		}

		// Storage mode follows the outcome. After a successful start, isRaised is true and the
		// mode stays on. After a successful close, or a start that StartAnime refused, the mode
		// turns off, and later presses are ignored until IsStorageMode is set again.
		this.IsStorageMode = this.isRaised;
	}
	
	/// <summary>
	/// サブメニューの開閉ボタン
	/// </summary>
	public void OnMenuButton()
	{
		if(menuIconPanelWindow == null) {
			return;
		}
		
		// bActive flips on each press and picks the start or end animation; uiPanelAnime comes
		// from menuIconPanelWindow in Start.
		bActive = !bActive;
		if(bActive) {
			uiPanelAnime.StartAnime();
		} else {
			uiPanelAnime.EndAnime();
		}
	}

	/// <summary>
	/// フッターアニメを開始する
	/// </summary>
	public void StartFooterAnime()
	{
		// isRaised changes only when the animation reports that it started; a missing animation
		// leaves it unchanged.
		if (this.CurrentAnime && this.CurrentAnime.StartAnime()) {
			this.isRaised = true;
		}
	}
	
	/// <summary>
	/// フッターアニメを終了する
	/// </summary>
	public void EndFooterAnime()
	{
		if (this.CurrentAnime && this.CurrentAnime.EndAnime()) {
			this.isRaised = false;
		}
	}

	/// <summary>
	/// フッターアニメを終了する(途中から)
	/// </summary>
	public void EndFooterMiddleOutAnime()
	{
		// Uses the middle-out animation whatever the storage mode is, but clears isRaised in the
		// same way.
		if (this.uiAnimeMiddleOut && this.uiAnimeMiddleOut.EndAnime()) {
			this.isRaised = false;
		}
	}

	/// <summary>
	/// フッターアニメ再生中か
	/// </summary>
	public bool IsExecFooterAnime()
	{
		// Returns false when the current animation is missing.
		return this.CurrentAnime && this.CurrentAnime.IsPlay();
	}

	public bool IsStorageMode
	{
		get { return this.isStorageMode; }
		set { this.isStorageMode = value; }
	}

	private void ReceiveUnitMessageEndUIAnime()
	{
		// Plays the FooterOutAnime clip when a legacy Animation component is on this object, and
		// otherwise does nothing.
		Animation anim = base.gameObject.GetComponent<Animation>();
		if (anim) {
			anim.Play("FooterOutAnime");
		}
	}

#endregion
}
