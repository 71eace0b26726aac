/*
 * Batches named API calls into one POST and hands back the reply. Callers queue calls with
 * AddPreRequest, each getting a 1-based id from its queue position. SendRequests then takes the
 * queue, serializes it to JSON, passes body and headers through Crypt.CryptTkd, and parses the
 * decrypted reply into a ServerResult. ReceiveEvent pairs each reply element with its request by
 * that id; per-request success callbacks run first, then every ResultReceived handler runs as a
 * coroutine. On failure the send repeats until a handler calls Retry or Abort, and the static
 * waitingRequests table lets one request wait for others still downloading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using UnityEngine;

using LitJson;


/**
 * サーバーAPIクラス
 */
public class ApiRequest
{

	/** 通信に関する定義 */
	private const float TIMEOUT = 15.0f;
	/// <summary>
	/// TIMEOUT and TRIES go to RequestExtension.WithTimoutAndTries for each attempt; TIMEOUT is
	/// also the cap, in seconds, on WaitOtherRequest.
	/// </summary>
	private const int TRIES = 1;

	/** 要求内容 */
	public struct RequestData
	{
		/** リクエスト文字列 */
		public string method;
		/** リクエストパラメータ(JSON形式へシリアライズされます) */
		public object @params;
		/** リクエストIDを指定。何もしなければ自動的に付与されるため意識しなくてよい */
		public int id;


		/** イコール比較をする場合は、この関数もオーバーライドする必要があると怒られる */
		public override int GetHashCode()
		{
			// XOR of the same two fields Equals compares, so requests that Equals calls equal hash
			// alike; id takes no part in either.
			return this.method.GetHashCode() ^ this.@params.GetHashCode();
		}

		/** イコール比較をする際の比較方法。メソッド名とパラメータが一致しているかで判断している */
		public override bool Equals( object obj )
		{
			// Equal when the method strings match and params are the same reference or both
			// non-null and Equal; because id is ignored, AddPreRequest can spot a repeated call
			// even though the repeat was given a new id.
			if ( !(obj is RequestData) ) { return false; }
			RequestData data = (RequestData)obj;
			if ( !this.method.Equals( data.method ) ) { return false; }
			// Also covers both params being null, so two parameterless calls to the same method
			// count as duplicates.
			if ( this.@params == data.@params ) { return true; } // 同じ参照なら比較不要
			return
					this.@params != null &&
					data.@params != null &&
					this.@params.Equals( data.@params );
		}
	}

	/** 1回目の返却要素 */
	public class Suffix
	{
		// バイナリデータ
		public JsonData sns_id;
		/// <summary>
		/// Like the rest of this class these fields match the reply's keys by name so JsonMapper
		/// can fill them; a field whose key is absent stays null.
		/// </summary>
		public JsonData m_rank_id;
		public JsonData m_room_rank_id;
		public JsonData u_chara_status_id;
		public JsonData message_number;
		public string last_name;
		public string first_name;
		public string welcome_comment;
		public JsonData appli_point;
		public JsonData effect_point;
		public JsonData ticket_count;
		public JsonData vitality;		// スタミナ
		public JsonData charm;
		public JsonData max_charm;
		public JsonData room_charm;
		public JsonData max_room_charm;
		public JsonData loveness;		// 愛情度
		public JsonData total_loveness;
		public JsonData total_story_game_score;
		public JsonData coin_count;
		public JsonData exchange_coin;
		public JsonData charge_ticket_count;
		public JsonData jewel_count;
		public JsonData jewel_paid_count;
		public JsonData jewel_free_count;
		public JsonData ticket_paid_count;
		public JsonData ticket_free_count;
		public JsonData route_total_clear_count;
		public JsonData route_now_count;
		public JsonData gacha_point;
		public JsonData mate_count;
		public JsonData mate_count_max;
		public JsonData avatar_item_count;
		public JsonData avatar_item_count_max;
		public JsonData avatar_room_item_count;
		public JsonData avatar_room_item_count_max;
		public string avatar_url;
		public string avatar_room_url;
		public JsonData reg_step;
		public JsonData ticket_up_date;
		public JsonData rest_heal_stamina_time;
	}

