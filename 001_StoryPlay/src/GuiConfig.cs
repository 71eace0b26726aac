/*
 * Computes screen layout from the UI root size, the splash image's aspect and the fit mode in
 * Config. FitDisplay fits the background rect, limits every listed camera to the same viewport,
 * then converts to screen pixels to derive the text area and font sizes. Other effects read
 * BackgroundRect through Singleton. Start caps the frame rate at 30.
 */
using UnityEngine;
using StoryPlay ;

public class GuiConfig : MonoBehaviour
{
	public int BigFontSize { get; private set ; }
	public int FontSize { get; private set ; }
	public int MiniFontSize { get; private set ; }
	public Rect TextAreaRect { get ; set ; }
	public Rect BackgroundRect  { get; private set ; }
	public Rect CameraRect  { get; private set ; }
	private static GuiConfig _Instance ;
	public UIRoot Root ;
	public Camera[] Cameras ;
	public Texture2D SplashImage ;
	public Texture2D MaskImage ;	
	public Font DefaultFont ;
	public Font NameFont ;

	public static GuiConfig Singleton()
	{
		if ( _Instance == null )
		{
			_Instance = FindObjectOfType( typeof( GuiConfig ) ) as GuiConfig ;
		}
		return _Instance ;
	}

	private void Start()
	{
		Application.targetFrameRate = 30 ;
	}

	public void FitDisplay( Config config )
	{
		Rect rectRoot = new Rect( 0 , 0 , Root.manualWidth , Root.activeHeight ) ;
		Vector2 vSource = new Vector2( SplashImage.width , SplashImage.height ) ;
		if ( config.DisplayFit == Config.DisplayFitCode.HEIGHT )
		{
			//	高さフィット
			float w = rectRoot.height  * vSource.x / vSource.y ;
			// Example: with a 1280x720 root and an 800x600 splash, w = 720*800/600 = 960 and x =
			// (1280-960)/2 = 160, giving (160, 0, 960, 720). A fit mode matching no branch leaves
			// BackgroundRect at its previous value.
			BackgroundRect = new Rect( ( rectRoot.width - w ) / 2.0f , 0 , w , rectRoot.height ) ;
		}
		else if ( config.DisplayFit == Config.DisplayFitCode.WIDTH )
		{
			//	幅フィット
			float h = rectRoot.width * vSource.y / vSource.x ;
			BackgroundRect = new Rect( 0 , ( rectRoot.height - h ) / 2.0f , rectRoot.width , h ) ;
		}
		else if (  ( config.DisplayFit == Config.DisplayFitCode.NO_NEED ) || ( config.DisplayFit == Config.DisplayFitCode.WIDTH_HEIGHT ) )
		{
			//	全画面フィット
			BackgroundRect = new Rect( 0 , 0 , rectRoot.width , rectRoot.height ) ;
		}
		// Dividing by the root size turns the rect into 0..1 viewport coordinates, so the example
		// above becomes (0.125, 0, 0.75, 1).
		CameraRect = new Rect( BackgroundRect.xMin / rectRoot.width , BackgroundRect.yMin / rectRoot.height , BackgroundRect.width / rectRoot.width , BackgroundRect.height / rectRoot.height ) ;
		//	カメラの有効範囲更新
		for ( int i=0 ; i<Cameras.Length ; i++ )
		{
			Cameras[ i ].rect = CameraRect ;
		}
		//	フォント計算
		float rateGui = Screen.width / rectRoot.width ;
		// rateGui is a width ratio, and it scales both axes from root units to screen pixels.
		Rect rectGui = new Rect( BackgroundRect.x * rateGui , BackgroundRect.y * rateGui , BackgroundRect.width * rateGui , BackgroundRect.height * rateGui ) ;
		float areaWidth = rectGui.width * 1.0f ;
		float areaHeight = rectGui.height * 0.2f ;
		float areaMergin = areaWidth / 20.0f ;
		// The text area is the bottom 20% of the background. It starts one twentieth of the width
		// in from the left, and its width is cut by that margin so its right edge meets the
		// background's edge.
		TextAreaRect = new Rect( rectGui.x + areaMergin , rectGui.yMax - areaHeight , areaWidth - areaMergin , areaHeight ) ;
		// A 960-pixel-wide area gives font sizes 67, 48 and 38 after truncation.
		BigFontSize = ( int )( rectGui.width * 0.07f ) ;
		FontSize = ( int )( rectGui.width * 0.05f ) ;
		MiniFontSize = ( int )( rectGui.width * 0.04f ) ;
		Log.Singleton().Info = "FontSize=" + FontSize + ", MiniFontSize=" + MiniFontSize ;
	}
}
