/*
 * Shows a flick judgement by turning a Result into a bitmask of sprites to enable, then plays the
 * flick result clip on its own DanceView and on tagged child DanceViews chosen by grade.
 */
using UnityEngine;

public class FlickResult : MonoBehaviour {

	public enum Result {
		Nice,
		Good,
		Great,
		Miss,
	}

	#region public variable
	[SerializeField]
	private UISprite Nice;

	[SerializeField]
	private UISprite Good;

	[SerializeField]
	private UISprite Great;

	[SerializeField]
	private UISprite AngelL;

	[SerializeField]
	private UISprite AngelR;

	[SerializeField]
	private UISprite DevilL;

	[SerializeField]
	private UISprite DevilR;

	[SerializeField]
	private UISprite Miss;
	#endregion

	#region public func
	public void PlayResultAnime(Result result)
	{
		int active = 0;

		// Bit 0 is Nice, 1 is Good, 2 is Great, 3 is the devil pair, 4 is the angel pair and 5 is
		// Miss; for example, Good sets bits 1 and 4 (18), which shows the Good sprite and both
		// angels.
		switch (result) {
		case FlickResult.Result.Nice:
			active = (1 << 0);
			active |= (1 << 3);
			break;
		case FlickResult.Result.Good:
			active = (1 << 1);
			active |= (1 << 4);
			break;
		case FlickResult.Result.Great:
			active = (1 << 2);
			active |= (1 << 4);
			break;
		case FlickResult.Result.Miss:
			active = (1 << 5);
			break;
		}

		Nice.enabled = (active & (1 << 0)) != 0;
		Good.enabled = (active & (1 << 1)) != 0;
		Great.enabled = (active & (1 << 2)) != 0;
		DevilL.enabled = DevilR.enabled = (active & (1 << 3)) != 0;
		AngelL.enabled = AngelR.enabled = (active & (1 << 4)) != 0;
		Miss.enabled = (active & (1 << 5)) != 0;

		// GetComponentsInChildren also returns this object's own DanceView.
		DanceView[] views = GetComponentsInChildren<DanceView>();
		foreach (DanceView view in views) {
			// The view on this object always plays, GoodEffect views play for Good and Great, and
			// GreatEffect views play only for Great; Nice and Miss play only the view on this
			// object.
			if (view.gameObject == gameObject ||
				((result == FlickResult.Result.Good || result == FlickResult.Result.Great) && view.CompareTag("GoodEffect")) ||
				(result == FlickResult.Result.Great && view.CompareTag("GreatEffect"))) {
				view.PlayFlickResultAnime();
			}
		}
	}

	#endregion
}
