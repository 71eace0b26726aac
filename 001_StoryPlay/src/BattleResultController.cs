/*
 * Drives the battle result scene as a per-frame state machine over SubTask. OnJsonParsed first
 * tallies the stored result data into the values rows and the before/after parameters, then Update
 * sends follow-up requests and either hands off to a story script or loads icons, fades in, plays
 * the result animations and shows a stage-unlock popup or item-get popups one at a time before the
 * tutorial and campaign steps. initTop turns the tallied rows into labels. The stamina refill
 * methods queue requests and register CreatePopUp as a one-shot OnEndDialogEvent, which
 * OnJsonParsed fires after the responses arrive.
 */
using UnityEngine;
using LitJson;

public class BattleResultController : SceneController
{
    // 勝利状態 
    public enum VictoryType
    {
        Success = 0,            // success 
        GreatSuccess,           // greatsuccess
    }

    /// <summary>
    /// Update advances through these steps mostly in declaration order; InitPopup is re-entered
    /// once per popup, and Done makes Update return without calling base.Update.
    /// </summary>
    private enum SubTask
    {
        WaitingForAPI = 0,
        WaitingForAPI2,
        StartScript,
        LoadIcon,
        FadingIn,
        FadingEnd,
        HeaderFooterAnimation,
        InitPopup,
        PlayPopup,
        EndPopup,
        CreateCPPopup,
        WaitCPPopup,
        PlayingGreatSuccessStart,
        PlayingBattleResult,
        Done,
    }

    /// <summary>
    /// One reward row shown by initTop; feverText is either empty or a "(+n)" bonus suffix.
    /// </summary>
    public struct ValuePair
    {
        public string text;
        public int value;
        public string feverText;
    }

    /// <summary>
    /// Static, so it is shared by all instances; Update picks the animation path and initTop picks
    /// the UI set from it.
    /// </summary>
    public static VictoryType victoryType;

    // オブジェクト
    public Animation battleResultAnimation = null;
    public Animation greatSuccessStart = null;
    public GameObject[] successUI = null;
    public GameObject[] greatSuccessUI = null;
    public GameObject oneColum = null;
    public GameObject twoColum = null;
    public GameObject staminaUI = null;
    public GameObject parametersUI = null;
    public UILabel chatPointsLabel = null;
    public GameObject itemGetPopup = null;
    // 体力popup
    public Popup3DAnimator noStaminaPopup = null;
    public Popup3DAnimator refillDiamondPopup = null;
    public UILabel[] popupLabels = null;
    public UIButton[] itemUseButtons = null;
    public UIButton[] diaUseButtons = null;

    /// <summary>
    /// Filled from the front by OnJsonParsed with only the non-zero rewards; initTop empties each
    /// row it prints.
    /// </summary>
    public readonly ValuePair[] values = new ValuePair[6];
    /// <summary>
    /// Index 0 holds love points and index 1 holds coins, each as a before/after pair for the
    /// parameter labels.
    /// </summary>
    public readonly Parameter[] parameters = new Parameter[2];
    public struct Parameter
    {
        public string text;
        public int before;
        public int after;
    }

    public delegate void OnEndDialogDelegate();
    /// <summary>
    /// Invoked at the end of every OnJsonParsed call; CreatePopUp sets it back to null, so a
    /// registered handler runs once.
    /// </summary>
    public event OnEndDialogDelegate OnEndDialogEvent;

    private GameObject popupInstance = null;

    private SubTask subtask;
    private UIStartEndAnimation popupAnimation = null;
    private ItemIconLoader loadIcon = null;

    /// <summary>
    /// Set by the icon load callback in InitPopup; PlayPopup waits for it and clears it before the
    /// popup opens.
    /// </summary>
    private bool _IsSetting = false;
    /// <summary>
    /// While this holds a popup, InitPopup returns early and picks no next item.
    /// </summary>
    private GameObject stagePopup = null;
    public GameObject campaignPopupPrefab = null;
    private CampaignPopup campaignPopup = null;

