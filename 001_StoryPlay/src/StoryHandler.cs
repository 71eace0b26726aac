/*
 * Drives one story scene from configuration to exit. Start builds the loaders, players and
 * dialogs, and a coroutine then applies configuration JSON from PermanentMemory, falling back to a
 * default config after five seconds. While Player.Status is None, Update keeps calling
 * TryStartStory, which finds the scenario bytes in Resources, in a cache file, through the story
 * resource, or by download. OnStartStory then fetches voice, background motion and Live2D files
 * while moving the loading bar, and draws the first unit. During play, Update, OnPress and
 * OnReceiveMessage step through units by skip, auto or manual mode, and AssignStoryUnits pushes
 * each unit's content to its player. Finish runs once per config: Unload deletes this story's
 * downloads, and GotoAnotherScene stores the config as JSON and loads the next scene.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StoryPlay;

////////////////////////////////////////////////////////////////////
////////////////////////////////////////////////////////////////////
/**
 * The stories is handled by ただのAsset
 */
public class StoryHandler : MonoBehaviour
{
    /// <summary>
    /// Records what the current scenario created so Unload can remove it: the id used to delete its
    /// voices, the cached .bytes path read from disk, and the motion files that OnStartStory
    /// downloaded.
    /// </summary>
    struct DeleteInfo
    {
        public string scenarioId;
        public string scenarioFile;
        public List<string> criManas;
    }
    /// <summary>
    /// scenarioFile is set only when the story was read from the cache directory, and criManas
    /// lists only files that did not exist before this story.
    /// </summary>
    private DeleteInfo deleteInfo;

    /// <summary>
    /// Number of milliseconds that TryStartStory blocks the main thread on each frame while the
    /// config still lacks a required id.
    /// </summary>
    private const int ONE_FRAME_MSEC = 66;

    /**
     * File/Asset name identifier
     */
    private const string BG_LOADING_NAME = "bg_loading";

    /**
     * My scene name
     */
    private const string MY_SCENE = "Story";
    
    /**
     * The scene identifier who goes to finally
     */
    private const string LOADER_SCENE = "StoryLoad";
    
    /**
     * Ratio about loading proceed (当てずっぽ)
     */
    private const float LOAD_SCRIPT_RATIO = 0.25f;
    /// <summary>
    /// The loading bar is split into four bands of width 0.25: script 0–0.25, voice 0.25–0.5,
    /// motion files 0.5–0.75, and Live2D 0.75–1.0. LOAD_SCRIPT_RATIO also serves as the band width
    /// in OnStartStory.
    /// </summary>
    private const float LOAD_VOICE_RATIO  = 0.50f;
    private const float LOAD_MOVIE_RATIO  = 0.75f;

    /**
     * Logger
     */
    private   Log            _Log            = Log.Singleton();

    /**
     * Locations for searching story
     */
    //!< The searching directory for story ( スコープがよく分からず `private` )
    private string SEARCH_STORY_DIRECTORY;
    /// <summary>
    /// TryStartStory appends scenarioId + ".bytes" to this base when the scenario cannot be found
    /// locally.
    /// </summary>
    private string DOWNLOAD_STORY_URL {
        get {
            return GameConfig.APP_CDN_URL + "assets/";
        }
    }

    /**
     * Singleton instance
     */
    private static StoryHandler _Instance = null;

    /**
     * Configuration
     */
    public StoryPlay.Player Player { get; private set; }
    /// <summary>
    /// Stays null until the first AssignConfig. Update, OnGUI and OnPress do nothing while it is
    /// null, and once created the same instance is reused and reparsed for every later config.
    /// </summary>
    private StoryPlay.Config _Config = null;

    /**
     * Resource manager
     */
    private TextureManager   _TextureManager = TextureManager.Singleton();

    /// <summary>
    /// Both are created in Start and receive the config in AssignConfig. _MovieDownload is shared
    /// with the MoviePlayer component.
    /// </summary>
    private StoryPlay.StoryResource _StoryDownload = null;
    private StoryPlay.MovieResource _MovieDownload = null;

    private string _Extension = "*.mp4";

    /// <summary>
    /// Reads Player.History, so it is only usable after Start has created Player.
    /// </summary>
    public List<string> PlayerHistory {
        get {
            return Player.History;
        }
    }

    /**
     * Story information
     */
    private StoryPlay.StoryBody _Story = null;

    /**
     * Audio players
     */
    public  AudioPlayer AudioPlayerBgm;
    /// <summary>
    /// AssignStoryArticleSound sends sound index 0 to Bgm, 1 to Se and 2 to Voice. The voice
    /// player's audio also feeds both Live2D players, and Update blinks SpriteVoiceIcon while it
    /// plays.
    /// </summary>
    public  AudioPlayer AudioPlayerSe;
    public  AudioPlayer AudioPlayerVoice;
    public UISprite SpriteVoiceIcon;

    
    /**
     * Movie player
     */
    private MoviePlayer _MoviePlayer;
    
    /**
     * Animation player
     */
    public BackgroundMotionPlayer MotionPlayerFront;
    /// <summary>
    /// AssignStoryArticleBGMotion sends motion index 1 to the front player and index 0 to the back
    /// player.
    /// </summary>
    public BackgroundMotionPlayer MotionPlayerBack;
    
    /**
     * Live2D character player
     */
    public Live2DPlayer Live2DPlayerLeft;
    /// <summary>
    /// Slot 0 of Player.Live2DModels goes to the left player and slot 1 to the right.
    /// </summary>
    public Live2DPlayer Live2DPlayerRight;

    /**
     * Message receiver
     */
    public DialogMessage.Progress Progress;
    /// <summary>
    /// Start sets fresh instances, and OnReceiveMessage replaces Progress and Setting with whatever
    /// message objects arrive.
    /// </summary>
    public DialogMessage.Setting  Setting;
    public DialogMessage.Menu     Menu;

    /**
     * Dialog
     */
    private NMenuSocialDialog   _MenuDialog;
    /// <summary>
    /// Each dialog is fetched once from its singleton in Start, before any config is applied.
    /// </summary>
    private NLoadingDialog      _LoadingDialog;
    private NSkipDialog         _SkipDialog;
    private NBackwardDialog     _BackwardDialog;
    private NAutoPlayDialog     _AutoDialog;
    private NGameDialog         _GameDialog;
    private NTextSocialDialog   _TextDialog;
    private NSelectorDialog     _SelectorDialog;

    /**
     * Debuging message
     */
    public GameObject NoticeObj;
    /// <summary>
    /// Slot i shows image i of the current unit. IsRunningEffect also checks every slot for an
    /// active ImageEffect.
    /// </summary>
    public GameObject[] ImageObjectTable;
    
