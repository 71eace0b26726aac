/*
 * Shows one story image on the attached UITexture and can animate it with a shake, an eased move,
 * or a looping swap between two textures. Setup reads an ArticleImage's units, loads textures from
 * TextureManager, then places and scales the image from ActFix data and picks the effect. Update
 * advances _Step in units of 30 per second and applies whichever effect is set. Positions and
 * sizes are fractions of GuiConfig's BackgroundRect, so they depend on that rect having been
 * computed.
 */
using UnityEngine ;
using StoryPlay ;

internal class ImageEffect : MonoBehaviour
{
	private const float SHAKE_STEP_MAX = 60 ;
	private const float MOVE_STEP_MAX = 90 ;
	private const float FRAME_PER_SEC = 30 ;
	/// <summary>
	/// StepMax is the effect length in step units. Starting at 1 keeps Update's ratio defined
	/// before any effect sets it.
	/// </summary>
	private float StepMax = 1.0f ;
	private float _Step ;
	private UITexture _TextureObject ;
	private Vector3 _OriginPosition ;
	private Vector3 _DestinationPosition ;
	private ActMove _Move ;
	private ActShake _Shake ;
	private Texture _OriginTexture ;
	private Texture _DestinationTexture ;
	private ActSwap _Swap ;

	private Texture EffectTexture
	{
		get
		{
			return _TextureObject.mainTexture ;
		}
		set
		{
			if ( _TextureObject == null )
			{
				print( "#" + name + " is NULL" ) ;
				return ;
			}
			_TextureObject.mainTexture = value ;
		}
	}

	private float EffectAlpha
	{
		set
		{
			_TextureObject.color = new Color( 1.0f , 1.0f , 1.0f , value ) ;
		}
	}

	/// <summary>
	/// Offsets are applied from _OriginPosition, not the current position, so calls across frames
	/// don't accumulate.
	/// </summary>
	private void MoveDelta( float x , float y )
	{
		Vector3 v = _OriginPosition ;
		v.x += x ;
		v.y += y ;
		transform.localPosition = v ;
	}

	private void SetScale( float x , float y )
	{
		if ( _TextureObject == null || _OriginTexture == null )
		{
			return ;
		}
		Rect rectGui = GuiConfig.Singleton().BackgroundRect ;
		// A zero scale means unspecified, and one zero keeps the texture's aspect. Example: y 0.5,
		// background height 720 and a 400x300 texture give height 360 and width 360/300*400 = 480.
		if ( ( x == 0.0f ) && ( y == 0.0f ) )
		{
			//	画像をフルリサイズ
			_TextureObject.width = _OriginTexture.width ;
			_TextureObject.height = _OriginTexture.height ;
		}
		else if ( ( x == 0.0f ) && ( y != 0.0f ) )
		{
			//	画像を縦にリサイズ
			_TextureObject.height = ( int )( rectGui.height * y ) ;
			_TextureObject.width = ( int )( rectGui.height * y / _OriginTexture.height * _OriginTexture.width ) ;
		}
		else if ( ( x != 0.0f ) && ( y == 0.0f ) )
		{
			//	画像を横にリサイズ
			_TextureObject.width = ( int )( rectGui.width * x ) ;
			_TextureObject.height = ( int )( rectGui.width * x / _OriginTexture.width * _OriginTexture.height ) ;
		}
		else
		{
			//	画像を縦横にリサイズ
			_TextureObject.width = ( int )( rectGui.width * x ) ;
			_TextureObject.height = ( int )( rectGui.height * y ) ;
		}
	}

	/// <summary>
	/// Vertical and horizontal anchors are separate values, so each anchor moves only one axis, by
	/// a quarter or half of the background. For example, MORE_LEFT on a 960-wide background gives x
	/// = -480.
	/// </summary>
	private Vector3 Anchor2Vector3( AnchorType t )
	{
		Vector3 vector = new Vector3( 0.0f , 0.0f , 0.0f ) ;
		if ( t == AnchorType.MORE_TOP )
		{
			vector.y = 0.50f ;
		}
		if ( t == AnchorType.TOP )
		{
			vector.y = 0.25f ;
		}
		if ( t == AnchorType.BOTTOM )
		{
			vector.y = -0.25f ;
		}
		if ( t == AnchorType.MORE_BOTTOM )
		{
			vector.y = -0.50f ;
		}
		if ( t == AnchorType.MORE_LEFT )
		{
			vector.x = -0.50f ;
		}
		if ( t == AnchorType.LEFT )
		{
			vector.x = -0.25f ;
		}
		if ( t == AnchorType.RIGHT )
		{
			vector.x = 0.25f ;
		}
		if ( t == AnchorType.MORE_RIGHT )
		{
			vector.x = 0.50f ;
		}
		Rect rectGui = GuiConfig.Singleton().BackgroundRect ;
		return new Vector3( rectGui.width * vector.x , rectGui.height * vector.y , 0.0f );
	}

	private void Start()
	{
		_TextureObject = GetComponent< UITexture >() ;
		if ( _TextureObject == null )
		{
			Log.Singleton().Error = "NO UITexture ! @" + name ;
			return ;
		}
		_TextureObject.mainTexture = null ;
	}

	public bool IsActive()
	{
		// A swap alone never counts as active.
		return ( ( _Move != null ) || ( _Shake != null ) ) && ( _Step < StepMax ) ;
	}