	/** サーバ接続時の返却要素 */
	public class ServerResult
	{
		/// <summary>
		/// JsonMapper.ToObject fills these public fields by name from the decrypted reply: data
		/// holds one element per answered call, user and the three JsonData fields below are
		/// top-level extras, and error and error_code carry failure details.
		/// </summary>
		public int status;
		public JsonData[] data;

		// regist
		/** user情報 */
		public Suffix user;
		/** チュートリアルの結果 */
		public JsonData tutorial_lesson;
		/** campaign要素 */
		public JsonData campaign_hunt;
		/** 強制バージョンアップ確認（記憶の欠片のキャンペーン） */
		public JsonData project_version;

		// error
		public string error;
		public JsonData error_code;

		// [予備知識] 警告するなとは思ったが、無くすと別の場所で警告が出るので、、、
		private static void SuppressWarning()
		{
			new ServerResult();
		}
	}
	
	/** ReceiveEvent.Statusの成功値 */
	public static class Status
	{
		/// <summary>
		/// Lets callers compare against ApiRequest.Status.Success without naming the nested enum.
		/// </summary>
		public const ReceiveEvent.State Success = ReceiveEvent.State.Succeeded;
	}

	/** 結果をポップアップで知らせる応答のstatus_code(bodyのtype/messageを表示する) */
	public const string RESULT_POPUP_TYPE = "603";

	/** 要求・結果の成否を通知する結果イベント */
	public class ReceiveEvent
	{
		/** 処理結果 */
		public enum State
		{
			/** 成功 */ Succeeded					= 0,
			/** 失敗(詳細は別見てね) */ Failed     = 1,
			/** メンテ中 */ Maintenance			= 2,
			/** 強制バージョンアップ */ ForceVersionUp = 3,
			/** クライアント超えてるよ */ ClientTooNew = 4,
			/** データ移行中 */ Datatransfer		= 5,
			/** アセットバンドル更新やで */ AssetBundleUpdate	= 6,
			/** タイムアウト(独自状態) */ Timeout	= 999999,
		} private State status;


		/** 失敗時のエラーコード */
		private string errorCode;

		/** 失敗時の本文 */
		private string errorBody;

		/** リクエスト結果リスト */
		private List<Response> responseList;
		
		/// <summary>
		/// Copied from ServerResult by the normal constructor; the failure and timeout constructors
		/// leave them null.
		/// </summary>
		private Suffix suffix;
		private JsonData tutorialLesson;
		private JsonData campaign_hunt;
		private JsonData project_version;

		/// <summary>
		/// In SendRequests this is the closure that sets IsRetry, so Retry makes the send loop go
		/// round again.
		/// </summary>
		private System.Action retryCallback;

		/** 結果コード(サーバーのerror_code、無ければ状態値。タイムアウトは"0"、通信失敗は"1") */
		private string code;

		/** 表示用エラーメッセージ */
		private string message = "";

		/** 送信元(WaitOtherRequest用) */
		private ApiRequest owner;

		/** Abortされたか(以降の結果通知を打ち切る) */
		private bool aborted;

		/** エラー表示用タイトル(空なら未表示) */
		public string Title = "";

		/** リクエスト自身がエラーポップアップを扱う場合true */
		public bool ErrorPopup { get; set; }

		/** 結果に付随するデータ */
		public EventData Data = new EventData();


		/** 失敗時の初期化 */
		public ReceiveEvent( string errorBody, System.Action retryCallback )
		{
			// Code "1" marks a transport failure; a null error text becomes an empty message.
			this.status = State.Failed;
			this.errorCode = null;
			this.errorBody = errorBody;
			this.responseList = new List<Response>();
			this.suffix = null;
			this.tutorialLesson = null;
			this.campaign_hunt = null;
			this.project_version = null;
			this.retryCallback = retryCallback;
			this.code = "1";
			this.message = errorBody ?? "";
		}