    /**
     * Downloader
     */
    private Downloader downloader = null;

    /**
     * Loading stuff
     */
    public GameObject loadingObject;
    /// <summary>
    /// Taken from loadingObject in Start. Every loading phase reports its 0..1 ratio through it.
    /// </summary>
    private LoadingController loadingCtrl;

    /**
     * Live2D
     */
    private Live2DDownloader live2dDownloader;

    /**
     * Get singleton instance
     */
    public static StoryHandler Singleton()
    {
        // The first call searches the loaded scene and caches the result. If no StoryHandler
        // exists yet, this returns null and searches again on the next call.
        if (_Instance == null)
        {
            _Instance = GameObject.FindObjectOfType(typeof(StoryHandler)) as StoryHandler;
        }

        return _Instance;
    }

    /// <summary>
    /// Order matters: the resources, players and dialogs must exist before AssigningConfig runs,
    /// because AssignConfig calls SetConfig on them and uses _MenuDialog.
    /// </summary>
    void Start()
    {
        // Downloaded and cached scenario files live here, under the platform's temporary cache.
        this.SEARCH_STORY_DIRECTORY = Application.temporaryCachePath + "/story/";

        this.Progress = new DialogMessage.Progress();
        this.Setting  = new DialogMessage.Setting();
        this.Menu     = new DialogMessage.Menu();

        this._StoryDownload = new StoryPlay.StoryResource();
        // Errors raised while loading stories open the error dialog through OnError.
        this._StoryDownload.OnError += new StoryPlay.Error.ReceiveErrorHandler( OnError );

        this.AudioPlayerBgm.Resource   = new StoryPlay.AudioResource();
        this.AudioPlayerSe.Resource    = new StoryPlay.AudioResource();
        this.AudioPlayerVoice.Resource = new StoryPlay.AudioResource();

        this._MovieDownload = new StoryPlay.MovieResource();
        // The movie player is added to this GameObject at runtime and shares the movie resource
        // that AssignConfig configures.
        this._MoviePlayer = this.gameObject.AddComponent<MoviePlayer>();
        this._MoviePlayer.Download = this._MovieDownload;

        this.Player = new StoryPlay.Player();

        // Puts the splash image into image slot 0 so the screen shows it while the story loads.
        AssignLoadingImage();

        this._MenuDialog       = NMenuSocialDialog.Singleton();
        this._SkipDialog       = NSkipDialog.Singleton();
        this._BackwardDialog   = NBackwardDialog.Singleton();
        this._AutoDialog       = NAutoPlayDialog.Singleton();
        this._LoadingDialog    = NLoadingDialog.Singleton();
        this._GameDialog       = NGameDialog.Singleton();
        // Presses on the game dialog are routed to OnPress, which cancels auto modes, closes the
        // menu or advances.
        this._GameDialog.OnPressDialog += new NGameDialog.PressHandler( OnPress );
        this._TextDialog       = NTextSocialDialog.Singleton();
        this._SelectorDialog   = NSelectorDialog.Singleton();

        this._TextDialog.HideSoon();
        // The text dialog stays hidden and the loading dialog and bar stay visible until
        // OnStartStory reverses both.
        this._LoadingDialog.Show();

        this.loadingObject.SetActive( true );
        this.loadingCtrl = this.loadingObject.GetComponent<LoadingController>();
        this.loadingCtrl.SetLoadRatio( 0.0f );
        
        this.live2dDownloader = new Live2DDownloader();
        // Configuration is applied in a coroutine so that it can wait across frames.
        StartCoroutine( AssigningConfig() );
    }

    /// <summary>
    /// Public entry for reloading: Unload tears down the current story first, then the new JSON is
    /// merged into the existing config.
    /// </summary>
    public void Load( string json )
    {
        Unload();
        AssignConfig( json );
    }

    /**
     * Loading configuration from saved data if there.
     * Otherwise it assign debugging data if possible, 
     */
    private IEnumerator AssigningConfig()
    {
        // Waits one frame, so reading the saved JSON happens after this frame's Start calls have
        // run.
        yield return 0;

        // Configuration saved under the MY_SCENE key is applied here. GotoAnotherScene writes
        // under LOADER_SCENE instead.
        string json = PermanentMemory.Singleton().Get( MY_SCENE );
        if ( ! string.IsNullOrEmpty( json ) )
        {
            AssignConfig( json );
        }

        // The five-second wait gives an outside caller time to call Load. If _Config is still null
        // after that, a default is built and filled with debug values.
        yield return new WaitForSeconds( 5.0f );

        if ( _Config == null )
        {
            AssignConfig( null );

            StoryEnvironement.Singleton().ExtractForDebug( _Config );


        }
    }
            /**
     * Assigm configuration.
     * Please call this even if the json is null
     */
    public void AssignConfig( string json )
    {
        // Every step runs against the single shared _Config. An exception is logged, and the steps
        // after the failing one are skipped.
        try 
        {
            if ( ! string.IsNullOrEmpty( json ) )
            {
                this._Log.Info = "AssignConfig(): " + json;
            }

            // Clears the Finish guard so that the story started by this config can finish again.
            this._IsFinished = false;
            
            // Must run first, because it creates _Config on the first call and the calls below
            // dereference it.
            InitializeConfig( json );
            
            this._StoryDownload.SetConfig( this._Config );

            this._MovieDownload.SetConfig( this._Config );

            this.Player.SetConfig( this._Config );
            
            this.AudioPlayerBgm.SetConfig( this._Config );
            this.AudioPlayerSe.SetConfig( this._Config );
            this.AudioPlayerVoice.SetConfig( this._Config );
            
            AudioEffectPlayer.Singleton().SetConfig( this._Config );

            // VersionInfo holds the text of the "Version" resource, or null when that resource is
            // missing.
            this._Config.VersionInfo = this.GetVersionText();

            this._MenuDialog.IsChangeDialog( this._Config.ReturnViewId );
            
            PrepareGui();
        } 
        catch ( Exception e ) 
        {
            this._Log.Error = "Load(): " + e.Message + "\n" + e.StackTrace;
        }
    }
    /**
     * Assign configurations
     */
    private void InitializeConfig( string json )
    {
        // unique configure
        if ( this._Config == null )
        {
            // Only the first call creates the config, sets BGM on, assigns the environment and
            // checks storage. Later calls reuse this object.
            this._Config = new StoryPlay.Config();
            this._Config.EnableBgm = StoryPlay.Config.Tribool.TRUE;

            // assinging only once.
            StoryEnvironement.Singleton().Assign( this._Config );

            // check if the assigned temparory usage not writable. 
            if ( ! StoryPlay.DownloadClient.Singleton().CheckWritableStorage( new string[2] { Application.persistentDataPath + "/assets/", Application.temporaryCachePath + "/assets/" } ) )
            {
                // If neither the persistent nor the temporary "assets" directory is writable, the
                // error dialog is shown and TempDir is left unset.
                OnError( this, StoryPlay.Error.Get( StoryPlay.Error.ErrorTypeSystem.INTERNAL_CACHE_NOT_AVAILABLE ) );
            }
            else
            {
                       this._Config.TempDir = StoryPlay.DownloadClient.Singleton().RootDir;
                
            }
        }
        // assign 
        if ( ! string.IsNullOrEmpty( json ) )
        {
            // Parse updates the existing config in place, so values from earlier configs survive
            // unless the JSON overrides them.
            this._Config.Parse( json );

            // search mode is 0.
            if ( string.IsNullOrEmpty( this._Config.GstoryTypeId ) )
            {
                // An empty story type becomes "0" so that TryStartStory, which waits for a
                // non-null type, can proceed.
                this._Config.GstoryTypeId = "0";
            }
        }

        // TryStartStory loads whatever GotoScenarioId holds. OnStartStory copies it back into
        // ScenarioId and then nulls it.
        this._Config.GotoScenarioId = this._Config.ScenarioId;
    }
    private void PrepareGui()
    {
        GuiConfig guiConfig = GuiConfig.Singleton();
        guiConfig.FitDisplay( _Config );
    }
    /// <summary>
    /// Registers the splash texture under "bg_loading" and shows it at full width and height scale
    /// in image slot 0. The other slots receive null.
    /// </summary>
    private void AssignLoadingImage()
    {
        GuiConfig guiConfig = GuiConfig.Singleton();
        this._TextureManager.StaticRegister( guiConfig.SplashImage, BG_LOADING_NAME );

        ArticleImage[] newImageTable = {
            new ArticleImage() { 
                Name = BG_LOADING_NAME,
            }
        };
        newImageTable[0].UnitsAdd( new ActFix() { 
            WidthScale = 1.0f, 
            HeightScale = 1.0f, 
        } );

        AssignStoryArticleImages( newImageTable );
    }

