/*
 * Names the 31 avatar part ids and offers equality tests for four of them. The numbering matches
 * the one PartsIDtoLayers switches on, so a Parts value cast to int there returns that part's
 * layers.
 */
using System.ComponentModel;

public static class AvatarPartsInfo
{
    //いろいろなパーツID
    public enum Parts
    {
        /// <summary>
        /// Values start at 1 and rise by one, so ItemFront ends at 31, equal to
        /// AvatarLayerInfo.MAX_PARTS_ID. Inserting a member would shift every later id.
        /// </summary>
        [Description("背景")]
        Background = 1,
        [Description("背景インテリア02")]
        ItemBack2,
        [Description("背景インテリア01")]
        ItemBack1,
        [Description("しっぽ")]
        Tale,
        [Description("羽根")]
        Wing,
        [Description("アウター")]
        Outer,
        [Description("セット服")]
        Set,
        [Description("トップス")]
        Tops,
        [Description("ボトムス")]
        Bottoms,
        [Description("髪")]
        Hair,
        [Description("マフラー")]
        Neck,
        /// <summary>
        /// Body (12) has no drawing layer in PartsIDtoLayers.
        /// </summary>
        [Description("ボディ")]
        Body,
        [Description("右手アイテム")]
        RightArmItem,
        [Description("てぶくろ")]
        RightArmHand,
        [Description("ソックス")]
        Socks,
        [Description("パンプス")]
        Foot,
        [Description("インナー")]
        Inner,
        [Description("ブーツ")]
        Boots,
        [Description("ネックレス")]
        Necklace,
        [Description("イヤリング")]
        Ear,
        [Description("チーク")]
        Cheek,
        [Description("セットメイク")]
        SetMake,
        [Description("アイブロウ")]
        EyeBrow,
        [Description("リップ")]
        Mouth,
        [Description("アイメイク")]
        Eye,
        [Description("ヘアアクセ")]
        HairAccessories,
        [Description("左手アイテム")]
        LeftArmItem,
        [Description("左手アクセ")]
        LeftArmAccessories,
        [Description("ハット")]
        Hat,
        [Description("メガネ")]
        Glasses,
        [Description("手前インテリア")]
        ItemFront
    }

    //クライアントに手持ちのパーツ情報が来てないので判定は注意

    //パーツ IDを見て特定パーツかどうかを判定
    public static bool IsSetParts( Parts eParts )
    {
        // Exact match on one id. The helpers below work the same way for Tops (8), Bottoms (9) and
        // Background (1).
        if( Parts.Set == eParts )
        {
            return true;
        }
        return false;
    }
    //パーツ IDを見て特定パーツかどうかを判定
    public static bool IsTopsParts( Parts eParts )
    {
        if( Parts.Tops == eParts )
        {
            return true;
        }
        return false;
    }
    //パーツ IDを見て特定パーツかどうかを判定
    public static bool IsBottomsParts( Parts eParts )
    {
        if( Parts.Bottoms == eParts )
        {
            return true;
        }
        return false;
    }
    //パーツ IDを見て特定パーツかどうかを判定
    public static bool IsBackgroundParts( Parts eParts )
    {
        if( Parts.Background == eParts )
        {
            return true;
        }
        return false;
    }
}
