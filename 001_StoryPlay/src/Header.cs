/*
 * Drives the top header bar: user name, jewel and coin labels, a news or help button, an on/off
 * sprite pair, the selected character's icon and an information popup. Start sets the initial
 * visibility and, only in the MyPage scene, creates the information popup under the Camera object.
 * Update runs a small state machine that loads the header icon for CharacterManager's current
 * character from an asset bundle, waiting if needed, and assigns the texture. Update also polls
 * the on/off animations and swaps sprites when one ends. OnRequestCompleted fills the labels from
 * UserManager's current user.
 */
using UnityEngine;
using System.Collections.Generic;

public class Header : UnitBehaviour
{
    // UI
    public UISprite offBtnSprite;
    public UISprite onBtnSprite;
    private UIStartEndAnimation UIAnime; // ヘッダーのアニメ
    public UISimpleAnimation uiNewsAnime; // ニュースアイコンアニメ
    public GameObject userNameObject;
    public GameObject jewelObject;
    public GameObject coinObject;
    public UISimpleButtonAnimation offAnime;
    public UISimpleButtonAnimation onAnime;

    private UIStartEndAnimation uiCharaAnime; // キャラアイコンアニメ


    /// <summary>
    /// When false, the off sprite is hidden at Start and the character icon is made visible once
    /// loading settles; when true, the icon stays hidden.
    /// </summary>
    public bool enableOnOffButton; // オンオフボタン有効化チェック

    public enum EButtonType
    {
		None,
        News,
        Help,
	};
	/// <summary>
	/// Chooses at Start which of the help and news objects is active; None hides both.
	/// </summary>
	public EButtonType eBtnType;
    private GameObject newsObject;
    private GameObject helpObject;

	// オンボタンとオフボタンのアニメーション種類
	private enum EOnOffAnime
	{
		None,
		OnAnime,
		OffAnime,
	};

    // サブステート
    private enum ESubTask
    {
        ESubTaskNone,
        ESubTaskLoadAssetBundle,
        ESubTaskLoadAssetBundleEnd,
        ESubTaskInit,               // テクスチャ登録
        ESubTaskUpdate,             // 更新
        ESubTaskNum,
    };
    /// <summary>
    /// Starting here makes the first Update begin the icon load.
    /// </summary>
    private ESubTask eSubTask = ESubTask.ESubTaskLoadAssetBundle;
    /// <summary>
    /// Names the button animation being awaited; any value but None makes further on/off presses be
    /// ignored until UpdateOnOffButton sees it finish.
    /// </summary>
    private EOnOffAnime eAnime;

	public GameObject assetUtilityPrefab = null;
	private AssetUtility assetUtility = null;
	private string assetUIKey = null;

    private GameObject headerUiCharaIcon;

    private WebViewController webViewCtrl;
    public GameObject informationPopupObject;

    public delegate void OnBtnDelegate();
    public delegate void OffBtnDelegate();
    
    /// <summary>
    /// Inspector-set NGUI callbacks, run together with the matching C# event when a press is
    /// accepted.
    /// </summary>
    public List<EventDelegate> OnBtn = new List<EventDelegate>();
    public List<EventDelegate> OffBtn = new List<EventDelegate>();
    
    public event OnBtnDelegate OnBtnEvent;
    public event OffBtnDelegate OffBtnEvent;

    private string helpUrl;

    private ApiRequest apiRequest;
    
	protected override void Start()
	{
        // オンボタン。
        onBtnSprite.enabled = false;
        // Start shows the off sprite, hides the on sprite and leaves no animation pending.
        offBtnSprite.enabled = true;
        eAnime = EOnOffAnime.None;

		if (!this.enableOnOffButton)
		{
			this.offBtnSprite.enabled = false;
		}
        
        // Both objects are looked up by name and used without a null check, so the scene must
        // contain them.
        this.newsObject = GameUtility.FindGameObject("BtnMypageNewsButton");
        this.helpObject = GameUtility.FindGameObject("BtnHeaderHelp");

        this.helpObject.SetActive(this.eBtnType == EButtonType.Help);
        this.newsObject.SetActive(this.eBtnType == EButtonType.News);

        // ヘッダーアニメのUI取得
        UIAnime = GetComponent<UIStartEndAnimation>();

        headerUiCharaIcon = GameUtility.FindChildGameObject(this.gameObject, "CharaIcon");
        // The icon stays hidden until the load sub-tasks decide to show it.
        headerUiCharaIcon.SetActive(false);

        // インフォメーションポップアップ
		if (Application.loadedLevelName == GameScene.EScene.MyPage.ToString())
		{
			// Only the MyPage scene gets the information popup; elsewhere informationCtrl stays
			// null, so OnInformationButton does nothing and GetInformationPopup returns null.
			GameObject cameraObject = GameObject.Find("Camera");
			GameObject obj = GameUtility.GameInstantiate(informationPopupObject, "InformationPopup",
			                                             cameraObject.transform, new Vector3(1000, 0, 0), Vector3.one);
			informationCtrl = obj.GetComponent<InformationController>();
		}
	}