    /// <summary>
    /// Runs every frame while Player.Status is None. Once _Story is set it returns at once, so
    /// OnStartStory is started only one time per story.
    /// </summary>
    private void TryStartStory()
    {
        if ( this._Story != null )
        {
            return;
        }
        // Until all three ids are known, the main thread is blocked for ONE_FRAME_MSEC and the
        // method retries on the next frame.
        if ( this._Config.DlapUid == null || this._Config.GotoScenarioId == null || this._Config.GstoryTypeId == null )
        {
            System.Threading.Thread.Sleep( ONE_FRAME_MSEC );
            return;
        }

        string scenarioId = this._Config.GotoScenarioId;
        string type = this._Config.GstoryTypeId;
        
        // Lookup order: a Resources asset named by the scenario id, then the cache file, then the
        // story resource by id, and finally a download into the cache.
        TextAsset localAsset = Resources.Load( scenarioId ) as TextAsset;
        if ( localAsset == null )
        {
            string localPath = SEARCH_STORY_DIRECTORY + scenarioId + ".bytes";
            if ( File.Exists( localPath ) )
            {
                // The cache file is read only when no download is running, so a file still being
                // written is not parsed. When a started download reports IsDone, a later frame
                // reads the finished file here.
                if ( this.downloader == null || this.downloader.IsDone )
                {
                    this._Story = this._StoryDownload.LoadCurrentStory( File.ReadAllBytes( localPath ) );
                    this._Log.Info = "loading locally saved file: " + scenarioId;
                    // Remembered so Unload deletes the cached scenario file afterwards.
                    deleteInfo.scenarioFile = localPath;
                }
            }
        }
        if ( localAsset != null )
        {
            this._Story = this._StoryDownload.LoadCurrentStory( localAsset.bytes );
            // Only the bytes are needed once the story has been built, so the asset and any other
            // unused assets are released.
            Resources.UnloadAsset( localAsset );
            Resources.UnloadUnusedAssets();
            _Log.Info = "load LOCAL scenario: " + scenarioId;
        }
        
        if ( this._Story == null )
        {
            this._Story = this._StoryDownload.LoadCurrentStory( scenarioId );
        }

        // download from remote url
        if ( this._Story == null && this.downloader == null )
        {
            // The download writes to the same cache path that the File.Exists branch checks on
            // later frames.
            string localPath  = SEARCH_STORY_DIRECTORY + scenarioId + ".bytes";
            string remotePath = DOWNLOAD_STORY_URL + scenarioId + ".bytes";

            this.downloader = new Downloader();
            StartCoroutine( this.downloader.StartDownload( remotePath, localPath, 30, 1 ) );
        }
        
        // While a download runs, each frame ends here and then retries.
        if ( this._Story == null )
        {
            return;
        }

        deleteInfo.scenarioId = scenarioId;

        this.loadingCtrl.SetLoadRatio( LOAD_SCRIPT_RATIO );

        // Clearing the downloader lets a later scenario start its own download.
        downloader = null;
        StartCoroutine( OnStartStory() );
    }
    private IEnumerator OnStartStory()
    {
        var scenarioid = this._Config.GotoScenarioId;
        var type = this._Config.GstoryTypeId;
        this._Log.Info = "OnStartStory(): " + type + "/" + scenarioid;
        
        var voiceDownloader = VoiceManager.CreateStoryVoiceDownloader( scenarioid );
        if( voiceDownloader != null ){
            var progress = voiceDownloader.StartVoiceDownload();
            // The voice download enumerator is stepped by hand, once per frame. Anything it yields
            // is ignored, not awaited. Example: a progress of 0.4 gives a ratio of 0.25 + 0.25 *
            // 0.4 = 0.35.
            while(progress.MoveNext()){
                this.loadingCtrl.SetLoadRatio( LOAD_SCRIPT_RATIO + LOAD_SCRIPT_RATIO * voiceDownloader.Progress );
                yield return null;
            }
        }
        this.loadingCtrl.SetLoadRatio( LOAD_VOICE_RATIO );
        VoiceManager.I.LoadStoryVoice( scenarioid );
        
        // After this, GotoScenarioId is null. Since _Story is also set, a repeat call to
        // TryStartStory returns at its first check.
        this._Config.ScenarioId = scenarioid;
        this._Config.GotoScenarioId = null;

        this.Player.Load( this._Story, this._Config );

        yield return null;

        var criPathList = Player.GetBGMotionResource();
        // The list is rebuilt for each story. Unload clears it after deleting the listed files.
        this.deleteInfo.criManas = new List<string>( criPathList.Count );
        for ( int i = 0, num = criPathList.Count ; i < num ; i++ )
        {
            string name = criPathList[ i ];
            string localPath = MovieResource.GetCriLocalPath( name );

            // 同じのは落とさない
            if ( File.Exists( localPath ) )
            {
                // An existing file is neither downloaded nor added to criManas, so Unload will not
                // delete it.
                continue;
            }
            // アニメーション再生に支障きたすかもしれないので、起動時 (greenPopupLayerEventHandler) にエラー表示
            var downloader = new Downloader();
            downloader.bootType = StorageErrorPopupManager.BootType.TopType;
            var progress = downloader.StartDownload( MovieResource.GetCriURL( name ), localPath, 30, 1 );
            while ( progress.MoveNext() )
            {
                // Spreads files evenly over 0.5–0.75. Example: with 4 files, on i = 1 at progress
                // 0.5, the ratio is 0.5 + 0.25 * 1.5 / 4 = 0.59375.
                this.loadingCtrl.SetLoadRatio( LOAD_VOICE_RATIO + LOAD_SCRIPT_RATIO * (downloader.Progress + i) / num );
                yield return null;
            }
            // A file is listed for deletion only after its download enumerator has finished.
            this.deleteInfo.criManas.Add( localPath );
        }
        
        this.loadingCtrl.SetLoadRatio( LOAD_MOVIE_RATIO  );
        List<Live2DPath> pathList = Player.GetLive2DResource();

        int live2dCount = pathList.Count;
        if ( live2dCount > 0 )
        {
            // Live2D loads as a real coroutine and is polled every frame. Example: 2 of 8 loaded
            // gives 0.75 + 2 / 8 * 0.25 = 0.8125, clamped to at most 1.
            StartCoroutine( live2dDownloader.LoadResource( pathList ) );
            while ( ! live2dDownloader.DownloadEnd )
            {
                float loaded = (float)live2dDownloader.LoadedCount;
                float ratio = loaded / (float)live2dCount * LOAD_SCRIPT_RATIO;
                this.loadingCtrl.SetLoadRatio( Mathf.Clamp01( LOAD_MOVIE_RATIO + ratio ) );
                yield return null;
            }
        }
        this.loadingCtrl.SetLoadRatio( 1.0f );

        yield return null;
        
        // Textures for the whole story are built before AssignStoryUnits draws the first unit.
        _TextureManager.Build( this._Story );
        AssignStoryUnits();
        
        yield return null;

        this._LoadingDialog.Hide();
        this.loadingObject.SetActive( false );

        // If skip or auto mode carried over from earlier, its dialog is shown again as playback
        // starts.
        if ( this.Progress.IsSkip() )
        {
            this._SkipDialog.Show();
        }
        if ( this.Progress.IsAutoForward() )
        {
            this._AutoDialog.Show( this.Progress );
        }

        AssignTextStream();

        yield return null;
        
        GC.Collect();

        yield return null;
    }

