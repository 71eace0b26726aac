/*
 * Shows a brief white flash over the background area. Start hides the object and, one frame later,
 * builds a 16x16 opaque white texture for it. On sizes the texture to GuiConfig's BackgroundRect
 * and starts a frame counter. Update blinks the texture from that counter, and Done then leaves it
 * transparent but active until Off.
 */
using UnityEngine;
using System.Collections;

public class FlashEffect : MonoBehaviour
{
	private const int STEP_MAX = 12 ;

	//	state machine
	private enum StepCode
	{
		Off ,
		On ,
		Done
	} ;

	private static FlashEffect _Instance ;
	private StepCode _Step ;
	private int _StepCount ;
	public UITexture TextureObject ;
	private Texture2D ImageFlash ;

	public static FlashEffect Singleton()
	{
		if ( _Instance == null )
		{
			_Instance = FindObjectOfType( typeof( FlashEffect ) ) as FlashEffect ;
		}
		return _Instance ;
	}

	private void Start()
	{
		StartCoroutine( CreateFlashImage() ) ;
		Off() ;
	}

	private IEnumerator CreateFlashImage()
	{
		yield return 0 ;
		ImageFlash = new Texture2D( 16 , 16 ) ;
		Color[] colors = new Color[ ImageFlash.width * ImageFlash.height ];
		for ( int n = 0 ; n<colors.Length ; n++ )
		{
			colors[ n ] = new Color( 1.0f , 1.0f , 1.0f , 1.0f ) ;
		}
		ImageFlash.SetPixels( colors ) ;
		ImageFlash.Apply() ;
		TextureObject.mainTexture = ImageFlash ;
	}

	public void On()
	{
		TextureObject.gameObject.SetActive( true ) ;
		// While a flash is running or done, On only re-shows the object and doesn't restart it, so
		// a new flash needs Off first.
		if ( _Step != StepCode.Off )
		{
			return ;
		}
		Rect rectGui = GuiConfig.Singleton().BackgroundRect ;
		TextureObject.width = ( int )rectGui.width ;
		TextureObject.height = ( int )rectGui.height ;
		_Step = StepCode.On ;
		_StepCount = 0 ;
	}

	public void Off()
	{
		_Step = StepCode.Off ;
		TextureObject.gameObject.SetActive( false ) ;
	}

	private void Done()
	{
		if ( _Step != StepCode.On )
		{
			return ;
		}
		_Step = StepCode.Done ;
		EnableImage( false ) ;
	}

	private void Update()
	{
		if ( _Step == StepCode.On )
		{
			// _StepCount runs from 0 to 11, so the texture is opaque only at counts 2, 6 and 10.
			// That gives three one-frame flashes across twelve frames.
			EnableImage( ( ( _StepCount % 4 ) == 2 ) ) ;
			_StepCount++ ;
			if ( _StepCount >= STEP_MAX )
			{
				Done() ;
			}
		}
	}

	private void EnableImage( bool enable )
	{
		TextureObject.color = enable == false ? new Color( 1.0f , 1.0f , 1.0f , 0.0f ) : new Color( 1.0f , 1.0f , 1.0f , 1.0f ) ;
	}
}
