/*
 * Shows a speaker name and a message in a dialog, revealing the message one character per frame
 * step into a grid with one UILabel per character. Show clears the previous state, stores the
 * message, applies an optional vibration or big-font effect taken from the article, and activates
 * the object. Update then advances a fractional counter each frame, and SetCharacters fills labels
 * up to that count. ShowFullText lets a caller skip ahead, and IsFullTextShown reports done only
 * after the text plus a trailing wait has passed. Start must run before Show, because it caches
 * the label array and the original position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NTextSocialDialog : MonoBehaviour
{
	/// <summary>
	/// Filled by Singleton on first lookup. Start calls Singleton before Hide so the lookup runs
	/// while the object is still active, since FindObjectOfType skips inactive objects.
	/// </summary>
	private static NTextSocialDialog _Instance;

	private Vector3 _PositionOrigin;
	private string _FullText;
	/// <summary>
	/// Fractional count of revealed characters; it runs past the message length by StreamWait to
	/// make a pause before IsFullTextShown turns true.
	/// </summary>
	private float _StreamCount;
	/// <summary>
	/// One label per display slot, in GetComponentsInChildren order; only the first
	/// _Characters.Length characters of a message are ever drawn.
	/// </summary>
	private UILabel[] _Characters;

	private Vector3 _Position { set { gameObject.transform.localPosition = value; } }

	public UILabel LabelName;
	public UIGrid GridText;
	public Font DynamicFont;
	public Font NameFont;

	public UISprite SpriteBackground;
	public UISprite SpriteName;

	private readonly Color TEXT_COLOR = new Color(0f, 0f, 0f);
	private readonly Color TEXT_COLOR_TRANS = new Color(0f, 0f, 0f, 0.5f);

	/// <summary>
	/// Measured in characters, like _StreamCount; at StreamSpeed 25 a wait of 1 is roughly 0.04 s
	/// when frames are short.
	/// </summary>
	public float StreamWait = 1f;
	public float StreamSpeed = 25f;

	//--------------------------------------------------
	// 初期化
	//--------------------------------------------------
	public static NTextSocialDialog Singleton() {
		// find once
		if (_Instance == null) _Instance = FindObjectOfType<NTextSocialDialog>();
		return _Instance;
	}

	public bool IsShown() { return gameObject.activeSelf; }

	//--------------------------------------------------
	// Unity
	//--------------------------------------------------
	void Start() {
		// ポジションをキャッシュしておく。
		_PositionOrigin = gameObject.transform.localPosition;
		Singleton();
		Initialize();
		Hide();
	}

	private void Initialize() {
		// Collected once here; Clear, SetCharacters and EnableBigText all rely on this array being
		// set.
		_Characters = this.GridText.gameObject.GetComponentsInChildren<UILabel>();
		for (int i = 0; i < _Characters.Length; i++) {
			_Characters[i].trueTypeFont = DynamicFont;
		}
		LabelName.trueTypeFont = NameFont;
	}

	public void Clear() {
		for (int i = 0; i < _Characters.Length; i++) {
			_Characters[i].text = string.Empty;
		}
		_FullText = string.Empty;
		_StreamCount = 0;
	}

	public void Show(StoryPlay.ArticleText t) {
		// Runs before the null check so a null article still leaves empty labels and no pending
		// text.
		Clear();

		if (t == null) {
			HideSoon();
			return;
		}

		this.LabelName.text = t.Speaker;
		_FullText = t.Message;

		bool vibration = false;
		var fontSize = FontSize.NORMAL;
		// With no effect, or an effect of NONE, fontSize stays NORMAL, so a previous BIG message
		// is reverted.
		var eff = t.Search<StoryPlay.ActEffect>() as StoryPlay.ActEffect;
		if (eff != null) {
			if (eff.Text == StoryPlay.TextEffectType.VIBRATION) {
				vibration = true;
			} else if (eff.Text == StoryPlay.TextEffectType.BIG) {
				fontSize = FontSize.BIG;
			}
		}

		EnableBigText(fontSize);

		gameObject.SetActive(true);
		// Started once the dialog is active, since a hidden object cannot run a coroutine.
		if (vibration) StartCoroutine(Vibrating());

		// The name label is hidden when Speaker is null or empty.
		LabelName.gameObject.SetActive(!string.IsNullOrEmpty(t.Speaker));
	}

	/// <summary>
	/// Example: a 10-character message with StreamWait 1 counts as shown once _StreamCount reaches
	/// 11.
	/// </summary>
	public bool IsFullTextShown() { return string.IsNullOrEmpty(_FullText) || _StreamCount >= _FullText.Length + StreamWait; }

	/// <summary>
	/// First call on partly streamed text (length 10, count 4.3) returns false and jumps the count
	/// to 10; Update then draws all characters and still adds StreamWait before a later call
	/// returns true.
	/// </summary>
	public bool ShowFullText() {
		if (string.IsNullOrEmpty(_FullText)) return true;
		bool ret = _StreamCount >= _FullText.Length + StreamWait;
		if (_StreamCount < _FullText.Length) _StreamCount = _FullText.Length;
		return ret;
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void HideSoon() {
		Hide();
	}

	public void SetBackgroundColor(Color c) {
		SpriteBackground.color = c;
		SpriteName.color = c;
	}

	void Update() {
		if (string.IsNullOrEmpty(_FullText)) { return; }
		if (IsFullTextShown()) { return; }

		// Capping the step at 1 reveals at most one new character per frame, even after a long
		// frame.
		_StreamCount += Mathf.Min(StreamSpeed * Time.deltaTime, 1f);
		SetCharacters(_StreamCount);
	}

	private void SetCharacters(float count) {
		int into_count = (int)count;
		for (int i = 0; i < _Characters.Length; i++) {
			if (i < _FullText.Length && i < into_count) {
				_Characters[i].text = _FullText[i].ToString();
				// The newest revealed character is drawn at half alpha.
				_Characters[i].color = (i != into_count - 1) ? TEXT_COLOR : TEXT_COLOR_TRANS;
			} else {
				_Characters[i].text = null;
			}
		}
	}

	private const int STEP_MAX = 45;
	private IEnumerator Vibrating() {
		// The sway amplitude is 5% of the background width.
		float width = GuiConfig.Singleton().BackgroundRect.width;
		for (int i = 0; i < STEP_MAX; i++) {
			float theta = i / (float)STEP_MAX;
			// Over the 45 steps the sine completes four cycles while (1 - theta²) shrinks the
			// amplitude toward zero; at i = 0 the offset is 0.
			float delta = width * 0.05f * Mathf.Sin(theta * Mathf.PI * 2 * 4f) * (1f - theta * theta);
			_Position = _PositionOrigin + new Vector3(delta, 0f, 0f);
			// One step per frame, so the shake lasts 45 frames.
			yield return 0;
		}
	}

	/// <summary>
	/// Defaults to NORMAL, the enum's first value, so the first EnableBigText(NORMAL) returns early
	/// and keeps the grid's existing settings.
	/// </summary>
	private FontSize CurrentFontSize;
	private enum FontSize { NORMAL, BIG };
	// BIGの時はUIGridも調整する
	private void EnableBigText(FontSize size) {
		if (CurrentFontSize == size) return;
		if (size == FontSize.NORMAL) {
			foreach (var ref_char in _Characters) ref_char.fontSize = 19;

			GridText.cellWidth = 20f;
			GridText.cellHeight = 24f;
			GridText.maxPerLine = 18;
		} else if (size == FontSize.BIG) {
			foreach (var ref_char in _Characters) ref_char.fontSize = 24;
			GridText.cellWidth = 24f;
			GridText.cellHeight = 28f;
			GridText.maxPerLine = 18;
		}
		GridText.Reposition();
		CurrentFontSize = size;
	}
}