    void OnGUI()
    {
        if ( this._Config == null )
        {
            return;
        }
        if ( this._Config.IsDebug() )
        {
        }
    }
    /// <summary>
    /// Draws two text fields bound to GstoryTypeId and ScenarioId and a "load" button that unloads
    /// and reapplies a JSON made of story_type and scenario_id. The info and error buttons log and
    /// show the config state.
    /// </summary>
    private void ShowDebugWindow()
    {
        int height = 0;
        // trun id
        string gstoryTypeText = this._Config.GstoryTypeId;
        if ( gstoryTypeText == null )
        {
            gstoryTypeText = "1";
        }
        this._Config.GstoryTypeId = GUI.TextField( new Rect( 0, height, 40, 40 ), gstoryTypeText );
        // scenario id
        string scenarioIdText     = this._Config.ScenarioId;
        if ( scenarioIdText == null )
        {
            scenarioIdText = "110000011";
        }
        this._Config.ScenarioId   = GUI.TextField( new Rect( 40, height, 80, 40 ), scenarioIdText );
        // assign debug configure
        if ( GUI.Button( new Rect( 120, height, 80, 80 ), "load" ) )
        {
            this.Unload();
            this.AssignConfig( "{\"story_type\":\"" + this._Config.GstoryTypeId + "\", \"scenario_id\":\"" + this._Config.ScenarioId + "\"}" );
        }
        height += 40;
        if ( GUI.Button( new Rect( 0, height, 40, 40 ), "info" ) )
        {
            this._Log.Info = this._Config.ToString();
            this._Log.Info = StoryPlay.DownloadClient.Singleton().PrintStatus();
            Notice( this._Log.Info );
        }
        if ( GUI.Button( new Rect( 40, height, 40, 40 ), "error" ) )
        {
            this._Log.Error = this._Config.VersionInfo + Environment.NewLine + this._Config.Error;
            Notice( this._Log.Error );
        }
        height += 40;
    }

    /**
     * Receive String
     */
    private string GetVersionText()
    {
        // Returns the text of the "Version" resource, or null when that resource is missing.
        TextAsset versionAsset = Resources.Load( "Version" ) as TextAsset;
        if ( versionAsset != null )
        {
            return versionAsset.text;
        }
        return null;
    }

    /**
     * Press
     */
    public void OnPress()
    {
        // Handles a tap in priority order: leave skip, auto-forward or auto-backward mode first.
        // Otherwise close the menu if it is open. Otherwise advance.
        try
        {
            if ( _Config == null )
            {
                return;
            }
            
            // In debug mode, the last info log line is also shown on screen.
            if ( this._Config.IsDebug() )
            {
                String text = this._Log.Info;
                if ( text.Length > 0 )
                {
                    Notice( text );
                }
            }

            if ( this.Progress.IsSkip() || this.Progress.IsAutoForward() || this.Progress.IsAutoBackward() )
            {
                this.ChangeAuto2Manual();
            }
            else if ( _MenuDialog.IsShown() )
            {
                _MenuDialog.Hide();
            }
            else
            {
                MoveLastUnit();
            }
        } 
        catch ( Exception e ) 
        {
            this._Log.Error = "OnPress(): " + e.Message + "@" + e.StackTrace;
        }
    }
    /**
     * Change mode from auto to manual
     */
    private void ChangeAuto2Manual()
    {
        // Shows the rest of the current text at once, applies manual speeds through
        // AssignTextStream, and hides all three mode dialogs.
        Progress.ChangeAuto2Manual();

        _TextDialog.ShowFullText();

        AssignTextStream();

        _SkipDialog.Hide();
        _AutoDialog.Hide();
        _BackwardDialog.Hide();
    }
    /**
     * Called by downloading current story
     */
    public void OnDownloadedCurrentStory( Config config )
    {
    }