    public override void PreRequest(ApiRequest request)
    {
        request.AddPreRequest();
        this.apiRequest = request;
    }

    public override void OnRequestCompleted()
    {
        // Copies the current user's first name, jewel count and coin count into the labels once
        // the request set up in PreRequest completes.
        User user = UserManager.I.Me;
        SetUserName(user.FirstName);
        SetUserJewel(user.Jewel.ToString());
        SetUserCoin(user.Coin.ToString());
	}

	// 毎フレーム毎の処理
	protected override void Update()
	{
		base.Update();

        // Each step picks the next one. LoadAssetBundle goes to LoadAssetBundleEnd, Init or
        // Update; LoadAssetBundleEnd waits and then goes to Init; Init goes to Update, where
        // nothing more happens.
        switch (eSubTask)
        {
            case ESubTask.ESubTaskNone: break;
            case ESubTask.ESubTaskLoadAssetBundle: SubTaskLoadAssetBundle(); break;
            case ESubTask.ESubTaskLoadAssetBundleEnd: SubTaskLoadAssetBundleEnd(); break;
            case ESubTask.ESubTaskInit: SubTaskInit(); break;
            case ESubTask.ESubTaskUpdate: break; // 特になにもしない？
        }

		UpdateOnOffButton();
	}

	private void SubTaskLoadAssetBundle()
	{
		GameObject assetUtilityObj = GameUtility.GameInstantiate(this.assetUtilityPrefab);
		assetUtility = assetUtilityObj.GetComponent<AssetUtility>();

        int	characterID = CharacterManager.I.CharacterId;
        // Character id 0 loads nothing: the icon's visibility is set from enableOnOffButton with
        // no texture assigned, and the state goes straight to Update.
        if (characterID != 0)
        {
            AssetBundle	bundleAssetBundle;

            assetUIKey = assetUtility.LoadHeaderCharacterUI(characterID, (int)CharacterInfo.EImageType.eItHeaderIcon, out bundleAssetBundle);
            // A null bundle sends the state to LoadAssetBundleEnd, which polls IsDone each frame;
            // a non-null bundle goes straight to Init.
            if (bundleAssetBundle == null)
            {
                eSubTask = ESubTask.ESubTaskLoadAssetBundleEnd;
                return;
            }
            eSubTask = ESubTask.ESubTaskInit;
        }
        else
        {
		    headerUiCharaIcon.SetActive(!this.enableOnOffButton);
            eSubTask = ESubTask.ESubTaskUpdate;
		}
    }

	private void SubTaskLoadAssetBundleEnd()
	{
		if (!assetUtility.IsDone(assetUIKey))
		{
			return;
		}

		eSubTask = ESubTask.ESubTaskInit;
	}

	private void SubTaskInit()
	{
		AssetBundle assetBundle = assetUtility.GetAssetBundle(assetUIKey);
		// Reaching here requires the bundle under assetUIKey to be available, which the assertion
		// checks.
		Utility.ASSERT_MESS(assetBundle != null, "InValidAccess");

        int characterId = CharacterManager.I.CharacterId;
        string resourceDir = AssetUtility.CreateExternalSourceCharacterPath(characterId);
        // D3 pads the id to three digits, so character 7 gives character007_ui_headericon.
        string fileName = string.Format("character{0:D3}_ui_headericon", characterId);
        Texture2D texture = AssetBundleUtility.LoadTextureFromAssetBundle(assetBundle, resourceDir, fileName, ".png");

        // If the texture is missing, the icon stays hidden and the state still moves to Update, so
        // the load is not retried.
        if (texture != null && headerUiCharaIcon != null)
        {
            UITexture uiTexture = headerUiCharaIcon.GetComponent<UITexture>();
            uiTexture.mainTexture = texture;
			headerUiCharaIcon.SetActive(!this.enableOnOffButton);
        }

        eSubTask = ESubTask.ESubTaskUpdate;
    }

	private void UpdateOnOffButton()
	{
		// When the awaited animation stops, eAnime is cleared first and then the sprites swap: the
		// off animation leads to OnOffButton and the on animation to OnOnButton.
		if (eAnime != EOnOffAnime.None)
		{
			if (eAnime == EOnOffAnime.OffAnime)
			{
				if (!offAnime.IsPlay())
				{
					eAnime = EOnOffAnime.None;
					OnOffButton();
				}
			}

			if (eAnime == EOnOffAnime.OnAnime)
			{
				if (!onAnime.IsPlay())
				{
					eAnime = EOnOffAnime.None;
					OnOnButton();
				}
			}
		}
	}

    // スプライトのボタンを切り替える
    public void OnOffButtonAnime()
    {
        if (!this.onBtnSprite || !this.offBtnSprite) return;
        // Ignores a press while another animation is awaited. This method does not start offAnime
        // itself; the sprite swap waits for the first Update where offAnime reports it is not
        // playing.
        if (eAnime != EOnOffAnime.None) { return; }
		
		eAnime = EOnOffAnime.OffAnime;

		if (OffBtn.Count > 0)
		{
			EventDelegate.Execute(OffBtn);
		}

		if (OffBtnEvent != null)
		{
			OffBtnEvent();
		}
    }

