/*
 * Runs the character detail scene as a per-frame state machine: Update dispatches on eSubTask, and
 * each step advances the state once its wait is over. The first steps load the selected
 * character's image and detail bundles, instantiate them, fade in and play the UI animations. The
 * scene then idles in ESubTaskUpdate until OnSetCharacter or OnBack reacts to a button. Confirming
 * the popup plays a select voice, sends the route change and waits for OnJsonParsed, then shows a
 * loading page whose bar follows the download. That page's click callback calls OnLoadEnd, which
 * unloads the character bundles and moves to the MyPage scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSelectDetailController : SceneController
{
	private enum ESubTask
	{
		ESubTaskApiResult = 0,
		ESubTaskAssetLoading,
		ESubTaskFadeIn,
		ESubTaskStartUIAnime,
		ESubTaskStartUIAnimeEnd,
		ESubTaskUpdate,
        ESubTaskChange,
        ESubTaskChangeEnd,
        ESubTaskLoadAssetBundle,
        ESubTaskStartLoading,
        ESubTaskLoadAssetBundleEnd,
		ESubTaskEndScene,
        ESubTaskDecidedCharacter,
        ESubTaskPlayVoice,

		ESubTaskNum
	}

	/// <summary>
	/// Current step of the scene. Update runs the matching SubTask method once per frame, and
	/// ESubTaskNum has no case, so it halts all step processing.
	/// </summary>
	private ESubTask	eSubTask;

    public UISimpleAnimation uiCommonBarAnime;
	private GameObject	charcterObject;

    private GameObject	characterWindow;
	private UISimpleAnimation uiCharaAnime;
	private UISimpleAnimationList uiWindowAnime;

    public DownloadUnit loadUnit = null;
    private LoadingHowToController howToCtrl = null;
    private LoadingManualController manualCtrl = null;
    /// <summary>
    /// Route id read in SubTaskChange. It is reused for the route-change notice, the download group
    /// and the route voice load.
    /// </summary>
    private int selectRouteId = 0;

	public GameObject headerPrefab;
	public GameObject footerPrefab;
	public GameObject fadePrefab;

    CharacterDetailController detailCtrl = null;

    public ClearPopupController clearPopup;
    public StoryDetailPopupController detailPopup;

	AssetUtility assetUtility = null;

	/// <summary>
	/// Keys returned by the asynchronous loads started in SubTaskApiResult; SubTaskAssetLoading
	/// polls them and fetches the bundles through them.
	/// </summary>
	string assetCharaImageKey = null;
	string assetCharaDetailKey = null;

    protected override void Awake ()
	{
        DebugLogManager.I.ClearLog();

        base.Awake();

        // The scene must contain an object named Camera, because the header, fade controller and
        // footer are all parented under it.
        Transform parent = GameObject.Find("Camera").transform;

		//	ヘッダー
		{
			GameObject obj = GameUtility.GameInstantiate(headerPrefab, "Header", parent, new Vector3( 0f, 50f, 0f), Vector3.one);
			Header h = obj.GetComponent<Header>();
			h.eBtnType = Header.EButtonType.None;
			h.enableOnOffButton = false;
		}

		//	フェードコントローラ
		{
			// Scaled to the screen width and height so the fade covers the whole view.
			GameUtility.GameInstantiate(fadePrefab, "FadeController", parent, new Vector3(0f, 0f, -1000f), new Vector3(Screen.width, Screen.height, 1f));
		}
		
		//	フッター
		{
			GameUtility.GameInstantiate(footerPrefab, "Footer", parent, new Vector3(0, -115, 0), Vector3.one);
		}

        ShowLoadingIconAnime();

		// AssetUtility sits on a new object of its own, and every bundle load this scene makes
		// goes through it.
		GameObject assetRoot = new GameObject();
		assetUtility = assetRoot.AddComponent<AssetUtility>();
	}

    protected override void Start()
    {
        // Set before base.Start so the first Update begins with the bundle loads.
        eSubTask = ESubTask.ESubTaskApiResult;
        base.Start();
    }

    protected override void PreRequest(ApiRequest request)
    {
        base.PreRequest(request);

        //	家具取得
        HouseAvatarManager.RequestItems(apiRequest, SaveData.I.UserID);

        request.AddPreRequest("/user/character/get_character", null);
    }


	// Update is called once per frame
	protected override void Update ()
    {
        base.Update();

		switch( eSubTask )
        {
            case ESubTask.ESubTaskApiResult:
                SubTaskApiResult();
                break;

            case ESubTask.ESubTaskAssetLoading:
                SubTaskAssetLoading();
                break;

            case ESubTask.ESubTaskFadeIn:
                SubTaskFadeIn();
                break;

            case ESubTask.ESubTaskStartUIAnime:
                SubTaskStartUIAnime();
                break;

            case ESubTask.ESubTaskStartUIAnimeEnd:
                SubTaskStartUIAnimeEnd();
                break;

            // Idle state: nothing advances until OnSetCharacter or OnBack reacts to a button.
            case ESubTask.ESubTaskUpdate:
                break;

            case ESubTask.ESubTaskChange:
                SubTaskChange();
                break;

            case ESubTask.ESubTaskChangeEnd:
                SubTaskChangeEnd();
                break;

            case ESubTask.ESubTaskLoadAssetBundle:
                SubTaskLoadAssetBundle();
                break;

            case ESubTask.ESubTaskStartLoading:
                SubTaskStartLoading();
                break;

            case ESubTask.ESubTaskLoadAssetBundleEnd:
                SubTaskLoadAssetBundleEnd();
                break;

            case ESubTask.ESubTaskEndScene:
                SubTaskEndScene();
                break;

            case ESubTask.ESubTaskDecidedCharacter:
                SubTaskDecided();
                break;

            case ESubTask.ESubTaskPlayVoice:
                SubTaskPlayVoice();
                break;
        }

	}

    protected override void OnJsonParsed()
    {
        base.OnJsonParsed();

        // Only the reply that arrives while the route change is pending moves the scene on; other
        // parsed replies leave the state as it is.
        if (eSubTask == ESubTask.ESubTaskChange)
        {
            VoiceManager.OnRouteChange(selectRouteId);
            eSubTask = ESubTask.ESubTaskChangeEnd;
        }
    }

	void SubTaskApiResult ()
	{
		int characterIdx = CharacterSelectManager.I.SelectId;
		AssetBundle assetBundle;		
		// Both loads start here and finish asynchronously; SubTaskAssetLoading later fetches the
		// bundles by the returned keys.
		assetCharaImageKey = assetUtility.LoadSelectCharacterImageUI(characterIdx, 1, out assetBundle);
		assetCharaDetailKey = assetUtility.LoadSelectCharacterDetailUI(characterIdx, 1, out assetBundle);
		
		eSubTask = ESubTask.ESubTaskAssetLoading;
	}

	void SubTaskAssetLoading ()
	{
		AssetBundle assetBundle = null;

		int characterIdx = CharacterSelectManager.I.SelectId;
        // Returns on each frame until both loads report done, so the rest of this step runs only
        // once.
        if(!assetUtility.IsDone(assetCharaImageKey) || !assetUtility.IsDone(assetCharaDetailKey))
        {
            return;
        }

        string resourcePath = AssetUtility.CreateExternalSourceCharacterPath(characterIdx);
        AssetBundle charaImageBundle = assetUtility.GetAssetBundle(assetCharaImageKey);
        AssetBundle charaDetailBundle = assetUtility.GetAssetBundle(assetCharaDetailKey);
        Utility.ASSERT_MESS(charaImageBundle != null && charaDetailBundle != null, "InValidAccess");

        // Asset names pad the index to three digits, so index 7 gives characterImage007 and
        // characterDetail007; the character instance below is named with four digits,
        // character_0007.
        string charaImageId = string.Format("characterImage{0:D3}", characterIdx);
        string charaDetailId = string.Format("characterDetail{0:D3}", characterIdx);

        GameObject characterWindowObj = GameObject.Find("CharacterWindowRoot");
        GameObject characterObj = GameObject.Find("CharacterRoot");

        GameObject characterImage = AssetBundleUtility.LoadGameObjectFromAssetBundle(charaImageBundle, resourcePath, charaImageId, ".prefab");
        charcterObject = GameUtility.GameInstantiate(characterImage, string.Format("character_{0:D4}", characterIdx), characterObj.transform, new Vector3(460.0f, -450.0f, 0.0f), new Vector3(1.0f, 1.0f, 1.0f));
        charcterObject.SetActive(true);
        uiCharaAnime = charcterObject.GetComponent<UISimpleAnimation>();
        GameUtility.StartUIAnime(uiCharaAnime);

        GameObject characterDetail = AssetBundleUtility.LoadGameObjectFromAssetBundle(charaDetailBundle, resourcePath, charaDetailId, ".prefab");
        // The window starts at y -1000, out of view, and SubTaskStartUIAnime moves it to the
        // origin when its start animation plays.
        characterWindow = GameUtility.GameInstantiate(characterDetail, string.Format("characterDetail{0:D3}", characterIdx), characterWindowObj.transform, new Vector3(0f, -1000f, 0.0f), new Vector3(1.0f, 1.0f, 1.0f));
        characterWindow.SetActive(true);
        detailCtrl = characterDetail.GetComponent<CharacterDetailController>();

        SetUpCharacter(characterWindow);

        GameObject selectObj = GameObject.Find("BtnCharaSelect");
        if (selectObj != null)
        {
            UIEventTrigger trigger = selectObj.GetComponent<UIEventTrigger>();
            List<EventDelegate> delegateList = new List<EventDelegate>();
            EventDelegate del = new EventDelegate();
            del.target = this;
            del.methodName = "OnSetCharacter";
            delegateList.Add(del);
            // Replaces whatever click handlers the select button had with a single call to
            // OnSetCharacter on this controller.
            trigger.onClick = delegateList;
        }

        if (characterWindow != null && characterWindow.transform.childCount > 0)
        {
            uiWindowAnime = GameUtility.FindChildComponent<UISimpleAnimationList>(characterWindow, "AnimeRoot");
            GameUtility.StartUIAnime(uiWindowAnime);
        }

        eSubTask = ESubTask.ESubTaskFadeIn;
        // The fade starts in the same frame as the state change, and SubTaskFadeIn waits for it to
        // finish.
        FadeController.FadeIn(0.3f);
	}

    /// <summary>
    /// Fills the stage boxes of the detail window from the route data. It expects an AnimeRoot
    /// child holding WindowBox and WindowBoxNext.
    /// </summary>
    public void SetUpCharacter(GameObject root)
    {
        int characterIdx = CharacterSelectManager.I.SelectId;
        int stageCount = StoryRouteManager.I.GetStageCount(characterIdx);
        GameObject animeRoot = root.transform.FindChild("AnimeRoot").gameObject;

        //  ストーリー２以上は非対応
        for (int stage = 0; stage < stageCount && stage < 2; ++stage)
        {
            // Each pass reads the data of its own stage.
            StoryRouteData routeData = StoryRouteManager.I.GetStageData(characterIdx, stage);

            // Stage 0 fills WindowBox and stage 1 fills WindowBoxNext; with a stage count of 3,
            // only these two are filled.
            string objPath = (stage == 0) ? "WindowBox" : "WindowBoxNext";
            GameObject objStage = animeRoot.transform.FindChild(objPath).gameObject;
            CharacterWindowBoxController dataCtrl = objStage.GetComponent<CharacterWindowBoxController>();
            // The change flag is true whenever the count is not 1, so a count of 2 enables the
            // change control on both boxes. No change callback is passed.
            dataCtrl.SetStageData(stage, routeData.sweet_clear, routeData.ecstasy_clear, (stageCount == 1) ? false : true, null);
        }
    }

    void SubTaskFadeIn ()
	{
		if(FadeController.IsExecFade())
		{
			return;
		}        
		// Runs once the fade has ended: the loading icon shown in Awake is hidden and the header
		// and footer animations begin.
		HideLoadingIconAnime();

		StartHeaderAnime();
		StartFooterAnime();


		eSubTask = ESubTask.ESubTaskStartUIAnime;

        return;
	}

	void SubTaskStartUIAnime ()
	{
		// 終了するまで処理しない
		if(IsExecHeaderAnime() || IsExecFooterAnime())
		{
			return;
		}

        // The bar, character and window animations start only after the header and footer
        // animations have finished, and the scene then goes idle.
        GameUtility.PlayUIAnime(uiCommonBarAnime);
		GameUtility.PlayUIAnime(uiCharaAnime);
		characterWindow.transform.localPosition = Vector3.zero;
		GameUtility.PlayUIStartAnime(uiWindowAnime);
	
		eSubTask = ESubTask.ESubTaskUpdate;
	}

	void SubTaskStartUIAnimeEnd ()
	{
		// 終了するまで処理しない
		if(uiWindowAnime.IsPlay())
		{
			return;
		}
		
		eSubTask = ESubTask.ESubTaskUpdate;
	}

	void SubTaskChange ()
	{
        // Waits until the confirmation popup has finished closing, which SelectPopupEnd reports.
        if(!popupEndAnime)
        {
            return;
        }

		EndHeaderAnime();
		EndFooterAnime();

        selectRouteId = StoryRouteManager.I.GetRouteId( CharacterSelectManager.I.SelectId );
        // The route request is queued on apiRequest and sent below. The state stays ESubTaskChange
        // until OnJsonParsed sees the reply.
        StoryRouteManager.SetStoryRoute(apiRequest, selectRouteId);

        // Cleared so this step returns early and does not send again on the frames spent waiting
        // for the reply.
        popupEndAnime = false;
        SendRequests();
	}

	void SubTaskChangeEnd ()
	{
        eSubTask = ESubTask.ESubTaskLoadAssetBundle;
	}

    void SubTaskLoadAssetBundle ()
    {
        // ロードページを開く
        if (CharacterSelectManager.I.InitCharacterSelect)
        {
            // InitCharacterSelect chooses the how-to loading page; otherwise the manual page is
            // shown. Both start with an empty bar.
            howToCtrl = LoadingUtility.ShowLoadingHowToUI();
            howToCtrl.enabled = true;
            howToCtrl.SetLoadRatio(0.0f);
        }
        else
        {
            manualCtrl = LoadingUtility.ShowLoadingManualUI();
			manualCtrl.enabled = true;
            manualCtrl.SetLoadRatio(0.0f);
        }

        // Update stops until the reply to the request sent below turns the component back on;
        // Update then drives the load bar up to OnLoadEnd.
        enabled = false;

		ShowLoadingIconAnime();

        {
            // Each route has its own download group, offset by 100, so route 3 gives group 103.
            loadUnit.SetDownloadGroup(100 + selectRouteId);
            loadUnit.AddLoadRequest();

            StartCoroutine(apiRequest.SendRequests());
        }

        eSubTask = ESubTask.ESubTaskStartLoading;
    }

	void SubTaskStartLoading ()
	{
		ShowLoadingIconAnime();


        eSubTask = ESubTask.ESubTaskLoadAssetBundleEnd;
	}
	
	void SubTaskLoadAssetBundleEnd ()
	{
        // While the ratio is below 1, the bar is updated and the step returns. At exactly 1, the
        // bar is filled and the scene moves on. A ratio above 1 skips the bar update, and with no
        // loading page the step goes on at once.
        if (howToCtrl != null)
        {
            // ロードバーの進捗セット
            float ratio = loadUnit.GetLoadRatio();
            if (ratio <= 1.0f)
            {
                howToCtrl.SetLoadRatio(ratio);
                if (ratio < 1.0f)
                {
                    // 読み込み中はこの先はやらない
                    return;
                }
            }
        }
        else if (manualCtrl != null)
        {
            // ロードバーの進捗セット
            float ratio = loadUnit.GetLoadRatio();
            if (ratio <= 1.0f)
            {
                manualCtrl.SetLoadRatio(ratio);
                if (ratio < 1.0f)
                {
                    // 読み込み中はこの先はやらない
                    return;
                }
            }
        }
        // Shown when loading is complete. SubTaskEndScene then wires the loading page's click to
        // OnLoadEnd.
        ShowLoadingTapIconAnime();

        eSubTask = ESubTask.ESubTaskEndScene;

        //	ルートのボイスロード
        VoiceManager.I.LoadRouteVoice(selectRouteId);
    }

	void SubTaskEndScene ()
	{
        if (howToCtrl != null)
        {
            // This runs on every frame spent in ESubTaskEndScene, so the handler can be added more
            // than once. OnLoadEnd checks the state, so only its first call acts.
            howToCtrl.clickCallBack += OnLoadEnd;
        }
        else if (manualCtrl != null)
        {
            manualCtrl.clickCallBack += OnLoadEnd;
        }
	}

    void SubTaskDecided()
    {
		int characterIdx = CharacterSelectManager.I.SelectId;
        // When the character has no select voice, nothing is stopped or played.
        string voice = CharacterDataManager.I.GetCharacterData(characterIdx).GetVoice(CharacterData.VoiceType.ESelect);
        if(voice != null)
        {
            if(VoiceManager.I.IsPlaying())
            {
                VoiceManager.I.StopVoice();
            }
            VoiceManager.I.PlayVoice(voice);
        }

        // The blocker stops input while the voice plays, and SubTaskPlayVoice hides it.
        UIUtility.ShowBlocker(5000);
        eSubTask = ESubTask.ESubTaskPlayVoice;
    }

    void SubTaskPlayVoice()
    {
        // Polled each frame; once no voice is playing, input is unblocked and the route change
        // begins.
        if(!VoiceManager.I.IsPlaying())
        {
            UIUtility.HideBlocker();
            eSubTask = ESubTask.ESubTaskChange;
        }
    }

    public void OnDestroy()
    {
    }


    public void OnLoadEnd()
    {
        // Acts only in ESubTaskEndScene. Setting ESubTaskNum right away makes later calls do
        // nothing and halts Update's step handling.
        if (eSubTask == ESubTask.ESubTaskEndScene)
        {
			SoundManager.I.PlaySound(SoundConfig.SE.seu02);
			eSubTask = ESubTask.ESubTaskNum;

            HideLoadingIconAnime();

            // Releases the character model, texture, motion and UI bundles by key before leaving
            // the scene.
            AssetManager.I.FindUnloadAssetBundle("character_model_key", true);
            AssetManager.I.FindUnloadAssetBundle("character_model_texture_key", true);
            AssetManager.I.FindUnloadAssetBundle("character_motion_key", true);
            AssetManager.I.FindUnloadAssetBundle("character_ui_key", true);
            CharacterMessageManager.I.Clear();

            // The completion message chosen in OnSetCharacter is queued as a notice for the MyPage
            // scene.
            NotifyPopupManager.I.Add(" ", settingEndMessage, 0, 22, GameScene.EScene.MyPage, ScriptPopupController.ScriptPopupSize.AutoSmall, ScriptPopupController.ButtonLayout.None);

            LocalFile2.DeleteAllTemporary();

            FadeController.loadMyPageScene();

            eSubTask = ESubTask.ESubTaskNum;
        }
    }

    /// <summary>
    /// Set by SelectPopupEnd once the popup has closed, and read and cleared by SubTaskChange.
    /// </summary>
    private	bool	popupEndAnime = false;                  
    /// <summary>
    /// Completion text picked in OnSetCharacter according to which popup is shown; OnLoadEnd passes
    /// it on after loading.
    /// </summary>
    private	string	settingEndMessage;                  
	private	GameObject		popupInstance = null;

	// set the selected character
    public	void	OnSetCharacter()
    {
        // Accepted only while idle, so taps during loading or animation are ignored.
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
			// Destroys any popup left over from an earlier tap before a new one is built.
			Object.Destroy(popupInstance);

			// When CharacterManager reports character id 0, this param becomes a small plain
			// confirmation. For any other id it becomes a larger popup warning that progress will
			// be reset.
			CreatePopupParam	param = new CreatePopupParam();

		   	param.name      = "popup";
			param.bodyColor = ScriptPopupController.TextColor.White;
			param.closeBtn  = true;
			popupEndAnime = false;

			// Yes moves the scene to ESubTaskDecidedCharacter through CharacterSelectPopup, and
			// the close callback lets SubTaskChange proceed.
			param.callback = new ScriptPopupButtonHandler(CharacterSelectPopup);
			param.closeEndCallBack = new System.Action(SelectPopupEnd);
		
			//	選択中のキャラクター取得
			if(CharacterManager.I.CharacterId == 0)
			{
				param.title     = string.Empty;
				param.body      = "[000000]このキャラクターを\n選択してよろしいですか？[-]";
				param.titleFontSize = 0;
				param.titleSpaceX = 0;
				param.bodyFontSize = 23;
				param.bodySpaceY = 5;
		        param.bodyTopAnchorOffset = 30;

                popupInstance = PopupUtility.ShowSmallYesNoPopup(param);
                settingEndMessage = "キャラクターを選択しました";
            }
			else
			{
				param.title = "[0044b4]キャラクターを変更します[-]";
				param.body = "[000000]現在選択中のキャラの\n[e20065]ストーリー進行、本編ラブ度、\n選択肢ポイント[-]がリセットされますが\nよろしいですか？[-]";
				param.titleFont = EScriptPopupFont.Yugasou;
				param.titleColor = ScriptPopupController.TextColor.White;

				param.titleFontSize = 28;
				param.titleSpaceX = -3;
				param.bodyFontSize = 20;
				param.bodySpaceY = 8;
                param.showIcon = true;
                param.topAnchorOffset = -168;
                param.bottomAnchor = -200;

                settingEndMessage = "キャラクター変更が完了しました";
				popupInstance = PopupUtility.ShowMiddleYesNoPopup(param);
            }
        }
    }

    void CharacterSelectPopup(ScriptPopupButton button)
    {
        // Any other button leaves the state at ESubTaskUpdate, so the select button can be tapped
        // again.
        if (button == ScriptPopupButton.Yes)
        {
            eSubTask = CharacterSelectDetailController.ESubTask.ESubTaskDecidedCharacter;
        }
    }

    void SelectPopupEnd()
    {
        popupEndAnime = true;
    }

    //戻るボタン
    public	void	OnBack()
    {
        // Accepted only while idle. The back flag is set before the fade to the character select
        // scene, and ESubTaskNum stops all further steps.
        if (eSubTask == ESubTask.ESubTaskUpdate)
        {
            CharacterSelectManager.I.BackCharacterSelect = true;
            FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.CharaSelect, 0.3f, true );

            eSubTask			= ESubTask.ESubTaskNum;
        }
    }
}
