/*
 * Shows one price button out of several children, switched through a UIButtonSelector by the name
 * of an EBtnType value, and writes the price into that child's labels. The three-price overload
 * chooses the button with GetPriceType. The other overload is given the type directly. The
 * selector is fetched lazily, so either Start or SetActive may run first.
 */
using UnityEngine;

public class PriceBox : MonoBehaviour {
    //**************************************
	//Public
    //**************************************
	public enum EBtnType
	{
	    Platform,
	    DiaBox,
	    Coin,
		DiaCoin,
	}

	public enum ETextType
	{
		Label,
		DiaLabel,
		CoinLabel,
	}
    //**************************************
	//Private
    //**************************************
    private UIButtonSelector uiSelector;

    //**************************************
	//Public method
    //**************************************
	public void Start()	{	SetUISelector();	}

	//各価格から表示する価格を設定する
	public void SetActive( int platformPrice, int DiamondPrice, int CoinPrice )
	{
		SetUISelector();	
		
		// For example, (0, 50, 30) picks DiaCoin and (0, 50, 0) picks DiaBox.
		EBtnType type = GetPriceType(platformPrice, DiamondPrice, CoinPrice);
		uiSelector.SetAllDeActive();
		uiSelector.SetActive( type.ToString() );

        // Children are looked up by enum name, so the selector's entries must be named exactly
        // Platform, DiaBox, Coin and DiaCoin.
        GameObject gameObject = uiSelector.GetGameObject(type.ToString());

        if (type == EBtnType.DiaCoin)
        {
            SetText(gameObject, DiamondPrice, CoinPrice);
        }
        else
        {
            int price = 0;

            switch( type )
            {
            case EBtnType.Platform : price = platformPrice;  break;
            case EBtnType.DiaBox : price = DiamondPrice;  break;
            case EBtnType.Coin : price = CoinPrice;  break;
            }

            SetText(gameObject, price);
        }
	}
    //*********************
    //選択したボタンにテキスト  [type]（タグ）を追加して使用
    //*********************
	public void SetActive( EBtnType type, int price )
	{
		SetUISelector();
		uiSelector.SetAllDeActive();
		uiSelector.SetActive( type.ToString() );

        GameObject gameObject = uiSelector.GetGameObject(type.ToString());
		SetText(uiSelector.GetGameObject( type.ToString() ), price);
	}

    //**************************************
	//Private method
    //**************************************
    //***************
    //UILabelのテキスト情報を更新
    //***************
    void SetText(GameObject gameObject, int price)
    {
        // VERIFY reports the failed check; the method then returns without changing any text.
        if (!Utility.VERIFY(gameObject != null)) return;
        UILabel label = gameObject.GetComponentInChildren<UILabel>();

        if (label != null)
        {
            label.text = price.ToString();
        }
    }

    //***************
    //UILabelのテキスト情報を更新
    //***************
    void SetText(GameObject gameObject, int DiamondPrice, int CoinPrice)
    {
        if (!Utility.VERIFY(gameObject != null)) return;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();

        foreach (UILabel v in labels)
        {
            // Only a label named "DiaLabel" gets the diamond price; every other label under the
            // object gets the coin price.
            if (v.name == ETextType.DiaLabel.ToString())
            {
                v.text = DiamondPrice.ToString();
            }
            else
            {
                v.text = CoinPrice.ToString();
            }
        }
    }

    //************************
    //Guiに表示する支払い方法を選択する
    //************************
    public static EBtnType GetPriceType(int platformPrice, int DiamondPrice, int CoinPrice)
    {
        // Checks run in priority order: any platform price wins, then diamond and coin together,
        // then diamond alone, then coin. A coin price of 0 still gives Coin, so (0, 0, 0) shows
        // "0". The assert is reached only when the coin price is negative and no other price
        // applies.
        if (platformPrice > 0) return EBtnType.Platform;
        if (DiamondPrice > 0 && CoinPrice > 0) return EBtnType.DiaCoin;
        if (DiamondPrice > 0 ) return EBtnType.DiaBox;
        if (CoinPrice >= 0) return EBtnType.Coin;
        Utility.ASSERT(false);	return EBtnType.Coin;
    }

    //セレクターの取得
    private void SetUISelector()
    {
        // Every entry is deactivated on first fetch, so no button shows until a type is chosen.
        if (uiSelector == null)
        {
            uiSelector = GetComponent<UIButtonSelector>();
            uiSelector.SetAllDeActive();
        }
    }

}
