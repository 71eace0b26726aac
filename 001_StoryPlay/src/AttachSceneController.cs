/*
 * Places a row of unit prefabs under the UI root and lets them show their panels one at a time. It
 * also routes API responses back to the units that asked for them. Start can first load the
 * prefabs from asset bundles. It then instantiates them with spaced panel depths and shows the
 * first unit. Each destroyed unit calls back to show the next one. Units queue callbacks through
 * RegisterApiRequestUnitList. When a successful response arrives, matching callbacks run, every
 * unit gets one completion notice, and the queue is cleared. The first successful response also
 * triggers a fade-in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttachSceneController : SceneController {

	// FadeController
	[SerializeField]
	private bool enableFade = false;

    // ユニット情報
    [SerializeField]
    public GameObject[] unitPrefabs;
    /// <summary>
    /// When this is non-empty, Start replaces unitPrefabs with one prefab loaded from a bundle for
    /// each name here.
    /// </summary>
    public string[]         assetbundleUnitNames;
    /// <summary>
    /// Indexed like unitPrefabs. A slot stays null where the prefab was null.
    /// </summary>
    private AttachUnitBehaviour[] unitBehaviours;

    // Unitが横並びなので更に親で上書きする
    private GameObject uiRoot;

    // 除外期間終了の最終到達地点
    private int unitBehavioursIndex = 0;

    // Unit側の通信処理
    private List<UnitApiRequestItem> unitApiRequestItemList;
    /// <summary>
    /// One pending unit request: the owning unit, the API function name, the parameter object, and
    /// the callback to run when a matching response comes back.
    /// </summary>
    public class UnitApiRequestItem
    {
        public AttachUnitBehaviour  unit;
        public string               function;
        public object               paramSet;
        public System.Action<ApiRequest.Response>    responseAction;
        public UnitApiRequestItem( AttachUnitBehaviour unit, string function, object paramSet, System.Action<ApiRequest.Response> responseAction )
        {
            this.unit           = unit;
            this.function       = function;
            this.paramSet       = paramSet;
            this.responseAction = responseAction;
        }
    }
	
    // アセットバンドル情報
    private Dictionary<string, string> assetBundleUnitKeyMap;

	protected override void Awake()
	{
		// フェードコンポーネントの挿入
		GameObject prefab	= Resources.Load( "Prefab/Common/FadeController") as GameObject;
		// The common fade controller prefab is loaded from Resources and instantiated at the
		// origin before the base setup runs.
		Instantiate( prefab, Vector3.zero, Quaternion.identity );
		
		base.Awake();

        // The UI root is looked up by name. InstantiateUnit parents every unit under it.
        uiRoot              = GameObject.Find( "UI Root" );
        unitApiRequestItemList   = new List<UnitApiRequestItem>();
	}


	/// <summary>
	/// Because Start returns IEnumerator, Unity runs it as a coroutine. Bundle loading can
	/// therefore be awaited before units are built, and base.Start runs only after all of that.
	/// </summary>
	private IEnumerator Start()
    {
        if( assetbundleUnitNames != null && assetbundleUnitNames.Length > 0 )
        {
            yield return StartCoroutine( LoadAssetBundleUnits() );
        }


        InstantiateUnit();

        ShowNextUnit();

	    base.Start();
	}

    /// <summary>
    /// ユニットを生成します
    /// </summary>
    void InstantiateUnit()
    {
        // With no prefabs nothing is built and unitBehaviours stays null. Every other method
        // checks for that.
        if ( unitPrefabs == null || unitPrefabs.Length == 0 ) return;


        unitBehaviours  = new AttachUnitBehaviour[ unitPrefabs.Length ];
        for ( int i = 0; i < unitPrefabs.Length; i++ ) {

            if ( null == unitPrefabs[ i ] ) continue;

            GameObject gameObject  = (GameObject)Instantiate( unitPrefabs[ i ] );
            gameObject.name         = unitPrefabs[ i ].name;
            gameObject.transform.parent = uiRoot.transform;
            gameObject.transform.localScale = new Vector3( 1f, 1f, 1f);

            unitBehaviours[ i ] = gameObject.GetComponent< AttachUnitBehaviour >();
            // Each slot gets a depth base 100 higher than the one before: slot 0 gets 100 and slot
            // 2 gets 300. Later units therefore draw above earlier ones as long as their own panel
            // depths stay below 100.
            unitBehaviours[ i ].InitUnit( this, i * 100 + 100 );

        }
    }

    /// <summary>
    /// 次回実行ユニットを表示します
    /// </summary>
    public void ShowNextUnit()
    {
        // The index is taken and advanced before any checks, so each call uses up one slot even
        // when it returns early. Once past the end, further calls do nothing.
        int unitIndex       = unitBehavioursIndex;
        unitBehavioursIndex++;

        if ( unitBehaviours == null || unitBehaviours.Length == 0 || unitIndex >= unitBehaviours.Length ) return;

        if ( null == unitBehaviours[ unitIndex ] ) {

            // Null slots from missing prefabs are skipped by moving straight on to the next index.
            ShowNextUnit();

            return;
        }

        // OnExclusion activates that unit's panel. The unit calls ShowNextUnit again through
        // OffExclusion when it is destroyed, so units appear one after another.
        unitBehaviours[ unitIndex ].OnExclusion();
    }

    protected override IEnumerator OnResultReceived( ApiRequest.ReceiveEvent receive_event )
    {
        // The base handler runs to completion first, with each value it yields forwarded, before
        // any dispatch to units.
        IEnumerator it = base.OnResultReceived( receive_event );

        while( it.MoveNext() )
        {
            yield return it.Current;
        }
        
        if( !receive_event.Success )
        {
            // A failed receive returns here, before the queue is cleared, so queued items are kept
            // for the next response.
            yield break;
        }
        
        // Every response is checked against every queued item, so one response can fire several
        // callbacks. Items whose unit has been destroyed are skipped. A match needs both an equal
        // method name and params that pass the != check against paramSet.
        foreach( ApiRequest.Response response in receive_event )
        {
            foreach( UnitApiRequestItem item in unitApiRequestItemList )
            {
                if ( null == item.unit )
                {
                    continue;
                }
                if( response.method != item.function )
                {
                    continue;
                }
                if( response.@params != item.paramSet )
                {
                    continue;
                }
                
                item.responseAction( response );
            }
        }


        // 通信完了後に一回だけコールバック
        if( unitBehaviours != null )
        {
            // Units are notified only when at least one request was queued in this round.
            if (unitApiRequestItemList.Count > 0){
                foreach( AttachUnitBehaviour unit in unitBehaviours )
                {
                    if ( null == unit ) continue;
                    unit.OnAttachRequestCompleted();
                }
            }
        }
        unitApiRequestItemList.Clear();

        // The fade-in happens only on the first successful response, after which enableFade stays
        // true. If the serialized value is already true, no fade-in happens.
        if( enableFade == false )
		{
			FadeController.FadeIn( 0.3f );
			enableFade  = true;
		}
    }
    
    /// <summary>
    /// Called from AttachUnitBehaviour.AddPreRequest in the same step that adds the request itself.
    /// </summary>
    public void RegisterApiRequestUnitList( AttachUnitBehaviour unit, string function, object paramSet, System.Action<ApiRequest.Response> action )
    {
        unitApiRequestItemList.Add( new UnitApiRequestItem( unit, function, paramSet, action ) );
    }
    

    //------------------------------------
    //
    // Unit Behaviour
    //  Attach時のみ使用
    //
    //------------------------------------
    public struct SendUnitMessageData{
        public AttachUnitBehaviour callUnit;
        public object               param;
    }
    /// <summary>
    /// Broadcasts method_name through SendMessage to every unit, the caller included. The caller
    /// and the parameter are wrapped in SendUnitMessageData. Units without such a method are
    /// ignored.
    /// </summary>
    public void SendUnitMessage( AttachUnitBehaviour call_unit, string method_name, object send_param = null )
    {
        SendUnitMessageData Data = new SendUnitMessageData();        
        Data.callUnit   = call_unit;
        Data.param      = send_param;

        if ( unitBehaviours != null ) {

            foreach( AttachUnitBehaviour unit in unitBehaviours )
            {
                if ( null == unit ) continue;
                unit.SendMessage( method_name, Data, SendMessageOptions.DontRequireReceiver );
            }

        }

    }
    public IEnumerator CallUnitsMethodReloadRequest()
    {
        // The no-argument AddPreRequest is called before the units add theirs. Each unit's
        // ReloadRequest then adds to the shared apiRequest, and a single SendRequests call sends
        // them all together.
        apiRequest.AddPreRequest();
        
        if ( unitBehaviours != null ) {

            foreach( AttachUnitBehaviour unit in unitBehaviours )
            {
                if ( null == unit ) continue;
                unit.ReloadRequest( apiRequest );
            }

        }

        yield return StartCoroutine( apiRequest.SendRequests() );
    }

    //------------------------------------
    // アセットバンドルからアセットバンドルを読み込む
    // ・Unit
    //------------------------------------
    private IEnumerator LoadAssetBundleUnits()
    {
        int         version = 1;

        // No bundle load starts until Unity's cache system reports ready.
        while ( !Caching.ready ) {

            yield return null;
        }

        assetBundleUnitKeyMap   = new Dictionary<string, string>();

        if( assetbundleUnitNames != null )
        {
            foreach( string name in assetbundleUnitNames )
            {
                AssetBundle     bundleObject = null;
                // Each name's load is started here unless the bundle is already held, and only its
                // key is kept. The waiting happens in the loop below.
                string          bundleKey    = LoadUnit_AssetBundle( name, version, out bundleObject );
                // Dictionary.Add throws if a name is repeated in assetbundleUnitNames.
                assetBundleUnitKeyMap.Add( name, bundleKey );
            }
        }
        // Each key is waited on in turn, so the total wait is set by the slowest load.
        foreach( KeyValuePair<string, string> pair in assetBundleUnitKeyMap )
        {
            while ( !AssetManager.I.IsDone( pair.Value ) )
            {
                yield return null;
            }
        }


        int         unitCount   = 0;
        // unitPrefabs is replaced, so prefabs assigned in the inspector are dropped whenever
        // bundle names are set.
        unitPrefabs             = new GameObject[assetBundleUnitKeyMap.Count];
        foreach( KeyValuePair<string, string> pair in assetBundleUnitKeyMap )
        {
            AssetBundle     bundle = AssetManager.I.GetAssetBundle( pair.Value );
            string          path    = string.Format( "Unit/{0}/", pair.Key );
            // A null bundle gives a null prefab, which InstantiateUnit then skips.
            GameObject      obj     = LoadUnit_GameObjectFromAssetBundle( bundle, path, pair.Key, ".prefab" );

            unitPrefabs[ unitCount ]    = obj;
            unitCount++;
        }
    }
    private string LoadUnit_AssetBundle( string fileName, int version, out AssetBundle bundle )
    {
        // Placeholder {2} is the unit name and is used three times; {1} is the platform folder.
        // For name A this gives root/Unit/A/android/Unit_A_A.unity3d. The same layout builds both
        // the download URL and the local save path.
        string          format  = "{0}/Unit/{2}/{1}/Unit_{2}_{2}.unity3d";

		string          url     = string.Format( format, GameConfig.ASSET_BUNDLE_URL, "android", fileName );

        string          save    = string.Format( format, Application.persistentDataPath, "android", fileName );

        // The key is derived from the URL and version. A bundle already held is returned directly.
        // Otherwise a local-or-download load is started without waiting, the bundle stays null,
        // and the caller waits on the key.
        string          key     = AssetManager.CreateKey( url, version );
        bundle                  = AssetManager.I.GetAssetBundle( key );
        if( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( save, url, version, key, "UnitSelectKey_" + fileName, DownloadErrorPopupManager.BootType.None ) );
        }

        return key;
    }
    private GameObject LoadUnit_GameObjectFromAssetBundle( AssetBundle bundle, string filePath, string fileName, string fileExt )
    {
        if( bundle != null && fileName != null )
        {
            // The bundle's main asset is returned as the unit prefab.
            GameObject  loadObject  = (GameObject)bundle.mainAsset;

            return loadObject;
        }

        return null;
    }


    void OnDestroy()
    {
        if ( unitBehaviours != null ) {
            for ( int i = 0; i < unitBehaviours.Length; i++ ) {

                if ( null == unitBehaviours[ i ] ) continue;
                // Destroying a unit component runs its OnDestroy, which calls ShowNextUnit on this
                // controller.
                DestroyImmediate( unitBehaviours[ i ] );
                unitBehaviours[ i ] = null;
            }
        }

        Resources.UnloadUnusedAssets();
    }
    //------------------------------------
}