    public bool IsSetting
    {
        get { return _IsSetting; }
    }

    protected override void Start()
    {
        this.subtask = SubTask.WaitingForAPI;

        this.battleResultAnimation.Play();
        // Both clips are started but frozen at speed 0, so they stay on their first frame until
        // Update sets speed to 1.
        this.battleResultAnimation[this.battleResultAnimation.clip.name].speed = 0;

        this.greatSuccessStart.Play();
        this.greatSuccessStart[this.greatSuccessStart.clip.name].speed = 0;

        this.popupAnimation = this.itemGetPopup.GetComponent<UIStartEndAnimation>();

        base.Start();

        // Created once per scene; Update only runs it when the campaign manager reports an item.
        GameObject go = GameUtility.GameInstantiate(campaignPopupPrefab);
        campaignPopup = go.GetComponent<CampaignPopup>();

        Header h = GetHeader();
        h.SetHelpUrl(global::WebViewConfig.WEBVIEW_LESSON_RESULT);
    }

    protected override void OnJsonParsed()
    {
        // The tally below runs only while subtask is WaitingForAPI, so later parses, such as after
        // a stamina refill request, only refresh the refill popup and fire OnEndDialogEvent.
        base.OnJsonParsed();

        if (this.subtask == SubTask.WaitingForAPI)
        {
            User me = UserManager.I.Me;
            UserStatus us = UserStatusManager.I.GetUserStatus(me.Id);

            // If nothing is stored under the key, a new BattleResultData is used in its place.
            string json = PermanentMemory.Singleton().Get(BattleDataManager.KEY_NAME);
            BattleDataManager.BattleResultData resultParameter;
            if (json != null)
            {
                resultParameter = JsonMapper.ToObject<BattleDataManager.BattleResultData>(json);
            }
            else
            {
                resultParameter = new BattleDataManager.BattleResultData();
            }

            // Children Lvl1 to Lvl5 form the stamina gauge; for example Vitality 3 shows Lvl1 to
            // Lvl3 and hides Lvl4 and Lvl5.
            for (int i = 1; i <= 5; ++i)
            {
                string objName = "Lvl" + i.ToString();
                GameObject obj = staminaUI.transform.Find(objName).gameObject;
                if (us.danceStatus.Vitality >= i)
                    obj.SetActive(true);
                else
                    obj.SetActive(false);
            }

            string[] param = { "ラブ度", "コイン", "ガチャP", "チャットpt", "アイテム", "ボイス" };
            // Parallel to param: slots 0 to 3 start from the stored love, coin and gacha points
            // and the bonus chat reward, while slots 4 and 5 count items and voices found in the
            // loop below.
            int[] count = { resultParameter.lovePoint, resultParameter.coinNum, resultParameter.gachaPoint, BattleDataManager.I.BounsData.reward, 0, 0 };
            string[] valueFever = { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            // Only love points and coins can carry a fever suffix.
            if (0 < resultParameter.feverLovePoint)
            {
                valueFever[0] = string.Format("(+{0})", resultParameter.feverLovePoint);
            }
            if (0 < resultParameter.feverCoinNum)
            {
                valueFever[1] = string.Format("(+{0})", resultParameter.feverCoinNum);
            }

            var result = BattleDataManager.I.Data;
            // An entry of type NotType counts as a voice only when it has a voice album id; an
            // entry with a positive m_item_id counts as one item; any other entry adds its value
            // to the matching currency slot, and types outside the switch are ignored.
            foreach (GachaManager.ItemData status in result.itemList)
            {
                Item.EItem eItem;
                int value;
                status.GetData(out eItem, out value);
                if (eItem == Item.EItem.NotType)
                {
                    if (status.m_voice_album_id > 0)
                        count[5]++;
                    continue;
                }
                if (0 < status.m_item_id)
                {
                    count[4]++;
                    continue;
                }
                switch (eItem)
                {
                    case Item.EItem.LovePoint:
                        count[0] += value;
                        break;
                    case Item.EItem.Coin:
                        count[1] += value;
                        break;
                    case Item.EItem.GachaPoint:
                        count[2] += value;
                        break;
                    case Item.EItem.ChatPoint:
                        count[3] += value;
                        break;
                }
            }

            // Compacts the non-zero slots to the front: counts {50,0,10,0,2,0} give values[0] love
            // 50, values[1] gacha 10, values[2] item 2. offset keeps the chat points earned here.
            int offset = 0;
            int i2 = 0;
            for (int i = 0; i < 6; ++i)
            {
                if (count[i] <= 0)
                    continue;
                values[i2].text = param[i];
                values[i2].value = count[i];
                values[i2].feverText = valueFever[i];
                ++i2;
                if (i == 3)
                    offset = count[i];
            }
            // Shows the status's chat points plus the chat points counted above.
            chatPointsLabel.text = (us.danceStatus.ChatPoint + offset).ToString() + "pt";

            parameters[0].text = "ラブ度";
            // With DontUseBattleAPI the love change is shown as a fixed +100 on top of the current
            // value, matching the row initTop writes in that mode.
            if (BattleDataManager.I.DontUseBattleAPI)
            {
                parameters[0].before = me.Loveness;
                parameters[0].after = me.Loveness + 100;
            }
            else
            {
                // Rebuilds the pre-battle value by subtracting base and fever gains: Loveness 500,
                // lovePoint 30 and feverLovePoint 10 give 460 to 500.
                parameters[0].before = me.Loveness - resultParameter.lovePoint - resultParameter.feverLovePoint;
                parameters[0].after = me.Loveness;
            }
            parameters[1].text = "コイン";
            parameters[1].before = me.Coin - resultParameter.coinNum - resultParameter.feverCoinNum;
            parameters[1].after = me.Coin;

            // Set only after values and parameters are filled, so Update starts its follow-up
            // requests once the tally exists.
            this.subtask = SubTask.WaitingForAPI2;
        }

        // 体力補充ポップアップを初期化
        initStaminaRefillPopup();

        if (OnEndDialogEvent != null)
            OnEndDialogEvent(); // イベント呼び出し
    }

    protected override void Update()
    {
        switch (subtask)
        {
            case SubTask.WaitingForAPI2:
                if (BattleDataManager.I.DontUseBattleAPI)
                {
                    // チュートリアルAPI対応(ボーナスバトル結果)
                    apiRequest.AddPreRequest("tutorial/flow/do_battle");
                }
                // Both requests are queued before one SendRequests call.
                apiRequest.AddPreRequest("/user/character/voice_get_ratio", new CharacterManager.Param(CharacterManager.I.CharacterId));
                SendRequests();
                this.subtask = SubTask.StartScript;
                break;
            case SubTask.StartScript:
                // When a stage has opened and its script has not yet played, the scene hands off
                // to the story scene; isPlayScript is set so the script is not started again.
                if (!BattleDataManager.I.Data.isPlayScript && BattleDataManager.I.Data.stage_open > 0)
                {
                    _ExecScript();
                    BattleDataManager.I.Data.isPlayScript = true;
                    this.subtask = SubTask.Done;
                }
                else
                {
                    this.subtask = SubTask.LoadIcon;
                }
                break;
            case SubTask.LoadIcon:
                // The loader must finish before initTop and the fade, and it is reused later to
                // load item-get icons.
                this.loadIcon = UIUtility.GetItemIconLoader();
                this.loadIcon.Load();
                this.subtask = SubTask.FadingIn;
                break;
            case SubTask.FadingIn:
                if (!this.loadIcon.IsFinish())
                {
                    return;
                }

                // Labels are filled before the fade so they are in place when the screen becomes
                // visible.
                initTop();
                FadeController.FadeIn(0.3f);
                this.subtask = SubTask.FadingEnd;
                break;
            case SubTask.FadingEnd:
                if (FadeController.IsExecFade())
                {
                    return;
                }
                
                // The blocker stays up through the animations and is hidden in InitPopup once
                // header and footer have finished.
                UIUtility.ShowBlocker();

                this.StartHeaderAnime();
                this.StartFooterAnime();

                this.subtask = SubTask.HeaderFooterAnimation;
                break;
            case SubTask.HeaderFooterAnimation:
                // A great success plays the intro clip first and only then unfreezes the result
                // clip; a plain success stops the intro and unfreezes the result clip at once.
                if (victoryType == VictoryType.GreatSuccess)
                {
                    this.greatSuccessStart[this.greatSuccessStart.clip.name].speed = 1;
                    this.subtask = SubTask.PlayingGreatSuccessStart;
                }
                else 
                {
                    this.greatSuccessStart.Stop();
                    this.battleResultAnimation[this.battleResultAnimation.clip.name].speed = 1;
                    this.subtask = SubTask.PlayingBattleResult;
                }
                break;
            case SubTask.PlayingGreatSuccessStart:
                if (this.greatSuccessStart.isPlaying)
                    return;

                this.battleResultAnimation[this.battleResultAnimation.clip.name].speed = 1;
                this.subtask = SubTask.PlayingBattleResult;
                break;
            case SubTask.PlayingBattleResult:
                if (this.battleResultAnimation.isPlaying)
                {
                    return;
                }
                
                this.subtask = SubTask.InitPopup;
                break;
            case SubTask.InitPopup:
                // Returns to this step after each popup closes, so every pass waits for header,
                // footer and the item popup's animation.
                if (IsExecFooterAnime() || IsExecHeaderAnime())
                {
                    return;
                }

                UIUtility.HideBlocker();

                if (GameUtility.IsPlayUIAnime(this.popupAnimation) || stagePopup != null)
                {
                    return;
                }

                var resultData = BattleDataManager.I.Data;
                var status = BattleDataManager.I.Status;

                bool isPlay = false;
                bool isOpenStage = false;
                string playItemName = string.Empty;
                // A stage unlock is shown before any item; stage_open is zeroed so the next pass
                // goes on to the items.
                if (0 < resultData.stage_open)
                {
                    resultData.stage_open = 0;
                    isPlay = true;
                    isOpenStage = true;
                }
                else
                {
                    // itemCounter lives in BattleDataManager's Status and moves past every entry
                    // checked, stopping after the first one with a positive m_item_id. For list
                    // [coin, itemA, voice, itemB] from 0: the first pass shows itemA with counter
                    // 2, the next shows itemB with counter 4, the third finds nothing and goes to
                    // EndPopup.
                    for (int itemIndex = status.itemCounter; itemIndex < resultData.itemList.Count; ++itemIndex)
                    {
                        ++status.itemCounter;
                        BattleDataManager.I.Status = status;
                        if (0 < resultData.itemList[itemIndex].m_item_id)
                        {
                            playItemName = string.Format("「{0}」", resultData.itemList[itemIndex].name);
                            isPlay = true;
                            break;
                        }
                    }
                }

                if (isPlay)
                {
                    if (isOpenStage)
                    {
                        string stageOpenTitle = "新ステージが解放されたよ♪";
                        string stageOpenBody = "次回からボーナスチャンスの\nステージが変わります！お楽しみに♪";

                        // The callback shows the blocker and goes back to InitPopup; until the
                        // button is pressed subtask stays Done.
                        stagePopup = PopupUtility.ShowSmallOkPopup("WaitPopup", stageOpenTitle, stageOpenBody, ScriptPopupController.TextColor.Positive, ScriptPopupController.TextColor.Black, (ScriptPopupButton btn) =>
                        {
                            UIUtility.ShowBlocker();
                            // 初期化へ
                            this.subtask = SubTask.InitPopup;
                        }, -1, -1);

                        UIUtility.HideBlocker();
                        this.subtask = SubTask.Done;
                    }
                    else
                    {
                        this.itemGetPopup.SetActive(true);

                        GameUtility.FindChildComponent<UILabel>(this.itemGetPopup, "PopupPanel/TitleLabel").text = "[000000]アイテムGET！[-]";
                        GameUtility.FindChildComponent<UILabel>(this.itemGetPopup, "PopupPanel/BodyLabel").text =
                            string.Format("[000000]{0}をGETしました！[-]", playItemName);


                        var iconTransform = GameUtility.FindChildComponent<UnityEngine.Transform>(this.itemGetPopup, "PopupPanel/Icon");
                        var icon = GameUtility.FindChildComponent<UITexture>(iconTransform.gameObject, "Texture");
                        var sprite = GameUtility.FindChildComponent<UISprite>(iconTransform.gameObject, "Sprite");
                        // itemCounter was already advanced, so itemCounter - 1 is the entry just
                        // chosen; the callback sets _IsSetting once its icon is in place.
                        StartCoroutine(
                            UIUtility.LoadItemImage(1, new GachaManager.ItemData[] { resultData.itemList[status.itemCounter - 1] }, new UITexture[] { icon }, new UISprite[] { sprite }, this.loadIcon, () => _IsSetting = true)
                        );

                        this.subtask = SubTask.PlayPopup;
                    }
                }
                else
                {
                    this.subtask = SubTask.EndPopup;
                }
                break;
            case SubTask.PlayPopup:
                // Waits until the icon callback has run.
                if (_IsSetting == false)
                    break;

                _IsSetting = false;
                GameUtility.PlayUIStartAnime(this.popupAnimation);
                UIUtility.HideBlocker();

                // Stays Done until OnPopupOnButton sends the flow back to InitPopup.
                this.subtask = SubTask.Done;
                break;
            case SubTask.EndPopup:
                // Waits for the item popup's end animation before clearing state.
                if (GameUtility.IsPlayUIAnime(this.popupAnimation))
                {
                    return;
                }
                // Run once after the last popup, before the tutorial event and the optional
                // campaign popup.
                BattleDataManager.I.Status.Clear();
                BattleDataManager.I.ResetOverrides();

                UIUtility.HideBlocker();

                // チュートリアル用イベント呼び出し
                TutorialEngine.FireEvent(TutorialConfig.ETutorialMessage.bonusSuccsess.ToString());

                if (CampaignManager.I.IsCampaignGetItem())
                {
                    this.subtask = SubTask.CreateCPPopup;
                }
                else
                {
                    this.subtask = SubTask.Done;
                }
                break;
            case SubTask.CreateCPPopup:
                // Run is called on a single pass; WaitCPPopup then polls IsFinish each frame.
                campaignPopup.Run();
                this.subtask = SubTask.WaitCPPopup;
                break;
            case SubTask.WaitCPPopup:
                if (campaignPopup.IsFinish() == false)
                {
                    break;
                }
                this.subtask = SubTask.Done;
                break;
            case SubTask.Done:
                // Returning here skips base.Update for the rest of the scene's life in this state.
                return;
        }

        base.Update();
    }

    public void OnBattleAgain()
    {
        User me = UserManager.I.Me;
        UserStatus us = UserStatusManager.I.GetUserStatus(me.Id);
        // With any stamina left, fades out and loads BattleTop; otherwise the no-stamina popup is
        // shown.
        if (us.danceStatus.Vitality > 0)
        {
            FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.BattleTop, 0.3f, true);
        }
        else
        {
            noStaminaPopup.showPopup(false, 0);
        }
    }

