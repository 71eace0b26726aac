/*
 * Runs the friends scene through a SubTask state machine: it waits for friend data from the API,
 * loads each character's header UI bundle, and builds a static icon table that getCharIcon reads.
 * It then hides every panel except Friends, fades in, plays the header and footer animations, and
 * finally goes idle. Tab selection swaps the visible panel and the title. It also picks which
 * empty-list warning to show from the FriendDataManager lists and filter flags. Update keeps the
 * "count/max" friend label in step whenever FriendDataManager reports a change.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendController : SceneController {
    public const string NONEMESSAGE = "Friends/FriendList/Background/NoneMessage";

    /// <summary>
    /// Static, so the icons outlive the scene and are shared by every instance; loadIcons replaces
    /// the whole table each time it runs.
    /// </summary>
    static Dictionary<int, Texture2D> charIcons;

    public GameObject panels;
    public FriendTabController tabs;
    public UILabel titleLabel;
    public UILabel friendCountList;
    private SubTask subTask = SubTask.WaitingForApi;
    private AssetUtility assetUtility;
    private Dictionary<int, string> assetUIKeys;
    private readonly string[] titles = new string[] { "仲間リスト", "仲間検索", "申請中一覧", "承認待ち一覧", "友達招待" };
    private bool initFlag = false;

    public GameObject warningText;
    /// <summary>
    /// Returns null until loadIcons has run, and also for any character ID that has no entry.
    /// </summary>
    public static Texture2D getCharIcon(int characterID) {
        if (charIcons == null || !charIcons.ContainsKey(characterID))
            return null;
        return charIcons[characterID];
    }
    
    public void setWarningTextActive (bool active) {
        if (this.warningText != null) {			
			this.warningText.SetActive(active);
		}
	}

    /// <summary>
    /// The four warning helpers hide or show the same label, but set the text only when showing it,
    /// so a hidden label keeps its last message.
    /// </summary>
    public void noneFriendText (bool active) {
        if (this.warningText != null) {			
			this.setWarningTextActive(active);
			if (active) {
				this.setWarningText("[000000]" + "まだ仲間がいません" + "[-]");
			}
		}
	}

	public void noneSearchText (bool active) {
		if (this.warningText != null) {			
			this.setWarningTextActive(active);
			if (active) {
				this.setWarningText("[000000]" + "該当のユーザーがいません" + "[-]");
			}
		}
	}
	
    public void noneLGFriendText (bool active) {
        if (this.warningText != null) {			
			this.setWarningTextActive(active);
			if (active) {
				this.setWarningText("[000000]" + "仲間になっているLINE友だちがいません" + "[-]");
			}
		}
	}

	public void noneLGSearchText (bool active) {
		if (this.warningText != null) {			
			this.setWarningTextActive(active);
			if (active) {
				this.setWarningText("[000000]" + "アプリを始めているLINE友だちがいません" + "[-]");
			}
		}
	}

	public void setWarningText(string text) {
		GameUtility.SetLabelText(warningText, text);
	}

    protected override void Start() {
        this.subTask = SubTask.WaitingForApi;
        // Every panel is switched on here; they stay on until the HidePanels step turns all of
        // them off except Friends.
        foreach (Transform panel in panels.transform)
            panel.gameObject.SetActive(true);
        tabs.onTabSelected += onTabSelected;
        
        base.Start();

        Header header = this.GetHeader();
        header.SetHelpUrl(WebViewConfig.WEBVIEW_FRIEND);

        // The callback given to this coroutine is empty, so its results are not used by this
        // controller.
        StartCoroutine(SOLBENEXDataManager.I.GetMyGameFriends_All( (friendList) => { } ));
    }

    protected override void PreRequest(ApiRequest request) {
        // Queues the character fetch ahead of the base class's own pre-requests.
        request.AddPreRequest("/user/character/get_all", null);
        base.PreRequest(request);
    }

    protected override void OnJsonParsed() {
        base.OnJsonParsed();
        if (FriendDataManager.I.friendList == null)
            return;


        // Every state after the first leaves WaitingForApi, so only the first call after the JSON
        // arrives goes on to load bundles.
        if (this.subTask != SubTask.WaitingForApi)
            return; // JSON処理の直後はこの関数が複数回呼ばれるので、一回目だけ通す。

        if (!initFlag) {
            this.noneFriendText(FriendDataManager.I.friendList.Count == 0);
			initFlag = true;
            // Shows the friend count against the user's limit; for example, 12 friends with a
            // limit of 50 shows "12/50".
            friendCountList.text = string.Format("{0}/{1}", FriendDataManager.I.friendList.Count, UserManager.I.Me.MaxFriendCount);
        }
        
        loadAssetBundle();
    }

    private void loadAssetBundle() {
        // A new GameObject is created to host the AssetUtility component that does the loading.
        GameObject g = new GameObject();
        assetUtility = g.AddComponent<AssetUtility>();
        assetUIKeys = new Dictionary<int, string>();

        subTask = SubTask.Idle;
        foreach (CharacterData cd in CharacterDataManager.I.Datas) {
            AssetBundle bundle;
            // A null bundle means this character's bundle is still loading; any such case moves
            // the state to LoadingBundle, and Update then waits on the returned keys.
            assetUIKeys[cd.id] = assetUtility.LoadHeaderCharacterUI(cd.id, 1, out bundle);
            if (bundle == null) // まだ
                subTask = SubTask.LoadingBundle;
        }

        if (subTask == SubTask.Idle){
            loadIcons();
		}
    }

    private void loadIcons() {
        charIcons = new Dictionary<int, Texture2D>();
        foreach (CharacterData cd in CharacterDataManager.I.Datas) {
            AssetBundle bundle;
            // The load is called again here only to get each bundle, which is now expected to be
            // ready, together with its key.
            assetUIKeys[cd.id] = assetUtility.LoadHeaderCharacterUI(cd.id, 1, out bundle);
            string assetPath = AssetUtility.CreateExternalSourceCharacterPath(cd.id);
            // D3 pads the ID to three digits, so ID 7 gives "character007_ui_headericon".
            string textureName = string.Format("character{0:D3}_ui_headericon", cd.id);
            Texture2D texture = AssetBundleUtility.LoadTextureFromAssetBundle(bundle, assetPath, textureName, ".png");
            charIcons[cd.id] = texture;
        }
        subTask = SubTask.HidePanels;
    }

    protected override void Update() {
        base.Update();

        switch (subTask) {
            case SubTask.LoadingBundle:
                // Each frame this waits until every key reports done; the early return also skips
                // the friend-count refresh at the end of Update for that frame.
                foreach (KeyValuePair<int, string> pair in assetUIKeys)
                    if (!assetUtility.IsDone(pair.Value)) // まだ
                        return; // 終わっていない
                loadIcons();
                break;

            case SubTask.HidePanels:
                foreach (Transform panel in panels.transform)
                    panel.gameObject.SetActive(false);
                // The panels' child names must match the tab names, since they are found by name
                // both here and in onTabSelected.
                panels.transform.Find("Friends").gameObject.SetActive(true);
                FadeController.FadeIn(0.3f);
                subTask = SubTask.FadeIn;
                break;

            case SubTask.FadeIn:
                if (FadeController.IsExecFade() == true) {
                    return;
                }
                // The header and footer animations start only after the fade has finished.
                this.StartHeaderAnime();
                this.StartFooterAnime();
                this.subTask = SubTask.HeaderAnimation;

                // チュートリアルメッセージリストから通常会話リストへ切り替え
                TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.friend.ToString());
                break;

            case SubTask.HeaderAnimation:
                if (IsExecFooterAnime() || IsExecHeaderAnime()) {
                    return;
                }
                this.subTask = SubTask.Idle;
                break;
        }

		// Checked every frame once no state has returned early; clearing the flag after the update
		// stops the label being rewritten every frame.
		if (FriendDataManager.I.IsChangeFriendData() == true) {
			friendCountList.text = string.Format("{0}/{1}", FriendDataManager.I.friendList.Count, UserManager.I.Me.MaxFriendCount);
			FriendDataManager.I.IsChangeFriendData(false);
		}
    }

    private void onTabSelected(FriendTabController.Tab tab) {
        FriendDataManager.I.InvitePanelActiveFlag = false;

        foreach (Transform panel in panels.transform)
            panel.gameObject.SetActive(false);
        // The titles array is indexed by the tab's enum value, so its order must match
        // FriendTabController.Tab.
        titleLabel.text = titles[(int)tab];
        panels.transform.Find(tab.ToString()).gameObject.SetActive(true);

        // 文字列非表示
        bool activeFlag = false;
        setWarningTextActive( false);
        switch ( tab ) {
            
            case FriendTabController.Tab.Friends:
                if (FriendDataManager.I.LGFilterFlag)
                {
                    activeFlag = (FriendDataManager.I.tmp_lgFriendList.Count == 0);
                    noneLGFriendText(activeFlag);
                }
                else
                {
                    activeFlag = (FriendDataManager.I.friendList.Count == 0);
                    noneFriendText(activeFlag);
                }
                break;

            case FriendTabController.Tab.Search:
                // True when the candidate list is empty; no warning is shown while the ID search
                // view is active, because the label was already hidden above.
                activeFlag = (false == (FriendDataManager.I.candidateList.Count > 0));
                if (panels.transform.Find("Search").GetComponent<SearchPanelUnit>().idSearch.activeInHierarchy)
                {
                    break;
                }

                if (FriendDataManager.I.LGFilterFlagForSearch)
                {
                    noneLGSearchText(activeFlag);
                }
                else
                {
                    noneSearchText(activeFlag);
                }
                break;

            case FriendTabController.Tab.Requests:
                activeFlag = (FriendDataManager.I.requestList.Count == 0);
                if (FriendDataManager.I.LGFilterFlagForRequest) {
                    // With the LINE-friend filter on, the panel's own flag decides whether the
                    // warning shows instead of the list count; Requests and Waiting both reuse the
                    // search message.
                    activeFlag = panels.transform.Find("Requests").GetComponent<RequestPanelUnit>().is_not_lgfriend_flag;
                }
                noneSearchText(activeFlag);
                break;

            case FriendTabController.Tab.Waiting:
                activeFlag = (FriendDataManager.I.waitingList.Count == 0);
                if (FriendDataManager.I.LGFilterFlagForWaiting) {
                    activeFlag = panels.transform.Find("Waiting").GetComponent<WaitingPanelUnit>().is_not_lgfriend_flag;
                }
                noneSearchText(activeFlag);
                break;

            case FriendTabController.Tab.Invite:
                // This flag is true only while the Invite tab is shown, because every tab change
                // first resets it to false.
                FriendDataManager.I.InvitePanelActiveFlag = true;
                break;
        }
    }

    public void onBack() {
        // Fades out over 0.3 seconds and loads MyPage.
        FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.MyPage, 0.3f, true );
    }

    private enum SubTask {
        WaitingForApi,
        LoadingBundle,
        HidePanels,
        FadeIn,
        HeaderAnimation,
        Idle,
    }
}
