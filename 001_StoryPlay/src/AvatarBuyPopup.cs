/*
 * Purchase confirmation popup. SetText fills the labels and starts loading the item's thumbnail,
 * and Open plays the start animation. Each button handler records the choice and then closes the
 * popup. Closing plays the end animation, and a coroutine waits for it to finish before raising
 * OnBtnEvent with the stored item id and choice. The event is cleared after it fires, so
 * subscribers are notified once per close.
 */
using UnityEngine;
using System.Collections;

public class AvatarBuyPopup : MonoBehaviour
{
    /// <summary>
    /// These values index into uiLabel, so the labels in the inspector array must be in this order.
    /// </summary>
    public enum EText
    {
        Title,
        Charam,
        Num,
        Dia,
        Coin,
    }

    public enum EType
    {
        Close,      //!< 閉じる.
        BuyDia,     //!< ダイヤ.
        BuyCoin,    //!< コイン.
    }   

    public delegate void OnBtnDelegate(int itemId, EType type);
    public event OnBtnDelegate OnBtnEvent;

    private UIStartEndAnimation uiAnime;
    public UILabel[] uiLabel;
    public int itemId;
    public UITexture uiTexture;
    private EType resultType;
    private int rootDepth;

    public int RootDepth { get { return rootDepth; } set { rootDepth = value; } }

    /// <summary>
    /// itemId is stored first because SetTexture reads it to build the image URL. The strings use
    /// NGUI color markup, where [-] closes each color. A dia of 0 leaves the Dia label untouched,
    /// but a coin of 0 is still written. For example, dia 0 and coin 0 show "0" on the Coin label
    /// only.
    /// </summary>
    public void SetText(string title, int charam, int num, int dia, int coin, int id, bool isHouse)
    {
        itemId = id;
        uiLabel[(int)EText.Title].text = "[e20065]「" + title + "」[-][000000]\nを購入しますか？[-]";
        uiLabel[(int)EText.Charam].text = "[e20065]" + charam.ToString() + "[-]";
        uiLabel[(int)EText.Num].text = "[000000]" + num.ToString() + "[-]";

        if (0 < dia &&
            uiLabel[(int)EText.Dia] != null)
        {
            uiLabel[(int)EText.Dia].text = "[000000]" + dia.ToString() + "[-]";
        }

        if (0 <= coin &&
            uiLabel[(int)EText.Coin] != null)
        {
            uiLabel[(int)EText.Coin].text = "[000000]" + coin.ToString() + "[-]";
        }

        SetTexture(isHouse);
    }

    public void Awake()
    {
        uiAnime = GetComponent<UIStartEndAnimation>();
    }

    /// <summary>
    /// Falls back to GetComponent when Awake has not yet filled uiAnime.
    /// </summary>
    public void Open()
    {
        if (uiAnime == null)
        {
            uiAnime = GetComponent<UIStartEndAnimation>();
        }
        GameUtility.PlayUIStartAnime(uiAnime);
    }

    public void Clsoe()
    {
        GameUtility.PlayUIEndAnime(uiAnime);
        StartCoroutine(OnEndAnime());
    }

    /// <summary>
    /// If close is triggered twice, the second coroutine finds the event already null and notifies
    /// no one.
    /// </summary>
    public IEnumerator OnEndAnime()
    {
        // 演出待ち.
        while (GameUtility.IsPlayUIAnime(uiAnime) == true)
        {
            yield return null;
        }
        // 演出待ち後に通知.
        if (OnBtnEvent != null)
        {
            OnBtnEvent(itemId, resultType);
            OnBtnEvent = null;
        }
    }

    public void OnBtnClose()
    {
        resultType = EType.Close;
        Clsoe();
    }


    public void OnBtnDia()
    {
        resultType = EType.BuyDia;
        Clsoe();
    }

    public void OnBtnCoin()
    {
        resultType = EType.BuyCoin;
        Clsoe();
    }


    /// <summary>
    /// When isHouse is true the thumbnail URL comes from HouseAvatarManager, otherwise from
    /// AvatarManager. The same uiTexture is passed both as the load target and inside the texture
    /// array.
    /// </summary>
    public void SetTexture(bool isHouse)
    {
        string url = string.Empty;
        var loadItems = new System.Collections.Generic.List<AvatarUtility.LoadItem>();
        if (!isHouse)
        {
            url = AvatarManager.GetThumbnailImageUrl(itemId);
        }
        else if(isHouse == true)
        {
            url = HouseAvatarManager.GetLayerImageUrl(itemId, HouseAvatarManager.ImageType.Thumb);
        }
        loadItems.Add(new AvatarUtility.LoadItem()
        {
            imageURL = url,
            texture = uiTexture,
        });

        UITexture[] loadTextures = { uiTexture };

        StartCoroutine(AvatarUtility.LoadImage(loadItems, loadTextures, null, false));
    }


}
