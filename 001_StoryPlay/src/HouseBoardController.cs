/*
 * Runs the house message board scene. It queues the board API request, and once the JSON is parsed
 * it clones a message object for each entry in HouseBoardDataManager into a grid. Update then
 * advances the subtask state machine: wait for every message to finish, fade in, run the header
 * and footer animations, play the main animation, then loop between idle waits and a random shake
 * animation. The subtask field is the only shared state that decides what each frame does.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseBoardController : SceneController
{
    public GameObject messageRight = null;
    public GameObject messageLeft = null;
    public UIGrid messageGrid = null;
    public Animation mainAnimation = null;
    public Animation boardAnimation = null;
    /// <summary>
    /// Indexed 0 to 2 by the Idle state's random pick, so all three entries must be assigned in the
    /// inspector.
    /// </summary>
    public Animation[] magnetAnimation = new Animation[3];

    private List<MessageController>MesssageControllerList = new List<MessageController>();
    
    // Subtask
    private Subtask subtask = Subtask.WaitingForAPI;
    /// <summary>
    /// States advance in declaration order up to Idle. After that, Idle and ShakeAnimation
    /// alternate indefinitely.
    /// </summary>
    enum Subtask
    {
        WaitingForAPI,
        WaitingLoadUi,
        FadingIn,
        HeaderFooterAnimation,
        MainAnimation,
        ShakeAnimation,
        Idle,
    };
    // idle
    private float nextShakeTime = 0;
    private float lastShakeTime = 0;
    
    //-------------------------------------------------
    // SceneController methods
    //-------------------------------------------------
    // prefab
    public GameObject headerPrefab = null;
    public GameObject footerPrefab = null;
    protected override void Awake()
    {
        base.Awake();
        
        // ヘッダー
        Transform parent = GameObject.Find("HeaderRoot").transform;
        GameObject objHeader = GameUtility.GameInstantiate( headerPrefab, "Header", parent, new Vector3(0f,50f,0f), Vector3.one );
        Header header = objHeader.GetComponent<Header>();
        header.eBtnType = Header.EButtonType.Help;
        header.enableOnOffButton = false;
        header.SetHelpUrl( WebViewConfig.WEBVIEW_HOUSE_BOARD );

        // フッター
        Transform footerParent = GameObject.Find("Camera").transform;
        GameUtility.GameInstantiate( footerPrefab, "Footer", footerParent, new Vector3(0f,-115f,0f), Vector3.one );
    }
    
    private void Start()
    {  
        // The templates are detached and hidden, so only the clones made in loadUI are shown.
        messageRight.transform.parent = null;
        messageRight.SetActive(false);
        messageLeft.transform.parent = null;
        messageLeft.SetActive(false);
        //初期状態にする
        subtask = Subtask.WaitingForAPI;
        
        base.Start();
    }


    //-------------------------------------------------
    // API method
    //-------------------------------------------------
    protected override void PreRequest( ApiRequest request )
    {
        // loadUI reads HouseBoardDataManager.I.messages, so that list must be filled by the time
        // OnJsonParsed runs.
        request.AddPreRequest("/avatar/house/get_message_board");
    }
    protected override void OnJsonParsed()
    {
        base.OnJsonParsed();
        
        loadUI();
    }

    //-------------------------------------------------
    // own methods
    //-------------------------------------------------
    private void loadUI()
    {
        // Alternates templates: the first message uses messageRight, the second messageLeft, and
        // so on. colorNumber counts 0, 1, 2 across all messages.
        bool preFlag = true;
        
        int colorNumber = 0;
        // Prefab複製
        MesssageControllerList.Clear();
        //複製したプレハブにデータを入れる
        foreach (HouseBoardDataManager.MessageData data in HouseBoardDataManager.I.messages)
        {
            GameObject obj;
            if (preFlag)
            {
                obj = (GameObject)Instantiate(messageRight);
                }
                else{
                obj = (GameObject)Instantiate(messageLeft);
                }
                // setting value
                obj.SetActive(true);
                MessageController messageController = obj.GetComponent<MessageController>();
                messageController.message = data.message;
                messageController.charID = data.charID;
                messageController.colorNumber = colorNumber;
                colorNumber ++;
                // Called after message, charID and colorNumber are set, so it sees the final
                // values.
                messageController.updateValues();
                    
                messageGrid.AddChild(obj.transform);
                MesssageControllerList.Add(messageController);
                preFlag = !preFlag;
        }
        // Also reached with no messages. TrueForAll on an empty list is true, so initUI runs on
        // the next frame.
        subtask = Subtask.WaitingLoadUi;
    }

    private void initUI()
    {
        // Grid更新
        messageGrid.Reposition();
        // メインストーリーの開始
        mainAnimation.Play();
        // Starts the clip but freezes it at speed 0. The HeaderFooterAnimation state sets speed
        // back to 1 once the header and footer have finished.
        mainAnimation[mainAnimation.clip.name].speed = 0;
        // フェードイン開始
        FadeController.FadeIn( 0.3f );
        subtask = Subtask.FadingIn;
    }

    /// <summary>
    /// Cases that return early skip base.Update for that frame. Only break reaches the call at the
    /// end.
    /// </summary>
    new private void Update()
    {
        switch( subtask )
        {
        case Subtask.WaitingForAPI:
            break;
        case Subtask.WaitingLoadUi:
            if(MesssageControllerList.TrueForAll(
                (MessageController t) => {
                    // Logs every message's finish state on every frame while waiting.
                    Debug.Log("flag:" + t.IsFinish() + " message:" + t.message.ToString() );
                    return t.IsFinish();
                }
                )){
                    initUI();
            }
            break;
        case Subtask.FadingIn:
            if( FadeController.IsExecFade() )
            {
                return;
            }
            else
            {
                StartHeaderAnime();
                StartFooterAnime();
                subtask = Subtask.HeaderFooterAnimation;
            }
            break;
        case Subtask.HeaderFooterAnimation:
            if( IsExecHeaderAnime() || IsExecFooterAnime() )
            {
                return;
            }
            else
            {
                //メインストーリーアニメ再生
                mainAnimation[mainAnimation.clip.name].speed = 1;
                subtask = Subtask.MainAnimation;
            }
            break;
        case Subtask.MainAnimation:
            if( mainAnimation.isPlaying )
            {
                return;
            }
            else
            {
                //ランダムシェイク開始
                lastShakeTime = Time.time;
                // Schedules the first shake 1 to 2 seconds from now.
                nextShakeTime = lastShakeTime + UnityEngine.Random.Range(1.0f, 2.0f);
                subtask = Subtask.Idle;
            }

            break;
        case Subtask.ShakeAnimation:
            // 再生中or再生待ちのアニメがあるか？
            if( boardAnimation.isPlaying || 
                magnetAnimation[0].isPlaying ||
                magnetAnimation[1].isPlaying ||
                magnetAnimation[2].isPlaying  )
            {
                return;
            }
            else
            {
                //アイドル待機
                lastShakeTime = Time.time;
                // Re-arms the timer only after the board and all three magnet animations have
                // stopped.
                nextShakeTime = lastShakeTime + UnityEngine.Random.Range(1.0f, 2.0f);
                subtask = Subtask.Idle;
            }
            break;
        case Subtask.Idle:
            // Timeチェック
            if( Time.time < nextShakeTime )
            {
                return;
            }
            else
            {
                // 再生するアニメとタイプ算出
                int type = Mathf.FloorToInt( UnityEngine.Random.Range(0.0f, ( 3.0f+1.0f ) ) );
                if( type > 2 )
                {
                    boardAnimation.Play();
                }
                else
                {
                    magnetAnimation[type].Play();
                }
                // 再生待ち、再生中を検知する
                subtask = Subtask.ShakeAnimation;
            }
            break;
        }

        base.Update();
    }

    //-------------------------------------------------
    // callback methods
    //-------------------------------------------------
    public void onBack()
    {
        // BootType is set before the fade-out scene change begins.
        HouseStartManager.I.BootType = HouseStartManager.EBootType.HousePopup;
        FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Back);
    }
}
