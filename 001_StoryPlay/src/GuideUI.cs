/*
 * Wraps the guide sprites and the serif label in properties, and toggling an arrow also tweens its
 * alpha and scale over 0.1 seconds. The component disables itself at Start, but the properties
 * still work because they don't use Update.
 */
using UnityEngine;

public class GuideUI : MonoBehaviour {

	#region public variable
	[SerializeField]
	private UISprite guideText;

	[SerializeField]
	private UISprite leftArrow;

	[SerializeField]
	private UISprite rightArrow;

	[SerializeField]
	private UILabel serif;
	#endregion

	// Use this for initialization
	void Start () {
		enabled = false;
	}
	#region public property
	public bool TextVisible {
		get{
			return guideText.enabled;
		}
		set{
			guideText.enabled = value;
		}
	}

	public bool LeftArrowVisible {
		get{
			return leftArrow.enabled;
		}
		set{
			leftArrow.enabled = value;
			// Hiding tweens alpha to 0 and scale to 0.6, while showing tweens both to 1; the
			// widget's enabled flag switches immediately, before the tween runs.
			TweenAlpha.Begin(leftArrow.gameObject, 0.1f, 
			                 value == false ? 0.0f :1.0f);
			TweenScale.Begin(leftArrow.gameObject, 0.1f,
			                 value == false ? Vector3.one * 0.6f : Vector3.one);
		}
	}
	public bool RightArrowVisible {
		get{
			return rightArrow.enabled;
		}
		set{
			rightArrow.enabled = value;
			TweenAlpha.Begin(rightArrow.gameObject, 0.1f, 
			                 value == false ? 0.0f : 1.0f);
			TweenScale.Begin(rightArrow.gameObject, 0.1f,
			                 value == false ? Vector3.one * 0.6f : Vector3.one);
		}
	}
	public string SerifText {
		set{
			// Write-only: the current serif text can't be read back through this property.
			serif.text = value;
		}
	}

	#endregion


}
