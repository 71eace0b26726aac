// =====================================================================================
// イベントトップシーンコントローラー.
// =====================================================================================
public class EventTopController : SceneController
{
	/// <summary>
	/// Update runs these steps in order: fill the header, wait for the fade, wait for the header
	/// and footer animations, then stay in the last step doing nothing.
	/// </summary>
	private enum ESubTask
	{
		ESubTaskApiResult = 0,
		ESubTaskFadeIn,
		ESubTaskStartUIAnime,
		ESubTaskUpdate,
		ESubTaskNum,
	};

	/// <summary>
	/// Current step; each step method sets the next one when its wait is over.
	/// </summary>
	private ESubTask eSubTask = ESubTask.ESubTaskApiResult;
	
	// -------------------------------------------------------------------------------------
	// Start()
	// -------------------------------------------------------------------------------------
	protected override void Start()
	{
		// Resets to the first step before the base start logic runs.
		eSubTask = ESubTask.ESubTaskApiResult;
		base.Start();
	}

	// -------------------------------------------------------------------------------------
	// Update()
	// -------------------------------------------------------------------------------------
	protected override void Update()
	{
		// The base update runs before this scene's step each frame.
		base.Update();
		
		switch( eSubTask )
		{
		case ESubTask.ESubTaskApiResult:
			{
				SubTaskApiResult();
			}
			break;
			
		case ESubTask.ESubTaskFadeIn:
			{
				SubTaskFadeIn();
			}
			break;
			
		case ESubTask.ESubTaskStartUIAnime:
			{
				SubTaskStartUIAnime();
			}
			break;
			
		case ESubTask.ESubTaskUpdate:
			{
			}
			break;
		}
	}

	// -------------------------------------------------------------------------------------
	// SubTaskApiResult()
	// -------------------------------------------------------------------------------------
	private void SubTaskApiResult()
	{
		// These fixed values are written to the header as text, and the fade-in starts in the same
		// call. Both run only once, because the step advances immediately.
		string kUserName = "文字数テスト";
		int iGem  = 9999;
		int iCoin = 99999;

		Header objHeader = GetHeader();
		if( objHeader )
		{
			objHeader.SetUserName( kUserName );
			objHeader.SetUserJewel( iGem.ToString() );
			objHeader.SetUserCoin( iCoin.ToString() );
		}

		eSubTask = ESubTask.ESubTaskFadeIn;
		FadeController.FadeIn(0.3f);
	}
	
	// -------------------------------------------------------------------------------------
	// SubTaskFadeIn()
	// -------------------------------------------------------------------------------------
	private void SubTaskFadeIn()
	{
		// Checked every frame; the header and footer animations wait until the fade is over.
		if (FadeController.IsExecFade()) 
		{
			return;
		}

		StartHeaderAnime();
		StartFooterAnime();
					
		eSubTask = ESubTask.ESubTaskStartUIAnime;
	}

	// -------------------------------------------------------------------------------------
	// SubTaskStartUIAnime()
	// -------------------------------------------------------------------------------------
	private void SubTaskStartUIAnime()
	{
		// Once both bar animations finish, the header's news icon animation starts and the scene
		// settles in the idle step.
		if( IsExecHeaderAnime() || IsExecFooterAnime() ) 
		{
			return;
		}

		Header objHeader = GetHeader();
		if( objHeader )
		{
			objHeader.StartNewsIconAnime();
		}

		eSubTask = ESubTask.ESubTaskUpdate;
	}
}
