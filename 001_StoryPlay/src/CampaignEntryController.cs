/*
 * Runs a hunt-campaign screen as a state machine that Update advances once per frame through
 * eSubState. PreRequest queues the campaign check call, and once CampaignManager holds open check
 * data, the entry images load; after an outside call to Run, the entry popup is built. The entry
 * button (OnEntry) sends the entry request, and its handler moves on to loading the banner and
 * item icons, after which the top popup is filled and shown. OnPresent switches to the
 * present-list popup, and OnBack tears everything down through Exit. Image loads report back
 * through CbSetTexture into textureList by ETextureId slot, and the wait states poll those slots
 * and the two icon flags.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CampaignEntryController : UnitBehaviour
{
    /// <summary>
    /// Entry, TopReady, Top and Present have no case in Update, and WaitEntryConnect and Wait do
    /// nothing there, so in these states the screen idles until a button or response handler
    /// changes eSubState.
    /// </summary>
    private enum ESubState
    {
        Wait = 0,
        WaitCheckConnect,
        WaitEntryConnect,
        Run,

        LoadCheckCampaign,
        LoadWaitCheckCampaign,

        LoadEntryCampaign,
        LoadWaitEntryCampaign,

        Setting,
        Entry,
        TopReady,
        Top,
        PresentReady,
        Present,
        Exit,
    }
    private ESubState eSubState;

    /// <summary>
    /// Slot numbers for textureList; eTextureMax sizes that array, so any new slot must come before
    /// it.
    /// </summary>
    private enum ETextureId
    {
        eBackground = 0,
        eEntryButton,
        ePopupBackground,
        eTopBanner,
        eBottomBanner,
        eTextureMax,
    }

    public bool IsCampaign { get { return CampaignManager.I.GetCheckData.is_open; } }
    private bool IsConnect { get; set; }
    public bool IsReady { get { return _IsReady; } private set { _IsReady = value; } }
    public bool IsRunning { get { return _IsRunning; } private set { _IsRunning = value; } }
    public bool IsFinish { get { return this.IsRunning == false; } }

    /// <summary>
    /// Start sets this false, and only setCampaignPresent sets it true after building the present
    /// grid; the PresentReady state waits on it before showing that popup.
    /// </summary>
    public bool IsPresentReady { get; set; }    

    /// <summary>
    /// Set false just before the present-list icons are requested, and set true by the callback
    /// given to LoadItemImage; LoadWaitEntryCampaign does not continue until it is true.
    /// </summary>
    public bool IsItemIconLoading { get; private set; }

    /// <summary>
    /// Works like IsItemIconLoading, but for the single next-item icon on the top popup.
    /// </summary>
    public bool nextItemTexLoad { get; private set; }

    private bool _IsReady;
    private bool _IsRunning;

    public GameObject scriptBlock;
    public GameObject campaignEntryPopupUI;
    public GameObject campaignTopPopupUI;
    public GameObject campaignPresentPopupUI;
    /// <summary>
    /// Animator of the popup that the next button press hides: the entry popup after CreateUI, the
    /// top popup after setCampaignTop, and the present popup after OnPresent.
    /// </summary>
    private Popup3DAnimator popupAnime;
    
    /// <summary>
    /// Row template taken out of the present grid by setCampaignPresent; each row is instantiated
    /// from it.
    /// </summary>
    private GameObject presentEntry;
    
    private ApiRequest request;
    /// <summary>
    /// Filled asynchronously by CbSetTexture, one entry per ETextureId; a null slot means that
    /// image has not arrived, which the wait states check.
    /// </summary>
    private Texture2D[] textureList = new Texture2D[(int)ETextureId.eTextureMax];
    /// <summary>
    /// Sized by LoadEntryCampaign and filled by setCampaignPresent with each row's icon widgets, at
    /// the same index as the item in special_item_list, so LoadItemImage can draw each icon into
    /// its cell.
    /// </summary>
    private UITexture[] textures;
    private UISprite[] sprites;
    private ItemIconLoader loadIcon;
    private UITexture nextItemTex;
    private UISprite nextItemSprite;

    protected override void Awake()
    {
        Debug.Log("[Campaign] Awake()");
        base.Awake();
    }

    protected override void Start()
    {
        Debug.Log("[Campaign] Start()");
        this.IsPresentReady = false;
        base.Start();
    }

    /// <summary>
    /// 事前リクエスト.
    /// </summary>
    public override void PreRequest(ApiRequest request)
    {
        base.PreRequest(request);

        // Kept so that EntryRequest can later add the entry call to this same ApiRequest object.
        this.request = request;
        // The check call and character list are only queued here; this class does not send them.
        request.AddPreRequest("/campaign/hunt/check");
        request.ResultReceived += ResultReceivedCampaignCheck;        

        request.AddPreRequest("/user/character/get_all");

        this.eSubState = ESubState.WaitCheckConnect;
    }

    void EntryRequest()
    {
        // Unlike the check calls, the entry call is sent at once by the SendRequests coroutine.
        request.AddPreRequest("/campaign/hunt/entry");
        request.ResultReceived += ResultReceivedCampaignEntry;

        StartCoroutine(request.SendRequests());

        // OnEntry replaces this with TopReady straight after, and neither state does anything in
        // Update, so progress rests on ResultReceivedCampaignEntry.
        this.eSubState = ESubState.WaitEntryConnect;
    }

    /// <summary>
    /// キャンペーンデータ受信.
    /// </summary>
    IEnumerator ResultReceivedCampaignCheck(ApiRequest.ReceiveEvent e)
    {
        // Detaching before the success test means this handler runs at most once for each
        // subscription made in PreRequest, even when the send fails.
        request.ResultReceived -= ResultReceivedCampaignCheck;

        if (!e.Success)
        {
            yield break;
        }

        foreach (var response in e)
        {
            if (!"/campaign/hunt/check".Equals(response.method))
            {
                continue;
            }

            JsonData data = response.data;

            int result = (int)data["result"];
            // A non-zero result leaves eSubState unchanged.
            if (result != 0)
            {
                break;
            }

            // Moving on still depends on Update seeing CampaignManager.I.GetCheckData become
            // non-null; this handler does not read the data.
            this.eSubState = ESubState.WaitCheckConnect;
            break;
        }
    }

    /// <summary>
    /// キャンペーンデータ受信.
    /// </summary>
    IEnumerator ResultReceivedCampaignEntry(ApiRequest.ReceiveEvent e)
    {
        // A failed send keeps the handler attached, so the retried reply comes here; a non-zero
        // result hides the loading icon and the screen exits.
        if (!e.Success)
        {
            yield break;
        }

        // Detaching only after success keeps the handler attached through a failed send.
        request.ResultReceived -= ResultReceivedCampaignEntry;

        foreach (var response in e)
        {
            if (!"/campaign/hunt/entry".Equals(response.method))
            {
                continue;
            }

            JsonData data = response.data;

            int result = (int)data["result"];
            if (result != 0)
            {
                LoadingIconManager.I.HideLoadingIconAnime();
                this.eSubState = ESubState.Exit;
                break;
            }

            // A zero result starts the banner and icon loading that Update runs in
            // LoadEntryCampaign.
            this.eSubState = ESubState.LoadEntryCampaign;
            break;
        }
    }

    protected override void Update()
    {
        switch (this.eSubState)
        {
            case ESubState.Wait:
                break;

            case ESubState.WaitCheckConnect:
                if (CampaignManager.I.GetCheckData != null)
                {
                    // An open campaign goes on to load its entry images; a closed one ends in
                    // Wait, where Update does nothing more.
                    this.eSubState = CampaignManager.I.GetCheckData.is_open ? ESubState.LoadCheckCampaign : this.eSubState = ESubState.Wait;
                }
                break;

            case ESubState.WaitEntryConnect:                
                break;

            case ESubState.Run:
                // After Setting, IsRunning is true, so this case drops to Wait on the next frame;
                // the entry popup then waits for button input.
                if (IsRunning)
                {
                    this.eSubState = ESubState.Wait;
                }
                break;

            case ESubState.LoadCheckCampaign:
                this.LoadCheckCampaign();
                this.eSubState = ESubState.LoadWaitCheckCampaign;
                break;

            case ESubState.LoadWaitCheckCampaign:
                // Using return instead of break skips base.Update() on every frame spent waiting
                // for these three images.
                if (textureList[(int)ETextureId.eBackground] == null
                    || textureList[(int)ETextureId.eEntryButton] == null
                    || textureList[(int)ETextureId.ePopupBackground] == null) return;
                
                this.setCampaignEntry();
                
                this.eSubState = ESubState.Setting;
                break;

            case ESubState.LoadEntryCampaign:
                if (!this.LoadEntryCampaign()) return;
                this.eSubState = ESubState.LoadWaitEntryCampaign;
                break;
                
            case ESubState.LoadWaitEntryCampaign:
                // ePopupBackground is only requested in LoadCheckCampaign; this phase reuses that
                // texture along with the two banners loaded by LoadEntryCampaign.
                if (textureList[(int)ETextureId.ePopupBackground] == null
                    || textureList[(int)ETextureId.eTopBanner] == null
                    || textureList[(int)ETextureId.eBottomBanner] == null
                    || !IsItemIconLoading
                    || !nextItemTexLoad) return;

                // Undoes the scriptBlock activation and loading icon shown by OnEntry.
                scriptBlock.SetActive(false);
                LoadingIconManager.I.HideLoadingIconAnime();

                this.setCampaignTop();
                this.setCampaignPresentTexture();

                // Top has no case in Update; the screen now waits for OnPresent, OnBack or
                // OnHowtoPlay.
                this.eSubState = ESubState.Top;
                break;

            case ESubState.Setting:
                // The entry textures are ready, but the UI is built only after some other code has
                // called Run.
                if (!this.IsRunning)
                {
                    return;
                }
                this.CreateUI();
                this.IsReady = true;

                // CreateUI sets Entry, but this line replaces it, so the next frame runs the Run
                // case.
                this.eSubState = ESubState.Run;
                break;
                
            case ESubState.PresentReady:
                // Waits until setCampaignPresent has built the grid; popupAnime already points at
                // the present popup, set by OnPresent.
                if (this.IsPresentReady)
                {
                    PresentReady();
                }
                break;

            case ESubState.Exit:                
                // Dispose ends in Wait, so the teardown runs only once.
                this.Dispose();
                break;
        }

        base.Update();
    }

    /// <summary>
    /// Lets the Setting state go on to build the UI; this is the outside trigger that the screen
    /// waits for.
    /// </summary>
    public void Run()
    {
        this.IsRunning = true;
    }

    private void Dispose()
    {
        // Resets the flags and returns to Wait, so that a later PreRequest can start the flow
        // again.
        this.DeleteUI();
        this.IsRunning = false;
        this.IsReady = false;
        this.scriptBlock.SetActive(false);
        this.eSubState = ESubState.Wait;
    }

    void CreateUI()
    {
        // Each popup and scriptBlock is parented under the "UI Root" object and given its camera.
        // Only the entry popup is shown; the top and present popups stay hidden until
        // setCampaignTop and OnPresent.
        GameObject uiRoot = GameObject.Find("UI Root");

        Camera uiCamera = GameUtility.FindChildComponent<Camera>(uiRoot, "Camera");

        GameUtility.AddChild(campaignEntryPopupUI, uiRoot);
        campaignEntryPopupUI.SetActive(true);
        campaignEntryPopupUI.GetComponent<Popup3DAnimator>().UIRootCamera = uiCamera;
        this.popupAnime = campaignEntryPopupUI.GetComponent<Popup3DAnimator>();
        popupAnime.showPopup(false, 0);

        GameUtility.AddChild(campaignTopPopupUI, uiRoot);
        campaignTopPopupUI.SetActive(true);
        campaignTopPopupUI.GetComponent<Popup3DAnimator>().UIRootCamera = uiCamera;
        campaignTopPopupUI.GetComponent<Popup3DAnimator>().hidePopup();

        GameUtility.AddChild(campaignPresentPopupUI, uiRoot);
        campaignPresentPopupUI.SetActive(true);
        campaignPresentPopupUI.GetComponent<Popup3DAnimator>().UIRootCamera = uiCamera;
        campaignPresentPopupUI.GetComponent<Popup3DAnimator>().hidePopup();

        GameUtility.AddChild(scriptBlock, uiRoot);

        // Loading of the icon loader starts here; LoadEntryCampaign does nothing until
        // loadIcon.IsFinish() reports it done.
        loadIcon = UIUtility.GetItemIconLoader();
        loadIcon.Load(null);

        // Update overwrites this with Run right after this method returns.
        this.eSubState = ESubState.Entry;
    }

    void PresentReady()
    {
        popupAnime.showPopup(false, 0);
        this.eSubState = ESubState.Present;
    }

    private void DeleteUI()
    {
        // OnDestroy is not defined in this class, so this runs the inherited UnitBehaviour
        // implementation.
        this.OnDestroy();
    }

    void LoadCheckCampaign()
    {
        textureList.Initialize();

        // The three loads run concurrently and may finish in any order; each callback fills its
        // own slot, and LoadWaitCheckCampaign waits for all three.
        StartCoroutine(UIUtility.LoadImageCb(CampaignManager.I.GetCheckData.image_path,
                                             this.CbSetTexture, 
                                             (int)ETextureId.eBackground));

        StartCoroutine(UIUtility.LoadImageCb(CampaignManager.I.GetCheckData.button_image_path,
                                             this.CbSetTexture,
                                             (int)ETextureId.eEntryButton));

        StartCoroutine(UIUtility.LoadImageCb(CampaignManager.I.GetCheckData.popup_image_path,
                                             this.CbSetTexture,
                                             (int)ETextureId.ePopupBackground));
    }

    bool LoadEntryCampaign()
    {
        // Returning false keeps Update in LoadEntryCampaign, so the whole method runs again on a
        // later frame once the loader is done.
        if (!loadIcon.IsFinish())
            return false;

        textureList.Initialize();

        StartCoroutine(UIUtility.LoadImageCb(CampaignManager.I.GetEntryData.top_banner_path,
                                             this.CbSetTexture,
                                             (int)ETextureId.eTopBanner));

        StartCoroutine(UIUtility.LoadImageCb(CampaignManager.I.GetEntryData.bottom_banner_path,
                                             this.CbSetTexture,
                                             (int)ETextureId.eBottomBanner));

        var count = CampaignManager.I.GetEntryData.special_item_list.Count;
        // The arrays must exist before setCampaignPresent stores each row's icon widgets into
        // them.
        textures = new UITexture[count + 1];
        sprites = new UISprite[count + 1];
        // Must run before LoadItemImage below, since it puts the widgets that LoadItemImage draws
        // into textures and sprites.
        this.setCampaignPresent();

        IsItemIconLoading = false;
        StartCoroutine(UIUtility.LoadItemImage(CampaignManager.I.GetEntryData.special_item_list.Count,
                                               CampaignManager.I.GetEntryData.special_item_list.ToArray(),
                                               textures, sprites, loadIcon, () => IsItemIconLoading = true));

        nextItemTex = GameUtility.FindChildComponent<UITexture>(campaignTopPopupUI, "Icon/IconTexture");
        nextItemSprite = GameUtility.FindChildComponent<UISprite>(campaignTopPopupUI, "Icon/IconSprite");
        nextItemTexLoad = false;
        // The next item goes through the same LoadItemImage path as one-element arrays, with its
        // own completion flag.
        StartCoroutine(UIUtility.LoadItemImage(1, 
                                               new GachaManager.ItemData[]{CampaignManager.I.GetEntryData.next_item},
                                               new UITexture[]{nextItemTex},
                                               new UISprite[]{nextItemSprite},
                                               loadIcon, () => nextItemTexLoad = true));

        var charaId = CampaignManager.I.GetEntryData.special_chara_id;
        
        var akumaTexture = GameUtility.FindChildComponent<UITexture>(campaignPresentPopupUI, "ScrollView/ScrollTop/AkumaIcon");
        // Reads the face icon from loadIcon, which the IsFinish check above ensures has loaded.
        akumaTexture.mainTexture = loadIcon.GetCharacterFaceIcon(charaId);
        akumaTexture.MakePixelPerfect();

        return true;
    }

    void setCampaignEntry()
    {
        GameUtility.FindChildComponent<UITexture>(campaignEntryPopupUI, "ScrollView/Background").mainTexture = textureList[(int)ETextureId.eBackground]; 
        GameUtility.FindChildComponent<UITexture>(campaignEntryPopupUI, "BG/BgCP").mainTexture = textureList[(int)ETextureId.ePopupBackground];
        GameUtility.FindChildComponent<UITexture>(campaignEntryPopupUI, "ScrollView/BtnEntryPopUpEntryUp/Background").mainTexture = textureList[(int)ETextureId.eEntryButton];
        // The one eEntryButton texture is used for both the upper and the lower entry button.
        GameUtility.FindChildComponent<UITexture>(campaignEntryPopupUI, "ScrollView/BtnEntryPopUpEntryDown/Background").mainTexture = textureList[(int)ETextureId.eEntryButton];

    }

    void setCampaignTop()
    {
        // From here on the buttons hide the top popup.
        this.popupAnime = campaignTopPopupUI.GetComponent<Popup3DAnimator>();
        popupAnime.showPopup(false, 0);

        GameUtility.FindChildComponent<UITexture>(campaignTopPopupUI, "BgCPPopUpBig").mainTexture = textureList[(int)ETextureId.ePopupBackground];
        GameUtility.FindChildComponent<UITexture>(campaignTopPopupUI, "DecoCPHeader").mainTexture = textureList[(int)ETextureId.eTopBanner];
        GameUtility.FindChildComponent<UITexture>(campaignTopPopupUI, "DecoCPFooter").mainTexture = textureList[(int)ETextureId.eBottomBanner];
        UILabel endCountText = GameUtility.FindChildComponent<UILabel>(campaignTopPopupUI, "DecoCPTicker/EndTimeCountText");
        endCountText.text = CampaignManager.I.GetEntryData.ticker_text;
        // The bracketed hex prefix is NGUI colour markup for the score.
        GameUtility.FindChildComponent<UILabel>(campaignTopPopupUI, "DecoCPPointFrame/PointNumText").text = "[E5004F]" + CampaignManager.I.GetEntryData.total_hunt_item_score.ToString();

        // When clear info exists, the next-reward message is replaced by the completion comment
        // and message.
        if(CampaignManager.I.GetCampaignClearInfo != null)
        {
            GameUtility.FindChildComponent<Transform>(campaignTopPopupUI, "NextMessage").gameObject.SetActive(false);
            UILabel compText = GameUtility.FindChildComponent<UILabel>(campaignTopPopupUI, "CompText");
            compText.gameObject.SetActive(true);
            compText.text = string.Format("[000000]{0}", CampaignManager.I.GetCampaignClearInfo.all_get_obi_comment);

            GameUtility.FindChildComponent<UILabel>(campaignTopPopupUI, "DecoCPTextFrame/PresentText").text = string.Format("[000000]{0}", CampaignManager.I.GetCampaignClearInfo.all_get_message);
        }
        else
        {
            GameUtility.FindChildComponent<Transform>(campaignTopPopupUI, "NextMessage").gameObject.SetActive(true);
            GameUtility.FindChildComponent<Transform>(campaignTopPopupUI, "CompText").gameObject.SetActive(false);

            GachaManager.ItemData item_data = CampaignManager.I.GetEntryData.next_item;

            UILabel nextPointText = GameUtility.FindChildComponent<UILabel>(campaignTopPopupUI, "NextMessage/NextPointText");
            // Width fits the digits plus "pt" at half the font size per character; for example,
            // score 150 with fontSize 24 gives (3+2)*24/2+1 = 61.
            nextPointText.width = (CampaignManager.I.GetEntryData.next_item_hunt_item_score.ToString().Length + 2) * nextPointText.fontSize / 2 + 1;
            nextPointText.text = CampaignManager.I.GetEntryData.next_item_hunt_item_score.ToString() + "pt";

            UILabel footText = GameUtility.FindChildComponent<UILabel>(campaignTopPopupUI, "NextMessage/FootText");
            // Places the footer 5 units to the right of the score label's computed width, so the
            // width must be set first.
            footText.transform.localPosition = new Vector3(nextPointText.transform.localPosition.x + nextPointText.width + 5f, footText.transform.localPosition.y);
            // A zero total score shows the item's details; otherwise the text names the item to be
            // won.
            if (CampaignManager.I.GetEntryData.total_hunt_item_score == 0)
            {
                footText.text = "で特典GET♪";
                GameUtility.FindChildComponent<UILabel>(campaignTopPopupUI, "DecoCPTextFrame/PresentText").text = string.Format("[000000]{0}", item_data.details);
            }
            else
            {
                footText.text = "で…";
                Item.EItem eitem;
                int set_id;
                item_data.GetData(out eitem, out set_id);
                // When eitem is non-zero and all three item ids are at most zero, set_id is
                // appended after the name; otherwise the name is shown alone.
                GameUtility.FindChildComponent<UILabel>(campaignTopPopupUI, "DecoCPTextFrame/PresentText").text =
                    ((int)eitem != 0) && item_data.m_item_id <= 0 && item_data.m_avatar_item_id <= 0 && item_data.m_avatar_room_item_id <= 0 ?
                        string.Format("[000000][E5004F]『{0} {1}』[-]\nをGET！[-]", item_data.name, set_id) : string.Format("[000000][E5004F]『{0}』[-]\nをGET！[-]", item_data.name);
            }
        }
    }

    void setCampaignPresent()
    {
        UILabel endCountText = GameUtility.FindChildComponent<UILabel>(campaignPresentPopupUI, "DecoCPTicker/EndTimeCountText");
        endCountText.text = CampaignManager.I.GetEntryData.ticker_text;

        UILabel charaText = GameUtility.FindChildComponent<UILabel>(campaignPresentPopupUI, "ScrollView/ScrollTop/DecoCPBoyfriendMessage/BoyFriendMessageText");
        charaText.text = string.Format("[000000]{0}", CampaignManager.I.GetEntryData.special_chara_text);

        // The template is detached before the grid is cleared, so the clearing loop does not
        // destroy it; it is kept inactive.
        presentEntry = campaignPresentPopupUI.transform.Find("ScrollView/Grid/Item").gameObject;
        presentEntry.transform.parent = null;
        presentEntry.SetActive(false);

        GameObject grid = campaignPresentPopupUI.transform.Find("ScrollView/Grid").gameObject;
        List<GameObject> gridChild = new List<GameObject>();
        // Children are gathered first because reparenting them while enumerating grid.transform
        // would change the collection being walked.
        foreach(Transform child in grid.transform)
        {
            gridChild.Add(child.gameObject);
        }        

        foreach(GameObject child in gridChild)
        {
            // Destroy takes effect only later in Unity, so detaching first removes the old rows
            // from the grid before Reposition runs.
            child.transform.parent = null;
            Destroy(child);
        }
     
        var count = CampaignManager.I.GetEntryData.special_item_list.Count;
        // Two items per row, rounded up: 5 items give 3 rows, and in the last row the right cell
        // is hidden because 5 > 5 is false.
        int height = (count + 1) / 2;
        
        for(int i=0; i<height; i++)
        {
            GameObject instance = (GameObject)Instantiate(presentEntry);
            PresentItem entry = instance.GetComponent<PresentItem>();

            Item.EItem eitem;
            int set_id;
            GachaManager.ItemData item_data;
            item_data = CampaignManager.I.GetEntryData.special_item_list[i * 2];
            item_data.GetData(out eitem, out set_id);
            entry.left_point = CampaignManager.I.GetEntryData.special_item_list_hunt_item_score[i * 2];
            entry.left_get = (item_data.get_flag == 1 ? true : false);
            entry.left_name = ((int)eitem != 0) && item_data.m_item_id <= 0 && item_data.m_avatar_item_id <= 0 && item_data.m_avatar_room_item_id <= 0 ?
                    string.Format("{0} {1}", item_data.name, set_id) : item_data.name;
            textures[i * 2] = entry.leftIconTexture;
            sprites[i * 2] = entry.leftIconSprite;
         
            // The right cell exists only when index i*2+1 is in range.
            if (count > ((i * 2) + 1))
            {
                item_data = CampaignManager.I.GetEntryData.special_item_list[(i * 2) + 1];
                item_data.GetData(out eitem, out set_id);
                entry.right_visible_flag = true;
                entry.right_point = CampaignManager.I.GetEntryData.special_item_list_hunt_item_score[(i * 2) + 1];
                entry.right_get = (item_data.get_flag == 1 ? true : false);
                entry.right_name = ((int)eitem != 0) && item_data.m_item_id <= 0 && item_data.m_avatar_item_id <= 0 && item_data.m_avatar_room_item_id <= 0 ? 
                        string.Format("{0} {1}", item_data.name, set_id) : item_data.name;
                textures[(i * 2) + 1] = entry.rightIconTexture;
                sprites[(i * 2) + 1] = entry.rightIconSprite;
            }
            else
            {
                entry.right_visible_flag = false;
            }

            instance.transform.parent = grid.transform;
            // The template is inactive, so each copy is activated once it is filled and parented.
            instance.SetActive(true);
        }

        // Lays out the new rows; IsPresentReady is set only after this.
        grid.GetComponent<UIGrid>().Reposition();

        this.IsPresentReady = true;
    }

    void setCampaignPresentTexture()
    {
        GameUtility.FindChildComponent<UITexture>(campaignPresentPopupUI, "DecoCPHeader").mainTexture = textureList[(int)ETextureId.eTopBanner];
        GameUtility.FindChildComponent<UITexture>(campaignPresentPopupUI, "BgCP").mainTexture = textureList[(int)ETextureId.ePopupBackground];
    }

    void CbSetTexture(Texture2D loadTex, int key)
    {
        // key is the int value of an ETextureId passed to LoadImageCb.
        this.textureList[key] = loadTex;
    }

    public void OnEntry()
    {
        // Sends the entry request before the current popup is hidden and the loading icon is
        // shown.
        EntryRequest();
        popupAnime.hidePopup();
        scriptBlock.SetActive(true);
        LoadingIconManager.I.ShowLoadingIconAnime();      
        this.eSubState = ESubState.TopReady;
    }

    public void OnHowtoPlay()
    {
        string array_url = CampaignManager.I.GetEntryData.how_to_play_url;

		// The page address is WebViewConfig.WEBVIEW_ENTRY_POINT followed by how_to_play_url from
		// the entry data.
		PopupUtility.CreateWebViewPopup( WebViewConfig.WEBVIEW_ENTRY_POINT + array_url, true , "WebView" , null , true , false ) ;
    }

    public void OnPresent()
    {
        popupAnime.hidePopup();
        // Switching popupAnime here lets the PresentReady state show the present popup and OnBack
        // hide it.
        popupAnime = campaignPresentPopupUI.GetComponent<Popup3DAnimator>();
        this.eSubState = ESubState.PresentReady;
    }    

    public void OnBack()
    {
        // Hides whichever popup is current; Exit then disposes everything on the next Update.
        popupAnime.hidePopup();
        this.eSubState = ESubState.Exit;
    }
}
