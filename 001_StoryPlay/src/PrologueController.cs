/*
 * Picks what the prologue screen shows from the current user's registration step. Up to the avatar
 * step, it first requests the story info and the active route. After each parsed reply it checks
 * the hidden route data and either resets to route 1 or shows the progress screen with the route
 * name, a greeting and progress marks. Past that step it shows the completion panel instead.
 */
using System;
using LitJson;
using UnityEngine;

public class PrologueController : SceneController
{
    [Serializable]
    public class SpritePair
    {
        public UISprite on;
        public UISprite off;
    }

    public GameObject complete;
    public GameObject progress;
    public UILabel completeMessage;
    public UILabel devilMessage;
    public GameObject groupFirst;
    public GameObject groupSecond;
    public SpritePair[] progressSprites;

    /// <summary>
    /// Set when the completion panel is shown; Update fires prologueEnd once the fade-in finishes,
    /// then clears this flag.
    /// </summary>
    private bool completeFlag;

    protected override void Update()
    {
        if(completeFlag) {
            if(FadeController.IsFadeIn()) {
                TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.prologueEnd.ToString());
                completeFlag = false;
            }
        }
        base.Update();
    }

    protected override void PreRequest(ApiRequest request)
    {
        base.PreRequest(request);
        RegistAndPlay(request, true);
    }

    protected override void OnJsonParsed()
    {
        base.OnJsonParsed();
        RegistAndPlay(this.apiRequest, false);
        if(!apiRequest.IsEmpty) {
            SendRequests();
        }
    }

    private void RegistAndPlay(ApiRequest request, bool first)
    {
        // FindUserStatus returns null for an unknown id, so a status for SaveData.I.UserID must
        // already exist.
        var userStatus = UserStatusManager.I.FindUserStatus(SaveData.I.UserID);
        if (userStatus.reg_step <= UserStatus.RegistryStep.REG_STEP_AVATAR_REGISTED)
        {
            // In PreRequest, first is true, so this branch always runs there; after a reply it
            // runs again only while HideCount is 0.
            if (first || StoryLoadMapManager.I.HideCount == 0)
            {
                // ストーリーリスト取得＆ルート取得
                request.AddPreRequest("/story/play/get_info", null);
                StoryRouteManager.I.GetActiveRoute(request);
            }
            else
            {
                StoryLoadMapData storyLoadMapData = StoryLoadMapManager.I.GetHideRouteData(0);

                // An inactive first hidden route clears the map data and queues route 1, which
                // OnJsonParsed then sends because the request is no longer empty.
                if (!storyLoadMapData.active)
                {
                    StoryLoadMapManager.I.Clear();

                    StoryRouteManager.SetStoryRoute(request, 1);
                }
                else
                {
                    PermanentMemory.Singleton().Set("Intercept", GameScene.EScene.MyPage.ToString());

                    int count = storyLoadMapData.storyList.Count;

                    progress.SetActive(true);

                    // groupFirst shows when no story is loaded yet, and groupSecond when at least
                    // one is.
                    this.groupFirst.SetActive(count == 0);
                    this.groupSecond.SetActive(count > 0);

                    // Searches the whole scene by object name; if that object or its UILabel is
                    // missing, the hint is skipped.
                    GameObject nextHintInstance = GameObject.Find("NextHint");
                    if(nextHintInstance) {
                        UILabel nextRouteLabel = nextHintInstance.GetComponent<UILabel>();
                        if(nextRouteLabel) {
                            var routeName = StoryRouteManager.I.Name;

                            nextRouteLabel.text = (count == 0) ?
                                "[000000]まずは\n[E20065]" + routeName + "\n[000000]だよ♪" : 
                                "[000000]次のストーリー\n[E20065]" + routeName;
                        }
                    }

                    User user = UserManager.I.Me;

                    devilMessage.text = "[000000]ケケケ！お前の名前は\n[E20065]" + user.LastName + "\u3000" + user.FirstName + "[000000]\u3000か。\nなかなかイイ名前だな！";

                    // With a count of 2 and five sprite pairs, pairs 0 and 1 show on and pairs 2
                    // to 4 show off.
                    for (int i = 0; i < progressSprites.Length; ++i)
                    {
                        bool isOn = i < count;

                        progressSprites[i].on.enabled = isOn;
                        progressSprites[i].off.enabled = !isOn;
                    }
                    FadeController.FadeIn();
                }
            }
        }
        else
        {
            complete.SetActive(true);
			completeMessage.text = MakeMessage();

            FadeController.FadeIn();
            completeFlag = true;
        }
    }

    public void OnNext()
    {
        UIUtility.ShowBlocker();
        // progress is active only after the progress branch, so that case leads to story loading;
        // every other case leads to the initial download scene.
        if(progress.activeSelf) {
            FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.StoryLoad);
        } else {
            FadeController.loadInitialDownloadScene();
        }
    }

    static private string MakeMessage()
    {
        return "[E20065]" + StoryRouteManager.I.Name + "[000000]が\n終了しました！";
    }
}