    public void OnOffButton()
    {
        if (!this.onBtnSprite || !this.offBtnSprite) return;

        // After this, IsHeaderOffButton returns true; OnOnButton reverses it.
        this.offBtnSprite.enabled = false;
        this.onBtnSprite.enabled = true;
    }

    public void OnOnButtonAnime()
    {
        if (!this.onBtnSprite || !this.offBtnSprite) return;
        if (eAnime != EOnOffAnime.None) { return; }

		eAnime = EOnOffAnime.OnAnime;

		if (OnBtn.Count > 0)
		{
			EventDelegate.Execute(OnBtn);
		}

		if (OnBtnEvent != null)
		{
			OnBtnEvent();
		}
    }

    public void OnOnButton()
    {
        if (!this.onBtnSprite || !this.offBtnSprite) return;

        this.offBtnSprite.enabled = true;
        this.onBtnSprite.enabled = false;
    }

    public void OnHelpButton()
    {
		// Hides any existing web view and destroys its component before creating a new popup, so
		// webViewCtrl holds only one.
		if (webViewCtrl != null)
		{
			webViewCtrl.hide();
			UnityEngine.Object.DestroyImmediate(webViewCtrl);
		}

        webViewCtrl = PopupUtility.CreateWebViewPopup(helpUrl, true, "webview", WebViewLinkProcess, true, false);
	}

	private InformationController informationCtrl;
	public InformationController GetInformationPopup
	{
		get {
	    	return informationCtrl;
		}
	}

    public void OnInformationButton()
    {
		if (informationCtrl != null)
		{
			informationCtrl.Open();
		}
	}

	public void WebViewLinkProcess(string path, Dictionary<string, string> args)
	{
        string msg = path + ":";

        foreach (KeyValuePair<string, string > kvp in args)
        {
            msg = msg + kvp.Key + "=>" + kvp.Value + ":";
        }
	}

    // ヘッダー取得
    public bool IsHeaderOffButton()
    {
        // Also true when enableOnOffButton was false at Start, since that hides the off sprite.
        return !this.offBtnSprite.enabled;
    }

    // ヘッダーアニメ再生
	public void StartHeaderAnime()
	{
		if (UIAnime)
		{
			UIAnime.StartAnime();
		}
	}

	// ヘッダーアニメ終了
	public void EndHeaderAnime()
	{
		if (UIAnime)
		{
			UIAnime.EndAnime();
		}
	}

    //ヘッダーアニメ再生中？
    public bool IsExecHeaderAnime()
    {
        return (UIAnime && UIAnime.IsPlay());
    }

	//ニュースアイコンアニメ再生
	public void StartNewsIconAnime()
	{
		if (uiNewsAnime)
		{
            this.uiNewsAnime.Play();
		}
	}

    //ニュースアイコンアニメ再生中？
    public bool IsExecNewsIconAnime()
	{
		return (uiNewsAnime && uiNewsAnime.IsPlay());
	}

    /// ユーザー名を設定する
    public bool SetUserName(string userName)
    {
        return GameUtility.SetLabelText(this.userNameObject, userName);
    }

    public bool SetUserJewel(string jewel)
    {
        return GameUtility.SetLabelText(this.jewelObject, jewel);
    }

    public bool SetUserCoin(string coin)
    {
        return GameUtility.SetLabelText(this.coinObject, coin);
    }

	//ニュースアイコン表示
	public void SetActiveNews(bool enable = true)
	{
        if (this.newsObject != null)
        {
            this.newsObject.SetActive(enable);
        }
	}

	//ヘルプアイコン表示
	public void SetActiveHelp(bool enable = true)
	{
        if (this.helpObject != null)
        {
            this.helpObject.SetActive(enable);
        }
	}

	public void SetOnOffBtn(bool enable)
	{
		// Both sprites get the same value, but only offBtnSprite is checked for null.
		if (this.offBtnSprite != null)
		{
			offBtnSprite.enabled = enable;
			onBtnSprite.enabled = enable;
		}
	}
	
	public void SetOnBtn(bool enable)
	{
		if (this.onBtnSprite != null)
		{
			onBtnSprite.enabled = enable;
		}
	}
	
	public void SetOffBtn(bool enable)
	{
		if (this.offBtnSprite != null)
		{
			offBtnSprite.enabled = enable;
		}
	}

	//キャラアイコンの表示切替（すべてのキャラクターではなく自分の選択しているキャラアイコン）
	public void SetCharacterIcon(bool enable)
	{
		// The icon is null until Start finds the CharaIcon child, so calls before Start do
		// nothing.
		if (this.headerUiCharaIcon != null)
		{
			headerUiCharaIcon.SetActive(enable);
		}
	}

    public void SetHelpUrl(string url)
    {
        helpUrl = url;
    }
}
