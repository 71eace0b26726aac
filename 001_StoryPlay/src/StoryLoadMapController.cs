/*
 * Runs the story load map scene. Awake builds the header, fade, footer and common bar under the
 * Camera object. The pre-request queues the user's character list and the story play info, and
 * each Update frame runs one step of the eSubTask state machine. For the shown character, the
 * steps load the icon and name bundles, set their textures, fade in, play the header and footer
 * animations, light the reached route buttons and set the scroll bar, then idle in ESubTaskUpdate.
 * Character switching and back act only while idle: switching restarts at ESubTaskApiResult, and
 * back runs the end animations and then fades to eNextScene.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryLoadMapController : SceneController
{
    /** サブのタスク */
    private enum ESubTask
    {
        ESubTaskApiResult = 0,              // ApiのResultによって次のステータスが変わる
        ESubTaskAssetLoading,               // AssetLoading中
        ESubTaskInit,                       // 初期化
        ESubTaskFadeIn,                     // フェードイン
        ESubTaskStartUIAnime,               // UIのスタートアニメーション開始
        ESubTaskStartUIAnimeEnd,            // UIのスタートアニメーション終了
        ESubTaskUpdate,                     // 更新中
        ESubTaskStartEndUIAnime,            // UIの終了アニメーション
        ESubTaskStartEndAnime,              // タイトル終了アニメーション
        ESubTaskEndAnime,                   // 終了アニメーション終了
        ESubTaskNextScene,                  // シーン切り替えへ移行

        ESubTaskNum,
    }

    ESubTask eSubTask;
    /// <summary>
    /// OnBack sets this before the end sequence starts, and SubTaskEndAnime fades out to it.
    /// </summary>
    GameScene.EScene eNextScene;

    public GameObject headerPrefab;
    public GameObject footerPrefab;
    public GameObject fadePrefab;
    public GameObject commonBarPrefab;

    AssetUtility assetUtility;
    string assetIconUIKey;
    string assetNameUIKey;

    public string commonBarText;
    public int commonBarFontSize;

    public StoryMapBtnRootController mapBtnCtrl;
    public StoryLoadMapFateController mapFateCtrl;

    CommonBarController commonBarCtrl;

    GameObject popupInstance;
    public Texture2D popupTexture;

    public UITexture uiStoryMapName;
    public UITexture uiStoryMapBoy;

    UIButtonSelector uiFateSelector;

    /// <summary>
    /// This is the character whose map is shown. It starts as CharacterManager's character, or 1
    /// when that id is 0, and then changes through OnNextCharacter and OnPrevCharacter.
    /// </summary>
    int currentCharaId;

    public UIScrollBar uiScrollBar;
    /// <summary>
    /// This makes the common bar's show animation play only on the first setup, not again after a
    /// character switch.
    /// </summary>
    bool reload = false;

    protected override void Awake()
    {
        base.Awake();

		Transform basicParent = GameObject.Find("Camera").transform;
		// ヘッダ
		{
			string name = "Header";
            GameObject header = GameUtility.GameInstantiate(headerPrefab, name, basicParent, new Vector3(0, 50, 0), Vector3.one);
            Header headerData = header.GetComponent<Header>();
            headerData.eBtnType = Header.EButtonType.Help;
            headerData.enableOnOffButton = false;
            headerData.SetHelpUrl(WebViewConfig.WEBVIEW_ALBUM_STORY_LOAD_MAP);
		}

		// フェード
		{
			string name = "FadeController";
			GameObject obj = GameUtility.GameInstantiate(fadePrefab, name, basicParent, new Vector3(0, 0, -1000), new Vector3(Screen.width, Screen.height, 1f));
		}
		// フッタ
		{
			string name = "Footer";
            GameObject footer = GameUtility.GameInstantiate(footerPrefab, name, basicParent, new Vector3(0, -115, 0), Vector3.one);
		}

        {
            string name = "CommonBar";
			GameObject commonBar = GameUtility.GameInstantiate(commonBarPrefab, name, basicParent, new Vector3(-265, 0, 0), Vector3.one);

            commonBarCtrl = commonBar.GetComponent<CommonBarController>();
            commonBarCtrl.SetText(commonBarText, commonBarFontSize, NGUIText.Alignment.Center);
            // The common bar's button leads to OnBack, which acts only in the idle state.
            commonBarCtrl.OnBtnEvent += OnBack;
        }

        {
            GameObject obj = new GameObject();
            // AssetUtility lives on a new empty GameObject of its own, and its loads are tracked
            // by the keys stored below.
            assetUtility = obj.AddComponent<AssetUtility>();
        }

        uiFateSelector = GetComponent<UIButtonSelector>();
        uiFateSelector.SetActive("On");
    }

    protected override void Start()
    {
        int charaId = CharacterManager.I.CharacterId;
        // For example, a CharacterId of 0 falls back to character 1.
        charaId = charaId != 0 ? charaId : 1;

        currentCharaId = charaId;

        base.Start();

        eSubTask = ESubTask.ESubTaskApiResult;
    }

    protected override void PreRequest(ApiRequest request)
    {
        // The character list is requested for this device's sns_id. SubTaskApiResult later reads
        // the choice point and route data from StoryLoadMapManager.
        apiRequest.AddPreRequest("/user/character/get_all", 
            new System.Collections.Generic.Dictionary<string, string>()
            {
                {"sns_id", SaveData.I.UserID.ToString() }
            }
        );

        apiRequest.AddPreRequest("/story/play/get_info");
    }

    protected override void Update()
    {
        base.Update();

        // Each step function changes eSubTask itself when it finishes. ESubTaskUpdate and
        // ESubTaskNextScene do nothing while they last.
        switch(eSubTask)
        {
            case ESubTask.ESubTaskApiResult:        SubTaskApiResult();        break;            
            case ESubTask.ESubTaskAssetLoading:     SubTaskAssetLoading();     break;
            case ESubTask.ESubTaskInit:             SubTaskInit();             break;
            case ESubTask.ESubTaskFadeIn:           SubTaskFadeIn();           break;
            case ESubTask.ESubTaskStartUIAnime:     SubTaskStartUIAnime();     break;
            case ESubTask.ESubTaskStartUIAnimeEnd:  SubTaskStartUIAnimeEnd();  break;
            case ESubTask.ESubTaskUpdate:           break;
            case ESubTask.ESubTaskStartEndUIAnime:  SubTaskStartEndUIAnime();  break;
            case ESubTask.ESubTaskStartEndAnime:    SubTaskStartEndAnime();    break;
            case ESubTask.ESubTaskEndAnime:         SubTaskEndAnime();         break; 
            case ESubTask.ESubTaskNextScene:        break;
        }
    }

    private void SubTaskApiResult()
    {
        // Every button is turned off before the map is rebuilt, so buttons lit for a previously
        // shown character do not stay on.
        mapBtnCtrl.SetDeActive();

        mapFateCtrl.SetChoicePoint(StoryLoadMapManager.I.GetChoicePoint(currentCharaId));

		// アセットバンドルロード				
        AssetBundle assetBundleIcon;
        {
            // The returned keys are kept for IsDone and GetAssetBundle. When either bundle comes
            // back null, a loading icon is shown and the scene waits in ESubTaskAssetLoading;
            // otherwise it goes straight to ESubTaskInit.
            assetIconUIKey = assetUtility.LoadStoryLoadMapUI(currentCharaId, 1, "icon", out assetBundleIcon);
        }

        AssetBundle assetBundleName;
        {
            assetNameUIKey = assetUtility.LoadStoryLoadMapUI(currentCharaId, 1, "name", out assetBundleName);
        }

        if (assetBundleIcon == null || assetBundleName == null)
        {
            eSubTask = ESubTask.ESubTaskAssetLoading;
            LoadingIconManager.I.ShowLoadingIconAnime();
        }
        else
        {
            eSubTask = ESubTask.ESubTaskInit;
        }
    }

    private void SubTaskAssetLoading()
    {
        // Both loads must report done before the loading icon is hidden.
        if (assetUtility.IsDone(assetIconUIKey) == false ||
            assetUtility.IsDone(assetNameUIKey) == false)
        {
            return;
        }

        LoadingIconManager.I.HideLoadingIconAnime();

        eSubTask = ESubTask.ESubTaskInit;
    }

    private void SubTaskInit()
    {
        AssetBundle assetBundleIcon = assetUtility.GetAssetBundle(assetIconUIKey);
        AssetBundle assetBundleName = assetUtility.GetAssetBundle(assetNameUIKey);
        Utility.ASSERT_MESS(assetBundleIcon != null && assetBundleName != null, "InValidAccess");

        string res = AssetUtility.CreateExternalSourceCharacterPath(currentCharaId);

        // The id is padded to three digits, so character 7 gives
        // "character007_ui_storyloadmapicon".
        string nameIcon = string.Format("character{0:D3}_ui_storyloadmapicon", currentCharaId);
        string nameName = string.Format("character{0:D3}_ui_storyloadmapname", currentCharaId);

        Texture2D icon = AssetBundleUtility.LoadTextureFromAssetBundle(assetBundleIcon, res, nameIcon, ".png");
        Texture2D name = AssetBundleUtility.LoadTextureFromAssetBundle(assetBundleName, res, nameName, ".png");

        // The textures are replaced only when both load. Otherwise the previous images stay.
        if (icon != null && name != null)
        {
            uiStoryMapName.mainTexture = name;
            uiStoryMapBoy.mainTexture = icon;

            uiStoryMapName.MakePixelPerfect();
            uiStoryMapBoy.MakePixelPerfect();
        }

		// フェードインチェック		
        if (FadeController.IsFadeIn())
        {
            eSubTask = ESubTask.ESubTaskStartUIAnime;
        }
        else
        {
			FadeController.FadeIn(0.3f);
            eSubTask = ESubTask.ESubTaskFadeIn;
        }
    }

	private void SubTaskFadeIn()
	{
        if (FadeController.IsExecFade())
        {
            return;
        }

        StartHeaderAnime();
        StartFooterAnime();

        eSubTask = ESubTask.ESubTaskStartUIAnime;
	}

	private void SubTaskStartUIAnime()
	{
        if (IsExecHeaderAnime() == true ||
            IsExecFooterAnime() == true)
        {
            return;
        }

        if(reload == false)
        {
            commonBarCtrl.ShowAnime();
            reload = true;
        }

        int cnt = 0;

        // Each route entry lights the button whose story id and branch type match it.
        var route = StoryLoadMapManager.I.GetRouteData(currentCharaId);

        cnt = route.Count();

        {
            for(int i = 0; i < cnt; ++i)
            {
                var routeData = route.GetRouteData(i);

                mapBtnCtrl.SetActive(routeData);
            }
        }

        int activeNum = mapBtnCtrl.GetActiveCount();

        // Worked example: 3 or fewer active buttons give iip 0 and a value of 1. Five give iip 2
        // and a value of 1 - 2/11, about 0.82. Fourteen or more give 0.
        float iip = (activeNum < 4) ? 0.0f : activeNum - 3;

        float value = 1.0f - Mathf.Clamp01(iip / 11.0f);

        uiScrollBar.value = value;

        // The roadmap tutorial event fires only after the buttons and scroll bar are set.
        TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.roadmap.ToString());

        eSubTask = ESubTask.ESubTaskStartUIAnimeEnd;
	}

    /// <summary>
    /// This step only hands over to the idle state on the next frame.
    /// </summary>
    private void SubTaskStartUIAnimeEnd()
    {
        eSubTask = ESubTask.ESubTaskUpdate;
    }

	private void SubTaskStartEndUIAnime()
	{
        // The end sequence hides the common bar, waits for it, plays the header and footer end
        // animations, waits again, and then unloads and fades.
        commonBarCtrl.HideAnime();

        eSubTask = ESubTask.ESubTaskStartEndAnime;
	}

	private void SubTaskStartEndAnime()
	{
		if(commonBarCtrl.IsAnime())
		{
			return;
		}
        
        EndHeaderAnime();

        EndFooterAnime();

        eSubTask = ESubTask.ESubTaskEndAnime;
	}

	private void SubTaskEndAnime()
	{
        if (IsExecHeaderAnime() == true ||
            IsExecFooterAnime() == true)
        {
            return;
        }

        string assetBundleName = "ui_storyloadmap"; 
        {
            // The story load map UI bundle is released by name before the scene changes.
            AssetManager.I.FindUnloadAssetBundle(assetBundleName, true);
        }

        // The state is set before the fade starts, so no further step runs while the scene fades
        // out.
        eSubTask = ESubTask.ESubTaskNextScene;

        FadeController.FadeOutApplicationLoadLevel(eNextScene, 0.3f, true);
	}

    public void OnNextCharacter()
    {
        // Input is ignored unless the scene is idle, so a tap during loading or an animation
        // cannot restart the sequence partway.
        if(eSubTask != ESubTask.ESubTaskUpdate)
        {
            return;
        }

        CharacterData charaData = CharacterDataManager.I.GetNextCharacterData(currentCharaId);

        // When no next character is returned, the current one stays and nothing reloads.
        if(Utility.VERIFY(charaData != null) == false)
        {
            return;
        }

        currentCharaId = charaData.id;

        StartCharacterLoading();
    }

    public void OnPrevCharacter()
    {
        if(eSubTask != ESubTask.ESubTaskUpdate)
        {
            return;
        }

        CharacterData charaData = CharacterDataManager.I.GetPrevCharacterData(currentCharaId);

        if(Utility.VERIFY(charaData != null) == false)
        {
            return;
        }

        currentCharaId = charaData.id;

        StartCharacterLoading();
    }

    private void StartCharacterLoading()
    {
        uiFateSelector.SetAllDeActive();

        // The fate selector shows On only for the user's current character and Off for any other.
        if(currentCharaId == CharacterManager.I.CharacterId)
        {
            uiFateSelector.SetActive("On");
        }
        else
        {
            uiFateSelector.SetActive("Off");
        }

        // This restarts the sequence from ESubTaskApiResult using data already fetched by the
        // pre-request; no new request is sent here.
        eSubTask = ESubTask.ESubTaskApiResult;
    }

    public void OnBack()
    {
        // Back works only while idle, which prevents the end sequence from starting twice or
        // during setup.
        if(eSubTask == ESubTask.ESubTaskUpdate)
        {
            eSubTask = ESubTask.ESubTaskStartEndUIAnime;
            eNextScene = GameScene.EScene.Back;
        }
    }

    public void OnClearPopup()
    {
        // As with the story buttons, a popup is created only while no earlier instance still
        // exists.
        if (popupInstance == null)
        {
            popupInstance = PopupUtility.ShowAllPopup("AllImagePopup", popupTexture, null, null);

            GameObject popupRoot = GameObject.Find("PopupRoot");

            popupInstance.transform.parent = popupRoot.transform;
        }
    }
}
