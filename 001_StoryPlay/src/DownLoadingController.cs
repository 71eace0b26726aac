/*
 * Runs the download loading screen. It shows one of two loading UIs picked at random and feeds it
 * the download unit's progress. When loading completes it switches to a tap-to-continue state,
 * where a click plays a sound and fades out to My Page. Update steps through the sub-tasks in
 * order, and the last two states only wait for that click.
 */
using UnityEngine;

public class DownLoadingController : SceneController
{
    //-------------------------------------------------------------------------
    // Member Fields
    //-------------------------------------------------------------------------
    
    private enum ESubTask
    {
        ESubTaskLoadAsset,
        ESubTaskLoadAssetEnd,
        ESubTaskPreUpdate,
        ESubTaskUpdate,
        ESubTaskNextScene,

        ESubTaskNum,
    };

    private ESubTask                    eSubTask                = ESubTask.ESubTaskLoadAsset;

    public  GameScene.EScene			nextScene				= GameScene.EScene.Num;
	
	private LoadingHowToController		howToCtrl				= null;
	private LoadingManualController		manualCtrl				= null;
    public  DownloadUnit                loadUnit                = null;
    //-------------------------------------------------------------------------
    // Methods
    //-------------------------------------------------------------------------
    protected override void Start()
    {
		//たまに表示するUI切り替え
		if(Random.Range(0, 2) == 0)
		{
			// Random.Range with int arguments excludes the maximum, so 0 and 1 are each picked
			// about half the time. Only one of the two UI controllers is ever set.
			this.howToCtrl = LoadingUtility.ShowLoadingHowToUI();
			this.howToCtrl.clickCallBack += this.OnClickCallback;
		}
		else
		{
			this.manualCtrl = LoadingUtility.ShowLoadingManualUI();
			this.manualCtrl.clickCallBack += this.OnClickCallback;
		}
        loadUnit.SetDownloadGroup( 3 );
		ShowLoadingIconAnime();
        base.Start();
		
		FadeController.FadeIn(0f);
    }

    protected override void PreRequest( ApiRequest apiRequest )
    {
        // The download unit adds its requests to the shared API request, then adds its load
        // request.
        loadUnit.PreRequest( apiRequest );
        loadUnit.AddLoadRequest();
    }
    
    protected override void Update()
    {
        base.Update();

        switch( eSubTask )
        {
        case ESubTask.ESubTaskLoadAsset:
            SubTaskLoadAssetBundle();
            break;

        case ESubTask.ESubTaskLoadAssetEnd:
            SubTaskLoadAssetBundleEnd();
            break;

        case ESubTask.ESubTaskPreUpdate:
            SubTaskPreUpdate();
            break;

        case ESubTask.ESubTaskUpdate:
            break;

        case ESubTask.ESubTaskNextScene:
            break;
        }
    }
    
    private void SubTaskLoadAssetBundle()
    {
        // No bundle load happens in this step; it moves straight on to the progress wait.
        eSubTask    = ESubTask.ESubTaskLoadAssetEnd;
    }
    
     
    private void SubTaskLoadAssetBundleEnd()
    {
        // The ratio is expected to run from 0 to 1. Below 1 the UI is updated and the step waits.
        // At exactly 1 the UI shows 1 and the step advances. Above 1 it advances without a UI
        // update.
        if( loadUnit.GetLoadRatio() <= 1 )
        {
			if (this.howToCtrl != null) 
			{
				this.howToCtrl.SetLoadRatio( loadUnit.GetLoadRatio() );
			}
			if (this.manualCtrl != null) 
			{
				this.manualCtrl.SetLoadRatio( loadUnit.GetLoadRatio() );
			}

            if ( loadUnit.GetLoadRatio() < 1 ) {

                return;

            }
        }

        eSubTask = ESubTask.ESubTaskPreUpdate;
    }

    private void SubTaskPreUpdate()
    {
		ShowLoadingTapIconAnime();
        // Clicks are acted on only after this state is reached.
        eSubTask        = ESubTask.ESubTaskUpdate;
    }


    public void OnClickCallback()
    {
       
        if( eSubTask == ESubTask.ESubTaskUpdate )
        {
            SoundManager.I.PlaySound( SoundConfig.SE.seu02 );
			HideLoadingIconAnime();
            FadeController.FadeOutApplicationLoadLevel( GameScene.EScene.MyPage, 0.3f, true );
            // Deactivating this object stops its Update while the fade plays.
            gameObject.SetActive( false );
        }
		
    }


   
}
