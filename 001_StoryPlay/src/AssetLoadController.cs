/*
 * Downloads a fixed list of four asset bundles, shows the loading percentage in a label, and
 * reveals a push button once every bundle has finished. Update drives a small state machine. The
 * first enabled frame starts one loader coroutine per bundle. Later frames count the finished
 * loaders and refresh the label. The end state does nothing further. OnResultReceived enables the
 * units from the base class and this controller after a successful response, which is what lets
 * Update begin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//=============================================================================
// Controller : AssetLoad
//-----------------------------------------------------------------------------
public class AssetLoadController : SceneController
{

    //-------------------------------------------------------------------------
    // Member Fields
    //-------------------------------------------------------------------------
    private enum ESubTask
    {
        ESubTaskApiResult,
        ESubTaskUpdate,
        ESubTaskEnd,

        ESubTaskNum,
    };

    /// <summary>
    /// The sub-task only moves forward, from ApiResult to Update to End. Start resets it to
    /// ApiResult.
    /// </summary>
    private ESubTask                    eSubTask            = ESubTask.ESubTaskApiResult;
    private List< AssetBundleLoader >   loader              = null;

    public GameObject                   loadLabelObject     = null;
    private UILabel                     uiloadLabel         = null;
    
    public GameObject                   pushButton          = null;


    /// <summary>
    /// loadCount holds the number of bundles requested and loadCurrent the number finished. Both
    /// are floats so the percentage is not computed by integer division.
    /// </summary>
    private float                       loadCount           = 0.0f;
    private float                       loadCurrent         = 0.0f;


    //-------------------------------------------------------------------------
    // Methods
    //-------------------------------------------------------------------------  
    protected override void Start()
    {
        eSubTask    = ESubTask.ESubTaskApiResult;
        // The button stays hidden until every bundle has loaded. SubTaskUpdate turns it on.
        GameUtility.SetActive( pushButton, false );
        uiloadLabel = GameUtility.GetComponent<UILabel>( loadLabelObject );
                
        loadCount   = 0.0f;
        loadCurrent = 0.0f;

        base.Start();
    }



    protected override void Update()
    {
        base.Update();

        // The sub-tasks are skipped while this component is disabled, including when base.Update
        // has just disabled it.
        if( enabled == false )
        {
            return;
        }


        switch( eSubTask )
        {
        case ESubTask.ESubTaskApiResult:
            SubTaskApiResult();
            break;
            
        case ESubTask.ESubTaskUpdate:
            SubTaskUpdate();
            break;

        case ESubTask.ESubTaskEnd:
            break;
        }

    }



    protected override IEnumerator OnResultReceived(ApiRequest.ReceiveEvent e)
    {


        if( e.Success ) 
        {
            try
            {

            } catch( KeyNotFoundException ex )
            {
                Debug.Log( ex.StackTrace );
            }
        
            // On success every unit and this controller are enabled, so Update starts running the
            // sub-tasks.
            foreach( UnitBehaviour unit in units )
            {
                unit.enabled    = true;
            }

            enabled = true;
        } 
        else 
        {
            Debug.LogError( e.ErrorText );
        }
        yield break;
    }


    
    private void SubTaskApiResult()
    {
        // アセットバンドルリスト
        string[]    assetBundleList =
        {
            "gacha.unity3d",
            "shop.unity3d",
            "mypage.unity3d",
            "battle.unity3d"
        };
        
        
        int         assetMax        = assetBundleList.Length;
        loader  = new List< AssetBundleLoader >();

        loadCount   = (float)assetMax;
        loadCurrent = 0.0f;


        // ロード
        for( int i = 0; i < assetMax; ++i )
        {
            AssetBundleLoader   initLoader  = new AssetBundleLoader();
            loader.Add( initLoader );

            // Each loader runs as its own coroutine on this component, so all four downloads
            // proceed at the same time. The URL is the configured bundle base URL with the file
            // name appended, loaded as version 1.
            StartCoroutine( initLoader.LoadAssetBundle( GameConfig.ASSET_BUNDLE_URL + assetBundleList[i], 1 ) );
        }
        
        
        // The state switches right away and progress is polled from the next frame on. The loads
        // have only been started at this point.
        eSubTask    = ESubTask.ESubTaskUpdate;        
    }


    private void SubTaskUpdate()
    {
        int     result      = 0;
        int     loaderMax   = loader.Count;
        // Finished loaders are recounted every frame instead of being added to a running total, so
        // a loader that stays done is never counted twice.
        for( int i = 0; i < loaderMax; ++i )
        {
            if( loader[i].IsDone() == true )
            {
                ++result;
            }
        }

        
        // 読み込んだセット数
        loadCurrent = (float)result;

        // Example: 3 of 4 done gives 3/4*100 = 75, shown as "75%". The int cast truncates, so 1 of
        // 3 shows "33%".
        int     rate        = (int)( ( loadCurrent / loadCount ) * 100 );
        uiloadLabel.text    = rate.ToString() + "%";

        // Once every loader reports done, the button appears and polling stops.
        if( loadCurrent >= loadCount )
        {
            GameUtility.SetActive( pushButton, true );

            eSubTask        = ESubTask.ESubTaskEnd;
        }
    }
        
}
