/*
 * Shows one avatar or interior shop item and runs its try-on and buy popups. SetItem fills the
 * labels, works out which price popup applies, and toggles the buttons by item type. The fit
 * button opens the try-on popup, and its callback opens the Dia, Coin or Dia-and-Coin buy popup.
 * The chosen currency is stored in shopType before BuyBtnEvent is called.
 */
using UnityEngine;

//アバター関連アイテムのコントローラ
public class ShopAvatarItemController : ShopItemBaseController {
    public enum EText
    {
        Name = 0,
        Detail,
        Charm,
    }

    public enum AvatarBtn
    {
        MissionBuy = 0,
        InteriorBuy,
        Fit,
    }

    /// <summary>
    /// labels and avatarBtn are indexed by EText and AvatarBtn, so element order in the inspector
    /// must match those enums.
    /// </summary>
    public UILabel[] labels;   
    public GameObject[] avatarBtn;
    public AvatarBuyPopup buyDiaCoinPopup;
    public AvatarBuyPopup buyDiaPopup;
    public AvatarBuyPopup buyCoinPopup;
    public ShopFitPopup fitPopup;

    private PriceBox.EBtnType priceType;

    private int rootDepth;
    public int RootDepth
    {
        get { return rootDepth; }
        set { rootDepth = value; }
    }
    

    public override void SetItem(ShopItem shopitem)
    {
        base.SetItem(shopitem);
        // Derived from the money, Dia and Coin prices; OnFitBtnCallBack picks the buy popup from
        // it.
        priceType = PriceBox.GetPriceType(shopitem.ItemData.BuyMoney, shopitem.ItemData.BuyDia, shopitem.ItemData.BuyCoin);
        GameUtility.SetLabelText(labels[(int)EText.Name], item.ItemData.ItemName, 13, "...");
        GameUtility.SetLabelText(labels[(int)EText.Detail], item.ItemData.Detail);
        GameUtility.SetLabelText(labels[(int)EText.Charm], item.Charm.ToString());

        // ミッションおよびインテリアボタンの表示
        var avaiterMode = (shopitem.ItemData.ItemType == Item.EItem.Avatar);
        avatarBtn[(int)AvatarBtn.MissionBuy].SetActive(avaiterMode);
        avatarBtn[(int)AvatarBtn.Fit].SetActive(avaiterMode);
        avatarBtn[(int)AvatarBtn.InteriorBuy].SetActive(!avaiterMode);

        StartCoroutine(OnLoadEndIcon());
    }

    public override void OnBuyBtn()
    {
        BuyBtnEvent();
    }

    //お試しボタン
    public void OnFitBtn()
    {
        Utility.ASSERT(fitPopup != null);
        UIPanel panel = fitPopup.GetComponentInChildren<UIPanel>();
        // Set ten above RootDepth so the popup draws above panels at the root depth.
        panel.depth = RootDepth + 10;
        fitPopup.OnBtnEvent += OnFitBtnCallBack;
        fitPopup.SetItem(item, item.ItemData.ItemName);
        fitPopup.Open();
    }

    public void OnFitBtnCallBack()
    {
        // Each price type has its own popup at RootDepth + 10; price types other than these three
        // open nothing.
        if (priceType == PriceBox.EBtnType.DiaCoin)
        {
            UIPanel panel = buyDiaCoinPopup.GetComponentInChildren<UIPanel>();
            panel.depth = RootDepth + 10;
            buyDiaCoinPopup.OnBtnEvent += OnDiaCoinBtnCallBack;
            buyDiaCoinPopup.SetText(item.ItemData.ItemName, item.Charm, item.Num, item.ItemData.BuyDia, item.ItemData.BuyCoin, item.ItemData.ItemId, item.ItemData.ItemType == Item.EItem.Interior);
            buyDiaCoinPopup.Open();
        }
        else if (priceType == PriceBox.EBtnType.DiaBox)
        {
            UIPanel panel = buyDiaPopup.GetComponentInChildren<UIPanel>();
            panel.depth = RootDepth + 10;
            buyDiaPopup.OnBtnEvent += OnDiaCoinBtnCallBack;
            buyDiaPopup.SetText(item.ItemData.ItemName, item.Charm, item.Num, item.ItemData.BuyDia, item.ItemData.BuyCoin, item.ItemData.ItemId, item.ItemData.ItemType == Item.EItem.Interior);
            buyDiaPopup.Open();
        }
        else if(priceType == PriceBox.EBtnType.Coin)
        {
            UIPanel panel = buyCoinPopup.GetComponentInChildren<UIPanel>();
            panel.depth = RootDepth + 10;
            buyCoinPopup.OnBtnEvent += OnDiaCoinBtnCallBack;
            buyCoinPopup.SetText(item.ItemData.ItemName, item.Charm, item.Num, item.ItemData.BuyDia, item.ItemData.BuyCoin, item.ItemData.ItemId, item.ItemData.ItemType == Item.EItem.Interior);
            buyCoinPopup.Open();
        }
    }

    public void OnDiaCoinBtnCallBack(int itemId, AvatarBuyPopup.EType type)
    {
        // The currency the player picked is stored before OnBuyBtn so the buy event carries it;
        // other EType values are ignored.
        if (type == AvatarBuyPopup.EType.BuyCoin)
        {
            shopType = EShopBuyType.Coin;
            OnBuyBtn();
        }
        else if (type == AvatarBuyPopup.EType.BuyDia)
        {
            shopType = EShopBuyType.Dia;
            OnBuyBtn();
        }
    }
}
