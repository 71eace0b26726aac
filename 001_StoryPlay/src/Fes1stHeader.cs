/*
 * Draws the story header: the user's name, jewel and coin labels, an on/off toggle button, news
 * and help buttons, and the character icon. Start sets the first sprite states; only in the
 * my-page scene does it create the news popup and turn on the toggle and the news button. Update
 * first steps a small state machine that loads the character's header icon from an asset bundle,
 * then polls any pending toggle animation. A toggle press goes through OnOffButtonAnime or
 * OnOnButtonAnime, which notify listeners; UpdateOnOffButton swaps the sprites once the animation
 * has stopped. OnRequestCompleted fills the labels from the current user.
 */
using UnityEngine;
using System.Collections.Generic;

public class Fes1stHeader : AttachUnitBehaviour
{
	public enum EButtonType{
		None,
		News,
		Help,
	}
	private enum EOnOffAnime {
		None,
		OnAnime,
		OffAnime,
	}
	private enum ESubTask {
		ESubTaskNone,
		ESubTaskLoadAssetBundle,
		ESubTaskLoadAssetBundleEnd,
		ESubTaskInit,
		ESubTaskUpdate,
		ESubTaskNum,
	}
	/// <summary>
	/// Begins at the load step, so the first Update starts the icon load; Unity runs Start before
	/// the first Update, so headerUiCharaIcon is already found when SubTaskLoadAssetBundle uses it.
	/// </summary>
	private ESubTask eSubTask = ESubTask.ESubTaskLoadAssetBundle;
	public UISprite onBtnSprite;
	public UISprite offBtnSprite;
	private UIStartEndAnimation UIAnime;
	public UISimpleAnimation uiNewsAnime;
	public GameObject userNameObject;
	public GameObject jewelObject;
	public GameObject coinObject;
	public UISimpleButtonAnimation offAnime;
	public UISimpleButtonAnimation onAnime;
	/// <summary>
	/// True only in the my-page scene; while it is true the character icon is kept hidden and the
	/// off sprite stays enabled.
	/// </summary>
	private bool enableOnOffButton;
	private EButtonType eBtnType;
	private UIStartEndAnimation uiCharaAnime;
	private GameObject newsObject;
	private GameObject helpObject;
	/// <summary>
	/// Which toggle animation is still pending; a new press is accepted only while this is None.
	/// </summary>
	private EOnOffAnime eAnime;
	public GameObject assetUtilityPrefab;
	private AssetUtility assetUtility;
	private string assetUIKey;
	private GameObject headerUiCharaIcon;
	private WebViewController webViewCtrl;
	public GameObject newsPopupObject;
	private NewsPopup newsCtrl;
	private string helpUrl;
	[SerializeField]		private GameObject newsButtonCollision;
	public delegate void OnBtnDelegate();
	public event OnBtnDelegate OnBtnEvent;
	public delegate void OffBtnDelegate();
	public event OffBtnDelegate OffBtnEvent;
	public List<EventDelegate> OnBtn = new List<EventDelegate>();
	public List<EventDelegate> OffBtn = new List<EventDelegate>();

	/// <summary>
	/// Write-only; it first turns the news collision off and then back on only for News, so any
	/// other value leaves it off.
	/// </summary>
	private EButtonType EBtnType {
		set {
			eBtnType = value;
			newsButtonCollision.SetActive(false);
			if(eBtnType == EButtonType.News) {
				newsButtonCollision.SetActive(true);
			}
		}
	}
	
