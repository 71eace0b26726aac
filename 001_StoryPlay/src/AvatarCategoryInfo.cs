/*
 * Maps avatar item category ids to an enum and answers which group a category belongs to. Each
 * Category value is the id itself, and its Description names the parent id in parentheses, which
 * forms a tree rooted at 0. The Is...Category helpers test exact members or numeric ranges, so
 * they depend on the declared values staying in this order.
 */
using System.ComponentModel;

public static class AvatarCategoryInfo
{
    //イベントによってカテゴリIDが足されるかもしれないので
    //DB用とアプリ用でカテゴリIDをマッピングする
    //※IDだけで判別するのは危険かもしれない。。
    //　もしイベントなどでIDが変更になった場合は従来バージョンが
    //　動かなくなる可能性あり
    public enum Category
    {
        /// <summary>
        /// The range checks below rely on this numbering: the mission ids are 11 to 14, the BuyItem
        /// subtree is 6 to 14 and the NormalBuy subtree is 15 to 19.
        /// </summary>
        [Description("全て")]
        All = 0,

        [Description("初期アイテム (親カテゴリ 0)")]
        InitItem = 1,

        [Description("服 (親カテゴリ 1)")]
        Clothes = 2,    //2014.9.29追加

        [Description("美容 (親カテゴリ 1)")]
        Beauty = 3,

        [Description("靴 (親カテゴリ 1)")]
        Shoes = 4,

        [Description("小物 (親カテゴリ 1)")]
        SmallArticles = 5,

        [Description("販売アイテム (親カテゴリ 0)")]
        BuyItem = 6,

        [Description("販売アイテム 服 (親カテゴリ 6)")]
        BuyItemClothes = 7, //2014.9.29追加

        [Description("販売アイテム 美容 (親カテゴリ 6)")]
        BuyItemBeauty = 8,

        [Description("販売アイテム 靴 (親カテゴリ 6)")]
        BuyItemShoes = 9,

        [Description("販売アイテム 小物 (親カテゴリ 6)")]
        BuyItemSmallArticles = 10,

        [Description("本編ミッション (親カテゴリ 6)")]
        Mission = 11,

        [Description("本編ミッション Sweet (親カテゴリ 11)")]
        SweetMission = 12,

        [Description("本編ミッション Normal (親カテゴリ 11)")]
        NormalMission = 13,

        [Description("イベントミッション (親カテゴリ 6)")]
        EventMission = 14,

        [Description("通常アイテム (親カテゴリ 0)")]
        NormalBuy = 15, //2014.9.29追加

        [Description("通常アイテム 服 (親カテゴリ 15)")]
        NormalBuyClothes = 16,  //2014.9.29追加

        [Description("通常アイテム 美容 (親カテゴリ 15)")]
        NormalBuyBeauty = 17,   //2014.9.29追加

        [Description("通常アイテム 靴 (親カテゴリ 15)")]
        NormalBuyShoes = 18,    //2014.9.29追加

        [Description("通常アイテム 小物 (親カテゴリ 15)")]
        NormalBuySmallArticles = 19 //2014.9.29追加
    }

    /// <summary>
    /// BuyItem, Mission and NormalBuy all hold 6, so a ParentCategory of 6 compares equal to each
    /// of them and cannot tell them apart.
    /// </summary>
    public enum ParentCategory
    {
        [Description("ベース")]
        Base = 0,
            
        [Description("初期アイテム")]
        InitItem = 1,

        [Description("販売アイテム")]
        BuyItem = 6,

        [Description("本編ミッション")]
        Mission = 6,

        [Description("通常アイテム")]
        NormalBuy = 6,  //2014.9.29追加

    }

    //カテゴリ IDを見て特定カテゴリかどうかを判定
    public static bool IsInitItemCategory( Category eCategory )
    {
        // True only for InitItem itself (1). Its children Clothes, Beauty, Shoes and SmallArticles
        // (2 to 5) return false.
        if( Category.InitItem == eCategory )
        {
            return true;
        }
        return false;
    }

    //カテゴリ IDを見て特定カテゴリかどうかを判定
    public static bool IsMissionCategory( Category eCategory )
    {
        // Inclusive range 11 to 14, covering Mission, SweetMission, NormalMission and
        // EventMission. A new mission category is only counted if its id falls inside this range.
        if( (Category.Mission <= eCategory) && (Category.EventMission >= eCategory ) )
        {
            return true;
        }
        return false;
    }

    //カテゴリ IDを見て特定カテゴリかどうかを判定
    public static bool IsHairMakeCategory( Category eCategory )
    {
        // Beauty counts as hair and make-up. There is one case for each group (initial 3, buy 8,
        // normal 17), and every other id falls through to false.
        switch( eCategory )
        {
        case Category.Beauty:
        case Category.BuyItemBeauty:
        case Category.NormalBuyBeauty:  //2014.9.29追加
            
            return true;
        }
        return false;
    }

    //カテゴリ IDを見て特定カテゴリかどうかを判定
    public static bool IsShoesCategory( Category eCategory )
    {
        // Matches the shoe category of each of the three groups: 4, 9 and 18.
        switch( eCategory )
        {
        case Category.Shoes:
        case Category.BuyItemShoes:
        case Category.NormalBuyShoes:   //2014.9.29追加
            
            return true;
        }
        return false;
    }

    //カテゴリ IDを見て特定カテゴリかどうかを判定
    public static bool IsSmallArticlesCategory( Category eCategory )
    {
        switch( eCategory )
        {
        // Matches 5, 10 and 19, the small-article category of each group.
        case Category.SmallArticles:
        case Category.BuyItemSmallArticles:
        case Category.NormalBuySmallArticles:   //2014.9.29追加

            return true;
        }
        return false;
    }
    //カテゴリ IDを見て特定カテゴリかどうかを判定
    public static bool IsShoesSmallArticlesCategory( Category eCategory )
    {
        // True for ids 4, 5, 9, 10, 18 or 19.
        if( IsShoesCategory( eCategory ) || IsSmallArticlesCategory( eCategory ) )
        {
            return true;
        }
        return false;
    }

    //カテゴリ IDを見て特定カテゴリかどうかを判定
    public static bool IsBuyItemCategory( Category eCategory )
    {
        // Inclusive 6 to 14. This covers the BuyItem node, its four item types and also every
        // mission category, since those sit under BuyItem (6).
        if( Category.BuyItem <= eCategory && eCategory <= Category.EventMission )
        {
            return true;
        }
        return false;
    }

    //2014.9.29追加 通常アイテムの判定
    public static bool IsNormalItemCategory(Category eCategory)
    {
        // Inclusive 15 to 19: the NormalBuy node and its four item types.
        if (Category.NormalBuy <= eCategory && eCategory <= Category.NormalBuySmallArticles)
        {
            return true;
        }
        return false;
    }
}
