/*
 * Starts a story from the debug menu: on submit it stores story playback settings as JSON under
 * the Story key, taking the scenario ID from the input field and the player's names, then fades
 * out to the Story scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Util;

/// <summary>
/// デバッグ用スクリプトテスト表示
/// </summary>
public class DebugScriptTestMenu : MonoBehaviour
{
	public UIInput uiInput;

	/// <summary>
	/// 入力用
	/// </summary>
	public void OnSubmit()
	{
		// ストーリー再生データの保存
		Dictionary< string, object > dic = new Dictionary<string, object>();
		dic[ "vid" ] = "0";
		dic[ "story_type" ] = "3";
		dic[ "scenario_id" ] = uiInput.value;
		dic[ "sheet_number" ] = 1;
		dic[ "first_name" ] = UserManager.I.Me.FirstName;
		dic[ "last_name" ] = UserManager.I.Me.LastName;
		dic[ "return_view_name" ] = "Debug";
		string jsonData = MiniJson.Serialize( dic );
		PermanentMemory.Singleton().Set( "Story", jsonData );

		// ストーリー画面へ
		FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.Story, 0.3f, true );
	}
}
