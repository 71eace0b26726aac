/*
 * Maps character ids, file names and versions to asset bundle locations, and starts loads through
 * the shared AssetManager. Each Load method builds a remote URL from GameConfig.ASSET_BUNDLE_URL
 * and, in most cases, a local file path under Application.persistentDataPath with the same
 * relative layout. It turns the URL and version into a search key with AssetManager.CreateKey and
 * returns the bundle at once if AssetManager already has it. Otherwise it starts
 * AssetManager.I.LoadAssetBundleFromLocal as a coroutine on this component and returns the key, so
 * callers poll IsDone and then fetch the bundle through GetAssetBundle. The component sits on one
 * named GameObject that GetAssetUtility finds or creates.
 */
using UnityEngine;

public class AssetUtility : MonoBehaviour
{
    /// <summary>
    /// このクラスのインスタンスを登録しておくオブジェクトの名前
    /// </summary>
    private const string ASSET_UTILITY_INSTANCE_NAME = "AssetUtility";

    /// <summary>
    /// Project-relative root that the CreateExternalSource path builders put in front of their
    /// paths. Unlike the download paths, it has no "1" segment and no platform folder.
    /// </summary>
    private const string EXTERNAL_SOURCE_PATH = "Assets/External/source";

    /// <summary>
    /// Looks the holder up by name only. GameObject.Find skips inactive objects, so a deactivated
    /// holder is not found here.
    /// </summary>
    public static GameObject FindInstance()
    {
        return GameObject.Find( ASSET_UTILITY_INSTANCE_NAME );
    }

    /// <summary>
    /// Creates the holder the first time it is needed, so callers can reach the instance methods
    /// without placing it in a scene beforehand.
    /// </summary>
    public static AssetUtility GetAssetUtility()
    {
        GameObject gameObject = FindInstance();
        // Null means no active object has that name. If the holder exists but is inactive, a
        // second object with the same name is created.
        if ( gameObject == null )
        {
            gameObject = new GameObject( ASSET_UTILITY_INSTANCE_NAME );

            // AssetManagerの実処理を受け持つコンポーネントを追加
            gameObject.AddComponent<AssetUtility>();
        }

        // Nothing adds the component to an object found by name. If an object with that name
        // exists but has no AssetUtility, the result is null.
        return gameObject.GetComponent<AssetUtility>();
    }

    /// <summary>
    /// データ作成ディレクトリのUI
    /// </summary>
    public static string CreateExternalSourceUIPath()
    {
        // Returns a path that ends in a slash, "Assets/External/source/ui/", so callers append a
        // file name directly.
        return string.Format( "{0}/ui/", EXTERNAL_SOURCE_PATH );
    }
    /// <summary>
    /// データ作成ディレクトリのUILoading用
    /// </summary>
    public static string CreateExternalSourceUILoadingPath()
    {
        return string.Format( "{0}/resource/loading/", EXTERNAL_SOURCE_PATH );
    }

    /// <summary>
    /// D3 pads the id to at least three digits. Id 5 gives
    /// ".../resource/loading/manual/character005/", while 1234 stays "character1234" because the
    /// format never truncates.
    /// </summary>
    public static string CreateExternalSourceUILoadingManualPath( int characterId )
    {
        return string.Format( "{0}/resource/loading/manual/character{1:D3}/", EXTERNAL_SOURCE_PATH, characterId );
    }

