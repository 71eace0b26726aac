/*
 * Holds the scene references for one bonus sheet. At start, if changeDay is above 0, it shows
 * changeObj instead of defaultObj when the current bonus's login_count equals changeDay: with
 * changeDay 7 and login_count 7, changeObj is shown. The current bonus is the one at
 * Status.listCounter. OnPlayCharmEffect plays every listed charm animation.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginBonusSetting : MonoBehaviour {
	public int	changeDay;

	public UITexture	backgroundTex;
	public GameObject	defaultObj;
	public GameObject	changeObj;

	public List< UITexture > aItemIconTex;
	public List< UISprite > aItemIconSprite;
	public List< GameObject > aGetIcon;
	public List< UISimpleAnimation > aCharmEffect;

	// Use this for initialization
	void Start () {
		if( changeDay > 0 )
		{
			if( LoginBonusManager.I.Data.bonus_list[ LoginBonusManager.I.Status.listCounter ].login_count == changeDay )
			{
				defaultObj.SetActive( false );
				changeObj.SetActive( true );
			}
			else
			{
				defaultObj.SetActive( true );
				changeObj.SetActive( false );
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnPlayCharmEffect()
	{
		foreach( UISimpleAnimation anim in aCharmEffect )
		{
			anim.Play();
		}
	}
}