	public override void OnExclusion()
	{
		base.OnExclusion();
		OffExclusion();
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		//on/off
		onBtnSprite.enabled = false;
		offBtnSprite.enabled = true;
		eAnime = EOnOffAnime.None;
		EBtnType = EButtonType.None;
		enableOnOffButton = false;
		
		//最新情報
		if(Application.loadedLevelName == GameScene.EScene.Fes1stMyPage.ToString()) {
			GameObject camera = GameObject.Find("Camera");
			GameObject newsPopup = GameUtility.GameInstantiate(newsPopupObject, "NewsPopup", camera.transform, new Vector3(1000.0f, 0.0f, 0.0f), UnityEngine.Vector3.one);
			UIPanel panel = newsPopup.GetComponentInChildren<UIPanel>();
			// Each popup panel keeps its own order but moves up by 5000 plus the header's base
			// depth; for example, a base depth of 10 and a child panel at 2 gives 5012.
			int baseDepth = 5000 + BaseUiPanel.depth;
			int depth = 0;
			UIPanel[] panels = newsPopup.GetComponentsInChildren<UIPanel>();
			foreach(UIPanel p in panels) {
				depth = p.depth;
				p.depth = baseDepth + depth;
			}
			newsCtrl = newsPopup.GetComponent<NewsPopup>();
			newsCtrl.SetCurrentCamera(camera.GetComponent<Camera>());
			
			EBtnType = EButtonType.News;
			enableOnOffButton = true;
		}
		
		// Outside my-page the off sprite is hidden too, so neither toggle sprite shows and
		// IsHeaderOffButton returns true.
		if(!enableOnOffButton){
			offBtnSprite.enabled = false;
		}
		
		newsObject = GameUtility.FindChildGameObject(BaseUiPanel.gameObject, "BtnMypageNewsButton");
		helpObject = GameUtility.FindChildGameObject(BaseUiPanel.gameObject, "BtnHeaderHelp");
		// Start only ever sets None or News, so the help object starts hidden; SetActiveHelp can
		// show it later.
		helpObject.SetActive(eBtnType == EButtonType.Help);
		newsObject.SetActive(eBtnType == EButtonType.News);


		UIAnime = GetComponent<UIStartEndAnimation>();
		
		headerUiCharaIcon = GameUtility.FindChildGameObject(BaseUiPanel.gameObject, "CharaIcon");
		// Hidden until the load flow decides; it is shown only when the toggle is disabled.
		headerUiCharaIcon.SetActive(false);
	}
	
	public override void PreRequest(ApiRequest request)
	{
		request.AddPreRequest();
	}
	
	public override void OnRequestCompleted()
	{
		// Runs once the pre-requests finish; jewel and coin reach their labels as plain ToString
		// decimal text.
		User me = UserManager.I.Me;

		SetUserName(me.FirstName);
		SetUserJewel(me.Jewel.ToString());
		SetUserCoin(me.Coin.ToString());
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update();

		// Load flow: LoadAssetBundle, then LoadAssetBundleEnd while the load is pending, then
		// Init, then Update, which is idle; the toggle poll below runs every frame whatever the
		// state.
		switch(eSubTask) {
			case ESubTask.ESubTaskNone:
				break;
			case ESubTask.ESubTaskLoadAssetBundle:
				SubTaskLoadAssetBundle();
				break;
			case ESubTask.ESubTaskLoadAssetBundleEnd:
				SubTaskLoadAssetBundleEnd();
				break;
			case ESubTask.ESubTaskInit:
				SubTaskInit();
				break;
			case ESubTask.ESubTaskUpdate:
				break;
		}
		UpdateOnOffButton();
	}
	
	/// <summary>
	/// Runs once. A character ID of 0 skips loading altogether. A null out bundle means the load is
	/// still pending, so the flow polls IsDone; otherwise it goes straight to Init.
	/// </summary>
	private void SubTaskLoadAssetBundle() {
		GameObject obj = GameUtility.GameInstantiate(assetUtilityPrefab);
		assetUtility = obj.GetComponent<AssetUtility>();
		int nCharacterId = CharacterManager.I.CharacterId;
		if(nCharacterId == 0) {
			//一部のクエストではキャラクター情報が取れないため、キャラクター情報が取れない場合はAssetBundleの処理を行わない。
			headerUiCharaIcon.SetActive(!enableOnOffButton);
			eSubTask = ESubTask.ESubTaskUpdate;
		}
		else {
			AssetBundle assetBundle;
			assetUIKey = assetUtility.LoadHeaderCharacterUI(nCharacterId, 1, out assetBundle);
			if(assetBundle == null) {
				eSubTask = ESubTask.ESubTaskLoadAssetBundleEnd;
			}
			else {
				eSubTask = ESubTask.ESubTaskInit;
			}
		}
	}
	
	private void SubTaskLoadAssetBundleEnd() {
		// Polled each frame until the load keyed by assetUIKey reports done.
		if(!assetUtility.IsDone(assetUIKey)) {
			return;
		}
		eSubTask = ESubTask.ESubTaskInit;
	}
	
	private void SubTaskInit() {
		AssetBundle assetBundle = assetUtility.GetAssetBundle(assetUIKey);
		Utility.ASSERT_MESS(assetBundle != null, "InValidAccess");
		int nCharacterId = CharacterManager.I.CharacterId;
		string bundlePath = AssetUtility.CreateExternalSourceCharacterPath(nCharacterId);
		// The texture name pads the ID to three digits; for example, ID 7 gives
		// "character007_ui_headericon".
		string texName = string.Format("character{0:D3}_ui_headericon", nCharacterId);
		Texture2D tex = AssetBundleUtility.LoadTextureFromAssetBundle(assetBundle, bundlePath, texName, ".png");
		// A missing texture leaves the icon hidden, but the state still moves on to Update, so the
		// load is not retried.
		if(tex != null && headerUiCharaIcon != null) {
			UITexture uiTex = headerUiCharaIcon.GetComponent<UITexture>();
			uiTex.mainTexture = tex;
			headerUiCharaIcon.SetActive(!enableOnOffButton);
		}

		eSubTask = ESubTask.ESubTaskUpdate;
	}

