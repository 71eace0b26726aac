/*
 * Holds a character detail window's two clear icons, each an on/off pair of objects, and forwards
 * its detail and clear button presses to callbacks set by its owner.
 */
using UnityEngine;

public class Fes1stCharaSelectDetailWindow : MonoBehaviour {

	/// <summary> ルートクリアアイコン_スイートPON </summary>
	[SerializeField] private GameObject routeIconSuperHappyOn;

	/// <summary> ルートクリアアイコン_スイートPOFF </summary>
	[SerializeField] private GameObject routeIconSuperHappyOff;

	/// <summary> ルートクリアアイコン_ハピネスPON </summary>
	[SerializeField] private GameObject routeIconHappyOn;

	/// <summary> ルートクリアアイコン_ハピネスPOFF </summary>
	[SerializeField] private GameObject routeIconHappyOff;

	public System.Action detailButtonEvent = null;
	public System.Action clearButtonEvent = null;

	public void SetClearRouteIcon_SuperHappy(bool enable)
	{
		// Exactly one object of the pair is active for a given flag.
		this.routeIconSuperHappyOn.SetActive(enable);
		this.routeIconSuperHappyOff.SetActive(enable == false);
	}

	public void SetClearRouteIcon_Happy(bool enable)
	{
		this.routeIconHappyOn.SetActive(enable);
		this.routeIconHappyOff.SetActive(enable == false);
	}

	public void OnDetailButton()
	{
		// Presses do nothing until a callback is assigned.
		if(this.detailButtonEvent != null)
		   this.detailButtonEvent();
	}

	public void OnClearButton()
	{
		if(this.clearButtonEvent != null)
		   this.clearButtonEvent();
	}
}