		/** タイムアウト時の初期化 */
		public ReceiveEvent( System.Action retryCallback ) : this( "タイムアウト", retryCallback ) { this.status = State.Timeout; this.code = "0"; this.Title = this.errorBody; this.message = ""; }
		
		
		/** 通常の初期化 */
		public ReceiveEvent( List<RequestData> requestList, ServerResult result, System.Action retryCallback )
		{
			// Cast straight from the server's integer, so any value other than 0, listed in State
			// or not, makes Success false.
			this.status = (State)result.status;
			this.errorCode = result.error_code != null ? result.error_code.ToString() : null;
			this.errorBody = null;
			// Prefers the server's error_code, else the status number as text; e.g. status 2 with
			// no error_code gives "2".
			this.code = this.errorCode ?? result.status.ToString();
			this.message = result.error ?? "";
			this.retryCallback = retryCallback;
			
			this.suffix = result.user;
			this.tutorialLesson = result.tutorial_lesson;
			this.campaign_hunt = result.campaign_hunt;
			this.project_version = result.project_version;

			// 結果を再構築(失敗時もエラー内容を読めるよう残す)
			this.responseList = new List<Response>();
			// A null data array counts as empty, so a failing reply without data still yields an
			// event.
			foreach ( JsonData elm in result.data ?? new JsonData[0] )
			{
				JsonData jid;
				Response receive = new Response();
				receive.data   = elm;

				// Reply ids are the 1-based queue positions AddPreRequest gave out, so id 3 maps
				// to requestList[2]; with a missing or non-numeric id, requestId stays 0, and an
				// out-of-range number keeps its value but matches nothing, leaving method and
				// params null.
				if ( elm.TryGetValue( "id", out jid ) && int.TryParse( jid.ToString(), out receive.requestId ) &&
					receive.requestId >= 1 && receive.requestId <= requestList.Count )
				{
					RequestData data = requestList[receive.requestId - 1];
					receive.method = data.method;
					receive.@params = data.@params;
				}

				// Every element is kept, matched or not, so error bodies stay readable.
				responseList.Add( receive );
			}
		}

		/** 処理状態 */
		public State Status { get { return this.status; } }

		/** エラー本文 */
		public string ErrorText { get { return this.errorBody; } }

		/** エラーコード */
		public string ErrorCode { get { return this.errorCode; } }
		
		/** 結果成否 */
		public bool Success { get { return this.status == State.Succeeded; } }

		/** 結果成否 */
		public bool IsResult { get { return this.Success; } }

		/** 結果コード */
		public string Code { get { return this.code; } }

		/** 表示用エラーメッセージ */
		public string ErrorMessage { get { return this.message; } }


		/** 結果返却 */
		public IEnumerator<Response> GetEnumerator()
		{
			// Lets foreach run over the event itself, as SendRequests does; order is reply order.
			return this.responseList.GetEnumerator();
		}

		/** 結果返却 */
		public IEnumerator<Response> GetResponseEnumerator()
		{
			return this.responseList.GetEnumerator();
		}

		/** 結果リスト */
		public List<Response> responses { get { return this.responseList; } }
		public List<Response> Responses { get { return this.responseList; } }

		/** 以降の結果通知を打ち切る */
		public void Abort() { this.aborted = true; }
		public bool IsAborted { get { return this.aborted; } }

		/// <summary>
		/// Set by SendRequests before any handler runs, so WaitOtherRequest can skip its own
		/// sender.
		/// </summary>
		internal ApiRequest Owner { set { this.owner = value; } }

		/** 他のリクエストの通信(応答待ち)が終わるまで待つ(中断されたリクエストを待ち続けないよう最長TIMEOUT秒) */
		public IEnumerator WaitOtherRequest()
		{
			// Polls once per frame until no other ApiRequest in waitingRequests has an unfinished
			// WWW, or TIMEOUT seconds pass.
			DateTime limit = DateTime.UtcNow.AddSeconds( TIMEOUT );
			while ( ApiRequest.waitingRequests.Any( r => r.Key != this.owner && !r.Value.isDone ) && DateTime.UtcNow < limit )
			{
				yield return null;
			}
		}

		/** ユーザー情報 */
		public Suffix UserStatus { get { return this.suffix; } }
		
		/** チュートリアル情報 */
		public JsonData TutorialLesson { get { return this.tutorialLesson; } }

		/** campaign_hunt情報 */
		public JsonData CampaignHunt { get { return this.campaign_hunt; } }

		/** project_version情報（記憶の欠片キャンペーン用） */
		public JsonData ProjectVersion { get { return this.project_version; } }
		

		/** 通信を再開 */
		public void Retry()
		{
			// Does nothing for an event built without a callback.
			if ( this.retryCallback != null ) { this.retryCallback(); }
		}
	}


