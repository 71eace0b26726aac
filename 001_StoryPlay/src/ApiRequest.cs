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
			return this.method.GetHashCode() ^ this.@params.GetHashCode();
		}

		/** イコール比較をする際の比較方法。メソッド名とパラメータが一致しているかで判断している */
		public override bool Equals( object obj )
		{
			if ( !(obj is RequestData) ) { return false; }
			RequestData data = (RequestData)obj;
			if ( !this.method.Equals( data.method ) ) { return false; }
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
	
	/** 要求・結果の成否を通知する結果イベント */
	public struct ReceiveEvent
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
		
		private Suffix suffix;
		private JsonData tutorialLesson;
		private JsonData campaign_hunt;
		private JsonData project_version;

		private System.Action retryCallback;
		

		/** 失敗時の初期化 */
		public ReceiveEvent( string errorBody, System.Action retryCallback )
		{
			this.status = State.Failed;
			this.errorCode = null;
			this.errorBody = errorBody;
			this.responseList = null;
			this.suffix = null;
			this.tutorialLesson = null;
			this.campaign_hunt = null;
			this.project_version = null;
			this.retryCallback = retryCallback;
		}

		/** タイムアウト時の初期化 */
		public ReceiveEvent( System.Action retryCallback ) : this( "タイムアウト", retryCallback ) { this.status = State.Timeout; }
		
		
		/** 通常の初期化 */
		public ReceiveEvent( List<RequestData> requestList, ServerResult result, System.Action retryCallback )
		{
			this.status = (State)result.status;
			this.errorCode = result.error_code != null ? result.error_code.ToString() : null;
			this.errorBody = null;
			this.retryCallback = retryCallback;
			
			this.suffix = result.user;
			this.tutorialLesson = result.tutorial_lesson;
			this.campaign_hunt = result.campaign_hunt;
			this.project_version = result.project_version;

			// 成功してない場合は処理終了
			if ( this.status != State.Succeeded )
			{
				this.responseList = null;
				return;
			}

			// 結果を再構築
			this.responseList = new List<Response>( result.data.Length );
			foreach ( JsonData elm in result.data )
			{
				JsonData jid;
				Response receive = new Response();
				receive.data   = elm;

				if ( elm.TryGetValue( "id", out jid ) )
				{
					int id = (int)jid;
					RequestData data = requestList[id - 1];
					receive.method = data.method;
					receive.@params = requestList[id - 1].@params;
				}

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


		/** 結果返却 */
		public IEnumerator<Response> GetEnumerator()
		{
			return this.responseList.GetEnumerator();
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
			if ( this.retryCallback != null ) { this.retryCallback(); }
		}
	}


	/** APIプロトコル応答型 */
	public struct Response
	{
		/** レスポンスのメソッド名 */
		public string method;

		/** リクエストのパラメータ */
		public object @params;

		/** レスポンスの結果 */
		public JsonData data;
	}
	
	
	
	private List<RequestData> requestList;

	private bool needEmptyRequest;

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
	/// <param name="function">function.</param>
	/// <param name="paramSet">Parameter set.</param>
	public bool AddPreRequest( string function, object paramSet = null )
	{
		if ( string.IsNullOrEmpty( function ) ) { return false; }

		RequestData reqData;
		reqData.method = function;
		reqData.@params = paramSet;
		reqData.id = this.requestList.Count + 1;

		if ( this.requestList.Contains( reqData ) ) { return false; }
		this.requestList.Add( reqData );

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
	/// APIリクエスト送信
	/// </summary>
	public IEnumerator SendRequests()
	{

		UIUtility.ShowBlocker(5000);
		LoadingIconManager.I.ShowLoadingIconAnime();

		List<RequestData> requestList = this.requestList;
		this.requestList = new List<RequestData>();
		this.needEmptyRequest = false;

		/* 送信形式はjson形式(送信データは暗号化)
		 */
		string json = JsonMapper.ToJson( requestList );
		byte[] postData = System.Text.Encoding.UTF8.GetBytes( Crypt.CryptQuavidex( json ) );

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
		cryptedHeader.Add( "akuma_ns_app_auth", Crypt.CryptQuavidex( jsonHeader ) );

		/*
		 * urlにリクエスト名を付けて文字数を減らして送る
		 */
		string url = string.Format(
			"{0}?sns_id={1}&crypt=1&",
			GameConfig.ENTRY_POINT,
			SaveData.I.UserID
		);

		if( requestList.Count > 0 )
		{
			url += requestList.ConvertAll<string>( (RequestData r) => { return r.method; } ).Aggregate( ( string a, string b ) => { return a + "&" + b; } );
		}

		if ( !string.IsNullOrEmpty( this.getParam ) )
		{
			url = url + "&" + this.getParam;
		}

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
			IEnumerator it = RequestExtension.WithTimoutAndTries(
				() => { return www = new WWW( url, postData, cryptedHeader ); },
				TIMEOUT,
				TRIES
			);

			while ( it.MoveNext() )
			{
				yield return it.Current;
			}

			result = it.GetResult();
			ReceiveEvent receive;

			if ( result == RequestExtension.Result.Success )
			{
				string receiveText = Crypt.DecryptQuavidex( www.text );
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
				error = it.Current as string;
				receive = new ReceiveEvent( error, cb );
			}

			www.Dispose();
			
			
			if ( this.ResultReceived != null )
			{
				foreach ( Func<ReceiveEvent, IEnumerator> del in this.ResultReceived.GetInvocationList() )
				{
					IEnumerator dit = del( receive );
					while ( dit.MoveNext() )
					{
						yield return dit.Current;
					}
				}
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
