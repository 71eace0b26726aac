/*
 * Sets up an on-screen debug overlay: a screen-sized black background at 80% alpha on the first
 * child and a text label on the second. ShowDebugMessage writes to that label through a static
 * reference and does nothing until some instance has run Awake.
 */
using UnityEngine;

public class DebugWindow : MonoBehaviour {
	
	private static UITexture debugBg;
	private static UILabel debugLabel;
	
	private void Awake(){
		// A 2x2 all-black texture is enough, because the child holding it is scaled to the screen
		// size below.
		Texture2D texture = new Texture2D(2,2);
		
		texture.SetPixel( 0,0, Color.black );
		texture.SetPixel( 1,0, Color.black );
		texture.SetPixel( 0,1, Color.black );
		texture.SetPixel( 1,1, Color.black );

		texture.Apply();
		debugBg = transform.GetChild( 0 ).GetComponent<UITexture>();
		debugBg.mainTexture = texture;
		debugBg.alpha = 0.8f;
		transform.GetChild( 0 ).localScale = new Vector3( Screen.width, Screen.height, 1 );
		debugLabel = transform.GetChild( 1 ).GetComponent<UILabel>();
	}
	
	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}

	public static void ShowDebugMessage( string debugText ){
		if( debugLabel ){
			debugLabel.text = debugText;
		}
	}
}
