/*
 * Runs the message board scene for the user whose id is in boardOwnerID, showing each post as a
 * balloon cloned from the self or friend template. The viewer can post text, post stamps and
 * delete posts. PreRequest fetches messages, owned items, the stamp shop list and friends; the
 * first OnJsonParsed builds the grid and starts the fade, and later parses refresh it only when
 * ProcResponse has set updateBoard after a post or delete. Update drives a SubTask state machine:
 * button handlers create a popup, save the current state in preSubtask and switch state, then
 * Update shows the popup on the next frame and restores preSubtask. The message being posted waits
 * in postedMessage until ProcResponse gets its server id and appends it to the grid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoardController : SceneController 
{
	public static int boardOwnerID = 0; // 書き込みをAPIに送りたいユーザーのSnsID
	public GameObject selfMessage;  //自分用の吹き出し
	public GameObject friendMessage;    //相手用の吹き出し
	public UIGrid messageGrid;  //書き込みが並ぶグリッド
	public UIScrollView messageScrollview;  // 書き込みが並ぶ部分のScrollview
	public UIInput messageInput;    //入力欄
	public GameObject confirmStampPopup;    // スタンプの確認ポップアップ
	public GameObject stampListPopup;   // スタンプリストの表示ポップアップ
	public Animation stampPanelAnimation;   // スタンプ表示の表示非表示を決めるアニメーション
	public GameObject titleHeader;  //マイ掲示板か相手のヘッダーどちらも使っているのでヘッダーを変更するときの格納オブジェクト
	public StampPanelController stampPanelCtrl;  // スタンプの操作を行うコントローラー

	private SubTask subtask;    // 動作確認用のステート保持変数
	private SubTask preSubtask; // 一つ前の動作ステート確認用の変数
	private bool isStampPanelOpen;  // スタンプパネルが開いているかのチェック用変数
	private float startScrollViewY; // 書き込みの初期Y座標を保持しているステータス変数
	private string assetUIKey;  // アセットバンドルから読み込んだゲームオブジェクトのキー格納変数
	private BoardDataManager.MessageData postedMessage; //  書き込んだ情報を描くために一時保持する変数
	private GameObject deleteTargetMessage; // 削除するオブジェクトを格納しておく変数
	private int deleteTargetMessageId;  // 削除するオブジェクトのMassageIDを格納しておく変数
	private int deleteStampId;  // 削除するオブジェクトのStampIDを格納しておく変数
	private int posterMessageId;    // 書き込んだ人がだれなのかを格納していおく変数
	private bool initEnd;   // 初期UIの生成隣が終わったかどうかのステータス変数
	private bool updateBoard;   // 掲示板の更新が必要かのステータス変数
	private GameObject popupInstance;   // ポップアップの格納変数

	[SerializeField]
	private GameObject transOn; // 送信ボタンを有効にしているときのオブジェクト格納変数
	[SerializeField]
	private GameObject transOff;    // 送信ボタンを無効にしときのオブジェクト格納変数
	[SerializeField]
	private GameObject SaleIcon;    // セールの時に表示するオブジェクト
	[SerializeField]
	private GameObject noneStampMessage;    // スタンプを持っていないときのアナウンスオブジェクト
	
  // BBS属性
  public class BBSParam : SnsId
  {
    public int owner_sns_id;
		
    /// <summary>
    /// The owner id is read when the object is built, so boardOwnerID must already hold the board
    /// being viewed; the same holds for the other two parameter classes.
    /// </summary>
    public BBSParam()
    {
      owner_sns_id = boardOwnerID;
    }
  }

  // 書き込み削除用のコード属性
  public class DeleteMessageParam : SnsId
  {
    public int u_bbs_message_id;
    public int owner_sns_id;
		
    public DeleteMessageParam( int id )
    {
      u_bbs_message_id = id;
      owner_sns_id = boardOwnerID;
    }
  }

  // 送信メッセージ属性
  public class SendMessageParam : SnsId
  {
    public int owner_sns_id;
    public string message;
    public int stamp_id;

    public SendMessageParam( string msg, int stampID )
    {
      owner_sns_id = boardOwnerID;
      message = msg;
      stamp_id = stampID;
    }
  }
	/// <summary>
	/// スタンプを持っているかどうかでメッセージパネルを表示非表示
	/// </summary>
	public void activeNoneMessage(){
		// An empty stamp inventory shows the announcement, and owning any stamp hides it.
		bool isActive = (UserItemsManager.I.stamps.Count <= 0);
		if(noneStampMessage != null){
			noneStampMessage.SetActive(isActive);
		}
	}
	/// <summary>
	/// メッセージインプットに文字があるかでトランスミットボタンを有効化
	/// </summary>
	public void Transmit(){
		// Called every frame from Update, so the send button follows the input as it is typed; a
		// missing input counts as empty and shows the disabled button.
		bool isTransmit = false;
		if(messageInput != null){
			isTransmit = (messageInput.value.Length > 0) ? true : false;
		}
		if(transOn != null){
			transOn.SetActive(isTransmit);
		}
		if(transOff != null){
			transOff.SetActive(!isTransmit);
		}
	}
    /// <summary>
    /// サーバーにデータを送る際のIDを持っているかどうか
    /// </summary>
    protected override void Start()
    {
        // Zero means no board was chosen, so the viewer's own board is shown; because the field is
        // static, any other value set before the scene starts is kept.
        if(boardOwnerID == 0){
            boardOwnerID = SaveData.I.UserID;
        }
		isStampPanelOpen = false;

        // Each reposition re-adds the grid's widget collider so it fits the current set of
        // balloons.
        messageGrid.onReposition += delegate(){
            NGUITools.AddWidgetCollider(messageGrid.gameObject);
        };

        // Baseline Y recorded before any scrolling; scrollToBottom adds it to its target offset.
        startScrollViewY = messageScrollview.transform.localPosition.y;
				
        base.Start();
	
        Header header = GetHeader();
        header.SetHelpUrl( WebViewConfig.WEBVIEW_BOARD );
    }
	/// <summary>
	/// 必要な情報の取得と更新
	/// </summary>
    protected override void PreRequest( ApiRequest request )
    {
		// 掲示板の書き込み自体を取得
      request.AddPreRequest("/user/bbs/get_message", new BBSParam());
		//　スタンプの表示と購入のために取得
			request.AddPreRequest("/item/self/get_list");
		// スタンプの詳細用の情報取得
			request.AddPreRequest("/shop/stamp/get_list");
			request.AddPreRequest("/mate/friend/get_list");
    }

    protected override void OnJsonParsed()
    {
			// initEnd makes the full build, fade-in and sale check run only on the first parse.
			if(!initEnd){
				initDateMessageBoard();
				FadeController.FadeIn(0.3f);
				subtask = SubTask.FadingIn;
				initEnd = true;
				CheckSale ();
			}
        	else if(updateBoard){
           updateMessageBoard();
        	}
        	base.OnJsonParsed();
    }

    protected override void Update()
    {
        switch( subtask )
        {
            // Waits for the fade to end before starting the header and footer animations, then
            // waits for both to finish before firing the tutorial event and going idle.
            case SubTask.FadingIn:
              if( FadeController.IsExecFade() ) return;
              StartHeaderAnime();
              StartFooterAnime();
              subtask = SubTask.HeaderFooterAnimation;
              break;
            case SubTask.HeaderFooterAnimation:
			  if( IsExecHeaderAnime() || IsExecFooterAnime() ) return;
				TutorialEngine.FireEvent ( TutorialConfig.ETutorialMessage.board.ToString () );			  
              subtask = SubTask.Idling;
              break;
			case SubTask.OpenClosePanel:
				// Re-aims the scroll every frame until the stamp panel's open or close animation
				// stops.
				scrollToBottom();
				if(!stampPanelAnimation.isPlaying){
					subtask = SubTask.Idling;
				}
			break;
			// Each popup case shows its popup once: the show method restores preSubtask, so the
			// next frame does not show it again.
			case SubTask.SendPopup:
				showSendPopup();
			break;
			case SubTask.DeletePopup:
				showDeletePopup();
			break;
			case SubTask.ErrorOver:
				showErrorOverPopup();
			break;
			case SubTask.Idling:
				// Runs every idle frame, toggling the grid off and on.
				messageGridRefresh();
			break;
            default:
            break;
        }

		Transmit ();

        base.Update();
    }
	/// <summary>
	/// 掲示板の拡張ボード用
	/// </summary>
	private void adjustFriendBoardHeader(){

		// Only another user's board gets the friend banner and name title; the viewer's own board
		// keeps the default header.
		if(boardOwnerID != SaveData.I.UserID)
		{
			// A zero owner takes the viewer's first name; otherwise the name comes from
			// FriendMyPageStartManager.
			string name = (boardOwnerID != 0)? FriendMyPageStartManager.I.Name : UserManager.I.Me.FirstName;
			
			UISprite banner = GameUtility.FindChildComponent<UISprite>(titleHeader, "Banner");
			banner.spriteName = "DecoHouseFriendHouseBar";
			banner.transform.localPosition = new Vector3(65,0,0);
			UILabel title = GameUtility.FindChildComponent<UILabel>(titleHeader, "Label");
			title.text = name + "さんの掲示板";
			title.width = 220;
		}
	}

    void deactivateGameObj()
    {
        // The templates are detached from the grid and deactivated so layout and collider refits
        // ignore them, while they stay available for Instantiate.
        selfMessage.transform.parent = null;
        friendMessage.transform.parent = null;
        selfMessage.SetActive(false);
        friendMessage.SetActive(false);
    }
	/// <summary>
	/// /掲示板の書き込み部分を表示
	/// </summary>
    void initDateMessageBoard()
    {
        adjustFriendBoardHeader();
        deactivateGameObj();

        foreach(BoardDataManager.MessageData msg in BoardDataManager.I.messages)
        {
            addMessageToGrid(msg);
        }
		activeNoneMessage();
        messageGrid.Reposition();
    }
	/// <summary>
	/// メッセージ部分のアップデート
	/// </summary>
    void updateMessageBoard()
    {
        // ProcResponse has already added or removed the balloons, so this only re-lays out the
        // grid and asks for a fresh owned-item list.
        adjustFriendBoardHeader();
        deactivateGameObj();
        messageGrid.Reposition();

		apiRequest.AddPreRequest ("/item/self/get_list");
		SendRequests ();

        updateBoard = false;
    }
	/// <summary>
	/// メッセージGridにメッセージを追加
	/// </summary>
	/// <param name='msg'>
	/// メッセージ
	/// </param>
    void addMessageToGrid(BoardDataManager.MessageData msg)
    {
        // Posts by the viewer use the self balloon, and all others use the friend balloon.
        bool isSelf = msg.posterID == SaveData.I.UserID;

        GameObject go = (GameObject) Instantiate(isSelf ? selfMessage : friendMessage);
        go.SetActive(true);
        go.GetComponent<BoardMessageController>().setValues(msg);
        messageGrid.AddChild(go.transform);
        // Each add lays out the grid again and scrolls to the bottom.
        messageGrid.Reposition();

        scrollToBottom();
    }

	/// <summary>
	/// 書き込みのスクロール座標設定
	/// </summary>
    private void scrollToBottom()
    {
        // Content height is cellHeight times the balloon count, so every balloon is treated as one
        // cell tall. Example: with panel 400, cellHeight 100, 6 balloons and startScrollViewY -50,
        // the total is 600 and the offset is 600 - 400 - 50 + 25 = 175; with 4 balloons the total
        // is 400, so nothing moves.
        float panelHeight = messageScrollview.panel.height;
        float totalGridHeight = messageGrid.cellHeight*messageGrid.transform.childCount;
        float offset = totalGridHeight - panelHeight + startScrollViewY + 25f;

        if(totalGridHeight > panelHeight)
		SpringPanel.Begin(messageScrollview.gameObject, new Vector3(0,offset,0), 7.5f);
    }
	/// <summary>
	/// 送信用のポップアップを表示
	/// </summary>
    private void showSendPopup()
    {
			// Uses the popup created by sendMessage and previews the current input text; a Yes
			// reaches doSend through onSendPopup.
			PopupUtility.ShowBulletinBoardPopup(popupInstance, onSendPopup, "書き込み内容の確認", "[000000]上記の内容で書き込みますか？[-]", null, true, this.messageInput.value);
			subtask = preSubtask;
    }
	/// <summary>
	/// 削除用のポップアップを表示
	/// </summary>
    private void showDeletePopup()
    {
      // A stamp id of 0 marks a text post, so the preview is the balloon label; otherwise the
      // preview is the stamp texture. The viewer's own posts and others' posts get different text
      // popups.
      if(deleteStampId == 0)
      {
        string text = GameUtility.FindChildComponent<UILabel>( deleteTargetMessage, "Balloon/Message" ).text;
				if(posterMessageId == SaveData.I.UserID){
					PopupUtility.ShowDeleteMyMessagePopup(popupInstance, onDeletePopup, "書き込み削除の確認", "[000000]上記の書き込みを削除しますか？[-]", text);
				}else{
					PopupUtility.ShowDeleteFriendMessagePopup(popupInstance, onDeletePopup, "書き込み削除の確認", "[000000]上記の書き込みを削除しますか？[-]", text);
				}
			  
      }
      else
      {
        Texture  texture =  GameUtility.FindChildComponent<UITexture>( deleteTargetMessage, "Stamp" ).mainTexture;
		PopupUtility.ShowDeleteStampPopup(popupInstance, onDeletePopup, "書き込み削除の確認", "[000000]上記の書き込みを削除しますか？[-]", texture);
      }
      subtask = preSubtask;
    }
	/// <summary>
	/// エラーポップアップを表示
	/// </summary>
	private void showErrorOverPopup()
	{
			// Shown after sendMessage rejects input longer than 39 characters; onErrorPopupOk does
			// nothing, so the input stays in place for the user to shorten.
			PopupUtility.ShowInputDataWarningPopup(popupInstance,	onErrorPopupOk, "書き込み文字数オーバーです", "[000000]掲示板への最大書き込み文字数は\n[E20065]全角39文字[-]までです\n文章を短くして再投稿して下さい[-]", 28);
			subtask = preSubtask;
	}
	
	/// <summary>
	/// 削除ボタンを押した時とり処の分岐
	/// </summary>
	/// <param name='msgID'>
	/// メッセージのID
	/// </param>
	/// <param name='posterId'>
	/// 書き込みをした人のID
	/// </param>
	/// <param name='stampId'>
	/// 貼ってあるスタンプがどのIDのものか
	/// </param>
	/// <param name='target'>
	/// 削除するターゲット用のオブジェクト
	/// </param>
    public void OnDeleteMessage(int msgID, int posterId, int stampId, GameObject target)
    {
        if(deleteTargetMessage != null)
        {
			deleteTargetMessage = null;  
        }

        // The target, message id, poster and stamp id are kept until the delete is confirmed;
        // deleteMessage and showDeletePopup read them.
        deleteTargetMessage = target;
        this.deleteTargetMessageId = msgID;
        this.posterMessageId = posterId;
        this.deleteStampId = stampId;

		// The popup is only created here; Update shows it on the next frame through the
		// DeletePopup state.
		popupInstance = PopupUtility.CreateBulletinBoardPopup();
		preSubtask = subtask;
        subtask = SubTask.DeletePopup;
    }

    public void deleteMessage()
    {
        // On success ProcResponse removes the stored balloon and marks the board for refresh.
        apiRequest.AddPreRequest("/user/bbs/delete_message", new DeleteMessageParam(deleteTargetMessageId));
        SendRequests();
    }

    void removeMessageGameObject()
    {
        // Detaching first matters because Destroy takes effect only at the end of the frame;
        // otherwise the Reposition and childCount below would still count the deleted balloon.
        deleteTargetMessage.transform.parent = null;
        Destroy(deleteTargetMessage);
        deleteTargetMessage = null;

        messageGrid.Reposition();

        float panelHeight = messageScrollview.panel.height;
        float totalGridHeight = messageGrid.cellHeight * this.messageGrid.transform.childCount;

        // When the remaining balloons no longer fill the panel, the scroll view is reset to its
        // start. Example: with cellHeight 100, three balloons and panel 400, 300 < 400, so it
        // resets.
        if( totalGridHeight < panelHeight )
        {
            messageScrollview.ResetPosition();
        }
    }
	/// <summary>
	/// スタンプパネルの開閉を行うアニメーションを再生
	/// </summary>
	public void openCloseStampPanel(){
		if(isStampPanelOpen)
		{
			stampPanelAnimation.Play("CloseStampPanel");
		}else{
			stampPanelAnimation.Play("OpenStampPanel");
		}
		// The flag flips after the clip is chosen, so it records the state the animation leads to.
		isStampPanelOpen = !isStampPanelOpen;
		subtask = SubTask.OpenClosePanel;
	}
	
	/// <summary>
	/// スタンプパネルを閉じるアニメーションを再生
	/// </summary>
	public void closeStampPanel(){
		// Does nothing when the panel is already closed, leaving subtask unchanged.
		if(isStampPanelOpen)
		{
			stampPanelAnimation.Play("CloseStampPanel");
			isStampPanelOpen = false;
			subtask = SubTask.OpenClosePanel;
		}
	}
	
	    /// <summary>
		/// 送信ボタンに返られる。
		/// </summary>
    public void sendMessage()
    {
		// Length counts UTF-16 characters: empty input is ignored, and input longer than 39 goes
		// to the error popup instead of being sent.
		if(messageInput.value.Length <= 0) return;

		if(messageInput.value.Length > 39)
		{
			popupInstance = PopupUtility.CreateInputDataWarningPopup();
			preSubtask = subtask;
			subtask = SubTask.ErrorOver;
			return;
		}

      // The first post shows a warning. Only Yes clears and saves the flag and continues to the
      // send popup; the warning is destroyed either way, so a No shows it again next time.
      if( SaveData.I.isFirstBoardMessage )
      {
        GameObject popup = PopupUtility.CreateBulletinBoardWarningPopup();
        PopupUtility.ShowBulletinBoardWarnningPopup(	popup, 
        (ScriptPopupButton btn) =>
        {
          if( btn == ScriptPopupButton.Yes )
          {
            SaveData.I.isFirstBoardMessage = false;
            SaveData.I.Save();
            popupInstance = PopupUtility.CreateBulletinBoardPopup();
            preSubtask = subtask;
            subtask = SubTask.SendPopup;
          }
          Destroy( popup );
        });
      }
      else
      {
        popupInstance = PopupUtility.CreateBulletinBoardPopup();
        preSubtask = subtask;
        subtask = SubTask.SendPopup;
      }
      // The sound plays once the length checks pass, including when the first-post warning
      // appears.
      SoundManager.I.PlaySound( SoundConfig.SE.seu02 );
    }
	/// <summary>
	/// 書き込みとスタンプを共通で送信する際のメソッド
	/// </summary>
    private void doSend()
    {
        if( this.messageInput.value == string.Empty ) return;
        apiRequest.AddPreRequest( "/user/bbs/post_message", new SendMessageParam( this.messageInput.value, 0 ) );
        // Removing before adding keeps a single subscription across repeated sends.
        apiRequest.ResultReceived -= PostMassageResultReceived;
        apiRequest.ResultReceived += PostMassageResultReceived;
        // PostMassageResultReceived destroys this popup when the batch's results arrive.
        popupInstance = PopupUtility.CreateInputDataWarningPopup();

        // postedMessage is built here because ProcResponse appends it to the grid once the server
        // returns its id.
        postedMessage = new BoardDataManager.MessageData();
        postedMessage.posterID = SaveData.I.UserID;
        postedMessage.stampID   = 0;
        postedMessage.text     = this.messageInput.value;
        postedMessage.postedDate = System.DateTime.Now;
        postedMessage.avatar = string.Empty;
        // The input is cleared only after its text was copied into the request and postedMessage.
        this.messageInput.value = string.Empty;
        SendRequests();
    }

	/// <summary>
	/// ポストメッセージを送信した後にポップアップを削除する(書き込みの追加と音はProcResponseで行う)。
	/// </summary>
	/// <returns>
	/// The massage result received.
	/// </returns>
	/// <param name='arg'>
	/// Argument.
	/// </param>
		IEnumerator PostMassageResultReceived( ApiRequest.ReceiveEvent arg )
    {
        // Only the first response counts: the popup is destroyed once and the loop breaks, and a
        // result event with no responses leaves the popup in place.
        foreach(ApiRequest.Response response in arg)
        {
            // ポップアップを削除
          Destroy(popupInstance);
          popupInstance = null;
            break;
        }
        yield break;
    }
	
		protected override bool ProcResponse( ApiRequest.Response response )
		{
				// A non-zero result asserts with the server message and returns true without
				// passing the response to the base class.
				if ( response.data["result"].ToString() != "0" )
				{
						Utility.ASSERT_MESS( false, response.data["error_msg"].ToString() );
						return true;
				}

				switch( response.method )
				{
				case "/user/bbs/post_message":
						// postedMessage comes from doSend for text or from onSelectStamp for a
						// stamp; stamp posts get an extra sound before the shared one.
						postedMessage.msgID = int.Parse( response.data["u_bbs_message_id"].ToString() );
						if( postedMessage.stampID != 0 )
							SoundManager.I.PlaySound( SoundConfig.SE.seu27 );
						SoundManager.I.PlaySecondSound(SoundConfig.SE.seu25);
						addMessageToGrid( postedMessage );
						// updateBoard makes the next OnJsonParsed run updateMessageBoard.
						updateBoard = true;
						break;

				case "/user/bbs/delete_message":
						removeMessageGameObject();
						updateBoard = true;
						break;

				case "/item/self/get_list":
						break;
				}
				return base.ProcResponse( response );
		}

    // ユーザーがスタンプを選択したらここを呼んでいただくことで、スタンプパネルを閉じた後にスタンプの確認ポップアップを表示できます。
    public void onSelectStamp( StampDownloader loader )
    {
			// Copies the chosen texture into the confirm popup and stages a stamp-only
			// postedMessage; nothing is sent until onConfirmStamp.
			GameUtility.FindChildComponent<UITexture>(this.confirmStampPopup, "Stamp" ).mainTexture = loader.MainTexture;
			this.confirmStampPopup.GetComponent<Popup3DAnimator>().showPopup( false );

			//書き込み用に必要な情報をいれておく
			postedMessage = new BoardDataManager.MessageData();
			postedMessage.posterID = SaveData.I.UserID;
			postedMessage.stampID   = loader.StampID;
			postedMessage.text     = string.Empty;
			postedMessage.postedDate = System.DateTime.Now;
			postedMessage.avatar = string.Empty;
			messageInput.value = string.Empty;
    }

    public void onConfirmStamp()
    {
            // Stamp posts are sent with the fixed text _STAMP_ and the staged stamp id; the toggle
            // then moves the stamp panel to its other state.
            apiRequest.AddPreRequest("/user/bbs/post_message", new SendMessageParam( "_STAMP_", postedMessage.stampID ));
            SendRequests();
			
			openCloseStampPanel();
			confirmStampPopup.GetComponent<Popup3DAnimator>().hidePopup();
    }
			
		public void OnShopFinishitemBuyCallBack( Item.EItem type )
		{
				// Only stamp purchases are handled: owned items are fetched again, the series
				// buttons and no-stamp message are refreshed, and enabled is set false, which
				// stops Unity calling this component's Update.
				if( type == Item.EItem.Stamp )
				{
						this.apiRequest.AddPreRequest( "/item/self/get_list" );
						base.StartCoroutine( this.apiRequest.SendRequests() );
			
						enabled = false;
					stampPanelCtrl.updateSeriesButtons();
					activeNoneMessage();
				}
		}
		/// <summary>
		/// スタンプ購入画面へ飛ぶ
		/// </summary>
	  public void onOpenSaleStampPopup()
	  {   
	    // Opens the shop on the stamp category and passes OnShopFinishitemBuyCallBack to the
	    // footer as the purchase callback.
	    GetFooter().OnShopButton( EShopCategory.Stamp, OnShopFinishitemBuyCallBack );
	  }
	
	  public void onBack()
	  {   
		FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.MyPage, 0.3f, true );
	  }
	
	//送信押した時
	public void onSendPopup( ScriptPopupButton btn)
	{
			switch(btn)
			{
			case ScriptPopupButton.Yes:
						doSend();
						break;
						
			case ScriptPopupButton.No:
						break;
			}
	}
	
	//削除押したとき
	public void onDeletePopup( ScriptPopupButton btn)
	{
	switch(btn)
	{
		case ScriptPopupButton.Yes:
						deleteMessage();
						break;
						
		case ScriptPopupButton.No:
						// Declining drops the stored target, so a later delete must come through
						// OnDeleteMessage again.
						deleteTargetMessage = null;
						break;
			}
	}
	//書き込みエラーポップアップのOkボタン
	public void onErrorPopupOk(ScriptPopupButton btn){

	}
		
  /// <summary>
  /// States for Update. OnJsonParsed sets FadingIn first, and the popup states are temporary and
  /// return to preSubtask.
  /// </summary>
  private enum SubTask
  {
    FadingIn,
    HeaderFooterAnimation,
		OpenClosePanel,
		SendPopup,
		DeletePopup,
		ErrorOver,
    Idling,
  }
	/// <summary>
	/// スタンプのセールが行われているかどうか。
	/// </summary>
		private void CheckSale(){
		// Any series with sale_flag 1 shows the sale icon; an empty shop list hides it.
		bool isSale = false;
		List<ShopManager.StampData> stampDataList = ShopManager.I.StampDataList;
		
		foreach( ShopManager.StampData sData in stampDataList ) {
			if(sData.sale_flag == 1){
				isSale = true;
				break;
			}

		}
		SaleIcon.SetActive(isSale);
	}
	/// <summary>
	/// 書き込み画面を非アクティブ、アクティブにしてGridコライダーをリフレッシュして更新
	/// </summary>
	private void messageGridRefresh(){
		messageGrid.gameObject.SetActive(false);
		messageGrid.gameObject.SetActive(true);
	}
}
