/*
 * Keeps one persistent object that, after every scene load, asks the server for forced scripts and
 * plays them outside MyPage. Update sends the request once per scene through a newly instantiated
 * request controller. LateUpdate waits until that request is no longer sending and no script is
 * running. It then takes the next queued script from ForceScriptManager, stores it as the "Story"
 * entry and fades to the Story scene. EndScript marks the current script ended, which lets the
 * next one run.
 */
using UnityEngine;
using System.Collections.Generic;
using Util;

/// <summary>
/// ForceScriptController
///     Scene遷移時に、Server側に対して、強制Scriptの情報を問い合わせる。
///     受け取ったScriptはマイページ以外のシーンで順次実行する。
/// </summary>
public class ForceScriptController : MonoBehaviour
{
	/// <summary>
	/// scriptObject名
	/// </summary>
	public const string ForceScriptObjectName = "ForceScriptController";	// ScriptObject名

	/// <summary>
	/// Active状態の列挙体
	/// </summary>
	public enum Active
	{
		ON = 0,		// ON
		OFF = 1,	// OFF
	}

	/// <summary>
	/// 送信リクエストコントローラのPrefab
	/// </summary>
	public GameObject prefab;
	
	/// <summary>
	/// 送信リクエストコントローラ
	/// </summary>
	protected ForceScriptRequestController ctrl;

	/// <summary>
	/// Active
	/// </summary>
	public Active active;

	// Requestを送信済みかどうか
	private bool reguestCheckFlag;

	// Scriptを実行中かどうか
	private bool execScriptFlag;

	/// <summary>
	/// Awake()
	/// </summary>
	void Awake()
	{
		//Requestは毎回通す
		reguestCheckFlag = false;

		// ObjectName は GameObject.Find で使われているので、ユニークな文字列が含まれるもの
		name = ForceScriptObjectName;

		// このScript継続使用
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	
	/// <summary>
	/// Reload時
	/// </summary>
	void OnLevelWasLoaded()
	{
		//Requestは毎回通す
		reguestCheckFlag = false;
		// With the flag reset just above, the next Update sends a fresh request for the new scene.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}


	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		if (!reguestCheckFlag)
		{
			StartRequest();					// request開始
			reguestCheckFlag = true;
		}
	}

	/// <summary>
	/// LateUpdate
	/// </summary>
	void LateUpdate()
	{
		// マイページ中は表示しない
		if( Application.loadedLevelName ==  GameScene.EScene.MyPage.ToString() )
		{
			// マイページ中は実行しない
			return;
		}

		// 通信中はとりあえん実行しない
		if (execScriptFlag||!reguestCheckFlag||IsConnecting())
		{
			// The !reguestCheckFlag test comes before IsConnecting, so ctrl is read only after
			// StartRequest has assigned it.
			return;
		}

		// scriptの実行判定
		if (IsExecScript())
		{
			ExecScript();		// Script実行処理
			return;
		}
	}

	virtual public void StartRequest()
	{
		// A new request object is created on each call, and the reference to the previous one is
		// replaced.
		GameObject obj = Instantiate(prefab) as GameObject;
		ctrl = obj.GetComponent<ForceScriptRequestController>();
		Utility.ASSERT(ctrl != null);

		ctrl.SnsId = SaveData.I.UserID;
		ctrl.RequestUrl = "/user/popup/script_info";
		ctrl.PostRequest();
	}

	/// <summary>
	/// 通信中かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsConnecting()
	{
		if (ctrl.Status == SendRequestController.ERequestState.Send)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// キュー追加分のScriptが存在しているのかチェック
	/// </summary>
	/// <returns></returns>
	public bool IsExecScript()
	{
		return ForceScriptManager.I.GetExecCount() > 0;
	}
	
	/// <summary>
	/// 強制scriptの再生
	/// </summary>
	virtual public void ExecScript()
	{
		Utility.ASSERT(IsExecScript());

		ForceScript script = ForceScriptManager.I.GetExecScript();
		script.status = ForceScript.EState.Exec;
		execScriptFlag = true;

		Dictionary<string , object > storyDictionary			 = new Dictionary<string, object >();
		storyDictionary["vid"]					= "0";
		// The scenario id comes from the queued script, and the return view name is
		// ForceScriptEnd.
		storyDictionary["story_type"]		= "3";
		storyDictionary["scenario_id"]			= script.scriptId;
		storyDictionary["sheet_number"]			= 1;
		storyDictionary["first_name"]			= UserManager.I.Me.FirstName;
		storyDictionary["last_name"]			= UserManager.I.Me.LastName;
		storyDictionary["return_view_name"]		= "ForceScriptEnd";

		string storyString = MiniJson.Serialize(storyDictionary);

		PermanentMemory.Singleton().Set("Story"				, storyString);

		FadeController.FadeOutApplicationLoadLevel(GameScene.EScene.Story, 0.3f, true);

	}

	/// <summary>
	/// 強制Script終了処理
	/// ステータスを終了状態に変更
	/// </summary>
	public void EndScript()
	{
		ForceScript script = ForceScriptManager.I.Current;
		// Clearing execScriptFlag lets LateUpdate start the next queued script on a later frame
		// outside MyPage.
		script.status = ForceScript.EState.End;
		execScriptFlag = false;
    }
}
