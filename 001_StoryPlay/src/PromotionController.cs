/*
 * Runs the promotion popup as a per-frame state machine. PreRequest queues a
 * "/user/popup/promotion" request with the user id. When requests complete and the popup is not
 * running, the state moves to LoadCheckCampaign. That state starts one image-load coroutine for
 * each promotion element, collecting textures by element id. LoadWaitCheckCampaign waits until the
 * texture count matches the number of elements still in state None. Setting then waits for an
 * outside call to Run before CreateUI stacks image and button clones into a scroll view and shows
 * the popup. OnBack hides the popup and moves to Exit, which tears it down and returns to Wait.
 */
using UnityEngine;
using System.Collections.Generic;	// List/Dictionary用

/// <summary>
/// Promotionの管理.
/// </summary>
public class PromotionController :  UnitBehaviour {

    /// <summary>
	/// 状態.
	/// </summary>
	enum ESubState 
	{
	    Wait,
		LoadCheckCampaign,
	    LoadWaitCheckCampaign,
	    Run,
		Setting,
		Exit,
	}

 	ESubState eSubState = ESubState.Wait;
	bool _IsRunning = false; 

    /// <summary>
	/// 実行中フラグ.
	/// </summary>
    public bool IsRunning
	{
		get { return _IsRunning; }
		private set	{	_IsRunning = value; }
	}
    /// <summary>
	/// 処理完了を取得します.
	/// </summary>
	public bool IsFinish
	{
		get	{	return !IsRunning;	}
	}

	public GameObject scriptBlock = null;
	public GameObject promotionUI = null;
	public GameObject backgroundBase = null;
	public GameObject buttonBase = null;

	GameObject	downloadObject = null;
	TextureDownLoader textureDownLoader = null;
    Popup3DAnimator popupAnime = null;
	
	Dictionary<int , Texture2D> textureList = null;
	ApiRequest apiRequest;

	//override
	protected override void Awake()
	{
		// A separate scene object hosts the TextureDownLoader; its load callback is registered but
		// does nothing.
		downloadObject = new GameObject();
		downloadObject.name = "TextureDownloadObject";

		textureDownLoader = downloadObject.AddComponent<TextureDownLoader>();
		textureDownLoader.loadCallBack += OnLoadCallBack;
	}

	public override void PreRequest(ApiRequest request)
	{
		apiRequest = request;

		Dictionary<string, string> query = new Dictionary<string, string>() {
			{"sns_id", SaveData.I.UserID.ToString()},
		};
		
		request.AddPreRequest("/user/popup/promotion", query);
	}

	public override void OnRequestCompleted()
	{
        // A completed request does not restart loading while the popup is shown.
        if (IsRunning == false)
        {
            int execCount = PromotionManager.I.GetExecCount();
            if (execCount > 0)
            {
                Promotion info = PromotionManager.I.GetExecPopup();

                if (info.eImageType == Promotion.EImageType.Image)
                {
                    // GetExecPopup returns the first list entry, so only that element's texture is
                    // fetched here, apart from the per-element loads done later.
                    textureDownLoader.GetTexture(info.texture, info.filePath, null);
                }
            }

            eSubState = ESubState.LoadCheckCampaign;
        }
    }
	
    //外部より実行開始命令を行うメソッドです.
	public void Run()
	{
	    IsRunning = true;
	}

	//状態更新
	protected override void Update ()
	{
		switch (eSubState)
		{
			case ESubState.Wait:break;
	        case ESubState.LoadCheckCampaign:
                LoadCheckCampaign(); 
	            eSubState = ESubState.LoadWaitCheckCampaign; 
	            break;
	        case ESubState.LoadWaitCheckCampaign:
	        {
	            // Every element must call back before the popup can be set up; if any load never
	            // calls back, the state stays here.
	            if (textureList.Count != PromotionManager.I.GetExecCount())
	            {
	                return;
	            }

	            eSubState = ESubState.Setting; break;
	        }
	        case ESubState.Setting:
	        {
	            // Holds until Run has been called from outside.
	            if (IsRunning == false)
	            {
	                return;
	            }

	            CreateUI();
	            eSubState = ESubState.Run;
	            break;
	        }
			case ESubState.Run:	
			{
				if(IsRunning) eSubState = ESubState.Wait;
				break;	            
			}
			// Reached only through OnBack.
			case ESubState.Exit: Dispose(); break;
		}
		base.Update();
	}

	//Callback
	public void OnLoadCallBack(GameObject loadObject, bool bLoadEnd, bool bSetTexture)
	{
	}
	//チェックキャンペーン情報の取得
	void LoadCheckCampaign()
	{
	    // Rebuilt on each load pass. callbackSetTexture uses Add, so two elements with the same
	    // promotionElementId would throw.
	    textureList = new Dictionary<int, Texture2D>();

	    List<Promotion> list = new List<Promotion>();
	    list = PromotionManager.I.GetPromotionElementList();

	    foreach (Promotion v in list)
	    {
	        StartCoroutine(UIUtility.LoadImageCb(v.filePath, callbackSetTexture, v.promotionElementId));
	    }
	}

