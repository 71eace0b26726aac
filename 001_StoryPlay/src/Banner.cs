/// <summary>
/// バナー.
/// </summary>
public class Banner
{
    /// <summary>
    /// None is 0, so a new Banner starts with None for both types. Num sits after the last entry of
    /// each enum.
    /// </summary>
    public enum EViewType
    {
        None = 0,
        Default,        //!< 指定なし.
        News,           //!< ニュース.
        Num,
    }

    public enum ETransitType
    {
        None = 0,
        App,        //!< アプリ内遷移.
        Web,        //!< Web遷移.
        Popup,      //!< ポップアップ描画.
        ShopCategory,      //!< ショップカテゴリ遷移.
        Num,
    }

    public string fileName;
    public string url;
    public EViewType viewType;
    public ETransitType eTransitType;
}