	/// <summary>
	/// OnOffのボタンアニメの更新
	/// </summary>
	private void UpdateOnOffButton() {
		// Polled every frame. When the pending animation stops playing, eAnime is cleared and the
		// sprites swap: the off animation ends in OnOffButton and the on animation ends in
		// OnOnButton. Because eAnime is reset before the second check, at most one branch fires
		// per frame.
		if(eAnime != EOnOffAnime.None) {
			if(eAnime == EOnOffAnime.OffAnime) {
				if(!offAnime.IsPlay()) {
					eAnime = EOnOffAnime.None;
					OnOffButton();
				}
			}
			if(eAnime == EOnOffAnime.OnAnime) {
				if(!onAnime.IsPlay()) {
					eAnime = EOnOffAnime.None;
					OnOnButton();
				}
			}
		}
	}

	/// <summary>
	/// OFFボタンをアニメに移行。
	/// </summary>
	public void OnOffButtonAnime() {
		// Ignored if either sprite is missing or an animation is still pending. Listeners are told
		// in order: the inspector EventDelegate list, the C# event, then the controller's unit
		// message. This method does not play offAnime; if offAnime is not playing, the swap
		// happens on the next Update.
		if(onBtnSprite == null || offBtnSprite == null) {
			return;
		}
		if(eAnime != EOnOffAnime.None) {
			return;
		}
		eAnime = EOnOffAnime.OffAnime;
		if (OffBtn.Count > 0) EventDelegate.Execute(OffBtn);
		if (OffBtnEvent != null) OffBtnEvent();
		controller.SendUnitMessage(this, "ReceiveUnitMessageFes1stHeaderOffButton", null);
	}

	/// <summary>
	/// OFFボタンを表示する。
	/// </summary>
	public void OnOffButton() {
    	if(onBtnSprite == null || offBtnSprite == null) {
    		return;
    	}
		// Shows the on sprite, so IsHeaderOffButton returns true afterwards.
		offBtnSprite.enabled = false;
   		onBtnSprite.enabled = true;
	}
	
	/// <summary>
	/// ONボタンをアニメに移行。
	/// </summary>
	public void OnOnButtonAnime() {
    	// Same guards and the same listener order as OnOffButtonAnime, using the on-side list,
    	// event and message.
    	if(onBtnSprite == null || offBtnSprite == null) {
    		return;
    	}
		if(eAnime != EOnOffAnime.None) {
			return;
		}
		eAnime = EOnOffAnime.OnAnime;
		if (OnBtn.Count > 0) EventDelegate.Execute(OnBtn);
		if (OnBtnEvent != null) OnBtnEvent();
		controller.SendUnitMessage(this, "ReceiveUnitMessageFes1stHeaderOnButton", null);
	}

	/// <summary>
	/// ONボタンを表示する。
	/// </summary>
	public void OnOnButton() {
    	if(onBtnSprite == null || offBtnSprite == null) {
    		return;
    	}
		// Shows the off sprite again, so IsHeaderOffButton returns false afterwards.
		offBtnSprite.enabled = true;
   		onBtnSprite.enabled = false;
	}

	public void OnHelpButton() {
		// Any web view already open is hidden and destroyed first, so the field tracks only one
		// help popup; helpUrl is whatever SetHelpUrl last stored, or null if it was never called.
		if(webViewCtrl != null) {
			webViewCtrl.hide();
			GameObject.DestroyImmediate(webViewCtrl);
		}
		webViewCtrl = PopupUtility.CreateWebViewPopup(helpUrl, true, "webview", WebViewLinkProcess, true);
	}
	
	public void OnNewsButton() {
		// newsCtrl is created only in Start in the my-page scene, which is also the only scene
		// where the news button is shown.
		newsCtrl.Open();
	}
	/// <summary>
	/// WebViewでリンクがクリックされたときの処理
	/// </summary>
	/// <param name='path'>
	/// リンクのパス
	/// </param>
	/// <param name='args'>
	/// リンクの引数
	/// </param>
	public void WebViewLinkProcess(string path, Dictionary<string, string> args) {
		string debugMsg = path + ":";
		foreach(KeyValuePair<string, string> kvp in args) {
			debugMsg += kvp.Key + "=>" + kvp.Value + ":";
		}
	}