    /// <summary>
    /// Vertical offset for the one-column layout: 1 row gives -40, 2 rows give -20, any other count
    /// 0.
    /// </summary>
    private void SettingColum(int count)
    {
        float offsetY = 0;
        switch (count)
        {
            case 1:
                offsetY = -40;
                break;
            case 2:
                offsetY = -20;
                break;
            default:
                break;
        }
        oneColum.transform.localPosition = new Vector3(0, offsetY, 0);
    }

    public void initTop()
    {
        // UI表示設定
        if (victoryType == VictoryType.GreatSuccess)
        {
            foreach (var ui in this.successUI)
            {
                ui.SetActive(false);
            }
            foreach (var ui in this.greatSuccessUI)
            {
                ui.SetActive(true);
            }
        }
        else
        {
            foreach (var ui in this.greatSuccessUI)
            {
                ui.SetActive(false);
            }
            foreach (var ui in this.successUI)
            {
                ui.SetActive(true);
            }
        }

        // 獲得報酬設定
        // 値が０以上のものを集める
        int num = 0;
        // In DontUseBattleAPI mode the rows are replaced by fixed love 100 and the bonus chat
        // reward, and num is 2, so the one-column layout is used with offset -20.
        if (BattleDataManager.I.DontUseBattleAPI)
        {
            values[0] = new ValuePair(){ text = "ラブ度", value = 100, feverText = string.Empty};
            values[1] = new ValuePair(){ text = "チャットpt", value = BattleDataManager.I.BounsData.reward, feverText = string.Empty};
            values[2] = new ValuePair(){ feverText = string.Empty};
            num = 2;
        }
        else
        {
            for (int i = 0; i < values.Length; ++i)
                if (values[i].value > 0)
                    ++num;

            // Outside that mode at least two rows are expected.
            Utility.ASSERT_MESS(1 < num, "Too few values in result. Min:2");
        }

        // ＵＩを列に設定する
        GameObject root;
        // More than three rows use the two-column layout with six labels, otherwise the one-column
        // layout with three: for num 4 all of Label_0 to Label_5 are visited.
        if (num > 3)
        {
            oneColum.SetActive(false);
            root = twoColum;
            num = 6;
        }
        else
        {
            twoColum.SetActive(false);
            root = oneColum;
            SettingColum(num);
            num = 3;
        }
        for (int i = 0; i < num; ++i)
        {
            UILabel label = GameUtility.FindChildComponent<UILabel>(root, "Label_" + i);
            if (values[i].value == 0)
                label.enabled = false;
            else
            {
                // Item and voice rows are shown as counts, other rows as amounts with the fever
                // suffix when present.
                if (values[i].text == "アイテム" || values[i].text == "ボイス")
                {
                    label.text = values[i].text + "：[ff93b7]" + values[i].value + "[ffffff]個GET!";
                }
                else if (values[i].feverText.Length > 0)
                {
                    label.text = values[i].text + "：[ff93b7]" + values[i].value + values[i].feverText + "[-][ffffff]GET![-]";
                }
                else
                {
                    label.text = values[i].text + "：[ff93b7]" + values[i].value + "[ffffff]GET!";
                }

                // Printed rows are reset, so the values filled by OnJsonParsed are used once.
                values[i].text = string.Empty;
                values[i].value = 0;
            }
        }

        for (int i = 0; i < 2; ++i)
        {
            UILabel label = GameUtility.FindChildComponent<UILabel>(parametersUI, "Label_" + i);
            // In DontUseBattleAPI mode the coin label is hidden, though its text is still written.
            if (BattleDataManager.I.DontUseBattleAPI && i == 1)
            {
                label.enabled = false;
            }
            label.text = "[000000]" + parameters[i].text + "：「" + parameters[i].before + "」→「[ff93b7]" + parameters[i].after + "[000000]」";
        }
    }


   
    protected override void PreRequest(ApiRequest request)
    {
        // The bonus reward request is added only if a chance game was played, the scene was not
        // reached by going back and the result is not marked isSet.
        bool dontApi = GameSceneController.IsBackScene();
        if (BattleDataManager.I.BounsData.isPlayChanceGame && !dontApi && !BattleDataManager.I.Data.isSet)
        {
            //ここでボーナスの報酬を渡すAPI!
            if (BattleDataManager.I.DontUseBattleAPI)
            {
                request.AddPreRequest();
            }
            else
            {
                // Sends the bonus chat reward, the combo count and the voice album ids collected
                // in the chance game.
                request.AddPreRequest("/battle/dance/enjoy_bonus_chance", new BattleResultParam()
                {
                    chat_point = BattleDataManager.I.BounsData.reward,
                    success_count = BattleDataManager.I.BounsData.comboCount,
                    voice_album_id_list = BattleDataManager.I.BounsData.played_voices,
                });
            }
        }
    }