	/** ReceiveEvent.Dataの中身 */
	public class EventData : Dictionary<string, object>
	{
		public T GetData<T>( string key )
		{
			object value;
			// Gives default(T) both when the key is absent and when the stored value is not a T;
			// e.g. an int stored under "n" read as string gives null.
			return this.TryGetValue( key, out value ) && value is T ? (T)value : default(T);
		}
	}

	/** APIプロトコル応答型 */
	public class Response
	{
		/** レスポンスのメソッド名 */
		public string method;

		/** リクエストのパラメータ */
		public object @params;

		/** レスポンスの結果 */
		public JsonData data;

		/** リクエストID(0は対応なし) */
		internal int requestId;

		/** レスポンスの結果 */
		public JsonData JsonData { get { return this.data; } }
		public JsonData Body { get { return this.data; } }

		/** エラー応答(status_code付き)か */
		public bool IsError { get { return this.data != null && this.data.IsObject && this.data.ContainsKey( "status_code" ); } }

		/** エラー応答のstatus_code(エラーでなければnull) */
		public string Code { get { return this.IsError ? this.data["status_code"].ToString() : null; } }

		/** オブジェクトの結果があれば返す */
		public bool TryGetJsonData( out JsonData json )
		{
			// json is set even when the result is false, so callers still get a non-object result
			// such as an array.
			json = this.data;
			return this.data != null && this.data.IsObject;
		}
	}

	/** 応答待ちのリクエストと通信中のWWW(シーンが破棄されて残った分も通信が終われば待たない) */
	private static readonly Dictionary<ApiRequest, WWW> waitingRequests = new Dictionary<ApiRequest, WWW>();

	/** 応答成功時の処理(リクエストID別) */
	private Dictionary<int, Action<Response>> successActions = new Dictionary<int, Action<Response>>();

	/** 送信中のリクエスト */
	private List<RequestData> sendingList = new List<RequestData>();

	/** 最後に受け取った結果 */
	private List<Response> receivedList = new List<Response>();
	
	
	
	/// <summary>
	/// Calls not yet sent; SendRequests takes this list and leaves a fresh one.
	/// </summary>
	private List<RequestData> requestList;

	/// <summary>
	/// Makes IsEmpty false with nothing queued, so a send with no method names in the URL can still
	/// go out; cleared when SendRequests starts.
	/// </summary>
	private bool needEmptyRequest;

	/// <summary>
	/// Appended after "&amp;" to the URL when non-empty.
	/// </summary>
	private string getParam;

	/** 通信開始通知 */
	public event Action RequestStarted;
	
	/** 結果受信通知(結果はIEnumで返却する) */
	public event Func<ReceiveEvent, IEnumerator> ResultReceived;



	public ApiRequest( string getParam )
	{
		this.requestList = new List<RequestData>();
		this.getParam = getParam;
	}

	/// <summary>
	/// APIリクエストの追加
	/// </summary>
	/// <param name="path">function.</param>
	/// <param name="query">Parameter set.</param>
	/// <param name="onSuccess">成功時にそのレスポンスで呼ばれる処理.</param>
	public bool AddPreRequest( string path, object query = null, Action<Response> onSuccess = null )
	{
		// Returns false and leaves the queue unchanged for an empty path or a duplicate (same
		// method and params); e.g. with two calls queued the new one gets id 3.
		if ( string.IsNullOrEmpty( path ) ) { return false; }

		RequestData reqData;
		reqData.method = path;
		reqData.@params = query;
		reqData.id = this.requestList.Count + 1;

		if ( this.requestList.Contains( reqData ) ) { return false; }
		this.requestList.Add( reqData );
		// Keyed by id; SendRequests looks each response's requestId up here after a successful
		// reply.
		if ( onSuccess != null ) { this.successActions[reqData.id] = onSuccess; }

		return true;
	}

	/// <summary>
	/// 空のリクエストの追加
	/// </summary>
	public void AddPreRequest()
	{
		this.needEmptyRequest = true;
	}

	/// <summary>
	/// リクエストが存在するか
	/// </summary>
	public bool IsEmpty
	{
		get
		{
			return !this.needEmptyRequest && this.requestList.Count == 0;
		}
	}

	/// <summary>
	/// pathのリクエストが未送信・応答待ちでないか
	/// </summary>
	public bool IsAllResponsesOfPathReceived( string path )
	{
		// True only when path is neither queued nor in the batch still awaiting its reply.
		return !this.requestList.Any( r => r.method == path ) && !this.sendingList.Any( r => r.method == path );
	}

