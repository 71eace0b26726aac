/*
 * A paged friend list popup for asking friends for stamina. Show starts a small state machine in
 * Update: fetch the server's friend data and remaining-request count, fetch the platform friend
 * list, wait for the open animation, then build the current page. A row is made from the hidden
 * template only when the server friend's mid matches a platform friend. A row's action goes
 * through OnGimmeAction to a confirm popup, then SendGimmeAction calls the server API and, on
 * success, sends a native message; afterwards the whole list reloads. Responses for both APIs
 * arrive through ResultReceived, which writes fields read once SendRequests returns.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityJson;

public class LGGimmeStaminaPopup : UnitBehaviour {
  /// <summary>
  /// Rows per page; also the divisor for the page count in LoadFriend.
  /// </summary>
  private const int PAGE_ITEM_COUNT_MAX = 10;

  private const string API_NAME_GET_GIMME_INFO = "/mate/lggimmestamina/get_gimme_info";
  private const string API_NAME_GIMME_STAMINA = "/mate/lggimmestamina/gimme_stamina";

  [SerializeField]
  private GameObject defaultEntry;
  [SerializeField]
  private UIGrid grid;
  [SerializeField]
  private PagerController pager;
  [SerializeField]
  private UILabel restCountLabel;
  [SerializeField]
  private UILabel noneFriendLabel;
  [SerializeField]
  private LGLeadLoginPopup lgLeadLoginPopup;
  [SerializeField]
  private UIPanel basePanel;

  private Popup3DAnimator popupAnm = null;

  private enum Subtask {
    LoadFriend,  // ねとらんより友だちを取得
    WaitLoadFriend,  // 友だち取得待機中

    WaitAnimation,  // 表示アニメーションが終わるのを待機

    Idle,  //　待機中
  }

  /// <summary>
  /// Advanced only by Update; Show and SendGimmeAction set it to LoadFriend to start a reload.
  /// </summary>
  private Subtask subtask = Subtask.Idle;

  /// <summary>
  /// One friend record from the server's "mate_data" array; field names match the JSON keys that
  /// Utility.JsonToList fills.
  /// </summary>
  public class MateData {
    public int sns_id;
    public string mid;
    public string last_name;
    public string first_name;
    public string last_login;
    public int charm;
    public bool enable_gimme;

    public string Name {
      get {
        return string.Format("{0} {1}さん", last_name, first_name);
      }
    }

    public DateTime LastLoginDate {
      get {
        // last_login is a Unix timestamp string; an empty value gives a default DateTime, while a
        // non-numeric value makes double.Parse throw.
        if (last_login != string.Empty) {
          return Utility.UnixTimestampToDatetime(double.Parse(last_login), true);
        }
        else {
          return new DateTime();
        }
      }
    }
  }

  /// <summary>
  /// True while a friend load is pending; LoadFriend clears it at its end, which lets Update move
  /// on.
  /// </summary>
  private bool friendLoadRequest = true;                   //フレンド取得リクエスト
  private List<MateData> friendList = new List<MateData>();  // ねとらんより取得したもの

  // line側から取得
  private List<LGUnity.LGUnityFriendModel> lineFriendList = new List<LGUnity.LGUnityFriendModel>();

  private bool isLoadPage = false;

  private ApiRequest apiRequest;
  
  // グリッドを空にする
  public void EmptyGrid(){
    // Children are gathered first because reparenting them while enumerating grid.transform would
    // change the collection being walked.
    List<GameObject> deleteList = new List<GameObject>();
    foreach (Transform child in this.grid.transform) {
      deleteList.Add (child.gameObject);
    }

    foreach(GameObject obj in deleteList){
      // ペアレントを消してからオブジェクトを破棄する
      obj.transform.parent = null;
      Destroy(obj);
    }
  }

  // エントリー登録処理
  public LGGimmeStaminaListItem AddEntry(LGUnity.LGUnityFriendModel entry, int friend_sns_id, string name, int charm, DateTime last_login, bool enable_gimme_flag){
    // エントリー作成
    GameObject obj = (GameObject)GameObject.Instantiate(this.defaultEntry);
    obj.SetActive(true);
    obj.name = friend_sns_id.ToString();

    // グリッドに登録
    obj.transform.parent = this.grid.transform;
    obj.transform.localScale = new Vector3(1f, 1f, 1f);

    LGGimmeStaminaListItem item = obj.AddComponent<LGGimmeStaminaListItem>();

    // OnGimmeAction is handed to the row, so the row's request button leads back into this popup.
    item.Init(entry, friend_sns_id, name, charm, last_login, enable_gimme_flag, OnGimmeAction);
    
    // Called per row; each call fires grid.onReposition set in Awake, which rebuilds colliders and
    // scrolls back to the top.
    this.grid.Reposition();

    return item;
  }

  private int GimmeRestCount {
    get {
      return gimmeRestCount;
    }
    set {
      gimmeRestCount = value;
      if (this.restCountLabel != null) {
        this.restCountLabel.text = string.Format("今日のおねだり：あと[e10065]{0}回[000000]", this.gimmeRestCount.ToString()); 
      }
    }
  }

  public void Show() {
    // Guests get only the login-switch prompt; the list is never loaded for them.
    if (SOLBENEXDataManager.I.IsGuest()) {
      lgLeadLoginPopup.ShowSwitchConfirmPopup(
        (ScriptPopupButton button) => {
          if (button == ScriptPopupButton.Yes) {
            GameObject.Find("LeadLoginController").GetComponent<LeadLoginController>().callLeadLineLogin();
          }
        },
        50
      );
    }
    else {
      popupAnm.showPopup(true, basePanel.depth-1);
      // Each opening restarts at page 1, and the label shows a dash until ResultReceived sets the
      // real count.
      pager.updateCurrentPage(1);
      pager.activePager();
      restCountLabel.text = string.Format("今日のおねだり：あと[e10065]-回[000000]", this.gimmeRestCount.ToString());
      friendLoadRequest = true;
      subtask = Subtask.LoadFriend;
    }
  }

  public override void PreRequest(ApiRequest request) {
    // The shared request object used by both LoadFriend and SendGimmeAction.
    apiRequest = request;
  }

  public override void OnRequestCompleted() {
    // request完了
  }
  
  // ================================================================================

  protected override void Awake() {
    popupAnm = GetComponent<Popup3DAnimator>();

    noneFriendLabel.enabled = false;

    // デフォルトエントリを非表示に
    this.defaultEntry.SetActive(false);

    // グリッドエントリが増減した時に呼ばれるコールバック
    this.grid.onReposition = delegate () {
      // グリッド内のウィジェットを再取得しないとスクロールしない
      NGUITools.AddWidgetCollider(this.grid.gameObject);
      // ビューポートを一番上までスクロール
      this.grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
    };
  }

  protected override void Start() {
    // Pager page changes call LoadPage directly, outside the Update state machine.
    pager.pageChanged += new PageControllerEventHandler(LoadPage);
  }

  protected override void Update() {
    // LoadFriend starts the coroutine and moves to WaitLoadFriend; that waits until
    // friendLoadRequest turns false; WaitAnimation waits for the open animation to end, then
    // builds the current page; Idle does nothing.
    switch(subtask) {
      case Subtask.LoadFriend:
        if (friendLoadRequest) {
          StartCoroutine(LoadFriend());
        }
        subtask = Subtask.WaitLoadFriend;
        break;
      case Subtask.WaitLoadFriend:
        if (!friendLoadRequest) {
          subtask = Subtask.WaitAnimation;
        }
        break;
      case Subtask.WaitAnimation:
        if (!popupAnm.IsAnimating()) {
          LoadPage(pager.getCurrentPage());
          subtask = Subtask.Idle;
        }
        break;
      case Subtask.Idle:
        break;
    }
  }

  protected override void OnEnable() {
    this.grid.Reposition();	
  }

  protected override void OnDisable(){
    // Rows are cleared whenever the popup is disabled, so reopening always rebuilds them.
    EmptyGrid();
  }
  
  // 友だち情報受け取り
  private IEnumerator LoadFriend() {	
    LoadingIconManager.I.ShowLoadingIconAnime();
    UIUtility.ShowBlocker(5000);
    apiRequest.AddPreRequest(API_NAME_GET_GIMME_INFO);
    // ResultReceived removes itself when called, so it must be added before every send.
    apiRequest.ResultReceived += ResultReceived;

    yield return StartCoroutine(apiRequest.SendRequests());

    // Server data comes first; the platform list fetched here is used only to match rows by mid.
    yield return StartCoroutine(GetLGFriendList());

    if(this.friendList == null) {
      this.noneFriendLabel.enabled = true; 
    }
    else {
      this.noneFriendLabel.enabled = this.friendList.Count < 1;
    }

    // Example: 23 friends gives 23 / 10 = 2 plus 1 for the remainder 3, so 3 pages; 0 friends
    // gives 0, raised to 1.
    int maxPages = friendList.Count/PAGE_ITEM_COUNT_MAX;
    maxPages += ((friendList.Count % PAGE_ITEM_COUNT_MAX > 0) ? 1 : 0);
    if (maxPages <= 0) maxPages = 1;

    pager.updateMaxPages(maxPages);

    LoadingIconManager.I.HideLoadingIconAnime();
    UIUtility.HideBlocker();
    // Clearing this is what lets Update leave WaitLoadFriend.
    friendLoadRequest = false;
  }

  // ページ送り時の処理
  private void LoadPage(int page)
  {
    this.isLoadPage = true;
    StartCoroutine(LoadPageFunction(page, () => {
      this.isLoadPage = false;
    }));
  }

  private IEnumerator LoadPageFunction(int page, Action end_action) {

    LoadingIconManager.I.ShowLoadingIconAnime();
    UIUtility.ShowBlocker(5000);

    // 現在のページ数が最大ページ数を超えている
    if( pager.maxPages < page ) {
      page = pager.maxPages;
      pager.updateCurrentPage( page );
      pager.activePager();
    }

    // Example: page 3 with 23 friends gives startIndex 20, endCount min(23, 30) = 23 and dataCount
    // 3; a page beyond the data gives dataCount 0.
    int startIndex = (page - 1) * PAGE_ITEM_COUNT_MAX;
    int endCount = Mathf.Min(this.friendList.Count, startIndex + PAGE_ITEM_COUNT_MAX);
    int dataCount = Mathf.Max(0, endCount - startIndex);

    // まずグリッドを空に
    this.EmptyGrid();

    yield return new WaitForSeconds(0.1f);

    for (int i = 0; i < dataCount; ++i) {
      MateData friend = this.friendList[startIndex + i];

      LGUnity.LGUnityFriendModel line_friend = lineFriendList.Find(delegate(LGUnity.LGUnityFriendModel data) {
        return data.mid == friend.mid;
      });
      
      // Server friends with no matching platform friend are skipped, so a page can hold fewer than
      // 10 rows.
      if (line_friend == null) continue;
      
      LGGimmeStaminaListItem item =  this.AddEntry(line_friend, friend.sns_id, friend.Name, friend.charm, friend.LastLoginDate, friend.enable_gimme);

      // エントリに必要な情報を渡し終わるまで待つ
      //エントリのネトランから情報取得まで待つ
      while(!item.IsLoadEnd) {
        yield return null;
      }

      // 1フレーム待つ
      yield return new WaitForEndOfFrame();
    }

    LoadingIconManager.I.HideLoadingIconAnime();
    UIUtility.HideBlocker();
  }

  private IEnumerator ResultReceived(ApiRequest.ReceiveEvent e) {
    // Removed at once so each registration handles one send; callers re-add it before every
    // SendRequests.
    apiRequest.ResultReceived -= ResultReceived;

    // 結果解析
    if(e.Success) {
      foreach(ApiRequest.Response response in e) {
        if(response.method == API_NAME_GET_GIMME_INFO) {
          // エラーチェック
          if ((int)response.data["result"] != 0) {
            continue;
          }

          this.GimmeRestCount = int.Parse(response.data["gimme_rest_count"].ToString());  // GimmeRestCount
          int mate_num = int.Parse(response.data["mate_num"].ToString());

          LitJson.JsonData list_data = null;
          // The list is replaced only when mate_num is positive and mate_data is an array;
          // otherwise the previous friendList stays.
          if(mate_num > 0 && response.data.TryGetValue("mate_data", out list_data) && list_data.IsArray) {
            friendList.Clear();
            Utility.JsonToList<MateData>(friendList, list_data);
          }
        }
        else if (response.method == API_NAME_GIMME_STAMINA) {
          // Reset before the result check so a failed response leaves gimmeSuccess false.
          this.gimmeSuccess = false;
          // エラーチェック
          if ((int)response.data["result"] != 0) {
            continue;
          }

          this.GimmeRestCount = int.Parse(response.data["gimme_rest_count"].ToString());  // GimmeRestCount
          this.gimmeSuccess = bool.Parse(response.data["gimme_success"].ToString());
        }
      }
    }
    yield break;
  }

  private IEnumerator GetLGFriendList() {
    // 前回取得時の情報をリセット
    lineFriendList.Clear();

    // If the platform returns null, lineFriendList stays empty after the Clear above.
    yield return StartCoroutine(SOLBENEXDataManager.I.GetMyGameFriends_All((List<LGUnity.LGUnityFriendModel> return_list) => {
      if(return_list != null){
        lineFriendList = return_list;
      }
    }, true));
  }

  public void OnGimmeAction(LGGimmeStaminaListItem item) {
    // With no requests left only an information popup is shown and nothing is sent.
    if (this.GimmeRestCount <= 0) {
      ShowGimmeImpossiblePopup(
        (ScriptPopupButton button) => {
        },
        200
      );
    }
    else {
      GameObject confirm_popup = ShowGimmeConfirmPopup(
        (ScriptPopupButton button) => {
          if (button == ScriptPopupButton.Yes) {
            // Only the Yes button starts the send.
            StartCoroutine(SendGimmeAction(item));
          }
        },
        200
      );
    }
  }

  private bool gimmeSuccess = false;

  private int gimmeRestCount;
  
  // メッセージ送信処理
  private IEnumerator SendGimmeAction(LGGimmeStaminaListItem item) {
    LGUnity.LGUnityProfileModel profile = SOLBENEXDataManager.I.GetMyProfile(); 
    // Without a profile the coroutine ends before any loader or request, and no reload follows.
    if(profile == null){
      yield break;
    }
    
    LoadingIconManager.I.ShowLoadingIconAnime();
    UIUtility.ShowBlocker(5000);

    apiRequest.AddPreRequest(API_NAME_GIMME_STAMINA, new Dictionary<string, object>(){
      { "request_sns_id", item.SnsId },
      { "request_mid", item.mid }
    });
    apiRequest.ResultReceived += ResultReceived;

    // Cleared before sending so only a successful response to this call can set it.
    this.gimmeSuccess = false;
    yield return StartCoroutine(apiRequest.SendRequests());

    // gimmeSuccess was set by ResultReceived during SendRequests above.
    if (this.gimmeSuccess)
    {
      bool end_gimme = false;
      bool is_error = true;
      // メッセージ送信
      UnityJson.JSONArray userIds = new UnityJson.JSONArray();
      // The recipient list holds just this friend's mid.
      userIds.Add(item.mid);

      //変数作成(messageリクエスト)
      Dictionary<string, object> msg = new Dictionary<string, object>();

      msg.Add("title", string.Format("[{0}]", "LINE 悪魔と恋する10日間"));
      msg.Add("sender", profile.displayName);
      Dictionary<string, object> subMsg = new Dictionary<string, object>();
      subMsg.Add("subtext", "sub");
      Dictionary<string, object> altMsg = new Dictionary<string, object>();
      altMsg.Add("alttext", "alt");
      Dictionary<string, object> linkMsg = new Dictionary<string, object>();
      linkMsg.Add("lt_p", "link");
  
      //requestデータ作成
      Dictionary<string, object> requestMap = new Dictionary<string, object>();
      requestMap.Add("userIds", userIds.ToString());        //送信先MIDのリスト
      requestMap.Add("templateId", "dv_template_hpplease");
      requestMap.Add("msg", makeJsonString(msg));
      requestMap.Add("subMsg", makeJsonString(subMsg));
      requestMap.Add("altMsg", makeJsonString(altMsg));
      requestMap.Add("linkMsg", makeJsonString(linkMsg));
  
      //リクエスト
      SOLBENEXDataManager.I.callNative(requestMap, "sendMessage", (string aParam) => {
        LGUnity.LGUnityResponseModel res = getResponseModel(aParam);

        //errorチェック
        string error = ErrorCheck(res.status);
        if (error != string.Empty) {
          Debug.Log("lggimmeStaminaPopup : send message  error [" + error + "]");
        }
        else {
          is_error = false;
        }

        end_gimme = true;
      });

      while (!end_gimme) yield return null;

      if (is_error) {
        LoadingIconManager.I.HideLoadingIconAnime();
        UIUtility.HideBlocker();

        GameObject error_popup = ShowGimmeErrorPopup(
          (ScriptPopupButton button) => {
            // On a message error the popup's button returns to the start scene.
            FadeController.loadScene(GameScene.EScene.Start.ToString()); 
          },
          "[0D4DB7]おねだりできませんでした[-]",
          "[000000]エラーが発生しました[-]",
          200
        );
        while (error_popup != null) yield return null;
      }
      else {
        PopupUtility.ShowAutoPopup("GimmeCompleted", string.Format("{0}におねだりしました！", item.GameName), 21, 100, null);
      }
    }
    else {
      LoadingIconManager.I.HideLoadingIconAnime();
      UIUtility.HideBlocker();

      GameObject error_popup = ShowGimmeErrorPopup(
        (ScriptPopupButton button) => {
        }, 
        "[0D4DB7]おねだりできませんでした[-]",
        "[000000]選択した友だちに\nおねだりできませんでした[-]",
        200
      );
      while (error_popup != null) yield return null;
    }

    // Reached on every path that sent a request; the list and count then reload through Update.
    LoadingIconManager.I.HideLoadingIconAnime();
    UIUtility.HideBlocker();
    friendLoadRequest = true;
    subtask = Subtask.LoadFriend;
  }

  /// <summary>
  /// Builds a response model from the native JSON string; Convert.ToInt32 and ToInt16 throw on
  /// values that are not numbers.
  /// </summary>
  private LGUnity.LGUnityResponseModel getResponseModel(string aParam){
    LGUnityJSONUtil util = new LGUnityJSONUtil();
    util.jsonString = aParam;
    util.makeReader();

    LGUnity.LGUnityResponseModel ret = new LGUnity.LGUnityResponseModel();
    ret.status = System.Convert.ToInt32(util.GetVal("status"));
    ret.command = System.Convert.ToInt16(util.GetVal("command"));
    ret.transactionId = util.GetVal("transactionId");
    ret.serviceId = util.GetVal("serviceId");
    ret.RstMsg = util.GetValJsonNode("RstMsg");

    return ret;
  }

  // パラメータをJSON形式の文字列に整形する関数
  private string makeJsonString(Dictionary<string, object>param){
    StringBuilder sb = new StringBuilder();
    JsonWriter json = new JsonWriter(sb);

    json.WriteObjectStart();
    foreach(KeyValuePair<string, object> pair in param) {
      json.WritePropertyName(pair.Key);
      json.Write(pair.Value);
    }
    json.WriteObjectEnd();
    return sb.ToString();
  }

  // エラーチェック
  private string ErrorCheck(int status){
    // Status 0 gives an empty string; other values return the matching LGUnityStatus name, or
    // "UNKNOWN ERROR" when none matches.
    if (status == 0) return string.Empty;

    foreach (LGUnity.LGUnityStatus st in Enum.GetValues(typeof(LGUnity.LGUnityStatus))){
      if (status == (int)st)  return Enum.GetName(typeof(LGUnity.LGUnityStatus), st);
    }

    return "UNKNOWN ERROR";
  }

  /// <summary>
  /// Shared style for the three popups below; each then sets its own name, texts, depth, anchors
  /// and callback.
  /// </summary>
  private CreatePopupParam CreateMiddleBaseParam() {
    CreatePopupParam param = new CreatePopupParam();
    param.titleFontSize = 28;
    param.titleColor = ScriptPopupController.TextColor.White;
    param.titleFont = EScriptPopupFont.Yugasou;
    param.bodyFontSize = 21;
    param.bodyColor = ScriptPopupController.TextColor.White;
    param.showIcon = true;
    return param;
  }

  // ---------------------

  // おねだり確認ポップアップ
  public GameObject ShowGimmeConfirmPopup(ScriptPopupButtonHandler callback, int panelDepth = 50) {
    var param = CreateMiddleBaseParam();
    param.name = "ShowGimmeConfirmPopup";
    param.title = "[e10065]体力をおねだりしますか？[-]";
    param.body = "[000000]おねだりすると選択した友だちに\nメッセージが送信され\n[e10065]５時間以内[000000]に友だちが\nログインすると体力が回復します[-]";
    param.bodySpaceY = 10;
    param.panelDepth = panelDepth;
    param.bottomAnchor = -224;
    param.topAnchorOffset = -195;
    param.callback = callback;

    // Yes/No variant; the callback receives which button was pressed.
    return PopupUtility.ShowMiddleYesNoPopup(param);
  }

  //おねだり不可ポップアップ
  public GameObject ShowGimmeImpossiblePopup(ScriptPopupButtonHandler callback, int panelDepth = 50) {
    var param = CreateMiddleBaseParam();
    param.name = "ShowGimmeImpossiblePopup";
    param.title = "[0D4DB7]これ以上おねだりできません[-]";
    param.body = "[000000]おねだりできるのは[e10065]１日５人[000000]までです\n※おねだり済みユーザーへの\nおねだりが失敗すると\n再度おねだり可能になります[-]";
    param.bodySpaceY = 10;
    param.panelDepth = panelDepth;
    param.bottomAnchor = -224;
    param.topAnchorOffset = -195;
    param.callback = callback;

    // Single-button variant; OnGimmeAction passes an empty callback.
    return PopupUtility.ShowMiddleYesPopup(param);
  }

  //おねだりエラーポップアップ
  public GameObject ShowGimmeErrorPopup(ScriptPopupButtonHandler callback, string title, string body, int panelDepth = 50) {
    var param = CreateMiddleBaseParam();
    param.name = "ShowGimmeErrorPopup";
    param.title = title;
    param.body = body;
    param.bodySpaceY = 10;
    param.panelDepth = panelDepth;
    param.bottomAnchor = -224;
    param.topAnchorOffset = -195;
    param.callback = callback;
    
    return PopupUtility.ShowMiddleYesPopup(param);
  }
}
