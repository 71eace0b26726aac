/*
 * Plays the startup logo sequence. Start fades in at once and plays the line logo clip, and
 * animStatus records which clip is running. EndLineLogo hands off to the voltage logo, which plays
 * the main clip with a random logo voice. EndVoltageLogo then loads the login scene. Skip reads
 * animStatus, so only the main clip can be fast-forwarded.
 */
using UnityEngine;

public class StartUnit : AttachUnitBehaviour {

	[SerializeField] Animation	StartAnimation;

	#region [animation status]
	enum AnimStatus
	{
		Standby = 0,
		L_Anim,		// line anim.
		V_Anim,		// voltage anim.
    }
	AnimStatus animStatus;
	#endregion // [animation status]
	
	#region [common]
	protected override void Start()
	{
		FadeController.FadeIn (0.0f);

		// The loading icon is switched off only while the base Start runs, then switched back on
		// for later loads.
		LoadingIconManager.I.SetLoadEnable( false );

		base.Start ();

		LoadingIconManager.I.SetLoadEnable( true );

		LocalNotificationManager.I.RemoveStaminaFillNotify ();

		StartLineLogo ();
	}

    public void Skip()
    {
        switch (animStatus)
        {
            // Neither Standby nor the line logo can be skipped.
            case AnimStatus.Standby:
                break;
            case AnimStatus.L_Anim:
                break;
            case AnimStatus.V_Anim:
                // animation time...
                if(0.0f <= StartAnimation["StartMain"].time && StartAnimation["StartMain"].time < 3.5f)
                {
                    StartAnimation["StartMain"].time = 3.5f;
                }
                else if(4.0f <= StartAnimation["StartMain"].time && StartAnimation["StartMain"].time < 7.5f)
                {
                    StartAnimation["StartMain"].time = 7.5f;
                }
                else if (8.0f <= StartAnimation["StartMain"].time && StartAnimation["StartMain"].time < 11.5f)
                {
                    StartAnimation["StartMain"].time = 11.5f;
                }
                break;
        }
    }

	#endregion // [common]

	#region [line logo(Animation)]

	public void StartLineLogo()
	{
		animStatus = AnimStatus.L_Anim;
		StartAnimation.Play ("StartMain_Line");
	}

	public void EndLineLogo()
	{
		StartVoltageLogo ();
	}

	#endregion // [line logo(Animation)]

	#region [voltage logo(Animation)]

	public void StartVoltageLogo()
	{
		animStatus = AnimStatus.V_Anim;
		StartAnimation.Play ("StartMain");

		// Voice files are looked up under the app's persistent data path.
		string load_directory = Application.persistentDataPath + "/assets/sound/opening";
		VoiceManager.I.PlayRandomVoice( SoundConfig.GetLogoVoices(), load_directory );
	}

	public void EndVoltageLogo()
	{
		GameSceneController.loadScene (GameScene.EScene.SOLBENEXLogin, true);
	}

	#endregion // [voltage logo(Animation)]
}
