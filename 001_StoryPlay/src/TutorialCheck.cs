/*
 * After its request completes, starts the tutorial engine if no instance exists, then gives it
 * this component's script name.
 */
using UnityEngine;

#pragma warning disable 0114
public class TutorialCheck : UnitBehaviour {
	public string script;

    public override void OnRequestCompleted()
    {
        base.OnRequestCompleted();
        if (!TutorialEngine.I)
        {
            TutorialEngine.BootTutorial();
        }
        TutorialEngine.I.SetScript(script);
    }
}
#pragma warning restore 0114