    /**
     * Called by check next story
     */
    public void OnCheckedNextStory( Config config )
    {
        // Merges the config received for the next story into the current one.
        this._Config.Merge( config );

        this._Log.Info = "OnCheckedNextStory(): config=" + this._Config.ToString();
    }

    /**
     * Error occurs while here
     */
    public void OnError( object sender, StoryPlay.Error.Item error )
    {
        // Shared by the story resource's error event, the storage check and any other caller. It
        // logs the system text and opens the error dialog.
        this._Log.Error = "OnError(): " + error.ForSystem;
      NErrorDialog.Singleton().ShowAsync( error );
    }
    /// <summary>
    /// Per-frame driver: voice icon, story start, finish detection, and automatic advancing by
    /// mode. Any exception is logged and the frame ends.
    /// </summary>
    void Update()
    {
        try 
        {
            if ( this._Config == null )
            {
                return;
            }

            if ( this.AudioPlayerVoice.isPlaying )
            {
                this.SpriteVoiceIcon.enabled = true;
                // Alpha runs between 0.2 and 1.0. Example: at t = 0.24 s, sin(1.5) ≈ 0.997, so
                // alpha ≈ 0.998.
                float voiceAlpha = Mathf.Abs( Mathf.Sin( Time.time * 3.0f / 0.48f ) * 0.8f ) + 0.2f; /* Tempo = 150 [beat / min]*/
                this.SpriteVoiceIcon.color = new Color( 1.0f, 1.0f, 1.0f, voiceAlpha );
            } 
            else 
            {
                this.SpriteVoiceIcon.enabled = false;
            }

            switch ( this.Player.Status ) 
            {
                case StoryPlay.Player.StatusType.None:

                    // Keeps polling until the scenario is found or downloaded and loading has
                    // begun.
                    this.TryStartStory();
                    
                    break;
                    
                default:

                    if ( this.Player.Status == StoryPlay.Player.StatusType.Finished ||
                         this._Config.IsGoingToFinish() )
                    {
                        // Returning here stops any further advancing in the frame that finishes
                        // the story.
                        this.Finish();

                        return;
                    }

                    if ( this.Player.Status == StoryPlay.Player.StatusType.Playing )
                    {
                        // on skip
                        if ( this.Progress.IsSkip() || this.Progress.IsAutoBackward() ) 
                        {
                            // Skip and auto-backward step on every frame through MoveLastUnit,
                            // which completes the text before moving.
                            this.MoveLastUnit();
                        } 
                        // not clause, not press, become next clause
                        else if ( this.Progress.IsAutoForward() ) 
                        {
                            // Auto-forward waits until the streamed text is fully shown or no text
                            // dialog is shown, so each line finishes before the next one.
                            if ( this._TextDialog.IsFullTextShown() ||
                                 ! this._TextDialog.IsShown() )
                            {
                                this.MoveNextUnit();
                            }
                        }
                        
                        // Show Triangle Indicator
                        if ( this._TextDialog.IsFullTextShown() &&
                             this.Player.CurrentSelector == null &&
                             ! this.IsRunningEffect() )
                        {
                            // The ready indicator appears only when text is complete, no choice is
                            // pending, and no effect is running.
                            NReadyDialog.Singleton().Show();
                        }
                        else
                        {
                            NReadyDialog.Singleton().Hide();
                        }
                    }
                    break;
            }
        } 
        catch ( Exception e ) 
        {
            this._Log.Error = "StoryHandler.Update():" + e.Message + "@ " + e.StackTrace;
            print ("StoryHandler.Update():" + e.Message + "@ " + e.StackTrace );
            return ;
        }

    }
    /// <summary>
    /// Runs when the story reaches its end. It clears the saved resume point, blanks effects,
    /// particles and textures, shows the splash, and then finishes.
    /// </summary>
    private void OnEndStory()
    {
        StoryPlay.Config.ClearLocal( _Config.GstoryTypeId );

        this._SkipDialog.Hide();
        this._AutoDialog.Hide();
        
        this._TextDialog.HideSoon();

        this._LoadingDialog.Show();
        
        // A null camera turns the blind and flash effects off.
        AssignStoryActEffect( null );
        AssignLoadingImage();

        this.Player.Destory();
        // A null image passes a null texture and null settings to every particle effect.
        AssignStoryActParticles( null );
        this._TextureManager.Clear();

        this._Story = null;

        this.Finish();
    }
    /// <summary>
    /// Advances only when ShowFullText returns true or the text dialog is hidden. Otherwise the
    /// call only acts through ShowFullText.
    /// </summary>
    private void MoveLastUnit()
    {
        try
        {
            if ( _TextDialog.ShowFullText() ||
                 ! _TextDialog.IsShown() )
            {
                MoveNextUnit();
            }
        } 
        catch ( Exception e ) 
        {
            this._Log.Error = "MoveLastUnit(): " + e.Message + "@ " + e.StackTrace;
        }
    }
    /**
     * Display next unit
     */
    private void MoveNextUnit()
    {
        // Does nothing while a blind or image effect is active. In auto-backward it steps back,
        // otherwise forward. It then ends the story or draws the new unit.
        try
        {
            if ( IsRunningEffect() )
            {
                return;
            }
                
            if ( Progress.IsAutoBackward() )
            {
                bool result = Player.Back();
                if ( ! result )
                {
                    // Back returned false, so backward play cannot continue. The mode drops to
                    // manual and the backward dialog hides.
                    ChangeAuto2Manual();
                    _BackwardDialog.Hide();
                    return;
                }
            }
            else
            {
                Player.Next();
                // Each forward step saves the sheet number and choices locally, which
                // GetHaltStatus later reads to resume.
                _Config.SheetNumber = Player.CurrentSheetNumber;
                _Config.Choiced = Player.Choiced;
                _Config.SaveLocal();
            }
            
            if ( Player.Status == StoryPlay.Player.StatusType.Finished )
            {
                OnEndStory();
            }
            else if ( Player.Status == StoryPlay.Player.StatusType.Playing )
            {
                AssignStoryUnits();
            }
        } 
        catch ( Exception e ) 
        {
            this._Log.Error = "MoveNextUnit(): " + e.Message + "@ " + e.StackTrace;
        }
    }
    /**
     * Display story with next unit
     */
    private void AssignStoryUnits()
    {
        // A pending selector takes priority over drawing. Each of its units must be an
        // ArticleChoice, because its Text is read with no null check.
        if ( Player.CurrentSelector != null )
        {
            List<string> titleList = new List<string>();
            foreach ( Unit unit in Player.CurrentSelector.Units )
            {
                ArticleChoice choice = unit as ArticleChoice;
                titleList.Add( choice.Text );
            }
            _SelectorDialog.Show( titleList );

            // Hide when passing by the selector
            if ( Progress.IsSkip() )
            {
                // Only the dialogs are hidden, not the mode. OnReceiveMessage shows them again
                // after a choice is made.
                _SkipDialog.Hide();
            }
            if ( Progress.IsAutoForward() )
            {
                _AutoDialog.Hide();
            }
            
            TutorialEngine.FireEvent( TutorialConfig.ETutorialMessage.storySelect.ToString() );
        }
        else
        {
            _Log.Info = Player.CurrentPointerString;

            if ( Player.NeedToClean )
            {
                // When the player flags it, textures are cleared before the new images are
                // assigned.
                _TextureManager.Clear();
            }

            AssignStoryArticleImages( Player.CurrentImages );
            AssignStoryActEffect( Player.CurrentCamera );
            AssignStoryActParticles( Player.ParticlesImage );

            AssignStoryArticleText( Player.CurrentText );
            AssignStoryArticleSound( Player.Sounds );
            AssignStoryArticleMovie( Player.CurrentMovie );
            AssignStoryArticlePrefab( Player.CurrentPrefab );
            AssignStoryArticleBGMotion( Player.BackgroundMotions );
            AssignStoryArticleLive2D( Player.Live2DModels );
        }
    }
    /**
     * Assign text
     */
    private void AssignStoryArticleText( ArticleText text )
    {
        _TextDialog.Show( text );
    }
    /**
     * Assign effect
     */
    private void AssignStoryActEffect( ArticleCamera camera )
    {
        // Blind effects are exclusive: when a unit's effect matches more than one blind type, the
        // last matching unit wins. Flash and vibration are on when any unit asks for them.
        BlindEffect.TypeCode blindType = BlindEffect.TypeCode.NONE;
        //--- Screen effects
        bool emitFlash = false;
		bool emitNoise = false;
		bool emitTwirl = false;
        bool emitSepia = false;
        bool emitGray = false;
        //--- Device effects
		bool emitVibration = false;
		
        if ( camera != null )
        {
            foreach ( Unit unit in camera.Units )
            {
                var act = (unit as ActEffect);
                if ( act == null ) 
                {
                    continue;
                }

                if ( act.Image == ImageEffectType.SHUTTER_IN )
                {
                    blindType = BlindEffect.TypeCode.SHUTTER_IN;
                }
                if ( act.Image == ImageEffectType.SHUTTER_OUT )
                {
                    blindType = BlindEffect.TypeCode.SHUTTER_OUT;
                }
                if ( act.Image == ImageEffectType.FADE_IN )
                {
                    blindType = BlindEffect.TypeCode.FADE_IN;
                }
                if ( act.Image == ImageEffectType.FADE_OUT )
                {
                    blindType = BlindEffect.TypeCode.FADE_OUT;
                }
                if ( act.Image == ImageEffectType.WHITE_IN )
                {
                    blindType = BlindEffect.TypeCode.WHITE_IN;
                }
                if ( act.Image == ImageEffectType.WHITE_OUT )
                {
                    blindType = BlindEffect.TypeCode.WHITE_OUT;
                }
                if ( act.Image == ImageEffectType.FLASH )
                {
                    emitFlash = true;
                }
				if ( act.Image == ImageEffectType.NOISE )
				{
					emitNoise = true;
				}
				if ( act.Image == ImageEffectType.TWIRL )
				{
					emitTwirl = true;
				}
				if ( act.Image == ImageEffectType.SEPIA )
				{
					emitSepia = true;
				}
				if ( act.Image == ImageEffectType.GRAY )
				{
					emitGray = true;
				}

				if ( act.Device == DeviceEffectType.VIBRATION )
				{
					emitVibration = true;
				}
            }
        }
        
        // With no blind unit, or a null camera, the blind effect is turned off rather than left
        // running.
        if ( blindType != BlindEffect.TypeCode.NONE )
        {
            BlindEffect.Singleton().On( blindType );
        }
        else
        {
            BlindEffect.Singleton().Off();
        }
        
        if ( emitFlash )
        {
            FlashEffect.Singleton().On();
        }
        else
        {
            FlashEffect.Singleton().Off();
        }
        
		// Vibration also needs the player's vibrate setting to be on.
		if(this.Setting.EnableVibrate)
		{
        if ( emitVibration )
        {
                Handheld.Vibrate();
            }
        }
        }
    /**
     * Assign particle
     */
    private void AssignStoryActParticles( ArticleImage image )
    {
        // All five particle effects are updated on every call. Types the image lacks receive null,
        // and for repeated types the last unit wins. All effects share one texture looked up by
        // the image name.
        Texture2D particlesTex = null;
        ActParticles drop = null;
        ActParticles smoke = null;
        ActParticles rain = null;
        ActParticles fire = null;
        ActParticles spark = null;
          
        if ( image != null )
        {
            particlesTex = this._TextureManager.Get( image.Name );
            foreach ( Unit unit in image.Units )
            {
                ActParticles act = unit as ActParticles;
                if ( act == null ) 
                {
                    continue;
                }
                if ( act.Type == ParticleType.DROP )
                {
                    drop = act;
                }
                else if ( act.Type == ParticleType.SMOKE )
                {
                    smoke = act;
                }
                else if ( act.Type == ParticleType.RAIN )
                {
                    rain = act;
                }
                else if ( act.Type == ParticleType.FIRE )
                {
                    fire = act;
                }
                else if ( act.Type == ParticleType.SPARK )
                {
                    spark = act;
                }
            }
        }

        DropEffect.Singleton().On( particlesTex, drop );
        SmokeEffect.Singleton().On( particlesTex, smoke );
        RainEffect.Singleton().On( particlesTex, rain );
        FireEffect.Singleton().On( particlesTex, fire );
        SparkEffect.Singleton().On( particlesTex, spark );
    }
    /**
     * Assign images
     */
    private void AssignStoryArticleImages( ArticleImage[] images )
    {
        // Runs as a coroutine, so the slots are filled over several frames.
        StartCoroutine( AssigningStoryArticleImages( images ) );
    }
    /**
     * Assign images loopMode
     */
    private IEnumerator AssigningStoryArticleImages( ArticleImage[] images )
    {
        // Waits one frame, then fills one slot per frame.
        yield return null;
        for ( int i = 0 ; i < ImageObjectTable.Length ; i++ )
        {
            GameObject go = ImageObjectTable[ i ];
            ArticleImage ai = null;
            // Slots beyond the given images get null. Example: 5 slots with 2 images clears slots
            // 2 to 4.
            if ( i < images.Length )
            {
                ai = images[ i ];
            }
            if ( go == null )
            {
                // Missing slots are skipped without spending a frame.
                continue;
            }
            
            AssignArticleImage( go, ai );
            
            yield return null;
        }
    }
    /**
     * Assign image
     */
    private void AssignArticleImage( GameObject target, ArticleImage image )
    {
        // Slots without an ImageEffect component are left unchanged.
        ImageEffect fx = target.GetComponent<ImageEffect>();
        if ( fx == null ) 
        {
            return;
        }

        fx.Setup( image );
    }
    /**
     * Assign sounds
     */
    private void AssignStoryArticleSound( ArticleSound[] sounds )
    {
        // A null array leaves all three players as they are. A shorter array sends null to the
        // missing channels, so a length of 1 passes null to Se and Voice.
        if ( sounds == null )
        {
            return;
        }
        
        AudioPlayerBgm.Play( sounds.Length > 0 ? sounds[ 0 ] : null );
        AudioPlayerSe.Play ( sounds.Length > 1 ? sounds[ 1 ] : null );
        AudioPlayerVoice.Play ( sounds.Length > 2 ? sounds[ 2 ] : null );
    }
    private void AssignStoryArticleMovie( ArticleMovie movie )
    {
        _MoviePlayer.Play( movie );
    }
    private void AssignStoryArticleBGMotion( ArticleBackgroundMotion[] movie )
    {
        // Indexes 0 and 1 are read directly, so the array needs at least two entries.
        MotionPlayerFront.Play( movie[1] );
        MotionPlayerBack.Play( movie[0] );
    }
    private void AssignStoryArticleLive2D( ArticleLive2DModel[] live2D )
    {
        // Both models share the voice player's audio. The left model's third argument is true only
        // when the right slot is empty.
        Live2DPlayerLeft.Play( live2D[0], this.AudioPlayerVoice.audio, live2D[1] == null );
        Live2DPlayerRight.Play( live2D[1], this.AudioPlayerVoice.audio, false );
    }
    private void AssignStoryArticlePrefab( ArticlePrefab prefab )
    {
        PrefabEffect.Singleton().On( prefab );
    }
    /**
     * Recepient for customer's answer
     */
    public void OnReceiveMessage( MonoBehaviour o, DialogMessage.IMessage m )
    {
        // Dispatches on the message's runtime type, and only the first matching branch runs.
        if ( m is DialogMessage.Select )
        {
            DialogMessage.Select message = m as DialogMessage.Select;
            // After the choice, the unit at the new position is drawn, and the skip or auto
            // dialogs hidden at the selector come back.
            Player.SelectChoice( message.SelectedIndex );
            AssignStoryUnits();

            if ( this.Progress.IsSkip() )
            {
                this._SkipDialog.Show();
            }
            if ( this.Progress.IsAutoForward() )
            {
                this._AutoDialog.Show( this.Progress );
            }
        }
        else if ( m is DialogMessage.Progress )
        {
            // The incoming object becomes the mode state that is read on every later frame.
            this.Progress = m as DialogMessage.Progress;

            AssignTextStream();

            if ( this.Progress.IsSkip() )
            {
                this._SkipDialog.Show();
                this._AutoDialog.Hide();
                this._BackwardDialog.Hide();
            }
            if ( this.Progress.IsAutoForward() )
            {
                this._SkipDialog.Hide();
                
                this._BackwardDialog.Hide();
                
                this._AutoDialog.Show( this.Progress );
            }
            if ( this.Progress.IsAutoBackward() )
            {
                this._AutoDialog.Hide();
                this._SkipDialog.Hide();
                this._BackwardDialog.Show();

                // Steps back once here, then MoveNextUnit, which now sees backward mode, steps
                // back again and redraws.
                this.Player.Back();
                this.MoveNextUnit();
            }
        }
        else if ( m is DialogMessage.Setting )
        {
            this.Setting = m as DialogMessage.Setting;

            AssignTextStream();
        }
        else if ( m is DialogMessage.Menu )
        {
            DialogMessage.Menu message = m as DialogMessage.Menu;

            // Opening the menu forces manual mode.
            if ( message.IsShown )
            {
                this.ChangeAuto2Manual();

                this._AutoDialog.Hide();
                this._SkipDialog.Hide();
                this._BackwardDialog.Hide();
            }
        }
        else if ( m is DialogMessage.Critical )
        {
            DialogMessage.Critical message = m as DialogMessage.Critical;

            if ( message.IsFinishing )
            {
                Finish();
            }
        }
        else if ( m is DialogMessage.Jump )
        {
            DialogMessage.Jump message = m as DialogMessage.Jump;
            if ( message.Destination == DialogMessage.StoryJumpType.SELECTOR )
            {
                // read next until selector
                ArticleText text = null;
                // Steps forward without drawing until a selector appears or play stops, keeping
                // the last non-null text. If no text is met, text stays null. No position is saved
                // locally on this path.
                while ( Player.CurrentSelector == null
                    && Player.Status == StoryPlay.Player.StatusType.Playing )
                {
                    Player.Next();
                    
                    // update ArticleText
                    if ( Player.CurrentText != null )
                    {
                        text = Player.CurrentText;
                    }
                }
                // display last text ( not sync )
                AssignStoryArticleText( text );
                _TextDialog.ShowFullText();

                // assign selector
                AssignStoryUnits();
            }
            else if ( message.Destination == DialogMessage.StoryJumpType.END )
            {
                // Skipping to the end discards the saved resume point before finishing.
                ClearHaltStatus( _Config.GstoryTypeId);
                Finish();
            }
        }
        else if ( m is DialogMessage.Finish )
        {
            DialogMessage.Finish message = m as DialogMessage.Finish;
            // SELECT resolves to extra or story select, depending on whether ReturnViewId contains
            // "extra". HOME forces "MyPage". Any other value falls back to HOME.
            DialogMessage.FinishDestination destination = DialogMessage.FinishDestination.HOME;
            if ( message.Destination == DialogMessage.FinishDestination.SELECT )
            {
                if ( ! string.IsNullOrEmpty( _Config.ReturnViewId ) && _Config.ReturnViewId.Contains( "extra" ) )
                {
                    destination = DialogMessage.FinishDestination.EXTRA_SELECT;
                }
                else
                {
                    destination = DialogMessage.FinishDestination.STORY_SELECT;
                }
            }
            else if ( message.Destination == DialogMessage.FinishDestination.HOME )
            {
                destination = DialogMessage.FinishDestination.HOME;
                _Config.ReturnViewId = "MyPage";
                Finish();
                return;
            }
            
            // An existing ReturnViewId is kept. Only an empty one is filled, for example
            // STORY_SELECT becomes "story_select".
            if ( string.IsNullOrEmpty( _Config.ReturnViewId ) )
            {
                _Config.ReturnViewId = destination.ToString().ToLower();
            }
            Finish();
        }
    }

