// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale); plain, for running the game's scripts without the UI kit.
// A tween takes no time: playing it (or Begin) sets the end value at once.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public AnimationCurve animationCurve;

	public float tweenFactor { get; set; }

	public void PlayForward()
	{
		tweenFactor = 1f;
		OnUpdate(1f);
	}

	protected virtual void OnUpdate(float factor) { }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		float a = Mathf.Lerp(from, to, factor);
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) { w.alpha = a; return; }
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.alpha = a;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha t = go.GetComponent<TweenAlpha>();
		if (t == null) t = go.AddComponent<TweenAlpha>();
		t.duration = duration;
		t.from = alpha;
		t.to = alpha;
		t.PlayForward();
		return t;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale t = go.GetComponent<TweenScale>();
		if (t == null) t = go.AddComponent<TweenScale>();
		t.duration = duration;
		go.transform.localScale = scale;
		t.tweenFactor = 1f;
		return t;
	}
}