	void CreateUI()
	{
		GameObject obj = GameObject.Find("UI Root");
		Camera camera = GameUtility.FindChildComponent<Camera>(obj , "Camera");
		int Height1 = 0;
		int Width1 = 0;
		int limitCount = 0;
		
	    // Elements stack downward from y = -227. Each later element's centre moves down by half
	    // the previous height plus half its own, with 0.5 of overlap. A 200-high first image at
	    // -227 and a 100-high second give -227 - 100 - 50 + 0.5 = -376.5. The halves use integer
	    // division, so odd heights round down.
	    float posY = -227f;
	    float offsetY = 0.5f;

	    //Instance生成
	    List<Promotion> list = new List<Promotion>();
	    list = PromotionManager.I.GetPromotionElementList();

	    foreach (Promotion v in list)
	    {
	        if (v.eImageType == Promotion.EImageType.Image)
	        {
	            GameObject bgObject = Instantiate(backgroundBase) as GameObject;
	            bgObject.name = string.Format("{0:D4}_BgElement", v.promotionElementId);
	            bgObject.transform.parent = promotionUI.transform.FindChild("ScrollView").transform;

	            Texture2D tex;
	            // Relies on a texture having been stored for this element id; the size and
	            // collider are taken from it.
	            textureList.TryGetValue(v.promotionElementId, out tex);

	            bgObject.GetComponent<UITexture>().mainTexture = tex;
	            bgObject.GetComponent<UITexture>().SetDimensions(tex.width, tex.height);
                bgObject.GetComponent<BoxCollider>().size = new Vector3(tex.width, tex.height, 0f);	            

				if (limitCount > 0){ posY = posY - Height1 / 2 - tex.height / 2 + offsetY; }
				
	            bgObject.transform.localPosition = new Vector3(5.0f, posY, 0f);
	            bgObject.transform.localScale = new Vector3(1f, 1f, 1f);
	            bgObject.SetActive(true);
				
				Height1 = tex.height;
				Width1 = tex.width;
	        }
	        else if (v.eImageType == Promotion.EImageType.Btn)
	        {
	            GameObject btnObject = (GameObject)Instantiate(buttonBase);
                btnObject.name = string.Format("{0:D4}_BtnElement", v.promotionElementId);
	            btnObject.transform.parent = promotionUI.transform.FindChild("ScrollView").transform;

	            Texture2D tex;
	            textureList.TryGetValue(v.promotionElementId, out tex);

                GameObject subObj = btnObject.transform.FindChild("Background").gameObject;
	            subObj.GetComponent<UITexture>().mainTexture = tex;
	            subObj.GetComponent<UITexture>().SetDimensions(tex.width, tex.height);
                btnObject.GetComponent<BoxCollider>().size = new Vector3( tex.width, tex.height, 0f);
	            
	            // The button gets its element and the request so its tap can act on its own
	            // promotion.
	            PromotionButtonController controller = GameUtility.GetComponent<PromotionButtonController>(btnObject);
	            controller.Promotion = v;
				controller.SetRequest(apiRequest);
	            
				if (limitCount > 0){ posY = posY - Height1 / 2 - tex.height / 2 + offsetY; }
				
	            btnObject.transform.localPosition = new Vector3(5.0f, posY, 0f);
	            btnObject.transform.localScale = new Vector3(1f, 1f, 1f);

	            btnObject.SetActive(true);
				
				Height1 = tex.height;
				Width1 = tex.width;
	        }

	        // Counts every element, including those that are neither Image nor Btn. Those leave
	        // Height1 unchanged, so the next offset uses the last placed element.
	        limitCount++;
	    }
        
	    // The templates are detached and destroyed once cloned, so the UI can be built only once
	    // for this component.
	    backgroundBase.transform.parent = null;
	    buttonBase.transform.parent = null;

	    Destroy(backgroundBase);
	    Destroy(buttonBase);
		
		GameUtility.AddChild(promotionUI, obj);
		promotionUI.SetActive(true);

		// The camera is set before showPopup so the animator has it when the popup opens.
		promotionUI.GetComponent<Popup3DAnimator>().UIRootCamera = camera;
		popupAnime = promotionUI.GetComponent<Popup3DAnimator>();
		popupAnime.showPopup(false, 0);
	    //NGUI用画面止め
		GameUtility.AddChild(scriptBlock, obj);		
		eSubState = ESubState.Run;
	}
	
	void Dispose()
	{
		 DeleteUI();
		
		IsRunning = false;
		// Hiding the blocker lets input reach the screen behind again.
		scriptBlock.SetActive(false);
		eSubState = ESubState.Wait;
	}
	
	void DeleteUI()
	{	
		base.OnDestroy();
	}

    //コールバック処理を行います.
	void callbackSetTexture(Texture2D loadTex, int key)
	{
	    textureList.Add(key, loadTex);
	}

	public void OnBack()
	{
		// Hides first; the Exit state then runs Dispose on the next Update.
		popupAnime.hidePopup();
		eSubState = ESubState.Exit;
	}
}
