/*
 * Builds the diagnosis result screen. init receives the bundle keys, sets up the character-select
 * button for the download state, then calls initUI. initUI rebuilds a banner per character from
 * the banner_0 template, skins it from that character's atlas, wires its click to switchCharacter
 * and orders the grid by the ranking from RandomizePercentage. It then shows the top character and
 * starts the animations that Awake held at speed zero. switchCharacter swaps five character
 * sprites, the title and detail text, the percentage and the sample voice. The two button handlers
 * report to the owner through onButton.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiagnosisResultController : MonoBehaviour {
	public enum Button {
		DiagnosisAgain,
		Continue
	}
	
	public delegate void ButtonHandler (Button button);
	
	private enum SubTask {
		LoadingBundle,
		TitleAnimation,
		Idling	
	}
	
	private SubTask					subtask = SubTask.Idling;
	
	public UnityEngine.Animation 	TopAnimation;
	public GameObject				character;
	public UIGrid					bannerGrid;
	public GameObject				banner_0;
	public UIButton					charSelectButton;
	public UILabel					typeLabel;
	public UILabel					detailLabel;
	public RandomizePercentage		percentage;
	
	private AssetUtility			assetUtility;
	private Dictionary<int, string>	assetUIKeys;
	private string					sampleVoiceFile = string.Empty;
	/// <summary>
	/// Set by Freeze once the download finishes. After that, init leaves the button's collider and
	/// color as the loading controller set them.
	/// </summary>
	private bool					freeze = false;

	public event ButtonHandler onButton;
	
	// Use this for initialization
	void Awake () {
		// Speed zero holds both animations until initUI sets the speed to 1 and plays them.
		TopAnimation[ TopAnimation.clip.name ].speed = 0.0f;
		UnityEngine.Animation animation = character.animation;
		animation[ animation.clip.name ].speed = 0.0f;
	}
	
	public void init(bool isBigDL, AssetUtility assetUtility, Dictionary<int, string> assetUIKeys) {
		this.assetUtility = assetUtility;
		this.assetUIKeys = assetUIKeys;

		// Must run before initUI, which reads the rankings and topCharaId computed here.
		percentage.init();
		
		UISprite buttonSprite = GameUtility.FindChildComponent< UISprite >( charSelectButton.gameObject, "Background" );

		// During a big download the button stays disabled and grayed until SetLoadRatio reaches 1.
		if ( !freeze )
			charSelectButton.collider.enabled = !isBigDL;

		if ( isBigDL ) {
			charSelectButton.normalSprite = "BtnDiagnosisResultNext";
			buttonSprite.spriteName = "BtnDiagnosisResultNext";
			if ( !freeze )
				buttonSprite.color = Color.gray;
		} else {
			charSelectButton.normalSprite = "BtnDiagnosisResultBack";
			buttonSprite.spriteName = "BtnDiagnosisResultBack";
			if ( !freeze )
				buttonSprite.color = Color.white;
		}

		initUI();
	}
	
	private void initUI() {
		// Detaching the template keeps DestroyChildrenImmediate from destroying it. Hiding it
		// keeps it off screen while clones are made.
		banner_0.transform.parent = null;
		banner_0.SetActive( false );

		Utility.DestroyChildrenImmediate( bannerGrid.gameObject );
		
		// Slots are indexed by ranking; a character with no ranking leaves a null slot, which
		// is skipped when banners are added to the grid.
		GameObject[] banners = new GameObject[assetUIKeys.Count];
		foreach( KeyValuePair<int, string> pair in assetUIKeys ) {
			int charID = pair.Key;
			string key = pair.Value;

			GameObject banner = (GameObject)Instantiate( banner_0 );
			banner.SetActive( true );
			banner.name = string.Format("Banner_{0}", charID );

			var bundle = assetUtility.GetAssetBundle( key ); 
			Utility.ASSERT_MESS( bundle != null, "InValidAccess" );
			
			// Atlas
			string externalSourcePath = AssetUtility.CreateExternalSourceCharacterPath( charID );
			// The D3 format pads the id, so id 7 gives "character007_ui_diagnosis".
			string atlasName	= string.Format("character{0:D3}_ui_diagnosis", charID );
			UIAtlas atlas = AssetBundleUtility.LoadUIAtlasFromAssetBundle(bundle, externalSourcePath, atlasName);

			UISprite sprite = GameUtility.FindChildComponent< UISprite >( banner, "Background" );
			sprite.atlas = atlas;
			sprite.spriteName = string.Format("character{0:D3}_ui_diag_banner", charID );

			UIButton button = banner.GetComponent< UIButton >();
			button.pressedSprite = sprite.spriteName;
			button.hoverSprite = sprite.spriteName;
			button.normalSprite = sprite.spriteName;
			// The delegate targets switchCharacter by name, and its first parameter is set to this
			// banner's id. EventDelegate.Set replaces any previous onClick handlers.
			EventDelegate d = new EventDelegate(this, "switchCharacter");
			d.parameters[0].value = charID;
			EventDelegate.Set(button.onClick, d);
			
			// A ranking of -1 means the character has no percentage entry. Its banner is created
			// but never added to the grid.
			int pi = percentage.GetPercentageRanking( charID );
			if ( pi >= 0 ) {
				banners[pi] = banner;
			}
		}
		
		foreach ( GameObject banner in banners ) {
			if ( banner == null )
				continue;
			bannerGrid.AddChild( banner.transform );
		}

		// This assumes the grid's parent carries a UIScrollView, and puts the list back at its
		// start.
		bannerGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		
		switchCharacter( percentage.topCharaId );
		
		bannerGrid.Reposition();
		
		UnityEngine.Animation animation = character.animation;
		TopAnimation[ TopAnimation.clip.name ].speed = 1.0f;
		TopAnimation.Play();
		animation[ animation.clip.name ].speed = 1.0f;
		animation.Play();
	}
	
	
	private void switchCharacter(int charID) {
		// An id missing from assetUIKeys, or below from results, throws KeyNotFoundException.
		string key = assetUIKeys[charID];
		
		var bundle = assetUtility.GetAssetBundle( key ); 
		Utility.ASSERT_MESS( bundle != null, "InValidAccess" );
		
		string externalSourcePath = AssetUtility.CreateExternalSourceCharacterPath( charID );
		string atlasName	= string.Format("character{0:D3}_ui_diagnosis", charID );
		UIAtlas atlas = AssetBundleUtility.LoadUIAtlasFromAssetBundle(bundle, externalSourcePath, atlasName);
		
		UISprite sprite = character.transform.Find("Background").GetComponent< UISprite >();
		sprite.atlas		= atlas;
		// All five sprites come from the same atlas and follow one pattern, differing only in
		// suffix.
		sprite.spriteName	= string.Format("character{0:D3}_ui_diag_bg", charID );
		sprite.MakePixelPerfect();
		
		sprite = character.transform.Find("Character").GetComponent< UISprite >();
		sprite.atlas		= atlas;
		sprite.spriteName	= string.Format("character{0:D3}_ui_diag_body", charID );
		sprite.MakePixelPerfect();
		
		sprite = character.transform.Find("Voice").GetComponent< UISprite >();
		sprite.atlas		= atlas;
		sprite.spriteName	= string.Format("character{0:D3}_ui_diag_cv", charID );
		sprite.MakePixelPerfect();
		
		sprite = character.transform.Find("Name").GetComponent< UISprite >();
		sprite.atlas		= atlas;
		sprite.spriteName	= string.Format("character{0:D3}_ui_diag_name", charID );
		sprite.MakePixelPerfect();
		sprite = character.transform.Find("Catch").GetComponent< UISprite >();
		sprite.atlas		= atlas;
		sprite.spriteName	= string.Format("character{0:D3}_ui_diag_phrase", charID );
		sprite.MakePixelPerfect();
		
		typeLabel.text = DiagnosisQuestionManager.I.results[charID].title;
		detailLabel.text = DiagnosisQuestionManager.I.results[charID].detail;
		
		percentage.setPercentage( charID );

		// The intro voice path is stored for onSampleVoice. Any playing voice is stopped so the
		// previous character's sample doesn't carry over.
		CharacterData.VoiceType type = CharacterData.VoiceType.Eintro;
		sampleVoiceFile = CharacterDataManager.I.GetCharacterData( charID ).GetVoice( type );
		if( VoiceManager.I.IsPlaying() ) {
			VoiceManager.I.StopVoice();
		}
	}

	public void onDiagnosisAgain() {
		if( onButton != null ) {
			onButton( Button.DiagnosisAgain );
		}
	}
	
	public void onContinue() {
		if( onButton != null ) {
			onButton( Button.Continue );
		}
	}

	public void Freeze()
	{
		freeze = true;
	}

	public void onSampleVoice() {
		// Taps are ignored while any voice is playing.
		if( !VoiceManager.I.IsPlaying() ) {
			VoiceManager.I.PlayVoice( sampleVoiceFile );
		}
	}
}
