using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// デバッグのログを管理するクラス
/// </summary>
public class DebugLogManager
{
	/// <summary>
	/// ログのデータ
	/// </summary>
	public class LogData
	{
		public string logText;
		public Color textColor;
	}
	
	/// <summary>
	/// AddLog removes an entry only when Count is already above 8, so the queue can hold 9 entries.
	/// </summary>
	private const int LOG_MAX = 8;
	/// <summary>
	/// The capacity given here is only the starting size and does not bound the queue.
	/// </summary>
	private Queue< LogData > logList = new Queue<LogData>(LOG_MAX);
	
	private static DebugLogManager instance = new DebugLogManager();
	private DebugLogManager()
	{
	}
	
	public static DebugLogManager GetInstance()
	{
		return instance;
	}
	
	public static DebugLogManager I
	{
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// ログ(白)
	/// </summary>
	/// <param name="log">Log.</param>
	public void DebugLog( string log )
	{
		LogData data = new LogData();
		data.logText = log;
		data.textColor = Color.white;
		
		AddLog( data );
	}
	
	/// <summary>
	/// ワーニングログ(黄色)
	/// </summary>
	/// <param name="log">Log.</param>
	public void DebugWarningLog( string log )
	{
		LogData data = new LogData();
		data.logText = log;
		data.textColor = Color.yellow;
		
		AddLog( data );
	}
	
	/// <summary>
	/// エラーログ(赤色)
	/// </summary>
	/// <param name="log">Log.</param>
	public void DebugErrorLog( string log )
	{
		LogData data = new LogData();
		data.logText = log;
		data.textColor = Color.red;
		
		AddLog( data );
	}
	
	/// <summary>
	/// パフォーマンスログ(緑色)
	/// </summary>
	/// <param name="log">Log.</param>
	public void DebugPerformanceLog( string log )
	{
		LogData data = new LogData();
		data.logText = log;
		data.textColor = Color.green;
		
		AddLog( data );
	}
	
	/// <summary>
	/// ログの追加
	/// </summary>
	private void AddLog( LogData log )
	{
		// In a release build, log calls are dropped and nothing is queued.
		if ( !IsValid() ) {
			return;
		}
		
		// Removes the oldest entry first, so the newest entries survive.
		if ( logList.Count > LOG_MAX ) {
			// 先頭を削除
			logList.Dequeue();
		}
		
		// 末尾に追加
		logList.Enqueue( log );
	}
	
	/// <summary>
	/// ログの取得
	/// </summary>
	public Queue< LogData > GetLogs()
	{
		// Returns the live queue, not a copy. Callers see later additions, and must not modify it
		// while iterating.
		return logList;
	}
	
	/// <summary>
	/// ログのクリア
	/// </summary>
	public void ClearLog()
	{
		logList.Clear();
	}
	
	/// <summary>
	/// デバッグが有効かどうか
	/// </summary>
	public bool IsValid()
	{
		return UnityEngine.Debug.isDebugBuild;
	}
}
