/*
 * Draws a full-screen cover over the story view with two UITexture layers: either two shutter
 * halves that slide across the screen, or one tinted plain texture whose alpha fades. On chooses
 * the type, and a Prepare method fills in the start and end offsets and alpha. LateUpdate then
 * blends between them over about one second of capped frame time. Callers reach the component
 * through a lazily found singleton.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 画面を暗くするエフェクト
/// </summary>
class BlindEffect : MonoBehaviour
{

	/// <summary>
	/// タイプコード：エフェクトの種類
	/// </summary>
	public enum TypeCode
	{
		NONE,
		SHUTTER_OUT,	// シャッターを下す
		SHUTTER_IN,		// シャッターを上げる
		FADE_OUT,		// フェードアウトさせる
		FADE_IN,		// フェードインした状態でスタートする
		WHITE_OUT,
		WHITE_IN,
	}

	/// <summary>
	/// ステップコード：フェード中の状態
	/// </summary>
	public enum StepCode
	{
		NONE,
		DOING,
		DONE,
	}

	// ステップの時刻：最初の停止と最後の停止
	private const float STEP_START = 0.2f;
	/// <summary>
	/// Before 0.2 the start pose holds and after 0.8 the end pose holds, with the blend running in
	/// between; the step finishes once the count passes STEP_MAX.
	/// </summary>
	private const float STEP_END = 0.8f;
	private const float STEP_MAX = 1.0f;

	// シングルトンでアクセス
	private static BlindEffect _Instance = null;
	private TypeCode _Type = TypeCode.NONE;
	private StepCode _Step = StepCode.NONE;
	/// <summary>
	/// Seconds since the current effect began, advanced by the capped DeltaTime.
	/// </summary>
	private float _StepCount = 0;

	// それぞれのフェードの最初と最後のオブジェクト
	public UITexture ImageL;
	public UITexture ImageR;

	// シャッターの表示画像
	public Texture2D ShutterImage;
	private Texture2D MaskImage;

	// 画面表示領域
	private Rect _Background;
	/// <summary>
	/// Start and end values for alpha and for each image's horizontal offset, given as fractions of
	/// the background width that SetX multiplies out.
	/// </summary>
	private float _AStart;
	private float _AEnd;
	private float _LStart;
	private float _LEnd;
	private float _RStart;
	private float _REnd;

	/// <summary>
	/// アクセスはシングルトンで
	/// </summary>
	public static BlindEffect Singleton()
	{
		if (_Instance == null)
		{
			// Looks the object up in the scene once and caches it; the result stays null if the
			// scene has none.
			_Instance = GameObject.FindObjectOfType(typeof(BlindEffect)) as BlindEffect;
		}
		return _Instance;
	}

	/// <summary>
	/// アクティブかどうか
	/// </summary>
	public bool IsActive()
	{
		// False both before an effect starts and after it finishes, so DONE counts as inactive.
		return _Step == StepCode.DOING;
	}

	/// <summary>
	/// コンソール用デバッグ情報
	/// </summary>
	public string Print()
	{
		return "Blind: " + _Type.ToString() + " Step=" + _Step.ToString() + " Count=" + _StepCount;
	}

	/// <summary>
	/// 開始時に一度呼び出される：
	/// </summary>
	public void Start()
	{
		// インスタンスを取得
		BlindEffect.Singleton();

		// エフェクトをオフにして終了
		Off();

		// マスク画像を生成
		StartCoroutine(CreateMaskImage());
	}

	/// <summary>
	/// マスク画像を生成する
	/// </summary>
	IEnumerator CreateMaskImage()
	{
		// Builds a plain white 16x16 texture right away, then waits one frame. Fade types draw with it,
		// tinted by SetColor, so they need it to exist first.
		MaskImage = new Texture2D(16, 16);

		// Every pixel is opaque white, so the colour and alpha come only from the UITexture
		// colour.
		Color[] pixels = new Color[16 * 16];
		for (int i = 0; i < pixels.Length; ++i)
		{
			Color color = new Color(1, 1, 1, 1);
			pixels[i] = color;
		}

		MaskImage.SetPixels(pixels);
		MaskImage.Apply();
		yield return 0;
	}

	/// <summary>
	/// エフェクト開始
	/// </summary>
	public void On(TypeCode type)
	{
		// A running effect cannot be replaced; the call is dropped until the effect finishes.
		if (_Step == StepCode.DOING)
		{
			return;
		}

		// Asking again for a type that has already finished is ignored, so its end state stays;
		// after Off the same type can run again.
		if (_Step == StepCode.DONE && _Type == type)
		{
			return;
		}

		// Read before any Prepare call because SetTexture and SetX size and place the images from
		// it.
		_Background = GuiConfig.Singleton().BackgroundRect;

		if (type == TypeCode.SHUTTER_IN)
		{
			PrepareShutterIn();
		}
		else if (type == TypeCode.SHUTTER_OUT)
		{
			PrepareShutterOut();
		}
		else if (type == TypeCode.FADE_OUT)
		{
			PrepareFadeOut(new Color(0, 0, 0, 1));
		}
		else if (type == TypeCode.FADE_IN)
		{
			PrepareFadeIn(new Color(0, 0, 0, 1));
		}
		else if (type == TypeCode.WHITE_OUT)
		{
			PrepareFadeOut(new Color(1, 1, 1, 1));
		}
		else if (type == TypeCode.WHITE_IN)
		{
			PrepareFadeIn(new Color(1, 1, 1, 1));
		}
	}

	/// <summary>
	/// シャッターを上げる形でエフェクト開始
	/// </summary>
	private void PrepareShutterIn()
	{
		SetColor(ImageL, Color.white);
		SetTexture(ImageL, ShutterImage);
		SetAngle(ImageL, 0);

		SetTexture(ImageR, ShutterImage);
		// The right half uses the same image turned half a turn, so the two panels mirror each
		// other.
		SetAngle(ImageR, 180);

		// Both halves start covering the screen at 0 and move out one screen width to either side:
		// left to -width, right to +width.
		_LStart = 0.0f;
		_LEnd = -1.0f;
		_RStart = 0.0f;
		_REnd = 1.0f;

		_AStart = _AEnd = 1.0f;
		SetX(ImageL, _LStart);
		SetAlpha(ImageL, _AStart);

		SetX(ImageR, _RStart);
		SetAlpha(ImageR, _AStart);

		PrepareStep();
		_Type = TypeCode.SHUTTER_IN;
	}

	private void PrepareShutterOut()
	{
		SetColor(ImageL, Color.white);
		SetTexture(ImageL, ShutterImage);
		SetAngle(ImageL, 0);

		SetTexture(ImageR, ShutterImage);
		SetAngle(ImageR, 180);

		// The reverse of shutter in: the halves start a full width off each side and meet at 0.
		// There is no SetX here, so the first LateUpdate places them.
		_LStart = -1.0f;
		_LEnd = 0.0f;
		_RStart = 1.0f;
		_REnd = 0.0f;
		_AStart = _AEnd = 1.0f;

		PrepareStep();
		_Type = TypeCode.SHUTTER_OUT;
	}

	private void PrepareFadeOut(Color color)
	{
		SetColor(ImageL, color);
		SetTexture(ImageL, MaskImage);
		SetAngle(ImageL, 0);
		// Fades draw only ImageL; LateUpdate still moves and fades the cleared right image.
		SetTexture(ImageR, null);

		_LStart = 0.0f;
		_LEnd = 0.0f;
		_AStart = 0.0f;
		_AEnd = 1.0f;

		PrepareStep();
		_Type = TypeCode.FADE_OUT;
	}

	private void PrepareFadeIn(Color color)
	{
		SetColor(ImageL, color);
		SetTexture(ImageL, MaskImage);
		SetAngle(ImageL, 0);
		SetTexture(ImageR, null);

		_LStart = 0.0f;
		_LEnd = 0.0f;
		_AStart = 1.0f;
		_AEnd = 0.0f;

		// Applies full cover at once so the screen is hidden before the first LateUpdate runs.
		SetX(ImageL, _LStart);
		SetAlpha(ImageL, _AStart);

		PrepareStep();
		_Type = TypeCode.FADE_IN;
	}

	private void PrepareStep()
	{
		_Step = StepCode.DOING;
		_StepCount = 0;
	}

	/// <summary>
	/// エフェクトオフ
	/// </summary>
	public void Off()
	{
		SetTexture(ImageL, null);
		SetTexture(ImageR, null);
		// Stops LateUpdate from touching the images until the next On.
		_Step = StepCode.NONE;
	}

	/// <summary>
	/// 毎フレーム、表示を照合する
	/// </summary>
	private void LateUpdate()
	{
		if (_Step == StepCode.NONE)
		{
			return;
		}

		// 二段階フェードの表示
		if (_Step == StepCode.DOING)
		{
			// ステップカウンターから、フェードゲージを算出
			float rateC = (_StepCount - STEP_START) / (STEP_END - STEP_START);
			// Example: at count 0.5 the rate is (0.5-0.2)/0.6 = 0.5. At 0.1 it clamps to 0, and at
			// 0.9 it clamps to 1.
			if (rateC < 0)
			{
				rateC = 0;
			}
			if (rateC > 1)
			{
				rateC = 1;
			}
			// Linear blend: for FADE_OUT at rate 0.5 the alpha is 0.5. Both images share the same
			// alpha.
			float alpha = (1 - rateC) * _AStart + rateC * _AEnd;
			float pos1 = (1 - rateC) * _LStart + rateC * _LEnd;
			SetX(ImageL, pos1);
			SetAlpha(ImageL, alpha);

			float pos2 = (1 - rateC) * _RStart + rateC * _REnd;
			SetX(ImageR, pos2);
			SetAlpha(ImageR, alpha);
		}

		// カウント加算
		_StepCount += DeltaTime();
		// Once DONE, the drawing block is skipped and the last blended pose stays on screen while
		// the count keeps rising.
		if (_StepCount > STEP_MAX)
		{
			_Step = StepCode.DONE;
			return;
		}
	}

	private void SetTexture(UITexture o, Texture t)
	{
		o.mainTexture = t;
		// Every texture change resizes the image to the background size that On cached.
		o.width = (int)_Background.width;
		o.height = (int)_Background.height;
	}

	private void SetAngle(UITexture o, float angle)
	{
		Vector3 e = o.transform.localEulerAngles;
		e.z = angle;
		o.transform.localEulerAngles = e;
	}

	private void SetX(UITexture o, float rate)
	{
		Vector3 p = o.transform.localPosition;
		p.x = _Background.width * rate;
		o.transform.localPosition = p;
	}

	private void SetColor(UITexture o, Color c)
	{
		o.color = c;
	}

	private void SetAlpha(UITexture o, float a)
	{
		Color c = o.color;
		c.a = a;
		o.color = c;
	}

	private float DeltaTime()
	{
		// Caps a frame at 0.1 seconds, so a long stall moves the effect at most a tenth of its
		// timeline.
		return Mathf.Min(Time.deltaTime, 0.1f);
	}

}