    /// <summary>
    /// Guards Finish so that Unload and the scene change run once. AssignConfig clears it for the
    /// next story.
    /// </summary>
    private bool _IsFinished = false;
    public void Finish()
    {
        if ( this._IsFinished )
        {
            return;
        }
        this._IsFinished = true;

        Unload();
        
        GotoAnotherScene();
    }

    public void Quit( string arg )
    {
        // The argument is ignored.
        GameUtility.Quit();
    }

    /// <summary>
    /// Tears down the current story. It is called from both Load and Finish, and on the first Load
    /// _Config may still be null.
    /// </summary>
    private void Unload()
    {
       this._Story = null;
            
        if ( this._Config != null )
        {
            // Choices are copied before Player.Destory so the saved config keeps them.
            this._Config.Choiced = Player.Choiced;
        }
        this.Live2DPlayerLeft.enabled = false;
        this.Live2DPlayerRight.enabled = false;

        this.Player.Destory();
        AssignStoryUnits();

        AssignLoadingImage();
        
        _TextureManager.Clear();
        
        this.Progress.ChangeAuto2Manual();

        this._TextDialog.Clear();
        this._TextDialog.StreamSpeed   = this.Progress.CurrentSpeedValue;

        this._MenuDialog.Hide();
        this._AutoDialog.Hide();
        this._SkipDialog.Hide();
        this._BackwardDialog.Hide();
        this._SelectorDialog.HideSoon();
        NOptionSocialDialog.Singleton().Hide();
        NHistoryDialog.Singleton().Hide();
        NFinishDialog.Singleton().Hide();

        this._StoryDownload.ClearWork();

        this.AudioPlayerBgm.Unload();
        this.AudioPlayerSe.Unload();
        // Voices are deleted by the scenario id that TryStartStory recorded.
        VoiceManager.I.DeleteStoryVoice( deleteInfo.scenarioId );

        this.MotionPlayerFront.Play( null );
        this.MotionPlayerBack.Play( null );
        
        // Only motion files this story downloaded are deleted, and the list is emptied so a second
        // Unload deletes nothing twice.
        if ( deleteInfo.criManas != null )
        {
            foreach ( var info in deleteInfo.criManas )
            {
                LocalFile2.DeleteRepeat( info );
            }
            deleteInfo.criManas.Clear();
        }

        // Deletes the cached scenario file that TryStartStory recorded.
        LocalFile2.Delete( this.deleteInfo.scenarioFile );

        Live2DResourceManager.I.UnloadAsset();
        AssetManager.I.UnloadAssetBundleAll( true );
    }
    /// <summary>
    /// Serializes the config and reads ReturnViewId before ClearScenario, so both keep the finished
    /// scenario's values. It then stores the JSON for the loader scene and loads the scene that
    /// TutorialEngine.SceneChange picks.
    /// </summary>
    private void GotoAnotherScene()
    {
        string json = this._Config.ToJson();
        string viewId = this._Config.ReturnViewId;
        this._Config.ClearScenario();
        this._Log.Info = "GotoAnotherScene(): " + json;
        print( json );

        PermanentMemory.Singleton().Set( LOADER_SCENE, json );
        try
        {
            Application.LoadLevel( TutorialEngine.SceneChange( viewId ) );
        }
        catch ( Exception e )
        {
            this._Log.Error = "GotoAnotherScene(): " + e.Message;
        }
    }
    /// <summary>
    /// True when the blind effect is active or any slot's ImageEffect is active. MoveNextUnit and
    /// the ready indicator wait on it.
    /// </summary>
    private bool IsRunningEffect()
    {
        if ( BlindEffect.Singleton().IsActive() )
        {
            return true;
        }
        bool active = false;
        for ( int i = 0 ; i < this.ImageObjectTable.Length ; i++ )
        {
            ImageEffect fx = this.ImageObjectTable[ i ].GetComponent<ImageEffect>();
            if ( fx == null )
            {
                continue;
            }
            if ( fx.IsActive() )
            {
                active = true;
            }
        }
        return active;
    }
    /**
     * Assign clause stream effect
     */
    private void AssignTextStream()
    {
        // Applies the current Progress speeds and Setting color and volumes. It is called after
        // either object is replaced or changed.
        _TextDialog.StreamSpeed   = Progress.CurrentSpeedValue;
        _TextDialog.StreamWait    = Progress.CurrentWaitValue;
        _TextDialog.SetBackgroundColor(this.Setting.BackBoardColor);

        AudioPlayerBgm.MasterVolume = Setting.BgmVolume;
        AudioPlayerSe.MasterVolume = Setting.SeVolume;
        AudioPlayerVoice.MasterVolume = Setting.VoiceVolume;
    }
    /**
     * Get whether there is a continuable story data or not 
     */
    public static bool ExistHaltStatus( string storyType )
    {
        // A saved resume point counts only when it has a non-empty scenario id.
        Config text = Config.LoadLocal( storyType );
        return text != null && ! string.IsNullOrEmpty( text.ScenarioId );
    }
    /**
     *  Get last sheet position
     */
    public static HaltStatus GetHaltStatus( string storyType )
    {
        // Copies story id, scenario id, choices and sheet number from the locally saved config, or
        // returns null when there is nothing to resume.
        Config text = Config.LoadLocal( storyType );
        if ( text == null || string.IsNullOrEmpty( text.ScenarioId ) )
        {
            return null;
        }
        HaltStatus stopped = new HaltStatus();
        stopped.StoryId = text.StoryId;
        stopped.ScenarioId = text.ScenarioId;
        stopped.Choiced = text.Choiced;
        stopped.SheetNumber = text.SheetNumber;
        return stopped;
    }
    public class HaltStatus
    {
        public int StoryId;
        public string ScenarioId;
        public int SheetNumber;
        public Dictionary<string, object> Choiced;
    }
    /// <summary>
    /// Removes the locally saved config for this story type, which is the same data that
    /// ExistHaltStatus and GetHaltStatus read.
    /// </summary>
    public static void ClearHaltStatus( string storyType )
    {
        Config.ClearLocal( storyType );
    }

    /**
     * Display for debug
     */
    private void Notice( string str )
    {
        // Always printed. It is drawn in green on screen only when NoticeObj is set and the config
        // is in debug mode.
        print( str );
        
        if ( this.NoticeObj == null || ! this._Config.IsDebug() ) 
        {
            return;
        }

        this.NoticeObj.guiText.material.color = new Color( 0.0f, 1.0f, 0.0f );
        
        this.NoticeObj.guiText.text = str;

        return;
    }
}
