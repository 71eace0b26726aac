/*
 * Runs a friend-management screen whose tab panels show the friend list, candidate search, sent
 * requests and received requests. PreRequest queues list fetches on an ApiRequest and keeps that
 * object for every later call. OnAttachRequestCompleted copies FriendDataManager's lists into
 * grids of ten rows per page, and OnJsonParsed starts loading character header icons. Update moves
 * a sub-task state machine from bundle loading through panel hiding, fade-in and header/footer
 * animation to Idle, and separately runs a queue of bonus-item popups. Each friend action stores
 * its target row, sends a call, and handles the result in a one-shot coroutine that edits the
 * local lists, redraws the grids and may show a toast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Shared fields (entry, requestEntry, friendName and the four end-of-dialog events) carry the
/// chosen row from the dialog open, through the Yes click, to the result coroutine. Opening another
/// dialog before a result arrives overwrites them.
/// </summary>
public class Fes1stFriendUnit : AttachUnitBehaviour
{
    /// <summary>
    /// Paths of the server calls this screen makes. Each is added to the shared request object with
    /// a parameter object from the nested classes below, or null.
    /// </summary>
    private const string API_NAME_FRIEND_GET_LIST = "/volwakabayashi/friend/get_list";
    private const string API_NAME_FRIEND_REMOVE = "/volwakabayashi/friend/remove";
    private const string API_NAME_FRIEND_SEARCH = "/volwakabayashi/friend/search";
    private const string API_NAME_GET_CANDIDATE_LIST = "/volwakabayashi/friend/get_candidate_list";
    private const string API_NAME_REQUEST_APPLY = "/volwakabayashi/request/apply";
    private const string API_NAME_GET_PENDING_LIST = "/volwakabayashi/request/get_pending_list";
    private const string API_NAME_REQUEST_CANCEL = "/volwakabayashi/request/cancel";
    private const string API_NAME_GET_WAITING_LIST = "/volwakabayashi/request/get_wait_accept_list";
    private const string API_NAME_REQUEST_ACCEPT = "/volwakabayashi/request/accept";
    private const string API_NAME_REQUEST_DENY = "/volwakabayashi/request/deny";
    public const string NONEMESSAGE = "Friends/FriendList/Background/NoneMessage";
    /// <summary>
    /// Indexed by (int)FriendTabController.Tab in onTabSelected, so the order of these strings must
    /// follow the order of that enum's values.
    /// </summary>
    private readonly string[] titles = new string[] { "仲間リスト", "仲間検索", "申請中一覧", "承認待ち一覧", "友達招待" };

    /// <summary>
    /// Static, so it is shared by every instance and survives a reload of the scene. It stays null
    /// until loadIcons first runs, and loadIcons replaces it with a new dictionary each time.
    /// </summary>
    private static Dictionary<int, Texture2D> charIcons;
    public GameObject panels;
    public FriendTabController tabs;
    public UILabel titleLabel;
    public UILabel friendCountList;
    public Header header;
    public Footer footer;

    /// <summary>
    /// Returns null both before the cache is built and for a character id that has no entry, so
    /// callers must accept a null texture.
    /// </summary>
    public static Texture2D getCharIcon(int characterID)
    {
        if( charIcons == null || !charIcons.ContainsKey( characterID ) )
        {
            return null;
        }
        return charIcons[characterID];
    }

    /// <summary>
    /// Steps of the screen's start-up, in the order Update walks through them. WaitingForApi is
    /// left by OnJsonParsed, and each later step is advanced from Update.
    /// </summary>
    private enum SubTask
    {
        WaitingForApi,
        LoadingBundle,
        HidePanels,
        FadeIn,
        HeaderAnimation,
        Idle
    }

    private SubTask subTask;
    /// <summary>
    /// Lives on a GameObject created in loadAssetBundle and is used to poll and read the character
    /// bundles.
    /// </summary>
    private AssetUtility assetUtility;
    /// <summary>
    /// Maps each character id to the key returned by the bundle load; Update polls each key with
    /// IsDone.
    /// </summary>
    private Dictionary<int, string> assetUIKeys;
    /// <summary>
    /// Makes the empty-friend message decision in OnJsonParsed happen only on the first completed
    /// load.
    /// </summary>
    private bool initFlag;

    public GameObject warningText;
    /// <summary>
    /// Every panel child is switched on here; the HidePanels step in Update later switches them all
    /// off again except Friends.
    /// </summary>
    void Awake()
    {
        Debug.Log(this.name + " Awake() ");

        // The start-up machine waits here until OnJsonParsed sees the friend list filled.
        subTask = SubTask.WaitingForApi;

        foreach (Transform child in panels.transform)
            child.gameObject.SetActive(true);

        // Lookups by scene object name. GameObject.Find returns null for a missing name, so the
        // chained member access then throws.
        titleLabel = GameObject.Find("TitleHeader").transform.FindChild("Label").GetComponent<UILabel>();
        confirmDeletePopup = GameObject.Find("ConfirmDelete").GetComponent<Popup3DAnimator>();
        confirmRequest = GameObject.Find("ConfirmRequest").GetComponent<Popup3DAnimator>();
        confirmCancel = GameObject.Find("ConfirmCancel").GetComponent<Popup3DAnimator>();
        confirmAccept = GameObject.Find("ConfirmAccept").GetComponent<Popup3DAnimator>();
        privilegeGet = GameObject.Find("PrivilegeGet").GetComponent<Popup3DAnimator>();
        header = GameObject.Find("Header").GetComponent<Header>();
        footer = GameObject.Find("Footer").GetComponent<Footer>();
    }

    /// <summary>
    /// Wires the tab, sort pull-downs and pagers to this component's handlers. Each pager reports a
    /// 1-based page number to its load method.
    /// </summary>
    protected override void Start()
    {
        tabs.onTabSelected += onTabSelected;

        base.Start();
        header.SetHelpUrl(WebViewConfig.WEBVIEW_FRIEND);
        friendSortOptions.onSelectEvent += onFriendSortChange;
        friendPager.pageChanged += loadFriendPage;
        requestPager.pageChanged += loadRequestPage;
        waitingPager.pageChanged += loadWaitingPage;
        searchSortOptions.onSelectEvent += onSearchModeChange;
        requestSortOptions.onSelectEvent += onReqeustSortChange;
        waitingSortOptions.onSelectEvent += onWaitingSortChange;
    }

    /// <summary>
    /// Returns false when no footer is present, so the HeaderAnimation step never waits on a
    /// missing bar.
    /// </summary>
    public bool IsExecFooterAnime()
    {
        if (!footer) return false;

        return footer.IsExecFooterAnime();
    }

    /// <summary>
    /// Same guard as the footer check: a missing header counts as not animating.
    /// </summary>
    public bool IsExecHeaderAnime()
    {
        if (!header) return false;

        return header.IsExecHeaderAnime();
    }

    /// <summary>
    /// Two state machines run each frame. A return inside the first switch leaves Update at once,
    /// so the bonus-popup switch and base.Update are skipped on every frame spent waiting for
    /// bundles, the fade or the bar animations.
    /// </summary>
    protected override void Update()
    {
        switch( subTask )
        {
            case SubTask.LoadingBundle:
            {
                // Waits until every bundle key reports done. A single pending key returns and the
                // check repeats next frame.
                foreach( KeyValuePair<int, string> assetUIKey in assetUIKeys )
                {
                    if( !assetUtility.IsDone( assetUIKey.Value ) )
                    {
                        return;
                    }
                }
                // loadIcons builds the icon cache and moves the machine on to HidePanels.
                loadIcons();
                break;
            }
            case SubTask.HidePanels:
            {
                // Hides every panel, then shows only the child named Friends so the screen opens
                // on the friend list, and starts a 0.3 second fade-in.
                foreach( Transform child in panels.transform )
                    child.gameObject.SetActive( false );

                panels.transform.Find( "Friends" ).gameObject.SetActive( true );
                FadeController.FadeIn( 0.3f );
                subTask = SubTask.FadeIn;
                break;
            }
            case SubTask.FadeIn:
            {
                // Holds here until the fade finishes, then starts the bar animations and sends the
                // friend tutorial event. That event fires once per pass through this step.
                if( FadeController.IsExecFade() )
                {
                    return;
                }
               if (header)
                   header.StartHeaderAnime();
               if (footer)
                   footer.StartFooterAnime();
               subTask = SubTask.HeaderAnimation;
               TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.friend.ToString());
                break;
            }
            case SubTask.HeaderAnimation:
                {
                    // Idle is reached only when neither the footer nor the header is still
                    // animating.
                    if (IsExecFooterAnime() || IsExecHeaderAnime())
                        return;
                    subTask = SubTask.Idle;

                    break;
                }
        }

        // OnEnable sets Loading and the next frame turns it into Done. PlayPopup takes one item
        // from aBonusItem per popup.
        switch (eState)
        {
            case EState.Loading:
                eState = EState.Done;
                break;
            case EState.PlayPopup:
                {
                    // While a popup object exists, the state waits. A destroyed Unity object
                    // compares equal to null, so closing the popup releases the wait.
                    if (itemPopup != null)
                        return;

                    // An empty queue ends the popup run.
                    if (aBonusItem.Count <= 0)
                    {
                        eState = EState.Done;
                        break;
                    }

                    string mess;

                    // A positive appli_point selects the coin wording; for example appli_point 100
                    // gives a message naming 100 coins. Otherwise the item's name is shown.
                    if(aBonusItem[0].appli_point > 0)
                        mess = string.Format("[E20065]「{0}コイン」[-]\n[000000]を獲得しました！[-]", aBonusItem[0].appli_point);
                    else
                        mess = string.Format("[E20065]「{0}」[-]\n[000000]を獲得しました！[-]", aBonusItem[0].name);


                    // The item is removed before the popup opens, so the OK callback sees only the
                    // items still waiting.
                    aBonusItem.RemoveAt(0);

                    // The OK callback puts the state back to PlayPopup when items remain, which
                    // shows the next one on a later frame, and otherwise to Done.
                    itemPopup = PopupUtility.ShowSmallOkPopup("GetPopup", "友達招待特典", mess, ScriptPopupController.TextColor.Black, ScriptPopupController.TextColor.White, (ScriptPopupButton btn) =>
                     {
                         if (aBonusItem.Count > 0)
                             eState = EState.PlayPopup;
                         else
                             eState = EState.Done;
                     });

                    // The state stays Done while the popup is open, so this case is not entered
                    // again until the OK callback resumes the queue.
                    eState = EState.Done;

                    break;
                }

        }

        base.Update();
    }

    /// <summary>
    /// Leaving the screen stops any popup run; enabling it again goes through Loading.
    /// </summary>
    protected override void OnDisable()
    {
        eState = EState.Done;
        base.OnDisable();
    }

    protected override void OnEnable()
    {
        eState = EState.Loading;
        base.OnEnable();
    }

    /// <summary>
    /// The serialized button may be left unset, so every toggle goes through this null check.
    /// </summary>
    private void OtherSearchButtonActive(bool active)
    {
        if (otherSearch != null)
        {
            otherSearch.SetActive(active);
        }
    }


    public void setWarningTextActive(bool active)
    {
        if (warningText != null)
            warningText.SetActive(active);
    }

    /// <summary>
    /// The text is written only when the message is being shown. Hiding it leaves the old text in
    /// place for the next time it appears.
    /// </summary>
    public void noneFriendText (bool active)
    {
        if( warningText != null )
        {
            setWarningTextActive(active);

            if (active)
                setWarningText("[000000]まだ仲間がいません[-]");
        }
    }

    /// <summary>
    /// Same pattern as noneFriendText, with the no-matching-user wording.
    /// </summary>
    public void noneSearchText( bool active )
    {
        if( warningText != null )
        {
            setWarningTextActive( active );

            if (active)
                setWarningText("[000000]該当のユーザーがいません[-]");
        }
    }

    public void setWarningText(string text)
    {
        GameUtility.SetLabelText(warningText, text);
    }


    public PullDownMenu friendSortOptions;
    public FriendListController friendList;
    public Popup3DAnimator confirmDeletePopup;
    public PagerController friendPager;

    /// <summary>
    /// At most one toast is kept. Every Create popup method and ErrorAlreadyFriend destroy the
    /// previous one before making a new one.
    /// </summary>
    private GameObject popupInstance;
    /// <summary>
    /// The ApiRequest passed to PreRequest. Every later action adds its call to this same object
    /// and subscribes to its ResultReceived.
    /// </summary>
    private ApiRequest request;
    /// <summary>
    /// Row chosen in the last remove, cancel, accept or deny dialog. The confirm handler and the
    /// result coroutine both read it.
    /// </summary>
    private GameObject entry;

    public PullDownMenu searchSortOptions;
    public FriendListController searchList;
    public RequestPanelUnit requestPanel;

    public GameObject listSearch;
    public GameObject idSearch;
    public UILabel selfID;
    public UIInput searchID;
    public GameObject idSearchResult;
    public Popup3DAnimator confirmRequest;
    public Popup3DAnimator idError;
    public Popup3DAnimator requestError;
    [SerializeField]
    private GameObject otherSearch;

    /// <summary>
    /// Row chosen for a friend application. It can be idSearchResult, and requestApplyResult checks
    /// for that case.
    /// </summary>
    private GameObject requestEntry;
    private static string selfInviteCode = "0";
    public static string SelfInviteCode { get { return selfInviteCode; } }

    /// <summary>
    /// The search pull-down index is cast straight to this enum, and its int value is sent as
    /// searchParams.cond, so Recommendation sends 0 and NewComer sends 1.
    /// </summary>
    public enum SearchType
    {
        Recommendation,
        NewComer,
        IDSearch,
        SearchTypeMax
    }

    public PullDownMenu requestSortOptions;
    public FriendListController requestList;
    public PagerController requestPager;
    public Popup3DAnimator confirmCancel;

    public PullDownMenu waitingSortOptions;
    public FriendListController waitingList;
    public FriendsPanelUnit friendPanel;
    public PagerController waitingPager;
    public Popup3DAnimator confirmAccept;

    public UIInput friendID;
    public UILabel idLabel;

    public UILabel friendCount;
    public UILabel inviteDate;
    public UILabel inviteNo;
    public Popup3DAnimator privilegeGet;

    WebViewController webViewCtrl;

    private ApiRequest apiRequest;

    public override void OnExclusion()
    {
        base.OnExclusion();
    }


    private GameObject itemPopup;
    private GameObject errorPopup;
    string webURL;


    //デリゲート
    public delegate void OnEndDialogDelegate();
    /// <summary>
    /// Each event holds one toast callback. A confirm handler sets it with = rather than +=, and
    /// the result coroutine calls it on success and then clears it.
    /// </summary>
    public event OnEndDialogDelegate OnFriendEndDialogEvent;
    public event OnEndDialogDelegate OnSearchEndDialogEvent;
    public event OnEndDialogDelegate OnRequestEndDialogEvent;
    public event OnEndDialogDelegate OnWaitingEndDialogEvent;

    /// <summary>
    /// Does nothing while webURL is null. Otherwise it hides and destroys the previous web view
    /// controller, so only one stays open.
    /// </summary>
    public void onDetailInfo(GameObject obj)
    {
        if (webURL == null)
            return;

        if (webViewCtrl != null)
        {
            webViewCtrl.hide();
            DestroyImmediate(webViewCtrl);
        }

        webViewCtrl = PopupUtility.CreateWebViewPopup(webURL, true, "webView", null, true, false);
    }

    /// <summary>
    /// Leaves at once while the friend list is still null or once start-up has moved past
    /// WaitingForApi. This means the bundles start loading only once even though
    /// OnAttachRequestCompleted calls here after every action.
    /// </summary>
    public void OnJsonParsed()
    {
        if( FriendDataManager.I.friendList == null ) // jsonが中にいれるまでに時間がかかるため
        {
            return;
        }

        if( subTask != SubTask.WaitingForApi )
        {
            return;
        }

        if( !initFlag )
        {
            // Decided only on the first pass. Later changes to the list update the message through
            // onTabSelected.
            noneFriendText( FriendDataManager.I.friendList.Count == 0 );
            initFlag = true;
        }

        loadAssetBundle();
        // Shows count and limit; for example 7 friends with a limit of 30 shows "7/30".
        friendCountList.text = string.Format( "{0}/{1}", FriendDataManager.I.friendList.Count, UserManager.I.Me.MaxFriendCount );
    }

    /// <summary>
    /// Starts a header UI load for every character. subTask is set to Idle as a marker, and any
    /// load that returns a null bundle switches it to LoadingBundle so Update polls the keys. If
    /// none did, the icons are built right away.
    /// </summary>
    private void loadAssetBundle()
    {
        Debug.Log( "loadAssetBundle" );
        GameObject bundleLoader = new GameObject();
        assetUtility = bundleLoader.AddComponent<AssetUtility>();
        assetUIKeys = new Dictionary<int, string>();
        subTask = SubTask.Idle;
        foreach ( CharacterData characterData in CharacterDataManager.I.Datas )
        {
            AssetBundle bundle;
            assetUIKeys[characterData.id] = assetUtility.LoadHeaderCharacterUI( characterData.id, 1, out bundle );
            if( bundle == null )
            {
                subTask = SubTask.LoadingBundle;
            }
        }
        if( subTask == SubTask.Idle )
        {
            loadIcons();
        }
    }

    /// <summary>
    /// Calls the load again to get a bundle for each character now that its load has finished, then
    /// reads the texture from it. For id 5 the asset name is "character005_ui_headericon", because
    /// D3 pads to three digits.
    /// </summary>
    private void loadIcons()
    {
        charIcons = new Dictionary<int, Texture2D>();
        foreach( CharacterData characterData in CharacterDataManager.I.Datas )
        {
            AssetBundle bundle;
            assetUIKeys[characterData.id] = assetUtility.LoadHeaderCharacterUI( characterData.id, 1, out bundle );
            string path = AssetUtility.CreateExternalSourceCharacterPath( characterData.id );
            string assetName = string.Format( "character{0:D3}_ui_headericon", characterData.id );
            Texture2D icon = AssetBundleUtility.LoadTextureFromAssetBundle( bundle, path, assetName, ".png" );
            charIcons[characterData.id] = icon;
        }
        subTask = SubTask.HidePanels;
    }

    public override void PreRequest(ApiRequest request)
    {
        // Adds the first call directly on the request. The AddPreRequest calls that follow
        // register a response handler for each call.
        request.AddPreRequest("/user/character/get_all", null);

        this.request = request;
        AddPreRequest( request, "/user/character/get_all", null, delegate( ApiRequest.Response response )
        {
        } );
        AddPreRequest( request, API_NAME_FRIEND_GET_LIST, null, delegate( ApiRequest.Response response )
        {
            FriendDataManager.I.setFriendList( response.data );
        } );
        // The first candidate fetch uses the default searchParams, cond 0 (Recommendation) and
        // limit 20. The response's my_invite_code is shown as the player's own ID, which
        // onSearchById compares against the typed ID.
        AddPreRequest( request, API_NAME_GET_CANDIDATE_LIST, this.searchParams, delegate( ApiRequest.Response response )
        {
            FriendDataManager.I.setCandidateList( response.data );
            selfID.text = response.data["my_invite_code"].ToString();
            Debug.Log(selfID.text);
        } );
        AddPreRequest( request, API_NAME_GET_PENDING_LIST, null, delegate( ApiRequest.Response response )
        {
            FriendDataManager.I.setRequestList( response.data );
        } );
        AddPreRequest( request, API_NAME_GET_WAITING_LIST, null, delegate( ApiRequest.Response response )
        {
            FriendDataManager.I.setWaitingList( response.data );
        } );
        this.apiRequest = request;

        base.PreRequest(request);
    }

    /// <summary>
    /// Rebuilds every list from FriendDataManager. It runs after the initial load and after every
    /// add, remove or move, so the grids always follow the local lists.
    /// </summary>
    public override void OnAttachRequestCompleted()
    {
        OnJsonParsed();

        friendList.setMaxFriendNumber(FriendDataManager.I.friendList.Count);
        // The page count is the count divided by ten, rounded up, with a floor of one: 23 friends
        // gives 2 + 1 = 3 pages, and 0 friends gives 1.
        int maxPage = FriendDataManager.I.friendList.Count / 10;
        maxPage += FriendDataManager.I.friendList.Count % 10 > 0 ? 1 : 0;
        if( maxPage <= 0 )
        {
            maxPage = 1;
        }
        
        friendPager.updateMaxPages( maxPage );
        // Redraws the pager's current page. loadFriendPage then recomputes the page count from the
        // filtered list and overrides the value set just above.
        loadFriendPage(friendPager.getCurrentPage());

        searchList.setMaxFriendNumber(FriendDataManager.I.candidateList.Count);
        loadSearchPage();

        requestList.setMaxFriendNumber(FriendDataManager.I.requestList.Count);
        maxPage = FriendDataManager.I.requestList.Count / 10;
        maxPage += FriendDataManager.I.requestList.Count % 10 > 0 ? 1 : 0;
        if( maxPage <= 0 )
        {
            maxPage = 1;
        }

        requestPager.updateMaxPages( maxPage );
        loadRequestPage(requestPager.getCurrentPage());


        waitingList.setMaxFriendNumber(FriendDataManager.I.waitingList.Count);
        maxPage = FriendDataManager.I.waitingList.Count / 10;
        maxPage += FriendDataManager.I.waitingList.Count % 10 > 0 ? 1 : 0;
        if( maxPage <= 0 )
        {
            maxPage = 1;
        }

        waitingPager.updateMaxPages( maxPage );
        loadWaitingPage(waitingPager.getCurrentPage());
    }
    
    /// <summary>
    /// Hides every panel and shows the child whose name equals the tab enum's name, so panel names
    /// must match the enum's names.
    /// </summary>
    private void onTabSelected(FriendTabController.Tab tab)
    {
        foreach (Transform child in panels.transform)
            child.gameObject.SetActive(false);

        titleLabel.text = titles[(int)tab];
        panels.transform.Find(tab.ToString()).gameObject.SetActive(true);

        {
            bool noneMessage = false;
            // The warning is cleared first. Tabs other than Friends, Requests and Waiting leave it
            // hidden.
            setWarningTextActive( false );
            if( tab == FriendTabController.Tab.Friends )
            {
                noneMessage = FriendDataManager.I.friendList.Count == 0;
                noneFriendText( noneMessage );
            }
            else if( tab == FriendTabController.Tab.Requests )
            {
                noneMessage = FriendDataManager.I.requestList.Count == 0;
                noneSearchText( noneMessage );
            }
            else if( tab == FriendTabController.Tab.Waiting )
            {
                noneMessage = FriendDataManager.I.waitingList.Count == 0;
                noneSearchText( noneMessage );
            }
        }
    }

    /// <summary>
    /// Fades out over 0.3 seconds and loads the previous scene.
    /// </summary>
    public void onBack()
    {
        FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Back, 0.3f, true);
    }

    /// <summary>
    /// One shared parameter object. onSearchModeChange changes its cond, and onSearchAgain reuses
    /// whatever cond was last chosen.
    /// </summary>
    private SearchParams searchParams = new SearchParams();

    /// <summary>
    /// Queue read from the front by the PlayPopup state in Update.
    /// </summary>
    private List<ItemData> aBonusItem = new List<ItemData>();
    private enum EState
    {
        Loading,
        PlayPopup,
        Done
    }
    private EState eState = EState.Done;

    /// <summary>
    /// Name of the player in the last dialog, used later by the toast text.
    /// </summary>
    private string friendName = string.Empty;

    // friend list


    private void loadFriendPage(int page)
    {
        friendPager.updateCurrentPage(page);
        // The pager works in 1-based pages and the slice uses 0-based pages: page 2 reads indices
        // 10 to 19.
        page--;
        // The sort pull-down index also filters the rows. Index 1 keeps only greeted friends and
        // index 2 keeps only those not yet greeted.
        int indexSelection = friendSortOptions.selected;
        friendList.emptyGrid();

        // 表示するデータの作成
        for (int i = 0; i < 10; i++)
        {
            int adjust = page * 10 + i;
            // Stops at the end of the list, so the last page can have fewer than ten rows.
            if (adjust >= FriendDataManager.I.friendList.Count)
                break;

            FriendDataManager.FriendData friendData = FriendDataManager.I.friendList[adjust];

            // SNSなかよしフィルター
            if (indexSelection == 1 && !friendData.isGreetingDone)
                continue;

            if (indexSelection == 2 && friendData.isGreetingDone)
                continue;

            FriendListController.EntryData entryData = new FriendListController.EntryData();

            entryData.id                   = friendData.snsid;                
            entryData.name                 = friendData.firstName;              
            entryData.lastName             = friendData.lastName;
            entryData.friendNumber         = friendData.number;
            entryData.friendNumberMax      = friendData.max_number;
            entryData.charm                = friendData.charm;
            entryData.lastLogin            = friendData.lastLogin;
            entryData.greetingDone         = friendData.isGreetingDone;
            entryData.friendSince          = friendData.friendSince;
            entryData.charID               = friendData.charID;
            entryData.welcome_comment      = friendData.welcome_comment;
            entryData.battle_game_score    = friendData.battle_game_score;
            entryData.total_battle_game_score = friendData.total_battle_game_score;
            entryData.rankName = friendData.rankName;
            entryData.houseRankName        = friendData.houseRankName;

            this.friendList.addEntry(entryData);
        }

        //　ページ数の再計算

        int count = 0;
        foreach (FriendDataManager.FriendData friendData in FriendDataManager.I.friendList)
        {
            // SNSなかよしフィルター
            if (indexSelection == 1 && !friendData.isGreetingDone)
                continue;

            if (indexSelection == 2 && friendData.isGreetingDone)
                continue;

            count++;
        }

        friendList.setMaxFriendNumber(count);

        int pageMax = count / 10;
        pageMax += count % 10 > 0 ? 1 : 0;
        if (pageMax <= 0)
            pageMax = 1;

        friendPager.updateMaxPages( pageMax );
    }

    /// <summary>
    /// Maps the pull-down index to a sort order; an index outside 0 to 5 keeps Login. It sorts the
    /// shared list and returns to page 1.
    /// </summary>
    private void onFriendSortChange(int selection)
    {
        FriendDataManager.SortOrder sortOrder = FriendDataManager.SortOrder.Login;

        switch( selection )
        {
            case 0: sortOrder = FriendDataManager.SortOrder.Login; break;
            case 1: sortOrder = FriendDataManager.SortOrder.GreetingDone; break;
            case 2: sortOrder = FriendDataManager.SortOrder.GreetingNotDone; break;
            case 3: sortOrder = FriendDataManager.SortOrder.Charm; break;
            case 4: sortOrder = FriendDataManager.SortOrder.OldFriend; break;
            case 5: sortOrder = FriendDataManager.SortOrder.NewFriend; break;
        }

        FriendDataManager.I.sortFriendList( sortOrder );
        loadFriendPage( 1 );
    }

    /// <summary>
    /// Stores the tapped row in FriendMyPageStartManager before loading that player's page scene. A
    /// tapped object without an Entry component does nothing.
    /// </summary>
    public void onGoPlay(GameObject obj)
    {
        Debug.Log(obj.name);
        FriendListController.Entry entry = obj.GetComponent<FriendListController.Entry>();
        if (entry != null)
        {
            FriendMyPageStartManager.I.SetFriendEntry(entry, true);

            FadeController.loadFriendMyPageScene();
        }

    }


    public void onRemoveFriend(GameObject obj)
    {
        // The text uses markup colour tags around the name filled in below.
        string mess = "[e10065]{0}さん[000000]を仲間解除します\n本当によろしいですか？";
        friendName = obj.GetComponent<FriendListController.Entry>().Name;
        mess = string.Format(mess, friendName);

        UILabel label = confirmDeletePopup.transform.Find("BodyLabel").GetComponent<UILabel>();
        label.text = mess;

        // The Yes handler is added on each open; EventDelegate.Add skips a handler that is
        // already in the list.
        EventDelegate.Add(confirmDeletePopup.transform.FindChild("YesNo/YesButton").GetComponent<UIButton>().onClick, onFriendRemoveConfirm);

        confirmDeletePopup.showPopup();

        // Stored for onFriendRemoveConfirm and requestRemoveResult, which read the Id from this
        // row.
        entry = obj;
    }

    /// <summary>
    /// Adds the remove call for the row's Id, subscribes the one-shot result handler, sends, and
    /// sets the toast to show on success.
    /// </summary>
    public void onFriendRemoveConfirm()
    {
        int id = entry.GetComponent<FriendListController.Entry>().Id;

        request.AddPreRequest(API_NAME_FRIEND_REMOVE, new RemoveParams(id));
        request.ResultReceived += requestRemoveResult;
        StartCoroutine(request.SendRequests());

        OnFriendEndDialogEvent = FriendRemoveCreatePopUp;

        confirmDeletePopup.hidePopup();
    }

    /// <summary>
    /// Unsubscribes first so later sends on the shared request do not run this again. A failed
    /// result leaves the lists untouched; a success removes the friend locally and redraws every
    /// list.
    /// </summary>
    private IEnumerator requestRemoveResult(ApiRequest.ReceiveEvent evt)
    {
        request.ResultReceived -= requestRemoveResult;
        if (!evt.Success)
            yield break;

        int snsID = entry.GetComponent<FriendListController.Entry>().Id;
        FriendDataManager.removeByID(FriendDataManager.I.friendList, snsID);
        OnAttachRequestCompleted();
        if (evt.Success && OnFriendEndDialogEvent != null)
        {
            OnFriendEndDialogEvent();
            OnFriendEndDialogEvent = null;
        }

        yield break;
    }

    /// <summary>
    /// Replaces any open toast with one naming the removed friend.
    /// </summary>
    public void FriendRemoveCreatePopUp()
    {
        if (popupInstance != null)
            Destroy(popupInstance);

        string message = string.Format("[E20065]{0}さん[-][000000]を仲間解除しました[-]", friendName);
        popupInstance = PopupUtility.ShowAutoPopup(" ", message, 18, 200);
    }


    // search list

    private void loadSearchPage()
    {
        searchList.emptyGrid();
        for (int i = 0; i < FriendDataManager.I.candidateList.Count; i++)
        {
            FriendDataManager.FriendData friendData = FriendDataManager.I.candidateList[i];
            FriendListController.EntryData friendList = new FriendListController.EntryData();

            friendList.id                   = friendData.snsid;               
            friendList.name                 = friendData.firstName;             
            friendList.lastName             = friendData.lastName;
            friendList.friendNumber         = friendData.number;
            friendList.friendNumberMax      = friendData.max_number;
            friendList.charm                = friendData.charm;
            friendList.lastLogin            = friendData.lastLogin;
            friendList.charID               = friendData.charID;
            friendList.welcome_comment      = friendData.welcome_comment;
            friendList.battle_game_score    = friendData.battle_game_score;
            friendList.total_battle_game_score = friendData.total_battle_game_score;
            friendList.rankName = friendData.rankName;
            friendList.houseRankName        = friendData.houseRankName;

            searchList.addEntry(friendList);
        }

        searchList.Reposition();
    }

    /// <summary>
    /// Hides both search areas and then shows one. The two list modes set cond and fetch candidates
    /// again; ID search only shows the input and hides the other-search button.
    /// </summary>
    private void onSearchModeChange(int selection)
    {
        idSearch.SetActive(false);
        listSearch.SetActive(false);
        SearchType type = (SearchType)selection;

        switch (type)
        {
            case SearchType.Recommendation:
                listSearch.SetActive(true);
                searchParams.cond = (int)SearchType.Recommendation;
                AddPreRequest(request, API_NAME_GET_CANDIDATE_LIST, this.searchParams, delegate ( ApiRequest.Response response )
                {
                    FriendDataManager.I.setCandidateList( response.data );
                    selfID.text = response.data["my_invite_code"].ToString();
                    Debug.Log(selfID.text);
                } );
                request.ResultReceived += request_ResultReceived;
                StartCoroutine(request.SendRequests());
                OtherSearchButtonActive(true);
                break;
            case SearchType.NewComer:
                searchParams.cond = (int)SearchType.NewComer;
                AddPreRequest(request, API_NAME_GET_CANDIDATE_LIST, this.searchParams, delegate ( ApiRequest.Response response )
                {
                    FriendDataManager.I.setCandidateList( response.data );
                    selfID.text = response.data["my_invite_code"].ToString();
                    Debug.Log(selfID.text);
                } );
                request.ResultReceived += request_ResultReceived;
                StartCoroutine(request.SendRequests());
                listSearch.SetActive(true);
                OtherSearchButtonActive(true);
                break;
            case SearchType.IDSearch:
                OtherSearchButtonActive(false);
                idSearch.SetActive(true);
                break;
        }

    }

    /// <summary>
    /// Handles candidate refreshes and ID searches, and tells them apart by whether the ID search
    /// area is active. A null searchResult hides the result row and shows a not-found popup;
    /// otherwise the row's Entry is filled from the result.
    /// </summary>
    private IEnumerator request_ResultReceived(ApiRequest.ReceiveEvent arg)
    {
        if (idSearch.activeInHierarchy)
        {
            idSearchResult.SetActive(true);

            FriendListController.Entry entry = idSearchResult.GetComponent<FriendListController.Entry>();

            if (entry == null)
            {
                // The result row may not carry an Entry yet, so one is added before its fields are
                // filled.
                entry = idSearchResult.AddComponent<FriendListController.Entry>();
            }

            FriendDataManager.FriendData friendData = FriendDataManager.I.searchResult;

            if (friendData == null)
            {
                idSearchResult.SetActive(false);
                PopupUtility.ShowSmallOkPopup("NotFoundPopup", string.Empty, "該当のユーザーデータが存在しません\n入力したユーザーIDをよくご確認下さい",
                    ScriptPopupController.TextColor.White, ScriptPopupController.TextColor.Black, null, -1, 250);
            }
            else
            {
                entry.Id = friendData.snsid;
                entry.Name = friendData.firstName;
                entry.LastName = friendData.lastName;
                entry.Charm = friendData.charm;
                entry.LastLogin = friendData.lastLogin;
                entry.CharID = friendData.charID;
                entry.FriendNumber = friendData.number;
                entry.UpdateValues(friendData.max_number);
            }
        }
        else
        {
            loadSearchPage();
        }

        // Unsubscribes so the next send on the shared request does not run this again, and removes
        // the blocker that onSearchAgain shows.
        request.ResultReceived -= request_ResultReceived;

        UIUtility.HideBlocker();
        yield break;

    }


    /// <summary>
    /// Fetches candidates again with the current searchParams, and shows a blocker until
    /// request_ResultReceived removes it.
    /// </summary>
    public void onSearchAgain()
    {
        AddPreRequest(request, API_NAME_GET_CANDIDATE_LIST, this.searchParams, delegate ( ApiRequest.Response response )
        {
            FriendDataManager.I.setCandidateList( response.data );
            selfID.text = response.data["my_invite_code"].ToString();
            Debug.Log(selfID.text);
        } );
        request.ResultReceived += request_ResultReceived;
        StartCoroutine(request.SendRequests());
        UIUtility.ShowBlocker(5000);
    }

    /// <summary>
    /// Builds a yes-only error popup with fixed fonts, colours and anchors, replacing any open
    /// toast.
    /// </summary>
    public void ErrorAlreadyFriend()
    {
        if (popupInstance != null)
            Destroy(popupInstance);

        CreatePopupParam param = new CreatePopupParam();
        param.titleFontSize = 28;
        param.titleColor    = ScriptPopupController.TextColor.Negative;
        param.titleFont     = EScriptPopupFont.Yugasou;
        param.bodySpaceY    = 10;
        param.bodyFontSize  = 21;
        param.bodyColor     = ScriptPopupController.TextColor.Black;
        param.showIcon      = true;
        param.panelDepth    = 50;
        param.bottomAnchor  = -224;
        param.topAnchorOffset = -195;

        param.name  = "IDError";
        param.title = "仲間申請エラー";
        param.body  = "申請したユーザーとは\nすでに仲間になっています";

        popupInstance = PopupUtility.ShowMiddleYesPopup(param);
    }

    /// <summary>
    /// Checks the sent-request list and then the friend list by snsid. A match in either shows an
    /// error and sends nothing; otherwise it asks for confirmation and stores the row in
    /// requestEntry.
    /// </summary>
    public void onRequestFriend(GameObject obj)
    {
        FriendListController.Entry friend = obj.GetComponent<FriendListController.Entry>();

        // 「すでに申請に登録済み」か「すでに申請済み」かの判定
        foreach (FriendDataManager.FriendData friendData in FriendDataManager.I.requestList)
        {
            if (friendData.snsid == friend.Id)
            {
                requestError.showPopup();
                return;
            }           
        }


        // すでに仲間かどうかの判定
        foreach (FriendDataManager.FriendData friendData in FriendDataManager.I.friendList)
        {
            if (friendData.snsid == friend.Id)
            {
                ErrorAlreadyFriend();
                return;
            }
        }


        string mess = "[e10065]{0}[000000]さんに仲間申請します\nよろしいですか？";
        friendName = friend.Name;
        mess = string.Format(mess, friendName);
        requestEntry = obj;

        UILabel label = confirmRequest.transform.Find("BodyLabel").GetComponent<UILabel>();
        label.text = mess;

        confirmRequest.transform.FindChild("YesNo/YesButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(onApplyConfirm));

        confirmRequest.showPopup();
        Debug.Log(obj.name);
    }

    /// <summary>
    /// Sends the apply call for the row's Id and sets the toast to show on success.
    /// </summary>
    public void onApplyConfirm()
    {
        confirmRequest.hidePopup();

        int id = requestEntry.GetComponent<FriendListController.Entry>().Id;

        request.AddPreRequest(API_NAME_REQUEST_APPLY, new RequestParams(id));
        request.ResultReceived += requestApplyResult;
        StartCoroutine(request.SendRequests());
        OnSearchEndDialogEvent = FriendApplyCreatePopUp;
    }

    /// <summary>
    /// Reads u_mate_request_id from the apply response; requestID stays 0 when no apply response is
    /// found. The new request then enters requestList, either from the ID search result, which is
    /// then cleared and hidden, or by moving the candidate row.
    /// </summary>
    private IEnumerator requestApplyResult(ApiRequest.ReceiveEvent evt)
    {
        request.ResultReceived -= requestApplyResult;

        int requestID = 0;
        foreach (ApiRequest.Response response in evt)
        {
            if (response.method != API_NAME_REQUEST_APPLY) continue;
            requestID = int.Parse(response.data["u_mate_request_id"].ToString());
        }

        if (requestEntry == idSearchResult)
        {
            FriendDataManager.I.searchResult.requestID = requestID;
            FriendDataManager.I.requestList.Add(FriendDataManager.I.searchResult);
            FriendDataManager.I.searchResult = null;
            requestEntry.SetActive(false);
        }
        else
        {
            int snsID = requestEntry.GetComponent<FriendListController.Entry>().Id;
            FriendDataManager.findByID(FriendDataManager.I.candidateList, snsID).requestID = requestID;
            FriendDataManager.moveFriend(FriendDataManager.I.candidateList, FriendDataManager.I.requestList, snsID);
            searchList.removeEntry(requestEntry);
        }

        // IDの申請で仲間申請リストに追加する場合もあるため
        OnAttachRequestCompleted();

        // The toast appears only on success. The list changes above run for every result.
        confirmRequest.hidePopup();
        if (evt.Success && OnSearchEndDialogEvent != null)
        {
            OnSearchEndDialogEvent();
            OnSearchEndDialogEvent = null;
        }

        yield break;
    }

    /// <summary>
    /// Typing the player's own ID shows an error. Text that does not parse as an int sends nothing,
    /// and a valid number sends a search whose result request_ResultReceived handles.
    /// </summary>
    public void onSearchById()
    {
        if (searchID.value == selfID.text)
        {
            idError.showPopup();
            return;
        }

        int mateID = 0;
        if (int.TryParse(searchID.value, out mateID))
        {
            AddPreRequest(request, API_NAME_FRIEND_SEARCH, new SearchIDParams(mateID), delegate ( ApiRequest.Response response )
            {
                FriendDataManager.I.setIDSearchResult( response.data );
            } );
            request.ResultReceived += request_ResultReceived;
            StartCoroutine(request.SendRequests());
        }
    }

    public void FriendApplyCreatePopUp()
    {
        if (popupInstance != null)
            Destroy(popupInstance);

        string message = string.Format("[E20065]{0}さん[-][000000]に仲間申請しました[-]", friendName);
        popupInstance = PopupUtility.ShowAutoPopup(" ", message, 18, 200);
    }

    // request list

    private void loadRequestPage(int page)
    {
        requestPager.updateCurrentPage(page);
        page--;
        requestList.emptyGrid();
        for (int i = 0; i < 10; i++)
        {
            int adjust = page * 10 + i;
            if (adjust >= FriendDataManager.I.requestList.Count)
                break;

            FriendDataManager.FriendData friendData = FriendDataManager.I.requestList[adjust];

            FriendListController.EntryData friendList = new FriendListController.EntryData();

            friendList.id                   = friendData.snsid;                
            friendList.requestID            = friendData.requestID;            
            friendList.name                 = friendData.firstName;              
            friendList.lastName             = friendData.lastName;
            friendList.friendNumber         = friendData.number;
            friendList.friendNumberMax      = friendData.max_number;
            friendList.charm                = friendData.charm;
            friendList.lastLogin            = friendData.lastLogin;
            friendList.requested            = friendData.requested;
            friendList.charID               = friendData.charID;
            friendList.welcome_comment      = friendData.welcome_comment;
            friendList.battle_game_score    = friendData.battle_game_score;
            friendList.total_battle_game_score = friendData.total_battle_game_score;
            friendList.rankName = friendData.rankName;
            friendList.houseRankName        = friendData.houseRankName;

            requestList.addEntry(friendList);
        }

        requestList.setMaxFriendNumber(FriendDataManager.I.requestList.Count);
        int maxPage = FriendDataManager.I.requestList.Count / 10;
        maxPage += FriendDataManager.I.requestList.Count % 10 > 0 ? 1 : 0;
        if( maxPage <= 0 )
        {
            maxPage = 1;
        }
        
        requestPager.updateMaxPages( maxPage );
    }

    /// <summary>
    /// Maps the pull-down index to a sort order; an index outside 0 to 3 keeps Login. It returns to
    /// page 1.
    /// </summary>
    private void onReqeustSortChange(int selection)
    {
        FriendDataManager.SortOrder sortOrder = FriendDataManager.SortOrder.Login;

        switch( selection )
        {
            case 0: sortOrder = FriendDataManager.SortOrder.Login; break;
            case 1: sortOrder = FriendDataManager.SortOrder.Charm; break;
            case 2: sortOrder = FriendDataManager.SortOrder.OldRequest; break;
            case 3: sortOrder = FriendDataManager.SortOrder.NewRequest; break;
        }

        FriendDataManager.I.sortRequestList( sortOrder );
        loadRequestPage( 1 );
    }

    /// <summary>
    /// confirmCancel is shared with the refuse dialog, so the refuse handler is removed before the
    /// cancel handler is added. This way Yes runs only the action that opened the popup.
    /// </summary>
    public void onCancelRequest(GameObject obj)
    {
        entry = obj;
        var friend = obj.GetComponent<FriendListController.Entry>();
        friendName = friend.Name;
        string mess = "[e10065]{0}さん[000000]への仲間申請を\n本当に取り下げますか？";
        mess = string.Format(mess, friendName);

        UILabel label = confirmCancel.transform.Find("BodyLabel").GetComponent<UILabel>();
        label.text = mess;

        EventDelegate.Remove(confirmCancel.transform.FindChild("YesNo/YesButton").GetComponent<UIButton>().onClick, onRefuseConfirm);
        EventDelegate.Add(confirmCancel.transform.FindChild("YesNo/YesButton").GetComponent<UIButton>().onClick, onCancelConfirm);

        confirmCancel.showPopup();
    }

    public void onCancelConfirm()
    {
        // Cancel identifies the request by RequestID, while the local removal in the result
        // handler uses the row's snsid.
        int id = entry.GetComponent<FriendListController.Entry>().RequestID;

        request.AddPreRequest(API_NAME_REQUEST_CANCEL, new CancelParams(id));
        request.ResultReceived += requestCancelResult;
        StartCoroutine(request.SendRequests());

        OnRequestEndDialogEvent = FriendCancelCreatePopUp;
    }

    /// <summary>
    /// Closes the popup and shows the toast only on success. The local removal and the redraw that
    /// follow run for every result.
    /// </summary>
    private IEnumerator requestCancelResult(ApiRequest.ReceiveEvent evt)
    {
        request.ResultReceived -= requestCancelResult;

        confirmCancel.hidePopup();
        if (evt.Success && OnRequestEndDialogEvent != null)
        {
            OnRequestEndDialogEvent();
            OnRequestEndDialogEvent = null;
        }

        int snsID = entry.GetComponent<FriendListController.Entry>().Id;
        FriendDataManager.removeByID(FriendDataManager.I.requestList, snsID);
        OnAttachRequestCompleted();
        yield break;
    }

    public void FriendCancelCreatePopUp()
    {
        if (popupInstance != null)
            Destroy(popupInstance);

        string message = string.Format("[E20065]{0}さん[-][000000]への申請を取り下げました[-]", friendName);
        popupInstance = PopupUtility.ShowAutoPopup(" ", message, 18, 200);
    }

    // waiting list

    private void loadWaitingPage(int page)
    {
        page--;
        waitingList.emptyGrid();
        for (int i = 0; i < 10; i++)
        {
            int adjust = page * 10 + i;
            if (adjust >= FriendDataManager.I.waitingList.Count)
                break;

            FriendDataManager.FriendData friendData = FriendDataManager.I.waitingList[adjust];

            FriendListController.EntryData friendList = new FriendListController.EntryData();

            friendList.id                   = friendData.snsid;                
            friendList.requestID            = friendData.requestID;            
            friendList.name                 = friendData.firstName;              
            friendList.lastName             = friendData.lastName;
            friendList.friendNumber         = friendData.number;
            friendList.friendNumberMax      = friendData.max_number;
            friendList.charm                = friendData.charm;
            friendList.lastLogin            = friendData.lastLogin;
            friendList.requested            = friendData.requested;
            friendList.charID               = friendData.charID;
            friendList.welcome_comment      = friendData.welcome_comment;
            friendList.battle_game_score    = friendData.battle_game_score;
            friendList.total_battle_game_score = friendData.total_battle_game_score;
            friendList.rankName = friendData.rankName;
            friendList.houseRankName        = friendData.houseRankName;

            waitingList.addEntry(friendList);
        }
        waitingList.setMaxFriendNumber(FriendDataManager.I.waitingList.Count);

        int maxPage = FriendDataManager.I.waitingList.Count / 10;
        maxPage += FriendDataManager.I.waitingList.Count % 10 > 0 ? 1 : 0;
        if( maxPage <= 0 )
        {
            maxPage = 1;
        }
        
        waitingPager.updateMaxPages( maxPage );
    }

    /// <summary>
    /// Same index-to-order mapping as the request sort, applied to the received-request list.
    /// </summary>
    private void onWaitingSortChange(int selection)
    {
        FriendDataManager.SortOrder sortOrder = FriendDataManager.SortOrder.Login;

        switch( selection )
        {
            case 0: sortOrder = FriendDataManager.SortOrder.Login; break;
            case 1: sortOrder = FriendDataManager.SortOrder.Charm; break;
            case 2: sortOrder = FriendDataManager.SortOrder.OldRequest; break;
            case 3: sortOrder = FriendDataManager.SortOrder.NewRequest; break;
        }

        FriendDataManager.I.sortWaitingList( sortOrder );
        loadWaitingPage( 1 );
    }

    /// <summary>
    /// confirmAccept serves only accepting; EventDelegate.Add keeps the handler from being listed
    /// twice.
    /// </summary>
    public void onAcceptRequest(GameObject obj)
    {
        entry = obj;
        string mess = "[e10065]{0}[000000]さんからの\n仲間申請を承認しますか？";
        friendName = obj.GetComponent<FriendListController.Entry>().Name;
        mess = string.Format(mess, friendName);

        UILabel label = confirmAccept.transform.Find("BodyLabel").GetComponent<UILabel>();
        label.text = mess;

        EventDelegate.Add(confirmAccept.transform.FindChild("YesNo/YesButton").GetComponent<UIButton>().onClick, acceptRequest);

        confirmAccept.showPopup();
    }

    /// <summary>
    /// Sends the accept call by RequestID, sets the success toast and closes the popup.
    /// </summary>
    public void acceptRequest()
    {
        int id = entry.GetComponent<FriendListController.Entry>().RequestID;

        request.AddPreRequest(API_NAME_REQUEST_ACCEPT, new AcceptParams(id));
        request.ResultReceived += requestAcceptResult;
        StartCoroutine(request.SendRequests());

        friendName = entry.GetComponent<FriendListController.Entry>().Name;

        OnWaitingEndDialogEvent = CreateYesPopUp;

        confirmAccept.hidePopup();
    }

    /// <summary>
    /// Moves the row from the received list to the friend list by snsid, then redraws; the toast
    /// shows only on success.
    /// </summary>
    private IEnumerator requestAcceptResult(ApiRequest.ReceiveEvent evt)
    {
        request.ResultReceived -= requestAcceptResult;

        int snsID = entry.GetComponent<FriendListController.Entry>().Id;
        FriendDataManager.moveFriend(FriendDataManager.I.waitingList, FriendDataManager.I.friendList, snsID);

        OnAttachRequestCompleted();

        if (evt.Success && OnWaitingEndDialogEvent != null)
        {
            OnWaitingEndDialogEvent();
            OnWaitingEndDialogEvent = null;
        }
        yield break;
    }

    /// <summary>
    /// Mirrors onCancelRequest on the shared confirmCancel popup: the cancel handler is removed so
    /// Yes runs only the refusal.
    /// </summary>
    public void onRefuseRequest(GameObject obj)
    {
        entry = obj;
        friendName = obj.GetComponent<FriendListController.Entry>().Name;
        string mess = "[e10065]{0}さん[000000]からの仲間申請を\n本当に拒否しますか？";
        mess = string.Format(mess, friendName);

        UILabel label = confirmCancel.transform.Find("BodyLabel").GetComponent<UILabel>();
        label.text = mess;

        EventDelegate.Remove(confirmCancel.transform.FindChild("YesNo/YesButton").GetComponent<UIButton>().onClick, onCancelConfirm);
        EventDelegate.Add(confirmCancel.transform.FindChild("YesNo/YesButton").GetComponent<UIButton>().onClick, onRefuseConfirm);

        confirmCancel.showPopup();
    }

    public void onRefuseConfirm()
    {
        int id = entry.GetComponent<FriendListController.Entry>().RequestID;

        // Deny reuses AcceptParams because both calls send the same u_mate_request_id field.
        request.AddPreRequest(API_NAME_REQUEST_DENY, new AcceptParams(id));
        request.ResultReceived += requestDenyResult;
        StartCoroutine(request.SendRequests());

        friendName = entry.GetComponent<FriendListController.Entry>().Name;

        OnWaitingEndDialogEvent = CreateNoPopUp;

        confirmCancel.hidePopup();
    }

    /// <summary>
    /// Removes the row from the received list by snsid and redraws; the toast shows only on
    /// success.
    /// </summary>
    private IEnumerator requestDenyResult(ApiRequest.ReceiveEvent evt)
    {
        request.ResultReceived -= requestDenyResult;

        int snsID = entry.GetComponent<FriendListController.Entry>().Id;
        FriendDataManager.removeByID(FriendDataManager.I.waitingList, snsID);
        OnAttachRequestCompleted();
        if (evt.Success && OnWaitingEndDialogEvent != null)
        {
            OnWaitingEndDialogEvent();
            OnWaitingEndDialogEvent = null;
        }
        yield break;
    }

    /// <summary>
    /// Yes runs the same accept path as the confirm button; No does nothing.
    /// </summary>
    private void onRequestYesNo(ScriptPopupButton btn)
    {
        switch (btn)
        {
            case ScriptPopupButton.Yes:
                acceptRequest();
                break;
            case ScriptPopupButton.No:
                break;
        }
    }

    public void CreateYesPopUp()
    {
        if (popupInstance != null)
            Destroy(popupInstance);

        string message = string.Format("[E20065]{0}さん[-][000000]と仲間になりました[-]", friendName);
        popupInstance = PopupUtility.ShowAutoPopup(" ", message, 18, 200);
    }

    public void CreateNoPopUp()
    {
        if (popupInstance != null)
            Destroy(popupInstance);

        string message = string.Format("[E20065]{0}さん[-][000000]からの申請を拒否しました[-]", friendName);
        popupInstance = PopupUtility.ShowAutoPopup(" ", message, 18, 200);
    }

    /// <summary>
    /// Parameter classes for the calls above. Each adds one or two public fields to SnsId;
    /// CancelParams and AcceptParams use the u_mate_request_id key that the apply response returns.
    /// </summary>
    public class RemoveParams : SnsId
    {
        public int mate_sns_id;

        public RemoveParams(int snsid)
        {
            this.mate_sns_id = snsid;
        }
    }

    /// <summary>
    /// Defaults are cond 0 (Recommendation) and limit 20.
    /// </summary>
    public class SearchParams : SnsId
    {
        public int cond;
        public int limit;

        public SearchParams(int cond = 0, 
                            int limit = 20)
        {
            this.cond  = cond;
            this.limit = limit;
        }
    }

    public class SearchIDParams : SnsId
    {
        public int search_sns_id;

        public SearchIDParams(int id)
        {
            this.search_sns_id = id;
        }
    }

    public class RequestParams : SnsId
    {
        public int request_sns_id;

        public RequestParams(int id)
        {
            this.request_sns_id = id;
        }
    }

    public class CancelParams : SnsId
    {
        public int u_mate_request_id;

        public CancelParams(int id)
        {
            this.u_mate_request_id = id;
        }
    }

    public class AcceptParams : SnsId
    {
        public int u_mate_request_id;

        public AcceptParams(int requestID)
        {
            this.u_mate_request_id = requestID;
        }
    }

    private class CodeParam : SnsId
    {
        public int invite_code;
        public CodeParam(int code)
        {
            invite_code = code;
        }
    }

    /// <summary>
    /// One bonus item in the popup queue. A positive appli_point selects the coin message; clear
    /// returns every field to 0 or null.
    /// </summary>
    private class ItemData
    {
        public int m_item_id;
        public int item_category_type;
        public int m_avatar_item_id;
        public int m_avatar_room_item_id;
        public int appli_point;
        public string name;

        public ItemData()
        {

        }

        public void clear()
        {
            m_item_id           = 0;
            item_category_type  = 0;
            m_avatar_item_id    = 0;
            m_avatar_room_item_id = 0;
            appli_point         = 0;
            name                = null;
        }
    }
}
