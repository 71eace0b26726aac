/*
 * Runs a native-platform login as a state machine that Update polls. A handler runs for the
 * current loginState, and a reply arrives either in TaskEnd or in a listener callback such as
 * onGameStart or onNoticeResult. That reply sets the next loginState and raises nextStateFlag
 * (mostly through Wait), so the next step is dispatched exactly once. The steps run in this order:
 * init, listener registration, notice, login, server check, verify, profile and friend fetches,
 * and listener removal. Last comes a game-server sign-in or user creation, queued on the
 * ApiRequest handed in through PreRequest. Meanwhile a coroutine animates the status label, and a
 * successful sign-in ends with a start button that loads the game scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LGUnity;
using UnityJson;
using UnityEngine;
using Growthy;
using System.Text;

	/// <summary>
	/// PreRequest must have supplied an ApiRequest before the sequence reaches VOL_LOGIN, because
	/// RequestLogin queues and sends its calls on that object.
	/// </summary>
	public class SOLBENEXLoginUnit : AttachUnitBehaviour
	{
		[Header("Mastar Settings")]
		[SerializeField]
		private string mAppId = "YOUR_APP_ID";
		
		[SerializeField]
		private string mConfigKey = "YOUR_CONFIG_KEY";
		
		/// <summary>
		/// Not serialized, so the init request always carries this code value as connectionTimeout,
		/// whatever the inspector shows.
		/// </summary>
		[NonSerialized]
		private int mConnectionTimeout = 10000;
		
		[NonSerialized]
		private string mGcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";

		[SerializeField]
		private string mLineChannelID = "YOUR_LINE_CHANNEL_ID";

		/// <summary>
		/// Filled by onGameStart when a command-100 reply carries a verifyToken. Verify sends it,
		/// or an empty string when it is null or empty.
		/// </summary>
		private string mVerifyToken;

		private System.Random random;
		private LGUnityBehavior mBehavior;

		/// <summary>
		/// Declaration order is not run order: GETMYGAMEFRIENDS runs before GETMYFRIEND, LOGINING
		/// only waits for a callback, and VOL_LOGIN is the state that triggers the server sign-in.
		/// </summary>
		private enum ELoginState
		{
			READY,
			INITIALIZE,
			ADDLISTENER,
			SHOWNOTICE,
			LOGIN,
			LOGINING,
			SERVER_VERIFY,
			VERIFY,
			SETCLIENTINFOTOPUSH,
			GETMYPROFILE,
			GETMYFRIEND,
			GETMYGAMEFRIENDS,
			REMOVELISTENER,
			VOL_LOGIN,
			FINISH
		}

		[Header("Restart(onPause/onResume) Settings")]
		[SerializeField]
		private GameObject SOLBENEXRestarter;

		/// <summary>
		/// Start sets INITIALIZE again before the first Update, so the sequence always begins with
		/// the init call.
		/// </summary>
		private ELoginState loginState = ELoginState.INITIALIZE;
		private System.TimeSpan ts;
		/// <summary>
		/// Once set by the timeout check, nothing in this class clears it, so Update stops
		/// dispatching states from then on.
		/// </summary>
		private bool isTimeOut = false;
		/// <summary>
		/// Gate that makes each state's handler run once. Update clears it on dispatch. Wait,
		/// onGameStart, CreateStartButton and ReInitialize raise it again after setting the next
		/// state.
		/// </summary>
		private bool nextStateFlag = true;
		/// <summary>
		/// Restamped every frame while a dispatch is pending. It therefore freezes at the moment a
		/// handler clears nextStateFlag, and the timeout measures from that point.
		/// </summary>
		private System.DateTime taskOnTime = System.DateTime.Now;

		private string loadingString = string.Empty;

		[Header("UI Parts")]
		[SerializeField]
		private UILabel stateLabel;

		[SerializeField]
		private UIEventTrigger startButton;

		/// <summary>
		/// Counts ReInitialize retries; the fourth request shows the VL1001 popup instead of
		/// retrying.
		/// </summary>
		private int reStartCount = 0;

		private bool first = true;

		/// <summary>
		/// Lets only one error popup exist at a time. Only the re-initialize OK button clears it,
		/// because the default OK button leaves the scene anyway.
		/// </summary>
		private bool visibleErrorPopup = false;
		
		/// <summary>
		/// ShowNotice sends showNotice only while this is false. onNoticeResult clears it on status
		/// 25 so the notice is requested again.
		/// </summary>
		private bool onceVisible = false;

		private string loading = ".";

		private ApiRequest apiRequest;

		private int count;

		private string logString = string.Empty;

		public SOLBENEXLoginUnit() : base()
		{
		}
		
		protected override void Awake()
		{
		}

		// Use this for initialization
		protected override void Start()
		{
			// Source of the transaction ids, each a random integer from 0 to 99999999 sent as a
			// string.
			this.random = new System.Random();
			FadeController.FadeIn(0.3f);

			//既にVLGListenerがあったら何もしない
			if (GameObject.Find(LGUnityBehavior.gGameObjectName))
			{
				// Reuses the object found by name and expects a child named SOLBENEXRestarter
				// under it, since ServerVerify calls into that child.
				GameObject _go = GameObject.Find(LGUnityBehavior.gGameObjectName);
				mBehavior = _go.GetComponent<LGUnityBehavior>();
				SOLBENEXRestarter = _go.transform.FindChild("SOLBENEXRestarter").gameObject;
			}
			else
			{
				// No root object yet: create it with the listener component, the restarter copy as
				// a child, and the LGUnityBehavior the data manager will use.
				GameObject aGameObject = new GameObject(LGUnityBehavior.gGameObjectName);
				aGameObject.AddComponent<SOLBENEXListener>();

				//ゲームマネージャが実装したRestartメソッドを保持しているるオブジェクトを生成
				if (this.SOLBENEXRestarter != null)
				{
					// Replaces the prefab reference with the scene copy, so ServerVerify later
					// talks to the instance rather than the asset.
					this.SOLBENEXRestarter = (GameObject)GameObject.Instantiate(this.SOLBENEXRestarter);
					this.SOLBENEXRestarter.name = "SOLBENEXRestarter";
					this.SOLBENEXRestarter.transform.parent = aGameObject.transform;
				}

				mBehavior = aGameObject.AddComponent<LGUnityBehavior>();
				SOLBENEXDataManager.I.SetLGUnityBehavior(mBehavior);
			}

			//アプリ内部課金の初期化
			SOLBENEXBilling.I.Init();

			//ログインシーケンス開始
			loginState = ELoginState.INITIALIZE;
			// Started by name because StateLabelUpdate stops it with
			// StopCoroutine("MakeLoadingString"), and Unity only stops a coroutine by name when it
			// was started by name.
			StartCoroutine("MakeLoadingString");
		}

		void Update()
		{
			//ReadyとInitialize完了したタイミングが違い場合があるのでここに設定
			if (nextStateFlag)
			{
				// After a timeout no state is dispatched any more; the error popup's OK button is
				// the only way forward.
				if (!isTimeOut)
				{
					// Stamping here on every frame a dispatch is pending means the timeout never
					// counts time spent waiting on Wait's delay.
					taskOnTime = System.DateTime.Now;
	
					switch (loginState)
					{
						case ELoginState.INITIALIZE://ログインStateがInitialize
							AddDebugLog("[UnityLogELoginState]INITIALIZE");
							nextStateFlag = false;
							Initialize();
							break;
						case ELoginState.ADDLISTENER://ログインStateがInitializeSucceded
							AddDebugLog("[UnityLogELoginState]ADDLISTENER");
							nextStateFlag = false;
							AddListener();
							break;
						case ELoginState.SHOWNOTICE:
							AddDebugLog("[UnityLogELoginState]SHOWNOTICE");
							nextStateFlag = false;
							ShowNotice();
							break;
						case ELoginState.LOGIN:
							AddDebugLog("[UnityLogELoginState]LOGIN");
							nextStateFlag = false;
							Login();
							break;
						// Nothing is sent here. The sequence waits for onGameStart to move it to
						// SERVER_VERIFY, or for the timeout below.
						case ELoginState.LOGINING:
							AddDebugLog("[UnityLogELoginState]LOGINING");
							nextStateFlag = false;
							break;
						case ELoginState.SERVER_VERIFY:
							AddDebugLog("[UnityLogELoginState]SERVER_VERIFY");
							nextStateFlag = false;
							ServerVerify();
							break;
						case ELoginState.VERIFY:
							AddDebugLog("[UnityLogELoginState]VERIFY");
							nextStateFlag = false;
							Verify();
							break;
						case ELoginState.SETCLIENTINFOTOPUSH:
							AddDebugLog("[UnityLogELoginState]SETCLIENTINFOTOPUSH");
							nextStateFlag = false;
							SetClientInfoToPush();
							break;
						case ELoginState.GETMYPROFILE:
							AddDebugLog("[UnityLogELoginState]GETMYPROFILE");
							nextStateFlag = false;
							GetMyProfile();
							break;
						case ELoginState.GETMYFRIEND:
							AddDebugLog ("[UnityLogELoginState]GETMYFRIEND");
							nextStateFlag = false;
							GetMyFriends ();
							break;
						case ELoginState.GETMYGAMEFRIENDS:
							AddDebugLog ("[UnityLogELoginState]GETMYGAMEFRIENDS");
							nextStateFlag = false;
							GetMyGameFriends ();
							break;
						case ELoginState.REMOVELISTENER:
							AddDebugLog("[UnityLogELoginState]REMOVELISTENER");
							nextStateFlag = false;
							RemoveListener();
							break;
						// Finish sends the game-server sign-in or creation requests through
						// RequestLogin.
						case ELoginState.VOL_LOGIN:
							AddDebugLog("[UnityLogELoginState]VOL_LOGIN");
							nextStateFlag = false;
							Finish();
							break;
						// Reached after CreateStartButton; the sequence does nothing more.
						case ELoginState.FINISH:
							AddDebugLog("[UnityLogELoginState]FINISH");
							nextStateFlag = false;
							break;
						default:
						//ログインシーケンスが完了するからくるから来ないはず
							break;
					}
				}
			}
			
			//TimeOutの判定
			if (loginState == ELoginState.LOGINING || loginState == ELoginState.SHOWNOTICE)
			{
				// Only LOGINING and SHOWNOTICE wait on external callbacks, so only they are
				// checked. For example, 11 seconds after dispatch ts.Seconds is 11, which is over
				// 10, so the popup appears once and isTimeOut blocks repeats.
				ts = System.DateTime.Now - this.taskOnTime;
				if (ts.Seconds > 10 && !isTimeOut)
				{
					isTimeOut = true;
					// The LOGINING timeout shows login code VL1005, and the SHOWNOTICE timeout
					// shows the connection message with VL1006.
					switch (loginState)
					{
						case ELoginState.LOGINING:
							LoginFailedCreatePopup("[000000]ログインに失敗しました\n\n再度試しても失敗する場合は\nアプリを再起動してください[-]", "VL1005");
							break;
						case ELoginState.SHOWNOTICE:
							LoginFailedCreatePopup("[000000]通信に失敗しました\n\n通信状況の良い所で\nもう一度お試しください[-]", "VL1006");
							break;
						default:
							LoginFailedCreatePopup("[000000]ログインに失敗しました\n\n再度試しても失敗する場合は\nアプリを再起動してください[-]", "VL1005");
							break;
					}

				}
			}
		}

		/// <summary>
		/// Called only from MakeLoadingString, so the label can lag a state change by up to half a
		/// second. FINISH shows fixed text and stops the animation.
		/// </summary>
		private void StateLabelUpdate()
		{
			switch(loginState)
			{
				case ELoginState.INITIALIZE:
				case ELoginState.ADDLISTENER:
					stateLabel.text = "初期化中" + this.loadingString;
					break;
				case ELoginState.SHOWNOTICE:
					stateLabel.text = "お知らせ情報取得中" + this.loadingString;
					break;
				case ELoginState.LOGIN:
				case ELoginState.LOGINING:
					stateLabel.text = "ログイン中" + this.loadingString;
					break;
				case ELoginState.SERVER_VERIFY:
					stateLabel.text = "Server認証中" + this.loadingString;
					break;
				case ELoginState.VERIFY:
					stateLabel.text = "ユーザー認証中" + this.loadingString;
					break;
				case ELoginState.SETCLIENTINFOTOPUSH:
				case ELoginState.GETMYPROFILE:
				case ELoginState.GETMYFRIEND:
				case ELoginState.GETMYGAMEFRIENDS:
				case ELoginState.REMOVELISTENER:
					stateLabel.text = "ユーザー情報取得中" + this.loadingString;
					break;
				case ELoginState.VOL_LOGIN:
					stateLabel.text = "通信中" + this.loadingString;
					break;
				case ELoginState.FINISH:
					stateLabel.text = "ログイン完了";
					StopCoroutine("MakeLoadingString");
					break;
			}
		}

		/// <summary>
		/// Every 0.5 seconds the suffix grows one dot and resets after three. Starting from empty,
		/// the label reads ".", "..", "...", then "" again.
		/// </summary>
		private IEnumerator MakeLoadingString()
		{
			while(true)
			{
				if (this.loadingString.Length > 2)
				{
					this.loadingString = string.Empty;
				}
				else
				{
					this.loadingString += ".";
				}

				StateLabelUpdate();

				yield return new WaitForSeconds(0.5f);
			}
		}

		//リスナー処理
		private void AddListener()
		{
			// Each native callback slot on mBehavior is pointed at SOLBENEXListener's static
			// dispatcher, and this unit subscribes to the matching event. Native events therefore
			// reach these handlers only while subscribed. The addListener call at the end is
			// answered in TaskEnd, which moves to SHOWNOTICE.
			SOLBENEXListener.Init();

			Action<string> act0 = new Action<string>(obj => SOLBENEXListener.onGameStart(obj));
			mBehavior.onGameStart = act0;
			SOLBENEXListener.EOnGameStart += onGameStart;

			Action<string> act1 = new Action<string>(obj => SOLBENEXListener.onGamePause(obj));
			mBehavior.onGamePause = act1;
			SOLBENEXListener.EOnGamePause += onGamePause;
			
			Action<string> act2 = new Action<string>(obj => SOLBENEXListener.onGameResume(obj));
			mBehavior.onGameResume = act2;
			SOLBENEXListener.EOnGameResume += onGameResume;
			
			Action<string> act3 = new Action<string>(obj => SOLBENEXListener.onGameRestart(obj));
			mBehavior.onGameRestart = act3;
			SOLBENEXListener.EOnGameRestart += onGameRestart;
			
			Action<string> act4 = new Action<string>(obj => SOLBENEXListener.onGameExit(obj));
			mBehavior.onGameExit = act4;
			SOLBENEXListener.EOnGameExit += onGameExit;
			
			Action<string> act5 = new Action<string>(obj => SOLBENEXListener.onNoticeResult(obj));
			mBehavior.onNoticeResult = act5;
			SOLBENEXListener.EOnNoticeResult += onNoticeResult;
			
			Action<string> act6 = new Action<string>(obj => SOLBENEXListener.onInAppBillingResult(obj));
			mBehavior.onInAppBillingResult = act6;
			SOLBENEXListener.EOnInAppBillingResult += onInAppBillingResult;
			
			//Gamecoreからのリターンもここで行える
			Action<string> act7 = new Action<string>(obj => SOLBENEXListener.onTaskEnd(obj));
			// Core calls that come back through the reverse path are handed to
			// SOLBENEXListener.onTaskEnd rather than this unit's TaskEnd.
			mBehavior.reverseCallbackFromCore = act7;

			// The reply to this request comes to TaskEnd through the callback passed here, not
			// through reverseCallbackFromCore.
			LGUnityRequestDataModel gameCoreRequestModel = new LGUnityRequestDataModel();
			gameCoreRequestModel.serviceId = "addListener";
			gameCoreRequestModel.transactionId = this.random.Next(0, 100000000).ToString();
			mBehavior.callNative((String aParam) => TaskEnd(aParam), gameCoreRequestModel);
		}

		//リスナー破棄処理
		private void RemoveListener()
		{
			// Drops this unit's event subscriptions; the native slots on mBehavior still point at
			// SOLBENEXListener. After this, onGameStart and onNoticeResult no longer reach this
			// unit.
			SOLBENEXListener.EOnGameStart -= onGameStart;

			SOLBENEXListener.EOnGamePause -= onGamePause;

			SOLBENEXListener.EOnGameResume -= onGameResume;

			SOLBENEXListener.EOnGameRestart -= onGameRestart;

			SOLBENEXListener.EOnGameExit -= onGameExit;

			SOLBENEXListener.EOnNoticeResult -= onNoticeResult;

			SOLBENEXListener.EOnInAppBillingResult -= onInAppBillingResult;

			// Growthy login is recorded before the game-server sign-in, then the state moves to
			// VOL_LOGIN.
			GrowthyLogin();
			loginState = ELoginState.VOL_LOGIN;
			StartCoroutine(Wait());
		}

		//Initialize
		private void Initialize()
		{
			//CoreProfileの取得
			Dictionary<string, object> aDictionary = new Dictionary<string, object>();
			// These four settings become the JSON body of the init request through makeJsonString.
			aDictionary.Add("appId", this.mAppId);
			aDictionary.Add("configKey", this.mConfigKey);
			aDictionary.Add("connectionTimeout", this.mConnectionTimeout);
			aDictionary.Add("gcmProjectNumber", this.mGcmProjectNumber);

			LGUnityRequestDataModel gameCoreRequestModel = new LGUnityRequestDataModel();
			gameCoreRequestModel.serviceId = "init";
			gameCoreRequestModel.transactionId = this.random.Next(0, 100000000).ToString();
			gameCoreRequestModel.request = makeJsonString(aDictionary);
			mBehavior.callNative((String aParam) => TaskEnd(aParam), gameCoreRequestModel);
		}

		//Notice画面を出す
		private void ShowNotice()
		{
			// TaskEnd has no success case for showNotice, so the step advances only through
			// onNoticeResult or the SHOWNOTICE timeout.
			if (!onceVisible)
			{
				//初回ならUnityから表示
				onceVisible = true;

				//notice Info
				StringBuilder noticeSb = new StringBuilder();
				JsonWriter noticeWriter = new JsonWriter(noticeSb);
				noticeWriter.WriteObjectStart();
				noticeWriter.WritePropertyName("requestToServer");
				noticeWriter.Write(true);
				noticeWriter.WriteObjectEnd();

				LGUnityRequestDataModel gameCoreRequestModel = new LGUnityRequestDataModel();
				gameCoreRequestModel.serviceId = "showNotice";
				gameCoreRequestModel.transactionId = this.random.Next(0, 100000000).ToString();
				gameCoreRequestModel.request = noticeSb.ToString();
				mBehavior.callNative((String aParam) => TaskEnd(aParam), gameCoreRequestModel);
			}
			else
			{
				// On later visits the notice is skipped and the sequence goes straight to login.
				loginState = ELoginState.LOGIN;
				StartCoroutine(Wait());
			}
		}

		//ログインボタンのポップアップを出す
		private void Login()
		{
			// A successful reply moves the state only to LOGINING. The login result itself arrives
			// in onGameStart as command 100.
			LGUnityRequestDataModel gameCoreRequestModel = new LGUnityRequestDataModel();
			gameCoreRequestModel.serviceId = "login";
			gameCoreRequestModel.transactionId = this.random.Next(0, 100000000).ToString();
			mBehavior.callNative((String aParam) => TaskEnd(aParam), gameCoreRequestModel);
		}

		//Server認証
		private void ServerVerify() {
			//Verifyを行う前に認証できるかどうかServerを見に行く
			SOLBENEXRestarter.GetComponent<SOLBENEXRestarter>().Verify(() => {
				// Runs only when the restarter invokes the callback. SERVER_VERIFY is not covered
				// by the timeout check, so the sequence waits here until it does.
				loginState = ELoginState.VERIFY;
				StartCoroutine(Wait());
			});
		}

		//認証
		private void Verify()
		{
			// Sends getAggregatedInfo with the verify option, its own random txid and paging start
			// 1 and display 20. The reply's guest check in TaskEnd decides whether the push and
			// profile steps run.
			string aTxId = this.random.Next(0, 100000000).ToString();

			Dictionary<string, object> aDictionary = new Dictionary<string, object>();
			aDictionary.Add("txid", aTxId);
			aDictionary.Add("start", 1);
			aDictionary.Add("display", 20);
			aDictionary.Add("factor", 1);
			aDictionary.Add("contentId","@all");
			// A null token and an empty token both go out as an empty string, so the request
			// always has the verifyToken key.
			if(this.mVerifyToken != null && !this.mVerifyToken.Equals(string.Empty))
			{
				aDictionary.Add("verifyToken", this.mVerifyToken);
			}
			else
			{
				aDictionary.Add("verifyToken", string.Empty);
			}
			aDictionary.Add("aggregateCommandOption", "verify");
			
			System.Action<string> onEnd = new Action<string>(TaskEnd);
			SOLBENEXDataManager.I.callNative(aDictionary, "getAggregatedInfo", onEnd);
		}

		//ClientをPStorageから取得
		private void SetClientInfoToPush()
		{
			// Empty request; the TaskEnd reply moves the sequence to GETMYPROFILE.
			Action<string> onEnd = new Action<string>(TaskEnd);

			//push 用 mID/Application ID
			SOLBENEXDataManager.I.callNative(new Dictionary<string, object> (), "setClientInfoToPush", onEnd);
		}

		private void GetMyProfile()
		{
			// The reply is stored through SetData before the sequence moves to GETMYGAMEFRIENDS,
			// so later mid lookups read this profile.
			Action<string> onEnd = new Action<string>(TaskEnd);
			SOLBENEXDataManager.I.callNative(new Dictionary<string, object> (), "getMyProfile", onEnd);
		}

		//友達情報を取りに行く
		private void GetMyFriends()
		{
			// Asks for the first page of up to 10 friends starting at position 1. TaskEnd stores
			// the reply and moves to REMOVELISTENER.
			Dictionary<string, object> aDictionary = new Dictionary<string, object>();
			aDictionary.Add("display", 10);
			aDictionary.Add ("start", 1);

			Action<string> onEnd = new Action<string>(TaskEnd);
			SOLBENEXDataManager.I.callNative(aDictionary, "getMyFriends", onEnd);

		}

		//LGFriend情報をリクエスト
		private void GetMyGameFriends()
		{
			// Unlike the other steps this goes through a data manager coroutine instead of
			// TaskEnd, and its completion callback moves the state to GETMYFRIEND.
			StartCoroutine(SOLBENEXDataManager.I.GetMyGameFriends_All((List<LGUnityFriendModel> intent)=>
			{				
				loginState = ELoginState.GETMYFRIEND;
				StartCoroutine(Wait());
			}, true));
		}

		private void Finish()
		{
			RequestLogin();
		}

		/// <summary>
		/// Keeps the request object that RequestLogin fills and sends, then lets the base class
		/// handle it as usual.
		/// </summary>
		public override void PreRequest(ApiRequest request)
		{
			apiRequest = request;
			base.PreRequest(request);
		}

		public void RequestLogin()
		{
			// vid comes from the device plugin and mid from the stored profile. Both are sent with
			// either sign-in request.
			string vid = NsPlugin.GetSecureUDID();
			string mid = SOLBENEXDataManager.I.GetMyProfile().mid;

			// A saved mid of "0" or one that differs from the current account means a new or
			// switched user, so local state is wiped and a user is created. For example, a saved
			// mid of "0" after GotoTop has never run takes this branch.
			if(SOLBENEXDataManager.GetSavedMid() == "0" || SOLBENEXDataManager.GetSavedMid() != mid)
			{
				// user create
				
				
				// mid_list
				List<string> mids = new List<string>();
				// The game friends' mids are sent as friend_mid_list with the create request.
				foreach(var friend in SOLBENEXDataManager.I.GetMyGameFriends())
				{
					mids.Add(friend.mid);
				}
				
				// LocalDataの削除
				SaveData.I.SetUserId(0);
				// The reset user id of 0 is saved before the create request, so a failed creation
				// does not leave the old id on disk.
				SaveData.I.Save();
				
				//ログイン情報削除
				UserManager.I.ResetLoginHash();

				// 初回メッセージから再生するためのフラグ削除

				PlayerPrefs.DeleteKey ("is_first_flag");

				//TOP画面のマイページクロックでユーザー情報取得をしているのでユーザーが新規作成された時にフラグを戻す
				MyPageClockManager.I.Initialize = false;

				// HaltStatusを削除
				ClearHaltStatus();

				//Initializeで生成されたオブジェクトを強制的に破棄
				foreach (SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES aObjectName in Enum.GetValues(typeof(SOLBENEXConfig.INIT_DESTORY_OBJECT_NAMES))){
					// Every object named by an INIT_DESTORY_OBJECT_NAMES value that exists in the
					// scene is destroyed.
					if(GameObject.Find(aObjectName.ToString()))
					{
						Destroy(GameObject.Find(aObjectName.ToString()));
					}
				}
				
		        string agreementCode = NsPlugin.GetAccd();
				
				apiRequest.AddPreRequest(
					path: "/user/sign/create"
					, query: new Dictionary<object,object>()
					{
						{ "vid", vid }					
						, { "accd", agreementCode }
						, { "mid", mid }
						, { "friend_mid_list", mids }
					}
					, onSuccess: response =>
					{
						// On success the new user is stored and saved. CreateStartButton then sets
						// FINISH, and the Growthy game-login event follows.
						UserManager.I.OnCreateUser(response.data);	
						
						SaveData.I.Save();
						
						//ゲームログ
						CreateStartButton();
		            	GrowthyCall_GameLogin();
					}
					);
			}
			else
			{
				//ユーザーログインAPI
								
				//LOGIN
				apiRequest.AddPreRequest(
					path: "/user/sign/login"
					, query: new Dictionary<object,object>()
					{
						{ "vid", vid }						
						, { "mid", mid }
					}
					, onSuccess: response =>
					{
						// Same finish as the create branch, but the response is handled as an
						// existing user's login.
						UserManager.I.OnLogin(response.data);	
						
						SaveData.I.Save();
						
						//ゲームログ
						CreateStartButton();
						GrowthyCall_GameLogin();
					}
					);
			}
			
			// Queued after either branch and sent in the same batch, so the message list is
			// fetched right after sign-in. The scene's ProcResponse reads the response.
			apiRequest.AddPreRequest(
				path: "/user/notification/get_active_message_list"
				, onSuccess: response =>
				{
				}
				);
			
			// Sends every queued request in one coroutine, and the onSuccess handlers run as
			// responses arrive.
			StartCoroutine(apiRequest.SendRequests());
		}

		/// <summary>
		/// For each INIT_CLEAR_HALT_STATUS_TYPE value the halt-status key is its integer as a
		/// string; a member with value 2, for example, gives the key "2".
		/// </summary>
		private void ClearHaltStatus()
		{
			// 削除リストを作成
			foreach (SOLBENEXConfig.INIT_CLEAR_HALT_STATUS_TYPE aType in Enum.GetValues(typeof(SOLBENEXConfig.INIT_CLEAR_HALT_STATUS_TYPE)))
			{
				string _type = ((int)aType).ToString();
				if (StoryHandler.ExistHaltStatus(_type))
				{
					//ScenarioIdを取得
					StoryHandler.HaltStatus haltStatus = StoryHandler.GetHaltStatus(_type);
					
					//差分ファイルかどうか
					TextAsset data = Resources.Load(haltStatus.ScenarioId) as TextAsset;
					// A scenario that is not a bundled Resources TextAsset is treated as
					// downloaded content. Its .bytes file in the search directory and its story
					// voice are deleted when the file exists.
					if(data == null)
					{
						//サーチデータか
						string searchStoryFilePath = SOLBENEXConfig.SEARCH_STORY_DIRECTORY + haltStatus.ScenarioId+".bytes";
						if(System.IO.File.Exists(searchStoryFilePath))
						{
							LocalFile2.Delete(searchStoryFilePath);
							VoiceManager.I.DeleteStoryVoice(haltStatus.ScenarioId);
						}
					}
					
					//本ファイル再生中のhaltstatusを削除す
					StoryHandler.ClearHaltStatus(_type);
				}
			}
		}

		private void CreateStartButton()
		{
			// FINISH plus a raised flag lets Update dispatch FINISH once, and the label switches
			// to its finished text.
			this.loginState = ELoginState.FINISH;
			this.nextStateFlag = true;

			if( startButton != null ) {
				var onClick = new List<EventDelegate>();
				var del = new EventDelegate();
				// The handler is bound by method name, so renaming OnStartButton breaks the button
				// without a compile error.
				del.Set(this, "OnStartButton");
				onClick.Add( del );
				startButton.onClick = onClick;

				// The template's onClick is set before cloning so the copy placed under
				// Panel/TitleLogo, 320 units below its parent's origin, carries the same handler.
				var obj = (GameObject)Instantiate( startButton.gameObject );
				obj.transform.parent = transform.FindChild("Panel/TitleLogo");
				obj.transform.localPosition = new Vector3( 0, -320, 0 );
				obj.transform.localScale = Vector3.one;
			} else {
				// Without a button template the game starts at once.
				OnStartButton();
			}
		}

		public void OnStartButton()
		{
			StartCoroutine(GotoTop());
		}

		public IEnumerator GotoTop()
		{
			//maidを保存
			SOLBENEXDataManager.SaveMid(SOLBENEXDataManager.I.GetMyProfile().mid);
			VoiceManager.I.StopVoice();
			yield return new WaitForSeconds(1f);
			Application.LoadLevel (SOLBENEXConfig.GAMESTART_SCENE_NAME);
		}

		//ItemをリストアするためにLGのCallを待つ
		public IEnumerator Wait(float sec = 0.1f)
		{
			// Callers set loginState before starting this, so once the 0.1-second default delay
			// passes, the next Update dispatches the new state.
			yield return new WaitForSeconds(sec);
			this.nextStateFlag = true;
		}

		//response
		private void TaskEnd(string aParam)
		{
			// Handles replies to every native call in the sequence except showNotice, whose result
			// comes through onNoticeResult. Errors stop the sequence with a popup, and successes
			// pick the next state by serviceId.
			Debug.Log("-------------------TaskEnd---------------------");
			Debug.Log(aParam);
			Debug.Log("-----------------------------------------------");

			//ステータスコード(LGUnityStatus)を参照
			LGUnityResponseModel aResponse = SOLBENEXDataManager.I.GetResponseModel(aParam);
			
			//ステータスチェック
			string aStatus = this.ErrorCheck(aResponse.status);
			
			// The state is left unchanged on error, so the sequence halts until the popup's OK
			// button reloads the restart scene.
			if(aStatus != string.Empty)
			{
				//エラー
				AddDebugLog("error : status->"+aStatus);
				string lgErrorCode = string.Empty;
				if(aResponse.RstMsg["code"] != null)
				{
					// A JSON string value prints with its surrounding quotes, so they are stripped
					// before the code is shown.
					lgErrorCode = aResponse.RstMsg["code"].ToString().Replace("\"", string.Empty);
				}
				LoginFailedCreatePopup("[000000]ログインに失敗しました\n\n再度試しても失敗する場合は\nアプリを再起動してください[-]", "VL1002", lgErrorCode);
				return;
			}

			//正常の場合
			switch(aResponse.serviceId)
			{
				// The init data is stored before listener registration. Growthy is initialized
				// here, ahead of the login tracking in RemoveListener.
				case "init":
					SOLBENEXDataManager.I.SetData(aResponse);
					this.loginState = ELoginState.ADDLISTENER;
					GrowthyInit();
					StartCoroutine(Wait());
					break;
				case "addListener":
					this.loginState = ELoginState.SHOWNOTICE;
					StartCoroutine(Wait());
					break;
				case "login":
					this.loginState = ELoginState.LOGINING;
					StartCoroutine(Wait());
					break;
				case "getAggregatedInfo"://ここはrequestブロックないにキーを含める必要がある
					AddDebugLog (aResponse.RstMsg.ToString ());
					
					//認証完了
					//ゲームに戻る
					if (SOLBENEXDataManager.I.IsGuest ()) {
						this.loginState = ELoginState.REMOVELISTENER;
						StartCoroutine (Wait ());
					} else {
						//push追加
						this.loginState = ELoginState.SETCLIENTINFOTOPUSH;
						StartCoroutine (Wait ());
					}

					break;
				case "setClientInfoToPush":
					AddDebugLog (aResponse.RstMsg.ToString ());
					this.loginState = ELoginState.GETMYPROFILE;
					StartCoroutine (Wait ());
					break;
				case "getMyProfile":
					SOLBENEXDataManager.I.SetData (aResponse);
					AddDebugLog (aResponse.RstMsg.ToString ());
					//GameFirendsを取りに行く
					this.loginState = ELoginState.GETMYGAMEFRIENDS;
					StartCoroutine (Wait ());
					break;
				case "getMyGameFriends":
					SOLBENEXDataManager.I.SetData (aResponse);
					AddDebugLog (aResponse.RstMsg.ToString ());
					this.loginState = ELoginState.GETMYFRIEND;
					StartCoroutine (Wait ());
					break;
				case "getMyFriends":
					SOLBENEXDataManager.I.SetData (aResponse);
					AddDebugLog (aResponse.RstMsg.ToString ());
					this.loginState = ELoginState.REMOVELISTENER;
					StartCoroutine (Wait ());
					break;
				default:
					break;
			}
		}

		//Error Code等の判定
		private string ErrorCheck(int status)
		{
			// Zero means success and returns empty, which is what callers test for. A status
			// matching an LGUnityStatus member returns that member's name, and any other value
			// returns "UNKNOWN ERROR".
			if(status == 0)
			{
				return string.Empty;
			}
			
			foreach(LGUnityStatus aStatus in System.Enum.GetValues(typeof(LGUnityStatus)))
			{
				if(status == (int)aStatus)
				{
					return aStatus.ToString();
				}
			}
			
			//該当なしのエラー
			return "UNKNOWN ERROR";
		}

		//requestに渡すjsonの作り方
		private string makeJsonString(Dictionary<string, object> param)
		{
			// Writes one JSON object with a property per entry in dictionary order; the init
			// call's four settings become one object with four properties.
			StringBuilder sb = new StringBuilder();
			JsonWriter writer = new JsonWriter(sb);
			writer.WriteObjectStart ();
			foreach(KeyValuePair<string, object> data in param)
			{
				writer.WritePropertyName (data.Key);
				writer.Write (data.Value);
			}
			writer.WriteObjectEnd ();

			return sb.ToString();
		}

		/// <summary>
		/// The body ends with "CODE:" followed by the given code, a colon and the optional platform
		/// code. For example, VL1002 with no platform code shows "CODE:VL1002:".
		/// </summary>
		private void LoginFailedCreatePopup(string msg, string errorCode, string lgErrorCode = "", ScriptPopupButtonHandler callback = null) {
			if (visibleErrorPopup) {
				return;
			}
			visibleErrorPopup = true;
			
			PopupCommon.CreatePopupParam param = new PopupCommon.CreatePopupParam();
			param.baseType = PopupCommon.E_PopupBaseType.MEDIUM;
			param.buttonLayout = ScriptPopupController.ButtonLayout.OK;
			if (callback == null) {
				// The default OK action reloads the restart scene instead of retrying in place.
				callback = this.LoginFailedOnOkBtn;
			}
			param.callback = callback;
			param.name = "VerifyFailedPopup";
			param.title = "LINEログインエラー";
			param.body = msg+"\n\n[b9b9b9]CODE:"+errorCode+":"+lgErrorCode;
			param.bodySpaceY = 10;
			param.bodyFontSize = 21;
			param.bodyColor = ScriptPopupController.TextColor.White;
			PopupCommon.CreatePopup(param, null);
		}
		/********************************************
		 * Login Failed Popup OK Button
		 * ******************************************/
		private void LoginFailedOnOkBtn(ScriptPopupButton button) {
			Application.LoadLevel(SOLBENEXConfig.RESTART_SCENE_NAME);
		}
		private void LoginFailedOnOkBtn_ToReInitialize(ScriptPopupButton button) {
			// Cleared first so a later failure in the retried sequence can show its own popup.
			visibleErrorPopup = false;
			StartCoroutine(this.ReInitialize("VL1003"));
		}

		//LINEアプリからのコールバック

		//プラットフォーム起動完了
		public void onGameStart(string aParam)
		{
			Debug.Log("-------------------onGameStart---------------------");
			Debug.Log("callback onGameStart");
			Debug.Log("----------------------------------------");

			// Same status check and VL1002 popup as TaskEnd; only command 100 moves the sequence
			// on.
			LGUnityResponseModel aResponse = SOLBENEXDataManager.I.GetResponseModel(aParam);

			//ステータスチェック
			string aStatus = this.ErrorCheck(aResponse.status);
			
			if(aStatus != string.Empty)
			{
				//エラー
				AddDebugLog("error : status->"+aStatus);
				string lgErrorCode = string.Empty;
				if(aResponse.RstMsg["code"] != null)
				{
					lgErrorCode = aResponse.RstMsg["code"].ToString().Replace("\"", string.Empty);
				}
				LoginFailedCreatePopup("[000000]ログインに失敗しました\n\n再度試しても失敗する場合は\nアプリを再起動してください[-]", "VL1002", lgErrorCode);
				return;
			}

			if(aResponse.command == 100)
			{
				// The token is kept both here for Verify and in SOLBENEXDataManager for later use.
				this.mVerifyToken = (string)aResponse.RstMsg["verifyToken"];
				SOLBENEXDataManager.I.SetVerifyToken(this.mVerifyToken);
				LGUnityJSONUtil util = new LGUnityJSONUtil();
				util.jsonString = aResponse.RstMsg.ToString();
				util.makeReader();

				// authType GUEST is stored under "guestLogin" and anything else under "login"; the
				// later guest check is made through IsGuest.
				if(util.GetVal("authType") == "GUEST")
				{
					SOLBENEXDataManager.I.SetData(aResponse, "guestLogin");
				}
				else
				{
					SOLBENEXDataManager.I.SetData(aResponse, "login");
				}
				
				// Sets the flag directly rather than through Wait, so SERVER_VERIFY runs on the
				// next frame.
				this.loginState =ELoginState.SERVER_VERIFY;
				this.nextStateFlag = true;
			}
		}

		//ゲーム中断
		public void onGamePause(string aParam)
		{
			Debug.Log("-------------------onGameStart---------------------");
			Debug.Log("callback onGamePause :"+aParam);
			Debug.Log("----------------------------------------");
		}

		//ゲーム再開
		public void onGameResume(string aParam)
		{
			Debug.Log("-------------------onGameResume---------------------");
			Debug.Log("callback onGameResume :"+aParam);
			Debug.Log("----------------------------------------");
		}

		//アプリ再起動
		public void onGameRestart(string aParam)
		{
			Debug.Log("-------------------onGameRestart---------------------");
			Debug.Log("callback onGameRestart :"+aParam);
			Debug.Log("----------------------------------------");

			// Status 1 shows a popup whose OK button retries with VL1003. Every other status, 10
			// included, retries at once through ReInitialize.
			LGUnityResponseModel aResponse = SOLBENEXDataManager.I.GetResponseModel(aParam);

			//ステータスチェック
			AddDebugLog("callback onGameRestart -> app Reflesh ");
			if(aResponse.RstMsg["msg"] != null)
			{
				AddDebugLog("count:" + reStartCount.ToString() + " msg:" + aResponse.RstMsg["msg"].ToString());
			}

			//ローカルデータを作成する前の失敗ならここで失敗を表示
			string lgErrorCode = string.Empty;
			if(aResponse.RstMsg["code"] != null)
			{
				lgErrorCode = aResponse.RstMsg["code"].ToString().Replace("\"", string.Empty);
			}
			switch(aResponse.status)
			{
				case 1://認証失敗
					LoginFailedCreatePopup("[000000]ログインに失敗しました\n\nアカウント情報をご確認の上\n再度お試しください[-]", "VL1003", lgErrorCode, LoginFailedOnOkBtn_ToReInitialize);
					return;
				case 10://OldVersion
					break;
				default:
					break;
			}

			StartCoroutine(ReInitialize(lgErrorCode));
		}

		/// <summary>
		/// Retries only while reStartCount is below 3. Counts 0, 1 and 2 restart from INITIALIZE,
		/// and the fourth call shows the VL1001 popup.
		/// </summary>
		public IEnumerator ReInitialize(string errorCode)
		{
			//少々待つ
			yield return new WaitForSeconds(1.0f);
			
			//やり直し
			if(reStartCount < 3)
			{
				loginState = ELoginState.INITIALIZE;
				nextStateFlag = true;
				reStartCount++;
			}
			else
			{
				LoginFailedCreatePopup("[000000]ログインに失敗しました\n\n再度試しても失敗する場合は\nアプリを再起動してください[-]", "VL1001", errorCode);
			}
			yield break;
		}

		//アプリ終了
		public void onGameExit(string aParam)
		{
			Debug.Log("-------------------onGameExit---------------------");
			Debug.Log("callback onGameExit :"+aParam);
			Debug.Log("----------------------------------------");
		}

		//Policy Notice
		public void onNoticeResult(string aParam)
		{
			Debug.Log("-------------------onNoticeResult---------------------");
			Debug.Log("callback onNoticeResult :"+aParam);
			Debug.Log("----------------------------------------");
			
			// Server addresses are taken only when status is 0. Domain gets the first two
			// comma-separated game hosts, so "a,b,c" yields a and b, and a single host leaves the
			// second empty.
			LGUnityResponseModel aResponse = SOLBENEXDataManager.I.GetResponseModel(aParam);
			
			if(aResponse.RstMsg != null && aResponse.status == 0)
			{
				string aIP = string.Empty;
				string aCDN = string.Empty;
				aIP = aResponse.RstMsg["appInfo"]["extras"]["gameServerIP"].ToString().Replace("\"", string.Empty);
				aCDN = aResponse.RstMsg["appInfo"]["extras"]["cdnServerIP"].ToString().Replace("\"", string.Empty);
				string GameIp1 = string.Empty;
				string GameIp2 = string.Empty;
				
				if(aIP.IndexOf(",") != -1)
				{
					//GameIPが複数の場合
					string[] aGameIps = aIP.Split(',');
					GameIp1 = aGameIps[0];
					GameIp2 = aGameIps[1];
				}
				else
				{
					GameIp1 = aIP;
				}
				
				Domain.SetDomain(GameIp1, aCDN, GameIp2);
			}
			//NoticeResultから数字をとる必要がある
			switch(aResponse.status)
			{
				// Status 23 and 26 continue to login, and status 25 sends the notice again. Status
				// 1 shows the VL1004 popup; any other status, 0 included, changes no state.
				case 23:
				case 26://同意の場合
					loginState = ELoginState.LOGIN;
					StartCoroutine(Wait());
					break;
				case 25:
					onceVisible = false;
					//OFF->onになった場合
					loginState = ELoginState.SHOWNOTICE;
					StartCoroutine(Wait());
					break;
				case 1:
					//見れなかった場合
					string lgErrorCode = string.Empty;
					if(aResponse.RstMsg["code"] != null)
					{
						lgErrorCode = aResponse.RstMsg["code"].ToString().Replace("\"", string.Empty);
					}
					LoginFailedCreatePopup("[000000]通信に失敗しました\n\n通信状況の良い所で\nもう一度お試しください[-]", "VL1004", lgErrorCode);
					break;
				default:
					break;	
			}
		}

		//iab
		public void onInAppBillingResult(string aParam)
		{
			Debug.Log("-------------------onInAppBillingResult---------------------");
			Debug.Log("callback onInAppBillingResult :"+aParam);
			Debug.Log("----------------------------------------");
		}
		#region Unity Lyfe Cycle

		void OnApplicationPause(bool pauseStatus)
		{
		    if (pauseStatus)//ペイン
		    {
		    }
		    else
		    {
				// Resets the timeout clock on resume so time spent in the background does not
				// count toward the 10-second limit.
				this.taskOnTime = System.DateTime.Now;
		    }
		}
		#endregion


		/********************************************
		 * GROWTHY
		 * ******************************************/

		/* Initialize Growthy tracker.
		 * 
		 * This method must be called before any other tracker methods.
		 */
		private void GrowthyInit() {
			// Called from the init reply, before any other tracker call. The sequence starts with
			// this event pair.
			Debug.Log("Growthy Initializing...");
			
			// tracking id、deviceタグは、Growthyから払い出された値を入れる。
			// ソーシャルアカウントタグのみは任意の値でよい、未入力でも可。
			SOLBENEXGrowthy.Initialize("", "");
			
			//// in app sequence start.
			Growthy.Growthy.trackSequentialEvent("_spl_", "_ini_");
		}

		/* Login Growthy Tracker
		 * 
		 */
		private void GrowthyLogin() {
			Debug.Log("Growthy Emulating login...");
			/* User login.
				 * This call is to recognize user id, so that need to be called only once in login phase.
				 *
				 * Format: setLoginUser(String userName, UserLoginType typeLogin)
				 * userName - your own user ID.
				 * typeLogin - Login type (UserLoginType.TYPE_NATIVE or UserLoginType.TYPE_GUEST)
				*/
			string aMid = SOLBENEXDataManager.I.GetMyProfile().mid;
			// The login type follows IsGuest, matching the branch Verify's reply took.
			Growthy.Growthy.UserLoginType aLoginType;
			
			if(SOLBENEXDataManager.GetInstance().IsGuest())
			{
				aLoginType = Growthy.Growthy.UserLoginType.TYPE_GUEST;
			}
			else
			{
				aLoginType = Growthy.Growthy.UserLoginType.TYPE_NATIVE;
			}

			Growthy.Growthy.setLoginUser(aMid, aLoginType);
			Growthy.Growthy.trackSequentialEvent("_bl_", "_ini_");
			Growthy.Growthy.start();
		}

		private void GrowthyCall_GameLogin() {
			// Sent from the sign-in success handlers, after the server has accepted the user.
			Growthy.Growthy.trackSequentialEvent("_al_", "_ini_");
		}

		private void AddDebugLog(string log)
		{

		}


		void OnGUI ()
		{
		}
		
	}
