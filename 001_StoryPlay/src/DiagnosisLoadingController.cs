/*
 * Drives the diagnosis flow from loading to finish. addRequests queues the character and question
 * API calls, and loadAssetBundle then requests each character's diagnosis UI bundle. onReady fires
 * at once if every bundle came back immediately; otherwise Update polls until all are done.
 * startDiagnosis shows the question screen, and the top controller's onDone switches to the result
 * screen through startResult. Update steps through fade-in and header/footer animations, so header
 * and footer must be assigned before any fade ends. The result screen's buttons either restart the
 * questions or raise onFinished.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiagnosisLoadingController : MonoBehaviour {
	public delegate void EventHandler();
	private enum SubTask {
		WaitingForAPI,
		LoadingBundle,
		Ready,
		FadingIn,
		HeaderAnimation,
		Idling
	}
	public DiagnosisTopController				top;
	public DiagnosisResultController			result;
	public UIProgressBar						progressBar;
	public UILabel								progressLabel;
	
	/// <summary>
	/// WaitingForAPI is ignored by Update, so nothing advances until loadAssetBundle or
	/// startDiagnosis changes the state.
	/// </summary>
	private SubTask								subtask = SubTask.WaitingForAPI;
	
	[System.NonSerialized] public Header		header		= null;
	[System.NonSerialized] public Footer		footer		= null;
	
	// preloaded resources
	private AssetUtility						assetUtility;
	/// <summary>
	/// Maps character id to the key returned by LoadDiagnosisCharacterUI. The result screen uses
	/// these keys to fetch each character's bundle.
	/// </summary>
	private Dictionary<int, string>				assetUIKeys;
	
	bool										isBigDownload = false;
	
	public event EventHandler onReady;
	public event EventHandler onFinished;

	// Use this for initialization
	void Awake () {
		top.gameObject.SetActive( false );
		result.gameObject.SetActive( false );
	}
	
	void Start () {
		top.onDone += startResult;
		result.onButton += result_onButton;
	}
	
	
	public void addRequests(ApiRequest request) {
		request.AddPreRequest("/user/character/get_all", null );
		DiagnosisQuestionManager.I.loadQuestions(request);
	}
	
	public void loadAssetBundle() {
		assetUtility = GetComponent<AssetUtility>();
		assetUIKeys = new Dictionary<int, string>();
		
		// Assume ready, then fall back to LoadingBundle if any bundle is still null. For example,
		// with three characters where only the second returns null, onReady is deferred to Update.
		subtask = SubTask.Ready;
		
		foreach( CharacterData data in CharacterDataManager.I.Datas ) {
			AssetBundle bundle_ui = null;
			assetUIKeys[data.id] = assetUtility.LoadDiagnosisCharacterUI( data.id, 1, out bundle_ui );
			if( bundle_ui == null ) {
				subtask = SubTask.LoadingBundle;
			}
		}
		
		if( subtask == SubTask.Ready && onReady != null ) {
			onReady();
		}
	}
	
	public void startDiagnosis( bool isBigDL ) {
		isBigDownload = isBigDL;
		
		top.gameObject.SetActive( true );
		result.gameObject.SetActive( false );
		
		// The progress bar is only visible for a big download, matching the early return in
		// SetLoadRatio.
		progressBar.gameObject.SetActive( isBigDL );
		
		top.prepareUI();
		
		FadeController.FadeIn( 0.3f );
		subtask = SubTask.FadingIn;
	}
	
	public void SetLoadRatio( float ratio )
	{
		if ( !isBigDownload )
			return;

		progressBar.value = ratio;
		// A ratio of 0.456 shows "45%".
		progressLabel.text = string.Format("{0}%", Mathf.FloorToInt( ratio * 100.0f ) );
		
		// Only an exact 1.0 enables the character-select button. Freeze keeps a later result init
		// from graying and disabling it again.
		if ( ratio == 1.0f ) {
			UIButton button = result.charSelectButton;
			button.collider.enabled = true;
			UISprite sprite = GameUtility.FindChildComponent<UISprite>(button.gameObject, "Background");
			sprite.color = Color.white;
			result.Freeze();
		}
	}
	
	public float GetLoadRatio()
	{
		return 0.0f;
	}
	
	private void startResult() {
		top.gameObject.SetActive( false );
		result.gameObject.SetActive( true );
		
		result.init( isBigDownload, assetUtility, assetUIKeys );
		
		FadeController.FadeIn( 0.3f );
		subtask = SubTask.FadingIn;
	}
	
	void result_onButton (DiagnosisResultController.Button button) {
		switch ( button ) {
		case DiagnosisResultController.Button.DiagnosisAgain: 
			// Restarting keeps the same download flag, and prepareUI rebuilds the question screen.
			startDiagnosis( isBigDownload );
			break;
			
		case DiagnosisResultController.Button.Continue:
			if( onFinished != null ) {
				onFinished();
			}
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		switch ( subtask ) {
		case SubTask.LoadingBundle:
			// If any key is still loading, stay in LoadingBundle and check again next frame.
			foreach ( KeyValuePair< int, string> pair in assetUIKeys ) {
				if( !assetUtility.IsDone( pair.Value ) ) {
					return;
				}
			}
			subtask = SubTask.Ready;
			if( onReady != null ) {
				onReady();
			}
			break;
			
		case SubTask.FadingIn:
			if( FadeController.IsExecFade() ) {
				return;
			}
			header.StartHeaderAnime();
			footer.StartFooterAnime();
			subtask = SubTask.HeaderAnimation;
			break;
			
		case SubTask.HeaderAnimation:
			// Idling is reached only after both the header and footer animations have stopped.
			if( header.IsExecHeaderAnime() || footer.IsExecFooterAnime() ) {
				return;
			}
			subtask = SubTask.Idling;
			break;
		}
	}
}
