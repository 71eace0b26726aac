/*
 * Fills one avatar box from a JSON avatar entry: it sets the name and price labels, clears the old
 * texture, and shows exactly one of three buttons based on the "state" field.
 */
using LitJson;
using System;
using UnityEngine;

// アバターボックス１の処理
public class Fes1stMissionTopAvatarBoxData : MonoBehaviour
{
    public UILabel uiLabelName;
    public UILabel uiLabelCoin;
    public UILabel uiLabelDia;
    public UITexture avatarTexture;

    public GameObject uiBtnClear;
    public GameObject uiBtnBuy;
    public GameObject uiBtnChange;

    public void SetBoxData(JsonData AvatarData)
    {
        // Cleared first, so a stale image is not shown while the new thumbnail loads.
        avatarTexture.mainTexture = null;

        uiLabelName.text = AvatarData["NAME"].ToString();
        // This label is overwritten with Daia a few lines below. If uiLabelDia is null, it is
        // skipped here as well.
        if (uiLabelDia != null) uiLabelDia.text = AvatarData["NAME"].ToString();

        if (uiLabelCoin != null)
        {
            uiLabelCoin.text = AvatarData["Coin"].ToString();
        }

        if (uiLabelDia != null)
        {
            uiLabelDia.text = AvatarData["Daia"].ToString() ;
        }

        // "none" shows buy, "closet" shows change and "set" shows clear. Any other value leaves
        // the buttons as they were.
        string state =  AvatarData["state"].ToString() ;

        if ( state.Equals( "none" ) )
        {
            ActiveBuyBtn();
        }
        else if ( state.Equals( "closet" ) )
        {
            ActiveChangeBtn();
        }
        else if ( state.Equals( "set" ) )
        {
            ActiveClearBtn();
        }
    }

    /// <summary>
    /// Each Active method hides the other two buttons before showing its own.
    /// </summary>
    public void ActiveClearBtn()
    {
        uiBtnChange.SetActive(false);
        uiBtnBuy.SetActive(false);
        uiBtnClear.SetActive(true);
    }

    public void ActiveBuyBtn()
    {
        uiBtnChange.SetActive(false);
        uiBtnClear.SetActive(false);
        uiBtnBuy.SetActive(true);
    }

    public void ActiveChangeBtn()
    {
        uiBtnBuy.SetActive(false);
        uiBtnClear.SetActive(false);
        uiBtnChange.SetActive(true);
    }
}
