/*
 * Draws the buffered debug log lines in their colours over the whole screen on each GUI pass in
 * debug builds, and shows the storage panel while storage debug mode is on; Start empties the log
 * buffer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// デバッグログ表示ウィンドウ
/// </summary>
public class DebugLogWindow : MonoBehaviour
{
	public void Start()
	{
		DebugLogManager.I.ClearLog();
	}
	
	/// <summary>
	/// GUI用
	/// </summary>
	private void OnGUI()
	{
		// ログの表示
		if ( DebugLogManager.I.IsValid() ) {
			GUILayout.BeginArea( new Rect( 0, 0, Screen.width, Screen.height ) );
			
			Queue< DebugLogManager.LogData > logs = DebugLogManager.I.GetLogs();
			foreach( DebugLogManager.LogData logData in logs ) {
				GUI.contentColor = logData.textColor;
				GUILayout.Label( logData.logText );
			}
			GUILayout.EndArea();
		}

		// ストレージの表示
		if ( DebugGameManager.I.DebugStorageMode ) {
			DebugGameManager.I.DebugStorageView();
		}
	}
}