	/// <summary>
	/// 最後に受け取ったpathのレスポンス
	/// </summary>
	public IEnumerable<Response> GetResponsesForPath( string path )
	{
		// Snapshot via ToList; receivedList is replaced on every attempt, failures included.
		return this.receivedList.Where( r => r.method == path ).ToList();
	}

	/// <summary>
	/// APIリクエスト送信
	/// </summary>
	public IEnumerator SendRequests()
	{

		// Blocker and loading icon stay up for the whole exchange, except while a failed attempt
		// waits for Retry or Abort.
		UIUtility.ShowBlocker(5000);
		LoadingIconManager.I.ShowLoadingIconAnime();

		// Takes over the queued calls and callbacks; these local copies are what reply ids and
		// success callbacks are matched against on every attempt, retries included.
		List<RequestData> requestList = this.requestList;
		this.requestList = new List<RequestData>();
		this.needEmptyRequest = false;
		Dictionary<int, Action<Response>> successActions = this.successActions;
		this.successActions = new Dictionary<int, Action<Response>>();
		this.sendingList = requestList;

		/* 送信形式はjson形式(送信データは暗号化)
		 */
		string json = JsonMapper.ToJson( requestList );
		// The JSON request array goes through Crypt.CryptTkd and UTF-8; the signature header is
		// Crypt.CalcMD5 over exactly these bytes, so the body must not change after this.
		byte[] postData = System.Text.Encoding.UTF8.GetBytes( Crypt.CryptTkd( json ) );

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add( "sns_id", SaveData.I.UserID.ToString() );
		headers.Add( "client_version", "1" );
		headers.Add( "client_os", Application.platform != RuntimePlatform.IPhonePlayer ? "2" : "1" );
		headers.Add( "assetbundle_version_check_scene_flag", assetbundleVersionCheckScene());
		headers.Add( "assetbundle_version", Convert.ToString(PlayerPrefs.GetInt("assetbundle_version")));
		headers.Add( "login_hash", UserManager.I.LoginHash );
		headers.Add( "user_hash", SaveData.I.user_hash );
		headers.Add( "signature", Crypt.CalcMD5( postData ) );
		headers.Add( "device_model", SystemInfo.deviceModel);
		headers.Add( "device_uid", SystemInfo.deviceUniqueIdentifier);
		headers.Add( "device_os", SystemInfo.operatingSystem);
		headers.Add( "mid", SOLBENEXDataManager.I.GetMyProfile().mid );
		
		string jsonHeader = JsonMapper.ToJson( headers );
		Dictionary<string, string> cryptedHeader = new Dictionary<string, string>();
		// The whole header set is serialized to JSON and passed through Crypt.CryptTkd into one
		// header.
		cryptedHeader.Add( "akuma_ns_app_auth", Crypt.CryptTkd( jsonHeader ) );

		/*
		 * urlにリクエスト名を付けて文字数を減らして送る
		 */
		string url = string.Format(
			"{0}?sns_id={1}&crypt=1&",
			GameConfig.ENTRY_POINT,
			SaveData.I.UserID
		);

		// Method names are joined with "&" after the query, e.g. a/b and c/d give
		// ...crypt=1&a/b&c/d; with none the URL ends in "crypt=1&".
		if( requestList.Count > 0 )
		{
			url += requestList.ConvertAll<string>( (RequestData r) => { return r.method; } ).Aggregate( ( string a, string b ) => { return a + "&" + b; } );
		}

		if ( !string.IsNullOrEmpty( this.getParam ) )
		{
			url = url + "&" + this.getParam;
		}

		// cb is the retryCallback of every ReceiveEvent built below; calling Retry sets IsRetry,
		// which drives the do/while.
		bool IsRetry = false;
		Action cb = () => { IsRetry = true; };

		if ( this.RequestStarted != null )
		{
			this.RequestStarted();
		}


		
		do
		{
			IsRetry = false;

			RequestExtension.Result result;
			string error;

			WWW www = null;
			// The factory records the live WWW in waitingRequests so other requests'
			// WaitOtherRequest can see it; url, body and headers are reused unchanged on retries.
			IEnumerator it = RequestExtension.WithTimoutAndTries(
				() => { return waitingRequests[this] = www = new WWW( url, postData, cryptedHeader ); },
				TIMEOUT,
				TRIES
			);

			// Relays each step of the timeout wrapper so this coroutine yields while the download
			// runs.
			while ( it.MoveNext() )
			{
				yield return it.Current;
			}

			result = it.GetResult();
			// Removed before handlers run, so this request never waits on its own download.
			waitingRequests.Remove( this );
			ReceiveEvent receive;

			if ( result == RequestExtension.Result.Success )
			{
				// The reply goes through Crypt.DecryptTkd and JsonMapper; a reply with a failing
				// status still arrives here and becomes a normal ReceiveEvent.
				string receiveText = Crypt.DecryptTkd( www.text );
				ServerResult serverRes = JsonMapper.ToObject<ServerResult>( receiveText );
				receive = new ReceiveEvent( requestList, serverRes, cb );
				if ( Debug.isDebugBuild && serverRes.error != null )
				{
					DebugLogManager.I.DebugErrorLog( serverRes.error );
				}
			}
			else if ( result == RequestExtension.Result.Timeout )
			{
				receive = new ReceiveEvent( cb );
			}
			else
			{
				// For other results the wrapper's last yielded value is taken as the error text; a
				// non-string gives null, which ReceiveEvent turns into an empty message.
				error = it.Current as string;
				receive = new ReceiveEvent( error, cb );
			}

			www.Dispose();
			receive.Owner = this;
			// Holds this attempt's responses (empty on timeout or transport failure), and clearing
			// sendingList makes IsAllResponsesOfPathReceived true for these paths while handlers
			// run.
			this.receivedList = receive.Responses;
			this.sendingList = new List<RequestData>();

			// 成功時は各リクエストの成功時処理を先に呼ぶ
			if ( receive.Success )
			{
				// Runs only for responses whose requestId has a registered action, and before any
				// ResultReceived handler.
				foreach ( Response response in receive )
				{
					Action<Response> action;
					if ( successActions.TryGetValue( response.requestId, out action ) ) { action( response ); }
				}
			}
			
			if ( this.ResultReceived != null )
			{
				// Each handler runs as a nested coroutine in subscription order; after one calls
				// Abort, later handlers are skipped.
				foreach ( Func<ReceiveEvent, IEnumerator> del in this.ResultReceived.GetInvocationList() )
				{
					IEnumerator dit = del( receive );
					while ( dit.MoveNext() )
					{
						yield return dit.Current;
					}
					if ( receive.IsAborted ) { break; }
				}
			}

			// 失敗時は再送(Retry)か打ち切り(Abort)が決まるまで待つ
			if ( !receive.Success && !IsRetry && !receive.IsAborted )
			{
				LoadingIconManager.I.HideLoadingIconAnime();
				UIUtility.HideBlocker();
				while ( !IsRetry && !receive.IsAborted )
				{
					yield return null;
				}
				if ( IsRetry )
				{
					UIUtility.ShowBlocker(5000);
					LoadingIconManager.I.ShowLoadingIconAnime();
				}
			}
			if ( IsRetry )
			{
				// On retry the same batch is marked in flight again and resent; otherwise the loop
				// ends.
				this.sendingList = requestList;
			}
		}
		while ( IsRetry );
		
		
		this.requestList.Clear();

		
		LoadingIconManager.I.HideLoadingIconAnime();
		UIUtility.HideBlocker();
	}

	//AssetBundleチェックを行うか
	private string assetbundleVersionCheckScene()
	{
		// Compared with GameScene.EScene names: "0" in the listed scenes, "1" elsewhere, sent as
		// assetbundle_version_check_scene_flag.
		string sceneName = Application.loadedLevelName;
		
		if ( GameScene.EScene.Start.ToString() == sceneName ||
		     GameScene.EScene.Top.ToString() == sceneName ||
		     GameScene.EScene.StoryPlayEnd.ToString() == sceneName ||
		     GameScene.EScene.StoryEnd.ToString() == sceneName ||
		     GameScene.EScene.BattleMain.ToString() == sceneName ||
		     GameScene.EScene.Dance.ToString() == sceneName ||
		     GameScene.EScene.BattleResult.ToString() == sceneName )
		{
			return "0";
		}
			
		return "1";
	}

}