    /// <summary>
    /// Returns the remote location of any file in a character's folder. resourcePath is appended as
    /// given, so it must include its own extension.
    /// </summary>
    public static string GetCharacterUrl( int characterId, string resourcePath )
    {
        // ASSET_BUNDLE_URL is joined to the next segment with no separator, so any slash must
        // already end the configured base. The segments "1" and "android" are fixed, and every URL
        // this class builds contains both.
        return string.Format( "{0}{1}/character/character{2:D3}/{3}/{4}", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", resourcePath );
    }
    public static string GetCharacterPath( int characterId, string resourcePath )
    {
        // Uses the same relative layout as GetCharacterUrl, but under
        // persistentDataPath/assets/assetbundle. For character 12 and "a.unity3d", both results
        // end in "1/character/character012/android/a.unity3d".
        return string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/{4}", Application.persistentDataPath, 1, characterId, "android", resourcePath );
    }
    /// <summary>
    /// Editor-side source folder for one character, for example
    /// "Assets/External/source/character/character012/" for id 12.
    /// </summary>
    public static string CreateExternalSourceCharacterPath( int characterId )
    {
        return string.Format( "{0}/character/character{1:D3}/", EXTERNAL_SOURCE_PATH, characterId );
    }

    /// <summary>
    /// TestModoki
    /// </summary>
    public string LoadBaseCharacterConfig( int characterId, string fileName, int version, out AssetBundle bundle )
    {
        // ".unity3d" is appended here, so callers pass fileName without an extension. For id 3 and
        // "base", the file is character003/android/base.unity3d.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/{4}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", fileName );
        // Local path under persistentDataPath with the same relative part as the URL. It is passed
        // to LoadAssetBundleFromLocal as the first argument.
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/{4}.unity3d", Application.persistentDataPath, 1, characterId, "android", fileName );
        // The search key comes from the URL and the version, not from the local path. This key is
        // what IsDone, GetAssetBundle and the unload methods expect from callers.
        string searchKey = AssetManager.CreateKey( url, version );

        // A non-null result means AssetManager already holds a bundle for this key, and the out
        // parameter hands it back immediately.
        bundle = GetAssetBundle( searchKey );

        // Only a miss starts a load. Each call made while the bundle is still absent starts
        // another coroutine, so the caller waits by polling IsDone with the returned key.
        if ( bundle == null )
        {
            // The coroutine runs on this component, so it stops if the holder GameObject is
            // destroyed or deactivated. The label string and BootType.None are forwarded
            // unchanged; other loaders use different labels, and some pass BootType.TopType.
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_config_key", DownloadErrorPopupManager.BootType.None ) );
        }

        // The key is returned whether or not a bundle was found. On a miss, the caller gets a null
        // bundle plus the key to wait on.
        return searchKey;
    }

    /// <summary>
    /// CustomModoki読み込み
    /// </summary>
    public string LoadCustomCharacterConfig( int characterId, string customName, int version, out AssetBundle bundle )
    {
        // Same steps as LoadBaseCharacterConfig, including the "character_config_key" label. Only
        // the file name changes, taken from customName.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/{4}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", customName );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/{4}.unity3d", Application.persistentDataPath, 1, characterId, "android", customName );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_config_key", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
    /// <summary>
    /// ModelのtelとzipJson
    /// </summary>
    public string LoadCharacterModel( int characterId, string modelName, int version, out AssetBundle bundle )
    {
        // Same URL, path and key steps as the config loaders, with modelName as the file. The load
        // is labelled "character_model_key".
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/{4}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", modelName );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/{4}.unity3d", Application.persistentDataPath, 1, characterId, "android", modelName );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_model_key", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
    /// <summary>
    /// Modelの差分で持ってる
    /// </summary>
    public string LoadCharacterModelTexture( int characterId, string textureName, int version, out AssetBundle bundle )
    {
        // Same layout with textureName as the file, labelled "character_model_texture_key".
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/{4}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", textureName );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/{4}.unity3d", Application.persistentDataPath, 1, characterId, "android", textureName );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_model_texture_key", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
    /// <summary>
    /// motionパラメータ
    /// </summary>
    public string LoadCharacterMotion( int characterId, string motionName, int version, out AssetBundle bundle )
    {
        // The file name joins the padded id and motionName. Id 12 and "walk" give
        // character012_walk.unity3d in both the URL and the local path.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{4:D3}_{5}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", characterId, motionName );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{4:D3}_{5}.unity3d", Application.persistentDataPath, 1, characterId, "android", characterId, motionName );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_motion_key", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }

    /// <summary>
    /// モーションパラメータ読み込み
    /// </summary>
    public string LoadCustomCharacterMotion( int characterId, string motionName, int version, out AssetBundle bundle )
    {
        // Unlike LoadCharacterMotion, motionName is the whole file name with no "character{id}_"
        // prefix, so "walk" gives walk.unity3d. Both methods use the "character_motion_key" label.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/{4}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", motionName );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/{4}.unity3d", Application.persistentDataPath, 1, characterId, "android", motionName );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_motion_key", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
    /// <summary>
    /// physicsパラメータ
    /// </summary>
    public string LoadCharacterPhysics( int characterId, string physicsName, int version, out AssetBundle bundle )
    {
        // Same pattern with physicsName as the file, labelled "character_physics_key".
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/{4}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", physicsName );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/{4}.unity3d", Application.persistentDataPath, 1, characterId, "android", physicsName );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_physics_key", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
    /// <summary>
    /// TestModoki
    /// </summary>
    public string LoadSelectCharacterImageUI( int characterId, int version, out AssetBundle bundle )
    {
        // Format item {2} appears twice, so the id fills both the folder and the file name. Id 12
        // gives character012/android/characterImage012.unity3d. This loader passes
        // BootType.TopType.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/characterImage{2:D3}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/characterImage{2:D3}.unity3d", Application.persistentDataPath, 1, characterId, "android" );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_ui_key", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }
    public string LoadSelectCharacterWindowUI( int characterId, int version, out AssetBundle bundle )
    {
        // Same as the image loader, but the file is characterWindow{id}.unity3d, for example
        // characterWindow012.unity3d.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/characterWindow{2:D3}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/characterWindow{2:D3}.unity3d", Application.persistentDataPath, 1, characterId, "android" );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_ui_key", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }

    public string LoadSelectCharacterDetailUI( int characterId, int version, out AssetBundle bundle )
    {
        // Same again with characterDetail{id}.unity3d. It shares the "character_ui_key" label and
        // BootType.TopType.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/characterDetail{2:D3}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/characterDetail{2:D3}.unity3d", Application.persistentDataPath, 1, characterId, "android" );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_ui_key", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }
    public string LoadSelectCharacterStillUI( int characterId, int stageId, int version, out AssetBundle bundle )
    {
        // stageId is also padded to three digits, so id 12 and stage 3 give
        // character012_003_ui_select_hightlight_still.unity3d. Unlike the other select-screen
        // loaders, both still-image loaders pass BootType.None.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{2:D3}_{4:D3}_ui_select_hightlight_still.unity3d",
			GameConfig.ASSET_BUNDLE_URL,
			1,
			characterId,
			"android",
			stageId );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{2:D3}_{4:D3}_ui_select_hightlight_still.unity3d",
			Application.persistentDataPath,
			1,
			characterId,
			"android",
			stageId );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_ui_key", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
	
    public string LoadSelectCharacterClearStillUI( int characterId, int stageId, int version, out AssetBundle bundle )
    {
        // Same shape as the highlight still, but with "_ui_select_clear_still". Id 12 and stage 3
        // give character012_003_ui_select_clear_still.unity3d.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{2:D3}_{4:D3}_ui_select_clear_still.unity3d",
			GameConfig.ASSET_BUNDLE_URL,
			1,
			characterId,
			"android",
			stageId );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{2:D3}_{4:D3}_ui_select_clear_still.unity3d",
			Application.persistentDataPath,
			1,
			characterId,
			"android",
			stageId );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_ui_key", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
	
    public string LoadSelectCharacterAnimeScript(int version, out AssetBundle bundle )
    {
        // Not tied to a character: the path is
        // resource/characterselect/android/animescript.unity3d. One bundle and one key per version
        // serve every character.
        string url = string.Format( "{0}{1}/resource/characterselect/{2}/animescript.unity3d",
			GameConfig.ASSET_BUNDLE_URL,
			1,
			"android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/resource/characterselect/{2}/animescript.unity3d",
			Application.persistentDataPath,
			1,
			"android");
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "character_ui_key", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }
	
    public string LoadHeaderCharacterUI( int characterId, int version, out AssetBundle bundle )
    {
        // Per-character bundle character{id}_ui_headericon.unity3d, labelled "ui_header" and
        // started with BootType.None.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{2:D3}_ui_headericon.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{2:D3}_ui_headericon.unity3d", Application.persistentDataPath, 1, characterId, "android");
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "ui_header", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
    public string LoadLoadingIconCharacterUI( int characterId, int version, out AssetBundle bundle )
    {
        // Same naming scheme as the header icon, with the suffix "_ui_loadingicon" and
        // BootType.None.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{2:D3}_ui_loadingicon.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{2:D3}_ui_loadingicon.unity3d", Application.persistentDataPath, 1, characterId, "android" );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "ui_loadingicon", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
    public string LoadAlbumCharacterUI( int characterId, int version, out AssetBundle bundle )
    {
        // Suffix "_ui_album", labelled "ui_album" and started with BootType.TopType.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{2:D3}_ui_album.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{2:D3}_ui_album.unity3d", Application.persistentDataPath, 1, characterId, "android" );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "ui_album", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }
    public string LoadDiagnosisCharacterUI( int characterId, int version, out AssetBundle bundle )
    {
        // Suffix "_ui_diagnosis", labelled "ui_diagnosis" with BootType.TopType.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{2:D3}_ui_diagnosis.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{2:D3}_ui_diagnosis.unity3d", Application.persistentDataPath, 1, characterId, "android" );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "ui_diagnosis", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }
    public string LoadStoryLoadMapUI( int characterId, int version, string itemCategory, out AssetBundle bundle )
    {
        // itemCategory is appended right after "storyloadmap" with no separator. An empty string
        // gives character012_ui_storyloadmap.unity3d and "2" gives
        // character012_ui_storyloadmap2.unity3d, so each category has its own URL and key.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{2:D3}_ui_storyloadmap{4}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", itemCategory );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{2:D3}_ui_storyloadmap{4}.unity3d", Application.persistentDataPath, 1, characterId, "android", itemCategory );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "ui_storyloadmap", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }
    public string LoadLoadingHowToUI( string howtoId, string fileName, int version, out AssetBundle bundle )
    {
        // No ".unity3d" is added and no character folder is used, so fileName must be the full
        // file name under resource/loading/howto/android/.
        string url = string.Format( "{0}{1}/resource/loading/howto/{2}/{3}", GameConfig.ASSET_BUNDLE_URL, 1, "android", fileName );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            // No local path is built here. howtoId goes in the first argument, where the other
            // loaders pass the persistentDataPath file path.
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( howtoId, url, version, searchKey, "ui_loading_howto", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
	
    public string LoadLoadingManualUI( int characterId, string manualId, string fileName, int version, out AssetBundle bundle )
    {
        // The id folder comes before the platform folder, and fileName is appended as given. Id 12
        // gives resource/loading/manual/character012/android/ followed by fileName.
        string url = string.Format( "{0}{1}/resource/loading/manual/character{2:D3}/{3}/{4}", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", fileName );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            // As with the how-to loader, manualId goes in the first argument, where other loaders
            // pass a local file path.
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( manualId, url, version, searchKey, "ui_loading_manual", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
	
    public string LoadLoadingManualCharacterUI( int characterId, int version, out AssetBundle bundle )
    {
        // Per-character bundle character{id}_ui_loadingmanual.unity3d. The load carries the
        // "ui_loadingicon" label, the same one LoadLoadingIconCharacterUI passes.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{2:D3}_ui_loadingmanual.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{2:D3}_ui_loadingmanual.unity3d", Application.persistentDataPath, 1, characterId, "android" );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "ui_loadingicon", DownloadErrorPopupManager.BootType.None ) );
        }

        return searchKey;
    }
    public string LoadHouseBoardCharacterUI( int characterId, int version, out AssetBundle bundle )
    {
        // Suffix "_ui_messageboardicon", labelled "ui_messageboardicon" with BootType.TopType.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{2:D3}_ui_messageboardicon.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{2:D3}_ui_messageboardicon.unity3d", Application.persistentDataPath, 1, characterId, "android" );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "ui_messageboardicon", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }
    public string LoadDevilChatUI( int characterId, int version, out AssetBundle bundle )
    {
        // Suffix "_ui_chat", labelled "ui_chat" with BootType.TopType.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/character{2:D3}_ui_chat.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android" );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/character{2:D3}_ui_chat.unity3d", Application.persistentDataPath, 1, characterId, "android" );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "ui_chat", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }

    public string LoadDanceCharacter( int characterId, string fileName, int version, out AssetBundle bundle )
    {
        // Same layout as the character config loaders, with fileName given without an extension.
        // The load is forwarded with the "ui_chat" label and BootType.TopType.
        string url = string.Format( "{0}{1}/character/character{2:D3}/{3}/{4}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, characterId, "android", fileName );
        string key = string.Format( "{0}/assets/assetbundle/{1}/character/character{2:D3}/{3}/{4}.unity3d", Application.persistentDataPath, 1, characterId, "android", fileName );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "ui_chat", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }

    public string LoadDanceBackground( string fileName, int version, out AssetBundle bundle )
    {
        // Shared background under resource/dance/android/, not in a character folder, so the key
        // depends only on fileName and version.
        string url = string.Format( "{0}{1}/resource/dance/{2}/{3}.unity3d", GameConfig.ASSET_BUNDLE_URL, 1, "android", fileName );
        string key = string.Format( "{0}/assets/assetbundle/{1}/resource/dance/{2}/{3}.unity3d", Application.persistentDataPath, 1, "android", fileName );
        string searchKey = AssetManager.CreateKey( url, version );

        bundle = GetAssetBundle( searchKey );

        if ( bundle == null )
        {
            StartCoroutine( AssetManager.I.LoadAssetBundleFromLocal( key, url, version, searchKey, "ui_chat", DownloadErrorPopupManager.BootType.TopType ) );
        }

        return searchKey;
    }
    /// <summary>
    /// Checks load state using the key returned from a Load method. The loaders above never block,
    /// so this is how callers learn the coroutine has finished.
    /// </summary>
    public bool IsDone( string key )
    {
        return AssetManager.I.IsDone( key );
    }

    /// <summary>
    /// Each Load method calls this first with its search key. It is also the fetch step once IsDone
    /// returns true.
    /// </summary>
    public AssetBundle GetAssetBundle( string key )
    {
        return AssetManager.I.GetAssetBundle( key );
    }

    /// <summary>
    /// Passes a search key to AssetManager.FindAssetBundle, which is a separate lookup from
    /// GetAssetBundle.
    /// </summary>
    public AssetBundle FindAssetBundle( string searchKey )
    {
        return AssetManager.I.FindAssetBundle( searchKey );
    }

    /// <summary>
    /// bAllObject defaults to false, so a call with only a key forwards false to AssetManager.
    /// </summary>
    public void UnloadAssetBundle( string key, bool bAllObject = false )
    {
        AssetManager.I.UnloadAssetBundle( key, bAllObject );
    }

    /// <summary>
    /// Forwards to AssetManager.UnloadAssetBundleAll. Unlike UnloadAssetBundle, bAllObject has no
    /// default here and must always be given.
    /// </summary>
    public void UnloadAssetBundleAll( bool bAllObject )
    {
        AssetManager.I.UnloadAssetBundleAll( bAllObject );
    }

    /// <summary>
    /// Counterpart of FindAssetBundle for unloading. It takes a search key, and bAllObject must be
    /// given explicitly.
    /// </summary>
    public void FindUnloadAssetBundle( string searchKey, bool bAllObject )
    {
        AssetManager.I.FindUnloadAssetBundle( searchKey, bAllObject );
    }
}