    public void OnPopupOnButton(ScriptPopupButton button)
    {
        UIStartEndAnimation popup = itemGetPopup.GetComponent<UIStartEndAnimation>();
        // Starts the end animation; InitPopup waits for it to finish before choosing the next
        // item.
        GameUtility.PlayUIEndAnime(popup);

        this.subtask = SubTask.InitPopup;
    }
    
    public void OnBack()
    {
        // Same transition as OnBattleAgain's success path, with no stamina check.
        FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.BattleTop, 0.3f, true);
    }

    private void _ExecScript()
    {
        // Builds the story parameters, stores them as JSON under "Story" in PermanentMemory, then
        // loads the Story scene with "BattleResult" as return_view_name.
        var data = BattleDataManager.I.Data;

        var svnData = new System.Collections.Generic.Dictionary<string, System.Object>();
        svnData["vid"] = "0";
        svnData["story_type"] = "3";//レッスンパート終り
        svnData["scenario_id"] = data.script_file_name;
        svnData["sheet_number"] = 1;
        svnData["first_name"] = UserManager.I.Me.FirstName;
        svnData["last_name"] = UserManager.I.Me.LastName;
        svnData["return_view_name"] = "BattleResult";
        string j = Util.MiniJson.Serialize(svnData);

        PermanentMemory.Singleton().Set("Story", j);

        GameSceneController.loadScene(GameScene.EScene.Story, true);
    }

    // --------------------------
    // 体力関連
    // --------------------------

    // 用ダイヤUsageが2
    private class UseDiamondParam : SnsId
    {
        /// <summary>
        /// count is the number of diamonds sent with the use_diamond request.
        /// </summary>
        public int count;
        public int usage;
        public UseDiamondParam(int count)
        {
            usage = 2;
            this.count = count;
        }
    }

    // 体力補充ポップアップを初期化
    private void initStaminaRefillPopup()
    {
        // 体力補充ポップアップ
        string discription = string.Format("[000000]ダイヤ１個で２回分回復できます\n"
            + "所持ダイヤ：[e10065]{0}個[000000]\n"
            + "所持体力アイテム：[e10065]{1}個[000000]",
        UserManager.I.Me.Jewel, UserItemsManager.I.RefillTotalCount);
        // Refreshed on every OnJsonParsed, so jewel and item counts follow the latest responses;
        // label 0 holds the refill summary, label 1 the jewel count and label 2 the item counts.
        popupLabels[0].text = discription;
        discription = string.Format("[000000]ダイヤ所持：[e10065]{0}個[000000]", UserManager.I.Me.Jewel);
        popupLabels[1].text = discription;

        // ダイヤボタン
        diaUseButtons[0].isEnabled = UserManager.I.Me.Jewel >= 1;
        // The one-diamond button needs at least 1 jewel, the two-diamond button at least 2.
        diaUseButtons[1].isEnabled = UserManager.I.Me.Jewel >= 2;

        // スタミナ補充アイテム
        int miniNum = UserItemsManager.I.RefillMiniCount;
        int maxNum = UserItemsManager.I.RefillMaxCount;
        discription = string.Format("[000000]体力回復mini（１回分回復）\n所持：[e10065]{0}個[000000]\n" +
                                            "体力回復max（全回復）\n所持：[e10065]{1}個[000000]", miniNum, maxNum);
        popupLabels[2].text = discription;

        // アイテムボタン
        itemUseButtons[0].isEnabled = miniNum > 0;
        // Each item button is enabled only when at least one of that item is owned.
        itemUseButtons[1].isEnabled = maxNum > 0;
    }

    public void CreatePopUp()
    {
        // Runs through OnEndDialogEvent after a refill response is parsed; any earlier popup is
        // destroyed first so only one is held in popupInstance.
        if (popupInstance != null)
            Destroy(popupInstance);

        string message = string.Format("[000000]体力を回復しました！[-]");
        SOLBENEXBilling.I.GetCoinBalance(SOLBENEXConfig.COIN_TYPE.diamond);

        popupInstance = PopupUtility.ShowAutoPopup(" ", message, 18, 70);

        //UI体力表示も変更する
        User me = UserManager.I.Me;
        UserStatus us = UserStatusManager.I.GetUserStatus(me.Id);
        // Redraws the stamina gauge the same way OnJsonParsed does, using the refreshed Vitality.
        for (int i = 1; i <= 5; ++i)
        {
            string objName = "Lvl" + i.ToString();
            GameObject obj = staminaUI.transform.Find(objName).gameObject;
            if (us.danceStatus.Vitality >= i)
                obj.SetActive(true);
            else
                obj.SetActive(false);
        }

        // 一回きりで空にする
        OnEndDialogEvent = null;
    }

    private struct BattleResultParam
    {
        /// <summary>
        /// Request body built in PreRequest for the bonus chance request.
        /// </summary>
        public int chat_point;      // チャットポイント
        public int success_count;   // 成功数
        public int[] voice_album_id_list;   // ボーナスチャンスで回収したアルバム
    }

    // ダイヤで体力回復
    public void staminaRefill_Diamond_1()
    {
        // ダイヤで体力回復
        apiRequest.AddPreRequest("/item/self/use_diamond", new UseDiamondParam(1));
        // Each refill method queues its request and then calls commonStaminaOperate.
        commonStaminaOperate();
    }

    public void staminaRefill_Diamond_2()
    {
        // ダイヤで体力回復
        apiRequest.AddPreRequest("/item/self/use_diamond", new UseDiamondParam(2));
        commonStaminaOperate();
    }

    public void staminaRefill_Item_Mini()
    {
        // The item managers add their own request to apiRequest before it is sent.
        UserItemsManager.I.UseRefillStaminaMini(apiRequest);
        commonStaminaOperate();
    }

    public void staminaRefill_Item_Max()
    {
        UserItemsManager.I.UseRefillStaminaMax(apiRequest);
        commonStaminaOperate();
    }

    private void commonStaminaOperate()
    {
        // The handler is registered before SendRequests, so OnJsonParsed after the response shows
        // the confirmation popup and refreshed gauge.
        OnEndDialogEvent = new OnEndDialogDelegate(CreatePopUp);
        SendRequests();
    }

    // 体力補充ダイヤ確認ポップアップ
    public void checkHaveDiamond()
    {
        // With any jewel the refill popup opens; otherwise a yes/no shortage popup is built and
        // kept in popupInstance.
        if (UserManager.I.Me.Jewel > 0)
        {
            refillDiamondPopup.showPopup(false, 0);
        }
        else
        {
            CreatePopupParam param = new CreatePopupParam();
            param.titleFontSize = 28;
            param.titleColor = ScriptPopupController.TextColor.Negative;
            param.titleFont = EScriptPopupFont.Yugasou;
            param.bodySpaceY = 10;
            param.bodyFontSize = 21;
            param.bodyColor = ScriptPopupController.TextColor.Black;
            param.showIcon = true;
            param.panelDepth = 50;
            param.bottomAnchor = -224;
            param.topAnchorOffset = -195;
            param.callback = callbackDiaShortage;
            param.name = "ErrorDiaShortage";
            param.title = "ダイヤが不足しています";
            param.body = "今すぐショップで\nダイヤを購入しますか？";

            popupInstance = PopupUtility.ShowMiddleYesNoPopup(param);
        }
    }

    public void callbackDiaShortage(ScriptPopupButton btn)
    {
        // Only Yes acts here: it opens the shop on the Dia category and destroys the shortage
        // popup.
        if (btn == ScriptPopupButton.Yes)
        {
            GetFooter().OnShopButton(EShopCategory.Dia);
            if (popupInstance != null)
            {
                GameObject.Destroy(popupInstance);
            }
        }
    }
}
