/*
 * Colours the assigned sprite from the bar's value, or from this object's fill amount when there
 * is no progress bar. It blends evenly spaced entries of colors and keeps the sprite's alpha.
 */
using UnityEngine;


[AddComponentMenu("NGUI/Examples/Slider Colors")]
public class UISliderColors : MonoBehaviour
{
	public UISprite sprite;
	public Color[] colors = new Color[] { Color.red, Color.yellow, Color.green };
	
	UIProgressBar mBar;
	UIBasicSprite mSprite;

	void Start ()
	{
		mBar = GetComponent<UIProgressBar>();
		mSprite = GetComponent<UIBasicSprite>();
		Update();
	}

	void Update ()
	{
		if (sprite == null || colors.Length == 0) return;

		// Get the current value
		float val = (mBar != null) ? mBar.value : mSprite.fillAmount;
		// For example, with three colours a value of 0.75 becomes 1.5, giving index 1 and blend
		// 0.5: halfway between yellow and green. A value of 1 gives index 2, which picks the last
		// colour.
		val *= (colors.Length - 1);

		int index = Mathf.FloorToInt(val);
		Color c = colors[0];

		if (index >= 0)
		{
			if (index + 1 < colors.Length)
			{
				float blend = val - index;
				c = Color.Lerp(colors[index], colors[index + 1], blend);
			}
			else if (index < colors.Length)
			{
				c = colors[index];
			}
			else
			{
				c = colors[colors.Length - 1];
			}
		}

		c.a = sprite.color.a;
		sprite.color = c;
	}
}