	/// <summary>
	/// Offボタンならtrue
	/// </summary>
	public bool IsHeaderOffButton() {
		// Reads the state from the off sprite alone: true whenever it is hidden, whether the on
		// sprite is showing or both are hidden.
		return !offBtnSprite.enabled;
	}

	#region 汎用ボタンアニメ

	//================================================================
	//汎用ボタンアニメ
	//================================================================

	/// <summary>
	/// ヘッダーのアニメ開始
	/// </summary>
	public void StartHeaderAnime() {
		// A missing or destroyed component tests false here; UIAnime is set in Start, so before
		// Start this call does nothing.
		if(UIAnime) {
			UIAnime.StartAnime();
		}
	}

	/// <summary>
	/// ヘッダーのアニメ終了
	/// </summary>
	public void EndHeaderAnime() {
		if(UIAnime) {
			UIAnime.EndAnime();
		}
	}
	
	/// <summary>
	/// ヘッダーのアニメが動いているか
	/// </summary>
	public bool IsExecHeaderAnime() {
		return UIAnime && UIAnime.IsPlay();
	}
	
	/// <summary>
	/// ニュースアニメ開始
	/// </summary>
	public void StartNewsIconAnime() {
		if(uiNewsAnime) {
			uiNewsAnime.Play();
		}
	}
	
	/// <summary>
	/// ニュースアニメが動いているか
	/// </summary>
	public bool IsExecNewsIconAnime() {
		return uiNewsAnime && uiNewsAnime.IsPlay();
	}

	#endregion ==============================================

	#region ユーザーステータス設定部

	//================================================================
	//ユーザーステータス設定部
	//================================================================
	
	/// <summary>
	/// ユーザー名を設定。
	/// </summary>
	public bool SetUserName(string userName) {
		return GameUtility.SetLabelText(userNameObject, userName);
	}
	
	/// <summary>
	/// ユーザージュエルを設定。
	/// </summary>
	public bool SetUserJewel(string jewel) {
		return GameUtility.SetLabelText(jewelObject, jewel);
	}
	
	/// <summary>
	/// ユーザーコインを設定。
	/// </summary>
	public bool SetUserCoin(string coin) {
		return GameUtility.SetLabelText(coinObject, coin);
	}

	/// <summary>
	/// ニュースの表示設定
	/// </summary>
	/// <param name="enable">
	/// 表示、非表示
	/// </param>
	public void SetActiveNews(bool enable = true) {
		if(newsObject != null) {
			newsObject.SetActive(enable);
		}
	}
	
	/// <summary>
	/// ヘルプの表示設定
	/// </summary>
	/// <param name="enable">
	/// 表示、非表示
	/// </param>
	public void SetActiveHelp(bool enable = true) {
		if(helpObject != null) {
			helpObject.SetActive(enable);
		}
	}
	
	/// <summary>
	/// On/Off両方のボタンの表示をするかを指示する。
	/// </summary>
	/// <param name="enable">表示非表示。</param>
	public void SetOnOffBtn(bool enable) {
		// Only the off sprite is null-checked, so the on sprite must be assigned whenever the off
		// sprite is.
		if(offBtnSprite != null) {
			offBtnSprite.enabled = enable;
			onBtnSprite.enabled = enable;
		}
	}

	/// <summary>
	/// Onボタンのみ表示非表示を指示する。
	/// </summary>
	/// <param name="enable">表示非表示。</param>
	public void SetOnBtn(bool enable) {
		if(onBtnSprite != null) {
			onBtnSprite.enabled = enable;
		}
	}
	
	/// <summary>
	/// Offボタンのみ表示非表示を指示する。
	/// </summary>
	/// <param name="enable">表示非表示。</param>
	public void SetOffBtn(bool enable) {
		if(offBtnSprite != null) {
			offBtnSprite.enabled = enable;
		}
	}

	/// <summary>
	/// キャラクターのアイコンの表示非表示を指示する。
	/// </summary>
	/// <param name="enable">
	/// ある、なし
	/// </param>
	public void SetCharacterIcon(bool enable) {
		if(headerUiCharaIcon != null) {
			headerUiCharaIcon.SetActive(enable);
		}
	}
	
	public void SetHelpUrl(string url) {
		// Stored for the next OnHelpButton; a web view that is already open keeps its old URL.
		helpUrl = url;
	}

	#endregion ==============================================
	
	/// <summary>
	/// アニメ終了。
	/// </summary>
	private void ReceiveUnitMessageEndUIAnime() {
		// Fetches the component fresh instead of using UIAnime, so it does not depend on Start
		// having run.
		UIStartEndAnimation uiStartEndAnimation = gameObject.GetComponent<UIStartEndAnimation>();
		if(uiStartEndAnimation) {
			uiStartEndAnimation.EndAnime();
		}
	}
}
