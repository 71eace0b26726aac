/*
 * On start, ends the current forced script. If the controller is ON it ends the script itself; if
 * OFF, the current script is marked End and the controller is set back to ON. It also clears the
 * StoryLoad memory, then fades to the GameScene whose enum name matches ReturnSceneName, loading
 * nothing if none matches.
 */
using UnityEngine;
using System;

public class ForceScriptEnd : MonoBehaviour
{
	void Start ()
	{
		var active = GameObject.Find ("ForceScriptController").GetComponent<ForceScriptController> ();
		PermanentMemory.Singleton().Clear("StoryLoad");
		switch(active.active){
		case ForceScriptController.Active.ON:
			active.EndScript();
			break;
		case ForceScriptController.Active.OFF:
			var script = ForceScriptManager.I.Current;
			script.status = ForceScript.EState.End;
			active.active = ForceScriptController.Active.ON;
			break;
		}
		foreach (GameScene.EScene scene in Enum.GetValues(typeof(GameScene.EScene)))
		{
			if (ForceScriptManager.I.ReturnSceneName == scene.ToString()) {
				FadeController.FadeOutApplicationLoadLevel (scene, 0.3f, true);
				break;
			}
		}
	}
}