	private void Reset()
	{
		_Move = null ;
		_Shake = null ;
		_Swap = null ;
		transform.localPosition = _OriginPosition ;
		EffectTexture = _OriginTexture ;
		_Step = 0 ;
	}

	private void Clear()
	{
		_OriginTexture = null ;
		_DestinationTexture = null ;
		Reset() ;
	}

	public void Setup( ArticleImage image )
	{
		if ( image == null )
		{
			Clear() ;
			return ;
		}
		foreach ( Unit u in image.Units )
		{
			// Scanning stops at the first unit equal to the effect already set, so that effect
			// isn't restarted.
			if ( u.Equals( _Shake ) || u.Equals( _Move ) || u.Equals( _Swap ) )
			{
				break ;
			}
			// Effect units are recognized only inside this branch, so each must also be an ActFix.
			// Each ActFix clears earlier state, so the last one processed wins.
			if ( u is ActFix )
			{
				Clear() ;
				TextureManager tm = TextureManager.Singleton() ;
				//	データ構造解析
				_OriginTexture = tm.Get( image.Name ) ;
				EffectTexture = _OriginTexture ;
				if ( EffectTexture == null )
				{
					// With no texture found, the unit is skipped and the cleared state stays.
					continue ;
				}
				ActFix af = u as ActFix ;
				_OriginPosition = Anchor2Vector3( af.Origin ) ;
				transform.localPosition = _OriginPosition ;
				EffectAlpha = 1.0f ;
				SetScale( af.WidthScale , af.HeightScale ) ;
				//	効果
				if ( u is ActShake )
				{
					_Shake = u as ActShake ;
					StepMax = SHAKE_STEP_MAX ;
				}
				else if ( u is ActMove )
				{
					_Move = u as ActMove ;
					_DestinationPosition = Anchor2Vector3( _Move.Destination ) ;
					StepMax = MOVE_STEP_MAX ;
				}
				else if ( u is ActSwap )
				{
					_Swap = u as ActSwap ;
					_OriginTexture = EffectTexture ;
					_DestinationTexture = tm.Get( _Swap.SubName ) ;
					StepMax = _Swap.MainFrame + _Swap.SubFrame ;
				}
			}
		}
		// Calling Update right away applies the starting pose before the next frame.
		Update() ;
	}

	private void Update()
	{
		float step = _Step / StepMax ;
		if ( step > 1.0f )
		{
			step = 1.0f ;
		}
		if ( _Shake != null )
		{
			// The shake swings by 5% of the screen dimension over four cycles and is damped by 1 -
			// step². At step 0.0625 on a 1280-wide screen, d is about 0.0498, which is roughly 64
			// pixels. Once step reaches 1, d is 0 and the image rests at its origin.
			float d = 0.05f * Mathf.Sin( 2.0f * Mathf.PI * 4.0f * step ) * ( 1.0f - step * step ) ;
			if ( _Shake.Direction == DirectionType.HORIZONTAL )
			{
				MoveDelta( d * Screen.width , 0.0f ) ;
			}
			else if ( _Shake.Direction == DirectionType.VERTICAL )
			{
				MoveDelta( 0.0f , d * Screen.height ) ;
			}
			_Step += DeltaStep() ;
		}
		if ( _Move != null )
		{
			// rate² = sin²(π·step/2) eases from 0 to 1. At step 0.5 it is 0.5, halfway to the
			// destination.
			float rate = Mathf.Sin( Mathf.PI * step / 2.0f ) ;
			Vector3 mod = ( _DestinationPosition - _OriginPosition ) * rate * rate ;
			MoveDelta( mod.x , mod.y ) ;
			_Step += DeltaStep() ;
		}
		if ( _Swap != null )
		{
			// s is _Step modulo StepMax, so the swap repeats indefinitely.
			float s = _Step - Mathf.Floor( _Step / StepMax ) * StepMax ;
			float alpha = 1.10f ;
			float[] p = new float[ 3 ] { 0 , _Swap.MainFrame , StepMax } ;
			foreach ( float num in p )
			{
				float d = s - num ;
				float sigma = 2.0f ;//	半値幅
				// Gaussian dips with width 2 sit at s = 0, MainFrame and StepMax. Starting from
				// 1.1, alpha clamps to 1 away from the dips and drops near 0.1 at their centres.
				// Example: MainFrame 30, SubFrame 30 and s = 2 give alpha ≈ 1.1 - 0.368 ≈ 0.73.
				float f = Mathf.Exp( -( d * d ) / ( sigma * sigma ) ) ;
				alpha -= f ;
			}
			if ( alpha > 1.0f )
			{
				alpha = 1.0f ;
			}
			if ( alpha < 0.0f )
			{
				alpha = 0.0f ;
			}
			EffectAlpha = alpha ;
			if ( s < _Swap.MainFrame )
			{
				EffectTexture = _OriginTexture ;
			}
			else
			{
				EffectTexture = _DestinationTexture ;
			}
			_Step += DeltaStep() ;
		}
	}

	private float DeltaStep()
	{
		// One frame at 30 fps adds 1 step, and a long hitch adds at most 3 because frame time is
		// capped at 0.1 s.
		return Mathf.Min( Time.deltaTime , 0.1f ) * FRAME_PER_SEC ;
	}
}
